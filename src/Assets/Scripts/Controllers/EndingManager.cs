/*
 * Shows the lose panel at start when the player's score is below Constants.MinFerretsToWin,
 * otherwise the win panel.
 */
using UnityEngine;

public class EndingManager : MonoBehaviour
{
    public GameObject WinUI;
    public GameObject LoseUI;
    void Start()
    {
        if (Singleton<GameManager>.Instance.GetPlayerScore() < Constants.MinFerretsToWin)
        {
            LoseUI.SetActive(true);
        }
        else
        {           
            WinUI.SetActive(true);
        }
    }


}
