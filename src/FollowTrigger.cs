using UnityEngine;

/// <summary>
/// A trigger where the pair starts. The first time the pair enters it, the cameras start
/// following, the player is told and the level starts playing. OnLevelRestarted arms it again.
/// </summary>
public class FollowTrigger : MonoBehaviour
{
	private bool fired;

	void OnTriggerEnter(Collider other)
	{
		if (!fired && BelongsToPlayer(other.transform))
		{
			fired = true;

			foreach (ScrollCamera cam in FindObjectsOfType<ScrollCamera>())
			{
				cam.StartFollowing();
			}

			FindObjectOfType<Player>().OnCameraStartsFollowing(true);
			FindObjectOfType<LevelManager>().OnPlayerStarted();
		}
	}

	// Mount and rider are under the Player's object, so walking up their parents finds it.
	bool BelongsToPlayer(Transform t)
	{
		while (t != null)
		{
			if (t.GetComponent<Player>() != null)
			{
				return true;
			}
			t = t.parent;
		}
		return false;
	}

	public void OnLevelRestarted()
	{
		fired = false;
	}
}
