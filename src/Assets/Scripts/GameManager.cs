/*
 * Runs the five-minute game clock and keeps the game's progress in PlayerPrefs. Update counts the
 * clock down only while level 1 is loaded. It saves the clock every frame so that RestoreState can
 * pick it up after a reload, and it loads the ending when the clock reaches 0. NewGame resets
 * every saved key and loads level 1, and the Mark methods append a ferret's name and a ';' to a
 * saved string and adjust counters. KillPlayer acts once per life: it saves the found traps and
 * the orientation, then RestartLevel reloads the same level two seconds later.
 */
using UnityEngine;

public class GameManager : Singleton<GameManager> {
	private const string remainingTimeKey = "RemainingTime";
	private const float gameLength = 300f;
	private const int endingLevel = 2;
	private float remainingTime = gameLength;
	private bool playerDead = false;

	/* the clock runs in the game's levels only, and ends the game at 0 */
	void Update() {
		if(Application.loadedLevel == 0 || Application.loadedLevel >= endingLevel)
			return;
		// Clamped at 0: with 0.01 s left and a 0.02 s frame the clock reads 0, never a negative
		// value.
		remainingTime = Mathf.Max(0, remainingTime - Time.deltaTime);
		PlayerPrefs.SetFloat(remainingTimeKey, remainingTime);
		if(remainingTime <= 0)
			Application.LoadLevel(endingLevel);
	}

	public float GetRemainingTime() {
		return remainingTime;
	}

	public void NewGame() {
		PlayerPrefs.SetInt(Constants.GetString(Constants.PlayerStats.Score), 0);
		PlayerPrefs.SetInt(Constants.GetString(Constants.PlayerStats.FoundTraps), 0);
		PlayerPrefs.SetString(Constants.GetString(Constants.PlayerStats.SpawnPoint), string.Empty);
		PlayerPrefs.SetInt(Constants.GetString(Constants.PlayerStats.Orientation), 1);
		// With endingLevel 2 this loop covers level 1 only, whose MaxToCatch becomes
		// GetMaxFerretsOnMap(1), the array's first entry, 4.
		for(int level = 1; level < endingLevel; level++) {
			PlayerPrefs.SetInt(Constants.GetString(Constants.WorldStats.Caught, level), 0);
			PlayerPrefs.SetInt(Constants.GetString(Constants.WorldStats.MaxToCatch, level), Constants.GetMaxFerretsOnMap(level));
			PlayerPrefs.SetInt(Constants.GetString(Constants.WorldStats.Visited, level), level == 1 ? 1 : 0);
			PlayerPrefs.SetString(Constants.GetString(Constants.WorldStats.LevelName, level), string.Empty);
			PlayerPrefs.SetString(Constants.GetString(Constants.WorldStats.Scared, level), string.Empty);
		}
		PlayerPrefs.SetInt(Constants.GetString(Constants.PlayerStats.CanResume), 1);
		PlayerPrefs.SetInt(Constants.GetString(Constants.PlayerStats.LevelID), 1);
		remainingTime = gameLength;
		PlayerPrefs.SetFloat(remainingTimeKey, remainingTime);
		playerDead = false;
		Application.LoadLevel(1);
	}

	public void RestoreState() {
		// Without a saved value the clock starts again at the full 300 seconds.
		remainingTime = PlayerPrefs.GetFloat(remainingTimeKey, gameLength);
		playerDead = false;
	}

	public int GetPlayerScore() {
		return PlayerPrefs.GetInt(Constants.GetString(Constants.PlayerStats.Score));
	}

	public Vector2 GetPlayerPosition() {
		return GameObject.FindWithTag("Player").transform.position;
	}

	public void MarkCaughtFerret(string name) {
		string caught = Constants.GetString(Constants.WorldStats.LevelName);
		// Catching FerretA and then FerretB leaves "FerretA;FerretB;" under the loaded level's
		// LevelName key.
		PlayerPrefs.SetString(caught, PlayerPrefs.GetString(caught) + name + ";");
		AddToInt(Constants.GetString(Constants.PlayerStats.Score), 1);
		AddToInt(Constants.GetString(Constants.WorldStats.Caught), 1);
	}

	public void MarkScaredFerret(string name) {
		string scared = Constants.GetString(Constants.WorldStats.Scared, Application.loadedLevel);
		PlayerPrefs.SetString(scared, PlayerPrefs.GetString(scared) + name + ";");
		// Lowers both the loaded level's saved MaxToCatch and the HUD's maximum by one.
		AddToInt(Constants.GetString(Constants.WorldStats.MaxToCatch), -1);
		FindObjectOfType<PlayerStatsUI>().DecreaseMaxFerretCount(1);
	}

	private void AddToInt(string key, int amount) {
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + amount);
	}

	/* once a life: the owl dies, its killer is cheered, and the level starts again */
	public void KillPlayer(GameObject source) {
		// Any further call before RestartLevel clears the flag is ignored.
		if(playerDead)
			return;
		playerDead = true;
		GameObject player = GameObject.FindWithTag("Player");
		PlayerMovement movement = player.GetComponent<PlayerMovement>();
		movement.Die();

		// Only a source carrying a Goat is credited with the kill, and only then does every ferret
		// celebrate.
		Goat goat = source.GetComponent<Goat>();
		if(goat != null) {
			goat.AddKill();
			foreach(FerretController ferret in FindObjectsOfType<FerretController>())
				ferret.Celebrate(goat);
		}

		PlayerStats stats = player.GetComponent<PlayerStats>();
		// Packs the found traps into bits, hammock 1, tube 2 and box 4, so hammock plus box saves
		// 5.
		int foundTraps = (stats.foundHammock ? 1 : 0) | (stats.foundTube ? 2 : 0) | (stats.foundBox ? 4 : 0);
		PlayerPrefs.SetInt(Constants.GetString(Constants.PlayerStats.FoundTraps), foundTraps);
		PlayerPrefs.SetInt(Constants.GetString(Constants.PlayerStats.Orientation), movement.GetOrientation());
		// Invoke calls RestartLevel by name after two seconds, and playerDead stays true until
		// then.
		Invoke("RestartLevel", 2f);
	}

	void RestartLevel() {
		playerDead = false;
		Application.LoadLevel(Application.loadedLevel);
	}
}
