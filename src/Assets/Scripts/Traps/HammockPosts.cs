/*
 * Shows ActiveArrow when a collider enters while this object has at most one child, and hides it
 * on exit.
 */
using UnityEngine;

public class HammockPosts : MonoBehaviour {
	public GameObject ActiveArrow;

	void OnTriggerEnter2D(Collider2D col) {
		if(transform.childCount <= 1)
			ActiveArrow.SetActive(true);
	}

	void OnTriggerExit2D(Collider2D col) {
		ActiveArrow.SetActive(false);
	}
}
