/*
 * Combines two GamepadInput sources so either can drive the game. Initialize stores them, and
 * every query goes to both, with buttons combined by logical OR and axes added.
 */
using UnityEngine;

/// <summary>
/// Summmation of two GamepadInput compoments.
/// </summary>
public class GamepadInputMixer : GamepadInput {
	private GamepadInput gamepadInputA;
	private GamepadInput gamepadInputB;

	/// <summary>
	/// Must be called before any query; until then both sources are null and every query throws.
	/// </summary>
	public void Initialize(GamepadInput gamepadInputA, GamepadInput gamepadInputB) {
		this.gamepadInputA = gamepadInputA;
		this.gamepadInputB = gamepadInputB;
	}

	public override bool GetButton(int gamepadIndex, Button button) {
		// The second source is not queried when the first already reports true.
		return gamepadInputA.GetButton(gamepadIndex, button) || gamepadInputB.GetButton(gamepadIndex, button);
	}

	public override bool GetButtonDown(int gamepadIndex, Button button) {
		return gamepadInputA.GetButtonDown(gamepadIndex, button) || gamepadInputB.GetButtonDown(gamepadIndex, button);
	}

	public override bool GetButtonUp(int gamepadIndex, Button button) {
		return gamepadInputA.GetButtonUp(gamepadIndex, button) || gamepadInputB.GetButtonUp(gamepadIndex, button);
	}
	public override bool GetButton(Button button) {
		return gamepadInputA.GetButton(button) || gamepadInputB.GetButton(button);
	}

	public override bool GetButtonDown(Button button) {
		return gamepadInputA.GetButtonDown(button) || gamepadInputB.GetButtonDown(button);
	}

	public override bool GetButtonUp(Button button) {
		return gamepadInputA.GetButtonUp(button) || gamepadInputB.GetButtonUp(button);
	}

	public override float GetAxis(int gamepadIndex, Axis axis) {
		// The sum is not clamped, so full deflection on both sources gives 2.
		return gamepadInputA.GetAxis(gamepadIndex, axis) + gamepadInputB.GetAxis(gamepadIndex, axis);
	}

	public override void SetLowestVibrationThisFrame(int gamepadIndex, float left, float right) {
		gamepadInputA.SetLowestVibrationThisFrame(gamepadIndex, left, right);
		gamepadInputB.SetLowestVibrationThisFrame(gamepadIndex, left, right);
	}
}
