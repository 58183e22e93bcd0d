/*
 * Tracks a planet's health and score. Damage lowers health, which is clamped to 0..maxHealth, and
 * each change sets the child plane's opacity through the chosen easing curve. At zero health it
 * notifies its player, plays a sound, and removes its plane and itself from the GameManager.
 */
using UnityEngine;

public class PlanetLogic : MonoBehaviour {
	public EasingMethod fadingMethod;
	public Player Player { get; set; }
	
	public float maxHealth = 100f;
	[SerializeField]
	private float _health = 100f;
	public float health {
		get
		{
			return _health;
		}
		set {
			_health = value;
			if (health < 0f)
			{
				// Assigning through the property re-enters the setter with an in-range value, so
				// SetAlpha runs twice whenever a value is clamped.
				health = 0f;
			} else if (health > maxHealth) {
				health = maxHealth;
			}
			SetAlpha();
		}
	}
	
	private Transform plane {
		get {
			return transform.GetChild(0);
		}
	}

	public Transform scoreLabel {
		get {
			return transform.GetChild(1);
		}
	}
	
	private float _score = 0;
	public float score {
		get {
			return _score;
		}
		set {
			_score = value;
			scoreLabel.GetComponent<TextMesh>().text = "" + _score;
		}
		
	}
	
	void Start () {
		
	}
	
	void Update () {
	}
	
	public AudioClip destroyedSound;
	void AsteroidHitted(float damage) {
		health -= damage;

		if (health <= 0f)
		{
			if (Player != null) {
				Player.PlanetDestroyed();
			}
			
			if (destroyedSound != null) {
				audio.PlayOneShot(destroyedSound);	
			}
			
			Destroy(plane.gameObject);
			SingletonMonoBehaviour<GameManager>.Instance.RemovePlanet(this);
			Destroy(this);
		}
	}
	
	void SetAlpha() {
		float alpha = EasingUtilities.GetValue(fadingMethod, health/maxHealth);

		Color planeColor = new Color(1f, 1f, 1f, alpha);
		// With maxHealth 100 and health 25, the curve receives 0.25.
		transform.GetChild(0).renderer.material.color = planeColor;
	}
}
