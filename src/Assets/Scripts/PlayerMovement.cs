/*
 * Drives the player each frame from the Horizontal and Jump axes: it sets horizontal velocity,
 * applies up to two upward flaps between ground contacts, and feeds the Moving, Flapping, Grounded
 * and facing parameters to the Animator. Ground and wall raycasts set flags that limit the flap
 * count and horizontal movement. Health regenerates over time while tinting the sprite and driving
 * smoke. Hurt hands a fatal hit to the GameManager, and Die stops Update and schedules the debris
 * burst in SpawnDeathFX.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {
	public GameObject BoostFX;
	public GameObject BoostSource;
	public ParticleSystem SmokeFX;
	public AudioClip BoostSFX;
	public GameObject DeathFX;
	public AudioClip DeathSFX;
	public Sprite[] DeathDebris;

	protected Animator animator;
	protected SpriteRenderer spriteRenderer;
	public float walkSpeed = 5;
	private bool alive = true;
	private bool grounded = false;
	private bool canMoveRight = true;
	private bool canMoveLeft = true;
	private float flaptime = 0.8f;
	private float flaptimer = 0;
	private int maxFlaps = 2;
	private int nFlaps = 0;
	private int health = 100;
	private int maxHealth = 100;
	private float damageTime = 0.5f;
	private float damageTimer = 0;

	void Start() {
		animator = gameObject.GetComponent<Animator>();
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

		// The saved spawn point is a GameObject name; an empty string or a name with no match
		// leaves the scene position unchanged.
		string spawnPoint = PlayerPrefs.GetString(Constants.GetString(Constants.PlayerStats.SpawnPoint));
		if(spawnPoint != string.Empty) {
			GameObject point = GameObject.Find(spawnPoint);
			if(point != null)
				transform.position = point.transform.position;
		}

		if(PlayerPrefs.HasKey(Constants.GetString(Constants.PlayerStats.Orientation))) {
			// The saved value uses the GetOrientation convention, 1 for right and -1 for left;
			// with nothing saved the player faces right.
			int savedOrientation = PlayerPrefs.GetInt(Constants.GetString(Constants.PlayerStats.Orientation));
			SetOrientation(savedOrientation);
		} else {
			SetOrientation(1);
		}
	}
	
	void Update() {
		if(!alive)
			return;
	
		UpdateHealth();
		// Flapping is cleared every frame and set again only on the frame a flap fires, so it
		// stays true for a single frame.
		animator.SetBool("Flapping", false);
		GroundCheck();
		float move = Input.GetAxis("Horizontal");
		if(move != 0) {
			animator.SetBool("Moving", true);
		} else {
			animator.SetBool("Moving", false);
		}

		// A move toward a side that WallCheck has blocked zeroes horizontal speed but keeps
		// vertical speed, so falling or rising continues.
		if((move > 0 && canMoveRight) || (move < 0 && canMoveLeft)) {
			GetComponent<Rigidbody2D>().velocity = new Vector2(move * walkSpeed, GetComponent<Rigidbody2D>().velocity.y);
			// FacingRight and FacingLeft are always written as a matching pair, the same way
			// SetOrientation writes them.
			animator.SetBool("FacingRight", move > 0 ? true : false);
			animator.SetFloat("FacingLeft", move > 0 ? 0 : 1);
		} else {
			GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);
		}

		float jump = Input.GetAxis("Jump");
		if(jump > 0) {
			// A flap needs the 0.8 s cooldown to have run out and fewer than two flaps since the
			// last ground contact, which GroundCheck resets.
			if(flaptimer <= 0 && nFlaps < maxFlaps) {
				GetComponent<Rigidbody2D>().AddForce(Vector2.up * 450);
				flaptimer = flaptime;
				++nFlaps;
				animator.SetBool("Flapping", true);
				// The boost effect is parented to the player so it moves with it, and it is
				// destroyed after 1.5 s.
				GameObject boost = (GameObject) Instantiate(BoostFX, BoostSource.transform.position, Quaternion.Euler(90, 0, 0));
				boost.transform.parent = this.transform;
				Destroy(boost, 1.5f);
				AudioSource.PlayClipAtPoint(BoostSFX, Camera.main.transform.position);
			} else {
				// Holding Jump while a flap is refused still runs the cooldown down; once Jump is
				// released it counts down only until it reaches zero.
				flaptimer -= Time.deltaTime;
			}
		} else if(flaptimer > 0) {
			flaptimer -= Time.deltaTime;
		}

		if(animator.GetBool("Grounded") != grounded)
			animator.SetBool("Grounded", grounded);
		// Walls are checked only while airborne; on the ground both directions are unblocked.
		if(!grounded)
			WallCheck();
		else {
			canMoveLeft = true;
			canMoveRight = true;
		}
	}

	private void UpdateHealth() {
		if(health < maxHealth) {
			// The tint goes from red at 0 health to white at full health; 50 of 100 gives a colour
			// halfway between.
			spriteRenderer.material.SetColor("_Color", Color.Lerp(Color.red, Color.white, (float) health / maxHealth));
			// Regeneration adds 2 per frame, but only once damageTimer, which Hurt resets, has run
			// down to zero.
			if(damageTimer <= 0)
				health = health < maxHealth ? health + 2 : maxHealth;
			else
				damageTimer -= Time.deltaTime;

			// Smoke emission falls from 30 at 0 health to 0 at full health; 75 of 100 gives 7.5.
			SmokeFX.emissionRate = Mathf.Lerp(30f, 0f, (float) health / maxHealth);
		}
	}

	public void Hurt(int damage, GameObject source) {
		health -= damage;
		// Each hit restarts the 0.5 s pause before regeneration resumes.
		damageTimer = damageTime;
		if(health <= 0) {
			Singleton<GameManager>.Instance.KillPlayer(source);
		}
	}

	public void Die() {
		alive = false;
		animator.SetBool("Dead", true);
		// Invoke calls SpawnDeathFX by name 0.3 s later, so renaming that method breaks the death
		// effect.
		Invoke("SpawnDeathFX", 0.3f);
		SmokeFX.emissionRate = 0;
		// The smoke is moved to the player's parent with emission off, so it no longer follows the
		// player.
		SmokeFX.transform.parent = transform.parent;
	}

	public void SpawnDeathFX() {
		AudioSource.PlayClipAtPoint(DeathSFX, Camera.main.transform.position);
		Instantiate(DeathFX, transform.position, Quaternion.identity);
		transform.GetComponent<Rigidbody2D>().GetComponent<Collider2D>().enabled = false;
		Destroy(transform.GetComponent<Rigidbody2D>());

		for(int i = 0; i < 5; i++) {
			GameObject debris = new GameObject("owl_debris_"+i);
			debris.AddComponent<Rigidbody2D>();
			SpriteRenderer spriteRenderer = debris.AddComponent<SpriteRenderer>();
			// Random.Range with int arguments excludes the upper bound, so every DeathDebris entry
			// can be picked; the array must not be empty.
			spriteRenderer.sprite = DeathDebris[Random.Range(0, DeathDebris.Length)];
			// The x and y offsets come from two separate unit-circle samples, each scaled so the
			// piece lands at most 0.5 from the player on each axis.
			debris.transform.position = transform.position + new Vector3(Random.insideUnitCircle.x, Random.insideUnitCircle.y) * 0.5f;
			debris.AddComponent<CircleCollider2D>();
			debris.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-50f, 50f), Random.Range(100f, 400f)));
		}
		// Death Nubs
		Transform nub = transform.Find("player_foot");
		GameObject newNub = (GameObject) Instantiate(nub.gameObject, nub.position, nub.rotation);
		// The clone has no parent, so it takes the foot's world scale in order to keep its
		// on-screen size.
		newNub.transform.localScale = nub.lossyScale;
		Destroy(nub.gameObject);
		newNub.GetComponent<CircleCollider2D>().enabled = true;
		newNub.GetComponent<Rigidbody2D>().gravityScale = 1f;
		newNub.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-20f, 20f), Random.Range(100f, 200f)));
	}

	void GroundCheck() {
		grounded = false;
		float buffer = 0.3f;
		float height = 0.8f;
		float halfWidth = 0.3f;
		// The three rays start 0.5 below the centre at x-0.3, x and x+0.3 and reach 0.3 further
		// down, so ground counts up to 0.8 below the centre.
		Vector2[] points = new Vector2[] {
			new Vector2(transform.position.x - halfWidth, transform.position.y - height + buffer),
			new Vector2(transform.position.x, transform.position.y - height + buffer),
			new Vector2(transform.position.x + halfWidth, transform.position.y - height + buffer)
		};
		foreach(Vector2 from in points) {
			// Only the "ground" layer is tested, and a hit must also carry the World tag; any
			// grounded ray resets the flap count.
			RaycastHit2D hit = Physics2D.Raycast(from, -Vector2.up, buffer, 1 << LayerMask.NameToLayer("ground"));
			if (hit && hit.collider.tag == "World" && !animator.GetBool("Flapping")) {
				grounded = true;
				nFlaps = 0;
			}
		}

			
	}

	void WallCheck() {
		float buffer = -0.4f;
		float halfWidth = 1.1f;
		float halfHeight = 0.5f;
		canMoveRight = true;
		canMoveLeft = true;
		// With buffer at -0.4, the top and bottom rays start 0.7 to each side at y±0.5, and the
		// middle pair starts 0.8 to each side at y.
		Vector2[] points = new Vector2[] {
			new Vector2(transform.position.x - halfWidth - buffer, transform.position.y - halfHeight),
			new Vector2(transform.position.x + halfWidth + buffer, transform.position.y - halfHeight),
			new Vector2(transform.position.x - halfWidth - (buffer+0.1f), transform.position.y),
			new Vector2(transform.position.x + halfWidth + (buffer+0.1f), transform.position.y),
			new Vector2(transform.position.x - halfWidth - buffer, transform.position.y + halfHeight),
			new Vector2(transform.position.x + halfWidth + buffer, transform.position.y + halfHeight)
		};
		foreach(Vector2 from in points) {
			// Each line runs horizontally back to the player's x and skips the player's own layer;
			// a World hit on the left blocks left moves, and one on the right blocks right moves.
			RaycastHit2D hit = Physics2D.Linecast(from, new Vector2(transform.position.x, from.y), ~(1 << gameObject.layer));
			if(hit) {
				Debug.DrawLine(from, hit.point, Color.magenta, 2f);
				if(hit.collider.tag == "World") {
					if(from.x < transform.position.x) {
						canMoveLeft = false;
					} else if(from.x > transform.position.x) {
						canMoveRight = false;
					}
				}
			}
		}
	}

	public int GetOrientation() {
		if(animator.GetBool("FacingRight"))
			return 1;
		else
			return -1;
	}

	/// <summary>
	/// Only -1 faces left; any other value, including 0, faces right.
	/// </summary>
	public void SetOrientation(int o) {
		animator.SetBool("FacingRight", o == -1 ? false : true);
		animator.SetFloat("FacingLeft", o == -1 ? 1 : 0);
	}
}
