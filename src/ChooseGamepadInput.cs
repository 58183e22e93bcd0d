/*
 * Picks a gamepad input prefab for the runtime platform, instantiates it and registers it as
 * GameManager's input. In debug builds it also instantiates the keyboard prefab and registers a
 * mixer of both instead.
 */
using UnityEngine;

public class ChooseGamepadInput : MonoBehaviour {
	[SerializeField]
	private GamepadInput windowsNativePrefab;
	[SerializeField]
	private GamepadInput osxPrefab;
	[SerializeField]
	private GamepadInput defaultInputPrefab;
	[SerializeField]
	private GamepadInput debugKeyboardInputPrefab;

	private void Awake() {
		GamepadInput prefab = null;

		switch (Application.platform) {
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.OSXDashboardPlayer:
				prefab = osxPrefab;
			break;

			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.WindowsPlayer:
				prefab = windowsNativePrefab;
			break;
		}

		// Platforms outside the switch, and platforms whose prefab slot is empty, fall back to the
		// default prefab.
		if (prefab == null) {
			prefab = defaultInputPrefab;
		}

		GameManager gameManager = GameManager.Instance;
		GameObject go = (GameObject) Instantiate(prefab.gameObject);
		GamepadInput input = go.GetComponent<GamepadInput>();

		if (Debug.isDebugBuild && debugKeyboardInputPrefab != null) {
			GameObject go2 = (GameObject) Instantiate(debugKeyboardInputPrefab.gameObject);
			GamepadInput input2 = go2.GetComponent<GamepadInput>();
			
			// The mixer is a component on this object rather than on either input's instance.
			GamepadInputMixer mixer = gameObject.AddComponent<GamepadInputMixer>();
			mixer.Initialize(input, input2);
			
			gameManager.GamepadInput = mixer;
		}
		else {
			gameManager.GamepadInput = input;
		}
	}
}
