using System;
using UnityEngine;

/// <summary>
/// Sits on the Player's object and turns keys into movements. Each movement has its own key; a
/// key may serve two movements (Space is jumpJoined and jumpMount, UpArrow is split and
/// jumpRider), and the Player ignores the one that does not fit its joined or split state.
/// S is left free: LevelManager uses it for fast play.
/// </summary>
public class GenericControl : MonoBehaviour
{
	public enum ControlType
	{
		PC,
		Pad,
		Mobile
	}

	public enum movements
	{
		jumpJoined,
		split,
		jumpMount,
		jumpRider,
		quickReturnToMount,
		attackMount,
		attackRider,
		pause,
		pausePad,
		pauseMobile
	}

	public event EventHandler<MovementArgs> MovementRequested;

	// Mount on the left hand, rider on the arrows. pauseMobile has no key: ControlsManager
	// raises it.
	public KeyCode jumpJoinedKey = KeyCode.Space;
	public KeyCode splitKey = KeyCode.UpArrow;
	public KeyCode jumpMountKey = KeyCode.Space;
	public KeyCode jumpRiderKey = KeyCode.UpArrow;
	public KeyCode quickReturnToMountKey = KeyCode.DownArrow;
	public KeyCode attackMountKey = KeyCode.X;
	public KeyCode attackRiderKey = KeyCode.RightArrow;
	public KeyCode pauseKey = KeyCode.Escape;
	public KeyCode pausePadKey = KeyCode.JoystickButton7;

	void Update()
	{
		// Checked in the order of the movements, so split comes before jumpRider on the same key.
		CheckKey(jumpJoinedKey, movements.jumpJoined);
		CheckKey(splitKey, movements.split);
		CheckKey(jumpMountKey, movements.jumpMount);
		CheckKey(jumpRiderKey, movements.jumpRider);
		CheckKey(quickReturnToMountKey, movements.quickReturnToMount);
		CheckKey(attackMountKey, movements.attackMount);
		CheckKey(attackRiderKey, movements.attackRider);
		CheckKey(pauseKey, movements.pause);
		CheckKey(pausePadKey, movements.pausePad);
	}

	void CheckKey(KeyCode key, movements m)
	{
		if (Input.GetKeyDown(key))
		{
			RequestMovement(m, true);
		}
		if (Input.GetKeyUp(key))
		{
			RequestMovement(m, false);
		}
	}

	/// <summary>
	/// Raises a movement, pressed or released; the mobile controls call it.
	/// </summary>
	public void RequestMovement(movements m, bool activated)
	{
		if (MovementRequested != null)
		{
			MovementRequested(this, new MovementArgs(m, activated));
		}
	}
}
