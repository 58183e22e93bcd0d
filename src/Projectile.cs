/*
 * Moves in a straight line each physics step and is destroyed once it leaves the GameManager's
 * playing field. On touching an asteroid it splits it and destroys itself. The asteroid's points
 * go to the firing player's planet score when both the player and the planet still exist.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
	public float speed = 10f;
	
	public Player player { get; set; }
	
	public Vector3 direction { get; set; }
	
	void Awake() {
		
	}
	
	void FixedUpdate () {
		transform.position = transform.position + direction * speed * Time.deltaTime;
		
		GameManager gameManager = (GameManager) GameObject.FindSceneObjectsOfType(typeof(GameManager))[0];
		if (!gameManager.PlayingField.Contains(transform.position)) {
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter(Collider collider) {
		GameObject collisionObject = collider.gameObject;

		AsteroidLogic script = collisionObject.GetComponent<AsteroidLogic>();
		if (script != null) {
			
			script.Split();
			if ((player != null) && (player.Planet != null)) {
				player.Planet.score += script.points;
			}
			
			Destroy(gameObject);
		}
	}
	
	public void SetDirection(Vector3 direction) {
		this.direction = direction.normalized;
	}
}
