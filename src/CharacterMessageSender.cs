/*
 * Republishes Unity's collision and trigger messages on this object as C# events, each tagged with
 * an InteractionState. Other components can then subscribe here instead of receiving the messages
 * themselves. Controller hits and collisions are only ever reported as enter, while triggers
 * report enter, stay and exit. No event is raised when it has no subscribers.
 */
using UnityEngine;

public class CharacterMessageSender : MonoBehaviour {
	public enum InteractionState {
		enter,
		stay,
		exit
	};
	public event System.Action<ControllerColliderHit, InteractionState> OnCharacterHit;
	public event System.Action<Collision, InteractionState> OnCharacterCollision;
	public event System.Action<Collider, InteractionState> OnCharacterTrigger;
	/// <summary>
	/// Unity can send this on every frame the controller touches something while moving, yet each
	/// call is still tagged enter.
	/// </summary>
	void OnControllerColliderHit (ControllerColliderHit hit) {
		if (OnCharacterHit != null)
			OnCharacterHit(hit, InteractionState.enter);
	}
	void OnCollisionEnter (Collision hit) {
		if (OnCharacterCollision != null)
			OnCharacterCollision(hit, InteractionState.enter);
	}
	void OnTriggerEnter(Collider col) {
		if (OnCharacterTrigger != null)
			OnCharacterTrigger(col, InteractionState.enter);
	}
	void OnTriggerExit(Collider col) {
		if (OnCharacterTrigger != null)
			OnCharacterTrigger(col, InteractionState.exit);
	}
	void OnTriggerStay(Collider col) {
		if (OnCharacterTrigger != null)
			OnCharacterTrigger(col, InteractionState.stay);
	}
}
