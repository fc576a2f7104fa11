/*
 * Drives the smoothie mini-game through the harness and checks its physics, combo and pay. The
 * test taps the pump nine times, then samples each rising fruit's speed frame by frame during the
 * throw. During the fall it samples each falling fruit's height and taps the latest falling fruit
 * once it is low enough, except the fifth. It then checks the throw's slowing and the per-frame
 * drop against the two gravities, and checks that the combo rose before the miss and fell after
 * it. Finally it checks that one cycle gain is paid, equal to the LD's per-cycle formula, and that
 * the gauge is empty again at the next idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using Xunit;

namespace Drarelin.Tests
{
    public class MiniGameSmoothieTests
    {
        static GameController Gc => GameController.instance;

        [Fact]
        public void PumpedFruitsCaughtInSequencesFillTheGaugeRaiseTheComboAMissDropsItAndTheCyclePays()
        {
            // a player whose days have opened the smoothie, in its game from its card
            using (Game game = MiniGameYogaOrchestraPecheTests.InGame(ActivityName.Smoothie, new List<double>()))
            {
                // InGame returns only once the activity's behaviour exists, so the cast here reads
                // a live behaviour.
                var s = (SmoothieBehaviour)ActivityManager.activityManagerList[ActivityName.Smoothie].behaviour;
                var gains = new List<double>();
                double expected = 0;
                // A second listener, separate from InGame's own, keeps only manual gains credited
                // to the smoothie.
                Gc.services.GetService<CoinService>(true).OnCountUpdate += (c, inc, type, source) =>
                {
                    if (type != CountUpdateType.MANUAL_ADD || source != ActivityName.Smoothie) return;
                    gains.Add(inc);
                    // The expected gain is computed inside the handler, so it uses the multiplier
                    // and activity time read at the moment of payment rather than after the cycle
                    // moves on.
                    expected = s.smoothieLD.GetGainParCycle(8, s.smoothieService.ActivityMultiplier, s.smoothieService.onAcitivityTime);
                };

                Player.Until(game, () => s.machineState == SmoothieMachineState.PUMP, "the pump");
                // The nine taps match the nine fruits counted in the later assertion.
                for (int i = 0; i < 9; i++) Program.Run("tap 540 700");
                // the throw at 60 frames a second: gravity slows a rising fruit by as much each second
                float frame = Engine.frameTime;
                var speeds = new Dictionary<SmoothieFruitBehaviour, float>();
                var slowing = new List<float>();
                // A fixed step of 1/60 makes each velocity sample one known frame apart; the
                // finally block puts the previous frame time back even if the wait fails.
                Engine.frameTime = 1f / 60;
                try
                {
                    Player.Until(game, () =>
                    {
                        foreach (var f in UnityEngine.Object.FindObjectsOfType<SmoothieFruitBehaviour>())
                            if (f.state.GetCurrentState<FruitRisingState>() != null)
                            {
                                // The slowing is the speed lost between two samples, scaled to per
                                // second: a vertical speed of 10 then 9.8 at dt 1/60 gives 0.2 ×
                                // 60 = 12.
                                if (speeds.TryGetValue(f, out float v)) slowing.Add((v - f.velocity.y) / Time.deltaTime);
                                speeds[f] = f.velocity.y;
                            }
                        return s.machineState == SmoothieMachineState.CATCH;
                    }, "the fall");
                }
                finally { Engine.frameTime = frame; }
                // Only the strongest slowing seen must match the fruit gravity, to two decimals.
                Assert.Equal(SmoothieFruitBehaviour.gravity.y, slowing.Max(), 2);
                // The player taps each fruit in the lower half of the view, but lets the fifth fall;
                // combos: the multiplier as each fruit comes (the seventh's after that miss).
                var seen = new List<SmoothieFruitBehaviour>();
                var combos = new List<double>();
                var heights = new Dictionary<SmoothieFruitBehaviour, float>();
                var steps = new List<float>(); // a falling fruit's drop in a frame
                Player.Until(game, () =>
                {
                    if (Gc.uiManager.popupManager.hasActivePopup) Program.Click("btn1");
                    foreach (var f in UnityEngine.Object.FindObjectsOfType<SmoothieFruitBehaviour>())
                    {
                        // Each fruit is recorded once, on its first falling frame, so combos[i] is
                        // the multiplier when the i-th fruit began to fall.
                        if (f.state.GetCurrentState<FruitFallingState>() != null && !seen.Contains(f))
                        {
                            seen.Add(f);
                            combos.Add(s.smoothieService.ActivityMultiplier);
                        }
                        // A fruit that leaves the falling state loses its height entry, so no step
                        // is measured across two different falls.
                        if (f.state.GetCurrentState<FruitFallingState>() == null) heights.Remove(f);
                        else
                        {
                            if (heights.TryGetValue(f, out float y)) steps.Add(y - f.transform.position.y);
                            heights[f] = f.transform.position.y;
                        }
                    }
                    SmoothieFruitBehaviour last = seen.Count > 0 ? seen[seen.Count - 1] : null;
                    // Only the newest falling fruit is tapped, and never while it is the fifth
                    // seen. The tap lands at the screen point of its collider centre once its
                    // local height is under minus a quarter of the camera range; for a range of 20
                    // that is below -5.
                    if (seen.Count != 5 && last != null && last.state.GetCurrentState<FruitFallingState>() != null && last.transform.localPosition.y < -s.cameraHeightRange / 4)
                        EasyTouch.FeedTap(Camera.main.WorldToScreenPoint(last.makeupCollider.bounds.center));
                    return s.machineState == SmoothieMachineState.RESET;
                }, "the cycle's end");
                // All nine pumped fruits must have fallen, the missed one included.
                Assert.Equal(9, seen.Count);
                // The largest per-frame drop must equal the LD's gravity used as a speed, times
                // the current frame time, to four places.
                Assert.Equal(s.smoothieLD.gravity * Time.deltaTime, steps.Max(), 4); // the LD's fall speed, a second of game time
                // Index 4 is the missed fifth fruit, so the combo had reached 2 or more. Index 6
                // is the seventh fruit, whose multiplier is back to 1 after the miss.
                Assert.True(combos[4] >= 2 && combos[6] == 1);
                Assert.True(s.smoothieService.ActivityMultiplier >= 2);
                Assert.True(s.smoothieUI.GetProgress() > 0);
                // A full cycle pays exactly once.
                Assert.Single(gains);
                Assert.Equal(expected, gains[0], 6);
                Assert.True(gains[0] > 0);

                Player.Until(game, () => s.machineState == SmoothieMachineState.IDLE, "the next cycle");
                // Reaching IDLE empties the progress gauge again.
                Assert.Equal(0, s.smoothieUI.GetProgress());
                Player.Click(game, "btn_activity_back");
                Player.Until(game, () => Gc.IsInState<StateNavigate>(), "the island");
            }
        }
    }
}
