/*
 * Leaderboard backend used by DefaultLeaderboards off Android. Each call only writes its name and
 * arguments to the Unity log, for example "[LeaderboardsDummy] SendHighscore to board with score
 * 42".
 */
using UnityEngine;
namespace Zenbevan
{ 
	class LeaderboardsDummy : LeaderboardsBase
	{
		public LeaderboardsDummy()
		{
		}
		
		public override void SendHighscore(string leaderboardId, long score)
		{
			Debug.Log("[LeaderboardsDummy] SendHighscore to " + leaderboardId + " with score " + score);
		}
		
		public override void UnlockAchievement(string achievementId)
		{
			Debug.Log("[LeaderboardsDummy] UnlockAchievement " + achievementId);
		}
		
		public override void ShowLeaderboards ()
		{
			Debug.Log("[LeaderboardsDummy] ShowLeaderboards");
		}
		
		public override void Configure(string key)
		{
		    Debug.Log("[LeaderboardsDummy] Configure with key " + key);
		}
	}
}
