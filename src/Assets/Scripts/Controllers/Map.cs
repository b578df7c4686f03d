/*
 * Builds one MapElement per map image at start and places each one by the loaded level, its x
 * index and its y offset. Each element gets caught and maximum counts read from PlayerPrefs for
 * world i + 1. FixedUpdate watches the ShowMap axis and rotates every element in or out when its
 * state changes. _visible remembers the last state so each change fires only once. The element for
 * the loaded level pulses, and the two public methods pass count changes to it once Start has
 * built the array.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
    public GameObject mapElement;
    public Sprite[] mapImages;
    public int[] xIndices;
    public float[] yOffsets;


    private MapElement[] mapElements;
    private bool _visible;

    /*
     * Create a map element for each map image
     */
    void Start()
    {
        float currentLevel = Application.loadedLevel;        
        float displayOffset = 1.8f;

        mapElements = new MapElement[mapImages.Length];
        
        for (int i = 0; i < mapImages.Length; i++)
        {
            // Example: with loaded level 2 and xIndices[i] = 1, xOffset is 2 - 1.8 = 0.2, and the
            // offset is subtracted from this object's position.
            float xOffset = currentLevel - displayOffset * xIndices[i];
            float yOffset = 1 + yOffsets[i];

            GameObject mapElementNew = (GameObject)Instantiate(mapElement, transform.position - new Vector3(xOffset, yOffset, 0), Quaternion.Euler(0, 90, 0));
            mapElementNew.transform.SetParent(transform, false);
            mapElements[i] = mapElementNew.GetComponent<MapElement>();
            mapElements[i].MapContent = mapImages[i];
            // Save keys are numbered from 1, so element i reads the stats of world i + 1 and gets
            // levelID i + 1.
            mapElements[i].ferretsCaught = PlayerPrefs.GetInt(Constants.GetString(Constants.WorldStats.Caught, i + 1));
            mapElements[i].ferretsMax = PlayerPrefs.GetInt(Constants.GetString(Constants.WorldStats.MaxToCatch, i + 1));
            mapElements[i].levelID = i + 1;
            /* set visibility */
            if (PlayerPrefs.GetInt(Constants.GetString(Constants.WorldStats.Visited, i + 1)) > 0)
            {
                mapElements[i].visible = true;                
            }            
        }

        /*
         * Highlight the location we're at
         */
        mapElements[Application.loadedLevel - 1].Pulse(true);
    }

    void FixedUpdate()
    {
        if (Input.GetAxisRaw("ShowMap") > 0 && !_visible)
        {
            _visible = true;
            Show();
        }
        else if (Input.GetAxisRaw("ShowMap") == 0 && _visible)
        {
            _visible = false;
            Hide();
        }
    }

    void Show()
    {
        for (int i = 0; i < mapElements.Length; i++)
        {
            mapElements[i].RotateIn();            
        }
    }

    void Hide()
    {
        for (int i = 0; i < mapElements.Length; i++)
        {
            mapElements[i].RotateOut();            
        }
    }

    public void addFerretsToCurrent(int amt)
    {
        // Before Start runs the array is null and the call does nothing; level index n maps to
        // element n - 1.
        if (mapElements != null)
            mapElements[Application.loadedLevel - 1].addFerrets(amt);
    }

    public void subMaxFerretsFromCurrent(int amt)
    {
        if (mapElements != null)
            mapElements[Application.loadedLevel - 1].subMaxFerrets(amt);
    }
}
