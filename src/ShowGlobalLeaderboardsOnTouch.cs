/*
 * On a tap, opens the leaderboards through ScoresManager's shared instance.
 */
using UnityEngine;
using Zenbevan;

public class ShowGlobalLeaderboardsOnTouch : ActionOnTouch 
{
	public override void ExecuteAction ()
	{
		base.ExecuteAction ();
		ScoresManager.Instance.ShowLeaderboards();
	}
}
