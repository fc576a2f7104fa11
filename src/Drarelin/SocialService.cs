using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace Drarelin
{
    public class SocialService : Service
    {
        public SocialService(ServiceManager serviceManager) : base(serviceManager)
        {

        }

        public override void Initialize()
        {
            // GetService by name matches this field, so it must equal the key this class is
            // registered under.
            name = ServiceNames.SocialService;
            base.Initialize();

        }

        /// <summary>
        /// Posts the player's usid and the fields to a friend route; the callback gets the
        /// finished request, ERROR when it failed on the way.
        /// </summary>
        void Post(WWWAPIFriends route, Action<WWWResponseType, WWW> onDone, params string[] fields)
        {
            WWWForm form = new WWWForm();
            form.AddField("usid", game.playerProfileService.profileData.usid ?? string.Empty);
            for (int i = 0; i + 1 < fields.Length; i += 2)
                form.AddField(fields[i], fields[i + 1] ?? string.Empty);
            StartCoroutine(Request(new WWW(DataBaseWeblink.returnValue(route), form), onDone));
        }

        IEnumerator Request(WWW www, Action<WWWResponseType, WWW> onDone)
        {
            yield return www;
            if (onDone != null)
                onDone(string.IsNullOrEmpty(www.error) ? WWWResponseType.SUCCESS : WWWResponseType.ERROR, www);
        }

        public void GetFriends(Action<WWWResponseType, WWW> onDone)
        {
            Post(WWWAPIFriends.getFriends, onDone);
        }

        public void SendFriendSupportMessage(string friendUsid, int helpCallId, string message)
        {
            Post(WWWAPIFriends.sendMessage, null, "friend_usid", friendUsid, "help_call_id", helpCallId.ToString(), "message", message);
        }

        /// <summary>
        /// Hands on the pushes received while the game was starting, as if they arrived now.
        /// </summary>
        public void DoPushNotificationsAtStart()
        {
            NotificationController notifications = NotificationController.instance;
            foreach (PushNotificationData push in notifications.pushNotificationsAtLaunch)
            {
                if (notifications.OnPushReceived != null)
                    notifications.OnPushReceived(push);
            }
            notifications.pushNotificationsAtLaunch.Clear();
        }
    }

}
