using System;
using System.Collections.Generic;

/// <summary>
/// A scheduled local notification as the register keeps it, and as it comes back in the
/// notification's user data (JSON) when it is received or clicked.
/// </summary>
[Serializable]
public class NotificationData
{
    public int id;
    public string title;
    public string message;
    public NotificationCategory category;
    public NotificationRepeat repeatType;
    public NotificationSource source;
    public bool debug;
    public DateTime scheduledUTCDate;
    public Dictionary<string, string> data = new Dictionary<string, string>();

    public NotificationData()
    {
    }

    public NotificationData(DateTime localDate, string title, string message, int id)
    {
        this.id = id;
        this.title = title;
        this.message = message;
        scheduledUTCDate = localDate.ToUniversalTime();
    }

    /// <summary>
    /// Adds the values, replacing those with the same keys. A null dictionary changes nothing.
    /// </summary>
    public void MergeOverwriteData(Dictionary<string, string> values)
    {
        if (values == null)
            return;
        if (data == null)
            data = new Dictionary<string, string>();
        foreach (var pair in values)
            data[pair.Key] = pair.Value;
    }

    public override string ToString()
    {
        return "[NotificationData " + id + " " + category + " " + title + " at " + scheduledUTCDate + " " + source + "]";
    }
}
