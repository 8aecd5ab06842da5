using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Opens a scene as the host does (fresh engine, no saved prefs) and plays typed commands with
    // the host's command reader; every printed line is kept for the asserts.
    public sealed class Harness : IDisposable
    {
        public readonly List<string> Lines = new List<string>();
        readonly Player player;

        public Harness(string scene)
        {
            PlayerPrefs.DeleteAll();
            player = new Player(Lines.Add);
            player.Open(scene);
        }

        public string Output => string.Join("\n", Lines);

        // Plays the commands; a game error (an exception the engine caught) fails the test.
        public Harness Play(string commands)
        {
            player.RunAll(commands);
            Assert.True(Host.Errors.Count == 0, Output);
            return this;
        }

        // The game time of the first line that contains `text`, or -1.
        public float TimeOf(string text)
        {
            var line = Lines.Find(l => l.Contains(text));
            return line == null ? -1 : float.Parse(line.Substring(1, line.IndexOf(']') - 1), CultureInfo.InvariantCulture);
        }

        // Asserts that lines containing each part come one after another, in this order.
        public void InOrder(params string[] parts)
        {
            int at = -1;
            foreach (var part in parts)
            {
                at = Lines.FindIndex(at + 1, l => l.Contains(part));
                Assert.True(at >= 0, "not next in order: " + part + "\n" + Output);
            }
        }

        // The typed input of example/play/<name>.txt, found from the calling test's source folder.
        public static string PlayFile(string name, [CallerFilePath] string caller = "")
        {
            return File.ReadAllText(Path.Combine(Path.GetDirectoryName(caller), "..", "example", "play", name + ".txt"));
        }

        public void Dispose()
        {
            player.Dispose();
        }
    }
}
