/*
 * Picks a leaderboard backend by runtime platform: the Android one on Android and the logging
 * dummy elsewhere. It configures that backend with the given key and forwards every
 * ScoresInterface call to it unchanged.
 */
using UnityEngine;
namespace Zenbevan
{
    public class DefaultLeaderboards : ScoresInterface
    {
        private LeaderboardsBase platformImpl;
        public DefaultLeaderboards(string key)
        {
            if(Application.platform == RuntimePlatform.Android)
			{
				platformImpl = new LeaderboardsAndroid();
			}
			else
			{
				platformImpl = new LeaderboardsDummy();
			}

			Configure(key);
        }
        public override void SendHighscore(string leaderboardId, long score)
        {
            platformImpl.SendHighscore(leaderboardId, score);
        }

        public override void UnlockAchievement(string achievementId)
        {
            platformImpl.UnlockAchievement(achievementId);
        }
        
        public override void ShowLeaderboards ()
		{
            platformImpl.ShowLeaderboards();
		}
        
        /// <summary>
        /// Public, so a caller can reconfigure later; the key goes straight to the chosen backend.
        /// </summary>
        public void Configure(string key)
        {
            platformImpl.Configure(key);
        }
    }
}
