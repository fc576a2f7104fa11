// Stand-in for UTNotifications' Manager: a device notification service that keeps the scheduled local
// notifications in a list and logs them, and gives the device a push token kept in the data folder.
// Nothing reaches the app unless fed (Feed*, DeliverDue): the start feeds the pushes it fetches.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UTNotifications
{
	public class Manager
	{
		public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);
		public delegate void OnNotificationClickedHandler(ReceivedNotification notification);
		public delegate void OnNotificationsReceivedHandler(IList<ReceivedNotification> receivedNotifications);

		public event OnSendRegistrationIdHandler OnSendRegistrationId;
		public event OnNotificationClickedHandler OnNotificationClicked;
		public event OnNotificationsReceivedHandler OnNotificationsReceived;

		private static Manager instance;
		public static Manager Instance { get { return instance ?? (instance = new Manager()); } }

		/// <summary>Stand-in only: the local notifications waiting on the device, by schedule order.</summary>
		public readonly List<LocalNotification> scheduled = new List<LocalNotification>();
		/// <summary>Stand-in only: what the device received while no app listened, handed on at the next Initialize.</summary>
		readonly List<ReceivedNotification> waiting = new List<ReceivedNotification>();
		public bool initialized { get; private set; }
		public bool willHandleReceivedNotifications { get; private set; }
		public int badge { get; private set; }
		private bool notificationsEnabled = true;
		private bool pushNotificationsEnabled = true;

		public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
		{
			this.willHandleReceivedNotifications = willHandleReceivedNotifications;
			initialized = true;
			string token = PushToken();
			if (token == null)
				File.WriteAllText(TokenPath, token = Guid.NewGuid().ToString("N"));
			Debug.Log("[UTNotifications] initialized, push token " + token);
			FeedRegistrationId("FCM", token);
			ReceivedNotification[] received = waiting.ToArray();
			waiting.Clear();
			if (received.Length > 0)
				FeedReceived(received);
			return true;
		}

		static string TokenPath { get { return Path.Combine(Application.persistentDataPath, "push_token.txt"); } }

		/// <summary>Stand-in only: this device's push token (in the data folder), null until Initialize made one.</summary>
		public static string PushToken()
		{
			return File.Exists(TokenPath) ? File.ReadAllText(TokenPath) : null;
		}

		public bool NotificationsEnabled() { return notificationsEnabled; }
		public bool PushNotificationsEnabled() { return pushNotificationsEnabled; }
		public void SetNotificationsEnabled(bool enabled) { notificationsEnabled = enabled; }
		public void SetPushNotificationsEnabled(bool enabled) { pushNotificationsEnabled = enabled; }

		public void SetBadge(int badgeNumber) { badge = badgeNumber; }

		public void PostLocalNotification(string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
		{
			Add(DateTime.Now, 0, title, text, id, userData, notificationProfile, badgeNumber);
		}

		public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
		{
			Add(triggerDateTime, 0, title, text, id, userData, notificationProfile, badgeNumber);
		}

		public void ScheduleNotificationRepeating(DateTime firstTriggerDateTime, int intervalSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
		{
			Add(firstTriggerDateTime, intervalSeconds, title, text, id, userData, notificationProfile, badgeNumber);
		}

		/// <summary>A new notification replaces any other with the same id, as on the device.</summary>
		private void Add(DateTime trigger, int interval, string title, string text, int id, IDictionary<string, string> userData, string profile, int badgeNumber)
		{
			if (!notificationsEnabled)
			{
				Debug.Log("[UTNotifications] notifications disabled, ignored " + id + " '" + title + "'");
				return;
			}
			scheduled.RemoveAll(n => n.id == id);
			LocalNotification ln = new LocalNotification
			{
				title = title, text = text, id = id,
				userData = userData != null ? new Dictionary<string, string>(userData) : new Dictionary<string, string>(),
				notificationProfile = profile, badgeNumber = badgeNumber,
				triggerDateTime = trigger, intervalSeconds = interval,
			};
			scheduled.Add(ln);
			Debug.Log("[UTNotifications] scheduled " + ln);
		}

		public void CancelNotification(int id)
		{
			scheduled.RemoveAll(n => n.id == id);
		}

		public void CancelAllNotifications()
		{
			scheduled.Clear();
		}

		// ---- Stand-in-only feed ----

		/// <summary>Delivers the notifications due at 'now' (local time) as received; repeating ones are moved to their next time.</summary>
		public List<ReceivedNotification> DeliverDue(DateTime now)
		{
			List<ReceivedNotification> due = new List<ReceivedNotification>();
			foreach (LocalNotification n in scheduled.ToArray())
			{
				if (n.triggerDateTime > now)
				{
					continue;
				}
				due.Add(new ReceivedNotification(n.title, n.text, n.id, n.userData, n.notificationProfile, n.badgeNumber));
				if (n.intervalSeconds > 0)
				{
					while (n.triggerDateTime <= now) n.triggerDateTime = n.triggerDateTime.AddSeconds(n.intervalSeconds);
				}
				else
				{
					scheduled.Remove(n);
				}
			}
			if (due.Count > 0)
			{
				FeedReceived(due.ToArray());
			}
			return due;
		}

		public void FeedReceived(params ReceivedNotification[] notifications)
		{
			if (willHandleReceivedNotifications && OnNotificationsReceived != null)
			{
				OnNotificationsReceived(new List<ReceivedNotification>(notifications));
			}
			else
			{
				waiting.AddRange(notifications);
			}
		}

		public void FeedClicked(ReceivedNotification notification)
		{
			scheduled.RemoveAll(n => n.id == notification.id && n.intervalSeconds == 0);
			if (OnNotificationClicked != null)
			{
				OnNotificationClicked(notification);
			}
		}

		public void FeedRegistrationId(string providerName, string registrationId)
		{
			if (OnSendRegistrationId != null)
			{
				OnSendRegistrationId(providerName, registrationId);
			}
		}
	}
}
