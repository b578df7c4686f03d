/*
 * Snaps a ferret that isn't scared to the hammock's position and attaches a snooze effect, rotated
 * -90 about x, to the trap.
 */
using UnityEngine;

public class HammockTrap : Trap {
	public GameObject SnoozeFX;
	public Sprite trippedImg;

	public override void Trip(GameObject prey) {
		if(!tripped && !prey.GetComponent<FerretController>().IsScared()) {
			animator.SetBool("Tripped", true);
			base.Trip(prey);
			prey.transform.position = transform.position;
			GameObject z = (GameObject) Instantiate(SnoozeFX, transform.position, Quaternion.Euler(-90, 0, 0));
			z.transform.parent = this.transform;
		}
	}

	protected override void DestroyIfFound(GameObject root) {
		int savedTraps = PlayerPrefs.GetInt(Constants.GetString(Constants.PlayerStats.FoundTraps));
		// Bit 1 of the saved FoundTraps mask marks this trap as found.
		bool isFound = (savedTraps & 1) != 0;
		if(isFound) {
			base.DestroyIfFound(root);
		}
	}
}
