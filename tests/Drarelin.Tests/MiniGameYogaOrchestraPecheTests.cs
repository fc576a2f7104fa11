/*
 * Shared setup and tests for the yoga, orchestra and fishing mini-games. InGame backdates the
 * account on the test server so every activity is open, then restarts the game, closes the day's
 * popups, and taps the activity's hit box until its card shows. It then plays and subscribes a
 * listener that appends that activity's manual gains to the caller's list. Do runs a console
 * action and fails when its output reports "? nothing". Each test polls the game frame by frame
 * through Player.Until or game.RunUntil. It feeds touches or Do actions as the state allows, then
 * checks gains, gauges, state sequences and leftover objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Drarelin.Tests
{
    public class MiniGameYogaOrchestraPecheTests
    {
        static GameController Gc => GameController.instance;
        static CoinService Coins => Gc.services.GetService<CoinService>(true);

        /// <summary>
        /// A player whose account began 167 days ago (every activity is open), in the mini-game of
        /// the given activity, entered from its card; gains records the activity's manual gains.
        /// </summary>
        internal static Game InGame(ActivityName activity, List<double> gains)
        {
            Game game = Player.OnTitle();
            // The creation time is sent as Unix seconds for 167 days back.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> {
                { "usid", Gc.playerProfileService.profileData.usid },
                { "creation_time", DateTimeOffset.UtcNow.AddDays(-167).ToUnixTimeSeconds().ToString() } });
            // The call blocks on the result, and EnsureSuccessStatusCode throws on a refused
            // request, failing the test before the restart.
            using (var http = new HttpClient()) http.PostAsync(Player.Server.Url + "player/set_values", form).Result.EnsureSuccessStatusCode();
            // A restart makes the game log in again and pick up the new creation time.
            game.Restart();
            // Program.Click is polled until it reports a click, since the button appears only
            // after loading.
            Player.Until(game, () => Program.Click("btn_play"), "the title's play button");
            Player.Until(game, () => Gc.IsInState<StateNavigate>(), "the island");
            // the day's popups may still come: the player closes them and taps again
            Player.Until(game, () =>
            {
                if (Gc.uiManager.popupManager.hasActivePopup) Program.Click("btn1");
                else if (Gc.IsInState<StateNavigate>()) Do("tap HitBoxes/" + activity);
                return Gc.IsInState<StateActivityWide>();
            }, "the card");
            Player.Click(game, "btn_play");
            Player.Until(game, () => Behaviour(activity) != null, "the mini-game");
            // The gain listener is attached only after the mini-game exists, so nothing earned
            // while entering is counted.
            Coins.OnCountUpdate += (c, inc, type, source) => { if (type == CountUpdateType.MANUAL_ADD && source == activity) gains.Add(inc); };
            return game;
        }

        static ActivityBehaviour Behaviour(ActivityName activity) => ActivityManager.activityManagerList[activity].behaviour;

        internal static void Do(string action)
        {
            // Console output is captured by swapping Console.Out, and the finally block restores
            // it even if the action throws.
            var old = Console.Out;
            var w = new System.IO.StringWriter();
            Console.SetOut(w);
            try { Program.Run(action); } finally { Console.SetOut(old); }
            Assert.DoesNotContain("? nothing", w.ToString());
        }

        static void Leave(Game game)
        {
            Player.Click(game, "btn_activity_back");
            Player.Until(game, () => Gc.IsInState<StateNavigate>(), "the island");
        }

        [Fact]
        public void YogaTouchesKeepTheCatInTheZoneForCoinsTheComboAndTheDivineCycle()
        {
            var gains = new List<double>();
            using (Game game = InGame(ActivityName.Yoga, gains))
            {
                var yoga = (YogaGameObject)ActivityManager.activityManagerList[ActivityName.Yoga].activityObject;
                YogaCat cat = yoga.cat;
                Player.Until(game, () => yoga.world.activeSelf, "the yoga world");
                var states = new List<YogaCatState>();
                bool comboShown = false;
                int side = 0;
                float last = cat.angle;
                // The player holds a finger on the side the cat must lean to, to follow the zone.
                Assert.True(game.RunUntil(() =>
                {
                    // The angle is extrapolated six frames ahead from the last frame's change:
                    // angle 10 after 8 gives 10 + 2 × 6 = 22.
                    float ahead = cat.angle + (cat.angle - last) * 6f;
                    last = cat.angle;
                    // There is a dead band of 2 around the zone angle. A predicted angle under it
                    // asks for side 1 (a press at x 150), over it asks for -1 (x 930), and inside
                    // it releases. With the zone at 20, a prediction of 22 is not over 22, so it
                    // gives 0.
                    int want = ahead < cat.zoneAngle - 2f ? 1 : ahead > cat.zoneAngle + 2f ? -1 : 0;
                    // Touches change only when the wanted side changes, and the old touch is
                    // always released first, so at most one finger is down.
                    if (want != side)
                    {
                        EasyTouch.FeedTouchUp();
                        if (want != 0) EasyTouch.FeedTouchDown(new Vector2(want > 0 ? 150f : 930f, 700f));
                        side = want;
                    }
                    // Only state changes are kept, not every frame, so the list is the sequence of
                    // transitions.
                    if (states.Count == 0 || states[states.Count - 1] != cat.state) states.Add(cat.state);
                    comboShown = comboShown || game.Screen.Contains("text MultValue: 3");
                    if (cat.state == YogaCatState.DIVIN) Assert.True(yoga.shine.gameObject.activeSelf && !yoga.halo.gameObject.activeSelf);
                    // The loop stops once the divine state has occurred and the cat is back in
                    // MATRIX, within 120 seconds. On timeout the message lists the states seen.
                    return states.Contains(YogaCatState.DIVIN) && cat.state == YogaCatState.MATRIX;
                }, 120), string.Join(" ", states));
                // The held finger is released so it does not carry into leaving the activity.
                EasyTouch.FeedTouchUp();
                Assert.True(comboShown);
                // Distinct keeps first appearances in order, so this checks the order in which
                // each state was first reached.
                Assert.Equal(new[] { YogaCatState.NORMAL, YogaCatState.MATRIX, YogaCatState.DIVINLOAD, YogaCatState.DIVIN, YogaCatState.DIVINUNLOAD }, states.Distinct());
                Assert.True(gains.Sum() > 0);
                Assert.False(yoga.shine.gameObject.activeSelf);
                Leave(game);
                Assert.False(yoga.world.activeSelf);
            }
        }

        [Fact]
        public void OrchestraNotesPlayedInTimePayAndFillTheGaugeAndAFullGaugePlaysTheSolo()
        {
            var gains = new List<double>();
            using (Game game = InGame(ActivityName.Orchestra, gains))
            {
                var o = (OrchestraBehaviour)Behaviour(ActivityName.Orchestra);
                Slider jauge = o.commonActivityUI.barUI.jauge;
                int notes = 0;
                // The player taps each lit blob on its beat, halfway through its circle.
                Player.Until(game, () =>
                {
                    // A note is due once its waiter is at least 0.45 of the way through its
                    // circle.
                    var due = o.musicPlayer.inputWaiters.FirstOrDefault(w => w.timeDistanceNormalized >= 0.45f);
                    // A popup is closed before any tap so the tap cannot land on it.
                    if (Gc.uiManager.popupManager.hasActivePopup) Program.Click("btn1"); // a meeting may come
                    else if (due != null)
                    {
                        Do("tap Blob" + due.stepValue);
                        // The gauge is checked after each note only while it is not yet full. With
                        // 10 points a note and 100 for the gauge, notes 1 to 9 are checked and the
                        // tenth fills it.
                        if (++notes * o.ld.maxPointsAccuracySolo < o.ld.maxPointsJauge) Assert.Equal(notes * o.ld.maxPointsAccuracySolo, jauge.value, 3);
                    }
                    return o.musicPlayer.currentSong != null && o.musicPlayer.currentSong.type == OrchestraSong.SongType.SOLO;
                }, "the solo");
                // The solo must come after exactly the notes needed to fill the gauge, each paying
                // one positive gain.
                Assert.Equal(o.ld.maxPointsJauge / o.ld.maxPointsAccuracySolo, notes);
                Assert.Equal(notes, gains.Count);
                Assert.All(gains, g => Assert.True(g > 0));

                // The solo has started once its timer runs, and the gauge must then read zero.
                Player.Until(game, () => o.commonActivityUI.barUI.gameTimer.value > 0, "the solo blob");
                Assert.Equal(0f, jauge.value);
                gains.Clear();
                Do("down Blob6");
                // Running with a predicate that never holds simply advances two seconds of game
                // time while Blob6 is held.
                game.RunUntil(() => false, 2f);
                Assert.True(o.musicPlayer.autoPlayNotes);
                Assert.InRange(gains.Count, 14, 17); // one solo gain every intervalFeedbackSolo
                Do("up");
                Assert.False(o.musicPlayer.autoPlayNotes);
                Leave(game);
            }
        }

        [Fact]
        public void AnOrchestraNotePaysByItsTimingUnlessTheDebugConsoleTurnsTheCheatOn()
        {
            var gains = new List<double>();
            using (Game game = InGame(ActivityName.Orchestra, gains))
            {
                var o = (OrchestraBehaviour)Behaviour(ActivityName.Orchestra);
                // play waits for a waiter past the given fraction and taps that blob. It then
                // waits for a new gain and returns it, so each call yields the gain of one tapped
                // note.
                Func<float, double> play = at =>
                {
                    Player.Until(game, () => o.musicPlayer.inputWaiters.Any(w => w.timeDistanceNormalized >= at), "a lit blob");
                    int count = gains.Count;
                    Do("tap Blob" + o.musicPlayer.inputWaiters.First(w => w.timeDistanceNormalized >= at).stepValue);
                    Player.Until(game, () => gains.Count > count, "the note's gain");
                    return gains.Last();
                };
                // The on-beat note is played first, then an early one.
                double onBeat = play(0.45f), early = play(0.1f);
                // An early tap at 0.1 may pay at most a quarter of the on-beat gain.
                Assert.InRange(early, 0, onBeat / 4);
                // The same action toggles the static cheat flag. The finally block toggles it back
                // so it cannot stay on for later tests, which the last assertion confirms.
                Do("debug orchestra");
                try
                {
                    Assert.True(OrchestraBehaviour.cheat);
                    // full is the manual gain of a note at accuracy 1 for the current song's bpm.
                    double full = o.orchestraService.CalculateManualGain(o.ld.getNoteGain(1, o.musicPlayer.currentSong.bpm));
                    Assert.InRange(onBeat, full * 0.8, full);
                    // With the cheat on, an early tap pays the full amount.
                    Assert.Equal(full, play(0.1f), 6);
                }
                finally { Do("debug orchestra"); }
                Assert.False(OrchestraBehaviour.cheat);
            }
        }

        [Fact]
        public void FishingCastsStrikesWithTapsThatFillTheGaugeAndPaysTheCatchOverTime()
        {
            var gains = new List<double>();
            using (Game game = InGame(ActivityName.Peche, gains))
            {
                var p = (PecheBehaviour)Behaviour(ActivityName.Peche);
                // Fishing starts in its intro, and a single tap moves it to the pose state at
                // once, since it is checked with no wait.
                Assert.IsType<PecheStateIntro>(p.states.GetCurrentState());
                Do("tap 540 700");
                Assert.IsType<PecheStatePose>(p.states.GetCurrentState());
                int frame = 0;
                // The player taps again and again while the float waits and dunks.
                Player.Until(game, () =>
                {
                    // A tap every fourth frame keeps pressing while the float waits and dunks. The
                    // frame counter carries into the reel loop below.
                    if (++frame % 4 == 0) EasyTouch.FeedTap(new Vector2(540f, 700f));
                    return p.states.GetCurrentState() is PecheStateFerrage;
                }, "the strike");
                // Tapping through the bite hooks a fish, whereas the next test taps only once and
                // hooks junk.
                Assert.Equal(PecheWinnableObject.Type.FISH, p.lastWinnableObject.type);
                Assert.Contains("text MultiplierText: x " + p.pecheService.ActivityMultiplier, game.Screen);
                Assert.True(p.pecheService.ActivityMultiplier > 1);
                Assert.Equal(1, p.pecheGameObject.fishContainer.transform.childCount);

                Player.Until(game, () =>
                {
                    // The reel is driven with a tap every second frame until the state returns to
                    // the pose.
                    if (++frame % 2 == 0) EasyTouch.FeedTap(new Vector2(540f, 700f));
                    return p.states.GetCurrentState() is PecheStatePose;
                }, "the catch");
                double price = p.lastFishPrice;
                Assert.True(price > 0);
                Assert.NotNull(p.wonObjectInSubObject);
                Assert.Matches("text GainText: [1-9]", game.Screen);
                Assert.Matches("text WeightText: [0-9]", game.Screen);
                // Nothing is paid at the catch itself; the price is paid out over the following
                // seconds.
                Assert.Empty(gains);
                game.RunUntil(() => false, 4f);
                // After four seconds the paid total must match the price within 2%.
                Assert.Equal(price, gains.Sum(), 0.02 * price);
                Assert.Null(p.wonObjectInSubObject);
                Assert.Equal("", p.pecheUI.gainText.text);
                // The UI object is kept before leaving, and Unity's overloaded == reports a
                // destroyed object as null. A true result therefore means leaving destroyed the
                // UI.
                GameObject ui = p.activityUI.gameObject;
                Leave(game);
                Assert.True(ui == null);
            }
        }

        [Fact]
        public void AMissedBiteHooksJunkAndACatchNotReeledInTimeIsLost()
        {
            var gains = new List<double>();
            using (Game game = InGame(ActivityName.Peche, gains))
            {
                var p = (PecheBehaviour)Behaviour(ActivityName.Peche);
                // Only one tap is made, to cast, so the bite is missed.
                Do("tap 540 700");
                Player.Until(game, () => p.states.GetCurrentState() is PecheStateFerrage, "the strike");
                Assert.Equal(PecheWinnableObject.Type.USELESS, p.lastWinnableObject.type);
                // Junk leaves the multiplier at 1 and adds no fish to the container.
                Assert.Equal(1, p.pecheService.ActivityMultiplier);
                Player.Until(game, () => p.states.GetCurrentState() is PecheStatePose, "the end of the strike");
                Assert.Null(p.lastWinnableObject);
                Assert.Equal(0, p.pecheGameObject.fishContainer.transform.childCount);
                game.RunUntil(() => false, 4f);
                Assert.Empty(gains);
            }
        }
    }
}
