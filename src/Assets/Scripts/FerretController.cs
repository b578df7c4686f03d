/*
 * Drives a ferret along an array of path nodes as a small state machine. Each frame, Update does
 * one of three things: reacts to a player seen ahead, visits the current node once within minDist,
 * or moves toward that node. Seeing the player reverses direction, sets Scared and spends one of
 * maxScares. Reaching a safe node while scared starts Hiding, which RecoverFromHiding ends after
 * hideTime; if no scares are left, the ferret is removed instead. OnTeleported and Celebrate let
 * other objects advance the ferret along its path or freeze it in a celebration.
 */
using UnityEngine;
using System.Collections;

public class FerretController : MonoBehaviour {
    public enum MindState {
        Default,
        Scared,
        Hiding,
        Waiting,
        Celebrating
    }

    public AudioClip    miss_SFX;
    public GameObject   heart_FX;

    /// <summary>
    /// Nodes are indexed modulo path.Length, so the array must hold at least one node.
    /// </summary>
    public PathNode[]   path;
    /// <summary>
    /// When true, stepping past either end wraps to the other end. When false, VisitNode reverses
    /// direction at the ends.
    /// </summary>
    public bool         loop;

	public SpriteRenderer   thoughtBubble;
    public Sprite[]         thoughtIcons;
    
    public GameObject   presentThrower;
    
    protected Animator animator;

    protected SpriteRenderer spriteRenderer;

    protected AudioSource audioSource;

    [HideInInspector]
    public MindState mindState;
    public float minDist = 1f;
    /// <summary>
    /// Index of the node the ferret is heading for.
    /// </summary>
    public int curNode;
    /// <summary>
    /// Decremented on each scare. Once a hide begins with this at zero or below, ScareAway removes
    /// the ferret.
    /// </summary>
    public int maxScares = 4;

    /// <summary>
    /// Either +1 or -1. This is the step NextNode adds to curNode.
    /// </summary>
    private int direction = 1;
    private bool facingRight = true;

    public float climbSpeed = 0.05f;
    public float walkSpeed = 0.05f;
    public float runSpeed = 0.15f;
    private bool climbing = false;
    /// <summary>
    /// Seconds left at a Wait node. It only counts down while VisitNode keeps being called, which
    /// happens only while the ferret is within minDist of that node.
    /// </summary>
    private float waitTime = 0f;

    private bool trapped = false;
    public float hideTime = 5f;

	// Use this for initialization
	void Start () {
        animator = GetComponentInChildren<Animator>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        audioSource = GetComponent<AudioSource>();
        // Contains is a substring test, so any stored string that includes this object's name
        // removes the ferret. The check runs against both the level-name key and the scared key
        // for this level.
        if (PlayerPrefs.GetString( Constants.GetString(Constants.WorldStats.LevelName)).Contains(gameObject.name)) {
            print( name + ":: Destroying self <"+Constants.GetString(Constants.WorldStats.LevelName)+">");
            Destroy(gameObject);
        }
        else if (PlayerPrefs.GetString( Constants.GetString(Constants.WorldStats.Scared, Application.loadedLevel)).Contains(gameObject.name)) {
            print( name + ":: [Scared] Destroying self <"+Constants.GetString(Constants.WorldStats.LevelName)+">");
            Destroy(gameObject);
        }
        thoughtBubble.sprite = thoughtIcons[0];
	}
	
	// Update is called once per frame
	void Update () {
        if (trapped) return;
        // Hiding and Celebrating freeze both movement and the animator flags. Hiding is ended by
        // RecoverFromHiding.
        if (mindState == MindState.Hiding || mindState == MindState.Celebrating) return;
        
        // The ray starts 0.5 units above the pivot, runs 3 units in the facing direction and only
        // hits the Player layer.
        RaycastHit2D raycastHit = Physics2D.Raycast(transform.position + new Vector3(0f,0.5f,0f), facingRight ? Vector2.right : -Vector2.right, 3f, 1<<LayerMask.NameToLayer("Player"));
        // A ferret that is already Scared ignores further sightings, so each flight costs exactly
        // one scare.
        if (raycastHit && mindState != MindState.Scared) {
            // This uses maxScares before the decrement. With the default 4, the first scare gives
            // (4-1)/4 = 0.75, mostly yellow; the fourth gives 0, pure red.
            thoughtBubble.color = Color.Lerp(Color.red, Color.yellow, (maxScares-1f)/4f);
            direction *= -1;
            curNode = NextNode();
            mindState = MindState.Scared;
            maxScares--;
            audioSource.clip = miss_SFX;
            // The pitch change is added on top of the current pitch and never reset. Each scare
            // shifts it by between -0.0625 and +0.1875.
            audioSource.pitch += Random.value * 0.25f - 0.0625f;
            audioSource.Play();
        }
        else if (Vector2.Distance(transform.position, path[curNode].position) < minDist) {
            VisitNode(curNode);
        }
        else
        {
            Move();
        }

        animator.SetBool("Climbing", climbing);
        animator.SetBool("Waiting", mindState == MindState.Waiting);
        animator.SetBool("FacingRight", facingRight);
	}

    
    int NextNode() {
        // Adding path.Length keeps the left operand non-negative when stepping backward. For
        // example, with length 5, curNode 0 and direction -1: (0-1+5)%5 = 4.
        return (curNode + direction + path.Length)%path.Length;
    }
    int PrevNode() {
        return (curNode - direction + path.Length)%path.Length;
    }

    void VisitNode(int node) {
        // A scared ferret passes through unsafe nodes without stopping. It also skips their Wait
        // actions.
        if (mindState == MindState.Scared && path[node].safe) {
            mindState = MindState.Hiding;
            thoughtBubble.color = new Color(1f, 1f, 1f, 0.5f);
            // maxScares was already decremented when the ferret was scared. So with the default 4,
            // the hide that follows the fourth scare ends in ScareAway.
            if (maxScares <= 0) {
                ScareAway();
                return;
            }
            StartCoroutine( RecoverFromHiding() );
            return;
        }

        switch (path[node].action) {
            case PathNode.NodeAction.None:
                //do nothing!
                break;
            case PathNode.NodeAction.Walk:
                climbing = false;
                break;
            case PathNode.NodeAction.Climb:
                climbing = true;
                break;
            case PathNode.NodeAction.Wait:
                if (mindState == MindState.Scared) {
                    //if i'm scared, DO NOT BOTHER WAITING
                } else if (mindState != MindState.Waiting) {
                    mindState = MindState.Waiting;
                    // Invariant culture makes "2.5" read as 2.5 seconds on any locale. The first
                    // in-range frame sets the timer, and later frames count it down.
                    waitTime = float.Parse(path[node].parameters, System.Globalization.CultureInfo.InvariantCulture);
                } else {
                    waitTime -= Time.deltaTime;
                    if (waitTime <= 0f) {
                        mindState = MindState.Default;
                    }
                }
                break;
        }

        // Returning here keeps curNode on the Wait node until its time runs out.
        if (mindState == MindState.Waiting) {
            return;
        }

        if (!loop) {
            // Reverses at the ends instead of wrapping. For example, with length 4, node 3 and
            // direction +1, the next index 4 is out of range, so direction becomes -1 and the next
            // node is 2.
            if (node + direction < 0 || node + direction >= path.Length) {
                direction *= -1;
            }
        }
        curNode = NextNode();
    }

    void Move() {
        // Each frame the ferret moves a fixed speed along the normalised direction to the current
        // node, with no time scaling.
        Vector2 dir = path[curNode].position - (Vector2)transform.position;
        if (climbing) {
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // Subtracting 90 degrees turns the sprite's local up toward the node while climbing.
            transform.rotation = Quaternion.AngleAxis(angle - 90f, Vector3.forward);
            if (mindState == MindState.Scared) {
                transform.Translate(runSpeed * dir.normalized);
            } else {
                transform.Translate(climbSpeed * dir.normalized);
            }
        } else {
            transform.rotation = Quaternion.identity;
            if (mindState == MindState.Scared) {
                transform.Translate(runSpeed * dir.normalized);
            } else {
                transform.Translate(walkSpeed * dir.normalized);
            }
            // Facing follows the node's x relative to the ferret. The thought bubble is mirrored
            // through the sign of its x scale, and Abs keeps the scale's size unchanged.
            if (path[curNode].position.x < transform.position.x) {
                facingRight = false;
                thoughtBubble.transform.localScale = new Vector3(-1f * Mathf.Abs(thoughtBubble.transform.localScale.x), thoughtBubble.transform.localScale.y, thoughtBubble.transform.localScale.z);
            } else {
                facingRight = true;
                thoughtBubble.transform.localScale = new Vector3(Mathf.Abs(thoughtBubble.transform.localScale.x), thoughtBubble.transform.localScale.y, thoughtBubble.transform.localScale.z);
            }
        }
    }

    IEnumerator RecoverFromHiding() {
        float t = 0f;
        // Scales t so it reaches 1 after about hideTime seconds. With 5, t rises 0.2 per second.
        float timeScale = 1f/hideTime;
        while (t < 1f) {
            //fade the thought bubble out!
            thoughtBubble.color = Color.Lerp(Color.white, Color.clear, t);
            t += Time.deltaTime * timeScale;
            yield return new WaitForFixedUpdate();
        }
        mindState = MindState.Default;

        // Flips direction a second time after the flip made at the scare. The early return at the
        // safe node left curNode on that node.
        direction *= -1;
    }

    void OnTriggerEnter2D(Collider2D coll) {
        // Only untripped traps react, and the ferret is passed to Trip.
        if (coll.gameObject.layer == LayerMask.NameToLayer("Traps")) {
            //WE GOT GOT! 
            Trap trap = coll.gameObject.GetComponent<Trap>();
            if (!trap.tripped) {
                trap.Trip(gameObject);
            }
        }
    }

    /// <summary>
    /// Visits nodes in order while the current node lies ahead along the teleport vector (positive
    /// dot product) and nearer to oldPos than newPos is. Example: oldPos (0,0), newPos (10,0), node
    /// at (4,0) gives dot 40 and 4 &lt; 10, so it is visited; a node at (12,0) stops the loop.
    /// </summary>
    public void OnTeleported( Vector2 oldPos, Vector2 newPos ) {
        float newMagnitude = (newPos - oldPos).magnitude;
        float nodeMagnitude = (path[curNode].position - oldPos).magnitude;

        //visit nodes until the we pass the new position in the direction of the old nodes!
        Vector2 newPath = newPos - oldPos;
        Vector2 nodePath = path[curNode].position - oldPos;
        while ( Vector3.Dot(newPath, nodePath) > 0f && nodeMagnitude < newMagnitude ) {
            VisitNode(curNode);

            nodeMagnitude = (path[curNode].position - oldPos).magnitude;
            nodePath = path[curNode].position - oldPos;
        }
    }

    public bool IsScared() {
        return mindState == MindState.Scared;
    }

    void ScareAway() {
        // The ferret is recorded with GameManager before the object is destroyed.
        GameManager.Instance.MarkScaredFerret(name);
        Destroy(gameObject);
    }

    /// <summary>
    /// A null cause leaves the ferret unchanged.
    /// </summary>
    public void Celebrate( Goat cause ) {
        if (cause != null) {
            //look at the goat!
            if ((transform.position - cause.transform.position).x > 0 && facingRight) {
                facingRight = false;
                thoughtBubble.transform.localScale = new Vector3(-1f * Mathf.Abs(thoughtBubble.transform.localScale.x), thoughtBubble.transform.localScale.y, thoughtBubble.transform.localScale.z);
            } else if ((transform.position - cause.transform.position).x < 0 && !facingRight) {
                facingRight = true;
                thoughtBubble.transform.localScale = new Vector3(Mathf.Abs(thoughtBubble.transform.localScale.x), thoughtBubble.transform.localScale.y, thoughtBubble.transform.localScale.z);
            }

            animator.SetBool("FacingRight", facingRight);

            animator.SetTrigger("goatKill");

            GameObject newHeart = (GameObject)Instantiate(heart_FX, thoughtBubble.transform.position, Quaternion.identity);
            // Parented to the first child so the heart follows the ferret.
            newHeart.transform.parent = transform.GetChild(0);
            mindState = MindState.Celebrating;

            //throw a present?
            GameObject newPresent = (GameObject)Instantiate(presentThrower, transform.position, Quaternion.identity);
            // Throws a present from the ferret toward the goat's position at this moment.
            newPresent.GetComponent<PresentThrower>().ThrowAt(cause.transform.position);
        }
    }
}
