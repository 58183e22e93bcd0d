/*
 * Drives one asteroid. Start picks its material and scale by size and launches it in a random
 * direction. Update mirrors it back inside the GameManager playing field when it leaves. Touching
 * a planet passes damage to that planet and removes the asteroid, and Split replaces it with
 * smaller copies. Size indexes every per-size array as size - 1, so it must stay between 1 and
 * each array's length.
 */
using UnityEngine;

public class AsteroidLogic : MonoBehaviour {
    public int splittedAsteroidCount = 2;
    private bool TMPsplitted = false;
    private float spawnTime;
    private float TMPautoBreakTime = 3.0f;
    public int size = 3;
    public float minSpeed = 2;
    public float maxSpeed = 3;
    public float damage = 20;
    public float points = 10;
    public AudioClip[] sfxBySize;
    public Material[] materialsBySize;
    public float[] scaleBySize;

    private void Awake() {
        spawnTime = Time.time;
    }

    private void Start() {
        GetComponentInChildren<Renderer>().material = materialsBySize[size - 1];
        float scale = scaleBySize[size - 1];
        transform.localScale = new Vector3(scale, scale, 1.0f);

		float speed = Random.Range(minSpeed, maxSpeed);

		// insideUnitCircle can return the zero vector, which normalizes to zero and would leave
		// the asteroid still, so this falls back to straight up.
		Vector3 direction = Random.insideUnitCircle.normalized;
		if (direction.sqrMagnitude == 0.0f) {
			direction = Vector2.up;
		}
		rigidbody.velocity = direction * speed;
    }

    private void Update() {
		GameManager gameManager = SingletonMonoBehaviour<GameManager>.Instance;

		// Manual bounce-back on borders
		if (!gameManager.PlayingField.Contains(transform.position)) 
		{
			Vector3 velocity = rigidbody.velocity;
			Vector3 position = transform.position;

			float delX = 0.0f;
			float delY = 0.0f;

			// Only the first border found in this order is reflected in a frame. The overshoot is
			// mirrored back inside: with field x at -8 and position x at -8.5, delX is -0.5 and
			// the new x is -8.5 + 1.0 = -7.5.
			if (position.x < gameManager.PlayingField.x) 
			{
				delX = position.x - gameManager.PlayingField.x;
				velocity.x = -velocity.x;
			}
			else if (position.y < gameManager.PlayingField.y) 
			{
				delY = position.y - gameManager.PlayingField.y;
				velocity.y = -velocity.y;
			}
			else if (position.x > gameManager.PlayingField.width + gameManager.PlayingField.x) 
			{
				delX = position.x - (gameManager.PlayingField.width + gameManager.PlayingField.x);
				velocity.x = -velocity.x;
			}
			else if (position.y > gameManager.PlayingField.height + gameManager.PlayingField.y) 
			{
				delY = position.y - (gameManager.PlayingField.height + gameManager.PlayingField.y);
				velocity.y = -velocity.y;
			}

			position.x = position.x - 2.0f * delX;
			position.y = position.y - 2.0f * delY;
			transform.position = position;
			rigidbody.velocity = velocity;
		}
    }

    private void OnTriggerEnter(Collider collider) {
        GameObject go = collider.gameObject;
        PlanetLogic planet = go.GetComponent<PlanetLogic>();

        if (planet != null) {
            go.SendMessage("AsteroidHitted", damage);
            Destroy(gameObject);
        }   
    }

    public void Split() {
        TMPsplitted = true;

        if (size > 1) {
            for (int i = 0; i < splittedAsteroidCount; i++) {
                // The clone starts at this asteroid's position. Size is set after the clone's
                // Awake but before its Start, so the child gets the smaller material and scale and
                // a new random velocity. Size 3 with a count of 2 gives two size-2 rocks, then
                // four size-1 rocks, which do not split.
                var go = (GameObject) Instantiate(this.gameObject);
                var asteroid = go.GetComponent<AsteroidLogic>();
                asteroid.size = size - 1;
            }
        }

        if (sfxBySize[size - 1] != null) {
            AudioSource.PlayClipAtPoint(sfxBySize[size - 1], Camera.main.transform.position, 0.3f);
        }

        Destroy(gameObject);
    }
}
