using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

namespace Drarelin.Tests
{
    public class MiniGameTaupeTests
    {
        static GameController Gc => GameController.instance;
        static ActivityManager Taupe => ActivityManager.activityManagerList[ActivityName.Taupe];

        static void Do(string action)
        {
            var old = Console.Out;
            var w = new System.IO.StringWriter();
            Console.SetOut(w);
            try { Program.Run(action); } finally { Console.SetOut(old); }
            Assert.DoesNotContain("? nothing", w.ToString());
        }

        /// <summary>A mole that is up, by name ("Enemy(Clone)", "Ally(Clone)"), or null.</summary>
        static GameObject Up(string name) => UnityEngine.Object.FindObjectsOfType<BoxCollider>().Select(c => c.gameObject).FirstOrDefault(go => go.name == name);

        [Fact]
        public void TappedEnemiesPayAndRaiseTheComboATappedAllyBreaksItAndASparedAllyPays()
        {
            // a player whose account began 45 days ago (the mole is open), in the mole's game from its card
            using (Game game = Player.OnTitle())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string> {
                    { "usid", Gc.playerProfileService.profileData.usid },
                    { "creation_time", DateTimeOffset.UtcNow.AddDays(-45).ToUnixTimeSeconds().ToString() } });
                using (var http = new HttpClient()) http.PostAsync(Player.Server.Url + "player/set_values", form).Result.EnsureSuccessStatusCode();
                game.Restart();
                Player.Until(game, () => Program.Click("btn_play"), "the title's play button");
                Player.Until(game, () =>
                {
                    if (Gc.uiManager.popupManager.hasActivePopup) Program.Click("btn1");
                    else if (Gc.IsInState<StateNavigate>()) Do("tap HitBoxes/Taupe");
                    return Gc.IsInState<StateActivityWide>();
                }, "the card");
                Player.Click(game, "btn_play");
                Player.Until(game, () => Taupe.behaviour != null, "the mole");
                UnityEngine.Random.InitState(8);
                var service = Taupe.activityService;
                var ld = (TaupeLD)Taupe.activityLDParams;
                var won = new List<double>();
                Gc.services.GetService<CoinService>(true).OnCountUpdate += (c, inc, type, a) => { if (type == CountUpdateType.MANUAL_ADD) won.Add(inc); };

                // the player taps each enemy as it comes and leaves the allies, till the combo is up and an ally comes;
                // each hit enemy and spared ally pays, and every successNumForOneCombo of them raise the combo
                Assert.True(game.RunUntil(() =>
                {
                    if (Gc.uiManager.popupManager.hasActivePopup) Program.Click("btn1");
                    else if (Up("Enemy(Clone)") != null)
                    {
                        double gain = service.manualGain;
                        int count = won.Count;
                        Do("tap Enemy(Clone)");
                        Assert.Contains(gain, won.Skip(count));
                    }
                    Assert.Equal(Math.Min(1 + won.Count / (int)ld.successNumForOneCombo, ld.comboMax), service.ActivityMultiplier);
                    return service.ActivityMultiplier >= 2 && Up("Ally(Clone)") != null;
                }, 300));
                Assert.Contains("text MultValue: " + service.ActivityMultiplier, game.Screen);
                Do("tap Ally(Clone)");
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
