using System;
using System.Collections.Generic;
using UTNotifications;

/// <summary>
/// A push notification from the back office (friend requests, help calls, messages). Its user
/// data carries "action" (a PushNotificationAction name or number) and the friend's details.
/// </summary>
[Serializable]
public class PushNotificationData
{
    public int id;
    public string title;
    public string message;
    public NotificationSource source;
    public PushNotificationAction action = PushNotificationAction.UNKNOWN;
    public string friendUsid;
    public string friendPseudo;
    public int helpCallId = -1;

    /// <summary>
    /// Pushes are told from local notifications by their "action" entry.
    /// </summary>
    public static bool isPushNotification(IDictionary<string, string> userData)
    {
        return userData != null && userData.ContainsKey("action");
    }

    public static PushNotificationData DeserializeFromData(ReceivedNotification notification)
    {
        var pd = new PushNotificationData();
        pd.id = notification.id;
        pd.title = notification.title;
        pd.message = notification.text;

        IDictionary<string, string> d = notification.userData;
        string value;
        PushNotificationAction action;
        if (d.TryGetValue("action", out value) && Enum.TryParse(value, true, out action) && Enum.IsDefined(typeof(PushNotificationAction), action))
            pd.action = action;
        if (d.TryGetValue("friendUsid", out value))
            pd.friendUsid = value;
        if (d.TryGetValue("friendPseudo", out value))
            pd.friendPseudo = value;
        int helpCallId;
        if (d.TryGetValue("helpCallId", out value) && int.TryParse(value, out helpCallId))
            pd.helpCallId = helpCallId;
        return pd;
    }

    public override string ToString()
    {
        return "[PushNotificationData " + id + " " + action + " " + friendPseudo + " " + title + " " + source + "]";
    }
}
