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

        /// <summary>
        /// Invites the player whose friendly code this is.
        /// </summary>
        public void AddFriend(string friendlyCode, Action<WWWResponseType, WWW> onDone)
        {
            Post(WWWAPIFriends.addFriend, onDone, "friendly_code", friendlyCode);
        }

        /// <summary>
        /// confirmFriend accepts the friend's invitation, cancelInvitation takes back or declines
        /// one, removeFriend ends a friendship.
        /// </summary>
        public void FriendAction(WWWAPIFriends route, string friendUsid, Action<WWWResponseType, WWW> onDone)
        {
            Post(route, onDone, "friend_usid", friendUsid);
        }

        /// <summary>
        /// Asks every friend for help: each gets a HELP_CALL_FROM_FRIEND push.
        /// </summary>
        public void CallForHelp(Action<WWWResponseType, WWW> onDone)
        {
            Post(WWWAPIFriends.helpCall, onDone);
        }

        public void SendFriendSupportMessage(string friendUsid, int helpCallId, string message)
        {
            Post(WWWAPIFriends.sendMessage, null, "friend_usid", friendUsid, "help_call_id", helpCallId.ToString(), "message", message);
        }

        /// <summary>
        /// Registers the device's push token with the player's usid, as UTNotificationsTestDrarelin
        /// does, so that friends' pushes reach this device; again whenever the device gets a token.
        /// </summary>
        void RegisterPushToken()
        {
            string token = NotificationController.instance.receivedPushToken;
            if (string.IsNullOrEmpty(token))
                return;
            WWWForm form = new WWWForm();
            form.AddField("playerUsid", game.playerProfileService.profileData.usid ?? string.Empty);
            form.AddField("pushToken", token);
            form.AddField("platform", Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "Android");
            StartCoroutine(Request(new WWW(DataBaseWeblink.returnValue(WWWAPIUser.registerPushToken, true), form), null));
        }

        /// <summary>
        /// Registers the push token of the player now signed in, then hands on the pushes received
        /// while the game was starting, as if they arrived now; from then on each push received
        /// shows as a message.
        /// </summary>
        public void DoPushNotificationsAtStart()
        {
            NotificationController notifications = NotificationController.instance;
            notifications.OnPushIdReceived -= RegisterPushToken;
            notifications.OnPushIdReceived += RegisterPushToken;
            RegisterPushToken();
            notifications.OnPushReceived -= ShowPush;
            notifications.OnPushReceived += ShowPush;
            foreach (PushNotificationData push in notifications.pushNotificationsAtLaunch)
            {
                if (notifications.OnPushReceived != null)
                    notifications.OnPushReceived(push);
            }
            notifications.pushNotificationsAtLaunch.Clear();
        }

        /// <summary>
        /// A friend's push as a message banner; a help call's banner opens the reply form.
        /// </summary>
        void ShowPush(PushNotificationData push)
        {
            UIMessageData md = new UIMessageData();
            md.type = push.action == PushNotificationAction.FRIEND_MESSAGE ? DrarelinMessageType.SUPPORT : DrarelinMessageType.GAME;
            md.title = push.title;
            md.message = push.message;
            md.associatedPushData = push;
            if (push.action == PushNotificationAction.HELP_CALL_FROM_FRIEND)
                md.onClick = m => game.uiManager.CreateScreen<UIHelpFriend>(m.associatedPushData);
            game.uiManager.messageManager.EnqueueMessage(md);
        }
    }

}
