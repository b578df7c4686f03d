/*
 * Picks a random present sprite and tilt; ThrowAt then arcs the present to a point near the
 * target, growing it from zero size on the way up, turning it on the way down and ending with a
 * small bounce.
 */
using UnityEngine;
using System.Collections;

public class PresentThrower : MonoBehaviour {
	public Sprite[] presents;

	void Start() {
		SpriteRenderer render = GetComponent<SpriteRenderer>();
		render.sprite = presents[Random.Range(0, presents.Length)];
		transform.localRotation = Quaternion.Euler(0, 0, Random.Range(-30f, 30f));
	}

	public void ThrowAt(Vector2 target) {
		// The landing point sits about 1 unit below the target (4 × 0.25), with up to 0.25 of
		// jitter; target (10, 5) with no jitter lands at (10, 4).
		StartCoroutine(Throw(transform.position, target - new Vector2(Random.insideUnitCircle.x, Random.insideUnitCircle.y + 4f) * 0.25f));
	}

	IEnumerator Throw(Vector2 source, Vector2 destination) {
		float dist = (source - destination).magnitude;
		// Flight takes distance / 10 seconds: 5 units take 0.5 s and peak 2.5 above the landing
		// point at 0.25 s.
		float airTime = dist / 10;
		float halfTime = airTime * 0.5f;
		float t = 0;
		Quaternion r = transform.localRotation;
		while(t <= airTime) {
			if(t <= halfTime) {
				transform.localScale = Vector2.Lerp(Vector2.zero, Vector2.one, Lerps.Sinerp(0f, 1f, t / (halfTime)));
				transform.position = new Vector2(Lerps.EaseInOut(source.x, destination.x, t / airTime), Lerps.EaseInOut(source.y, destination.y + 2.5f, t / halfTime));
				r = transform.localRotation;
			} else {
				transform.position = new Vector2(Lerps.EaseInOut(source.x, destination.x, t / airTime), Lerps.Coserp(destination.y + 2.5f, destination.y, ((t-halfTime) / airTime)*2f));
				// Euler z runs from 0 to 360, so a -30 tilt reads 330 and turns toward 270, while
				// a 20 tilt turns toward 90.
				transform.localRotation = Quaternion.Lerp(r, Quaternion.Euler(0, 0, r.eulerAngles.z < 90 ? 90 : 270), Lerps.Sinerp(0f, 1f, (t-halfTime) / airTime));
			}
			t += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
		t = 0;
		float y = transform.position.y;
		while(t < 0.5f) {
			transform.position = new Vector2(transform.position.x, Lerps.Bounce2(t / 0.5f) * 0.25f + y);
			t += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
	}
}
