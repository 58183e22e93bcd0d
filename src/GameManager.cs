/*
 * Runs one game round. Awake sizes the playing field from the main camera and places a planet and
 * player at each of its four corners. Update spawns asteroids at a shrinking interval and counts
 * survival time. RemovePlanet ends the round when the last planet goes, which freezes time until a
 * restart. GamepadInput must be assigned before the first Update, which queries it every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GameManager : SingletonMonoBehaviour<GameManager> {
	public bool multitouchVersion = false;
	public Player playerPrefab;
	public PlanetLogic planetPrefab;
	public AsteroidLogic asteroidPrefab;
	public GameObject gameOverPlane;
	public TextMesh gameOverTimeTextNormal;
	public TextMesh gameOverTimeTextMultitouch;
	public List<PlanetLogic> Planets { get; private set; }
	public List<Player> Players { get; private set; }
	public List<AsteroidLogic> Asteroids { get; private set; }


	private float asteroidCountdown;

	public float asteroidSpawnDistance = 6;
	public float asteroidSpawnDelay = 3;
	public float asteroidSpawnDelayDecayMultiplier = 0.01f;

	public Rect PlayingField { get; private set; }

	public Material[] playerMaterials;
	public int[] planetScale;
	public float[] planetRotation;

	public int playerCount;

	public float planetDistanceToOutside;

	private bool gameOver = false;
	public float secondsSurvived = 0;

	public GamepadInput GamepadInput { get; set; }

	private void Awake() {
		Planets = new List<PlanetLogic>();
		Players = new List<Player>();
		Asteroids = new List<AsteroidLogic>();

		InitializePlayingField();

		asteroidCountdown = asteroidSpawnDelay;
	}

	private void InitializePlayingField() {
		Camera cam = Camera.main;
		// The field assumes the camera is centred on the origin: a bottom-left corner of (-8, -5)
		// gives a rect at (-8, -5) sized 16 by 10.
		Vector3 botLeft = cam.camera.ViewportToWorldPoint(new Vector3(0, 0, cam.transform.position.z));

		PlayingField = new Rect(
			botLeft.x,
			botLeft.y,
			-botLeft.x * 2,
			-botLeft.y * 2
		);

		CreatePlanetsAndPlayers();
	}

	private void Start() {
	}
	
	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape) || GamepadInput.GetButtonDown(GamepadInput.Button.Back)) {
			BackToMenu();
			return;
		}

		if (gameOver) {
			Touch[] touches = Input.touches;
			bool oneFinger = touches.Length == 1;
			// A restart needs exactly one touch on screen with some touch just begun, or the Start
			// button.
			bool anyTouch = touches.Any(touch => touch.phase == TouchPhase.Began);
			if ((oneFinger && anyTouch) || GamepadInput.GetButtonDown(GamepadInput.Button.Start)) {
				Restart();
			}
		
			return;
		}

		// The delay shrinks in proportion to itself, so it decays exponentially: a delay of 3 with
		// a multiplier of 0.01 loses about 0.03 in the first second.
		asteroidSpawnDelay -= asteroidSpawnDelay * asteroidSpawnDelayDecayMultiplier * Time.deltaTime;

		asteroidCountdown -= Time.deltaTime;
		if (asteroidCountdown < 0.0f) {
			// Adding the delay instead of resetting keeps this frame's overshoot, so spawns stay
			// on schedule.
			asteroidCountdown += asteroidSpawnDelay;
			SpawnAsteroid();
		}

		secondsSurvived += Time.deltaTime;
	}

	private void BackToMenu() {
		// timeScale is global and GameOver sets it to 0, so it is restored before loading another
		// scene.
		Time.timeScale = 1;
		Application.LoadLevel("Title");
	}

	private void Restart() {
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevelName);
	}

	private void SpawnAsteroid() {
		GameObject asteroidInstance = (GameObject) Instantiate(asteroidPrefab.gameObject, Random.insideUnitCircle
			* asteroidSpawnDistance, Quaternion.identity);
		asteroidInstance.transform.position = new Vector3(
			asteroidInstance.transform.position.x, asteroidInstance.transform.position.y, 0.0f);
	}

	private void CreatePlanetsAndPlayers() {
		// Assumes there are 4 planets around playing fields used in the proper order.
		Vector3[] planetPositions = new Vector3[4];
		// The corners run bottom-left, bottom-right, top-left, top-right, and this order fixes
		// each player's index and thus its material, planet scale and rotation.
		planetPositions[0] = new Vector3(PlayingField.x, PlayingField.y);
		planetPositions[1] = new Vector3(-PlayingField.x, PlayingField.y);
		planetPositions[2] = new Vector3(PlayingField.x, -PlayingField.y);
		planetPositions[3] = new Vector3(-PlayingField.x, -PlayingField.y);

		foreach (Vector3 planetPos in planetPositions) {
			// dir points from the corner toward the centre, so the planet is pushed outward by
			// planetDistanceToOutside and the player placed inward by StartDistance.
			Vector3 dir = -(planetPos.normalized);
			Vector3 finalPlanetPosition = planetPos - dir * planetDistanceToOutside;
			Vector3 playerPosition = planetPos + dir * playerPrefab.StartDistance;

			GameObject planetGo = (GameObject) Instantiate(planetPrefab.gameObject, finalPlanetPosition,
				Quaternion.identity);
			GameObject playerGo = (GameObject) Instantiate(playerPrefab.gameObject, playerPosition, Quaternion.identity);
			PlanetLogic planet = planetGo.GetComponent<PlanetLogic>();
			Player player = playerGo.GetComponent<Player>();
			planet.Player = player;
			player.Planet = planet;

			// Count is read before this pair is added, so indexes run 0 to 3 and each per-player
			// array needs at least four entries.
			player.PlayerIndex = Players.Count;

			player.GetComponentInChildren<Renderer>().material = playerMaterials[player.PlayerIndex];

			player.TargetDirection = dir;
			Vector3 scale = planet.transform.localScale;
			scale.x *= planetScale[player.PlayerIndex];
			planet.transform.localScale = scale;

			planet.transform.rotation = Quaternion.Euler(0, 0, planetRotation[player.PlayerIndex]);

			scale = planet.scoreLabel.localScale;
			
			// In multitouch mode the score label is also flipped vertically for the top corners,
			// where dir.y is negative.
			if(multitouchVersion){
				scale.x *= (planetScale[player.PlayerIndex] * Mathf.Sign(dir.y));
				scale.y *= Mathf.Sign(dir.y);
			}else{
				scale.x *= planetScale[player.PlayerIndex];
			}

			planet.scoreLabel.localScale = scale;

			Planets.Add(planet);
			Players.Add(player);
		}
	}

	/// <summary>
	/// Clamps the referenced position into the field on each axis and returns true if either axis
	/// moved.
	/// </summary>
	public bool ClipToPlayingField(ref Vector3 position) {
		bool hit = false;
		if (position.x < PlayingField.xMin) {
			position.x = PlayingField.xMin;
			hit = true;
		} else if (position.x > PlayingField.xMax) {
			position.x = PlayingField.xMax;
			hit = true;
		}

		if (position.y < PlayingField.yMin) {
			position.y = PlayingField.yMin;
			hit = true;
		} else if (position.y > PlayingField.yMax) {
			position.y = PlayingField.yMax;
			hit = true;
		}

		return hit;
	}

	public void RemovePlanet(PlanetLogic planet) {
		Planets.Remove(planet);

		if (Planets.Count == 0) {
			GameOver();
		}
	}

	private void GameOver() {
		Time.timeScale = 0;

		gameOver = true;
		gameOverPlane.SetActive(true);
		// CeilToInt rounds up, so 12.1 seconds shows as 13.
		gameOverTimeTextNormal.text = "You survived " + Mathf.CeilToInt(secondsSurvived) + " seconds!";
		gameOverTimeTextMultitouch.text = gameOverTimeTextNormal.text;
		gameOverTimeTextNormal.gameObject.SetActive(true);

		if (multitouchVersion) {
			gameOverTimeTextMultitouch.gameObject.SetActive(true);
		}
	}
}
