using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Drarelin.Tests
{
    public class SchedulerTests
    {
        readonly ITestOutputHelper output;
        public SchedulerTests(ITestOutputHelper o) { output = o; }

        static Game DaysAfterStart(double days)
        {
            Game game = Player.OnTitle();
            string usid = GameController.instance.playerProfileService.profileData.usid;
            long time = DateTimeOffset.UtcNow.AddDays(-days).ToUnixTimeSeconds();
            using (var http = new HttpClient())
                http.PostAsync(Player.Server.Url + "player/set_values", new FormUrlEncodedContent(new Dictionary<string, string> { { "usid", usid }, { "creation_time", time.ToString() } })).Result.EnsureSuccessStatusCode();
            game.Restart();
            game.RunUntil(() => GameController.instance.uiManager.getCurrentUIHandler() is UIHome, 60);
            Program.Click("btn_play");
            return game;
        }

        [Fact]
        public void ScratchH6()
        {
            var sw = new System.IO.StringWriter();
            var old = Console.Out;
            Console.SetOut(sw);
            try
            {
                using (var game = DaysAfterStart(Environment.GetEnvironmentVariable("H6DAYS") is string d ? double.Parse(d) : 2))
                {
                    var gc = GameController.instance;
                    game.RunUntil(() => gc.IsInState<StateNavigate>(), 10);
                    game.RunUntil(() => false, 2);
                    while (Program.Click("btn1")) game.RunUntil(() => false, 1);
                    Program.Run("click btn_craquage"); game.RunUntil(() => false, 1);
                    Program.Run("click btn_craquage"); game.RunUntil(() => false, 1);
                    Console.WriteLine("=====SCREEN " + game.Screen);
                    Program.Run("click btn1"); for (int i = 0; i < 8; i++) { Program.Run("click Button"); game.RunUntil(() => false, 1);
                    Console.WriteLine("=====SCREEN " + game.Screen); }
                    Console.WriteLine("VDAYS " + gc.scheduleService.GetVirtualDaysPassed());
                }
            }
            finally { Console.SetOut(old); output.WriteLine(sw.ToString()); }
        }
    }
}
