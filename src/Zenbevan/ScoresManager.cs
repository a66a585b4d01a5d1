/*
 * A persistent scene object that holds registered ScoresInterface implementations and forwards
 * each score, achievement and leaderboard call to all of them in registration order. Awake keeps
 * it across scene loads and renames it so the static Instance lookup by name can find it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenbevan
{
    /// <summary>
    /// Manages every scores implementation registered to it
    /// </summary>
	public class ScoresManager : MonoBehaviour
	{
		#region implementation
		
		protected List<ScoresInterface> mInstances = new List<ScoresInterface>();
		
		public static ScoresManager Instance
		{
			get
			{
				GameObject go = GameObject.Find("ScoresManager");
				// Searches the scene on every access, and returns null when no object by that name
				// exists or it has no ScoresManager.
				return go != null ? go.GetComponent<ScoresManager>() : null;
			}
		}

		

		/// <summary>
		/// Awake this instance
		/// </summary>
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			name = "ScoresManager";
			
			OnAwake();
		}

		/// <summary>
		/// Raises the awake event
		/// </summary>
		protected virtual void OnAwake()
		{	
		}

		/// <summary>
		/// Adds a scores implementation
		/// </summary>
		public virtual void AddScoreImplementation(ScoresInterface si)
		{
			// There is no duplicate check, so an implementation added twice receives every call
			// twice.
			mInstances.Add(si);
		}
		
		public virtual void SendHighscore(string leaderboardId, long score)
		{
			foreach(ScoresInterface si in mInstances)
			{
				si.SendHighscore(leaderboardId, score);
			}
		}
		
		public virtual void UnlockAchievement(string achievementId)
		{
			foreach(ScoresInterface si in mInstances)
			{
				si.UnlockAchievement(achievementId);
			}
		}
		
		public virtual void ShowLeaderboards ()
		{
			foreach(ScoresInterface si in mInstances)
			{
				si.ShowLeaderboards();
			}
		}
		
		#endregion
	}
}
