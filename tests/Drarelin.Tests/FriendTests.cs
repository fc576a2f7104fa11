/*
 * Tests the friends feature both through the game's UI and directly against the back office's
 * friend routes. A static HttpClient posts form fields as another player's game would. SignUp
 * creates extra accounts through the account route, because one Game runs a single player. UI
 * tests click through the menu's friends screen, enter codes, and wait with Shows for expected
 * lines in the screen dump. The help-call test runs two games in turn and reopens each so it
 * fetches what the other sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Drarelin.Tests
{
    public class FriendTests
    {
        /// <summary>
        /// One client is shared by every test here, since each call only posts forms to the same
        /// server.
        /// </summary>
        static readonly HttpClient http = new HttpClient();

        /// <summary>Posts to a route of the run's back office, as another player's game would.</summary>
        static JObject Post(string route, params string[] fields)
        {
            var form = new Dictionary<string, string>();
            // Fields come as name, value pairs. The i + 1 < Length bound drops a trailing name
            // with no value, and a repeated name keeps its last value.
            for (int i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
            // Both .Result calls block until the reply is complete. The body must be JSON, or
            // Parse throws.
            return JObject.Parse(http.PostAsync(Player.Server.Url + route, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>A second player, signed up through the back office's route (the game runs one player at a time).</summary>
        static JObject SignUp(string name)
        {
            // The account route returns its result as a JSON string inside answer, so it is parsed
            // a second time. The tests read usid and friendly_code from it.
            return JObject.Parse((string)Post("player/create_account", "username", name, "pseudo", name, "mail", name + "@example.com", "pass", "pw")["answer"]);
        }

        static string Me { get { return GameController.instance.playerProfileService.profileData.usid; } }

        static bool Shows(Game game, string line)
        {
            // Waits up to 10 game seconds for the line anywhere in the screen dump, long enough
            // for a back office round trip.
            return game.RunUntil(() => game.Screen.Contains(line), 10f);
        }

        static void Click(string name)
        {
            // Asserts that the click found a target, then runs one frame so the UI reacts before
            // the next step.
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
                // An unknown code is answered with an error shown on the code field.
                Assert.True(Shows(game, "text code.Error: INCORRECT ACCOUNT"));

                Program.Set("code", (string)bob["friendly_code"]);
                Click("AddFriend");
                Assert.True(Shows(game, "button cancelInvitation Bob"));
                // The other account confirms through the route, as its own game would, turning the
                // pending invitation into a friendship.
                Assert.True((bool)Post("friend/confirmFriend", "usid", (string)bob["usid"], "friend_usid", Me)["success"]);

                // The screen is closed and reopened so the list is fetched again; it now shows a
                // remove button.
                Click("btn_close");
                Click("btn_menu");
                Click("btn_friends");
                Assert.True(Shows(game, "button removeFriend Bob"));
                // The list title ends with the friend count in brackets.
                Assert.EndsWith("(1)", UnityEngine.Object.FindObjectOfType<UIFriendsTitleFriends>().friendsTitle.text);
                Click("btn_close");
                Click("btn_menu");
                Click("btn_profil");
                Assert.True(Shows(game, "text friendsCount: 1"));
            }
        }

        /// <summary>The player opens the game again and plays from the title screen.</summary>
        static void Play(Game game)
        {
            // Restart stands for reopening the app on this device. Waiting for UIHome keeps the
            // click from reaching a screen that is still loading.
            game.Restart();
            Player.Until(game, () => GameController.instance.uiManager.getCurrentUIHandler() is UIHome, "the title screen");
            Click("btn_play");
        }

        [Fact]
        public void AHelpCallReachesTheFriendsGameWhoseAnswerReachesTheCaller()
        {
            using (Game a = Player.OnIsland())
            {
                string usidA = Me, pseudoA = GameController.instance.playerProfileService.profileData.pseudo;
                Click("btn_menu");
                Click("btn_friends");
                // The friendly code is the last word of the friendlyCode line in the dump.
                string code = a.Screen.Split('\n').First(l => l.StartsWith("text friendlyCode")).Split(' ').Last();
                // A second Game opens inside the first. From here on, Me and the profile belong to
                // player B, which is why A's usid and pseudo were read beforehand.
                using (Game b = Player.OnIsland())
                {
                    Click("btn_menu");
                    Click("btn_friends");
                    Program.Set("code", code);
                    Click("AddFriend");
                    Assert.True(Shows(b, "button cancelInvitation " + pseudoA));
                    // A's confirmation is posted through the route, since A's game is not the one
                    // running.
                    Post("friend/confirmFriend", "usid", usidA, "friend_usid", Me);
                    string pseudoB = GameController.instance.playerProfileService.profileData.pseudo;
                    // Popups are closed first so the helpcall button can be reached.
                    Player.ClosePopups(b);
                    Click("helpcall");
                    Assert.True(Shows(b, "friends.helpcall.sent".Translate()));

                    Play(a);
                    Assert.True(Shows(a, "button MessageBanner: " + pseudoB));
                    // Reopened, A sees B's help call as a banner and answers through the input
                    // field and the validate button, which is found by its translated label.
                    Click("MessageBanner");
                    Program.Set("InputField", "Hold on!");
                    Click("risk.edit.btnvalider".Translate());
                    // One game second lets the answer reach the back office before B is reopened.
                    a.RunUntil(() => false, 1f);

                    Play(b);
                    Assert.True(Shows(b, "button MessageBanner: " + pseudoA));
                }
                // The push token test scene registers the token of the player saved on this device.
                Program.Start(a.data, Player.Server.Url, "UTNotificationsTest");
                // Both lines must show, and the usid must be A's, the player last saved on this
                // device.
                Assert.True(Shows(a, "current usid : " + usidA) && Shows(a, "push id sent to BO"));
            }
        }

        [Fact]
        public void TheBackOfficeKeepsInvitationsAndFriendshipsBetweenTwoAccounts()
        {
            JObject dan = SignUp("Dan"), eve = SignUp("Eve");
            string d = (string)dan["usid"], e = (string)eve["usid"];
            // Reads the numeric errorCode from a refused reply.
            Func<JObject, int> error = reply => (int)reply["data"]["errorCode"];

            Assert.Equal(3, error(Post("friend/add", "usid", d, "friendly_code", (string)dan["friendly_code"]))); // SELF
            // A first invitation by code stays pending until the other side answers.
            Assert.Equal("invited", (string)Post("friend/add", "usid", d, "friendly_code", (string)eve["friendly_code"])["data"]["status"]);
            Assert.Equal(5, error(Post("friend/add", "usid", d, "friend_usid", e))); // ALREADY_INVITED
            // Eve inviting Dan back is her acceptance.
            Assert.Equal("confirmed", (string)Post("friend/add", "usid", e, "friend_usid", d)["data"]["status"]);
            // The first account's confirmed list now holds the second account's pseudo.
            Assert.Equal("Eve", (string)Post("friend/getFriends", "usid", d)["data"]["confirmed"][0]["pseudo"]);

            Assert.Equal(9, error(Post("friend/sendMessage", "usid", d, "friend_usid", e, "message", " "))); // EMPTY_MESSAGE
            Assert.Equal(8, error(Post("friend/sendMessage", "usid", d, "friend_usid", e, "help_call_id", "999", "message", "hi"))); // INCORRECT_HELP_CALL
            // Either side can remove the friendship, after which the next message is refused.
            Assert.True((bool)Post("friend/remove", "usid", e, "friend_usid", d)["success"]);
            Assert.Equal(7, error(Post("friend/sendMessage", "usid", d, "friend_usid", e, "message", "hi"))); // NOT_FRIENDS
        }

        [Fact]
        public void TheBackOfficeTestScenesPostToTheServerOfTheSettings()
        {
            var log = new List<string>();
            // The handler is removed in finally so it does not keep collecting into this list
            // after the test.
            Application.LogCallback add = (text, trace, type) => { lock (log) log.Add(text); };
            Application.logMessageReceived += add;
            try
            {
                // The bdLinkTest scene posts to the server given to the Game. sendUser must
                // succeed and login must be refused for an incorrect password.
                using (var game = new Game(Player.Server.Url, "bdLinkTest"))
                {
                    Click("sendUser");
                    Assert.True(game.RunUntil(() => log.Contains("success : True"), 10f));
                    Click("login");
                    Assert.True(game.RunUntil(() => log.Contains("info : INCORRECT PASSWORD"), 10f));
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
                // Runs without a server URL; the scene plays its conversation alone.
                using (var game = new Game(null, "StoryScene"))
                {
                    Assert.True(game.RunUntil(() => log.Exists(l => l.Contains("A: Hello")), 2f));
                    // The first line shows on start, and each tap moves one line on. Two more taps
                    // after the second line finish the conversation.
                    Program.Run("tap 100 100");
                    game.RunUntil(() => false, 0.2f);
                    Assert.Contains(log, l => l.Contains("B: Fine"));
                    Assert.DoesNotContain("[StorySceneHelper] Done playing.", log);
                    Program.Run("tap 100 100");
                    Program.Run("tap 100 100");
                    Assert.True(game.RunUntil(() => log.Contains("[StorySceneHelper] Done playing."), 1f));
                }
                // a story the player already holds keeps its own conversation
                using (var game = new Game(null, "StoryScene"))
                {
                    var story = new StoryElementData { id = 42, messageKey = "event.story42.msg" };
                    // A story added while the scene runs is initialized by the scene. Its parsed
                    // first line must match parsing its own conversation text directly.
                    GameObject.Find("StoryScene").GetComponent<SConversationPlayer>().storyElements.Add(story);
                    Assert.True(game.RunUntil(() => story.isInitialized, 1f));
                    Assert.Equal(SConversationParser.Parse(story.conversation).lines[0].text, story.conversationObject.lines[0].text);
                }
            }
            finally { Application.logMessageReceived -= add; }
        }
    }
}
