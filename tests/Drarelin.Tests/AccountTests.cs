/*
 * Runs the game end to end against a local back-office server to check account flows: sign-up,
 * log-in from a fresh game, carried-over progress, refused passwords and game types, cookies,
 * licences, offline starts and the update popup. Each test makes a Game and drives it through
 * Player helpers that set fields and click named buttons. It waits with Player.Until and checks
 * the text dump in game.Screen, the login cookie on disk and the profile. Controller is the static
 * GameController.instance rather than something held by the Game, so games run one after another:
 * each using block ends before the next Game is made.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;
using Xunit;

namespace Drarelin.Tests
{
    public class AccountTests
    {
        static GameController Controller => GameController.instance;

        /// <summary>
        /// Polled inside Player.Until to wait for a screen; it is true only while the UI manager's
        /// current handler is a T.
        /// </summary>
        static bool Shows<T>() where T : UIHandler
        {
            return Controller.uiManager.getCurrentUIHandler() is T;
        }

        /// <summary>The language screen's start, then StateHome reads the cookie that the test may have written.</summary>
        static void PastTheLanguageScreen(Game game)
        {
            Player.Until(game, () => Controller.IsInState<StateLangSelect>(), "the language screen");
            Player.Click(game, "StartButton");
        }

        /// <summary>
        /// Doesn't wait for the answer, so callers follow it with Player.Until on the screen or
        /// field error they expect.
        /// </summary>
        static void LogIn(Game game, string username, string password)
        {
            Player.Set(game, "username", username);
            Player.Set(game, "password", password);
            Player.Click(game, "btn_connect");
        }

        [Fact]
        public void ANewPlayerSignsUpThroughTheRegisterScreen()
        {
            using (var game = new Game(Player.Server.Url))
            {
                string username = Player.SignUp(game);
                Assert.True(Controller.firstTimeRegistration);
                Assert.Contains("text PopupTitle: Welcome!", game.Screen);
                // A second LoginCookie over the same file, loaded from disk, shows that sign-up
                // saved the username and the profile's usid, not only the in-memory cookie.
                var cookie = new LoginCookie(SaveManager.saveGameFolder, "cookie.dat", SaveManager.ENCRYPT);
                Assert.True(cookie.LoadFromFile());
                Assert.Equal(username, cookie.lastUserName);
                Assert.Equal(Controller.playerProfileService.profileData.usid, cookie.lastUserID);
                // The save must also exist on disk, at the path the controller's save object
                // holds.
                Assert.True(File.Exists(Controller.save.file.path));
                PlayerProfileData profile = Controller.playerProfileService.profileData;
                Assert.Equal(20, profile.cigPerDay);
                Assert.Equal(10f, profile.moneySavedPerDay, 3); // 10 a pack of 20, 20 a day
                Assert.Equal(SmokerProfile.HIGH_DEPENDENCY, profile.smokerProfile); // every first answer: 3+1+1+0+1+1
            }
        }

        [Fact]
        public void TheRegisterPageStaysWhileAFieldIsEmptyOrThePasswordsDiffer()
        {
            using (var game = new Game(Player.Server.Url))
            {
                Player.OpenRegister(game);
                Player.Set(game, "username", "nobody");
                Player.Set(game, "password", Player.Password);
                Player.Set(game, "password_check", "secret2");
                Assert.DoesNotContain(Player.Password, UIRegister.instance.values.ToString()); // as a log would print the form
                Player.Set(game, "mail", "nobody@example.com");
                // the birth date picker goes back two years, and next time one forward
                foreach (string b in new[] { "CalendarButton", "yearDown", "yearDown", "btn_ok", "CalendarButton", "yearUp", "btn_ok" }) Player.Click(game, b);
                // Down, down, OK, then up, OK nets one year back from today, shown as dd/MM/yyyy,
                // so the picker keeps its year between openings.
                Assert.Contains("input dob: " + System.DateTime.Today.AddYears(-1).ToString("dd/MM/yyyy"), game.Screen);
                Player.Set(game, "dob", "12/05/1990");
                Player.Click(game, "gender.Toggle1");
                Player.Click(game, "tos");
                Player.Click(game, "Next");
                // The condition is never true, so this only lets the game run for half a second
                // while the validation shows its errors.
                game.RunUntil(() => false, 0.5f);
                string screen = game.Screen;
                Assert.Contains("text password_check.Error: The passwords don't match", screen);
                Assert.Contains("text pseudo.Error: Required", screen);
                // Nothing follows the colon on this error line: the mail passed while the other
                // fields failed.
                Assert.Contains("text mail.Error: \n", screen);
                // The username that was entered is kept after the failed Next.
                Assert.Contains("input username: nobody", screen);

                // the date field's error clears, it hides and shows, and stretches without its label
                UIElementDate dob = Object.FindObjectOfType<UIElementDate>();
                dob.SetError("x");
                dob.SetError("");
                // Setting an error and then clearing it must leave the error outline disabled.
                Assert.False(dob.errorOutline.enabled);
                dob.visible = false;
                Assert.False(dob.gameObject.activeSelf);
                dob.visible = true;
                Assert.True(dob.gameObject.activeSelf);
                dob.removeLabel();
                Assert.Equal(new Vector2(0.8f, 1), dob.dateText.GetComponent<RectTransform>().anchorMax);
                // an embedded input goes with the form's other elements
                UIFormFactory factory = UIRegister.instance.GetFormBase(0).formFactory;
                UIElementEmbedInput embed = factory.createEmbedInput("a", "b", "c");
                factory.Clear();
                // Compared with == rather than Assert.Null, so UnityEngine.Object's equality
                // decides: it counts a destroyed object as null, which shows that Clear destroyed
                // the element.
                Assert.True(embed == null);
            }
        }

        [Fact]
        public void AKnownPlayerLogsInFromAnotherDevice()
        {
            string username;
            // The first Game only creates the account and is disposed. The second must then show
            // the log-in screen and accept the same name and password.
            using (var first = new Game(Player.Server.Url)) username = Player.SignUp(first);
            using (var game = new Game(Player.Server.Url))
            {
                PastTheLanguageScreen(game);
                Player.Until(game, () => Shows<UILogin>(), "the log-in screen");
                LogIn(game, username, Player.Password);
                Player.Until(game, () => Shows<UIHome>(), "the title screen");
                Assert.Equal(username, Controller.loginCookie.lastUserName);
                Assert.Equal(username, Controller.playerProfileService.profileData.username);
                // Twenty a day is the value sign-up enters, so it has come back from the server
                // with the profile.
                Assert.Equal(20, Controller.playerProfileService.profileData.cigPerDay);

                Player.Click(game, "btn_play");
                // Either state means the island was reached.
                Player.Until(game, () => Controller.IsInState<StateNavigate>() || Controller.IsInState<StateCounterCinematic>(), "the island");
            }
        }

        [Fact]
        public void ThePlayersProgressFollowsThemToAnotherDevice()
        {
            string username;
            using (var first = Player.OnIsland())
            {
                username = Controller.playerProfileService.profileData.username;
                // Each poll does one step: it closes a popup with btn1, or taps the Course hitbox
                // while navigating, until the activity's card state is reached.
                Player.Until(first, () =>
                {
                    if (Controller.uiManager.popupManager.hasActivePopup) Program.Click("btn1");
                    else if (Controller.IsInState<StateNavigate>()) Program.Run("tap HitBoxes/Course");
                    return Controller.IsInState<StateActivityWide>();
                }, "the run's card");
                Player.Click(first, "btn_upgrade");
                Program.Run("pause");
                Assert.True(first.RunUntil(() => UnityEngine.WWW.pending == 0, 10));
            }
            using (var game = new Game(Player.Server.Url))
            {
                PastTheLanguageScreen(game);
                Player.Until(game, () => Shows<UILogin>(), "the log-in screen");
                LogIn(game, username, Player.Password);
                Player.Until(game, () => Shows<UIHome>(), "the title screen");
                // The one upgrade bought in the first game shows as level 2 after logging in on a
                // new one.
                Assert.Equal(2, ActivityManager.activityManagerList[ActivityName.Course].activityLDParams.getLevel());
            }
        }

        [Fact]
        public void AWrongPasswordOrGameTypeKeepsTheLogInForm()
        {
            using (var http = new HttpClient())
            {
                // Creates the account straight through the server's HTTP API with game_type 1,
                // which the game then refuses at log-in as the wrong game type.
                var park = new FormUrlEncodedContent(new Dictionary<string, string> {
                    { "username", "parkplayer" }, { "pseudo", "Park" }, { "pass", Player.Password }, { "mail", "park@example.com" }, { "game_type", "1" } });
                Assert.Contains("\"success\":true", http.PostAsync(Player.Server.Url + "player/create_account", park).Result.Content.ReadAsStringAsync().Result);
            }
            using (var game = new Game(Player.Server.Url))
            {
                PastTheLanguageScreen(game);
                Player.Until(game, () => Shows<UILogin>(), "the log-in screen");
                LogIn(game, "parkplayer", "wrong11");
                Player.Until(game, () => game.Screen.Contains("text password.Error: Mot de passe incorrect"), "the password's error");

                // With the right password the log-in gets past the password check but fails on the
                // game type. The form stays, its password field is emptied and the cookie keeps no
                // user id.
                LogIn(game, "parkplayer", Player.Password);
                Player.Until(game, () => game.Screen.Contains("text username.Error: wrong game type"), "the game type's error");
                Assert.Contains("input password: \n", game.Screen);
                Assert.True(Shows<UILogin>());
                Assert.Null(Controller.loginCookie.lastUserID);
            }
        }

        [Fact]
        public void AReturningPlayerIsLetInByTheCookie()
        {
            using (var game = Player.OnTitle())
            {
                Assert.Contains("button btn_play: Play", game.Screen);
                Assert.True(Controller.onlineService.isConnected);
            }
        }

        [Fact]
        public void OfflineTheCookieLetsInOnlyTheOwnerOfTheSave()
        {
            Game game;
            // The server is disposed as soon as the account exists, so every later restart of this
            // game runs without one.
            using (var server = new BackOffice.BackOfficeServer())
            {
                game = new Game(server.Url);
                Player.SignUp(game);
            }
            using (game)
            {
                // The cookie's user still matches the save's owner, so the title screen opens
                // offline.
                game.Restart();
                Player.Until(game, () => Shows<UIHome>(), "the title screen, offline");

                // Written to disk with another user id, the cookie no longer matches the save, so
                // the restart stops at the log-in screen with the no-connection popup.
                Controller.loginCookie.lastUserID = "someoneelse";
                Controller.loginCookie.WriteToFile(true);
                game.Restart();
                Player.Until(game, () => Shows<UILogin>() && Controller.uiManager.popupManager.hasActivePopup, "the log-in screen and the network popup");
                Assert.Contains("text PopupTitle: No connection", game.Screen);
            }
        }

        [Fact]
        public void TheServerRefusesAnUnknownCookieAndEveryB2BLicence()
        {
            using (var game = new Game(Player.Server.Url))
            {
                // Written while the language screen is up, before StartButton is pressed, so this
                // forged id is the one that gets read.
                Player.Until(game, () => Controller.IsInState<StateLangSelect>(), "the language screen");
                Controller.loginCookie.lastUserID = "0123456789abcdef";
                Controller.loginCookie.WriteToFile(true);
                PastTheLanguageScreen(game);
                Player.Until(game, () => Shows<UILogin>(), "the log-in screen");
                // Reloading from disk shows the refused id was cleared in the file, not only in
                // memory.
                Assert.True(Controller.loginCookie.LoadFromFile());
                Assert.Null(Controller.loginCookie.lastUserID);
            }

            string username;
            using (var first = new Game(Player.Server.Url)) username = Player.SignUp(first);
            // This Game is made with the extra arguments "Main" and "DRARELIN_B2B". The same
            // forged cookie then ends in the licence popup instead of a plain log-in screen.
            using (var game = new Game(Player.Server.Url, "Main", "DRARELIN_B2B"))
            {
                Player.Until(game, () => Controller.IsInState<StateLangSelect>(), "the language screen");
                Controller.loginCookie.lastUserID = "0123456789abcdef";
                Controller.loginCookie.WriteToFile(true);
                PastTheLanguageScreen(game);
                Player.Until(game, () => Shows<UILogin>() && Controller.uiManager.popupManager.hasActivePopup, "the licence popup");
                Assert.Contains("text PopupTitle: Licence terminée", game.Screen);
                // The popup's btn1 opens the download page, which is checked through
                // Application.lastOpenedURL.
                Player.Click(game, "btn1");
                Assert.Equal("http://127.0.0.1:8080/download/drarelin", Application.lastOpenedURL);
                Assert.True(Controller.loginCookie.LoadFromFile());
                Assert.Null(Controller.loginCookie.lastUserID);

                // a known account doesn't pass either
                LogIn(game, username, Player.Password);
                Player.Until(game, () => game.Screen.Contains("text username.Error: Licence invalide"), "the licence error");
                // One more second of running checks that the error doesn't give way to another
                // screen.
                game.RunUntil(() => false, 1f);
                Assert.True(Shows<UILogin>());
            }
        }

        [Fact]
        public void AnUpdateIsToldAndDisconnectGoesBackToTheLogIn()
        {
            // A unique temporary folder holds a copy of the server's versionsInfo.json with
            // updateNeeded set to true and bundleVersion raised from 1.0.0 to 1.1.0. The Replace
            // calls only match if the source file spells those entries with exactly that spacing.
            string folder = Path.Combine(Path.GetTempPath(), "drarelin-versions-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "versionsInfo.json"), File.ReadAllText(Path.Combine(Player.Server.DataFolder, "versionsInfo.json"))
                .Replace("\"updateNeeded\": false", "\"updateNeeded\": true").Replace("\"bundleVersion\": \"1.0.0\"", "\"bundleVersion\": \"1.1.0\""));
            using (var server = new BackOffice.BackOfficeServer { DataFolder = folder })
            using (var game = new Game(server.Url))
            {
                PastTheLanguageScreen(game);
                Player.Until(game, () => Controller.uiManager.popupManager.hasActivePopup, "the update popup");
                Assert.Contains("text PopupMessage: Une nouvelle version de Drarelin est disponible.", game.Screen);
                Assert.Equal("1.1.0", Controller.versionsInfo.DRARELIN.bundleVersion);
            }
            // Deleted only after the server and the game are disposed.
            Directory.Delete(folder, true);

            using (var game = Player.OnIsland())
            {
                // Disconnecting from the island must return to the log-in screen and clear the
                // user id in the cookie file.
                Controller.Disconnect();
                Player.Until(game, () => Shows<UILogin>(), "the log-in screen");
                Assert.True(Controller.loginCookie.LoadFromFile());
                Assert.Null(Controller.loginCookie.lastUserID);
            }
        }
    }
}
