/*
 * Public contract for a score backend that ScoresManager fans calls out to.
 */
namespace Zenbevan
{
	public abstract class ScoresInterface
	{
		public abstract void SendHighscore(string leaderboardId, long score);
        public abstract void UnlockAchievement(string achievementId);
		public abstract void ShowLeaderboards();		
	}
}
