/*
 * Shows a help sprite and optional text when a trigger is entered. The first entry sets visible,
 * starts a pulse coroutine for each element that exists, and optionally starts a timer that clears
 * visible after timeout seconds. Each pulse runs while visible stays true and then fades to clear.
 * Once visible is false, a new entry can show the help again.
 */
using UnityEngine;
using System.Collections;

public class TutorialTrigger : MonoBehaviour {
    public SpriteRenderer helpImg;
    public TextMesh textContainer;
    public string helpText;

    public float timeout;

    private float flashTime = 0.75f;
    private bool visible;

    void Start () {
        helpImg.color = Color.clear;
        // Empty help text removes the text object entirely, and the check at 720 then skips the
        // text pulse.
        if (helpText != string.Empty) {
            textContainer.color = Color.clear;
            // Literal backslash-n sequences in the text become real line breaks.
            textContainer.text = helpText.Replace("\\n", "\n");
        } else {
            Destroy(textContainer.gameObject);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter2D() {
        // The guard stops repeated entries from stacking coroutines while the help is showing.
        if (!visible) {
            visible = true;
            
            if (helpImg.sprite != null) {
                StartCoroutine(FlashSprite());
            }

            if (helpText != string.Empty) {
                StartCoroutine(FlashText());
            }

            // With a timeout of zero or less, visible never clears and the pulses run
            // indefinitely.
            if (timeout > 0) {
                StartCoroutine(Timeout());
            }
        }
    }

    IEnumerator Timeout() {
        yield return new WaitForSeconds(timeout);
        visible = false;
    }

    IEnumerator FlashText() {
        float t = 0f;
        Color maxAlpha = new Color(1f,1f,1f,0.5f);
        Color minAlpha = new Color(1f,1f,1f,0.25f);

        //fade in to stopping at minAlpha
        while ( t < flashTime ) {
            textContainer.color = Color.Lerp(Color.clear, maxAlpha, t / flashTime);
            t += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        //enter continuous flashing loop
        bool up = false;
        // t bounces between roughly 0 and flashTime. After the fade-in it starts near flashTime
        // and heads down, so the alpha swings between 0.25 and 0.5.
        while (visible) {
            textContainer.color = Color.Lerp(minAlpha, maxAlpha, Lerps.EaseInOut(0f, 1f, t / flashTime));
            if (up) {
                t += Time.deltaTime;
                up = t > flashTime ? false : true;
            } else {
                t -= Time.deltaTime;
                up = t < 0f ? true : false;
            }
            yield return new WaitForFixedUpdate();
        }

        //now fade out
        t = 0f;
        // Fades out from whatever colour the pulse had reached.
        Color curColor = textContainer.color;
        while (t < flashTime) {
            textContainer.color = Color.Lerp(curColor, Color.clear, t / flashTime);
            t += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator FlashSprite() {
        float t = 0f;
        Color maxAlpha = new Color(1f,1f,1f,0.5f);

        bool up = true;
        // The sprite pulses between clear and half alpha, starting from clear and rising first.
        while (visible) {
            helpImg.color = Color.Lerp(Color.clear, maxAlpha, Lerps.EaseInOut(0f,1f,t/flashTime));
            if (up) {
                t += Time.deltaTime;
                up = t > flashTime ? false : true;
            } else {
                t -= Time.deltaTime;
                up = t < 0f ? true : false;
            }
            yield return new WaitForFixedUpdate();
        }

        t = 0f;
        Color curColor = helpImg.color;

        while (t < flashTime) {
            helpImg.color = Color.Lerp(curColor, Color.clear, t / flashTime);
            t += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }
}
