/*
 * Moves the object up and down forever in a coroutine. Each leg eases the height by offset over
 * period seconds, and each leg starts from wherever the previous one ended. upFirst picks the
 * direction of the first leg.
 */
using UnityEngine;
using System.Collections;

public class Bobber : MonoBehaviour {

    private float initialY;
    public float offset = 1f;
    public float period = 3f;

    public bool upFirst = true;

	// Use this for initialization
	void Start () {
        // The resting height is read once here. After that, bob() replaces it with the actual
        // height at the end of every leg.
        initialY = transform.position.y;
        StartCoroutine(bob());
	}
	
	// Update is called once per frame
	void Update () {
	}

    IEnumerator bob() {
        float t = 0f;
        bool bobUp = upFirst;
        float newY = initialY;
        while (true) {
            if (bobUp) {
                // The fraction is t/period. t is read before it is advanced, so the first frame of
                // each leg sits exactly at the leg's start height.
                newY = Lerps.EaseInOut(initialY, initialY+offset, t/period);
                t += Time.deltaTime;
                if (t > period) {
                    bobUp = false;
                    // Rebasing on the current height chains the legs. With offset 1 from y 0 the
                    // object goes 0→1, then 1→0.
                    initialY = transform.position.y;
                    t = 0f;
                }
            } else {
                newY = Lerps.EaseInOut(initialY, initialY-offset, t/period);
                t += Time.deltaTime;
                if (t > period) {
                    bobUp = true;
                    initialY = transform.position.y;
                    t = 0f;
                }
            }
            transform.position = new Vector3(transform.position.x, newY, transform.position.z);
            // Resumes once per physics step. t still advances by Time.deltaTime.
            yield return new WaitForFixedUpdate();
        }
    }
}
