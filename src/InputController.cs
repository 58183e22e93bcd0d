/*
 * Each frame, when multitouch is enabled, this pairs screen touches with the PlayerTouchInput
 * ships and then lets every ship recompute its position. Fingers a ship already holds are matched
 * again by finger id first. Touches left over go to the nearest ship within 3.5 world units that
 * still has a free slot. Touch positions are projected onto the z = 0 plane before any distance or
 * ship math, and each ship runs UpdatePositionFromTouches only after all claims are settled.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class InputController : MonoBehaviour
{
	public static bool IsTouchscreenAvailable
    {
        get
        {
            return Input.multiTouchEnabled;
        }
    }
	
	void Update ()
	{
		if (!Input.multiTouchEnabled)
		{
			return;
		}
		
		List<PlayerTouchInput> playerTouchInputs = GameObject.FindObjectsOfType(typeof(PlayerTouchInput)).Select(a => a as PlayerTouchInput).ToList();
		List<Touch> unclaimedTouches = new List<Touch>(Input.touches);

		foreach (PlayerTouchInput pTI in playerTouchInputs)
		{
			for (int i = 0; i < 2; i++)
			{
				if (pTI.touch[i].active)
				{
					int fingerId = pTI.touch[i].fingerId;
					// The slot is cleared first and re-armed only if its finger began or moved
					// this frame, so a lifted or stationary finger releases the slot.
					pTI.touch[i].active = false;
					foreach (Touch touch in unclaimedTouches)
					{
						if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
						{
							if (touch.fingerId == fingerId)
							{
								pTI.touch[i].active = true;
								pTI.touch[i].fingerId = touch.fingerId;
								pTI.touch[i].position = ScreenPointToGroundPlane(touch.position);
								// Removing and then breaking at once keeps the loop off the
								// changed list and stops the second pass from giving this finger
								// to another ship.
								unclaimedTouches.Remove(touch);
								break;
							}
						}
					}
				}
			}
		}

		foreach(Touch touch in unclaimedTouches) //Assign free fingers to a free ship
		{	
			if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
			{	
				Vector3 worldTouch = ScreenPointToGroundPlane(touch.position);
				PlayerTouchInput closestInput = null;
				// Only ships closer than 3.5 units qualify; a touch 4 units from every free ship
				// claims nothing.
				float closestDistance = 3.5f;
				foreach (PlayerTouchInput input in playerTouchInputs)
				{
					if (input.touch[0].active && input.touch[1].active) //skip active ships
					{
						continue;
					}
					else
					{
						float distance = Vector3.Distance(worldTouch, input.gameObject.transform.position);
						if (distance < closestDistance)
						{
							closestDistance = distance;
							closestInput = input;
						}
					}
				}
				
				if (closestInput != null) //claim that ship
				{
					// Slot 0 is filled first and slot 1 only when slot 0 is already held.
					int index = closestInput.touch[0].active ? 1 : 0;
					closestInput.touch[index].active = true;
					closestInput.touch[index].fingerId = touch.fingerId;
					closestInput.touch[index].position = worldTouch;
				}
			}
		}
		
		foreach (PlayerTouchInput pTI in playerTouchInputs)
		{
			pTI.UpdatePositionFromTouches();
		}
	}
	
	Vector3 ScreenPointToGroundPlane(Vector3 screenPoint)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);
        // The plane passes through the origin facing +z; a ray that misses it yields the origin.
        Plane plane = new Plane(Vector3.forward, Vector3.zero);
        float hitDistance = 0.0f;
        if (plane.Raycast(ray, out hitDistance))
        {
            return ray.GetPoint(hitDistance);
        } else
        {
            return Vector3.zero;
        }
    }
}
