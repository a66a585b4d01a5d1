/*
 * Moves this object from the pose it had at Start toward a target position, rotation, or both,
 * over timeToAction seconds whenever Move is called. Restart snaps the object back to that
 * starting pose. movementType chooses which of the two the coroutine writes. Start must run first,
 * because it captures the starting pose and the target quaternion.
 */
using UnityEngine;
using System.Collections;

public class MoveOnDemand : MonoBehaviour {
	
	public enum MovementOnDemandTypes {
		rotate,
		translate,
		rotateAndTranslate
	}
	Vector3 initialPos;
	Quaternion initialRot;
	public Vector3 targetPos;
	/// <summary>
	/// Euler angles in degrees; they are converted once in Start, so later edits have no effect.
	/// </summary>
	public Vector3 targetRotation;	
	Quaternion targetRot;
	
	public MovementOnDemandTypes movementType = MovementOnDemandTypes.rotateAndTranslate;
	public float timeToAction = 1f;

	void Start () {
		targetRot = Quaternion.Euler(targetRotation);
		initialRot = transform.rotation;
		initialPos = transform.position;
	
	}
	
	void Update () {
	
	}
	
	IEnumerator  move() {
		float accumTime = 0f;
		// Every call starts again from the Start pose rather than the current one. At 60 fps with
		// timeToAction 1, the loop runs about 61 frames, and Lerp clamps t past 1, so the last
		// frame lands exactly on the target.
		while (accumTime <= 1f) {
			accumTime += Time.deltaTime / timeToAction;
			if (movementType == MovementOnDemandTypes.translate ||
			    movementType == MovementOnDemandTypes.rotateAndTranslate) {
				transform.position = Vector3.Lerp(initialPos,targetPos,accumTime);	
			}
			if (movementType == MovementOnDemandTypes.rotate ||
			    movementType == MovementOnDemandTypes.rotateAndTranslate) {
				transform.rotation = Quaternion.Lerp(initialRot,targetRot,accumTime);	
			}
			
			yield return null;
		}
			
	}
	
	public void Move()
	{
		Debug.Log("Moving");
		// A move still running is stopped, so one coroutine writes the pose.
		StopAllCoroutines();
		StartCoroutine(move());
	}
	
	public void Restart() {
		Debug.Log("Restarting");
		// Stops any running move so it cannot overwrite the reset pose on the next frame.
		StopAllCoroutines();
		transform.position = initialPos;
		transform.rotation = initialRot;  
	}

}
