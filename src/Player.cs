/*
 * Moves a ship by MoveDirection each frame, faces it along TargetDirection, and fires a projectile
 * every shootDelay seconds. After all Updates, LateUpdate lets the GameManager pull the position
 * back inside the playing field. Input components drive the ship only through these two direction
 * properties. Projectiles carry a back-reference to the player so their hits score for this
 * player's planet.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public bool shipDiesWhenPlanetIsDestroyed = false;
	public float playerSpeedWithGamepad;
	public float minDistance;
	public float maxDistance;
	
	public float startDistance = 8f;
	
	public float StartDistance {
		get {
			return startDistance;
		}
	}
	
	public int PlayerIndex { get; set; }
	public PlanetLogic Planet { get; set; }
	
	private Vector2 targetDirection;
	public Vector2 TargetDirection {
		get {
			return targetDirection;
		} set {
			targetDirection = value;
			// The Atan2 heading in degrees plus 90 becomes the z rotation, so direction (0,1)
			// gives 180 degrees.
			float angle = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg + 90;
			transform.rotation = Quaternion.Euler(0, 0, angle);
		}
	}
	
	private Vector2 moveDirection;
	public Vector2 MoveDirection {
		get {
			return moveDirection;
		} set {
			moveDirection = value;
		}
	}
	

	
	void Awake() {
		gameManager = SingletonMonoBehaviour<GameManager>.Instance;
		// Starting lastShot at Awake time delays the first shot by shootDelay seconds.
		lastShot = Time.time;
	}

	void Start () {
		
	}
	
	public float shootDelay = 3;
	private GameManager gameManager;
	void Update () {
		transform.position += (Vector3)moveDirection * playerSpeedWithGamepad * Time.deltaTime;

		if (lastShot + shootDelay < Time.time) {
			Shoot();
		}
	}

	void LateUpdate() {
		ClipToPlayingField();
	}
	
	/// <summary>
	/// Pulls the ship along its current bearing from the planet so its distance stays within
	/// minDistance..maxDistance.
	/// </summary>
	void EnsureDistance() {
		Vector3 plToP = transform.position - Planet.transform.position;
		float distance = plToP.magnitude;
		plToP.Normalize();
		if (distance < minDistance) {
			transform.position = Planet.transform.position + minDistance * plToP;
		}
		if (distance > maxDistance) {
			transform.position = Planet.transform.position + maxDistance * plToP;
		}
	}
	
	bool ClipToPlayingField() {
		Vector3 position = transform.position;
		if (gameManager.ClipToPlayingField(ref position)) {
			transform.position = position;
			return true;
		}
		return false;
	}
	
	public void PlanetDestroyed() {
		if (shipDiesWhenPlanetIsDestroyed) {
			Destroy(gameObject);
		}
	}
	
	public float projectileDistance = 1;
	public GameObject projectilePrefab;
	public AudioClip shotSound;
	float lastShot;
	void Shoot() {
		lastShot = Time.time;
	
		if (projectilePrefab != null) {
			Vector3 direction = TargetDirection;
			// A zero TargetDirection normalizes to zero, which spawns the shot on the ship with no
			// direction.
			Vector3 directionNormalized = (new Vector3(direction.x, direction.y, 0)).normalized;

			GameObject clone = (GameObject)Instantiate(projectilePrefab, transform.position + directionNormalized * projectileDistance, transform.rotation);
			
			Projectile projectileScript = clone.GetComponent<Projectile>();
			// The player is set before SetDirection so that a hit can credit this player's planet.
			projectileScript.player = this;
			
			clone.SendMessage("SetDirection", directionNormalized);
			
			if (shotSound != null) {
				audio.PlayOneShot(shotSound);
			}
			
		} else {
			Debug.LogError("Player: No projectile is attached!");
		}
	}
}
