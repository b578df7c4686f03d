/*
 * Runs a laser sentry that sweeps by rotating and casts a ray along its aim each physics step.
 * When the ray hits a Player-tagged collider, it draws a wavy beam to the hit point, hurts the
 * player and locks on. The lock lasts trackingLossTime seconds after the last hit. During the lock
 * it aims at the player within an angle limit and fades the beam on misses. Every roundLength
 * seconds of untracked sweeping it mirrors its body. Kills are stored in PlayerPrefs and shown at
 * start as scattered trophy sprites.
 */
using UnityEngine;
using System.Collections;

public class Goat : MonoBehaviour {
    public int beamDamage = 5;
    public float speed;
    public LayerMask layerMask;

    public Transform target;
    public Transform body;

    public GameObject beamHitFX;
    public Sprite head_mouthClosed;
    public Sprite head_mouthOpen;

    public Sprite[]	trophies;

    private Transform beamSource;
    private bool calledHitPlayer = false;
    /// <summary>
    /// Seconds of untracked sweeping between body flips. roundTimer starts at 0, so the first
    /// physics step flips the body and starts a round.
    /// </summary>
    private float roundLength = 5f;
    private float roundTimer;

    private LineRenderer laserBeam;
    private AudioSource audioSource;
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Number of points along the drawn beam.
    /// </summary>
    private int beamVertexCount = 25;
    private Transform beam_end;

    private Transform bling_root;
    
    private bool trackingPlayer;
    private float lastTrackingHit;
    /// <summary>
    /// Seconds a lock survives without a new hit.
    /// </summary>
    private float trackingLossTime = 0.5f;

    /// <summary>
    /// Built from the loaded level name and the root object's name. Goats with the same root name
    /// in the same level share one count.
    /// </summary>
    private string killtrackingKey;

	// Use this for initialization
	void Start () {
        killtrackingKey = Application.loadedLevelName+"_"+transform.root.name;

        target = gameObject.transform.Find("LaserTarget");
        if (target == null) {
            Debug.Log(name + ":: Could not acquire target");
        }

        beamSource = gameObject.transform.Find("LaserSource");
        if (beamSource == null) {
            Debug.Log(name+":: Could not find Beam Source child object!");
        }

        beam_end = gameObject.transform.Find("beam_end");
        if (beam_end == null)
        {
            Debug.Log(name + ":: Could not find beam_end child object!");
        }

        bling_root = gameObject.transform.root.Find("Bling");
        if (bling_root == null)
        {
            Debug.Log(name + ":: Could not find Bling root!");
        }

        spriteRenderer = GetComponent<SpriteRenderer>();
        //rotate the goat to be at some arbitrary angle!)
        target.position = gameObject.transform.position;
        // Places the target one unit along local -x. As a child it turns with the goat, which
        // gives the idle aim direction.
        target.Translate(new Vector3(-1f, 0, 0), Space.Self );
        // Random starting angle between -60 and 60 degrees.
        float rot = Random.Range(-60f, 60f);
        gameObject.transform.Rotate(new Vector3(0f,0f,1f), rot);

        laserBeam = GetComponentInChildren<LineRenderer>();
        laserBeam.SetVertexCount(beamVertexCount);
        laserBeam.enabled = false;
        audioSource = GetComponent<AudioSource>();

        SetupTrophies();
    }

    void SetupTrophies() {
        int kills = PlayerPrefs.GetInt(killtrackingKey);
        // No stored kills means no horns and no trophies. GetInt returns 0 for a key that has
        // never been set.
        if (kills == 0) return;

        //turn on any proper horns based on the number of kills this goat has!
        if (kills >= 5) {
            // The horns are taken from a fixed child position in the root hierarchy and moved
            // under this goat's parent.
            Transform horns = transform.root.GetChild(1).GetChild(0);
            horns.gameObject.SetActive(true);
            horns.parent = transform.parent;
        }
        if (kills >= 10) {
            transform.root.GetChild(1).GetChild(0).gameObject.SetActive(true);
        }

        GameObject all_bling = new GameObject(transform.root.name+"_trophies");
        all_bling.transform.position = bling_root.position;

        //add trophies!
        for (int i = 0; i < Mathf.Min(kills, 30); i++) {
            GameObject new_bling = new GameObject(transform.root.name+"_trophy_"+i);
            new_bling.transform.parent = all_bling.transform;
            // Two separate random points give offsets of up to ±0.5 in x and ±0.25 in y around the
            // bling root.
            new_bling.transform.localPosition = new Vector3(Random.insideUnitCircle.x, 0.5f*Random.insideUnitCircle.y)*0.5f;

            SpriteRenderer sr = new_bling.AddComponent<SpriteRenderer>();
            float blingRand = Random.value;
            // About one trophy in ten uses the last sprite and is snapped to the bling root's
            // height.
            if (blingRand > 0.9f) {
                sr.sprite = trophies[trophies.Length-1];
                new_bling.transform.position = new Vector3(new_bling.transform.position.x, bling_root.position.y, new_bling.transform.position.z);
            } else {
                // The exclusive upper bound leaves out the last sprite. Indices 0–2 spin freely,
                // 3–5 stand near 90 or 270 degrees ±15, and the rest stay unrotated.
                int trophyIndex = Random.Range(0,trophies.Length-1);
                sr.sprite = trophies[trophyIndex];
                if (trophyIndex < 3) {
                    sr.transform.localRotation = Quaternion.Euler(0f,0f,Random.Range(0f,360f));
                } else if (trophyIndex < 6) {
                    sr.transform.localRotation = Quaternion.Euler(0f,0f,Random.value < 0.5f?90f+Random.Range(-15f,15f):270f+Random.Range(-15f,15f));
                }
            }
            // Sorting order is 4, 5 or 6.
            sr.sortingOrder = Random.Range(4,7);
        }
    }

    public void AddKill() {
        // Adds one to the stored count; a missing key starts from 0.
        PlayerPrefs.SetInt(killtrackingKey, PlayerPrefs.GetInt(killtrackingKey)+1);
    }

    void FixedUpdate() {
        // Counts the lock down in real time, and the lock drops once it reaches zero.
        lastTrackingHit -= Time.deltaTime;
        if (lastTrackingHit <= 0f) {
            trackingPlayer = false;
        }

        Vector3 dir;
        if (trackingPlayer) {
            //look at the Player!
            Vector2 playerPos = GameManager.Instance.GetPlayerPosition();
            dir = (Vector3)playerPos - new Vector3(gameObject.transform.position.x, gameObject.transform.position.y);
            float new_angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            //we can only turn so far from the eye's initial angle
            if (Mathf.Abs(new_angle) > 60f && body.localScale.x < 0 || Mathf.Abs(new_angle) < 120f && body.localScale.x > 0) {
                dir = target.position - gameObject.transform.position;
            }
        } else {
            dir = target.position - gameObject.transform.position;
            roundTimer -= Time.deltaTime;
        }
        
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // Angles past 120 degrees are turned by 180. For example, 150 becomes 330, which is the
        // same as -30.
        if (Mathf.Abs(angle) > 120f) {
            angle += 180f;
        }

        // roundTimer only drops while untracked, so a lock pauses the sweep round.
        if (roundTimer >= 0f) {
            RaycastHit2D hit;
            if (hit = Physics2D.Raycast(transform.position, new Vector2(dir.x, dir.y), 1000, layerMask)) {
                if (hit.collider.tag == "Player") {
                    LaserAtPoint(hit.point);
                    trackingPlayer = true;
                    // Every hit refreshes the lock to the full trackingLossTime.
                    lastTrackingHit = trackingLossTime;
                    PlayerMovement player = hit.transform.gameObject.GetComponent<PlayerMovement>();
                    // Damage repeats on every physics step that the ray keeps hitting the player.
                    player.Hurt( beamDamage, gameObject );
                } else {
                    if (!trackingPlayer) {
                        DeactivateLaser();
                    } else {
                        //no longer hitting the player? Bring back that laser!
                        LaserAtPoint( hit.point );
                        if (beam_end.gameObject.activeSelf) {
                            beam_end.localScale = Vector3.Lerp( Vector3.zero, Vector3.one, lastTrackingHit/trackingLossTime );
                            beam_end.GetComponent<Animator>().SetTrigger("FadeOut");
                        }
                    }
                }

                // Both beam end colours go from clear toward white or red according to the
                // remaining lock fraction.
                laserBeam.SetColors( 
                    Color.Lerp( Color.clear, Color.white, Lerps.Sinerp( 0f, 1f, lastTrackingHit/trackingLossTime ) ),
                    Color.Lerp( Color.clear, Color.red, Lerps.Coserp( 0f, 1f, lastTrackingHit/trackingLossTime ) ));
            } else {
                DeactivateLaser();
            }
        } else {
            //else, we should switch direction
            body.localScale = new Vector3(-1f*body.localScale.x,body.localScale.y,body.localScale.z);
            // Starts a new sweep round after mirroring the body.
            roundTimer = roundLength;
        }

        if (trackingPlayer) {
            // The body's x-scale sign mirrors the angle for a flipped body.
            transform.rotation = Quaternion.AngleAxis(Mathf.Sign(body.localScale.x)*angle, Vector3.forward);
        } else {
            //rotate the body using rotate if we're doin our ol' thang!
            if (gameObject.transform.eulerAngles.z >= 60f && gameObject.transform.eulerAngles.z <= 120f || 
                gameObject.transform.eulerAngles.z >= 240f && gameObject.transform.eulerAngles.z <= 300f) {
                // Reverses the sweep whenever the angle enters the 60–120 or 240–300 degree band.
                // eulerAngles.z lies between 0 and 360.
                speed *= -1f;
            }
            
            // speed is in degrees per second.
            gameObject.transform.Rotate(0f,0f,speed*Time.deltaTime);
        }
    }

    void LaserAtPoint(Vector3 point) {
        ActivateLaser();
        laserBeam.SetPosition(0, beamSource.position);
        for (int i = 1; i < beamVertexCount; i++) {
            Vector3 new_point = Vector3.Lerp(beamSource.position, point, (float)i/beamVertexCount) + new Vector3(0f, 0.04f*Mathf.Sin(-48*Time.time-4.5f*i), 0f);
            laserBeam.SetPosition(i, new_point);
        }
        laserBeam.SetPosition(beamVertexCount-1, point);

        beamHitFX.transform.position = point;
        beamHitFX.transform.localRotation = Quaternion.AngleAxis(
            -Vector3.Angle( beamSource.position - point, Vector3.forward), Vector3.forward);
        // beam_end sits 0.2 units back from the hit point, toward the source.
        beam_end.transform.position = point - 0.2f * (beamSource.position - point).normalized;
        beam_end.localRotation = Quaternion.AngleAxis(-Vector3.Angle(beamSource.position-point, Vector3.forward), Vector3.forward);
    }

    void ActivateLaser() {
        laserBeam.enabled = true;
        // Keeps the laser sound from restarting on every step.
        if (!audioSource.isPlaying) audioSource.Play();
        beamHitFX.SetActive(true);
        beamHitFX.GetComponent<ParticleSystem>().emissionRate = 40f;
        beam_end.gameObject.SetActive(true);
        if (beam_end.gameObject.activeSelf) {
            beam_end.GetComponent<Animator>().SetTrigger("FadeIn");
        }
        spriteRenderer.sprite = head_mouthOpen;
    }

    void DeactivateLaser() {
        beamHitFX.GetComponent<ParticleSystem>().emissionRate = 0f;

        beam_end.gameObject.SetActive(false);

        audioSource.Stop();
        laserBeam.enabled = false;
        spriteRenderer.sprite = head_mouthClosed;
    }

    /// <summary>
    /// calledHitPlayer makes only the first call do anything. That call waits about one second,
    /// adding up Time.deltaTime per physics step, and then reloads the current level.
    /// </summary>
    IEnumerator HitPlayer() {
        if (!calledHitPlayer) {
            //collided with player!
            calledHitPlayer = true;

            float restartDelay = 1f;
            while (restartDelay > 0f) {
                restartDelay -= Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }

            //LOOP!
            Application.LoadLevel(Application.loadedLevel);
        }
    }
}
