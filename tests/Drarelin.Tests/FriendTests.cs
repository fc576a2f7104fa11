using System;
using System.Collections.Generic;
using System.Net.Http;
using BackOffice;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UTNotifications;
using Xunit;

namespace Drarelin.Tests
{
    public class FriendTests
    {
        static readonly HttpClient http = new HttpClient();

        /// <summary>Posts to a route of the run's back office, as another player's game would.</summary>
        static JObject Post(string route, params string[] fields)
        {
            var form = new Dictionary<string, string>();
            for (int i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
            return JObject.Parse(http.PostAsync(Player.Server.Url + route, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>A second player, signed up through the back office's route (the game runs one player at a time).</summary>
        static JObject SignUp(string name)
        {
            return JObject.Parse((string)Post("player/create_account", "username", name, "pseudo", name, "mail", name + "@example.com", "pass", "pw")["answer"]);
        }

        static string Me { get { return GameController.instance.playerProfileService.profileData.usid; } }

        static bool Shows(Game game, string line)
        {
            return game.RunUntil(() => game.Screen.Contains(line), 10f);
        }

        static void Click(string name)
        {
            Assert.True(Program.Click(name), "nothing to click named " + name);
            Program.Frame();
        }

        [Fact]
        public void PlayersAddEachOtherByCodeAndSeeTheFriendsOnTheMenuScreenAndTheProfile()
        {
            JObject bob = SignUp("Bob");
            using (Game game = Player.OnIsland())
            {
                Click("btn_menu");
                Click("btn_friends");
                Program.Set("code", "NOCODE");
                Click("AddFriend");
                Assert.True(Shows(game, "text code.Error: INCORRECT ACCOUNT"));

                Program.Set("code", (string)bob["friendly_code"]);
                Click("AddFriend");
                Assert.True(Shows(game, "button cancelInvitation Bob"));
                Assert.True((bool)Post("friend/confirmFriend", "usid", (string)bob["usid"], "friend_usid", Me)["success"]);

                Click("btn_close");
                Click("btn_menu");
                Click("btn_friends");
                Assert.True(Shows(game, "button removeFriend Bob"));
                Assert.EndsWith("(1)", UnityEngine.Object.FindObjectOfType<UIFriendsTitleFriends>().friendsTitle.text);
                Click("btn_close");
                Click("btn_menu");
                Click("btn_profil");
                Assert.True(Shows(game, "text friendsCount: 1"));
            }
        }

        [Fact]
        public void AHelpCallPushedWhileTheGameStartsShowsAndItsFormSendsTheAnswer()
        {
            string carla = (string)SignUp("Carla")["usid"];
            using (Game game = Player.OnTitle())
            {
                Post("friend/add", "usid", carla, "friend_usid", Me);
                Post("friend/confirmFriend", "usid", Me, "friend_usid", carla);
                int call = (int)Post("friend/helpCall", "usid", carla)["data"]["helpCallId"];
                foreach (Push p in Player.Server.TakePushes(Me))
                    Manager.Instance.FeedReceived(new ReceivedNotification(p.title, p.text, 1, p.userData));

                Click("btn_play");
                Assert.True(Shows(game, "button MessageBanner: Carla"));
                Click("MessageBanner");
                Assert.IsType<UIHelpFriend>(GameController.instance.uiManager.currentScreenRef.decorator);
                string send = "risk.edit.btnvalider".Translate();
                Program.Set("InputField", "Hold on, Carla!");
                Click(send);
                List<Push> answer = null;
                Assert.True(game.RunUntil(() => (answer = Player.Server.TakePushes(carla)).Count > 0, 10f));
                Assert.Equal("Hold on, Carla!", answer[0].text);
                Assert.Equal(call.ToString(), answer[0].userData["helpCallId"]);
            }
        }

        [Fact]
        public void TheBackOfficeKeepsInvitationsAndFriendshipsBetweenTwoAccounts()
        {
            JObject dan = SignUp("Dan"), eve = SignUp("Eve");
            string d = (string)dan["usid"], e = (string)eve["usid"];
            Func<JObject, int> error = reply => (int)reply["data"]["errorCode"];

            Assert.Equal(3, error(Post("friend/add", "usid", d, "friendly_code", (string)dan["friendly_code"]))); // SELF
            Assert.Equal("invited", (string)Post("friend/add", "usid", d, "friendly_code", (string)eve["friendly_code"])["data"]["status"]);
            Assert.Equal(5, error(Post("friend/add", "usid", d, "friend_usid", e))); // ALREADY_INVITED
            // Eve inviting Dan back is her acceptance.
            Assert.Equal("confirmed", (string)Post("friend/add", "usid", e, "friend_usid", d)["data"]["status"]);
            Assert.Equal("Eve", (string)Post("friend/getFriends", "usid", d)["data"]["confirmed"][0]["pseudo"]);

            Assert.Equal(9, error(Post("friend/sendMessage", "usid", d, "friend_usid", e, "message", " "))); // EMPTY_MESSAGE
            Assert.Equal(8, error(Post("friend/sendMessage", "usid", d, "friend_usid", e, "help_call_id", "999", "message", "hi"))); // INCORRECT_HELP_CALL
            Assert.True((bool)Post("friend/remove", "usid", e, "friend_usid", d)["success"]);
            Assert.Equal(7, error(Post("friend/sendMessage", "usid", d, "friend_usid", e, "message", "hi"))); // NOT_FRIENDS
            Assert.Empty(Player.Server.TakePushes(e));
        }

        [Fact]
        public void TheBackOfficeTestScenesPostToTheServerOfTheSettings()
        {
            var log = new List<string>();
            Application.LogCallback add = (text, trace, type) => { lock (log) log.Add(text); };
            Application.logMessageReceived += add;
            try
            {
                using (var game = new Game(Player.Server.Url, "bdLinkTest"))
                {
                    Click("sendUser");
                    Assert.True(game.RunUntil(() => log.Contains("success : True"), 10f));
                    Click("login");
                    Assert.True(game.RunUntil(() => log.Contains("info : INCORRECT PASSWORD"), 10f));
                }
                string fay = (string)SignUp("Fay")["usid"];
                using (var game = new Game(Player.Server.Url, "UTNotificationsTest"))
                {
                    UnityEngine.Object.FindObjectOfType<UTNotificationsTestDrarelin>().selfUSID = fay;
                    Manager.Instance.FeedRegistrationId("FCM", "token-13");
                    Assert.True(Shows(game, "push id sent to BO"));
                    Assert.Contains("\"push_id\":\"token-13\"", (string)Post("player/get_values", "usid", fay, "push_id", "?")["answer"]);
                }
            }
            finally { Application.logMessageReceived -= add; }
        }

        [Fact]
        public void TheStoryTestScenePlaysItsConversationTapByTap()
        {
            var log = new List<string>();
            Application.LogCallback add = (text, trace, type) => log.Add(text);
            Application.logMessageReceived += add;
            try
            {
                using (var game = new Game(null, "StoryScene"))
                {
                    Assert.True(game.RunUntil(() => log.Exists(l => l.Contains("A: Hello")), 2f));
                    Program.Run("tap 100 100");
                    game.RunUntil(() => false, 0.2f);
                    Assert.Contains(log, l => l.Contains("B: Fine"));
                    Assert.DoesNotContain("[StorySceneHelper] Done playing.", log);
                    Program.Run("tap 100 100");
                    Program.Run("tap 100 100");
                    Assert.True(game.RunUntil(() => log.Contains("[StorySceneHelper] Done playing."), 1f));
                }
            }
            finally { Application.logMessageReceived -= add; }
        }
    }
}
