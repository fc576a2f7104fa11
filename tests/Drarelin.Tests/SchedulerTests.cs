/*
 * Tests the scheduler's virtual-day clock and activity unlocks, the end of the game, and the
 * notification flow through the UTNotifications Manager. DaysAfterStart backdates the account's
 * creation time on the test server and restarts, so the game counts its days from that date. Click
 * polls until a named control is clicked and then lets 0.2 s of game time pass. Scheduled filters
 * the Manager's pending notifications by translated title. Tests check derived figures over the
 * 222-day span, let game time run so timers tick, and drive setbacks through the UI. They also
 * feed delivered, clicked and received notifications to see what the game shows, hands on at
 * launch and schedules again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UTNotifications;
using Xunit;

namespace Drarelin.Tests
{
    public class SchedulerTests
    {
        static GameController gc { get { return GameController.instance; } }
        /// <summary>
        /// Titles are compared through T, so every lookup follows the current language.
        /// </summary>
        static string T(string key) { return LangStringExtensions.Translate(key); }

        /// <summary>
        /// A player whose account began some days ago: the back office keeps that date (the
        /// account's creation time), the game takes it as the quit date when it logs in again.
        /// </summary>
        static Game DaysAfterStart(double days)
        {
            Game game = Player.OnTitle();
            var form = new FormUrlEncodedContent(new Dictionary<string, string> {
                { "usid", gc.playerProfileService.profileData.usid },
                { "creation_time", DateTimeOffset.UtcNow.AddDays(-days).ToUnixTimeSeconds().ToString() } });
            using (var http = new HttpClient()) http.PostAsync(Player.Server.Url + "player/set_values", form).Result.EnsureSuccessStatusCode();
            game.Restart();
            Click(game, "btn_play");
            // The island or the end state is accepted, since a start more than 222 days back goes
            // straight to the end; on timeout the screen text is shown.
            Assert.True(game.RunUntil(() => gc.IsInState<StateNavigate>() || gc.IsInState<StateEnd>(), 120), game.Screen);
            return game;
        }

        static void Click(Game game, string name)
        {
            Assert.True(game.RunUntil(() => Program.Click(name), 10), "nothing to click named " + name + ":\n" + game.Screen);
            // The short run after the click lets it take effect before the next step.
            game.RunUntil(() => false, 0.2f);
        }

        static List<LocalNotification> Scheduled(string titleKey)
        {
            return Manager.Instance.scheduled.Where(n => n.title == T(titleKey)).ToList();
        }

        static bool Locked(ActivityName name) { return ActivityManager.activityManagerList[name].isLocked; }

        [Fact]
        public void TheDaysCountFromTheQuitDateAndTickEveryMinute()
        {
            using (Game game = DaysAfterStart(10))
            {
                SchedulerService scheduler = gc.scheduleService;
                // Days are matched to two decimals, since a little time passes between the
                // backdating and this read.
                Assert.Equal(10, scheduler.GetVirtualDaysPassed(), 2);
                // Progress is days over the 222-day span: 10 / 222 ≈ 0.045.
                Assert.Equal(10 / 222.0, scheduler.GetNormalizedProgress(), 3);
                // The island counter shows the days left: 222 − 10 = 212.
                Assert.Equal(212, Island.instance.counter.number, 1);
                // signed up with 20 a day, packs of 20 at 10
                Assert.Equal(100, scheduler.GetEconomy(), 1);
                Assert.Equal(200, scheduler.GetCigarettesNotSmoked(), 1);

                int minutes = 0, seconds = 0;
                scheduler.minuteTimer.OnInterval += d => minutes++;
                scheduler.secondsTimer.OnInterval += d => seconds++;
                // Running 61 seconds of game time must give exactly one minute tick and 60 or 61
                // second ticks, depending on where the timers stood.
                game.RunUntil(() => false, 61);
                Assert.Equal(1, minutes);
                Assert.InRange(seconds, 60, 61);
            }
        }

        [Fact]
        public void AnActivityUnlocksOnItsDayAndLocksBackAfterASetback()
        {
            using (Game game = DaysAfterStart(12))
            {
                // 12 days of 222 is 5.4%: the balloon (5%) is open, the mole (12%) not yet
                Assert.False(Locked(ActivityName.Mongolfiere));
                Assert.True(Locked(ActivityName.Taupe));
                Assert.True(game.RunUntil(() => game.Screen.Contains("PopupTitle: " + T("pop.activity.unlock.title")), 10));
                // The mole opens at 12% of 222 = 26.64 days, 14.64 days after the current day 12.
                DateTime taupe = DateTime.Now.AddDays(222 * 0.12 - 12);
                Assert.Contains(Scheduled("notif.activity.unlock.title"), n => Math.Abs((n.triggerDateTime - taupe).TotalMinutes) < 1);
                while (gc.uiManager.popupManager.hasActivePopup) Click(game, "btn1");

                // the player smokes during a craving: the setback takes a day or two back
                Click(game, "btn_craquage");
                Click(game, "btn_craquage");
                Click(game, "btn1");
                // The setback flow passes through two craquage buttons and a confirmation. It then
                // polls a generic Button until one setback day is recorded.
                Assert.True(game.RunUntil(() => Program.Click("Button") && gc.scheduleService.craquages.days.Count == 1, 10));
                // The setback is recorded on the day it happened, day 12.
                Assert.Equal(12, gc.scheduleService.craquages.days[0], 2);
                double days = gc.scheduleService.GetVirtualDaysPassed();
                // The day count drops by the profile's setback delta.
                Assert.Equal(12 - gc.playerProfileService.profileData.craquageDayDelta, days, 2);
                // The balloon locks again, so the reduced count is under 222 × 0.05 = 11.1 days.
                Assert.True(Locked(ActivityName.Mongolfiere));
                // Its unlock notice is scheduled again for 11.1 minus the reduced day count, in
                // days from now.
                DateTime balloon = DateTime.Now.AddDays(222 * 0.05 - days);
                Assert.Contains(Scheduled("notif.activity.unlock.title"), n => Math.Abs((n.triggerDateTime - balloon).TotalMinutes) < 1);
            }
        }

        [Fact]
        public void WhenTheDaysRunOutTheEndPlaysAndReturnsToTheIsland()
        {
            // 230 days is past the 222-day span, so the game ends as soon as it starts.
            using (Game game = DaysAfterStart(230))
            {
                Assert.True(game.RunUntil(() => gc.IsInState<StateEnd>(), 90));
                // The day count is clamped to exactly 222.
                Assert.Equal(222, gc.scheduleService.GetVirtualDaysPassed());
                Assert.True(game.RunUntil(() => game.Screen.Contains("PopupTitle: " + T("pop.gameend.title")), 2));
                // the end popup, then the end story
                bool story = false;
                // btn1 is clicked every frame to pass the end popup and the story. The story's
                // title is noted whenever it shows, until the end cinematic object exists.
                Assert.True(game.RunUntil(() => { story |= game.Screen.Contains(T("event.story45.title")); Program.Click("btn1"); return GameObject.Find("EndCinematic") != null; }, 10));
                Assert.True(story);
                // The UI is hidden during the cinematic and shown again on the island, with the
                // cinematic container gone.
                Assert.False(gc.uiManager.gameObject.activeSelf);
                Assert.True(game.RunUntil(() => gc.IsInState<StateNavigate>(), 20));
                Assert.True(gc.uiManager.gameObject.activeSelf);
                Assert.Null(GameObject.Find("EndCinematicContainer(Clone)"));
            }
        }

        [Fact]
        public void NotificationsAreKeptAcrossLaunchesAndThoseOfTheLaunchHandedOn()
        {
            using (Game game = Player.OnIsland())
            {
                // An everyday coffee period runs from 7 to 8 each day.
                var coffee = new RiskPeriod { name = "coffee", period = new DayPeriod(DateTime.Today, 7, 8) { everyday = true } };
                gc.scheduleService.AddRiskPeriod(coffee);
                LocalNotification risk = Assert.Single(Scheduled("notif.riskperiod.start.title"));
                // An everyday period repeats every 86400 seconds, one day.
                Assert.Equal(86400, risk.intervalSeconds);
                Assert.Equal(coffee.period.GetNextStartDate(), risk.triggerDateTime);
                // The unlock ids are kept to check after the restart that the register still holds
                // them.
                var unlocks = Scheduled("notif.activity.unlock.title").Select(n => n.id).ToList();

                game.Restart();
                Assert.True(game.RunUntil(() => Program.Screen().Contains("btn_play"), 30));
                Assert.All(unlocks, id => Assert.NotNull(NotificationController.instance.register.GetById(id)));
                risk = Assert.Single(Scheduled("notif.riskperiod.start.title"));
                // while the game starts, the risk notification is shown and tapped, and a friend's push comes in
                Manager.Instance.DeliverDue(risk.triggerDateTime);
                Manager.Instance.FeedClicked(new ReceivedNotification(risk.title, risk.text, risk.id, risk.userData));
                Manager.Instance.FeedReceived(new ReceivedNotification("push", "text", 900, new Dictionary<string, string> { { "action", "ADD_FRIEND_CONFIRMATION" }, { "friendPseudo", "Bob" } }));
                var pushes = new List<PushNotificationData>();
                // The listener is attached before play so a push handed on at launch reaches the
                // list.
                NotificationController.instance.OnPushReceived += pushes.Add;
                Click(game, "btn_play");
                Assert.True(game.RunUntil(() => gc.isGameRunning, 30));

                // The tapped notice is handed on once, marked CLICKED.
                NotificationData tapped = Assert.Single(NotificationController.instance.localNotificationsAtLaunch);
                Assert.Equal(NotificationSource.CLICKED, tapped.source);
                PushNotificationData push = Assert.Single(pushes);
                Assert.Equal(PushNotificationAction.ADD_FRIEND_CONFIRMATION, push.action);
                Assert.Equal("Bob", push.friendPseudo);
                // Relaunching leaves a single risk notice, not a duplicate.
                Assert.Single(Scheduled("notif.riskperiod.start.title"));
            }
        }

        [Fact]
        public void TheServicesSleepInTheBackgroundAndRecoverTheTimeAway()
        {
            using (Game game = Player.OnIsland())
            {
                Assert.True(game.RunUntil(() => gc.IsInState<StateNavigate>(), 10));
                var course = gc.services.GetService<BaseActivityService>(ServiceNames.Course, false);
                double earned = 0;
                // Only FORCE_UPDATE gains from the course activity count, so the time-away credit
                // is measured without its regular manual gains.
                gc.services.GetService<CoinService>(true).OnCountUpdate += (c, inc, type, from) => { if (from == ActivityName.Course && type == CountUpdateType.FORCE_UPDATE) earned += inc; };
                int minutes = 0;
                gc.scheduleService.minuteTimer.OnInterval += d => minutes++;
                // The highest current id shows later whether the notices were scheduled again with
                // new ids.
                int lastId = Manager.Instance.scheduled.Max(n => n.id);

                Program.Run("pause");
                // Pausing puts every service to sleep, so 61 seconds pass with no minute tick.
                Assert.All(gc.services.services, s => Assert.False(s.awake));
                game.RunUntil(() => false, 61);
                Assert.Equal(0, minutes);
                // the phone stays an hour in the pocket
                foreach (Service s in gc.services.services) s.lastSleepTime = s.lastSleepTime.AddHours(-1);
                Program.Run("resume");

                Assert.All(gc.services.services, s => Assert.True(s.awake));
                double pps = course.activityManager.activityLDParams.getActivityPPS();
                Assert.True(pps > 0);
                // The credit is the activity's per-second rate for an hour, with up to 30 s of
                // slack: a rate of 2 gives 7200 to 7260.
                Assert.InRange(earned, pps * 3600, pps * 3630);
                // Every unlock notice now has an id above the old maximum, so all were scheduled
                // again on resume.
                Assert.All(Scheduled("notif.activity.unlock.title"), n => Assert.True(n.id > lastId));
                game.RunUntil(() => false, 61);
                // The minute timer ticks again once awake.
                Assert.Equal(1, minutes);
            }
        }

        [Fact]
        public void ALocalNotificationIsShownInTheGameOnlyInFocusAndAPushOnlyWithAKnownAction()
        {
            using (Game game = Player.OnIsland())
            {
                NotificationController notifications = NotificationController.instance;
                var shown = new List<NotificationData>();
                var pushes = new List<PushNotificationData>();
                notifications.OnNotificationReceived += shown.Add;
                notifications.OnPushReceived += pushes.Add;

                // The first notice is delivered in focus, and the second is posted and delivered
                // during the pause.
                notifications.PostLocalNotification("notif.a", "notif.b");
                Manager.Instance.DeliverDue(DateTime.Now);
                Program.Run("pause");
                notifications.PostLocalNotification("notif.c", "notif.d");
                Manager.Instance.DeliverDue(DateTime.Now);
                Program.Run("resume");
                // Only the notice delivered in focus reaches the listener.
                Assert.Equal(new[] { "notif.a" }, shown.Select(n => n.title));
                // After delivery the register keeps no entry in the Default category.
                Assert.DoesNotContain(notifications.register.notifications, n => n.category == NotificationCategory.Default);

                // one batch: the push with an unknown action is skipped, the next one still comes
                Manager.Instance.FeedReceived(new ReceivedNotification("push", "text", 901, new Dictionary<string, string> { { "action", "SELFIE" } }),
                    new ReceivedNotification("push", "text", 902, new Dictionary<string, string> { { "action", "2" } }));
                // Both pushes arrive in one batch: "SELFIE" is skipped, and the string "2" is
                // accepted and yields CONFIRM_FRIEND_CONFIRMATION.
                Assert.Equal(new[] { PushNotificationAction.CONFIRM_FRIEND_CONFIRMATION }, pushes.Select(p => p.action));
            }
        }

        [Fact]
        public void RiskAndInfoNotificationsFallOnTheirDatesAndFollowTheLanguage()
        {
            using (Game game = Player.OnIsland())
            {
                // A period from 22 to 2 crosses midnight: 1 a.m. tomorrow is inside, but 1 a.m.
                // today is before the first start.
                var night = new DayPeriod(DateTime.Today, 22, 2) { everyday = true };
                Assert.True(night.ContainsDate(DateTime.Today.AddDays(1).AddHours(1)));
                Assert.False(night.ContainsDate(DateTime.Today.AddHours(1)));
                // A one-off period in the past schedules nothing. The one tomorrow gives a single
                // notice at 10:00 that does not repeat.
                gc.scheduleService.AddRiskPeriod(new RiskPeriod { period = new DayPeriod(DateTime.Today.AddDays(-1), 10, 11) });
                gc.scheduleService.AddRiskPeriod(new RiskPeriod { period = new DayPeriod(DateTime.Today.AddDays(1), 10, 11) });
                LocalNotification risk = Assert.Single(Scheduled("notif.riskperiod.start.title"));
                Assert.Equal(DateTime.Today.AddDays(1).AddHours(10), risk.triggerDateTime);
                Assert.Equal(0, risk.intervalSeconds);

                // the shipped ones: the player saves 10 and 20 cigarettes a day
                DateTime start = gc.playerProfileService.profileData.startSevrageDate.ToLocalTime();
                // After the switch T returns titles in the new language. Finding each info notice
                // by them shows the pending notices now carry those titles.
                LangService.instance.SetCurrentLanguageByLabel("Français");
                Assert.Equal(start.AddDays(10), Assert.Single(Scheduled("notif.info.economy.title")).triggerDateTime);
                Assert.Equal(start.AddDays(5), Assert.Single(Scheduled("notif.info.cig.title")).triggerDateTime);
                // The inactivity notice falls three days from now, matched within 5 seconds.
                Assert.Equal(DateTime.Now.AddDays(3), Assert.Single(Scheduled("notif.info.inactive.title")).triggerDateTime, TimeSpan.FromSeconds(5));
                Assert.Equal(start.AddDays(7), Assert.Single(Scheduled("notif.info.elapsed.title")).triggerDateTime);
                Assert.Equal("Jouer", T("btn_play"));
            }
        }
    }
}
