/*
 * Drives the in-level HUD: a countdown from the GameManager's remaining time, the ferret count, a
 * controls overlay that fades after a timeout, and an alarm that starts below a time threshold.
 * Awake finds the UI components and instantiates the map prefab, keeping its Map so that count
 * changes reach the current level's map element. Update recomputes the countdown and FixedUpdate
 * writes it to the text. Other scripts call the icon methods to gray out, restore, hide or place
 * the three item icons. These methods share numControlsVisible and the width of the bg panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class PlayerStatsUI : MonoBehaviour
{

    /// <summary>
    /// Only the three Place values have icons in the switch statements below.
    /// </summary>
    public enum ControlButtons
    {
        PlaceHammock,
        PlaceBox,
        PlaceTube,
        Jump,
        Action,
        Move
    }


    public GameObject mapManager;
    public GameObject txtFerretCountParent;
    public GameObject txtCountDownParent;

    /* Map manager script */
    private Map _mapManager;

    /* UI components */
    private Text txtFerretCount;
    private Text txtCountDown;
    private CanvasGroup controlsOverlay;
    private GameObject controls;
    /* audio */
    private AudioSource alarm;

    /*
     * Ferret counter logic
     * Updates the map whenever ferretCount is changed
     */
    private int _ferretCount;
    public int ferretCount
    {
        get { return _ferretCount; }
        // The setter passes the difference to the map, so setting 5 when the count is 3 adds 2 to
        // the current level's caught total; _mapManager is assigned in Awake and must exist first.
        set { _mapManager.addFerretsToCurrent(value - _ferretCount);  _ferretCount = value; }
    }

    /*
     * Countdown timer based on remaining time
     */
    public System.TimeSpan countdown;
    public float guiAlpha;
    /// <summary>
    /// Seconds until the controls overlay starts its six-second fade, counted down in FixedUpdate.
    /// </summary>
    private float controlsTimeOut = 18f;
    private bool controlsVisible = true;

    /// <summary>
    /// Pairs of x positions: ShowIcon puts the item image at index rightPos and its _btn image at
    /// rightPos + 1, with rightPos 0, 2 or 4.
    /// </summary>
    private float[] inventoryPositions = { 17, 30, 95, 105, 165, 180};
    /// <summary>
    /// HideIcon lowers this, and ShowIcon raises it only for an icon that is not already white.
    /// </summary>
    public int numControlsVisible = 3;

    /// <summary>
    /// Seconds remaining below which the alarm starts.
    /// </summary>
    private int alarm_threshold = 60;

    void Awake()
    {
        alarm = GetComponent<AudioSource>();
        txtFerretCount = txtFerretCountParent.GetComponent<Text>();
        txtCountDown = txtCountDownParent.GetComponent<Text>();
        controlsOverlay = gameObject.GetComponentInChildren<CanvasGroup>();
        controls = controlsOverlay.gameObject;
        // Map.Start runs later than this, and until then its forwarding methods ignore calls
        // because its array is still null.
        GameObject obj = (GameObject)Instantiate(mapManager, Vector3.zero, Quaternion.identity);
        _mapManager = obj.GetComponent<Map>();
    }

    void Start()
    {
        StartCoroutine(GUIFade(0, 1, 0.5f));
    }

    void Update()
    {
        /* calculate the remaining seconds */
        countdown = System.TimeSpan.FromSeconds(Mathf.RoundToInt(Singleton<GameManager>.Instance.GetRemainingTime()));
        if (countdown.TotalSeconds < alarm_threshold && !alarm.isPlaying)
        {
            alarm.Play();
            StartCoroutine(PulseTimer());
        }
    }

    void FixedUpdate()
    {
        /* display the remaining seconds in the format choosen */
        txtCountDown.text = Mathf.Floor((float)countdown.TotalMinutes) + ":" + countdown.Seconds.ToString("D2");
        txtFerretCount.text = ferretCount.ToString();

        /* once the timeout runs out, fade the controls overlay */
        controlsTimeOut -= Time.deltaTime;
        if (controlsTimeOut < 0 && controlsVisible)
        {
            controlsVisible = false;
            // Fades the overlay from opaque to transparent over 6 seconds; clearing
            // controlsVisible keeps the fade from starting again.
            StartCoroutine(GUIFade(1,0,6));
        }
        
        /* gradually  turn up volume of alarm */
        if (alarm.isPlaying)
        {
            // The blend factor is the fraction of the threshold still left, so at 30 seconds
            // remaining Lerps.Lerp gets 0.5.
            alarm.volume = Lerps.Lerp(1, 0, (float)countdown.TotalSeconds / alarm_threshold);
        }

        if (Input.GetAxisRaw("Pause") > 0)
        {
            Application.LoadLevel(0);
        }
    }

    /// <summary>
    /// Flashes the countdown text toward red and 1.2 times its scale, then back, and reverses each
    /// time t passes flashTime. Each reversal shortens flashTime by 0.001 s, down to 0.025 s, so
    /// after 10 reversals a half-cycle lasts 0.49 s. The loop never ends.
    /// </summary>
    private IEnumerator PulseTimer()
    {
        float flashTime = 0.5f;
        float t = 0.0f;
        bool up = true;
        Color baseColor = txtCountDown.color;
        Color flashColor = Color.red;

        Vector3 baseScale = txtCountDown.rectTransform.localScale;

        while (true)
        {
            t += Time.deltaTime;
            if (up)
            {
                txtCountDown.color = Color.Lerp(baseColor, flashColor, t / flashTime);
                txtCountDown.rectTransform.localScale = Vector3.Lerp(baseScale, 1.2f * baseScale, t / flashTime);
            }
            else
            {
                txtCountDown.color = Color.Lerp(flashColor, baseColor, t / flashTime);
                txtCountDown.rectTransform.localScale = Vector3.Lerp(1.2f * baseScale, baseScale, Lerps.EaseInOut(0, 1, t / flashTime));
            }

            if (t > flashTime)
            {
                t = 0.0f;
                up = !up;
                flashTime = Mathf.Max(0.025f, flashTime - 0.001f);
            }

            yield return new WaitForFixedUpdate();
                
        }
    }

    private IEnumerator GUIFade(float start, float end, float length)
    {
        // i advances by deltaTime / length each step, so with a length of 0.5 it reaches 1 in
        // about half a second of frame time.
        for(float i = 0; i <= 1; i+= Time.deltaTime*(1.0f/length)) 
        {
            guiAlpha = Mathf.Lerp(start, end, i);
            controlsOverlay.alpha = guiAlpha;
            yield return new WaitForFixedUpdate();
        }
        guiAlpha = end;
    }

    public void DecreaseMaxFerretCount(int amt)
    {
        _mapManager.subMaxFerretsFromCurrent(amt);
    }


    public void DisableIcon(ControlButtons button)
    {
        // Gray marks an item as unavailable, and EnableIcon sets it back to white; only the named
        // child image changes.
        switch (button)
        {
            case ControlButtons.PlaceHammock:            
                Image img = controls.transform.Find("Hammock_btn").GetComponent<Image>();
                img.color = Color.gray;
                break;

            case ControlButtons.PlaceBox:
                img = controls.transform.Find("Box_btn").GetComponent<Image>();                
                img.color = Color.gray;
                break;

            case ControlButtons.PlaceTube:
                img = controls.transform.Find("Tube_btn").GetComponent<Image>();
                img.color = Color.gray;
                break;

            case ControlButtons.Jump:
                break;

            case ControlButtons.Action:
                break;

            case ControlButtons.Move:
                break;

            default:
                break;
        }
                
    }

    public void EnableIcon(ControlButtons button)
    {
        switch (button)
        {
            case ControlButtons.PlaceHammock:
                Image img = controls.transform.Find("Hammock_btn").GetComponent<Image>();
                img.color = Color.white;
                break;

            case ControlButtons.PlaceBox:
                img = controls.transform.Find("Box_btn").GetComponent<Image>();
                img.color = Color.white;
                break;

            case ControlButtons.PlaceTube:
                img = controls.transform.Find("Tube_btn").GetComponent<Image>();
                img.color = Color.white;
                break;

            case ControlButtons.Jump:                
                break;

            case ControlButtons.Action:
                break;

            case ControlButtons.Move:
                break;

            default:
                break;
        }
    }


    public void HideIcon(ControlButtons button)
    {
        Image img = null;
        Image btn = null;
        switch (button)
        {
            case ControlButtons.PlaceHammock:
                img = controls.transform.Find("Hammock_btn").GetComponent<Image>();
                btn = controls.transform.Find("Hammock").GetComponent<Image>();
                break;

            case ControlButtons.PlaceBox:
                img = controls.transform.Find("Box_btn").GetComponent<Image>();
                btn = controls.transform.Find("Box").GetComponent<Image>();
                break;

            case ControlButtons.PlaceTube:
                img = controls.transform.Find("Tube_btn").GetComponent<Image>();
                btn = controls.transform.Find("Tube").GetComponent<Image>();
                break;

            case ControlButtons.Jump:
                break;

            case ControlButtons.Action:
                break;

            case ControlButtons.Move:
                break;

            default:
                break;
        }
        /* clear items and fix sizes */
        img.color = Color.clear;
        btn.color = Color.clear;

        RectTransform ctrlBg = controls.transform.Find("bg").GetComponent<RectTransform>();
        // The bg panel shrinks by one 100-unit slot: 300 becomes 200, 200 becomes 100 and 100
        // becomes 0, while any other width is set to 300.
        float newWidth = 300;
        if (ctrlBg.rect.width == 300) newWidth = 200;
        else if (ctrlBg.rect.width == 200) newWidth = 100;
        else if (ctrlBg.rect.width == 100) newWidth = 0;
        ctrlBg.sizeDelta = new Vector2(newWidth, ctrlBg.rect.height);

        numControlsVisible--;
        
    }

    public void ShowIcon(ControlButtons button)
    {
        Image img = null;
        Image btn = null;
        int rightPos = 0;

        switch (button)
        {
            // The hammock keeps slot 0; the box takes slot 0 with no icons visible, else slot 2;
            // the tube takes slot 0, 2 or 4 for 0, 1, or 2 and more visible icons.
            case ControlButtons.PlaceHammock:
                img = controls.transform.Find("Hammock_btn").GetComponent<Image>();
                btn = controls.transform.Find("Hammock").GetComponent<Image>();
                break;

            case ControlButtons.PlaceBox:
                img = controls.transform.Find("Box_btn").GetComponent<Image>();
                btn = controls.transform.Find("Box").GetComponent<Image>();
                /* do some logic sort the buttons */
                if (numControlsVisible < 1)
                {
                    rightPos = 0;
                }
                else if (numControlsVisible >= 1)
                {
                    rightPos = 2;
                }
                break;

            case ControlButtons.PlaceTube:
                img = controls.transform.Find("Tube_btn").GetComponent<Image>();
                btn = controls.transform.Find("Tube").GetComponent<Image>();
                /* do some logic sort the buttons */
                if (numControlsVisible < 1)
                {
                    rightPos = 0;
                }
                else if (numControlsVisible < 2)
                {
                    rightPos = 2;
                }
                else if (numControlsVisible >= 2)
                {
                    rightPos = 4;
                }
                break;

            case ControlButtons.Jump:
                break;

            case ControlButtons.Action:
                break;

            case ControlButtons.Move:
                break;

            default:
                break;
        }

        /* place in correct position */        
        btn.rectTransform.anchoredPosition = new Vector3(inventoryPositions[rightPos], btn.rectTransform.anchoredPosition.y);
        // numControlsVisible rises only when btn is not already white, so showing a visible icon
        // twice counts it once.
        img.rectTransform.anchoredPosition = new Vector3(inventoryPositions[rightPos + 1], img.rectTransform.anchoredPosition.y);

        /* check if image is visible before incrementing numControls */
        if (btn.color != Color.white) numControlsVisible++;
        
        /* resize */
        RectTransform ctrlBg = controls.transform.Find("bg").GetComponent<RectTransform>();
        // Unlike HideIcon's stepping, the width is recomputed as 100 per visible icon, so 2 icons
        // give 200.
        float newWidth = 0;
        newWidth = 100 * numControlsVisible;
        ctrlBg.sizeDelta = new Vector2(newWidth, ctrlBg.rect.height);

        /* show it */
        
        img.color = Color.white;
        btn.color = Color.white;        
    }

}
