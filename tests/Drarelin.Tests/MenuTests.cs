/*
 * Drives the game through its main menu and the screens it opens, checking what they show and what
 * they change. Each test starts on the island through the shared Player helpers, acts through
 * Program's clicks, taps and field setters and lets game time pass with Game.RunUntil. The static
 * properties read the live GameController singleton at each call, so they always reflect the
 * current menu, screen and profile. Several tests restart the game mid-way to check that what was
 * set persists, and the relapse tests depend on the exact order of the popups that follow the
 * craving button.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;
using Xunit;

namespace Drarelin.Tests
{
    public class MenuTests
    {
        static GameController Gc => GameController.instance;
        /// <summary>
        /// Casts the current UI handler to UIMenu, so it throws if another handler is current;
        /// tests use it only while the menu is the handler.
        /// </summary>
        static UIMenu Menu => (UIMenu)Gc.uiManager.getCurrentUIHandler();
        /// <summary>
        /// Null when no screen is open, which lets tests assert that a closed screen leaves nothing
        /// behind.
        /// </summary>
        static UIScreenDecorator Screen => Gc.uiManager.currentScreenRef != null ? Gc.uiManager.currentScreenRef.decorator : null;
        static PlayerProfileData Profile => Gc.playerProfileService.profileData;
        static string T(string key) { return key.Translate(); }

        /// <summary>On the island with the popups of the first launch closed.</summary>
        static Game OnIsland()
        {
            // The first launch brings popups that cover the island; closing them first lets each
            // test click menu buttons directly.
            Game game = Player.OnIsland();
            Player.ClosePopups(game);
            return game;
        }

        /// <summary>The player closes the game, opens it again and goes back to the island.</summary>
        static void Restart(Game game)
        {
            game.Restart();
            // After a restart the title screen comes first; the play button only exists once
            // UIHome is the handler.
            Player.Until(game, () => Gc.uiManager.getCurrentUIHandler() is UIHome, "the title screen");
            Player.Click(game, "btn_play");
            // Either state counts as arrival: a counter cinematic can play instead of plain
            // navigation right after play is pressed.
            Player.Until(game, () => Gc.IsInState<StateNavigate>() || Gc.IsInState<StateCounterCinematic>(), "the island");
            Player.ClosePopups(game);
        }

        static void Click(Game game, string name)
        {
            // Program.Click is retried each frame for up to five seconds, because the button may
            // appear only after an animation or a popup; on failure the message lists the whole
            // screen.
            Assert.True(game.RunUntil(() => Program.Click(name), 5), "nothing to click named " + name + ":\n" + game.Screen);
            // A tenth of a second more lets the click's effects, such as a screen opening, take
            // place before the caller asserts.
            game.RunUntil(() => false, 0.1f);
        }

        static string Texts(Game game)
        {
            // Only texts whose objects are active in the hierarchy are joined, one per line, so
            // hidden screens do not leak into the checks.
            return string.Join("\n", UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.text));
        }

        /// <summary>
        /// Keeps only the digits of the menu's coin label, so separators and the currency sign drop
        /// out: "500 005$" reads as 500005.
        /// </summary>
        static long Shown() { return long.Parse(new string(Menu.coinCount.text.Where(char.IsDigit).ToArray())); }

        /// <summary>The menu button, through its tutorial the first time (a popup to go through).</summary>
        static void OpenMenu(Game game)
        {
            Click(game, "btn_menu");
            // The menu's first opening goes through a tutorial popup; btn1 is clicked each frame
            // to go through it, and the trailing false keeps a successful click from ending the
            // wait, which ends only when the menu is really open.
            Assert.True(game.RunUntil(() => Gc.menuOpen || Program.Click("btn1") && false, 10), game.Screen);
            // The panel is fully slid out when its x equals minus its own width; any earlier frame
            // would catch it mid-slide.
            Assert.True(game.RunUntil(() => Menu.menuPanel.anchoredPosition.x == -Menu.menuPanel.sizeDelta.x, 1));
        }

        /// <summary>
        /// Opens the menu, checks the coin counter's two behaviours, opens and closes each menu
        /// screen, then shuts the menu with a tap outside it.
        /// </summary>
        [Fact]
        public void TheMenuSlidesOpenPausingTheGameItsButtonsOpenTheScreensAndATapShutsIt()
        {
            using (Game game = OnIsland())
            {
                OpenMenu(game);
                Assert.True(Gc.freezGame);
                // a lower count shows at once, a gain counts up over a second
                CoinService coins = Gc.services.GetService<CoinService>(true);
                // Setting a lower count must show at once, with no count-up: 5 coins read "5$"
                // right away.
                coins.SetCoins(5);
                Assert.Equal("5$", Menu.coinCount.text);
                coins.AddCoins(ActivityName.Course, 500000, CountUpdateType.MANUAL_ADD);
                double target = coins.COINS;
                // After 0.2 s of the one-second count-up the shown value must still be more than
                // 100000 below the target, proving it animates rather than jumps.
                game.RunUntil(() => false, 0.2f);
                Assert.True(Shown() < target - 100000, Menu.coinCount.text);
                Assert.True(game.RunUntil(() => Shown() >= target, 1.5f), Menu.coinCount.text);
                Assert.EndsWith("$/sec", Menu.coinRateText.text);

                // Each entry pairs a button's object name with the screen type it opens and the
                // title key to expect; the friends screen has no title to check, hence null.
                var screens = new (string button, Type screen, string title)[] {
                    ("btn_profil", typeof(UIProfile), "profile.title"), ("btn_success", typeof(UISuccessScreen), "success.title"),
                    ("btn_progress", typeof(UIProgressScreen), "prog.title"), ("btn_friends", typeof(UIFriendsMenu), null),
                    ("btn_settings", typeof(UISettings), "settings.title") };
                foreach (var s in screens)
                {
                    // The visible label is clicked, not the object: "btn_profil" uses the
                    // "menu.profil" key, others drop the "btn_" prefix, so "btn_success" becomes
                    // "menu.success".
                    Click(game, T(s.button == "btn_profil" ? "menu.profil" : "menu." + s.button.Substring(4)));
                    Assert.IsType(s.screen, Screen);
                    // While a screen is open the menu is hidden, and it must come back once the
                    // screen's close button is clicked.
                    Assert.False(Menu.visible);
                    if (s.title != null) Assert.Equal(T(s.title), Gc.uiManager.currentScreenRef.title.text);
                    Click(game, "btn_close");
                    Assert.Null(Gc.uiManager.currentScreenRef);
                    Assert.True(Menu.visible);
                }

                Click(game, T("menu.help"));
                // Help opens a URL rather than a screen, so the check reads
                // Application.lastOpenedURL.
                Assert.Contains("TutoPDF", Application.lastOpenedURL);

                // A tap at 10,10 lands outside the panel, which must slide back to x 0 and
                // unfreeze the game.
                Program.Run("tap 10 10");
                Assert.True(game.RunUntil(() => Menu.menuPanel.anchoredPosition.x == 0, 1));
                Assert.False(Gc.freezGame || Gc.menuOpen);
            }
        }
        /// <summary>
        /// The profile screen must show the pseudo, the coin count set just before, zero victories
        /// and relapses for a new player, and the cat's colour in two places.
        /// </summary>
        [Fact]
        public void TheProfileShowsTheNameCoinsStatsFriendsAndCatColour()
        {
            using (Game game = OnIsland())
            {
                OpenMenu(game);
                Gc.services.GetService<CoinService>(true).SetCoins(1234);
                Click(game, T("menu.profil"));
                UIProfileBody body = UnityEngine.Object.FindObjectOfType<UIProfileBody>();
                Assert.Equal(Profile.pseudo, body.profileName.text);
                Assert.Equal("1234", new string(body.coinText.text.Where(char.IsDigit).ToArray()));
                Assert.Equal("0", body.victoryCountText.text);
                Assert.Equal("0", body.craquageCountText.text);
                // The success count shown is the sum of the scheduler's valid success events and
                // the game's valid successes.
                Assert.Equal((Gc.scheduleService.scheduler.validSuccessEvents.Count + Gc.gameSuccess.validSuccesses.Count).ToString(), body.successCountText.text);
                // The friends count may arrive after the screen opens, so it is polled for up to
                // five seconds.
                Assert.True(game.RunUntil(() => body.friendsCountText.text == "0", 5));
                // The patch colour is rebuilt from the profile hue, the drarelin material's "_sat"
                // value and full brightness; both images must match it exactly.
                Color cat = Color.HSVToRGB(Profile.drarelinHue, DrarelinController.instance.drarelinMaterial.GetFloat("_sat"), 1);
                Assert.Equal(cat, GameObject.Find("catHeadPatch").GetComponent<Image>().color);
                Assert.Equal(cat, GameObject.Find("ImageProfilPatch").GetComponent<Image>().color);
            }
        }

        /// <summary>
        /// Moves the quit date back three days, then checks the progress counters, the risk screen
        /// link, and that the B2B game type shows the same screen.
        /// </summary>
        [Fact]
        public void TheProgressScreenCountsTheDaysMoneyAndCigarettesAndOpensTheRiskPeriods()
        {
            using (Game game = OnIsland())
            {
                // Three days earlier makes every counter a clean multiple of three: days 3, money
                // 3 × moneySavedPerDay, cigarettes 3 × cigPerDay.
                Profile.startSevrageDate = Profile.startSevrageDate.AddDays(-3);
                Click(game, T("menu.progress"));
                string texts = Texts(game);
                // Values are wrapped in a colour tag built from the UI manager's blue, preceded by
                // a space, as the screen formats them.
                string blue = " <color=" + Gc.uiManager.blue.ToRGBHex() + ">";
                Assert.Contains(T("prog.label.daysnotsmoking") + blue + "3</color>", texts);
                // The sevrage label's "$" is replaced by the pseudo, and the date is shown in
                // local time as dd/MM/yyyy.
                Assert.Contains(T("prog.label.sevrage").Replace("$", Profile.pseudo) + blue + Profile.startSevrageDate.ToLocalTime().ToString("dd/MM/yyyy"), texts);
                // Splitting into lines makes the money and cigarette checks match whole text
                // elements, not digits buried in another number.
                Assert.Contains((3 * Profile.moneySavedPerDay).ToString("F2") + T("symbol_currency"), texts.Split('\n'));
                Assert.Contains((3 * Profile.cigPerDay).ToString(), texts.Split('\n'));
                // The gauge percent is three days over nbJours, times 100, floored: with nbJours
                // 30 it would read 10%.
                Assert.Contains("text Value: " + Mathf.FloorToInt(300f / Gc.gameSettings.nbJours) + "%", game.Screen);

                Click(game, T("risk.button"));
                Assert.IsType<UIRisksScreen>(Screen);
                Click(game, "btn_back");
                Assert.IsType<UIProgressScreen>(Screen);

                // the B2B build shows the standard screen too
                Click(game, "btn_close");
                // The game type is switched at run time; the progress screen opened afterwards
                // must still show the same cigarette count and risk button.
                Gc.gameSettings.gameType = GameType.DRARELIN_B2B;
                Click(game, T("menu.progress"));
                Assert.Contains((3 * Profile.cigPerDay).ToString(), Texts(game).Split('\n'));
                Click(game, T("risk.button"));
                Assert.IsType<UIRisksScreen>(Screen);
            }
        }

        /// <summary>
        /// Builds a bare scene with a camera and a sprite outside the game, to check
        /// FitSpritePerspective's scale and orientation on its own.
        /// </summary>
        [Fact]
        public void AFittedSpriteShowsWholeAndFacesTheCamera()
        {
            // A fresh temporary directory gives the engine an empty data folder for this test.
            Engine.Reset(System.IO.Directory.CreateTempSubdirectory("drarelin-").FullName);
            Camera cam = new GameObject("cam").AddComponent<Camera>();
            GameObject go = new GameObject("backdrop");
            // A 100 by 400 texture at 100 pixels per unit makes a sprite 1 unit wide and 4 units
            // tall.
            go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(100, 400), new Rect(0, 0, 100, 400), new Vector2(0.5f, 0.5f), 100);
            FitSpritePerspective fit = go.AddComponent<FitSpritePerspective>();
            (fit.cam, fit.distance, fit.fill) = (cam, 10, false);
            Engine.Step();
            // a 1x4 sprite in a portrait view: the height decides
            Assert.Equal(2f * 10 * Mathf.Tan(30 * Mathf.Deg2Rad) / 4, go.transform.localScale.y, 3);
            // A dot product above 0.99 means the sprite's forward axis lies within about 8° of the
            // camera's.
            Assert.True(Vector3.Dot(go.transform.forward, cam.transform.forward) > 0.99f);
            Engine.Quit();
        }

        static LocalNotification[] RiskNotifications()
        {
            // Risk-period notifications are told apart from others by their translated start
            // title.
            return Manager.Instance.scheduled.Where(n => n.title == T("notif.riskperiod.start.title")).ToArray();
        }

        /// <summary>
        /// Turns notifications off in settings, restarts, and checks the choice was saved and
        /// nothing is scheduled.
        /// </summary>
        [Fact]
        public void NotificationsSwitchedOffInSettingsStayOffAfterARestart()
        {
            using (Game game = OnIsland())
            {
                Click(game, "btn_settings");
                // Notifications start on, so the toggle change below is a real switch.
                Assert.Contains("toggle notifications: on", game.Screen);
                Assert.True(Program.Set("notifications", "off"));
                Restart(game);
                Assert.False(NotificationController.instance.AreNotificationsEnabled);
                Assert.Empty(Manager.Instance.scheduled);
            }
        }

        /// <summary>
        /// Creates a risk period through the editor with times and a date, checks it survives a
        /// restart, renames it with the repeat turned off, then deletes it, following the matching
        /// notifications at each step.
        /// </summary>
        [Fact]
        public void ARiskPeriodIsAddedKeptEditedAndDeleted()
        {
            using (Game game = OnIsland())
            {
                Click(game, T("menu.progress"));
                Click(game, T("risk.button"));
                Click(game, T("risk.add"));
                Assert.True(Program.Set("InputField", "Morning coffee"));
                Assert.True(Program.Set("notes", "Take a walk"));
                Assert.True(Program.Set("Toggle", "on"));
                Click(game, "TimeButton");
                TimePickerPopup picker = UnityEngine.Object.FindObjectOfType<TimePickerPopup>();
                // The start hour expected after one hourUp click, wrapping at midnight: 23 becomes
                // 0.
                int hour = (picker.Hour + 1) % 24;
                Click(game, "hourUp"); // to the end's hour, its minute after the end's :00
                if (picker.Minute == 0) Click(game, "minuteUp");
                Click(game, "btn_ok");
                Assert.Null(UnityEngine.Object.FindObjectOfType<TimePickerPopup>());
                DayPeriod times = ((UIRiskEditor)Screen).tempPeriod.period;
                // The editor must keep the end exactly five minutes after the start, compared in
                // minutes since midnight.
                Assert.True(times.endHour * 60 + times.endMinute == times.startHour * 60 + times.startMinute + 5, times.endHour + ":" + times.endMinute);
                // an earlier day, then later again but not past today
                Click(game, "CalendarButton");
                // The date picker opens on today; two dayDown clicks then set the date two days
                // back.
                Assert.Equal(DateTime.Today, UnityEngine.Object.FindObjectOfType<DatePickerPopup>().Date);
                Click(game, "dayDown");
                Click(game, "dayDown");
                Click(game, "btn_ok");
                Assert.Contains("input dateInput: " + DateTime.Today.AddDays(-2).ToString("dd/MM/yyyy"), game.Screen);
                Click(game, "CalendarButton");
                // Three dayUp clicks from two days back would pass today; the picker must stop at
                // today.
                for (int i = 0; i < 3; i++) Click(game, "dayUp");
                Assert.Equal(DateTime.Today, UnityEngine.Object.FindObjectOfType<DatePickerPopup>().Date);
                Click(game, "btn_ok");
                Click(game, T("risk.edit.btnvalider"));
                Assert.IsType<UIRisksScreen>(Screen);
                // The list item shows the period's name in upper case.
                Assert.Contains("item risquemenuitem(Clone): MORNING COFFEE", game.Screen);
                // With the everyday toggle on, one notification repeats every 86400 seconds, one
                // day.
                Assert.Equal(86400, Assert.Single(RiskNotifications()).intervalSeconds);

                Restart(game);
                RiskPeriod rp = Assert.Single(Gc.scheduleService.riskPeriods.periods);
                // After a restart the stored period keeps the name and note as typed, the start
                // hour chosen, everyday on and today's date.
                Assert.Equal(("Morning coffee", "Take a walk", hour, true, DateTime.Today), (rp.name, rp.note, rp.period.startHour, rp.period.everyday, rp.period.startDate.Value));

                Click(game, T("menu.progress"));
                Click(game, T("risk.button"));
                Click(game, "risquemenuitem(Clone)");
                Click(game, T("risk.edit.btnEdit"));
                Assert.Contains("input titleInput: Morning coffee", game.Screen);
                Assert.True(Program.Set("InputField", "Evening drink"));
                Assert.True(Program.Set("Toggle", "off"));
                Click(game, T("risk.edit.btnvalider"));
                Assert.Contains("item risquemenuitem(Clone): EVENING DRINK", game.Screen);
                Assert.Equal("Evening drink", Assert.Single(Gc.scheduleService.riskPeriods.periods).name);
                // With everyday off, every matching notification has a zero interval, so none
                // repeats.
                Assert.All(RiskNotifications(), n => Assert.Equal(0, n.intervalSeconds));

                Click(game, T("risk.edit.btnSuppr"));
                Assert.Empty(Gc.scheduleService.riskPeriods.periods);
                Assert.DoesNotContain("risquemenuitem", game.Screen);
                Assert.Empty(RiskNotifications());
            }
        }

        /// <summary>
        /// A success triggered before a restart must still be listed after it, along with every
        /// valid success event.
        /// </summary>
        [Fact]
        public void TheSuccessScreenListsTheSuccessesWonAlsoAfterARestart()
        {
            using (Game game = OnIsland())
            {
                // Twenty total clicks on the run must award the success whose title is checked
                // below.
                Gc.gameSuccess.TriggerSuccess(ActivityName.Course, GameSuccessType.TOTAL_CLICKS, 20);
                Restart(game);
                Click(game, T("menu.success"));
                string[] texts = Texts(game).Split('\n');
                Assert.Contains(T("event.gs21.title"), texts);
                foreach (PopupEventData e in Gc.scheduleService.scheduler.validSuccessEvents) Assert.Contains(e.title, texts);
                // The "no success" text must be absent once any success is listed.
                Assert.DoesNotContain(T("success.none"), texts);
            }
        }

        /// <summary>
        /// Credits hide the UI and camera control while they run; their back button must bring both
        /// back and return to navigation.
        /// </summary>
        [Fact]
        public void TheCreditsCoverTheGameAndTheirBackButtonReturnsToIt()
        {
            using (Game game = OnIsland())
            {
                OpenMenu(game);
                Click(game, T("menu.credits"));
                // The credits take over by deactivating the UI manager's object, which takes up to
                // two seconds.
                Assert.True(game.RunUntil(() => !Gc.uiManager.gameObject.activeSelf, 2));
                Assert.False(Gc.menuOpen || Gc.cameraControl.gameObject.activeSelf);
                Assert.Contains("text CreditsText: " + T("credits.text"), game.Screen);
                Click(game, T("btn_back"));
                // The credits container is destroyed on leaving, which is what marks the return.
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<creditsContainerScript>() == null, 2));
                Assert.True(Gc.uiManager.gameObject.activeSelf && Gc.cameraControl.gameObject.activeSelf);
                Assert.True(Gc.IsInState<StateNavigate>());
            }
        }

        /// <summary>
        /// Disconnecting shows a confirmation popup: cancelling keeps the menu, confirming goes to
        /// the log-in screen.
        /// </summary>
        [Fact]
        public void LoggingOutAsksFirstThenReturnsToTheLogIn()
        {
            using (Game game = OnIsland())
            {
                Click(game, T("menu.disconnect"));
                Assert.Contains("text PopupMessage: " + T("pop.deco.desc"), game.Screen);
                Click(game, T("pop.accountdelete.cancel"));
                Assert.True(game.RunUntil(() => !Gc.uiManager.popupManager.hasActivePopup, 2));
                // After cancelling, the menu must still be the current handler.
                Assert.IsType<UIMenu>(Gc.uiManager.getCurrentUIHandler());

                Click(game, T("menu.disconnect"));
                Assert.Contains("button btn1: " + T("pop.deco.btn.deco"), game.Screen);
                Click(game, "btn1");
                Player.Until(game, () => Gc.uiManager.getCurrentUIHandler() is UILogin, "the log-in screen");
            }
        }

        /// <summary>
        /// Shortens the craving to four seconds and holds out to the end, which must count one
        /// victory and reset the button.
        /// </summary>
        [Fact]
        public void ACravingHeldOutToTheEndOfItsTimerIsAVictory()
        {
            using (Game game = OnIsland())
            {
                Gc.cravingControl.cravingDuration = 4f;
                Click(game, "btn_craquage");
                Assert.Equal(CravingState.CRAVING, Gc.cravingControl.GetState());
                // During a craving the big button's label switches to the second craving text.
                Assert.Equal(T("menu.craquage2"), Menu.craquageButtonLabel.text);
                game.RunUntil(() => false, 2f);
                // Halfway through the four seconds the timer's fill is 0.5, checked to one decimal
                // place.
                Assert.Equal(0.5f, Menu.bigButtonTimer.image.fillAmount, 1);
                // The timer's colour is the gradient sampled at the arc's length, so it changes as
                // time runs down.
                Assert.Equal(Menu.timerColors.Evaluate(Menu.bigButtonTimer.arcLength), Menu.bigButtonTimer.image.color);
                Assert.True(game.RunUntil(() => Gc.cravingControl.GetState() == CravingState.IDLE, 3f));
                // A craving that reaches IDLE on its own counts as one success in the profile.
                Assert.Equal(1, Profile.cravingSuccessCounter);
                Assert.Equal(T("menu.craquage1"), Menu.craquageButtonLabel.text);
            }
        }

        /// <summary>Closes the popups of the game's events until a relapse popup shows.</summary>
        static void UntilRelapsePopup(Game game)
        {
            // Each frame, any other popup, such as an event popup, is dismissed with btn1; the
            // wait ends only when the relapse popup named "craquage1" is the active one.
            Assert.True(game.RunUntil(() => {
                UIPopupData p = Gc.uiManager.popupManager.activePopup;
                if (p != null && p.name != "craquage1") Program.Click("btn1");
                return p != null && p.name == "craquage1";
            }, 5), game.Screen);
        }

        /// <summary>The craving button pressed during a craving, then these buttons of the relapse popups.</summary>
        static void Relapse(Game game, params string[] popupButtons)
        {
            // The craving button is pressed once; each listed button then answers the next relapse
            // popup, in order.
            Click(game, "btn_craquage");
            foreach (string b in popupButtons)
            {
                UntilRelapsePopup(game);
                Click(game, b);
            }
        }

        static void Answer(Game game)
        {
            // The relapse questionnaire has five questions, each shown with its title and answered
            // with the OK label.
            Assert.True(game.RunUntil(() => Screen is UIQestionsCraquage, 2), game.Screen);
            for (int q = 1; q <= 5; q++)
            {
                Assert.Contains(T("craquage.q" + q + ".title"), game.Screen);
                Click(game, T("label_ok"));
            }
        }

        /// <summary>
        /// Starting four days into the quit, a single cigarette moves the counter back one day and
        /// a confirmed relapse two more, each counted by its own event.
        /// </summary>
        [Fact]
        public void ARelapseAsksThenSetsTheCounterBackADayForOneCigaretteAndTwoForARelapse()
        {
            using (Game game = OnIsland())
            {
                Profile.startSevrageDate = Profile.startSevrageDate.AddDays(-4);
                int minor = 0, major = 0;
                // The static events are counted to check that one relapse raises exactly one minor
                // or one major event.
                GameController.OnCraquageMinor += () => minor++;
                GameController.OnCraquageMajor += () => major++;

                // The first press starts a craving; Relapse with no buttons then presses it again
                // during that craving.
                Click(game, "btn_craquage");
                Relapse(game);
                UntilRelapsePopup(game);
                Assert.Contains("text PopupMessage: " + T("pop.craque.message1").Replace("$pseudo", Profile.pseudo), game.Screen);
                // Confirming the one-cigarette message leads to the questionnaire, after which no
                // screen stays open.
                Click(game, "btn1");
                Answer(game);
                Assert.Null(Gc.uiManager.currentScreenRef);
                // One day back, one relapse day recorded, one minor event, no major, craving over.
                Assert.Equal((1d, 1, 1, 0, CravingState.IDLE), (Profile.craquageDayDelta, Gc.scheduleService.craquages.days.Count, minor, major, Gc.cravingControl.GetState()));

                // more than one: the relapse popup, cancelled, goes back to the craving
                Click(game, "btn_craquage");
                // btn2 on the first popup picks more than one cigarette, which brings a second
                // message with the count 2.
                Relapse(game, "btn2");
                UntilRelapsePopup(game);
                Assert.Contains("text PopupMessage: " + T("pop.craque.message2").Replace("$", "2"), game.Screen);
                Click(game, "btn2");
                // Cancelling that second popup returns to the running craving instead of recording
                // anything.
                Assert.Equal(CravingState.CRAVING, Gc.cravingControl.GetState());

                // confirmed, then the questionnaire left and confirmed again
                Relapse(game, "btn2", "btn1");
                Assert.True(game.RunUntil(() => Screen is UIQestionsCraquage, 2));
                // Leaving the questionnaire with close brings the relapse popup back, so the
                // relapse is confirmed a second time.
                Click(game, "btn_close");
                UntilRelapsePopup(game);
                Click(game, "btn1");
                Answer(game);
                // The relapse adds two days to the earlier one, 3 in all, a second relapse day and
                // one major event.
                Assert.Equal((3d, 2, 1, 1, CravingState.IDLE), (Profile.craquageDayDelta, Gc.scheduleService.craquages.days.Count, minor, major, Gc.cravingControl.GetState()));
            }
        }
    }
}
