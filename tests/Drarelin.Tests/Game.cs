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

        public Game(string server = null, string scene = "Main")
        {
            Program.Start(data, server, scene);
        }

        public string Screen => Program.Screen();

        /// <summary>Runs frames until the condition holds, at most the given game seconds.</summary>
        public bool RunUntil(Func<bool> condition, float seconds = 30f)
        {
            for (float t = 0; t < seconds; t += Engine.frameTime)
            {
                if (condition()) return true;
                Engine.Step();
            }
            return condition();
        }

        public void Dispose()
        {
            Engine.Quit();
            try { Directory.Delete(data, true); } catch (IOException) { }
        }
    }
}
