/*
 * Base trap. Trip hides a ferret inside the trap and counts it, and Release reactivates every held
 * ferret. Collect records each held ferret with GameManager and destroys it, then flies the trap's
 * root to the player and destroys the root. caughtPrey and caught change together, and subclasses
 * override Trip and DestroyIfFound. Once collection begins, the collecting flag makes Release
 * return early and stops a second fly-away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Trap:MonoBehaviour
{
    public bool destroyIfFound;
    public bool tripped;
    public bool broken;
    public int caught;
    public AudioClip collectSFX;    //collect sfx

    protected List<GameObject> caughtPrey;
    protected Animator animator;
    private bool collecting;


    // Use this for initialization
    protected void Start()
    {
        // With destroyIfFound set, the base version destroys this object at start; subclasses may
        // add a condition.
        if (destroyIfFound)
        {
            DestroyIfFound(gameObject);            
        }
        animator = GetComponent<Animator>();
        caughtPrey = new List<GameObject>();

    }

    /*
     * Triggers trap and catches ferret 
     */
    public virtual void Trip(GameObject prey)
    {
        // A scared ferret is not caught, and prey must carry a FerretController.
        if (prey.GetComponent<FerretController>().mindState == FerretController.MindState.Scared)
            return;
        caughtPrey.Add(prey);
        prey.SetActive(false);
        tripped = true;
        caught++;
    }
    
    /*
     * Stores ferret     
     */
    public virtual void Collect()
    {
        /* Store ferret data in map */
        foreach (GameObject ferret in caughtPrey)
        {
            Singleton<GameManager>.Instance.MarkCaughtFerret(ferret.name);
            Destroy(ferret);
        }
        /* Play sfx */
        AudioSource.PlayClipAtPoint(collectSFX, Camera.main.transform.position);
        /* Animate sucking ferrets into box */
        StartCoroutine(FlyToPlayer());
    }

    private IEnumerator FlyToPlayer()
    {        
        if (collecting)
            yield break;
        collecting = true;

        float t = 0;
        float flightTime = .25f;
        Vector3 startPos = transform.root.position;
        Vector3 startScale = transform.root.localScale;
        Vector3 playerPos = Singleton<GameManager>.Instance.GetPlayerPosition();

        // Removing the collider and rigidbody keeps the trap from colliding or being moved by
        // physics during the flight.
        Destroy(gameObject.GetComponent<Collider2D>());
        Destroy(gameObject.GetComponent<Rigidbody2D>());

        while (t <= flightTime)
        {
            // Blends from the current position rather than startPos, toward a target refreshed
            // every step, so the trap homes in on a moving player while its scale shrinks to zero
            // over 0.25 s.
            transform.root.position = Vector3.Lerp(transform.root.position, playerPos, t / flightTime);
            transform.root.localScale = Vector3.Lerp(startScale, Vector3.zero, t / flightTime);
            playerPos = Singleton<GameManager>.Instance.GetPlayerPosition();

            t += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        /* Destroy Trap */
        Destroy(transform.root.gameObject);
    }

    /*
     * Releases the ferrets from their containers, 
     * ready for another trip  
     */
    public virtual void Release()
    {
        if (collecting)
            return;

        foreach (GameObject prey in caughtPrey)
        {
            prey.SetActive(true);
            caught--;
        }
        caughtPrey.Clear();
    }

    protected virtual void DestroyIfFound(GameObject root)
    {
        Destroy(root);
    }
}
