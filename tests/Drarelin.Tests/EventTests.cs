/*
 * Checks, from the player's side, the scheduler's popup events and the multipliers they grant:
 * health successes, advice, tutorials, meetings and story. Helpers restart the game, move the
 * account's start date through the back office, and click through popups. PopupUntil dismisses
 * popups in the way with btn1 until the wanted title shows, CloseAll empties the popup queue, and
 * Log captures console output. Titles are compared after translation with T, so the assertions
 * hold in whichever language the data provides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using DrarelinThreading;
using UnityEngine;
using Xunit;

namespace Drarelin.Tests
{
    public class EventTests
    {
        /// <summary>
        /// These three are read on each access, so they follow the controller that is current after
        /// a restart.
        /// </summary>
        static GameController Gc => GameController.instance;
        static UIPopupManager Popups => Gc.uiManager.popupManager;
        static string T(string key) => key.Translate();

        static void Click(Game game, string name) => Player.Click(game, name);

        /// <summary>Moves the account's start (the quit date the game takes at log-in) this many days back.</summary>
        static void StartedDaysAgo(double days)
        {
            // creation_time is Unix seconds for now minus the given days. For example, 1.5 gives a
            // start a day and a half ago, which the next log-in takes as the quit date.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> {
                { "usid", Gc.playerProfileService.profileData.usid },
                { "creation_time", DateTimeOffset.UtcNow.AddDays(-days).ToUnixTimeSeconds().ToString() } });
            // The .Result blocks until the reply is in. EnsureSuccessStatusCode throws on a
            // non-success status, so a rejected update fails the test instead of silently keeping
            // the old date.
            using (var http = new HttpClient()) http.PostAsync(Player.Server.Url + "player/set_values", form).Result.EnsureSuccessStatusCode();
        }


        /// <summary>Restarts the game (a new app process) and goes from the title to the island.</summary>
        static void Relaunch(Game game)
        {
            game.Restart();
            // Waits for the title screen's handler before clicking, so the click reaches btn_play
            // of the new session.
            Player.Until(game, () => Gc.uiManager.getCurrentUIHandler() is UIHome, "the title screen");
            Click(game, "btn_play");
            Player.Until(game, () => Gc.IsInState<StateNavigate>(), "the island");
        }

        /// <summary>Closes the popups in the way (their first button) until the one with this title shows.</summary>
        static void PopupUntil(Game game, string titleKey)
        {
            string title = T(titleKey);
            Player.Until(game, () =>
            {
                // A matching title ends the wait and no popup means keep waiting. Any other popup
                // is dismissed through btn1 and the wait goes on.
                if (Popups.activePopup == null || Popups.activePopup.title == title) return Popups.activePopup != null;
                return !Program.Click("btn1");
            }, "the popup " + title);
        }

        /// <summary>Closes every popup that shows within a second of the last; returns their titles.</summary>
        static List<string> CloseAll(Game game)
        {
            var titles = new List<string>();
            // Each pass waits up to a second for the next popup, and a second with none ends the
            // loop. Popups queued further apart than that are left for later steps.
            while (game.RunUntil(() => Popups.hasActivePopup, 1f))
            {
                titles.Add(Popups.activePopup.title);
                Click(game, "btn1");
            }
            return titles;
        }

        /// <summary>
        /// Swaps Console.Out for a StringWriter while the action runs. The finally puts the old
        /// writer back even if the action throws.
        /// </summary>
        static string Log(Action a)
        {
            var old = Console.Out;
            var w = new StringWriter();
            Console.SetOut(w);
            try { a(); } finally { Console.SetOut(old); }
            return w.ToString();
        }

        [Fact]
        public void AHealthSuccessShowsOnItsDayOnceAndNotAgainAfterARestart()
        {
            using (Game game = Player.OnIsland())
            {
                // day 0: "jours >= 0" holds, "jours >= 1" doesn't; the launch evaluated them on the worker
                PopupUntil(game, "event.hs1.title");
                Assert.Equal(11, MxparserThread.evalProgress);
                SchedulerEventHistory seen = Gc.scheduleService.scheduler.schedulerEventHistoryIndices;
                Assert.True(seen.ContainsEvent(SchedulerEventType.Success, 1));
                Assert.False(seen.ContainsEvent(SchedulerEventType.Success, 2));
                Assert.DoesNotContain(T("event.hs2.title"), CloseAll(game));
                // A condition that has never been evaluated before. With the account started
                // today, jours is 0, so "jours >= 3" must come out false.
                var notYetBuilt = new PopupEventData { conditionExpr = "jours >= 3", args = { new ConditionArgument { argName = "jours", type = ConditionArgumentType.DateOffset } } };
                Assert.False(notYetBuilt.EvaluateCondition(false)); // built on the way, then evaluated

                // A start 1.5 days ago puts the account on day 1. hs2's condition now holds, and
                // hs1, already in the history, must not show again after the relaunch.
                StartedDaysAgo(1.5);
                Relaunch(game);
                List<string> shown = CloseAll(game);
                Assert.Contains(T("event.hs2.title"), shown);
                Assert.DoesNotContain(T("event.hs1.title"), shown);
            }
        }

        [Fact]
        public void ALaunchAdviceAndASuccessReachedAtALanguageChangeShowThoughASyncStarts()
        {
            using (Game game = Player.OnIsland())
            {
                CloseAll(game);
                SchedulerEventManager scheduler = Gc.scheduleService.scheduler;
                // Added straight into the loaded game data, so the launch evaluation below
                // includes an advice that has no history yet.
                GameDataManager.instance.gameData.advices.Add(new PopupEventData { id = 19, eventType = SchedulerEventType.Conseil,
                    triggerType = SchedulerEventTriggerType.MODE_F, titleKey = "event.any.title", conditionExpr = "jours >= 1",
                    args = { new ConditionArgument { argName = "jours", type = ConditionArgumentType.DateOffset } } });
                PlayerProfileData profile = Gc.playerProfileService.profileData;
                profile.startSevrageDate = profile.startSevrageDate.AddDays(-1.5); // "jours >= 1" holds now
                profile.moneySavedPerDay = 0; // and no economy advice
                // The language changes while hs2 is due. The check after it shows hs2 still
                // unrecorded, so only the evaluation below can produce it.
                LangService.instance.SetCurrentLanguageByLabel("Français");
                Assert.False(scheduler.schedulerEventHistoryIndices.ContainsEvent(SchedulerEventType.Success, 2));

                // the launch's evaluation, while a sync of the game data starts
                bool done = false;
                // The evaluation runs on the worker and calls back once it is done. SyncGameData
                // starts right after, so both popups must survive a sync that began
                // mid-evaluation.
                Gc.gameDataManager.ThreadedGameDataEval(scheduler.GetLaunchEvents(), () => { scheduler.EvaluateEvents(true); done = true; });
                Gc.gameDataManager.SyncGameData(null, null);
                // Waiting on the flag set in the callback ensures EvaluateEvents has run before
                // the popups are collected.
                Player.Until(game, () => done, "the end of the evaluation");
                List<string> shown = CloseAll(game);
                Assert.Contains(T("event.hs2.title"), shown);
                Assert.Contains("event.any.title", shown);
            }
        }

        [Fact]
        public void TheRaceEarnsItsSuccessByTapsAndAMinuteOfPlayItsMultiplier()
        {
            using (Game game = Player.OnIsland())
            {
                CloseAll(game);
                Program.Run("tap Course");
                // The wide card comes before the race. The tutorial then shows on the first play
                // and must be dismissed before StateActivity is reached.
                Player.Until(game, () => Gc.IsInState<StateActivityWide>(), "the card");
                Click(game, "btn_play");
                PopupUntil(game, "event.tuto51.title");
                Click(game, "btn1");
                Player.Until(game, () => Gc.IsInState<StateActivity>(), "the race");

                double multiplier = BaseActivityService.GlobalGPCMultiplier;
                // Taps at one fixed screen point. Success 21 must follow from these 25 alone, and
                // its popup offers sharing.
                for (int i = 0; i < 25; i++) Program.Run("tap 540 1200");
                PopupUntil(game, "event.gs21.title");
                Assert.Contains(Gc.gameSuccess.validSuccesses, s => s.id == 21);
                Assert.Contains("ShareTwitter", game.Screen);
                Click(game, "btn1");

                // 60 s in a row: a success with a multiplier starts it
                Assert.True(game.RunUntil(() => Gc.gameSuccess.validSuccesses.Exists(s => s.id == 23), 70));
                PopupUntil(game, "pop.multip.title");
                Click(game, "btn1");
                // Compared with the value read before the race: this success adds 2 to the global
                // multiplier.
                Assert.Equal(multiplier + 2, BaseActivityService.GlobalGPCMultiplier);
            }
        }

        [Fact]
        public void AMeetingOfferedAndAcceptedMultipliesTheCoins()
        {
            using (Game game = Player.OnTitle())
            {
                // Two days since the start, pushed to the back office before the relaunch so the
                // log-in picks them up.
                StartedDaysAgo(2);
                Relaunch(game);
                double multiplier = BaseActivityService.GlobalGPCMultiplier;
                CloseAll(game);
                // A predicate that never holds only advances the game 60 seconds before looking
                // for the meeting popup.
                game.RunUntil(() => false, 60);
                PopupUntil(game, "event.rdv32.title");
                Click(game, "btn1");
                PopupUntil(game, "pop.multip.title");
                // The multiplier popup's message must name the meeting's factor 3.
                Assert.Contains("3", Popups.activePopup.message);
                Click(game, "btn1");
                Assert.Equal(multiplier + 3, BaseActivityService.GlobalGPCMultiplier);
                Assert.Single(Gc.rdvController.GetRunning(), r => r.GPCMultiplierValue == 3);
                LangService.instance.SetCurrentCountry(0); // the meetings are built again for the country
                // After the rebuild the running meeting keeps its +3, so rebuilding for a country
                // neither drops nor doubles it.
                game.RunUntil(() => false, 1.5f);
                Assert.Equal(multiplier + 3, BaseActivityService.GlobalGPCMultiplier);

                game.Restart();
                // After a restart the global value is back to what it was before the meeting, so
                // the bonus does not carry into a new process.
                Assert.Equal(multiplier, BaseActivityService.GlobalGPCMultiplier);
            }
        }

        [Fact]
        public void TheMenuAndThePlayButtonShowTheirTutorialOnce()
        {
            using (Game game = Player.OnIsland())
            {
                CloseAll(game);
                Click(game, "btn_menu");
                PopupUntil(game, "event.tuto53.title");
                // The tutorial keeps the menu shut until it is dismissed, and btn1 both closes the
                // tutorial and opens the menu.
                Assert.False(Gc.menuOpen);
                Click(game, "btn1");
                Assert.True(Gc.menuOpen);
                Click(game, "btn_menu");
                Click(game, "btn_menu");
                // Closing and reopening must not replay the tutorial: the menu is open again with
                // no popup.
                Assert.True(Gc.menuOpen);
                Assert.False(Popups.hasActivePopup);
                Click(game, "btn_menu");

                Program.Run("tap Course");
                Player.Until(game, () => Gc.IsInState<StateActivityWide>(), "the card");
                // The help button replays the race tutorial from the card, and dismissing it
                // leaves the card open. btn_play then starts at once because the tutorial was
                // already seen.
                Click(game, "btn_help");
                PopupUntil(game, "event.tuto51.title");
                Click(game, "btn1");
                Assert.True(Gc.IsInState<StateActivityWide>());
                Click(game, "btn_play");
                Assert.False(Popups.hasActivePopup);
                Player.Until(game, () => Gc.IsInState<StateActivity>(), "the race");
            }
        }

        [Fact]
        public void AFirstRegistrationPlaysTheStartStoryAndTheBubbleTheRaceStoryAlsoAfterARestart()
        {
            using (Game game = new Game(Player.Server.Url))
            {
                Player.SignUp(game);
                Click(game, "btn1");
                var lines = new List<string>();
                // SignUp leaves a fresh registration. The loop records each story popup as title
                // and message until the island state is reached.
                while (!Gc.IsInState<StateNavigate>())
                {
                    Player.Until(game, () => Popups.hasActivePopup || Gc.IsInState<StateNavigate>(), "the story");
                    if (Gc.IsInState<StateNavigate>()) break;
                    lines.Add(Popups.activePopup.title + ": " + Popups.activePopup.message);
                    Click(game, "btn1");
                }
                // Five story popups: the first is story41 with its English line, and the last
                // starts with story42's title.
                Assert.Equal(5, lines.Count);
                Assert.Equal(T("event.story41.title") + ": Hello! I'm your cat, and this is our island.", lines[0]);
                Assert.StartsWith(T("event.story42.title"), lines[4]);

                PopupUntil(game, "pop.activity.unlock.title");
                Click(game, "btn1");
                CloseAll(game);
                // Story 43 is not played as a popup. It is offered in the island bubble, and the
                // bubble must still be there after the relaunch.
                Assert.Contains("ScenarioBubbleText: " + T("event.story43.title"), game.Screen);
                Relaunch(game);
                CloseAll(game);
                Assert.Contains("ScenarioBubbleText: " + T("event.story43.title"), game.Screen);
                Program.Run("tap ScenarioBubble");
                Player.Until(game, () => Gc.IsInState<StateScenario>(), "the story scene");
                // Tapping the bubble opens the story scene, whose two popups end it and lead back
                // to the island.
                Assert.Equal(2, CloseAll(game).Count);
                Player.Until(game, () => Gc.IsInState<StateNavigate>(), "the island");
                // All three stories are recorded as seen in order, and none are left pending.
                Assert.Equal(new[] { 41, 42, 43 }, Gc.scenario.seenStoryIds);
                Assert.Empty(Gc.scenario.pendingStories);
            }
        }

        [Fact]
        public void ASuccessIsSharedOnFacebookAndTwitter()
        {
            using (Game game = Player.OnIsland())
            {
                PopupUntil(game, "event.hs1.title");
                string share = T("event.hs1.share");
                // The share buttons report to the console, so both lines are captured within a
                // single Log call.
                string log = Log(() => { Click(game, "ShareFacebook"); Click(game, "ShareTwitter"); });
                Assert.Contains("[Facebook] shared \"" + T("event.hs1.title") + "\": " + share, log);
                Assert.Contains("[Twitter] tweeted: " + share, log);
                // Sharing leaves the success popup open.
                Assert.True(Popups.hasActivePopup);
            }
        }
    }
}
