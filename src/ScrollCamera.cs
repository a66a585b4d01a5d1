using UnityEngine;

/// <summary>
/// The level's camera rig. While following it moves along x at the player's MaxSpeed, carrying
/// the Player's object placed under it, and holds while the mount is crashing.
/// </summary>
public class ScrollCamera : MonoBehaviour
{
	private Player player;
	private Vector3 startPosition;
	private bool following;

	void Start()
	{
		player = FindObjectOfType<Player>();
		startPosition = transform.position;
	}

	void Update()
	{
		if (following && !player.mountChar.crashing)
		{
			Vector3 pos = transform.position;
			pos.x += player.MaxSpeed * Time.deltaTime;
			transform.position = pos;
		}
	}

	/// <summary>
	/// Called by the FollowTrigger when the pair enters it.
	/// </summary>
	public void StartFollowing()
	{
		following = true;
	}

	public void PlayerDead()
	{
		following = false;
	}

	public void OnLevelRestarted()
	{
		transform.position = startPosition;
		following = false;
	}
}
