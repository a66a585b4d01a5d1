/*
 * Contract every statistics backend implements. StatisticsManager calls these for each registered
 * backend, passing the timed flag and the parameters unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenbevan
{
	public abstract class StatisticsInterface
	{
		public abstract void TrackEvent(string name, bool timed);
		public abstract void TrackEvent(string name, Dictionary<string, string> parameters, bool timed);
		public abstract void EndTimedEvent(string name, Dictionary<string, string> parameters);
	}
}
