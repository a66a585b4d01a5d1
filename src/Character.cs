/*
 * Serializable bundle of one character's controller, animator, sounds, masks and movement flags,
 * filled in from the inspector and used by other code. CurrentPositionCenter gives the world
 * position of the controller's center, or the origin when there is no controller, and crashing
 * checks for a wall to the right of that point.
 */
using UnityEngine;

[System.Serializable]
public class Character
{
	public float crushRaySize = 3f;
	public float ceilRaySize = 3f;
	public float weight;
	public CharacterController controller;
	public Animator animator;
	public Transform transform;
	public Vector3 movement;
	public Vector3 acceleration;
	public Projector shadowProjector;
	
	public AudioClip attackSound;
	public AudioClip jumpSound;
	public AudioClip dieSound;
	public AudioClip partnerDeathSound;
	
	public string jumpNameInAnimator;
	
	public bool colliding;
	public int numberOfFalconPunchsDone;
	public int falconPunchLimit = 0;
	public bool grounded;
	public LayerMask crushMask;
	public LayerMask ceilMask;
	public Vector3 CurrentPositionCenter
	{
		get { 
			if (controller != null)
			{
				return controller.center + controller.transform.position;
			}
			return Vector3.zero;
		}
	}
	public Vector3 initialLocalPos;
	public bool FalconPunching;

	public bool crashing
	{
		get
		{
			RaycastHit hit;
			// Casts from the center along world +x for crushRaySize units, against crushMask only.
			if (Physics.Raycast(CurrentPositionCenter,Vector3.right,out hit,crushRaySize,crushMask.value))
			{
				// A normal with |y| under 0.1 is a face within about 6 degrees of vertical, so
				// floors and slopes do not count. isCrashingDebug keeps the last result.
				if (Mathf.Abs(hit.normal.y) < 0.1f)
				{
					isCrashingDebug = true;
					return true;
				}
			}
			isCrashingDebug = false;
			return false;
		}
	}
	public bool isCrashingDebug;
}
