/*
 * Android leaderboard backend. Each method checks that it runs in an Android player, opens the
 * Java leaderboard class, fetches its singleton through GetInstance and calls the matching Java
 * method by name; off Android it only logs a warning.
 */
using UnityEngine;
namespace Zenbevan
{ 
	class LeaderboardsAndroid : LeaderboardsBase
	{
		public LeaderboardsAndroid()
		{
		}
		
		public override void SendHighscore(string leaderboardId, long score)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				// JNI debug logging is switched off before every call.
				AndroidJNIHelper.debug = false;
				// Disposed at the end of the using block, so each call gets a fresh class handle.
				using (AndroidJavaClass  jc = new AndroidJavaClass("com.belledor.zenbevan.UnityLeaderboard.LeaderboardImpl"))
				{
					AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
					// The score is passed to the Java method as a long, so it is not narrowed
					// here.
					jo.Call("SendHighscore", leaderboardId, score);
				}
			}
			else
			{
				Debug.LogWarning("GoogleLeaderboards plugin only works in mobile, not in editor");
			}
		}
		
		public override void UnlockAchievement(string achievementId)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJNIHelper.debug = false;
				using (AndroidJavaClass  jc = new AndroidJavaClass("com.belledor.zenbevan.UnityLeaderboard.LeaderboardImpl"))
				{
					AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
					jo.Call("UnlockAchievement", achievementId);
				}
			}
			else
			{
				Debug.LogWarning("GoogleLeaderboards plugin only works in mobile, not in editor");
			}
		}
		
		public override void ShowLeaderboards ()
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJNIHelper.debug = false;
				using (AndroidJavaClass  jc = new AndroidJavaClass("com.belledor.zenbevan.UnityLeaderboard.LeaderboardImpl"))
				{
					AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
					jo.Call("ShowLeaderboards");
				}
			}
			else
			{
				Debug.LogWarning("GoogleLeaderboards plugin only works in mobile, not in editor");
			}
		}
		
		/// <summary>
		/// The key argument is not forwarded; the Java Configure is called with no arguments.
		/// </summary>
		public override void Configure(string key)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJNIHelper.debug = false;
				using (AndroidJavaClass  jc = new AndroidJavaClass("com.belledor.zenbevan.UnityLeaderboard.LeaderboardImpl"))
				{
					AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
					jo.Call("Configure");
				}
			}
			else
			{
				Debug.LogWarning("GoogleLeaderboards plugin only works in mobile, not in editor");
			}
		}
	}
}
