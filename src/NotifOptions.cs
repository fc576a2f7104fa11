using System;
using System.Collections.Generic;

/// <summary>
/// What to schedule as a local notification; NotificationController.ScheduleLocalNotification
/// turns it into a NotificationData.
/// </summary>
public class NotifOptions
{
    public string title;
    public string message;
    public NotificationCategory category;
    public int id;
    public DateTime localDate = DateTime.Now;
    /// <summary>
    /// Post at once instead of at localDate.
    /// </summary>
    public bool doNow;
    public bool debugNotif;
    public NotificationRepeat repeatType = NotificationRepeat.None;
    /// <summary>
    /// Extra values copied into the notification's data.
    /// </summary>
    public Dictionary<string, string> data;

    /// <summary>
    /// A negative id takes the next free notification id.
    /// </summary>
    public NotifOptions(string title, string message, NotificationCategory category, int id = -1)
    {
        this.title = title;
        this.message = message;
        this.category = category;
        this.id = id < 0 ? NotificationController.GetAvailableNotifID() : id;
    }
}
