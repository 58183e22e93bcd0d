/*
 * Emulates gamepads on the keyboard. Each serialized KeyboardAssignment maps every button to a key
 * and every axis to an input axis name. There is one assignment per emulated gamepad, plus a
 * separate one that answers the any-gamepad queries. Awake turns each assignment's fields into
 * lookup dictionaries, which every query reads, so queries made before Awake find no dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamepadInputKeyboard : GamepadInput {
	[System.Serializable]
	private class KeyboardAssignment {
		[SerializeField]
		private KeyCode buttonA;
		[SerializeField]
		private KeyCode buttonB;
		[SerializeField]
		private KeyCode buttonX;
		[SerializeField]
		private KeyCode buttonY;
		[SerializeField]
		private KeyCode buttonLeftBack;
		[SerializeField]
		private KeyCode buttonRightBack;
		[SerializeField]
		private KeyCode buttonBack;
		[SerializeField]
		private KeyCode buttonStart;
		[SerializeField]
		private string axisPrimaryX;
		[SerializeField]
		private string axisPrimaryY;
		[SerializeField]
		private string axisSecondaryX;
		[SerializeField]
		private string axisSecondaryY;
		[SerializeField]
		private string axisTrigger;

		public Dictionary<Button, KeyCode> buttonToKey { get; private set; }
		public Dictionary<Axis, string> axisToName { get; private set; }

		/// <summary>
		/// Builds fresh dictionaries covering all eight buttons and five axes, so a lookup by any
		/// enum value succeeds.
		/// </summary>
		public void Initialize() {
			buttonToKey = new Dictionary<Button, KeyCode>();
			axisToName = new Dictionary<Axis, string>();

			buttonToKey[Button.A] = buttonA;
			buttonToKey[Button.B] = buttonB;
			buttonToKey[Button.X] = buttonX;
			buttonToKey[Button.Y] = buttonY;
			buttonToKey[Button.Start] = buttonStart;
			buttonToKey[Button.Back] = buttonBack;
			buttonToKey[Button.LeftBack] = buttonLeftBack;
			buttonToKey[Button.RightBack] = buttonRightBack;

			axisToName[Axis.PrimaryX] = axisPrimaryX;
			axisToName[Axis.PrimaryY] = axisPrimaryY;
			axisToName[Axis.SecondaryX] = axisSecondaryX;
			axisToName[Axis.SecondaryY] = axisSecondaryY;
			axisToName[Axis.Trigger] = axisTrigger;
		}
	}

	[SerializeField]
	private KeyboardAssignment keyboardAssignmentNoGamepad;
	[SerializeField]
	private KeyboardAssignment[] keyboardAssignmentGamepads = new KeyboardAssignment[2];

	private void Awake() {
		foreach (KeyboardAssignment assignment in keyboardAssignmentGamepads) {
			assignment.Initialize();
		}

		keyboardAssignmentNoGamepad.Initialize();
	}

	public override bool GetButton(int gamepadIndex, Button button) {
		// gamepadIndex is 1-based, so gamepad 1 reads element 0; an index above the array length
		// throws.
		return Input.GetKey(keyboardAssignmentGamepads[gamepadIndex - 1].buttonToKey[button]);
	}

	public override bool GetButtonDown(int gamepadIndex, Button button) {
		return Input.GetKeyDown(keyboardAssignmentGamepads[gamepadIndex - 1].buttonToKey[button]);
	}

	public override bool GetButtonUp(int gamepadIndex, Button button) {
		return Input.GetKeyUp(keyboardAssignmentGamepads[gamepadIndex - 1].buttonToKey[button]);
	}

	/// <summary>
	/// The any-gamepad queries read only the separate no-gamepad assignment, not the per-gamepad
	/// ones.
	/// </summary>
	public override bool GetButton(Button button) {
		return Input.GetKey(keyboardAssignmentNoGamepad.buttonToKey[button]);
	}

	public override bool GetButtonDown(Button button) {
		return Input.GetKeyDown(keyboardAssignmentNoGamepad.buttonToKey[button]);
	}

	public override bool GetButtonUp(Button button) {
		return Input.GetKeyUp(keyboardAssignmentNoGamepad.buttonToKey[button]);
	}

	public override float GetAxis(int gamepadIndex, Axis axis) {
		string axisString = keyboardAssignmentGamepads[gamepadIndex - 1].axisToName[axis];
		// An empty axis name reads as 0 without calling Input.GetAxis.
		if (axisString.Length == 0) {
			return 0.0f;
		}

		return Input.GetAxis(axisString);
	}

	public override void SetLowestVibrationThisFrame(int gamepadIndex, float left, float right) {
		// NOP
	}
}
