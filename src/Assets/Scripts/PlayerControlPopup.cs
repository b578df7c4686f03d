/*
 * Shows a key hint sprite and fades it in or out, while a coroutine started on wake keeps nudging
 * the object around its start position. ShowKey and HideKey each start a fade, and the fading flag
 * makes a later fade wait until the running one ends, so fades apply in call order.
 */
using UnityEngine;
using System.Collections;

public class PlayerControlPopup : MonoBehaviour {
	public Sprite keyDown;
	public Sprite keyZ;
	public Sprite keyX;
	public Sprite keyC;
	private float fadeTime = 0.2f;
	private bool bouncing = false;
	private bool fading = false;
	private Vector2 startPosition;
	SpriteRenderer renderer;

	/// <summary>
	/// A key other than these four keeps the current sprite but still fades in.
	/// </summary>
	public void ShowKey(KeyCode key) {
		switch (key) {
		case KeyCode.DownArrow:
			renderer.sprite = keyDown;
			break;

		case KeyCode.Z:
			renderer.sprite = keyZ;
			break;

		case KeyCode.X:
			renderer.sprite = keyX;
			break;

		case KeyCode.C:
			renderer.sprite = keyC;
			break;
		}
		StartCoroutine(FadeTo(new Color(1f, 1f, 1f, 0.7f)));
	}

	public void HideKey() {
		StartCoroutine(FadeTo(Color.clear));
	}

	void Awake() {
		renderer = GetComponent<SpriteRenderer>();
		startPosition = transform.localPosition;
		StartCoroutine(Bounce());
	}

	private IEnumerator FadeTo(Color target) {
		while(fading) {
			yield return new WaitForFixedUpdate();
		}
		fading = true;
		float t = 0f;
		Color source = renderer.color;
		// Color.Lerp clamps its factor to 1, so once t reaches fadeTime (0.2 s) the color equals
		// target exactly and the loop ends.
		while(renderer.color != target) {
			renderer.color = Color.Lerp(source, target, t / fadeTime);
			t += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
		fading = false;
	}

	IEnumerator Bounce() {
		if(bouncing) {
			yield break;
		}
		bouncing = true;
		float t = 0f;
		while(bouncing) {
			// Each step picks a point within 0.25 units of the start and moves there over fadeTime
			// before picking the next.
			Vector2 newPos = startPosition + Random.insideUnitCircle * 0.25f;
			Vector3 curPos = transform.localPosition;
			while(transform.localPosition != (Vector3)newPos) {
				transform.localPosition = Vector3.Lerp(curPos, new Vector3(newPos.x, newPos.y), t / fadeTime);
				t += Time.deltaTime;
				yield return new WaitForFixedUpdate();
			}
			t = 0f;
		}
	}
}
