/*
 * Drives the game's boot through its states against three servers: the run's back office, a port
 * nobody listens on, and a server that accepts a connection but never answers. Each test builds a
 * Game, waits on GameController's current state with Player.Until or RunUntil, and reads
 * game.Screen, a text dump of the visible widgets. Restart stands for a new app process on the
 * same persistent data. So what the first launch wrote, the language cache and the save, decides
 * which path the second launch takes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

namespace Drarelin.Tests
{
    public class BootTests
    {
        /// <summary>
        /// Read on each access, so after game.Restart the tests see whatever instance is current at
        /// that moment.
        /// </summary>
        static GameController Controller => GameController.instance;

        [Fact]
        public void TheFirstLaunchSyncsTheDataAndAsksTheLanguageOnce()
        {
            using (var game = new Game(Player.Server.Url))
            {
                Player.Until(game, () => Controller.IsInState<StateLangSelect>(), "the language screen");
                // The cache file is checked once the language screen shows, so the translations
                // were fetched and written before the player is asked.
                Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, LangService.cacheFileName))); // the back office's translations
                Assert.Contains("dropdown LanguageDropDown: Français [Français|English]", game.Screen);

                Player.Set(game, "LanguageDropDown", "English");
                Assert.Contains("text Title: Choose your language and country", game.Screen);
                // Program.Set is called directly so that its false return for an unknown option
                // can be asserted.
                Assert.False(Program.Set("CountryDropDown", "Atlantis")); // not an option: nothing is set
                Player.Set(game, "CountryDropDown", "United Kingdom");
                Player.Click(game, "StartButton");
                Player.Until(game, () => Controller.IsInState<StateHome>(), "StateHome");
                Assert.Contains("button btn_connect: Log in", game.Screen);

                game.Restart();
                var states = new List<Type>();
                // The handler is attached after Restart, so it records only the states created by
                // the second launch.
                Controller.onStateCreate += (state, type) => states.Add(type);
                Player.Until(game, () => Controller.IsInState<StateHome>(), "StateHome");
                // StateLangSelect absent from that list means the saved choice was used and the
                // player was not asked again.
                Assert.DoesNotContain(typeof(StateLangSelect), states);
                // The choice made before the restart comes back from disk as the ISO codes en and
                // GB.
                Assert.Equal("en", LangService.instance.currentLanguage.codeISO);
                Assert.Equal("GB", LangService.instance.currentCountry.codeISO);
            }
        }

        [Fact]
        public void AnUpdateDownloadsTheDataAgainAndAFullDiskDoesNotHoldTheStart()
        {
            using (var game = new Game(Player.Server.Url))
            {
                Player.Until(game, () => Controller.IsInState<StateLangSelect>(), "the language screen");
                LocalSaveFile save = GameDataManager.instance.save;
                save.version = 0; // a save of an older version, with a timestamp newer than the server's
                save.lastSavedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                // WriteToFile must succeed so the restart reads this older save. The next
                // assertion then expects the version raised to requiredLocalSaveVersion, which
                // shows the data was downloaded again.
                Assert.True(save.WriteToFile());
                game.Restart();
                Player.Until(game, () => Controller.IsInState<StateLangSelect>(), "the language screen");
                Assert.Equal(GameDataManager.requiredLocalSaveVersion, GameDataManager.instance.save.version);

                // the save can't be written any more: the start goes on from the data at hand
                string path = GameDataManager.instance.save.path;
                File.Delete(path);
                // A directory at the save's path makes every write of the save fail, while the
                // rest of the persistent data stays readable.
                Directory.CreateDirectory(path);
                game.Restart();
                // The wait is bounded at 10 game seconds, so a boot stalled on the failed write
                // fails the assertion.
                Assert.True(game.RunUntil(() => Controller.IsInState<StateLangSelect>(), 10f));
            }
        }

        [Fact]
        public void WithoutAnAnswerTheGameStartsFromTheShippedData()
        {
            // nothing listens: the request fails at once
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port. Stopping the listener right after leaves
            // that port closed, so the request is refused at once.
            listener.Start();
            string closed = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            using (var game = new Game(closed))
            {
                // The language screen must come within 5 seconds, showing the shipped French-first
                // list. No cache file exists because nothing was received.
                Assert.True(game.RunUntil(() => Controller.IsInState<StateLangSelect>(), 5f));
                Assert.Contains("dropdown LanguageDropDown: Français [Français|English]", game.Screen);
                Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, LangService.cacheFileName)));
            }

            // a server that never answers: the game gives up after 20 seconds
            var silent = new TcpListener(IPAddress.Loopback, 0);
            // Started but never accepting, so the request neither succeeds nor fails and only the
            // game's timeout ends it.
            silent.Start();
            try
            {
                using (var game = new Game("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/"))
                {
                    // 19 seconds sits just under the limit and 20.5 seconds just over it. The
                    // country list that follows comes from the shipped data.
                    Engine.Run(19f);
                    Assert.True(Controller.IsInState<StateInit>());
                    Engine.Run(1.5f);
                    Assert.True(Controller.IsInState<StateLangSelect>());
                    Assert.Contains("dropdown CountryDropDown: France [France|Belgique|Suisse|United Kingdom]", game.Screen);
                }
            }
            finally { silent.Stop(); }
        }
    }
}
