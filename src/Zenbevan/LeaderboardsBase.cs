/*
 * Declares the backend contract DefaultLeaderboards forwards to, including a Configure(key) step
 * that the public ScoresInterface lacks.
 */
namespace Zenbevan
{
    abstract class LeaderboardsBase
    {
        public abstract void SendHighscore(string leaderboardId, long score);
        public abstract void UnlockAchievement(string achievementId);
		public abstract void ShowLeaderboards();
        public abstract void Configure(string key);
    }
}
