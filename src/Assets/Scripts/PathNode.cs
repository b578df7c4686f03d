using UnityEngine;

public class PathNode : MonoBehaviour {
    public enum NodeAction {
        None,           //do nothing
        Walk,           //start walking
        Climb,          //start climbing
        Wait            //wait for the time given in parameters
    }

    public NodeAction action;
    public string parameters;
    
    public bool safe;

    public Vector2 position;

    public class PathNodeParam<T> {
        private T param;
    }

	// Use this for initialization
	void Start () {
        position = transform.position;
	}
}
