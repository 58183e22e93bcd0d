/*
 * Shows the start hint matching GameManager's multitouch setting and loads the Game scene on mouse
 * button 0 or on any of four listed joystick buttons.
 */
using UnityEngine;

public class ClickToStartGame : MonoBehaviour {
    [SerializeField]
    private GameManager gameManager;
    [SerializeField]
    private GameObject textForMultitouch;
    [SerializeField]
    private GameObject textForController;

    private void Awake() {
        textForMultitouch.SetActive(gameManager.multitouchVersion);
        textForController.SetActive(!gameManager.multitouchVersion);
    }

    private void Update() {
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.JoystickButton7) || Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.JoystickButton16)) {
            Application.LoadLevel("Game");
        }
    }
}
