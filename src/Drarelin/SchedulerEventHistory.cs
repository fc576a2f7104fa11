using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Drarelin
{
	/// <summary>
	/// The ids of the events already shown, by event type. Saved as JSON by SchedulerEventManager.
	/// </summary>
	[Serializable]
	public class SchedulerEventHistory
	{
		public Dictionary<SchedulerEventType, List<int>> seen = new Dictionary<SchedulerEventType, List<int>>();

		/// <summary>
		/// Set when the history changed and the profile must be saved; the scheduler clears it.
		/// </summary>
		[JsonIgnore]
		public bool isDirty;

		public bool ContainsEvent(SchedulerEventType type, int id)
		{
			List<int> ids;
			return seen.TryGetValue(type, out ids) && ids.Contains(id);
		}

		public void RegisterEventAsSeen(GameDataEvent e, bool setDirty = true)
		{
			List<int> ids;
			if (!seen.TryGetValue(e.eventType, out ids))
			{
				ids = new List<int>();
				seen.Add(e.eventType, ids);
			}
			if (!ids.Contains(e.id))
				ids.Add(e.id);
			if (setDirty)
				isDirty = true;
		}

		public void Clear()
		{
			seen.Clear();
		}
	}
}
