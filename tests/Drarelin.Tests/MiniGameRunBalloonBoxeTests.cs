/*
 * Plays the run, balloon and boxing mini-games through simulated touches and checks their gains,
 * gauges and exits. InGame sets the account's age on the test server, restarts, goes from the
 * island through the activity's card into the mini-game, and seeds Unity's random generator so
 * spawns repeat. Tests watch coins through CoinService's OnCountUpdate, filtered by update type,
 * and leave through the back button with Leave, which checks the island is back and no coins were
 * lost. Popups can come at any time, so nearly every wait loop closes them with btn1 before
 * acting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using Xunit;

namespace Drarelin.Tests
{
    public class MiniGameRunBalloonBoxeTests
    {
        static GameController Gc => GameController.instance;
        static CoinService Coins => Gc.services.GetService<CoinService>(true);
        /// <summary>
        /// Looks up the activity's manager in the static list; a missing activity throws.
        /// </summary>
        static ActivityManager Manager(ActivityName a) => ActivityManager.activityManagerList[a];

        /// <summary>
        /// A player whose account began days ago (45: the run, the balloon and the boxing are open),
        /// in the mini-game of the activity, entered from its card; settled: once no popup comes.
        /// </summary>
        static Game InGame(ActivityName activity, int days = 45, bool settle = true)
        {
            Game game = Player.OnTitle();
            // The creation time sent is days ago in Unix seconds; the server's player/set_values
            // endpoint stores it for the profile's usid.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> {
                { "usid", Gc.playerProfileService.profileData.usid },
                { "creation_time", DateTimeOffset.UtcNow.AddDays(-days).ToUnixTimeSeconds().ToString() } });
            using (var http = new HttpClient()) http.PostAsync(Player.Server.Url + "player/set_values", form).Result.EnsureSuccessStatusCode();
            // The restart makes the game load the account with its new age, which decides which
            // activities are open.
            game.Restart();
            // Program.Click returns true once clicked, so the wait ends as soon as the play button
            // is there and pressed.
            Player.Until(game, () => Program.Click("btn_play"), "the title's play button");
            Player.Until(game, () => Gc.IsInState<StateNavigate>(), "the island");
            ClosePopups(game);
            // the day's popups may still come: the player closes them and taps again
            Player.Until(game, () =>
            {
                if (Gc.uiManager.popupManager.hasActivePopup) Program.Click("btn1");
                else if (Gc.IsInState<StateNavigate>()) Do("tap HitBoxes/" + activity);
                return Gc.IsInState<StateActivityWide>();
            }, "the card");
            Player.Click(game, "btn_play");
            Player.Until(game, () =>
            {
                if (Gc.uiManager.popupManager.hasActivePopup) Program.Click("btn1"); // its help, before a first game
                // The mini-game is running once the manager has a behaviour; a help popup before a
                // first game is closed meanwhile.
                return Manager(activity).behaviour != null;
            }, "the mini-game");
            if (settle) ClosePopups(game);
            // Seeding Unity's random generator with a fixed value makes spawns repeat the same way
            // on each run.
            UnityEngine.Random.InitState(8);
            return game;
        }

        /// <summary>Closes the popups that come (news, successes, the game's help) till none comes for 3 seconds.</summary>
        static void ClosePopups(Game game)
        {
            while (game.RunUntil(() => Gc.uiManager.popupManager.hasActivePopup, 3)) Player.Click(game, "btn1");
        }

        /// <summary>
        /// Runs one Program action with the console captured, and fails if the output contains "?
        /// nothing".
        /// </summary>
        static void Do(string action)
        {
            var old = Console.Out;
            var w = new System.IO.StringWriter();
            Console.SetOut(w);
            // The console is put back even when the action throws.
            try { Program.Run(action); } finally { Console.SetOut(old); }
            Assert.DoesNotContain("? nothing", w.ToString());
        }

        /// <summary>The coins that the game adds from now on, of one kind (MANUAL_ADD: what the player wins).</summary>
        static List<double> Gains(CountUpdateType type)
        {
            // The list keeps filling with each matching increment for the rest of the test, so
            // callers read it after acting.
            var list = new List<double>();
            Coins.OnCountUpdate += (coins, inc, t, activity) => { if (t == type) list.Add(inc); };
            return list;
        }

        static void Leave(Game game, ActivityName activity)
        {
            // Coins are read before leaving; leaving must not cost any.
            double coins = Coins.COINS;
            Player.Click(game, "btn_activity_back");
            Player.Until(game, () => Gc.IsInState<StateNavigate>(), "the island");
            Assert.Null(Manager(activity).behaviour);
            Assert.DoesNotContain("btn_activity_back", game.Screen);
            Assert.True(Coins.COINS >= coins);
        }

        /// <summary>
        /// Starts a run on a fresh account, taps empty ground for gains, upgrades the activity, and
        /// leaves.
        /// </summary>
        [Fact]
        public void AMiniGamesScreenUpgradesItAndItsBackButtonLeavesForTheIslandWithTheCoins()
        {
            using (Game game = InGame(ActivityName.Course, 0))
            {
                ActivityManager course = Manager(ActivityName.Course);
                Assert.Contains("button btn_activity_back: <", game.Screen);
                var won = Gains(CountUpdateType.MANUAL_ADD);
                // The screen ray at 540,300 hits nothing, so the taps below test the run's own tap
                // handling.
                Assert.False(Gc.cameraControl.CastScreenRay(new Vector2(540, 300)).Key);
                Do("tap 540 300"); // nothing there: a run's step all the same
                Do("tap 540 300");
                // Each of the two taps pays exactly the activity's manual gain, in order.
                Assert.Equal(new[] { course.activityService.manualGain, course.activityService.manualGain }, won);
                Assert.Contains("text CoinTextPop(Clone): +5\n", game.Screen); // a tap pays whole coins
                Assert.Contains("slider Jauge: 2", game.Screen);

                // The price of the level after 1; coins added with FORCE_UPDATE stay out of the
                // MANUAL_ADD gains list.
                double price = course.activityLDParams.getNextLevelPrice(1);
                if (Coins.COINS < price) Coins.AddCoins(ActivityName.Course, price, CountUpdateType.FORCE_UPDATE);
                var spent = Gains(CountUpdateType.REMOVE);
                Player.Click(game, "btn_activity_upgrade");
                Assert.Equal(2, course.activityLDParams.getLevel());
                // The upgrade removes the price exactly once.
                Assert.Equal(new[] { price }, spent);
                Leave(game, ActivityName.Course);
            }
        }

        /// <summary>
        /// Fills the run's gauge with five-finger taps until a butterfly flies, catches it with a
        /// held touch, then checks a launched butterfly outlives the round.
        /// </summary>
        [Fact]
        public void TapsFillTheRunsGaugeThatSendsAButterflyForAHeldTouchToCatch()
        {
            using (Game game = InGame(ActivityName.Course, 0))
            {
                var run = (RunBehaviour)Manager(ActivityName.Course).behaviour;
                var service = (RunService)run.activityManager.activityService;
                // A flying butterfly is a "Papillon…(Clone)" with a collider whose screen x is
                // past 100.
                Func<GameObject> flying = () => UnityEngine.Object.FindObjectsOfType<BoxCollider>().Select(c => c.gameObject)
                    .FirstOrDefault(go => go.name.StartsWith("Papillon") && go.name.EndsWith("(Clone)") && Camera.main.WorldToScreenPoint(go.transform.position).x > 100);
                // five fingers at a time, till the full gauge sends the butterfly; popups (successes) closed
                Assert.True(game.RunUntil(() =>
                {
                    if (Gc.uiManager.popupManager.hasActivePopup) Program.Click("btn1");
                    for (int finger = 0; finger < 5; finger++) EasyTouch.FeedTap(new Vector2(540, 300), finger);
                    // Each loop feeds five taps and advances one frame, so the gauge fills fast
                    // while popups are closed between frames.
                    Program.Frame();
                    return flying() != null && !Gc.uiManager.popupManager.hasActivePopup;
                }, 10), game.Screen);
                GameObject butterfly = flying();
                // One more frame lets the fingers of the last taps lift before the hold.
                Program.Frame(); // the last taps' fingers up
                var won = Gains(CountUpdateType.MANUAL_ADD);
                Player.Until(game, () =>
                {
                    // a popup coming (a multiplier...) is closed and the touch taken again
                    if (Gc.uiManager.popupManager.hasActivePopup && Program.Click("btn1")) EasyTouch.FeedTouchUp();
                    else EasyTouch.FeedTouchDown(Camera.main.WorldToScreenPoint(butterfly.transform.position));
                    Program.Frame();
                    // The touch is pressed on the butterfly's screen position each frame, as it
                    // moves, until one catch is counted.
                    return service.caughtButterflies == 1;
                }, "the catch");
                var courseLD = (CourseLD)run.activityManager.activityLDParams;
                // The character after the eight letters of "Papillon" is a digit from 1;
                // subtracting '1' gives the index: "Papillon2(Clone)" selects papillons[1].
                PapillonDef kind = courseLD.papillons[butterfly.name[8] - '1'];
                // The reward uses the global multiplier but never less than 1.
                Assert.Contains(courseLD.getPapillonCaptureReward(kind, Math.Max(1, service.GetGlobalGPCMultiplier())), won);
                // The reward text shows a plus sign, a number starting at 1 to 9, optional
                // separators or suffix letters, and an exclamation mark.
                Assert.Matches(new Regex(@"text Text: \+[1-9][0-9 ,.A-Z]*!"), game.Screen);
                EasyTouch.FeedTouchUp();

                // a flight longer than the round: when the round's time runs out, the waiting butterfly goes, the flying one flies on
                courseLD.butterflyTweenTime = 30;
                Func<GameObject[]> butterflies = () => UnityEngine.Object.FindObjectsOfType<BoxCollider>().Select(c => c.gameObject)
                    .Where(go => go.name.StartsWith("Papillon") && go.name.EndsWith("(Clone)")).ToArray();
                Player.Until(game, () => butterflies().Length == 1, "one butterfly waiting");
                GameObject launched = butterflies()[0];
                Player.Until(game, () =>
                {
                    if (Gc.uiManager.popupManager.hasActivePopup) Program.Click("btn1");
                    for (int finger = 0; finger < 5; finger++) EasyTouch.FeedTap(new Vector2(540, 300), finger);
                    Program.Frame();
                    return butterflies().Length == 2;
                }, "the launch");
                UnityEngine.UI.Slider timer = run.commonActivityUI.barUI.gameTimer;
                float left = timer.value;
                // The round timer's value rising again marks the next round; the previous value is
                // kept across frames to see it.
                Player.Until(game, () => { bool next = timer.value > left; left = timer.value; return next; }, "the next round");
                Assert.False(launched == null);
                // Two butterflies remain: the launched one still flies on, and a new one waits for
                // the next round.
                Assert.Equal(2, butterflies().Length);
            }
        }

        /// <summary>Steers the balloon towards the next coin or letter ahead (letters only when asked) till done holds.</summary>
        static void Steer(Game game, BalloonBehaviour balloon, bool lettersOnly, Func<bool> done, string what)
        {
            // Positions are compared in the plane's local space, the balloon's parent, so x is
            // distance ahead and y height.
            Transform plane = balloon.montgolfiereGO.transform.parent;
            float lastY = 0;
            Player.Until(game, () =>
            {
                // Targets are collected each frame, nearest first, among those from 1.5 behind to
                // 20 ahead; with none, the zero vector comes back.
                Vector3 next = UnityEngine.Object.FindObjectsOfType<Collider>()
                    .Where(c => c.name.EndsWith("(Clone)") && (c.name.StartsWith("Lettre_") || !lettersOnly && c.name.StartsWith("PIECE")))
                    .Select(c => plane.InverseTransformPoint(c.transform.position)).Where(p => p.x > -1.5f && p.x < 20f)
                    .OrderBy(p => p.x).FirstOrDefault();
                float y = balloon.montgolfiereGO.transform.localPosition.y;
                if (Gc.uiManager.popupManager.hasActivePopup) Program.Click("btn1"); // a meeting may come
                // Holds while the target is above the balloon after allowing for eight frames of
                // its current climb: target at 5, balloon at 3 rising 0.3 a frame gives 5 − 3 −
                // 2.4 < 0, so it lets go.
                if (next != default(Vector3) && next.y - y - 8 * (y - lastY) > 0) EasyTouch.FeedTouchDown(new Vector2(540, 900));
                else EasyTouch.FeedTouchUp();
                lastY = y;
                Program.Frame();
                return done();
            }, what);
        }

        /// <summary>
        /// Checks that holding lifts the balloon and releasing brings it back down, that coins
        /// taken pay the manual gain, and that a finished word brings the full coin pattern.
        /// </summary>
        [Fact]
        public void TheBalloonRisesWhileHeldTakesWhatItTouchesAndAFullWordBringsCoinsEverywhere()
        {
            using (Game game = InGame(ActivityName.Mongolfiere))
            {
                var balloon = (BalloonBehaviour)Manager(ActivityName.Mongolfiere).behaviour;
                var service = (BalloonService)balloon.activityManager.activityService;
                Player.Until(game, () => balloon.scrollingClouds != null, "the ride");
                Transform b = balloon.montgolfiereGO.transform;
                game.RunUntil(() => false, 3);
                // Three seconds of release first let the balloon settle at its lowest height.
                float bottom = b.localPosition.y;
                EasyTouch.FeedTouchDown(new Vector2(540, 900));
                game.RunUntil(() => false, 0.5f);
                Assert.True(b.localPosition.y > bottom + 1);
                EasyTouch.FeedTouchUp();
                game.RunUntil(() => false, 3);
                // After release and three seconds the balloon must be back at exactly the same
                // height.
                Assert.Equal(bottom, b.localPosition.y);

                var paid = new List<bool>(); // each coin taken pays the manual gain, whole coins
                Coins.OnCountUpdate += (coins, inc, type, activity) => { if (type == CountUpdateType.MANUAL_ADD) paid.Add(inc == service.manualGain && inc >= 1); };
                // The multiplier reaching 2 means a coin pattern was fully taken, which shows the
                // "Good!" bonus text.
                Steer(game, balloon, false, () => service.ActivityMultiplier >= 2, "a pattern fully taken");
                Assert.Contains("text BonusText: Good!", game.Screen);
                Assert.NotEmpty(paid);
                Assert.All(paid, Assert.True);

                // Steering for letters only, until one whole word is collected.
                Steer(game, balloon, true, () => service.totalKongCollected == 1, "the word");
                Player.Until(game, () => UnityEngine.Object.FindObjectsOfType<CoinPatternObject>().Any(p => p.name == "CoinPattern Plein"), "the full pattern");
                Leave(game, ActivityName.Mongolfiere);
            }
        }

        /// <summary>
        /// After leaving the balloon the camera tweens back to the island; a tap on the run's hit
        /// box must then open the run's card.
        /// </summary>
        [Fact]
        public void AfterARideTheCameraGoesBackToTheIslandWhereATapOpensTheRun()
        {
            using (Game game = InGame(ActivityName.Mongolfiere))
            {
                var balloon = (BalloonBehaviour)Manager(ActivityName.Mongolfiere).behaviour;
                Player.Until(game, () => balloon.scrollingClouds != null, "the ride");
                Leave(game, ActivityName.Mongolfiere);
                // The hit box is tapped only once the camera has stopped moving.
                Player.Until(game, () => !Gc.cameraControl.isTweening, "the camera back");
                Do("tap HitBoxes/" + ActivityName.Course);
                Player.Until(game, () => Gc.IsInState<StateActivityWide>(), "the run's card");
                Assert.Contains("The run", game.Screen);
            }
        }

        /// <summary>
        /// Leaves right after entering, before popups are settled, and checks the balloon object is
        /// still where it started.
        /// </summary>
        [Fact]
        public void LeavingTheBalloonBeforeItHasRisenEndsTheRide()
        {
            using (Game game = InGame(ActivityName.Mongolfiere, 45, false))
            {
                BaseActivityObject balloon = Manager(ActivityName.Mongolfiere).activityObject;
                Vector3 place = balloon.transform.position;
                Leave(game, ActivityName.Mongolfiere);
                Assert.Equal(place, balloon.transform.position);
            }
        }

        [Fact]
        public void BoxingNotesAreHitOnTheirSideAFullGaugeBringsTheBerserkBarAndAMissCostsTheMultiplier()
        {
            // Plays boxing notes until each kind has been hit, a combo and the berserk bar seen,
            // then makes one deliberate miss.
            using (Game game = InGame(ActivityName.Boxe))
            {
                var boxe = (BoxeBehaviour)Manager(ActivityName.Boxe).behaviour;
                var service = (BoxeService)boxe.activityManager.activityService;
                var ui = (BoxeUI)boxe.activityUI;
                RectTransform zone = ui.eventZone.GetComponent<RectTransform>();
                // The tolerance is how far from the zone a note can still be hit; it is used below
                // to find a moment with no left note in reach.
                float reach = ((BoxeLD)boxe.activityManager.activityLDParams).tolerance;
                // A note's bottom edge y, ignoring anchors and pivot, is the measure used for
                // every position test.
                Func<RectTransform, float> bottom = n => n.GetPosition(CoordinateSystem.IgnoreAnchorsAndPivot).y;
                Func<IEnumerable<RectTransform>> notes = () => ui.noteSpawnZone.GetComponentsInChildren<BoxeNoteManager>().Select(n => n.GetComponent<RectTransform>());
                var won = Gains(CountUpdateType.MANUAL_ADD);
                var hit = new HashSet<string>();
                var spawned = new Dictionary<RectTransform, string>();
                var heard = new HashSet<SoundName>();
                Func<SoundName, int> sounds = n => AudioManager.Instance.soundInstances.Count(i => i.sound.name == n);
                bool berserk = false, combo = false;
                // taps each note in the zone on its side, both sides at once for a double or the berserk bar (with doubles)
                Action<bool, Func<bool>, string> play = (doubles, done, what) => Player.Until(game, () =>
                {
                    // Each frame: close any popup, then take the lowest unclicked note between 100
                    // and 430.
                    if (Gc.uiManager.popupManager.hasActivePopup) Program.Click("btn1");
                    RectTransform note = notes().Where(n => !n.GetComponent<BoxeNoteManager>().hasBeenClicked && bottom(n) < 430 && bottom(n) > 100).OrderBy(bottom).FirstOrDefault();
                    // The kind is the name without "note_", side and "(Clone)":
                    // "note_long_Left(Clone)" gives "long", and a plain "note_Left(Clone)" gives
                    // an empty kind.
                    string kind = note == null ? null : Regex.Replace(note.name, @"note_|_?(Left|Right)|\(Clone\)", "");
                    // Each note's name is recorded when first seen, for the proportion of long
                    // notes checked later.
                    foreach (RectTransform n in notes()) if (!spawned.ContainsKey(n)) spawned[n] = n.name;
                    // the notes above the tapped one, not clicked before its last press
                    Func<List<BoxeNoteManager>> above = () => notes().Where(n => bottom(n) > bottom(note)).Select(n => n.GetComponent<BoxeNoteManager>()).Where(n => !n.hasBeenClicked).ToList();
                    List<BoxeNoteManager> others = null;
                    // The miss sound's instance count before the tap, to check a plain hit adds
                    // none.
                    int misses = sounds(SoundName.FRAPPE_RATE);
                    if (kind == "double" || kind == "mult_berserk")
                    {
                        // With doubles off, double and berserk notes are left alone rather than
                        // tapped.
                        if (!doubles) kind = null;
                        else
                        {
                            // A double is hit with both sides: left finger 0 down, one frame, then
                            // right finger 1 down.
                            EasyTouch.FeedTouchDown(new Vector2(200, 400), 0);
                            Program.Frame();
                            // The notes above are listed before the second press, to check
                            // afterwards that none of them was taken too.
                            others = above();
                            EasyTouch.FeedTouchDown(new Vector2(900, 400), 1);
                        }
                    }
                    else if (kind != null)
                    {
                        others = above();
                        // A single note is tapped on its own side: x 200 for a left note, 900 for
                        // a right one.
                        EasyTouch.FeedTouchDown(new Vector2(note.name.Contains("Left") ? 200 : 900, 400));
                    }
                    if (kind != null)
                    {
                        Program.Frame();
                        Program.Frame();
                        // Two frames of hold, then both fingers lift; lifting finger 1 covers
                        // doubles too.
                        EasyTouch.FeedTouchUp(0);
                        EasyTouch.FeedTouchUp(1);
                        // The kind counts as hit only if its note ended up clicked.
                        if (note == null || note.GetComponent<BoxeNoteManager>().hasBeenClicked) hit.Add(kind);
                        Assert.DoesNotContain(others, n => n != null && n.hasBeenClicked); // a hit takes the tapped note only
                        // A plain note that was hit must not have added a miss sound.
                        if (kind == "" && note.GetComponent<BoxeNoteManager>().hasBeenClicked) Assert.Equal(misses, sounds(SoundName.FRAPPE_RATE));
                        // The three hit sounds heard so far are collected; one of them plays on a
                        // side, both for a double.
                        heard.UnionWith(new[] { SoundName.FRAPPE_1, SoundName.FRAPPE_2, SoundName.FRAPPE_3 }.Where(AudioManager.Instance.isPlaying));
                    }
                    Program.Frame();
                    berserk |= notes().Any(n => n.name.Contains("berserk"));
                    combo |= service.ActivityMultiplier >= 2;
                    return done();
                }, what);
                // Plays with doubles until plain, double, long and mult notes were all hit, the
                // multiplier reached 2, and a berserk note appeared.
                play(true, () => hit.IsSupersetOf(new[] { "", "double", "long", "mult" }) && combo && berserk, "hits of each kind, a combo, the berserk bar");
                Assert.NotEmpty(won);
                Assert.All(won, w => Assert.True(w >= 1));
                Assert.Equal(3, heard.Count); // hits sound on their side, both for a double
                // about a quarter of the notes are long (BoxeLD's probaL), whether a double may come or not
                int longs = spawned.Values.Count(n => n.Contains("long"));
                Assert.True(longs * 5 > spawned.Count, longs + " long notes of " + spawned.Count);

                // a left tap with no left note in reach of the zone (nor coming in the next frames)
                play(false, () => service.ActivityMultiplier >= 2 && !Gc.uiManager.popupManager.hasActivePopup && !notes().Any(n => (n.name.Contains("Left") || n.name.Contains("berserk"))
                    && bottom(n) - reach - 100 <= bottom(zone) + zone.rect.height && bottom(n) + n.rect.height + reach >= bottom(zone)), "a combo, no left note near");
                // The wait before this reached a combo with no left or berserk note near the zone,
                // 100 below its bottom with the tolerance, so the left tap that follows is a miss.
                double multiplier = service.ActivityMultiplier;
                Do("tap 200 400");
                // A miss costs exactly one step of the multiplier.
                Assert.Equal(multiplier - 1, service.ActivityMultiplier);

                Leave(game, ActivityName.Boxe);
                // Leaving destroys every remaining note.
                Assert.Empty(UnityEngine.Object.FindObjectsOfType<BoxeNoteManager>());
            }
        }
    }
}
