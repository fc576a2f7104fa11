/*
 * Bridges the UTNotifications plugin and the game. It schedules, posts and cancels local
 * notifications, and turns plugin callbacks into NotificationData and PushNotificationData events.
 * Each local notification carries its NotificationData as JSON under the user-data key
 * "notificationDataObject", which is how callbacks tell local notifications from pushes. A
 * register of pending notifications is saved to PlayerPrefs whenever it turns dirty. From Awake
 * until StopCapturingStartNotifications, arriving and clicked notifications are collected into
 * launch lists and then pruned so a clicked entry replaces its received duplicate. Initialize
 * loads the saved register and applies the stored on/off setting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UTNotifications;
using Drarelin;

/// <summary>
/// One instance lives on a root GameObject that survives scene loads, and a newer Awake replaces
/// the older component.
/// </summary>
public class NotificationController : MonoBehaviour
{

    public delegate void NotifControllerDelegate(NotificationData data);
    public delegate void NotifControllerInitialize();

    /// <summary>
    /// OnNotificationHistoryRead fires for each stored notification in Initialize. The other two
    /// fire from plugin callbacks and are also used internally to fill the launch lists.
    /// </summary>
    public event NotifControllerDelegate OnNotificationHistoryRead;
    public event NotifControllerDelegate OnNotificationReceived;
    public event NotifControllerDelegate OnNotificationClicked;
    public delegate void OnPushEvent();
    public delegate void OnPushNotificationEvent(PushNotificationData data);

    /// <summary>
    /// Ids keep rising across launches, because the counter is saved on every call and reloaded in
    /// Awake. After a fresh install the first id is 1.
    /// </summary>
    public static int GetAvailableNotifID()
    {
        lastUsedID += 1;
        PlayerPrefs.SetInt(NOTIF_LAST_ID_KEY, lastUsedID);
        return lastUsedID;
    }

    private static string NOTIF_LAST_ID_KEY = "LocalNotifController.lastUsedID";
    private static string NOTIF_ENABLED_KEY = "LocalNotifController.notifEnabled";
    /// <summary>
    /// PlayerPrefs key that holds the JSON of the register.
    /// </summary>
    private static string NOTIF_REGISTER_KEY = "playerPrefsKey";
    public static string goName = "NotificationController";

    private static int lastUsedID = 0;
    private static NotificationController _instance;

    /// <summary>
    /// Milliseconds after scheduledUTCDate within which a received local notification counts as
    /// shown in-app.
    /// </summary>
    private double NotifInAppMSThreshold = 500;
    /// <summary>
    /// Updated by OnApplicationFocus. A received local notification raises OnNotificationReceived
    /// only while this is true.
    /// </summary>
    private bool AppIsInFocus = true;

    private List<NotificationData> ndgc = new List<NotificationData>();

    [HideInInspector]
    public LocalNotificationRegister register;

    private UTNotifications.Manager utNotifications;

    [HideInInspector]
    public bool AppOpenedViaNotification = false;
    [HideInInspector]
    public string receivedPushProviderName;
    [HideInInspector]
    public string receivedPushToken;
    /// <summary>
    /// These are public delegate fields rather than events, so any code can assign them. Awake adds
    /// the capture handlers with +=, and a later plain = assignment would drop those handlers.
    /// </summary>
    public OnPushEvent OnPushIdReceived;
    public OnPushNotificationEvent OnPushReceived;
    public OnPushNotificationEvent OnPushClicked;
    [HideInInspector]
    private bool captureStartNotifications = false;
    /// <summary>
    /// Filled only while capture is on. StopCapturingStartNotifications prunes duplicates, and the
    /// lists then keep their contents until the next StartCapturingStartNotifications.
    /// </summary>
    public List<NotificationData> localNotificationsAtLaunch = new List<NotificationData>();
    public List<PushNotificationData> pushNotificationsAtLaunch = new List<PushNotificationData>();
    // Here we listen for notification Plugin events and relay notifications to SDK
    private void OnSendRegistrationID(string providerName, string registrationId)
    {
        // Stores the provider and token before notifying, so OnPushIdReceived listeners can read
        // them from these fields.
        receivedPushProviderName = providerName;
        receivedPushToken = registrationId;
        Debug.Log("[NotificationsController] received push id :" + receivedPushToken);
        if (OnPushIdReceived != null)
        {
            OnPushIdReceived();
        }
    }
    public static NotificationController instance
    {
        get
        {
            // With no instance, finds or creates the GameObject by name. AddComponent runs Awake
            // at once, which sets _instance before it is returned. An object found by name is not
            // given a component here.
            if (_instance == null)
            {
                GameObject go = GameObject.Find(goName);
                if (go == null)
                {
                    go = new GameObject(goName);
                    Debug.LogWarning("[NotificationController] apparently didn't exist yes, creating a GO.");
                    go.AddComponent<NotificationController>();
                }

            }


            return _instance;
        }
    }

    /// <summary>
    /// Cached on/off state. Initialize reads it from PlayerPrefs and defaults to enabled.
    /// </summary>
    protected bool notificationEnabled = true;

    private void OnDestroy()
    {
        if (utNotifications != null)
        {
            utNotifications.OnSendRegistrationId -= OnSendRegistrationID;

            utNotifications.OnNotificationClicked -= UtNotifications_OnNotificationClicked;
            utNotifications.OnNotificationsReceived -= UtNotifications_OnNotificationsReceived;
        }
    }
    private void Awake()
    {
        // A second controller destroys the earlier component, not its GameObject, and takes over
        // as _instance.
        if (_instance != null)
        {
            DestroyImmediate(_instance);
        }
        _instance = this;

        // DontDestroyOnLoad works only on root objects, so the object is unparented first.
        gameObject.transform.SetParent(null);
        DontDestroyOnLoad(gameObject);
        gameObject.name = goName;

        // This register stays empty until Initialize. Schedules made before then go into it, and
        // Load replaces it if saved data exists.
        register = new LocalNotificationRegister();

        lastUsedID = PlayerPrefs.GetInt(NOTIF_LAST_ID_KEY, 0);

        utNotifications = Manager.Instance;

        //  Registering for Plugin event
        Manager.Instance.OnSendRegistrationId += OnSendRegistrationID;
        // The controller listens to its own events so that callbacks during capture land in the
        // launch lists.
        OnNotificationClicked += NotifClicked;
        OnNotificationReceived += NotifReceived;
        OnPushClicked += PushClicked;
        OnPushReceived += PushReceived;

        Manager.Instance.OnNotificationClicked += UtNotifications_OnNotificationClicked;
        Manager.Instance.OnNotificationsReceived += UtNotifications_OnNotificationsReceived;

        // Capture is turned on before the plugin is initialized inside
        // StartCapturingStartNotifications, so callbacks raised during initialization are
        // collected.
        StartCapturingStartNotifications();
    }

    public void InitializeUtNotificationPlugin()
    {
        bool initialized = Manager.Instance.Initialize(true, 0, false);
        Debug.Log("[NotificationController] UT init : " + initialized);
    }

    public void StartCapturingStartNotifications()
    {
        // Clears both launch lists and turns capture on before initializing the plugin, so
        // anything delivered during initialization is collected.
        pushNotificationsAtLaunch.Clear();
        localNotificationsAtLaunch.Clear();
        captureStartNotifications = true;
        InitializeUtNotificationPlugin();

    }
    public void StopCapturingStartNotifications()
    {
        Log("capture stop l:" + localNotificationsAtLaunch.Count + " p:" + pushNotificationsAtLaunch.Count);
        captureStartNotifications = false;
        // Capture is turned off first, then duplicates are pruned, so the lists stop growing
        // before they are cleaned.
        PrioritizeClickedAtStart();

    }

    /// <summary>
    /// Received and clicked entries share one list, and their source field tells them apart for
    /// PrioritizeClickedAtStart.
    /// </summary>
    void NotifReceived(NotificationData nd)
    {
        if (captureStartNotifications)
        {
            localNotificationsAtLaunch.Add(nd);
            Log("notif received launch " + nd.title);
        }
    }
    void NotifClicked(NotificationData nd)
    {
        if (captureStartNotifications)
        {
            localNotificationsAtLaunch.Add(nd);
            Log("notif clicked launch " + nd.title);
        }
    }
    void PushReceived(PushNotificationData pd)
    {
        if (captureStartNotifications)
        {
            pushNotificationsAtLaunch.Add(pd);
            Log("push received at launch " + pd.title);
        }
    }
    void PushClicked(PushNotificationData pd)
    {
        if (captureStartNotifications)
        {
            pushNotificationsAtLaunch.Add(pd);
            Log("pushclicked at launch " + pd.title);
        }
    }
    void Log(string str)
    {
        // Without a GameController every message is logged. With one, only DEBUG release builds
        // log.
        if (GameController.instance == null)
        {
            Debug.Log("[Notif] " + str);
        }
        else
        {
            if (GameController.instance.gameSettings.releaseType == ReleaseType.DEBUG)
            {
                Debug.Log("[NotificationController] " + str);
            }
        }
    }

    ///<summary>
    ///Notably loads notification history and fill the 'register'.\n
    ///Call this *AFTER* GameController.Initialize()
    /// </summary>
    public void Initialize()
    {
        // Load runs first, so the history events see the saved register rather than the empty one
        // from Awake.
        Load();
        foreach (NotificationData ndata in register.notifications)
        {
            if (OnNotificationHistoryRead != null)
            {
                OnNotificationHistoryRead(ndata);//fire notifs to the GameController
            }
        }

        // A missing key counts as enabled, and the value is pushed to the plugin again on every
        // Initialize.
        notificationEnabled = PlayerPrefs.GetInt(NOTIF_ENABLED_KEY, 1) == 1;
        SetNotificationsEnabled(notificationEnabled);
    }

    /// <summary>
    /// For each clicked entry, the first non-clicked entry with the same id is dropped. Local [R5,
    /// C5, R7] becomes [C5, R7]. With [R5, R5, C5] only one R5 goes, leaving [R5, C5]. Removal
    /// waits until after the loops because the lists are being enumerated.
    /// </summary>
    void PrioritizeClickedAtStart()
    {
        //en doublon, on vire ceux qui ne sont pas les clicked
        List<NotificationData> ndToRemove = new List<NotificationData>();
        int c = 0;
        int d = 0;
        foreach (NotificationData ndata in localNotificationsAtLaunch)
        {
            if (ndata.source == NotificationSource.CLICKED)
            {
                foreach (NotificationData ndata2 in localNotificationsAtLaunch)
                {
                    if (ndata.id == ndata2.id && ndata2.source != NotificationSource.CLICKED)
                    {
                        ndToRemove.Add(ndata2);
                        c++;
                        break;
                    }
                }
            }
        }
        foreach (NotificationData ndata in ndToRemove)
        {
            localNotificationsAtLaunch.Remove(ndata);
        }


        // Push entries get the same pruning, counted in d.
        List<PushNotificationData> pdToRemove = new List<PushNotificationData>();
        foreach (PushNotificationData ndata in pushNotificationsAtLaunch)
        {
            if (ndata.source == NotificationSource.CLICKED)
            {
                foreach (PushNotificationData ndata2 in pushNotificationsAtLaunch)
                {
                    if (ndata.id == ndata2.id && ndata2.source != NotificationSource.CLICKED)
                    {
                        pdToRemove.Add(ndata2);
                        d++;
                        break;
                    }
                }
            }
        }
        foreach (PushNotificationData ndata in pdToRemove)
        {
            pushNotificationsAtLaunch.Remove(ndata);
        }
        Log("removed clicked " + c + " local and " + d + " push duplicates.");
    }


    void UtNotifications_OnNotificationsReceived(IList<ReceivedNotification> receivedNotifications)
    {
        foreach (ReceivedNotification notif in receivedNotifications)
        {
            IDictionary<string, string> userData = notif.userData;

            // The key exists only on notifications scheduled through ScheduleLocalNotification.
            // Anything else is checked as a possible push.
            if (userData.ContainsKey("notificationDataObject"))//quand il est receive mais pas encore cliqué
            {
                NotificationData nd = JsonConvert.DeserializeObject<NotificationData>(userData["notificationDataObject"]);
                nd.source = NotificationSource.RECEIVED;

                // For example, a notification scheduled at 10:00:00.000 UTC and handled at
                // 10:00:00.300 gives 300 ms, within the 500 ms threshold, so the event fires.
                // Handled at 10:00:02 it gives 2000 ms and no event. One handled before its
                // scheduled time has a negative difference and also passes.
                TimeSpan diff = DateTime.UtcNow - nd.scheduledUTCDate;
                if (AppIsInFocus && diff.TotalMilliseconds <= NotifInAppMSThreshold)
                {
                    //notif in app
                    
                    if (OnNotificationReceived != null)
                    {
                        OnNotificationReceived(nd);
                    }
                }
                // Removed from the register whether or not the event fired.
                UnregisterNotification(nd);
            }
            else
            {
                //push notif
                if (PushNotificationData.isPushNotification(notif.userData))
                {
                    PushNotificationData pd = PushNotificationData.DeserializeFromData(notif);

                    pd.source = NotificationSource.RECEIVED;//quand il est receive mais pas encore cliqué

                    // Only this item is skipped; later items in the same batch are still processed.
                    if (pd.action == PushNotificationAction.UNKNOWN)
                    {
                        continue;
                    }
                    Log("PUSH RECEIVED : " + pd);
                    if (OnPushReceived != null)
                    {
                        OnPushReceived(pd);
                    }
                }
                else
                {
                    //this is when we didn't eat our own dogfood and release the correct UTNotif plugin version.
                    Log("notification received but not marked as push");
                }

            }

        }
    }
    void UtNotifications_OnNotificationClicked(ReceivedNotification notification)
    {
        IDictionary<string, string> userData = notification.userData;
        Log("NOTIFICATION CLICKED : " + notification.title);
        // Clicked local notifications always raise the event, with no focus or time check, and
        // then leave the register.
        if (userData.ContainsKey("notificationDataObject"))
        {
            NotificationData nd = JsonConvert.DeserializeObject<NotificationData>(userData["notificationDataObject"]);

            nd.source = NotificationSource.CLICKED;

            if (OnNotificationClicked != null)
            {
                OnNotificationClicked(nd);
            }

            UnregisterNotification(nd);
        }
        else
        {
            //push notif
            if (PushNotificationData.isPushNotification(userData))
            {
                PushNotificationData pd = PushNotificationData.DeserializeFromData(notification);
                pd.source = NotificationSource.CLICKED;

                // A clicked push with an unknown action raises nothing.
                if (pd.action == PushNotificationAction.UNKNOWN)
                {
                    Log("Unknown action " + pd.action + " for " + pd);
                    return;
                }

                Log("PUSH CLICKED : " + pd);
                if (OnPushClicked != null)
                {
                    OnPushClicked(pd);
                }
            }

        }
    }


    public bool AreNotificationsEnabled
    {
        get { return notificationEnabled; }
    }

    /// <summary>
    /// One switch covers both local and push notifications. The choice is persisted so that
    /// Initialize restores it.
    /// </summary>
    public void SetNotificationsEnabled(bool value)
    {
        notificationEnabled = value;
        utNotifications.SetNotificationsEnabled(notificationEnabled);
        utNotifications.SetPushNotificationsEnabled(notificationEnabled);
        PlayerPrefs.SetInt(NOTIF_ENABLED_KEY, notificationEnabled ? 1 : 0);
    }

    ///<summary>
    ///Cancels all notifications sharing the same category.
    /// <b>May be permanent.</b>
    /// </summary>
    public void ClearCategory(NotificationCategory category)
    {

        foreach (NotificationData data in register.notifications.ToArray())
        {//ToArray() to prevent CancelNotification from destroying the loop
            if (data.category == category)
            {
                CancelNotification(data);
            }
        }
    }

    ///<summary>
    ///Cancels all notifications known to the controller.\n<b>This is permanent.</b>
    /// </summary>
    public void ClearAll()
    {
        // The plugin-wide cancel runs first, then each registered entry is cancelled individually,
        // which also removes it from the register.
        if (utNotifications != null)
        {
            utNotifications.CancelAllNotifications();

            foreach (NotificationData data in register.notifications.ToArray())
            {//ToArray() to prevent CancelNotification from destroying the loop
                CancelNotification(data);
            }

        }
        else
        {
            Debug.LogWarning("Couldn't clear all local notifs");
        }

        // The register is cleared even when the plugin is missing, and it is saved at once instead
        // of waiting for Update.
        register.Clear();//clear memory
        Debug.Log("[LocalNotificationRegister] cleared all local notifications.");
        Save();
    }
    public void CancelNotification(int id)
    {
        // Looked up only for the log line. An unknown id gives null here, and the plugin and
        // register calls still run.
        NotificationData nd = register.GetById(id);

        if (utNotifications != null)
        {
            utNotifications.CancelNotification(id);
        }
        else
        {
            Debug.LogWarning("Couldn't cancel notif " + id);
        }

        Debug.Log("[NotificationsController] cancelling " + nd);
        register.Remove(id);
    }
    public void CancelNotification(NotificationData nd)
    {
        if (utNotifications != null)
        {
            utNotifications.CancelNotification(nd.id);
        }
        else
        {
            Debug.LogWarning("Couldn't cancel notif " + nd);
        }

        register.Remove(nd.id);
    }
    ///<summary>
    ///Posts a notification right away, with provided parameters.
    ///
    ///<b>Additional Notes :</b>
    ///Localized texts (title and message) must be in the format : "1234" with quotes.\n
    ///Where 1234 is the localization key.\n
    /// </summary>
    public void PostLocalNotification(string title, string message)
    {
        // Goes through the scheduling overload with doNow set, which skips its past-date check.
        ScheduleLocalNotification(DateTime.Now, title, message, true);
    }
    ///<summary>
    ///Schedules a notification to be posted at the specified date, with provided parameters.
    ///
    ///This method can return a *null* value, in the case where the notification was *not* scheduled.\n
    ///Make sure to test for *null*-ity before trying to use it.
    ///
    ///<b>Additional Notes :</b>
    ///Localized texts (title and message) must be in the format : "1234" with quotes.\n
    ///Where 1234 is the localization key.\n
    /// </summary>
    public NotificationData ScheduleLocalNotification(DateTime localDate, string title, string message, bool doNow = false)
    {
        // A null result means the date was already past and doNow was false.
        if (!doNow && localDate < DateTime.Now)
        {
            return null;
        }
        // Uses category Default. Title and message are translated from keys before scheduling.
        NotifOptions options = new NotifOptions(string.Empty, string.Empty, NotificationCategory.Default, -1);

        options.title = title.Translate(TranslationFailDefault.WARNING);
        options.message = message.Translate(TranslationFailDefault.WARNING);
        options.localDate = localDate;
        options.doNow = doNow;

        return ScheduleLocalNotification(options);
    }

    ///<summary>
    ///Schedules a notification to be posted at the specified date, with provided parameters.
    ///
    ///<b>Additional Notes :</b>
    ///Localized texts (title and message) must be in the format : "1234" with quotes.\n
    ///Where 1234 is the localization key.\n
    /// </summary>
    public NotificationData ScheduleLocalNotification(NotifOptions options, bool verbose = true)
    {
        NotificationData nd = new NotificationData(options.localDate, options.title, options.message, options.id);
        nd.MergeOverwriteData(options.data);
        nd.category = options.category;
        nd.debug = options.debugNotif;
        nd.repeatType = options.repeatType;//propagate

        Dictionary<string, string> userData = new Dictionary<string, string>();
        // The whole NotificationData travels inside the plugin's user data as JSON. The received
        // and clicked handlers deserialize it from this key, so any field added to
        // NotificationData has to survive a Newtonsoft round trip.
        userData.Add("notificationDataObject", JsonConvert.SerializeObject(nd));

        if (options.doNow)
        {
            // Posting now ignores localDate and any repeat type.
            utNotifications.PostLocalNotification(options.title, options.message, options.id, userData);
        }
        else
        {
            if (options.repeatType == NotificationRepeat.None)
            {
                utNotifications.ScheduleNotification(options.localDate, options.title, options.message, options.id, userData);
            }
            else
            {
                // Repeat types other than Minute, Day and Week leave 0 seconds. Day is 24 × 3600 =
                // 86400, and Week is 7 × 86400 = 604800.
                int repeatSeconds = 0;
                switch (options.repeatType)
                {
                    case NotificationRepeat.Minute:
                        repeatSeconds = 60;
                        break;
                    case NotificationRepeat.Day:
                        repeatSeconds = 86400;
                        break;
                    case NotificationRepeat.Week:
                        repeatSeconds = 604800;
                        break;
                }
                utNotifications.ScheduleNotificationRepeating(options.localDate, repeatSeconds, options.title, options.message, options.id, userData);
            }

        }

        // Every path registers the notification, including immediate posts. Entries leave the
        // register again when the plugin reports them received or clicked.
        RegisterNotification(nd);
        return nd;
    }

    private void RegisterNotification(NotificationData nd)
    {
        register.Add(nd);
    }


    private void UnregisterNotification(NotificationData nd)
    {
        register.Remove(nd.id);
    }


    void Load()
    {
        string data = PlayerPrefs.GetString(NOTIF_REGISTER_KEY, string.Empty);
        if (!string.IsNullOrEmpty(data))
        {
            // Replaces the register built in Awake only when saved JSON exists. Dirty is reset so
            // that loading does not trigger an immediate save.
            register = JsonConvert.DeserializeObject<LocalNotificationRegister>(data);
            register.isDirty = false;
        }
    }

    void Update()
    {
        // The dirty flag is polled each frame, so any number of register changes in one frame cost
        // a single write.
        if (register.isDirty)
        {
            Save();
        }
    }
    void OnApplicationFocus(bool focus)
    {
        AppIsInFocus = focus;
    }
    void Save()
    {
        PlayerPrefs.SetString(NOTIF_REGISTER_KEY, JsonConvert.SerializeObject(register));
        // PlayerPrefs.Save writes to disk now instead of waiting for Unity's own save on quit.
        PlayerPrefs.Save();
        register.isDirty = false;
    }

    void OnApplicationQuit()
    {
        // Final save in case the register changed after the last frame's dirty check.
        Save();
    }

}
