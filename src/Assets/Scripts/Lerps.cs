using UnityEngine;

/*
 * Eased interpolations from one value to another, t clamped to 0..1
 */
public static class Lerps {
	public static float Lerp(float from, float to, float t) {
		return Mathf.Lerp(from, to, t);
	}

	public static float EaseInOut(float from, float to, float t) {
		t = Mathf.Clamp01(t);
		return Mathf.Lerp(from, to, t * t * (3f - 2f * t));
	}

	// fast start, slow end
	public static float Sinerp(float from, float to, float t) {
		return Mathf.Lerp(from, to, Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI * 0.5f));
	}

	// slow start, fast end
	public static float Coserp(float from, float to, float t) {
		return Mathf.Lerp(from, to, 1f - Mathf.Cos(Mathf.Clamp01(t) * Mathf.PI * 0.5f));
	}

	// 0 at both ends, two shrinking bounces above 0 between
	public static float Bounce2(float t) {
		t = Mathf.Clamp01(t);
		return Mathf.Abs(Mathf.Sin(t * Mathf.PI * 2f)) * (1f - t);
	}
}
