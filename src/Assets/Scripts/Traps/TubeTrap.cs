/*
 * A tube that ferrets pass through. Trip hides the ferret and triggers an enter-left or
 * enter-right animation. Once the animator reaches a pass-through state, Update moves the ferret
 * to the opposite entrance, reactivates it and reports the teleport to its controller. Two ferrets
 * held at once mark the tube tripped, which blocks further entries.
 */
using UnityEngine;

public class TubeTrap:Trap
{
    public Sprite trippedImg;
    public bool ferretInside;
    public Transform leftEntrance;
    public Transform rightEntrance;

    private static int LtR = Animator.StringToHash("Base Layer.TubeTrapAnim_passFromLeft");
    private static int RtL = Animator.StringToHash("Base Layer.TubeTrapAnim_passFromRight");

    void Update()
    {
        if (caught == 1 && !ferretInside)
        {

            // Compares the current state's full-path hash with the precomputed pass states; only
            // the first held ferret is moved, and caughtPrey and caught each drop by one.
            if (LtR == animator.GetCurrentAnimatorStateInfo(0).fullPathHash)
            {
                caughtPrey[0].transform.position = new Vector3(rightEntrance.position.x, caughtPrey[0].transform.position.y);
                caughtPrey[0].SetActive(true);
                caughtPrey[0].GetComponent<FerretController>().OnTeleported(leftEntrance.position, rightEntrance.position);

                caughtPrey.RemoveAt(0);
                caught--;
            }
            else if (RtL == animator.GetCurrentAnimatorStateInfo(0).fullPathHash)
            {
                caughtPrey[0].transform.position = new Vector3(leftEntrance.position.x, caughtPrey[0].transform.position.y);
                caughtPrey[0].SetActive(true);
                caughtPrey[0].GetComponent<FerretController>().OnTeleported(rightEntrance.position, leftEntrance.position);

                caughtPrey.RemoveAt(0);
                caught--;
            }

        }
    }

    public override void Trip(GameObject prey)
    {
        if (tripped)
            return;

        if (prey.transform.position.x < transform.position.x)
        {
            animator.SetTrigger("EnteredFromLeft");
        }
        else
        {
            animator.SetTrigger("EnteredFromRight");
        }
        prey.SetActive(false);
        caughtPrey.Add(prey);
        caught++;
        
        if (caught > 1)
        {
            tripped = true;
        }

    }

    protected override void DestroyIfFound(GameObject root)
    {
        int items_found = PlayerPrefs.GetInt(Constants.GetString(Constants.PlayerStats.FoundTraps));
        // Tests the bit with value 2 in the saved FoundTraps mask; the base destroys the trap only
        // when that bit is set.
        bool haveFoundTubeTrap = ((items_found & 2) != 0);
        if (haveFoundTubeTrap)
        {
            base.DestroyIfFound(root);
        }
    }
}
