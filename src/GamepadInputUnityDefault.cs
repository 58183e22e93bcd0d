/*
 * Reads gamepads through Unity's built-in joystick input. Awake copies the serialized button
 * numbers, axis numbers and reversal flags into dictionaries, and each query builds a key or axis
 * name string from them. Axis names take the form axis<gamepad>_<number> and must exist in the
 * project's input settings for Input.GetAxis to read them.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamepadInputUnityDefault : GamepadInput {
	[SerializeField]
	private int buttonA;
	[SerializeField]
	private int buttonB;
	[SerializeField]
	private int buttonX;
	[SerializeField]
	private int buttonY;
	[SerializeField]
	private int buttonLeftBack;
	[SerializeField]
	private int buttonRightBack;
	[SerializeField]
	private int buttonBack;
	[SerializeField]
	private int buttonStart;
	[SerializeField]
	private int axisPrimaryX;
	[SerializeField]
	private int axisPrimaryY;
	[SerializeField]
	private bool axisPrimaryYReversed = true;
	[SerializeField]
	private int axisSecondaryX;
	[SerializeField]
	private int axisSecondaryY;
	[SerializeField]
	private bool axisSecordaryYReversed = true;
	[SerializeField]
	private int axisTrigger;
	[SerializeField]
	private bool axisTriggerReversed;
	[SerializeField]
	private int axisTriggerSecondary = -1;
	[SerializeField]
	private bool axisTriggerSecondaryReversed;

	private Dictionary<GamepadInput.Button, int> buttonToIndex;
	private Dictionary<GamepadInput.Axis, int> axisToIndex;
	private Dictionary<GamepadInput.Axis, bool> axisReversed;

	private void Awake() {
		buttonToIndex = new Dictionary<Button, int>();
		axisToIndex = new Dictionary<Axis, int>();
		axisReversed = new Dictionary<Axis, bool>();

		buttonToIndex[Button.A] = buttonA;
		buttonToIndex[Button.B] = buttonB;
		buttonToIndex[Button.X] = buttonX;
		buttonToIndex[Button.Y] = buttonY;
		buttonToIndex[Button.Start] = buttonStart;
		buttonToIndex[Button.Back] = buttonBack;
		buttonToIndex[Button.LeftBack] = buttonLeftBack;
		buttonToIndex[Button.RightBack] = buttonRightBack;

		axisToIndex[Axis.PrimaryX] = axisPrimaryX;
		axisToIndex[Axis.PrimaryY] = axisPrimaryY;
		axisToIndex[Axis.SecondaryX] = axisSecondaryX;
		axisToIndex[Axis.SecondaryY] = axisSecondaryY;
		axisToIndex[Axis.Trigger] = axisTrigger;
		
		// Only the Y axes and the trigger can be reversed, and both X axes keep their sign.
		axisReversed[Axis.PrimaryX] = false;
		axisReversed[Axis.PrimaryY] = axisPrimaryYReversed;
		axisReversed[Axis.SecondaryX] = false;
		axisReversed[Axis.SecondaryY] = axisSecordaryYReversed;
		axisReversed[Axis.Trigger] = axisTriggerReversed;
	}

	public override bool GetButton(int gamepadIndex, Button button) {
		// For gamepad 2 with A mapped to button 0, the key name is "joystick 2 button 0".
		return Input.GetKey("joystick " + gamepadIndex + " button " + buttonToIndex[button]);
	}

	public override bool GetButtonDown(int gamepadIndex, Button button) {
		return Input.GetKeyDown("joystick " + gamepadIndex + " button " + buttonToIndex[button]);
	}

	public override bool GetButtonUp(int gamepadIndex, Button button) {
		return Input.GetKeyUp("joystick " + gamepadIndex + " button " + buttonToIndex[button]);
	}

	public override bool GetButton(Button button) {
		// Without a gamepad number, "joystick button N" matches that button on any joystick.
		return Input.GetKey("joystick button " + buttonToIndex[button]);
	}

	public override bool GetButtonDown(Button button) {
		return Input.GetKeyDown("joystick button " + buttonToIndex[button]);
	}

	public override bool GetButtonUp(Button button) {
		return Input.GetKeyUp("joystick button " + buttonToIndex[button]);
	}

	public override float GetAxis(int gamepadIndex, Axis axis) {
		// For gamepad 1 with PrimaryX mapped to axis 3, the name is "axis1_3".
		float value = Input.GetAxis("axis" + gamepadIndex + "_" + axisToIndex[axis]);
		if (axisReversed[axis]) {
			value *= -1;
		}

		// A secondary trigger axis of -1 turns this off. Otherwise that axis's reading, after its
		// own reversal, is added to the trigger value, so 0.5 plus a reversed raw 0.2 gives 0.3.
		if (axis == Axis.Trigger && axisTriggerSecondary > -1) {
			float secondaryTrigger = Input.GetAxis("axis" + gamepadIndex + "_" + axisTriggerSecondary);
			if (axisTriggerSecondaryReversed) {
				secondaryTrigger *= -1;
			}

			value += secondaryTrigger;
		}

		return value;
	}

	public override void SetLowestVibrationThisFrame(int gamepadIndex, float left, float right) {
		// NOP
	}
}
