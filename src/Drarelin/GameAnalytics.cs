using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The game's analytics events (game.analytics). Each event is queued, then sent to the back
	/// office (event/create_event) for the logged-in player, oldest first; while there is no player
	/// or no network, the queue waits for the next event. Unused values are sent as -1.
	/// </summary>
	public class GameAnalytics
	{
		public class AnalyticsEvent
		{
			public string category;
			public string type;
			public long integerValue = -1;
			public double floatValue = -1;
			public string stringValue = "-1";
			public long timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		public List<AnalyticsEvent> queue = new List<AnalyticsEvent>();
		bool sending;

		/// <summary>An int or long value goes as integer_value, a float or double as float_value, a string (or json) as string_value.</summary>
		public void QueueEvent(EVENT_CATEGORY category, EVENT_TYPE type, object value = null, string json = null)
		{
			AnalyticsEvent e = new AnalyticsEvent { category = ((int)category).ToString(), type = ((int)type).ToString() };
			if (value is int || value is long) e.integerValue = Convert.ToInt64(value);
			else if (value is float || value is double) e.floatValue = Convert.ToDouble(value);
			if (json != null || value is string) e.stringValue = json ?? (string)value;
			Queue(e);
		}

		/// <summary>The player started playing (reached the island).</summary>
		public void SendPlayerStart()
		{
			QueueEvent(EVENT_CATEGORY.General, EVENT_TYPE.GameStart, GameController.instance.gameSettings.gameType.ToString());
		}

		public void Queue(AnalyticsEvent e)
		{
			queue.Add(e);
			GameController game = GameController.instance;
			if (!sending && game != null) game.StartCoroutine(Send(game));
		}

		IEnumerator Send(GameController game)
		{
			sending = true;
			while (queue.Count > 0 && !string.IsNullOrEmpty(game.loginCookie.lastUserID))
			{
				AnalyticsEvent e = queue[0];
				WWWForm form = new WWWForm();
				form.AddField("usid", game.loginCookie.lastUserID);
				form.AddField("category", e.category);
				form.AddField("type", e.type);
				form.AddField("integer_value", e.integerValue.ToString(CultureInfo.InvariantCulture));
				form.AddField("float_value", e.floatValue.ToString(CultureInfo.InvariantCulture));
				form.AddField("string_value", e.stringValue);
				form.AddField("timestamp", e.timestamp.ToString(CultureInfo.InvariantCulture));
				WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.createEvent, true), form);
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogWarning("[Analytics] " + www.error);
					break;
				}
				queue.Remove(e);
			}
			sending = false;
		}
	}
}
