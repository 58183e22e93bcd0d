/*
 * Each frame this reads the primary and secondary axes of gamepad PlayerIndex + 1 and passes them
 * to the Player. Movement is zeroed inside the deadzone. Aim is applied only outside the deadzone,
 * so the ship keeps its last heading when that stick is released.
 */
using UnityEngine;

public class PlayerControllerInput : MonoBehaviour
{
	public float deadzone;
	
	private Player player;
	void Awake ()
	{
		player = GetComponent<Player>();
	}
	
	int joystickId;
	GamepadInput gamepadInput;
	void Start ()
	{
		joystickId = player.PlayerIndex + 1;
		GameManager gameManager = SingletonMonoBehaviour<GameManager>.Instance;
        gamepadInput = gameManager.GamepadInput;
	}
	
	void Update ()
	{
		Vector2 moveInput = new Vector2(gamepadInput.GetAxis(joystickId, GamepadInput.Axis.PrimaryX), gamepadInput.GetAxis(joystickId, GamepadInput.Axis.PrimaryY));
		Vector2 targetInput = new Vector2(gamepadInput.GetAxis(joystickId, GamepadInput.Axis.SecondaryX), gamepadInput.GetAxis(joystickId, GamepadInput.Axis.SecondaryY));
		
		if (moveInput.magnitude < deadzone)
		{
			moveInput = Vector3.zero;
		}
		
		player.MoveDirection = moveInput;
		if (targetInput.magnitude >= deadzone)
		{
			player.TargetDirection = targetInput;
		}
	}
}
