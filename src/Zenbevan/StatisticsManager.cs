/*
 * Singleton that fans each statistics call out to every registered StatisticsInterface in
 * registration order, but only while StatisticsEnabled is true.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Zenbevan
{
	/// <summary>
	/// Generic manager for handling statistics data which calls each implementation register to this manager
	/// </summary>
	public class StatisticsManager : Singleton<StatisticsManager>
	{
		#region implemented abstract members of Singleton<T>

		protected List<StatisticsInterface> mInstances = new List<StatisticsInterface>();

		protected override void OnAwake ()
		{
			base.OnAwake ();
			// Gives the GameObject a fixed name after the base Singleton setup runs.
			name = "StatisticsManager";
		}
		#endregion
		
		public void AddStatistics(StatisticsInterface si)
		{
			// Backends can be added whether or not statistics are enabled, and duplicates are not
			// filtered.
			mInstances.Add(si);
		}
		
		public void TrackEvent(string name, bool timed)
		{
			if(StatisticsEnabled)
			{
				foreach(StatisticsInterface si in mInstances)
				{
					si.TrackEvent(name, timed);
				}
			}
		}

		public void TrackEvent(string name, Dictionary<string, string> parameters, bool timed)
		{
			if(StatisticsEnabled)
			{
				foreach(StatisticsInterface si in mInstances)
				{
					si.TrackEvent(name, parameters, timed);
				}
			}
		}

		public void EndTimedEvent(string name, Dictionary<string, string> parameters)
		{
			if(StatisticsEnabled)
			{
				foreach(StatisticsInterface si in mInstances)
				{
					si.EndTimedEvent(name, parameters);
				}
			}
		}

		/// <summary>
		/// This auto-property starts false, so every call is dropped until a caller sets it to
		/// true; registration works either way.
		/// </summary>
		public bool StatisticsEnabled { get; set; }
	}
}
