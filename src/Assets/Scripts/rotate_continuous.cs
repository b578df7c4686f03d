using UnityEngine;

public class rotate_continuous : MonoBehaviour {
    public float rotationSpeed = 1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(0f,0f,rotationSpeed);
	}
}
