/*
 * Returns to scene index 0 whenever its public Load method is called.
 */
using UnityEngine;

public class LoadMainMenu : MonoBehaviour 
{
	public void Load()
	{
		Application.LoadLevel(0);        
	}
}
