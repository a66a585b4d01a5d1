/*
 * Leaderboard backend built on GameCenterManager, which the constructor initialises. Score reports
 * and the leaderboard display go through it, while Configure only logs the key.
 */
using UnityEngine;
namespace Zenbevan
{
    class LeaderboardsIOS : LeaderboardsBase
    {
        #region implemented abstract members of LeaderboardsBase

        private bool authenticate;

        public LeaderboardsIOS()
        {
            GameCenterManager.init();
        }

        public override void SendHighscore(string leaderboardId, long score)
        {
            // The long score is cast to int, so in an unchecked context 3,000,000,000 wraps to
            // -1,294,967,296.
            GameCenterManager.reportScore((int)score, leaderboardId);
        }

        public override void UnlockAchievement(string achievementId)
        {
        }

        public override void ShowLeaderboards ()
		{
            GameCenterManager.showLeaderBoards();
		}

        public override void Configure(string key)
        {
            Debug.Log("[LeaderboardsIOS] Configure with key " + key);
        }

        #endregion
    }
}
