using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Drarelin.Tests
{
    public class MiniGameTaupeTests
    {
        static GameController Gc => GameController.instance;
        static ActivityManager Taupe => ActivityManager.activityManagerList[ActivityName.Taupe];

        /// <summary>A mole that is up, by name ("Enemy(Clone)", "Ally(Clone)"), or null.</summary>
        static GameObject Up(string name) => UnityEngine.Object.FindObjectsOfType<BoxCollider>().Select(c => c.gameObject).FirstOrDefault(go => go.name == name);

        [Fact]
        public void TappedEnemiesPayAndRaiseTheComboATappedAllyBreaksItAndASparedAllyPays()
        {
            // a player whose days have opened the mole, in its game from its card
            var won = new List<double>();
            using (Game game = MiniGameYogaOrchestraPecheTests.InGame(ActivityName.Taupe, won))
            {
                UnityEngine.Random.InitState(8);
                var service = Taupe.activityService;
                var ld = (TaupeLD)Taupe.activityLDParams;

                // the player taps each enemy as it comes and leaves the allies, till the combo is up and an ally comes;
                // each hit enemy and spared ally pays, and every successNumForOneCombo of them raise the combo
                Assert.True(game.RunUntil(() =>
                {
                    if (Gc.uiManager.popupManager.hasActivePopup) Program.Click("btn1");
                    else if (Up("Enemy(Clone)") != null)
                    {
                        double gain = service.manualGain;
                        int count = won.Count;
                        MiniGameYogaOrchestraPecheTests.Do("tap Enemy(Clone)");
                        Assert.Contains(gain, won.Skip(count));
                    }
                    Assert.Equal(Math.Min(1 + won.Count / (int)ld.successNumForOneCombo, ld.comboMax), service.ActivityMultiplier);
                    return service.ActivityMultiplier >= 2 && Up("Ally(Clone)") != null;
                }, 300));
                Assert.Contains("text MultValue: " + service.ActivityMultiplier, game.Screen);
                MiniGameYogaOrchestraPecheTests.Do("tap Ally(Clone)");
                Assert.Equal(1, service.ActivityMultiplier);
                Assert.Contains("text MultValue: 1", game.Screen);

                // then taps nothing: the enemies go by for nothing, the next ally spared pays its reward
                won.Clear();
                Assert.True(game.RunUntil(() => Up("Ally(Clone)") != null, 300));
                GameObject ally = Up("Ally(Clone)");
                Player.Until(game, () => ally == null, "the ally's leaving");
                Assert.Equal(new[] { service.CalculateManualGain(ld.getAllySaveReward()) }, won);

                Player.Click(game, "btn_activity_back");
                Player.Until(game, () => Gc.IsInState<StateNavigate>(), "the island");
                Assert.Null(Taupe.behaviour);
                Assert.Null(Up("Enemy(Clone)"));
            }
        }
    }
}
