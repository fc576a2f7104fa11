using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The local notifications scheduled and not yet delivered; NotificationController saves it as
/// JSON in PlayerPrefs whenever isDirty is set.
/// </summary>
[Serializable]
public class LocalNotificationRegister
{
    public List<NotificationData> notifications = new List<NotificationData>();

    [JsonIgnore]
    public bool isDirty;

    /// <summary>
    /// Replaces an entry with the same id.
    /// </summary>
    public void Add(NotificationData nd)
    {
        notifications.RemoveAll(n => n.id == nd.id);
        notifications.Add(nd);
        isDirty = true;
    }

    public void Remove(int id)
    {
        if (notifications.RemoveAll(n => n.id == id) > 0)
            isDirty = true;
    }

    public NotificationData GetById(int id)
    {
        return notifications.Find(n => n.id == id);
    }

    public void Clear()
    {
        notifications.Clear();
        isDirty = true;
    }
}
