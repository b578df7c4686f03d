/*
 * Holds the player's score and carried trap counts and mirrors them into a stats UI created in
 * Start. Each count setter enables or disables that trap's icon. The first time a count turns
 * positive, the setter marks the kind found, shows its icon and re-shows icons of kinds already
 * found. InitStats loads the score and a found-traps bitmask from PlayerPrefs, and the trigger
 * handler turns tripped traps into score and stock. The setters use statsUI, so they need Start to
 * have run.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour {
	public GameObject playerStatsUI;
	private PlayerStatsUI statsUI;
	public PlayerStatsUI UI {
		get { return statsUI; }
	}
	private int score = 0;
	private int _nHammocks = 0;
	public int nHammocks {
		get { return _nHammocks; }
		// A count of zero or below disables the icon without hiding it, and the found flag stays
		// set.
		set { 
			_nHammocks = value;
			if(_nHammocks > 0) {
				statsUI.EnableIcon(PlayerStatsUI.ControlButtons.PlaceHammock);
				if(!_foundHammock) {
					statsUI.ShowIcon(PlayerStatsUI.ControlButtons.PlaceHammock);
					_foundHammock = true;
					if(_foundTube)
						statsUI.ShowIcon(PlayerStatsUI.ControlButtons.PlaceTube);
					if(_foundBox)
						statsUI.ShowIcon(PlayerStatsUI.ControlButtons.PlaceBox);
				}
			} else {
				statsUI.DisableIcon(PlayerStatsUI.ControlButtons.PlaceHammock);
			}
		}
	}
	private int _nBoxes = 0;
	public int nBoxes {
		get { return _nBoxes; }
		set {
			_nBoxes = value;
			if(_nBoxes > 0) {
				statsUI.EnableIcon(PlayerStatsUI.ControlButtons.PlaceBox);
				if(!_foundBox) {
					statsUI.ShowIcon(PlayerStatsUI.ControlButtons.PlaceBox);
					_foundBox = true;
					if(_foundTube)
						statsUI.ShowIcon(PlayerStatsUI.ControlButtons.PlaceTube);
				}
			} else {
				statsUI.DisableIcon(PlayerStatsUI.ControlButtons.PlaceBox);
			}
		}
	}
	private int _nTubes = 0;
	public int nTubes {
		get { return _nTubes; }
		set {
			_nTubes = value;
			if(_nTubes > 0) {
				statsUI.EnableIcon(PlayerStatsUI.ControlButtons.PlaceTube);
				if(!_foundTube) {
					statsUI.ShowIcon(PlayerStatsUI.ControlButtons.PlaceTube);
					_foundTube = true;
					if(_foundHammock)
						statsUI.ShowIcon(PlayerStatsUI.ControlButtons.PlaceHammock);
					if(_foundBox)
						statsUI.ShowIcon(PlayerStatsUI.ControlButtons.PlaceBox);
				}
			} else {
				statsUI.DisableIcon(PlayerStatsUI.ControlButtons.PlaceTube);
			}
		}
	}

	private bool _foundHammock = false;
	public bool foundHammock {
		get { return _foundHammock; }
	}

	private bool _foundTube = false;
	public bool foundTube {
		get { return _foundTube; }
	}

	private bool _foundBox = false;
	public bool foundBox {
		get { return _foundBox; }
	}

	void Start() {
		GameObject ui = (GameObject)Instantiate(playerStatsUI);
		statsUI = ui.GetComponent<PlayerStatsUI>();
		InitStats();
	}

	private void InitStats() {
		int savedScore = PlayerPrefs.GetInt(Constants.GetString(Constants.PlayerStats.Score));
		int savedTraps = PlayerPrefs.GetInt(Constants.GetString(Constants.PlayerStats.FoundTraps));
		score = savedScore;
		statsUI.ferretCount = score;
		statsUI.HideIcon(PlayerStatsUI.ControlButtons.PlaceHammock);
		statsUI.HideIcon(PlayerStatsUI.ControlButtons.PlaceTube);
		statsUI.HideIcon(PlayerStatsUI.ControlButtons.PlaceBox);
		// Bit 1 is hammock, bit 2 tube and bit 4 box; for example a saved value of 5 marks hammock
		// and box as found.
		_foundHammock = (savedTraps & 1) != 0;
		_foundTube = (savedTraps & 2) != 0;
		_foundBox = (savedTraps & 4) != 0;
		// The found flags are set before the counts, so the setters skip their first-find branch
		// and each icon must be shown here; each found kind starts with one trap.
		if(_foundHammock) {
			nHammocks = 1;
			statsUI.ShowIcon(PlayerStatsUI.ControlButtons.PlaceHammock);
		}
		if(_foundBox) {
			nBoxes = 1;
			statsUI.ShowIcon(PlayerStatsUI.ControlButtons.PlaceBox);
		}
		if(_foundTube) {
			nTubes = 1;
			statsUI.ShowIcon(PlayerStatsUI.ControlButtons.PlaceTube);
		}
	}
	
	void Update() {
	}

	public int getScore() {
		return score;
	}

	void OnTriggerEnter2D(Collider2D coll) {
		if(coll.gameObject.tag == "Trap") {
			Trap trap = coll.gameObject.GetComponent<Trap>();
			// Only a tripped, unbroken trap is collected: its caught count is added to the score,
			// and one trap of its kind is added to stock before Collect is called.
			if(trap.tripped && !trap.broken) {
				score += trap.caught;
				statsUI.ferretCount = score;
				if(trap is BoxTrap)
					nBoxes++;
				else if(trap is TubeTrap)
					nTubes++;
				else if(trap is HammockTrap)
					nHammocks++;
				else
					print("ERROR: Picked up unknown object: "+trap.name);
				trap.Collect();
			}
		}
	}
}
