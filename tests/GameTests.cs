// Plays the game as the example program joins it: its scenes, its typed commands, the stand-in's frames.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static System.FormattableString;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	Host host;

	/// <summary>
	/// Every line goes to the same host, and all output lands in one StringWriter. A "show" at the
	/// end therefore returns the screen as it stands after the earlier commands. Order matters: a
	/// key given with "key" is only down after the next "frames".
	/// </summary>
	string Run(params string[] lines) {
		StringWriter output = new StringWriter();
		foreach (string line in lines) {
			host.Execute(line, output);
		}
		return output.ToString();
	}

	/// <summary>
	/// The click becomes Input's clicked flag in the next frame, and the title then asks for the
	/// Game level. That level is loaded at the end of that frame, so on return the Game scene is
	/// running.
	/// </summary>
	void StartGame(bool multitouch = false) {
		host = new Host(multitouch);
		Run("click", "frames 1");
	}

	/// <summary>
	/// This is read anew on each use, because a scene load can put a different GameManager in
	/// place; the restart test asserts exactly that.
	/// </summary>
	static GameManager Manager { get { return GameManager.Instance; } }

	static T[] All<T>() where T : Object {
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	/// <summary>
	/// Looks up a non-public instance field by name. Reflection returns null if no such field
	/// exists.
	/// </summary>
	static FieldInfo Field(object target, string name) {
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
	}

	// A finger at the screen pixel over a point of the playing field.
	static string Finger(int id, string phase, Vector3 world) {
		// Maps the field's half-width of 5*16/9 (80/9) and half-height of 5 onto a 1280 by 720
		// screen centred at 640, 360. For example, world (0, 0) gives "640 360" and world x of
		// 80/9 gives 1280. Invariant keeps a decimal point whatever the culture.
		return Invariant($"touch {id} {phase} {(world.x / (5 * 16f / 9) + 1) * 640} {(world.y / 5 + 1) * 360}");
	}

	static AsteroidLogic Drop(Vector3 at, int size) {
		GameObject go = (GameObject) Object.Instantiate(Manager.asteroidPrefab.gameObject, at, Quaternion.identity);
		AsteroidLogic asteroid = go.GetComponent<AsteroidLogic>();
		asteroid.size = size;
		return asteroid;
	}

	/// <summary>
	/// A shootDelay of 1000 is set on every ship, so that within this test's frames the only
	/// objects are the asteroids it counts.
	/// </summary>
	static void HoldFire() {
		foreach (Player player in Manager.Players) {
			player.shootDelay = 1000;
		}
	}

	/// <summary>
	/// The first child's material alpha follows health: 80 gives 0.8, and the clamped values 100
	/// and 0 give 1 and 0.
	/// </summary>
	static float Alpha(PlanetLogic planet) {
		return planet.transform.GetChild(0).renderer.sharedMaterial.color.a;
	}

	[Fact]
	public void TitleShowsTheVersionsHintAndStartsTheGame() {
		host = new Host(true);
		string title = Run("show");
		Assert.Contains("\"Touch the screen to start\"", title);
		Assert.DoesNotContain("Press Start", title);
		Assert.Contains("level Game", Run("click", "frames 1", "show"));

		// Without touch, five frames pass and the game stays on the title. It starts only when a
		// button is pressed.
		host = new Host(false);
		title = Run("frames 5", "show");
		Assert.Contains("level Title", title);
		Assert.Contains("\"Press Start to play\"", title);
		Assert.DoesNotContain("Touch", title);
		// PressKey also presses "joystick button 0", so a check that accepts any joystick sees
		// this press from joystick 2.
		Assert.Contains("level Game", Run("key joystick 2 button 0", "frames 1", "show"));
	}

	[Fact]
	public void MusicChoiceHoldsAcrossSceneLoads() {
		host = new Host(false);
		Assert.Contains("music muted", Run("key M", "frames 1", "show"));
		string game = Run("click", "frames 1", "show");
		Assert.Contains("level Game", game);
		Assert.Contains("music muted", game);
		// The music choice survives the load, and still only one PersistentConfiguration exists
		// after it.
		Assert.Single(All<PersistentConfiguration>());
		Assert.Contains("music on", Run("key M", "frames 1", "show"));
	}

	[Fact]
	public void GameSceneMixesKeyboardIntoThePlatformsGamepadMapping() {
		StartGame();
		GamepadInputMixer mixer = Assert.IsType<GamepadInputMixer>(Manager.GamepadInput);
		Assert.IsType<GamepadInputUnityDefault>(Field(mixer, "gamepadInputA").GetValue(mixer));
		Assert.IsType<GamepadInputKeyboard>(Field(mixer, "gamepadInputB").GetValue(mixer));
		Assert.Contains("level Title", Run("key Backspace", "frames 1", "show"));
	}

	[Fact]
	public void GameSetUpPlacesPlanetsAndShipsInTheCorners() {
		// Both modes are checked. The field is 160/9 by 10, centred on the origin (16:9 at height
		// 10). Each planet sits outside it in a corner, and its ship sits inside, in the same
		// quadrant.
		foreach (bool multitouch in new[] { false, true }) {
			StartGame(multitouch);
			Rect field = Manager.PlayingField;
			Assert.Equal(-80 / 9f, field.x, 3);
			Assert.Equal(-5, field.y, 3);
			Assert.Equal(160 / 9f, field.width, 3);
			Assert.Equal(10, field.height, 3);
			Assert.Equal(4, Manager.Planets.Count);
			for (int i = 0; i < 4; i++) {
				Player ship = Manager.Players[i];
				PlanetLogic planet = Manager.Planets[i];
				Vector3 corner = planet.transform.position, toCentre = (-corner).normalized;
				Assert.False(field.Contains(corner));
				Assert.True(field.Contains(ship.transform.position));
				Assert.Equal(Mathf.Sign(corner.x), Mathf.Sign(ship.transform.position.x));
				Assert.Equal(Mathf.Sign(corner.y), Mathf.Sign(ship.transform.position.y));
				Assert.Same(planet, ship.Planet);
				Assert.Same(ship, planet.Player);
				Assert.Equal(i, ship.PlayerIndex);
				Assert.Equal(toCentre.x, ship.TargetDirection.x, 3);
				Assert.Equal(toCentre.y, ship.TargetDirection.y, 3);
				Assert.Same(Manager.playerMaterials[i], ship.GetComponentInChildren<Renderer>().sharedMaterial);
				Assert.Equal(3 * Manager.planetScale[i], planet.transform.localScale.x);
				Assert.Equal(Quaternion.Euler(0, 0, Manager.planetRotation[i]), planet.transform.rotation);
				// In touch mode the score label is mirrored in both axes for planets whose centre
				// direction points down (the top corners). For example, toCentre.y of -0.7 gives a
				// flip of -1, so the label's scale is (-planetScale, -1).
				float flip = multitouch ? Mathf.Sign(toCentre.y) : 1;
				Assert.Equal(Manager.planetScale[i] * flip, planet.scoreLabel.localScale.x);
				Assert.Equal(flip, planet.scoreLabel.localScale.y);
			}
		}
	}

	[Fact]
	public void GamepadMovesAndAimsItsOwnShipInsideTheField() {
		StartGame();
		Player ship = Manager.Players[1], other = Manager.Players[0];
		Vector3 otherStart = other.transform.position;
		// Axis names with "2" drive Players[1] only. The start position is taken after one frame,
		// so the next 12 frames give exactly +1 in x. The aim of axis2_4 at -1 comes out as (0,
		// 1).
		Run("axis axis2_0 1", "axis axis2_4 -1", "frames 1");
		Vector3 start = ship.transform.position;
		Run("frames 12");
		Assert.Equal(start.x + 1, ship.transform.position.x, 3);
		Assert.Equal(0, ship.TargetDirection.x, 3);
		Assert.Equal(1, ship.TargetDirection.y, 3);
		Assert.Equal(otherStart, other.transform.position);
		// After 60 more frames the ship is held at the field's right edge rather than passing it.
		Run("frames 60");
		Assert.Equal(Manager.PlayingField.xMax, ship.transform.position.x, 3);
	}

	[Fact]
	public void TwoFingersGripAShipAndPlaceItBesideTheirLine() {
		StartGame(true);
		Player ship = Manager.Players[0];
		Vector3 start = ship.transform.position;
		// The fingers are 1 apart and 2 below the ship, so their midpoint is at start.y-2. The
		// ship ends at start.y-0.8, which is 1.2 past the midpoint towards the field's centre, and
		// it aims along (0, 1).
		Vector3 left = start + new Vector3(-0.5f, -2), right = start + new Vector3(0.5f, -2);
		Run(Finger(0, "Began", left), Finger(1, "Began", right), "frames 1");
		Run(Finger(0, "Moved", left), Finger(1, "Moved", right), "frames 30");
		Assert.Equal(start.x, ship.transform.position.x, 2);
		Assert.Equal(start.y - 0.8f, ship.transform.position.y, 2);
		Assert.Equal(0, ship.TargetDirection.x, 3);
		Assert.Equal(1, ship.TargetDirection.y, 3);
	}

	[Fact]
	public void ShipsFireAlongTheirAimAndShotsLeavingTheFieldAreDestroyed() {
		StartGame();
		// No shot exists after 25 frames. After 35 there is one per ship, after 65 there are two
		// per ship, and 110 frames later every first shot has left the field and been destroyed.
		Run("frames 25");
		Assert.Empty(All<Projectile>());
		Run("frames 10");
		Projectile[] shots = All<Projectile>();
		Assert.Equal(4, shots.Length);
		foreach (Projectile shot in shots) {
			Assert.Equal(shot.player.TargetDirection.x, shot.direction.x, 3);
			Assert.Equal(shot.player.TargetDirection.y, shot.direction.y, 3);
		}
		Run("frames 30");
		Assert.Equal(8, All<Projectile>().Length);
		Run("frames 110");
		Assert.All(shots, shot => Assert.True(shot == null));
	}

	[Fact]
	public void AsteroidsSpawnQuickeningAndBounceOffTheBorders() {
		StartGame();
		HoldFire();
		float delay = Manager.asteroidSpawnDelay;
		// No asteroid appears within 170 frames, but the spawn delay has already shortened. One
		// asteroid comes within the next 20 frames.
		Run("frames 170");
		Assert.Empty(All<AsteroidLogic>());
		Assert.True(Manager.asteroidSpawnDelay < delay);
		Run("frames 20");
		AsteroidLogic asteroid = Assert.Single(All<AsteroidLogic>());
		Assert.Equal("Asteroid large", asteroid.renderer.sharedMaterial.name);
		Assert.Equal(1, asteroid.transform.localScale.x);
		float speed = asteroid.rigidbody.velocity.magnitude;
		Assert.InRange(speed, asteroid.minSpeed, asteroid.maxSpeed);
		Assert.Equal(0, asteroid.rigidbody.velocity.z);

		// The asteroid is put 1 past the right edge, moving outward. After one frame it is back
		// inside with its x velocity reversed, and it stays inside on the following frame.
		asteroid.transform.position = new Vector3(Manager.PlayingField.xMax + 1, 0);
		asteroid.rigidbody.velocity = new Vector3(speed, 0);
		Run("frames 1");
		Assert.True(Manager.PlayingField.Contains(asteroid.transform.position));
		Assert.Equal(-speed, asteroid.rigidbody.velocity.x, 3);
		Run("frames 1");
		Assert.True(Manager.PlayingField.Contains(asteroid.transform.position));
	}

	[Fact]
	public void ShotAsteroidsSplitAndScoreForTheShootersPlanet() {
		StartGame();
		Run("frames 35");
		Projectile shot = All<Projectile>().First(p => p.player == Manager.Players[0]);
		// The asteroid is dropped 0.3 ahead along the shot's path, so it is hit in the next frame.
		// A size of 2 splits into two pieces of size 1, and the hit scores 10 for the shooter's
		// planet.
		AsteroidLogic asteroid = Drop(shot.transform.position + shot.direction * 0.3f, 2);
		Run("frames 1");
		Assert.True(shot == null);
		Assert.True(asteroid == null);
		AsteroidLogic[] pieces = All<AsteroidLogic>();
		Assert.Equal(2, pieces.Length);
		Assert.All(pieces, piece => Assert.Equal(1, piece.size));
		Assert.Equal(10, Manager.Planets[0].score);
		Assert.Contains("Score -9.32 -5.25 \"10\"", Run("show"));

		// A size-1 asteroid that splits leaves no pieces, so only the other piece remains.
		pieces[0].Split();
		Assert.Single(All<AsteroidLogic>());
	}

	[Fact]
	public void AsteroidsDamagePlanetsUntilTheyLeaveTheGame() {
		StartGame();
		PlanetLogic planet = Manager.Planets[0];
		Player ship = Manager.Players[0];
		GameObject plane = planet.transform.GetChild(0).gameObject;
		// A size-3 asteroid takes 20 from a planet's health of 100. Only that planet's alpha
		// changes.
		AsteroidLogic asteroid = Drop(planet.transform.position, 3);
		Run("frames 1");
		Assert.True(asteroid == null);
		Assert.Equal(80, planet.health);
		Assert.Equal(0.8f, Alpha(planet), 3);
		Assert.Equal(1, Alpha(Manager.Planets[1]));

		// At 20 health the next hit destroys the planet, its child plane and its ship, leaving
		// three planets.
		planet.health = 20;
		Drop(planet.transform.position, 3);
		Run("frames 1");
		Assert.True(planet == null);
		Assert.True(plane == null);
		Assert.True(ship == null);
		Assert.Equal(3, Manager.Planets.Count);
	}

	[Fact]
	public void LastPlanetEndsTheGameAndTapOrStartRestarts() {
		foreach (bool multitouch in new[] { false, true }) {
			StartGame(multitouch);
			GameManager manager = Manager;
			Run("frames 1");
			// ToArray copies the list first, since destroyed planets leave Planets. Each planet is
			// left with 1 health under a size-1 hit.
			foreach (PlanetLogic planet in manager.Planets.ToArray()) {
				planet.health = 1;
				Drop(planet.transform.position, 1);
			}
			Run("frames 1");
			// With every planet gone the game is over, and timeScale is 0. The message appears
			// twice in touch mode and once otherwise.
			Assert.Equal(0, Time.timeScale);
			string screen = Run("frames 10", "show");
			Assert.Equal(multitouch ? 2 : 1, screen.Split("\"You survived 1 seconds!\"").Length - 1);
			Assert.Contains("Game over 0.00 0.00 alpha 1.00", screen);

			// A tap at screen centre or joystick 1's button 7 (Start) loads a fresh game. That
			// game has a new manager, timeScale back at 1 and four planets.
			Run(multitouch ? "touch 0 Began 640 360" : "key joystick 1 button 7", "frames 1");
			Assert.NotSame(manager, Manager);
			Assert.Equal(1, Time.timeScale);
			Assert.Equal(4, Manager.Planets.Count);
			Assert.DoesNotContain("survived", Run("frames 1", "show"));
		}
	}

	[Fact]
	public void EscapeOrBackReturnsToTheTitle() {
		StartGame();
		Assert.Contains("level Title", Run("key Escape", "frames 1", "show"));
		Run("click", "frames 1");
		// Joystick 3's button 6 returns to the title just as Escape does.
		Assert.Contains("level Title", Run("key joystick 3 button 6", "frames 1", "show"));
	}

	[Fact]
	public void EasingCurves() {
		Assert.Equal(0.25f, EasingUtilities.GetValue(EasingMethod.linear, 0.25f));
		Assert.Equal(0.75f, EasingUtilities.GetValue(EasingMethod.linearInverted, 0.25f));
		Assert.Equal(0.4375f, EasingUtilities.GetValue(EasingMethod.square, 0.25f));
		Assert.Equal(0.9375f, EasingUtilities.GetValue(EasingMethod.squareInverted, 0.25f));
		Assert.Equal(0.5625f, EasingUtilities.GetValue(EasingMethod.squareNegated, 0.25f));
		Assert.Equal(0.0625f, EasingUtilities.GetValue(EasingMethod.squareInvertedNegated, 0.25f));
		Assert.Equal(1, EasingUtilities.GetValue(EasingMethod.edged, 0.25f));
		Assert.Equal(0, EasingUtilities.GetValue(EasingMethod.edged, 0.75f));
		Assert.Equal(0, EasingUtilities.GetValue(EasingMethod.edgedInverted, 0.25f));
	}

	[Fact]
	public void PlanetHealthIsClamped() {
		StartGame();
		PlanetLogic planet = Manager.Planets[0];
		// Health is clamped into 0..100 on assignment, and the alpha follows the clamped value.
		planet.health = 150;
		Assert.Equal(100, planet.health);
		Assert.Equal(1, Alpha(planet));
		planet.health = -20;
		Assert.Equal(0, planet.health);
		Assert.Equal(0, Alpha(planet));
	}

	[Fact]
	public void PositionsArePulledBackInsideThePlayingField() {
		StartGame();
		Rect field = Manager.PlayingField;
		// The last point is outside on both axes, so both coordinates are clamped.
		Vector3[] outside = { new Vector3(-20, 1), new Vector3(20, 1), new Vector3(1, -20), new Vector3(1, 20), new Vector3(-20, 20) };
		foreach (Vector3 point in outside) {
			Vector3 position = point;
			Assert.True(Manager.ClipToPlayingField(ref position));
			Assert.Equal(System.Math.Clamp(point.x, field.xMin, field.xMax), position.x);
			Assert.Equal(System.Math.Clamp(point.y, field.yMin, field.yMax), position.y);
		}
		Vector3 inside = new Vector3(1, 1);
		// For a point already inside, the method returns false and leaves the point unchanged.
		Assert.False(Manager.ClipToPlayingField(ref inside));
		Assert.Equal(new Vector3(1, 1), inside);
	}

	[Fact]
	public void SticksInsideTheDeadzoneDoNothingAndTheLastAimIsKept() {
		StartGame();
		Player ship = Manager.Players[0];
		Vector3 start = ship.transform.position;
		// A stick value of 0.2 lies in the deadzone, so the ship does not move. Aiming with -1
		// sets (-1, 0), and when the stick is released the last aim is kept.
		Run("axis axis1_0 0.2", "axis axis1_3 -1", "frames 10");
		Assert.Equal(start, ship.transform.position);
		Assert.Equal(-1, ship.TargetDirection.x, 3);
		Run("axis axis1_3 0", "frames 10");
		Assert.Equal(-1, ship.TargetDirection.x, 3);
	}

	[Fact]
	public void ANewGripSwapsFingerOrderOnceSoTheShipSitsOnTheCentreSide() {
		StartGame(true);
		Player ship = Manager.Players[0];
		Vector3 start = ship.transform.position;
		Vector3 left = start + new Vector3(-0.5f, 1), right = start + new Vector3(0.5f, 1);
		// The grip starts with finger 0 on the right. Its order is fixed once, so the ship sits
		// above the fingers' line (start.y+1 plus 1.2), on the centre side.
		Run(Finger(0, "Began", right), Finger(1, "Began", left), "frames 1");
		Run(Finger(0, "Moved", right), Finger(1, "Moved", left), "frames 30");
		Assert.Equal(start.y + 2.2f, ship.transform.position.y, 2);

		// When the fingers cross without a new grip, the order is not swapped again. The ship
		// moves below the line to start.y-0.2 and aims down.
		Run(Finger(0, "Moved", left), Finger(1, "Moved", right), "frames 30");
		Assert.Equal(start.y - 0.2f, ship.transform.position.y, 2);
		Assert.Equal(-1, ship.TargetDirection.y, 3);
	}

	[Fact]
	public void FarFingersGripNothingAndHeldFingersAreKeptById() {
		StartGame(true);
		Player ship = Manager.Players[0];
		PlayerTouchInput touch = ship.GetComponent<PlayerTouchInput>();
		Vector3 start = ship.transform.position;
		// A finger 4 away from the ship grips nothing in any ship's touch input.
		Run(Finger(7, "Began", start + new Vector3(4, 0)), "frames 1");
		Assert.All(All<PlayerTouchInput>(), input => Assert.False(input.touch[0].active));

		Run(Finger(3, "Began", start + new Vector3(-0.5f, -2)), Finger(4, "Began", start + new Vector3(0.5f, -2)), "frames 1");
		Vector3 left = start + new Vector3(3.5f, 1), right = start + new Vector3(4.5f, 1);
		// While fingers 3 and 4 are held they are tracked by id, and the new finger 5 on the ship
		// takes no part. The stored order is [4, 3], and the ship follows them 4 to the right.
		Run(Finger(3, "Moved", left), Finger(4, "Moved", right), Finger(5, "Began", start), "frames 30");
		Assert.Equal(new[] { 4, 3 }, touch.touch.Select(t => t.fingerId));
		Assert.Equal(start.x + 4, ship.transform.position.x, 2);
		Assert.Equal(start.y + 2.2f, ship.transform.position.y, 2);
	}

	[Fact]
	public void MixerOrsButtonsAndAddsAxes() {
		StartGame();
		GamepadInput input = Manager.GamepadInput;
		// Return and joystick 2's button 7 each give Start on the mixer, and Start is down for one
		// frame only.
		Run("key Return", "frames 1");
		Assert.True(input.GetButtonDown(GamepadInput.Button.Start));
		Run("key joystick 2 button 7", "frames 1");
		Assert.True(input.GetButtonDown(GamepadInput.Button.Start));
		Run("frames 1");
		Assert.False(input.GetButtonDown(GamepadInput.Button.Start));
		// The mixer adds the axes: 0.5 from the stick plus 0.25 from Horizontal gives 0.75 for
		// player 1.
		Run("axis axis1_0 0.5", "axis Horizontal 0.25");
		Assert.Equal(0.75f, input.GetAxis(1, GamepadInput.Axis.PrimaryX));
	}

	[Fact]
	public void KeyboardAssignmentWithoutAnAxisGivesZero() {
		StartGame();
		GamepadInputKeyboard keyboard = All<GamepadInputKeyboard>().Single();
		// Horizontal feeds player 1 only, so player 2 reads 0.
		Run("axis Horizontal 1");
		Assert.Equal(1, keyboard.GetAxis(1, GamepadInput.Axis.PrimaryX));
		Assert.Equal(0, keyboard.GetAxis(2, GamepadInput.Axis.PrimaryX));
	}

	[Fact]
	public void DefaultMappingReversesYAndAddsTheSecondaryTrigger() {
		StartGame();
		GamepadInputUnityDefault gamepad = All<GamepadInputUnityDefault>().Single();
		// With the default mapping, axis1_1 at 0.5 reads as a PrimaryY of -0.5. Triggers at 0.3
		// and 0.5 combine to -0.2.
		Run("axis axis1_0 0.4", "axis axis1_1 0.5", "axis axis1_2 0.3", "axis axis1_5 0.5");
		Assert.Equal(0.4f, gamepad.GetAxis(1, GamepadInput.Axis.PrimaryX));
		Assert.Equal(-0.5f, gamepad.GetAxis(1, GamepadInput.Axis.PrimaryY));
		Assert.Equal(-0.2f, gamepad.GetAxis(1, GamepadInput.Axis.Trigger), 5);
	}

	[Fact]
	public void ShotsScoreForNoPlanetOnceTheShootersPlanetIsGone() {
		StartGame();
		Player ship = Manager.Players[0];
		// With this flag cleared, ship 0 outlives its planet. Its later shot destroys a size-1
		// asteroid, and no planet scores.
		ship.shipDiesWhenPlanetIsDestroyed = false;
		PlanetLogic planet = Manager.Planets[0];
		planet.health = 1;
		Drop(planet.transform.position, 1);
		Run("frames 34");
		Projectile shot = All<Projectile>().First(p => p.player == ship);
		Drop(shot.transform.position + shot.direction * 0.3f, 1);
		Run("frames 1");
		Assert.True(shot == null);
		Assert.Empty(All<AsteroidLogic>());
		Assert.All(Manager.Planets, other => Assert.Equal(0, other.score));
		Assert.Contains("Score -9.32 -5.25 \"0\"", Run("show"));
	}

	[Fact]
	public void WithoutAKeyboardPrefabTheGamepadMappingIsHandedOnAlone() {
		StartGame();
		ChooseGamepadInput choose = All<ChooseGamepadInput>().Single();
		// Once the keyboard prefab is cleared, a new ChooseGamepadInput hands on the bare default
		// mapping rather than a mixer.
		Field(choose, "debugKeyboardInputPrefab").SetValue(choose, null);
		Object.Instantiate(choose.gameObject);
		Assert.IsType<GamepadInputUnityDefault>(Manager.GamepadInput);
	}
}
