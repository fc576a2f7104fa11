using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The game's analytics events (game.analytics). No analytics server exists: each queued
	/// event is kept in memory and appended, one JSON line each, to analytics.log in the data folder.
	/// </summary>
	public class GameAnalytics
	{
		public class AnalyticsEvent
		{
			public DateTime time;
			public string category;
			public string type;
			public EVENT_VALUE_TYPE valueType;
			public object value;
			public string json;
		}

		public List<AnalyticsEvent> queue = new List<AnalyticsEvent>();

		public static string logPath
		{
			get { return Path.Combine(Application.persistentDataPath, "analytics.log"); }
		}

		public void QueueEvent(EVENT_CATEGORY category, EVENT_TYPE type, object value = null, string json = null)
		{
			AnalyticsEvent e = new AnalyticsEvent
			{
				time = DateTime.UtcNow,
				category = category.ToString(),
				type = type.ToString(),
				valueType = ValueTypeOf(value),
				value = value,
				json = json
			};
			queue.Add(e);
			Append(e);
		}

		/// <summary>The player started playing (reached the island).</summary>
		public void SendPlayerStart()
		{
			QueueEvent(EVENT_CATEGORY.General, EVENT_TYPE.GameStart, GameController.instance != null ? GameController.instance.gameSettings.gameType.ToString() : null);
		}

		static EVENT_VALUE_TYPE ValueTypeOf(object value)
		{
			if (value is int || value is long) return EVENT_VALUE_TYPE.INT;
			if (value is float || value is double) return EVENT_VALUE_TYPE.FLOAT;
			if (value is string) return EVENT_VALUE_TYPE.STRING;
			return EVENT_VALUE_TYPE.UNKNOWN;
		}

		/// <summary>Appends one entry to the log.</summary>
		public static void Append(object entry)
		{
			try
			{
				string line = JsonConvert.SerializeObject(entry, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
				Debug.Log("[Analytics] " + line);
				Directory.CreateDirectory(Path.GetDirectoryName(logPath));
				File.AppendAllText(logPath, line + "\n");
			}
			catch (Exception e)
			{
				Debug.LogWarning("[Analytics] " + e.Message);
			}
		}
	}
}
