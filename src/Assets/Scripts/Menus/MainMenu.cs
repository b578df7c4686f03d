/*
 * Main menu handlers for starting a new game, resuming from PlayerPrefs and erasing saved data.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour 
{
	public GUISkin skin;    
    public Canvas MainMenuGUI;
    public Selectable delDataBtn;
    public Selectable resumeBtn;

    void Awake()
    {
        // The resume and delete buttons are hidden unless the CanResume flag is exactly 1.
        if (PlayerPrefs.GetInt(Constants.GetString(Constants.PlayerStats.CanResume)) != 1)
        {
            delDataBtn.gameObject.SetActive(false);
            resumeBtn.gameObject.SetActive(false);
        }
    }
	public void NewGame()
	{                
        Singleton<GameManager>.Instance.NewGame();        
	}
	
	public void ResumeGame()
	{        
        Singleton<GameManager>.Instance.RestoreState();
        // After GameManager restores its state, play goes to the saved level index, or to scene 1
        // if none was stored.
        if (PlayerPrefs.HasKey(Constants.GetString(Constants.PlayerStats.LevelID)))
        {
            Application.LoadLevel(PlayerPrefs.GetInt(Constants.GetString(Constants.PlayerStats.LevelID)));
        }
        else
        {
            Application.LoadLevel(1);
        }
	}
	
	public void DeleteSavedData()
	{
        // Removes every PlayerPrefs key of the application, not only the save stats.
        PlayerPrefs.DeleteAll();        
        delDataBtn.gameObject.SetActive(false);
        resumeBtn.gameObject.SetActive(false);
	}
}
