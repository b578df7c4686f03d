/*
 * Shows one world on the map as a content image, a border and a caught/max ferret label, with a
 * player marker on the current world. Map sets the public fields right after instantiating it, and
 * Start then copies the sprite and builds the label. addFerrets and subMaxFerrets change the
 * counts and rebuild the label. RotateIn and RotateOut turn the element between identity and 90
 * degrees about Y, and only visible elements turn in. Pulse(true) creates the marker and starts a
 * border color loop that also enables tracking in Update.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MapElement : MonoBehaviour
{
    public Sprite MapContent;
    public Sprite playerMarker;
    public int ferretsCaught;
    public int ferretsMax;
    public int levelID;
    public bool visible;

    public Font font;
    private Image mapImage;
    private Image mapBorder;
    private Text ferretText;
    private Image playerMarkerImage;

    private float rotateTime = 0.2f;    
    private Color pulseColor = Color.yellow;
    private float pulseTime = 0.45f;
    private bool _pulsing;

    void Awake()
    {
        // Child objects named Border, Content and ferretsCaught must exist; Awake runs during
        // Instantiate, so these are ready before Map calls Pulse.
        mapBorder = transform.Find("Border").GetComponent<Image>();
        mapImage = transform.Find("Content").GetComponent<Image>();        
        ferretText = transform.Find("ferretsCaught").GetComponent<Text>();
    }

    void Start()
    {
        mapImage.sprite = MapContent;    
        UpdateFerretText();    
    }

    void Update()
    {
        if (_pulsing)
        {
            Vector2 pos = Singleton<GameManager>.Instance.GetPlayerPosition();
            // Example: pos.x = 3.75 gives half of the sprite's x extent, and the marker is raised
            // 0.05 more on y; playerMarkerImage exists only after Pulse(true), whose coroutine
            // sets _pulsing.
            float x = (pos.x / 7.5f) * mapImage.sprite.bounds.extents.x ;
            float y = (pos.y / 5.0f) * mapImage.sprite.bounds.extents.y ;
            playerMarkerImage.rectTransform.anchoredPosition = new Vector2(x, y + 0.05f);   
        }
    }

    void UpdateFerretText()
    {
        // A maximum of zero or less means there is nothing to show, so the label is emptied.
        if (ferretsMax <= 0)
        {
            ferretText.text = string.Empty;
            return;
        }
        // The maximum gets one color tag when it is below the level's full count from Constants
        // and another otherwise; the caught count gets a third tag once it equals the maximum.
        string maxColor = ferretsMax < Constants.GetMaxFerretsOnMap(levelID) ? "<color=#AA1111A8>":"<color=#2869EAA8>";
        string countColor = ferretsMax == ferretsCaught ? "<color=#11AA11A8>":"<color=#2869EAA8>";

        ferretText.text = countColor + ferretsCaught +"</color>/"+maxColor+ ferretsMax +"</color>";        
       
    }

    public void addFerrets(int amt)
    {

        print("adding " + amt + " ferrets");
        ferretsCaught += amt;        
        UpdateFerretText();
    }

    public void subMaxFerrets(int amt)
    {
        print("subtracting " + amt + " from maxFerrets");        
        ferretsMax -= amt;

        UpdateFerretText();
    }

    public void Pulse(bool on)
    {
        if (!on)
        {
            StopCoroutine(doPulse());
            _pulsing = false;
        }
        else
        {
            /* setup player marker */
            GameObject obj = new GameObject("player_mapicon", typeof(RectTransform));
            obj.AddComponent<CanvasRenderer>();
            playerMarkerImage = obj.AddComponent<Image>();
            playerMarkerImage.sprite = playerMarker;
            playerMarkerImage.preserveAspect = true;
            obj.transform.SetParent(mapImage.transform.parent, false);
            playerMarkerImage.rectTransform.sizeDelta = new Vector2(.2f, .2f);


            StartCoroutine(doPulse());
        }
    }

    public void RotateIn()
    {
        if (visible)
        {
            StopCoroutine(doRotateOut());
            StartCoroutine(doRotateIn());
        }
    }

    public void RotateOut()
    {
        StopCoroutine(doRotateIn());

        StartCoroutine(doRotateOut());
    }


    /// <summary>
    /// Blends from the starting rotation to identity over rotateTime, one step per fixed update
    /// with t advanced by Time.deltaTime, then snaps to identity so the end pose is exact.
    /// </summary>
    private IEnumerator doRotateIn()
    {
        float t = 0.0f;
        Quaternion initial = transform.rotation;

        while (t <= rotateTime)
        {
            transform.rotation = Quaternion.Lerp(initial, Quaternion.identity, (t / rotateTime));

            t += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
        transform.rotation = Quaternion.identity;
    }

    private IEnumerator doRotateOut()
    {
        float t = 0.0f;
        Quaternion initial = transform.rotation;

        while (t <= rotateTime)
        {
            transform.rotation = Quaternion.Lerp(initial, Quaternion.Euler(new Vector3(0, 90, 0)), (t / rotateTime));

            t += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));        
    }

    /// <summary>
    /// Exits at once if a pulse is already running, so a second Pulse(true) adds no second color
    /// loop. Otherwise it eases the border from white to pulseColor over pulseTime, swaps the two
    /// colors and repeats without end.
    /// </summary>
    private IEnumerator doPulse()
    {
        if (!_pulsing)
        {
            _pulsing = true;
            float t = 0.0f;
            Color to = pulseColor;
            Color from = Color.white;

            while (true)
            {

                if (t < pulseTime)
                {
                    mapBorder.color = Color.Lerp(from, to, Lerps.EaseInOut(0, 1, t / pulseTime));
                    t += Time.deltaTime;
                }
                else
                {
                    t = 0.0f;
                    Color temp = to;
                    to = from;
                    from = temp;
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
