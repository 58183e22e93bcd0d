// The Title and Game scenes and their prefabs, built in code as the Unity scenes would hold them,
// with their fields set as Unity's scene loader sets them. Art and sound are blank placeholders
// named for what they stand for. The values play at 60 frames a second in a 16:9 view.
using System.Reflection;
using UnityEngine;

/// <summary>
/// The constructor builds the prefabs once and keeps three of them. Build runs on every level load
/// and makes a camera and a configuration object. It then makes the title objects for "Title", or
/// for any other name the game objects, wired to the kept prefabs.
/// </summary>
public class Scenes {
	GameManager gameManagerPrefab;
	GamepadInputUnityDefault gamepadPrefab;
	GamepadInputKeyboard keyboardPrefab;

	public Scenes(bool multitouch) {
		// Inside Engine.Build no Awake runs, so AddComponent here wakes nothing, and the objects
		// made into prefabs never wake at all.
		Engine.Build(() => {
			GameObject projectile = new GameObject("Projectile");
			projectile.AddComponent<Projectile>();
			// Reach is radius times the larger x or y scale, so 0.15 at scale 1.
			projectile.AddComponent<Collider>().radius = 0.15f;
			Draw(projectile, "Projectile");

			Player player = new GameObject("Ship").AddComponent<Player>();
			player.shipDiesWhenPlanetIsDestroyed = true;
			player.playerSpeedWithGamepad = 5;
			player.startDistance = 3;
			player.shootDelay = 0.5f;
			player.projectileDistance = 0.6f;
			player.projectilePrefab = Engine.Prefab(projectile);
			player.shotSound = new AudioClip("Shot");
			player.gameObject.AddComponent<PlayerControllerInput>().deadzone = 0.25f;
			player.gameObject.AddComponent<PlayerTouchInput>();
			player.gameObject.AddComponent<AudioSource>();
			Draw(Child(player.gameObject, "Hull"), "Ship");

			PlanetLogic planet = new GameObject("Planet").AddComponent<PlanetLogic>();
			// With scale 3 the collider below reaches 1 × 3 = 3, so a projectile with reach 0.15
			// overlaps the planet when their centres are closer than 3.15 in x and y.
			planet.transform.localScale = new Vector3(3, 3, 1);
			planet.fadingMethod = EasingMethod.linear;
			planet.destroyedSound = new AudioClip("Planet destroyed");
			planet.gameObject.AddComponent<Collider>().radius = 1;
			planet.gameObject.AddComponent<AudioSource>();
			Draw(Child(planet.gameObject, "Plane"), "Planet plane");
			Child(planet.gameObject, "Score").AddComponent<TextMesh>().text = "0";

			AsteroidLogic asteroid = new GameObject("Asteroid").AddComponent<AsteroidLogic>();
			asteroid.materialsBySize = new[] { new Material("Asteroid small"), new Material("Asteroid medium"), new Material("Asteroid large") };
			asteroid.scaleBySize = new[] { 0.4f, 0.7f, 1f };
			asteroid.sfxBySize = new[] { new AudioClip("Small break"), new AudioClip("Medium break"), new AudioClip("Large break") };
			// The Rigidbody lets Engine.RunFrame move each copy by velocity times deltaTime while
			// timeScale is above 0.
			asteroid.gameObject.AddComponent<Rigidbody>();
			asteroid.gameObject.AddComponent<Collider>();
			asteroid.gameObject.AddComponent<Renderer>();

			GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
			manager.multitouchVersion = multitouch;
			// Engine.Prefab only takes the children present at the call, so Hull was added first.
			// The cast only restores the type that Prefab hands back.
			manager.playerPrefab = (Player) Prefab(player);
			manager.planetPrefab = (PlanetLogic) Prefab(planet);
			manager.asteroidPrefab = (AsteroidLogic) Prefab(asteroid);
			// Four player materials, planet scales and planet rotations, one for each of the four
			// players in playerCount.
			manager.playerMaterials = new[] { new Material("Player 1"), new Material("Player 2"), new Material("Player 3"), new Material("Player 4") };
			manager.planetScale = new[] { 1, -1, -1, 1 };
			manager.planetRotation = new[] { 0f, 0f, 180f, 180f };
			manager.playerCount = 4;
			manager.planetDistanceToOutside = 0.5f;
			// Instantiate shares references to engine objects rather than copying them, so every
			// manager copied from this prefab points at these same prefabs.
			gameManagerPrefab = (GameManager) Prefab(manager);

			// The usual gamepad numbers: A 0, B 1, X 2, Y 3, bumpers 4 and 5, Back 6, Start 7; the
			// sticks on axes 0, 1 and 3, 4; the triggers on axes 2 and 5.
			gamepadPrefab = new GameObject("Gamepad input").AddComponent<GamepadInputUnityDefault>();
			// Index i is the button number, so this order fixes the mapping: buttonA gets 0 and
			// buttonStart gets 7.
			string[] fields = { "buttonA", "buttonB", "buttonX", "buttonY", "buttonLeftBack", "buttonRightBack", "buttonBack", "buttonStart" };
			for (int i = 0; i < fields.Length; i++) {
				Set(gamepadPrefab, fields[i], i);
			}
			// No line sets axisPrimaryX, so it keeps the class's own initial value.
			Set(gamepadPrefab, "axisPrimaryY", 1);
			Set(gamepadPrefab, "axisSecondaryX", 3);
			Set(gamepadPrefab, "axisSecondaryY", 4);
			Set(gamepadPrefab, "axisTrigger", 2);
			Set(gamepadPrefab, "axisTriggerSecondary", 5);
			Set(gamepadPrefab, "axisTriggerSecondaryReversed", true);
			Prefab(gamepadPrefab);

			// Return and Backspace are Start and Back of any gamepad; the Horizontal and Vertical axes
			// move ship 1. The other axes are none.
			keyboardPrefab = new GameObject("Keyboard input").AddComponent<GamepadInputKeyboard>();
			// KeyboardAssignment is a non-public nested type, so it is reached by reflection and
			// created with CreateInstance's nonPublic flag.
			System.Type assignment = typeof(GamepadInputKeyboard).GetNestedType("KeyboardAssignment", BindingFlags.NonPublic);
			object noGamepad = System.Activator.CreateInstance(assignment, true);
			Set(noGamepad, "buttonStart", KeyCode.Return);
			Set(noGamepad, "buttonBack", KeyCode.Backspace);
			// There is one assignment for each of the four gamepads; only the first gets axes, and
			// the other three keep their initial values.
			System.Array gamepads = System.Array.CreateInstance(assignment, 4);
			for (int i = 0; i < 4; i++) {
				gamepads.SetValue(System.Activator.CreateInstance(assignment, true), i);
			}
			Set(gamepads.GetValue(0), "axisPrimaryX", "Horizontal");
			Set(gamepads.GetValue(0), "axisPrimaryY", "Vertical");
			Set(keyboardPrefab, "keyboardAssignmentNoGamepad", noGamepad);
			Set(keyboardPrefab, "keyboardAssignmentGamepads", gamepads);
			Prefab(keyboardPrefab);
		});
	}

	/// <summary>
	/// Engine.Load calls this inside Engine.Build with the level name.
	/// </summary>
	public void Build(string level) {
		GameObject camera = new GameObject("Main Camera");
		// The camera looks along +z with orthographicSize 5, so at 1280 by 720 the view spans x
		// from -8.89 to 8.89 and y from -5 to 5.
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		new GameObject("Configuration").AddComponent<PersistentConfiguration>();

		if (level == "Title") {
			ClickToStartGame start = new GameObject("Click to start").AddComponent<ClickToStartGame>();
			Set(start, "gameManager", gameManagerPrefab);
			Set(start, "textForMultitouch", Text("Touch hint", "Touch the screen to start", 0).gameObject);
			Set(start, "textForController", Text("Controller hint", "Press Start to play", 0).gameObject);
			return;
		}

		// Inactive objects are left out of FindObjectsOfType, so Show lists neither the plane nor
		// its texts until they are activated.
		GameObject gameOver = new GameObject("Game over");
		Draw(gameOver, "Game over plane");
		TextMesh normal = Text("Time", "", -1);
		TextMesh turned = Text("Time (turned)", "", 1);
		foreach (TextMesh text in new[] { normal, turned }) {
			// The parent setter keeps the world position, so the texts stay at y -1 and y 1 under
			// a parent at the origin.
			text.transform.parent = gameOver.transform;
			text.gameObject.SetActive(false);
		}
		gameOver.SetActive(false);

		// This stub's Instantiate takes a GameObject, and it names the copy "GameManager(Clone)",
		// hence the rename. The copy gets no Awake until this method returns, so the three fields
		// set below are already in place by then.
		GameManager manager = ((GameObject) GameObject.Instantiate(gameManagerPrefab.gameObject)).GetComponent<GameManager>();
		manager.gameObject.name = "GameManager";
		manager.gameOverPlane = gameOver;
		manager.gameOverTimeTextNormal = normal;
		manager.gameOverTimeTextMultitouch = turned;

		ChooseGamepadInput choose = new GameObject("Choose gamepad input").AddComponent<ChooseGamepadInput>();
		Set(choose, "defaultInputPrefab", gamepadPrefab);
		Set(choose, "debugKeyboardInputPrefab", keyboardPrefab);
		new GameObject("Input controller").AddComponent<InputController>();
	}

	static Component Prefab(Component component) {
		Engine.Prefab(component.gameObject);
		return component;
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Each call makes its own Material, so no two renderers share one.
	/// </summary>
	static void Draw(GameObject go, string material) {
		go.AddComponent<Renderer>().sharedMaterial = new Material(material);
	}

	static TextMesh Text(string name, string text, float y) {
		TextMesh mesh = new GameObject(name).AddComponent<TextMesh>();
		mesh.text = text;
		mesh.transform.position = new Vector3(0, y);
		return mesh;
	}

	/// <summary>
	/// A misspelled name makes GetField return null, and the call then throws a
	/// NullReferenceException.
	/// </summary>
	static void Set(object target, string field, object value) {
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
