/*
 * Turns a touch that both starts and ends on this object's collider into a tap. Update scans every
 * touch each frame and latches the first finger whose press raycast hits the collider. On that
 * finger's release it raycasts again and calls ExecuteAction only if the release also lands on the
 * collider, while OnTouchEnded reports the result either way. Subclasses override ExecuteAction,
 * the two hooks and ExecuteActionAtomic, which this class never calls itself.
 */
using UnityEngine;

public class ActionOnTouch : MonoBehaviour
{
	/// <summary>
	/// -1 means no finger is latched. While one is latched, new presses on the collider are ignored
	/// until that finger lifts.
	/// </summary>
	private int touchId = -1;

	void Update () 
	{
		if (Input.touchCount > 0) 
		{
			foreach (Touch touch in Input.touches) 
			{
				if (touchId == -1 && touch.phase == TouchPhase.Began)
				{
					RaycastHit hit;
					// The test needs the nearest hit along the unbounded ray to be this object's
					// own collider, so another collider in front blocks the touch.
					if	(
							Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y)), out hit, Mathf.Infinity)
							&& hit.collider == collider
						)
					{
						touchId = touch.fingerId;
						OnTouchStarted(new Vector3(touch.position.x, touch.position.y), touch.fingerId);
					}
				}
				else if(touchId == touch.fingerId && touch.phase == TouchPhase.Ended)
				{
					bool touchInside = false;

					RaycastHit hit;
					if	(
							Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y)), out hit, Mathf.Infinity)
							&& hit.collider == collider
						)
					{
						touchInside = true;
						ExecuteAction();
					}
					// The tracked finger is cleared on every release, inside the collider or not.
					touchId = -1;
					
					OnTouchEnded(new Vector3(touch.position.x, touch.position.y), touch.fingerId, touchInside);
				}
			}
		}
	}

	protected virtual void OnTouchStarted(Vector3 pos, int fingerId)
	{
		Debug.Log("Touch started on target: " + name + " on position: " + pos);
	}

	protected virtual void OnTouchEnded(Vector3 pos, int fingerId, bool inside)
	{
		Debug.Log("Touch ended on target: " + name + " on position: " + pos);
	}

	public virtual void ExecuteAction()
	{
	}

	public virtual void ExecuteActionAtomic()
	{
	}
}
