/*
 * Snaps a ferret that isn't scared to the trap's position, then after 5 seconds marks the trap
 * broken and releases the ferret.
 */
using UnityEngine;
using System.Collections;

public class BoxTrap : Trap {
	private float holdTimer = 5f;

	public override void Trip(GameObject prey) {
		if(!tripped && !prey.GetComponent<FerretController>().IsScared()) {
			base.Trip(prey);
			prey.transform.position = transform.position;
			animator.SetBool("tripped", true);
			StartCoroutine(ReleaseAfter(holdTimer));
		}
	}

	IEnumerator ReleaseAfter(float time) {
		print("Releasing ferret after "+time+" seconds...");
		yield return new WaitForSeconds(time);
		animator.SetBool("broken", true);
		broken = true;
		Release();
	}

	protected override void DestroyIfFound(GameObject root) {
		int savedTraps = PlayerPrefs.GetInt(Constants.GetString(Constants.PlayerStats.FoundTraps));
		// Bit 4 of the saved FoundTraps mask marks this trap as found; its own hierarchy root is
		// passed on instead of the given root.
		bool isFound = (savedTraps & 4) != 0;
		if(isFound) {
			base.DestroyIfFound(transform.root.gameObject);
		}
	}
}
