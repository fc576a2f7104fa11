/*
 * Drives a Unity test scene for a push notification manager. On Start it subscribes to the
 * manager's registration, receive and click events, initializes it, and on success enables
 * notifications and clears the badge. Each event is written to an on-screen log that keeps only
 * the newest twelve lines. When a registration id arrives, a coroutine posts it with the player id
 * and a platform label to a backend URL. OnDestroy removes the handlers again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UTNotificationsTestDrarelin : MonoBehaviour
{
    /// <summary>
    /// Copied into DataBaseWeblink.defaultDomain in Awake, which runs before Start, so the domain
    /// is set before any registration id can reach SendPushIDToBO's URL lookup.
    /// </summary>
    public string defaultBOroot = "http://backoffice.example/";

    public string selfUSID = "YOUR_PLAYER_USID";

    public TextMeshProUGUI debugText;

    [HideInInspector]
    public UTNotifications.Manager notificationsManager;

    /// <summary>
    /// Set only after a successful Initialize; nothing in this class reads it.
    /// </summary>
    private bool initialized;

    List<string> debugLines = new List<string>();


    public void Log (string str, string pre = "[UTNotifications]")
    {
        debugLines.Add(pre + " " + str);

        int linesToKeep = 12;

        if (debugLines.Count > linesToKeep)
        {
            // The excess count is computed once before removal, so the loop drops exactly that
            // many oldest entries; with 13 entries it runs 13 - 12 = 1 time.
            for (int i = debugLines.Count - linesToKeep, j = 0; j < i; j++)
            {
                debugLines.RemoveAt(0);
            }
        }

        // The whole text is rebuilt from the trimmed list on every call, with each entry ending in
        // a newline.
        string outputString = string.Empty;

        foreach (string s in debugLines)
        {
            outputString = outputString + s + "\n";
        }

        // debugText must be assigned in the scene, since every Log call writes to it.
        debugText.text = outputString;
    }
    
    void LogClear()
    {
        debugLines.Clear();
        debugText.text = string.Empty;
    }

    void Awake()
    {
        LogClear();

        DataBaseWeblink.defaultDomain = defaultBOroot;
    }

    void Start()
    {
        Log("current usid : " + selfUSID);

        notificationsManager = UTNotifications.Manager.Instance;
        
        notificationsManager.OnSendRegistrationId += NotificationsManager_OnSendRegistrationId;
        notificationsManager.OnNotificationsReceived += NotificationsManager_OnNotificationsReceived;
        notificationsManager.OnNotificationClicked += NotificationsManager_OnNotificationClicked;

        bool result = notificationsManager.Initialize(true, 0, false);
        
        Log("UTNotifications Initialize: " + result);

        if (result)
        {
            notificationsManager.SetNotificationsEnabled(true);
            notificationsManager.SetPushNotificationsEnabled(true);
            notificationsManager.SetBadge(0);
            initialized = true;
        }
    }

    void OnDestroy()
    {
        // Skips unsubscribing when Start never assigned the manager.
        if (notificationsManager == null) return;
        notificationsManager.OnSendRegistrationId -= NotificationsManager_OnSendRegistrationId;
        notificationsManager.OnNotificationsReceived -= NotificationsManager_OnNotificationsReceived;
        notificationsManager.OnNotificationClicked -= NotificationsManager_OnNotificationClicked;
    }

    void OnApplicationPause (bool pause)
    {
        Log("App pause : " + pause);
    }

    private void NotificationsManager_OnNotificationClicked(UTNotifications.ReceivedNotification notification)
    {
        Log("notification clicked : " + notification.id + " " + notification.title);
    }
    
    private void NotificationsManager_OnNotificationsReceived(IList<UTNotifications.ReceivedNotification> receivedNotifications)
    {
        foreach (UTNotifications.ReceivedNotification receivedNotification in receivedNotifications)
        {
            Log("notification received : " + receivedNotification.id + " " + receivedNotification.title);
        }
    }

    private void NotificationsManager_OnSendRegistrationId(string providerName, string registrationId)
    {
        Log("received push id : " + registrationId);
        // Each registration id starts its own upload coroutine, so a repeated id sends a repeated
        // request.
        StartCoroutine(SendPushIDToBO(registrationId));
    }

    IEnumerator SendPushIDToBO(string pushID)
    {
        string pushAPIUrl = DataBaseWeblink.returnValue(WWWAPIUser.registerPushToken,true);
        
        WWWForm form = new WWWForm();
                
        form.AddField("playerUsid", selfUSID);
        form.AddField("pushToken", pushID);

        // Platforms not listed in the switch keep this default label.
        string platform = "Unkown";
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.Android:
                platform = "Android";
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
                platform = "iOS";
                break;
        }

        form.AddField("platform", platform);

        WWW www = new WWW(pushAPIUrl, form);

        // Suspends the coroutine until the request completes; a null or empty error is then
        // treated as success.
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Log("push id sent to BO");
        }
        else
        {
            Log("failed sending push id to BO : " + www.error);
        }
        // Releases the request whether it succeeded or failed.
        www.Dispose();

        yield break;
    }

}
