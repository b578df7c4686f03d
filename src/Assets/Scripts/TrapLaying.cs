/*
 * Each frame reads the lay and action axes to place or pick up traps counted in the PlayerStats on
 * the same object. Hammocks go onto a hammock post the player touches, marked by a bouncing arrow
 * and a key popup, and tubes and boxes drop onto ground below. Trigger enter and exit events move
 * the arrow and popup between posts and traps and decide whether a hammock may be placed.
 */
using UnityEngine;

public class TrapLaying : MonoBehaviour {
	public GameObject[] traps;
	public GameObject bouncingArrow;
	float layTrapDelay = 0.5f;
	float lastLaidTrap = 0;

	private bool _canPlaceHammock = false;
	/// <summary>
	/// Setting false always disables the hammock icon; setting true enables it only while hammocks
	/// are in stock.
	/// </summary>
	private bool canPlaceHammock { 
		get { return _canPlaceHammock; }
		set {
			_canPlaceHammock = value;
			if(!_canPlaceHammock) {
				stats.UI.DisableIcon(PlayerStatsUI.ControlButtons.PlaceHammock);
			} else {
				if(stats.nHammocks > 0)
					stats.UI.EnableIcon(PlayerStatsUI.ControlButtons.PlaceHammock);
			}
		}
	}
	private Transform canPlaceHammockAt;

	PlayerStats stats;
	PlayerControlPopup controlPopup;

	void Start() {
		stats = gameObject.GetComponent<PlayerStats>();
		controlPopup = gameObject.GetComponentInChildren<PlayerControlPopup>();
	}
	
	// Update is called once per frame
	void Update () {
		// The branches are tried in order hammock, tube, box, action, and lastLaidTrap grows only
		// in frames where none runs, so 0.5 s of such frames must pass between lays.
		if(Input.GetAxisRaw("LayHammockTrap") > 0 && lastLaidTrap >= layTrapDelay && stats.nHammocks > 0) {
			if(canPlaceHammock) {
				GameObject hammockTrap = (GameObject) Instantiate(traps[0], canPlaceHammockAt.position, Quaternion.identity);
				// The hammock becomes a child of the post, so OnTriggerEnter2D's childCount test
				// treats the post as occupied.
				hammockTrap.transform.parent = canPlaceHammockAt;
				lastLaidTrap = 0;
				RemoveMarker();
				stats.nHammocks--;
				canPlaceHammock = false;
			}
		} else if(Input.GetAxisRaw("LayTubeTrap") > 0 && lastLaidTrap >= layTrapDelay && stats.nTubes > 0) {
			// Looks at most 1.8 units straight down on the ground layer; with no hit, nothing is
			// placed and no tube is spent.
			RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, 1.8f, 1 << LayerMask.NameToLayer("ground"));
			if (hit) {
				Instantiate(traps[1], hit.point, Quaternion.identity);
				lastLaidTrap = 0;
				stats.nTubes--;
			}
		} else if(Input.GetAxisRaw("LayBoxTrap") > 0 && lastLaidTrap >= layTrapDelay && stats.nBoxes > 0) {
			RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, 1.8f, 1 << LayerMask.NameToLayer("ground"));
			if (hit) {
				Instantiate(traps[2], hit.point, Quaternion.identity);
				lastLaidTrap = 0;
				stats.nBoxes--;
			}
		} else if(Input.GetAxisRaw("Action") > 0) {
			// The ray starts 1 unit left of and 0.3 below the player and runs 1.5 units right,
			// covering x-1 to x+0.5.
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x - 1, transform.position.y - 0.3f), Vector2.right, 1.5f, 1 << LayerMask.NameToLayer("Traps"));
			if(hit) {
				RemoveMarker();
				Destroy(hit.transform.gameObject);
				// Destroy takes effect at the end of the frame, so the component can still be read
				// here.
				Trap trap = hit.transform.gameObject.GetComponent<Trap>();
				if(trap is HammockTrap) {
					stats.nHammocks++;
				} else if(trap is BoxTrap) {
					stats.nBoxes++;
				} else if(trap is TubeTrap) {
					stats.nTubes++;
				} else {
					print("ERROR: Picked up unknown object: "+hit.transform.gameObject.name);
				}
				controlPopup.HideKey();
				// Picking up a hammock may free a post, so the marker and popup come back if one
				// is beside the player.
				CheckForHammockPosts();
			}
		} else {
			lastLaidTrap += Time.deltaTime;
		}
	}

	void PlaceMarkerAt(Transform loc) {
		bouncingArrow.transform.position = loc.position;
		bouncingArrow.transform.parent = loc;
		bouncingArrow.transform.localScale = new Vector3(1f, 1.5f, 1);
		bouncingArrow.transform.localRotation = Quaternion.identity;
		bouncingArrow.SetActive(true);
	}

	void RemoveMarker() {
		bouncingArrow.transform.parent = transform;
		bouncingArrow.SetActive(false);
	}

	void CheckForHammockPosts() {
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x - 1, transform.position.y), Vector2.right, 2.5f, ~(1 << LayerMask.NameToLayer("Player")));
		if(hit && hit.transform.tag == "HammockPosts") {
			canPlaceHammock = true;
			canPlaceHammockAt = hit.transform;
			PlaceMarkerAt(canPlaceHammockAt);
			controlPopup.ShowKey(KeyCode.Z);
		}
	}
	
	void OnTriggerEnter2D(Collider2D coll) {
		if(coll.tag == "HammockPosts" && coll.transform.childCount == 0) {
			canPlaceHammock = true;
			canPlaceHammockAt = coll.transform;
			PlaceMarkerAt(canPlaceHammockAt);
			controlPopup.ShowKey(KeyCode.Z);
		}
		else if(coll.gameObject.layer == LayerMask.NameToLayer("Traps")) {
			Trap trap = coll.gameObject.GetComponent<Trap>();
			// Untripped or broken traps get the pick-up prompt; a tripped, unbroken one is
			// collected by PlayerStats on the same trigger, so only the post check runs.
			if(!trap.tripped || trap.broken) {
				PlaceMarkerAt(coll.transform);
				controlPopup.ShowKey(KeyCode.DownArrow);
			} else {
				CheckForHammockPosts();
			}
		}
	}

	void OnTriggerExit2D(Collider2D coll) {
		if(coll.tag == "HammockPosts") {
			canPlaceHammock = false;
			RemoveMarker();
			controlPopup.HideKey();
		} else if(coll.gameObject.layer == LayerMask.NameToLayer("Traps")) {
			RemoveMarker();
			controlPopup.HideKey();
		}
	}
}
