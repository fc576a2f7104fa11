/*
 * Checks the island screen: the day counter and its flip animation, what a tap on the island
 * opens, the activity card's upgrades and navigation, the coin number format, and idle earnings.
 * Do runs a console command through Program and fails if the output reports the target missing.
 * OnIsland starts a player with the first popups closed, and OpenCard taps an activity and waits
 * for its wide card. Time passes through RunUntil and pause/resume, and Restart checks what a new
 * process loads back from the save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Drarelin.Tests
{
    public class IslandTests
    {
        static GameController Gc => GameController.instance;
        /// <summary>
        /// Fetched from the service registry on each access, so it follows the current controller.
        /// </summary>
        static CoinService Coins => Gc.services.GetService<CoinService>(true);
        static ActivityManager Course => ActivityManager.activityManagerList[ActivityName.Course];

        static void Do(string action)
        {
            // An unmatched target is answered with "? nothing" on the console, so that text in the
            // captured output fails the step.
            Assert.DoesNotContain("? nothing", Capture(() => Program.Run(action)));
        }

        static string Capture(Action a)
        {
            var old = Console.Out;
            var w = new System.IO.StringWriter();
            Console.SetOut(w);
            try { a(); } finally { Console.SetOut(old); }
            return w.ToString();
        }

        /// <summary>On the island with the popups of the first launch closed.</summary>
        static Game OnIsland()
        {
            Game game = Player.OnIsland();
            Player.ClosePopups(game);
            return game;
        }

        static void OpenCard(Game game, string activity)
        {
            Do("tap " + activity);
            // game.Screen is the failure message, so a card that never opens reports what was on
            // screen instead.
            Assert.True(game.RunUntil(() => Gc.IsInState<StateActivityWide>(), 3), game.Screen);
        }

        [Fact]
        public void TheCounterRunsDownTheDaysPassedSinceTheLastLaunch()
        {
            using (Game game = OnIsland())
            {
                Assert.Equal(222f, Island.instance.counter.number, 1);
                game.Restart();
                Assert.True(game.RunUntil(() => Gc.uiManager.getCurrentUIHandler() is UIHome, 60), game.Screen);
                // The start date moves three days back between the restart and the play click, so
                // the launch sees three more days passed.
                Gc.playerProfileService.profileData.startSevrageDate = Gc.playerProfileService.profileData.startSevrageDate.AddDays(-3);
                Do("click btn_play");
                Assert.True(game.RunUntil(() => Gc.IsInState<StateCounterCinematic>(), 30), game.Screen);
                var shown = new List<int>();
                // Samples the rounded counter each frame and records each value that differs from
                // the last. The list therefore holds the sequence the cinematic shows.
                game.RunUntil(() =>
                {
                    int n = Mathf.RoundToInt(Island.instance.counter.number);
                    if (shown.Count == 0 || shown[shown.Count - 1] != n) shown.Add(n);
                    return Gc.IsInState<StateNavigate>();
                }, 10);
                // Three days counted down one at a time, from 222 to 219.
                Assert.Equal(new[] { 222, 221, 220, 219 }, shown);

                FlipClockNumber units = Island.instance.counter.digits[0];
                Island.instance.counter.SetNumber(220); // counting up, as after a relapse: the units roll from 9 to 0
                // The second wait is shorter: a single forward flip must finish within half a
                // second.
                Assert.True(game.RunUntil(() => !units.tweening, 1));
                Island.instance.counter.SetNumber(221); // then one flip forward, not nine back
                Assert.True(game.RunUntil(() => !units.tweening, 0.5f));
            }
        }

        [Fact]
        public void ATapOnTheIslandPicksTheActivityThePlaceholderOrTheShop()
        {
            using (Game game = OnIsland())
            {
                // A tap on an empty spot must still find something, or Do fails, but it leaves the
                // island as it is.
                Do("tap 0 1900");
                Do("tap Nage");
                game.RunUntil(() => false, 0.5f);
                Assert.True(Gc.IsInState<StateNavigate>());
                // Nage has no playable activity: the state stays StateNavigate and the placeholder
                // popup shows instead of a card.
                Assert.Contains("button PopupActivityUnavailable", game.Screen);
                Do("click PopupActivityUnavailable");

                OpenCard(game, "Course");
                // While the card shows, the camera must sit exactly at the wide point of view for
                // Course.
                Assert.Equal(Gc.povs.GetByActivity(ActivityName.Course).wide.cameraPOV.position, Gc.camera.transform.position);
                Assert.Contains("text ActivityTitle: \"" + Course.displayTitle.Translate(TranslationFailDefault.WARNING) + "\"", game.Screen);
                Do("click btn_back");
                Assert.True(game.RunUntil(() => !Gc.cameraControl.isTweening, 3));
                // Back tweens the camera home, and once the tween stops it must be at (0, 20,
                // -20).
                Assert.Equal(new Vector3(0f, 20f, -20f), Gc.camera.transform.position);

                Do("tap Boutique");
                Assert.True(game.RunUntil(() => Gc.IsInState<StateShop>(), 3), game.Screen);
            }
        }

        [Fact]
        public void TheCardUpgradesWithCoinsGoesThroughTheActivitiesAndStartsOne()
        {
            var log = new List<string>();
            // Server log lines are collected to count analytics events that reached the back
            // office. The finally resets Log to null so other tests stop collecting.
            Player.Server.Log = line => { lock (log) log.Add(line); };
            try
            {
                using (Game game = OnIsland())
                {
                    // Counts create_event requests that got a 200 with success true.
                    Func<int> events = () => { lock (log) return log.Count(l => l.Contains("/event/create_event -> 200 {\"success\":true")); };
                    OpenCard(game, "Course");
                    Assert.Contains("text CurrentLevel: " + "pop.activity.level".Translate(TranslationFailDefault.WARNING) + " 1", game.Screen);
                    // The analytics queue is drained first so the count taken before the upgrade
                    // is stable.
                    Assert.True(game.RunUntil(() => Gc.analytics.queue.Count == 0, 10));
                    int sent = events();
                    double coins = Coins.COINS;
                    Do("click btn_upgrade");
                    Assert.Equal(2, Course.activityLDParams.getLevel());
                    // The upgrade from level 1 to 2 is checked against a cost of 11500 coins, to
                    // six decimal places.
                    Assert.Equal(coins - 11500, Coins.COINS, 6);
                    Assert.Contains("text CurrentLevel: " + "pop.activity.level".Translate(TranslationFailDefault.WARNING) + " 2", game.Screen);
                    Assert.True(game.RunUntil(() => events() == sent + 1, 10)); // the upgrade's analytics event reached the back office

                    Do("click btn_x100");
                    coins = Coins.COINS;
                    Assert.True(coins < Course.activityLDParams.getNextLevelPrice(100), coins + " " + Course.activityLDParams.getNextLevelPrice(100));
                    Do("click btn_upgrade");
                    Assert.Equal(2, Course.activityLDParams.getLevel());
                    // With x100 chosen and fewer coins than the price of 100 levels, clicking
                    // upgrade changes neither the level nor the coins.
                    Assert.Equal(coins, Coins.COINS);

                    string days = " " + "pop.activity.lock.days.abreviation".Translate(TranslationFailDefault.WARNING);
                    Do("click btn_right"); // Mongolfiere, locked till 5% of the days: 5 * 2.22 days left
                    Assert.Contains("text DaysBeforeUnlock: 11" + days, game.Screen);
                    Do("click btn_left");
                    Do("click btn_left"); // round to Orchestra, the last one: 72% of the days
                    Assert.Contains("text DaysBeforeUnlock: 160" + days, game.Screen);
                    Assert.Contains("text ActivityTitle: \"???\"", game.Screen); // never played
                    Do("click btn_right");
                    Do("click btn_play");
                    // the game's tutorial shows the first time, and any popup of the day goes before it
                    Assert.True(game.RunUntil(() => (Gc.uiManager.popupManager.hasActivePopup && Program.Click("btn1") && false) || Gc.IsInState<StateActivity>(), 5), game.Screen);
                    Assert.Equal(Gc.povs.GetByActivity(ActivityName.Course).closeup.cameraPOV.position, Gc.camera.transform.position);
                }
            }
            finally { Player.Server.Log = null; }
        }

        [Fact]
        public void TheCoinCountRoundsUpAndNamesTheBiggestPowers()
        {
            // NumberFormat is reached by reflection and invoked as a static method with 3 and 3
            // for its two int parameters.
            var format = typeof(GameController).Assembly.GetType("NumberFormat").GetMethod("formatBigNumber", new[] { typeof(double), typeof(int), typeof(int) });
            Func<double, string> shown = n => (string)format.Invoke(null, new object[] { n, 3, 3 });
            // The outputs use a comma between thousands and a letter unit after a space.
            Assert.Equal("1,300 B", shown(1299600));
            Assert.Equal("2,000 B", shown(1999600));
            Assert.Equal("15 V", shown(1.5e79));
        }

        [Fact]
        public void ActivitiesEarnCoinsEverySecondAwayAndOverARestart()
        {
            using (Game game = OnIsland())
            {
                var services = Gc.services.services.OfType<BaseActivityService>().ToList();
                // Eight activity services are expected to be registered.
                Assert.Equal(8, services.Count);
                double coins = Coins.COINS;
                game.RunUntil(() => false, 3);
                double perSecond = services.Sum(s => s.automaticGain);
                // After 3 seconds the gain lies between 2 and 3 ticks of the summed automaticGain,
                // depending on where the first tick falls.
                Assert.InRange(Coins.COINS - coins, 2 * perSecond - 0.01, 3 * perSecond + 0.01);

                Do("pause");
                // Moving each lastSleepTime an hour back while paused makes resume count an hour
                // spent away.
                foreach (var s in services) s.lastSleepTime = s.lastSleepTime.AddHours(-1);
                coins = Coins.COINS;
                Do("resume");
                // Away earnings use each activity's PPS from its level data rather than
                // automaticGain.
                double perSecondAway = services.Sum(s => s.activityManager.activityLDParams.getActivityPPS());
                Assert.InRange(Coins.COINS - coins, 3600 * perSecondAway, 3601 * perSecondAway); // an hour, and a tick on waking

                Do("pause");
                foreach (var s in services) s.lastSleepTime = s.lastSleepTime.AddHours(1); // the clock moved back an hour
                coins = Coins.COINS;
                Do("resume");
                // A sleep time in the future pays nothing for time away, only at most one normal
                // tick.
                Assert.InRange(Coins.COINS - coins, 0, perSecond + 0.01);

                OpenCard(game, "Course");
                Do("click btn_upgrade");
                coins = Coins.COINS;
                game.Restart();
                Assert.True(game.RunUntil(() => Gc.uiManager.getCurrentUIHandler() is UIHome, 60), game.Screen);
                Assert.Equal(2, Course.activityLDParams.getLevel());
                // The upgraded level and the coin balance after the upgrade must both come back
                // from the save.
                Assert.Equal(coins, Coins.COINS);
            }
        }
    }
}
