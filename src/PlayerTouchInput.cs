/*
 * Places a ship from the two fingers that InputController assigns to it. The midpoint of the
 * fingers, pushed offsetFromFingerToShip to one side of the line between them, becomes the target.
 * The ship eases toward that target and aims perpendicular to the finger line. In games that are
 * not the multitouch version, the component removes itself on Awake.
 */
using UnityEngine;

public class PlayerTouchInput : MonoBehaviour
{
	public float offsetFromFingerToShip = 1.2f;
	public PlayerTouch[] touch = new PlayerTouch[2];
	private bool touchHasJustBegan = false;
	private float angle = 0;

	private Vector3 targetPosition;
	private Player player;
	
	void Awake () {		
		if (!SingletonMonoBehaviour<GameManager>.Instance.multitouchVersion) {
			Destroy(this);
			return;	
		}
	}

	public void Start ()
	{
		// The int.MinValue vector means no target yet, so the ship stays put until a two-finger
		// grip is first seen.
		targetPosition = new Vector3(int.MinValue, int.MinValue, int.MinValue);
		touchHasJustBegan = true;
		player = GetComponent<Player>();
	}
	
	public void UpdatePositionFromTouches () {
		if (touch[0].active && touch[1].active && touch[0].position != touch[1].position)
		{
			Vector3 fixedPosition = (touch[0].position + touch[1].position)/2;
			Vector3 vectorDifference = touch[1].position - touch[0].position;
			angle = Mathf.Atan2(vectorDifference.y, vectorDifference.x) * Mathf.Rad2Deg;
			while (angle < 0)
			{
				angle += 360;
			}
			while (angle > 360)
			{
				angle -= 360;
			}
			
			// Only on the first frame of a grip, a quadrant-and-angle table may swap the finger
			// order; the swap adds 180 to the angle and moves the ship to the other side of the
			// finger line. Later frames keep that order.
			if (touchHasJustBegan) {
				
				if (fixedPosition.x < 0 && fixedPosition.y < 0 && (angle < 45 || angle > 225) ||
					(fixedPosition.x < 0 && fixedPosition.y > 0 && angle >= 145 && angle <= 315) ||
					(fixedPosition.x > 0 && fixedPosition.y < 0 && (angle < 145 || angle > 315)) ||
					(fixedPosition.x > 0 && fixedPosition.y > 0 && angle >= 45 && angle <= 225)
				) {
				PlayerTouch tmp = touch[0];
				touch[0] = touch[1]; //change the order of the touches
				touch[1] = tmp;	
				angle += 180;
				}
			}
			
			// At angle 0 (fingers left to right), angle minus 90 points down, so the ship sits
			// offset units below the midpoint.
			targetPosition = fixedPosition + new Vector3(Mathf.Cos((angle-90)*Mathf.Deg2Rad) * offsetFromFingerToShip, Mathf.Sin((angle-90)*Mathf.Deg2Rad) * offsetFromFingerToShip);
			touchHasJustBegan = false;
		} else 
		{
			touchHasJustBegan = true;
		} 
			
		if (targetPosition != new Vector3(int.MinValue, int.MinValue, int.MinValue))
		{
			// A factor of deltaTime*20 closes about a third of the gap per frame at 60 fps.
			this.transform.position = Vector3.Lerp(this.transform.position, targetPosition, Time.deltaTime * 20);
			player.TargetDirection = new Vector2(Mathf.Cos((angle-90)*Mathf.Deg2Rad), Mathf.Sin((angle-90)*Mathf.Deg2Rad));
		}
	
	}
}

public struct PlayerTouch {
	public bool active;
	public int fingerId;
	public Vector3 position;
}
