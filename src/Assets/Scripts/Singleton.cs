using UnityEngine;

/*
 * The one instance of T: found in the scene or made on a new object,
 * and kept across level loads
 */
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance;

	public static T Instance {
		get {
			if(instance == null) {
				instance = FindObjectOfType<T>();
				if(instance == null)
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
}
