using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Drarelin.Tests
{
    /// <summary>
    /// Starts the game through the start (host/) in a data folder of its own, and runs frames
    /// until it shows what a job must show.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public readonly string data = Path.Combine(Path.GetTempPath(), "drarelin-" + Guid.NewGuid().ToString("N"));
        readonly string server, scene, gameType;

        /// <param name="gameType">The build's game type (DRARELIN_B2B...), the settings' when null.</param>
        public Game(string server = null, string scene = "Main", string gameType = null)
        {
            this.server = server;
            this.scene = scene;
            this.gameType = gameType;
            Launch();
        }

        /// <summary>A new app process: the game's statics start over too.</summary>
        void Launch()
        {
            StateNavigate.ranOnce = false;
            Program.Start(data, server, scene, gameType);
        }

        public string Screen => Program.Screen();

        /// <summary>
        /// Runs frames until the condition holds, at most the given game seconds. Frames are the
        /// start's: while an HTTP request is under way, game time keeps to real time.
        /// </summary>
        public bool RunUntil(Func<bool> condition, float seconds = 30f)
        {
            for (float t = 0; t < seconds; t += Engine.frameTime)
            {
                if (condition()) return true;
                Program.Frame();
            }
            return condition();
        }

        /// <summary>The player closes the game and opens it again: same data folder, same server.</summary>
        public void Restart()
        {
            Engine.Quit();
            Launch();
        }

        public void Dispose()
        {
            Engine.Quit();
            try { Directory.Delete(data, true); } catch (IOException) { }
        }
    }
}
