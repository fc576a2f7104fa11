using System;
using Xunit;

namespace Drarelin.Tests
{
    /// <summary>
    /// A player with an account, for the tests that start where the accounts end: signed up
    /// through the game's own screens against one in-process back office.
    /// </summary>
    public static class Player
    {
        static BackOffice.BackOfficeServer server;
        static int players;

        /// <summary>One in-process back office for the test run, started on first use.</summary>
        public static BackOffice.BackOfficeServer Server
        {
            get { return server ?? (server = new BackOffice.BackOfficeServer()); }
        }

        /// <summary>The password of every player that SignUp makes (their username is "player" + a number).</summary>
        public const string Password = "secret1";

        /// <summary>
        /// A new player in a new data folder: signs up through the register screen (English,
        /// France, fixed answers), then opens the game again, which logs in by the saved cookie
        /// and shows the title screen (UIHome).
        /// </summary>
        public static Game OnTitle()
        {
            Game game = new Game(Server.Url);
            SignUp(game);
            game.Restart();
            Until(game, () => GameController.instance.uiManager.getCurrentUIHandler() is UIHome, "the title screen");
            return game;
        }

        /// <summary>OnTitle, then the title's play button; returns in StateNavigate (or StateCounterCinematic).</summary>
        public static Game OnIsland()
        {
            Game game = OnTitle();
            Click(game, "btn_play");
            Until(game, () => GameController.instance.IsInState<StateNavigate>() || GameController.instance.IsInState<StateCounterCinematic>(), "the island");
            return game;
        }

        /// <summary>
        /// The player closes the popups of the arrival on the island (the day's unlock, successes,
        /// story) as they come in its first seconds.
        /// </summary>
        public static void ClosePopups(Game game, float seconds = 2f)
        {
            var popups = GameController.instance.uiManager.popupManager;
            game.RunUntil(() => { if (popups.hasActivePopup) Program.Click("btn1"); return false; }, seconds);
        }

        /// <summary>
        /// From the first launch: the language screen (English), the log-in screen's sign-up
        /// option, the language screen again; returns when the register screen shows.
        /// </summary>
        public static void OpenRegister(Game game)
        {
            Until(game, () => GameController.instance.IsInState<StateLangSelect>(), "the language screen");
            Set(game, "LanguageDropDown", "English");
            Click(game, "StartButton");
            Until(game, () => GameController.instance.uiManager.getCurrentUIHandler() is UILogin, "the log-in screen");
            Click(game, "btn_signup");
            Until(game, () => GameController.instance.IsInState<StateLangSelect>(), "the language screen");
            Click(game, "StartButton");
            Until(game, () => UIRegister.instance != null, "the register screen");
        }

        /// <summary>
        /// From the first launch, a new player through every register page; returns their
        /// username when the game has started for them (its welcome popup shows).
        /// </summary>
        public static string SignUp(Game game)
        {
            int n = ++players;
            OpenRegister(game);
            Set(game, "username", "player" + n);
            Set(game, "password", Password);
            Set(game, "password_check", Password);
            Set(game, "mail", "player" + n + "@example.com");
            Set(game, "pseudo", "Player" + n);
            Set(game, "dob", "12/05/1990");
            Click(game, "gender.Toggle2");
            Click(game, "tos");
            Next(game, "cigjour");

            Click(game, "quit.Toggle1");
            Set(game, "cigjour", "20");
            Set(game, "cigpaquet", "20");
            Set(game, "prix", "10");
            Click(game, "cigarette");
            Click(game, "ecig.Toggle2");
            Click(game, "entourage.Toggle2");
            Next(game, "Dependency test");
            for (int page = 0; page < 7; page++) Next(game, null); // the intro, then the six questions with their first answer
            Click(game, "Finish");
            Until(game, () => GameController.instance.uiManager.popupManager.hasActivePopup, "the welcome popup");
            return "player" + n;
        }

        /// <summary>Clicks Next and waits for the next page: the one showing this name or text (any other page when null).</summary>
        static void Next(Game game, string shows)
        {
            string before = game.Screen;
            Click(game, "Next");
            Until(game, () => shows != null ? game.Screen.Contains(shows) : game.Screen != before, "the page after Next");
        }

        /// <summary>Runs the game until the condition holds (at most a minute of game time), else fails with the screen.</summary>
        public static void Until(Game game, Func<bool> condition, string what)
        {
            Assert.True(game.RunUntil(condition, 120f), "never reached " + what + ":\n" + game.Screen);
        }

        /// <summary>The player's click (Program.Click) and one frame; fails with the screen when there is nothing to click.</summary>
        public static void Click(Game game, string name)
        {
            Assert.True(Program.Click(name), "nothing to click named " + name + ":\n" + game.Screen);
            Program.Frame();
        }

        /// <summary>The player's entry (Program.Set); fails with the screen when there is nothing to set.</summary>
        public static void Set(Game game, string name, string value)
        {
            Assert.True(Program.Set(name, value), "nothing to set named " + name + ":\n" + game.Screen);
        }
    }
}
