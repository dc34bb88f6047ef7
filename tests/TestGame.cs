// Starts the game as the host does, in this process, with its own PlayerPrefs file, and plays it
// through the host's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public sealed class TestGame
    {
        public readonly Game Game;
        public readonly string PrefsPath;

        public TestGame(string prefsPath = null)
        {
            PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
            // Each scene here registers new sound banks, where Unity keeps its resources for the
            // process; the SoundManager's caches of them are dropped.
            var manager = typeof(SoundSystem.Internal.SoundManager);
            foreach (var field in new[] { "soundBanks", "soundBank", "soundLib" }) manager.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            PlayerPrefs.FilePath = PrefsPath;
            Game = new Game();
        }

        /// <summary>Runs the commands as the user types them, each of which must be understood, and returns the last screen.</summary>
        public string Run(params string[] commands)
        {
            foreach (var command in commands) Assert.Null(Game.Run(command));
            return Game.Screen();
        }

        /// <summary>Taps the first point the screen lists for the item of that name, or of that name and number.</summary>
        public string Tap(string itemName, int item = 0)
        {
            string key = (item > 0 ? " #" + item + " " : " ") + "\"" + itemName + "\": tap ";
            var line = Game.Screen().Split('\n').FirstOrDefault(l => l.Contains(key));
            Assert.True(line != null, "No tap point for " + key + " in:\n" + Game.Screen());
            return Run(line.Substring(line.LastIndexOf("tap ", StringComparison.Ordinal)));
        }

        /// <summary>Starts scenario 1 and closes its tutorial popup.</summary>
        public string BeginFirst()
        {
            return Run("click Start", "click 1", "click Inspect");
        }

        /// <summary>Plays scenario 1 to its result: the crate and the left strap are fine, the right strap lacks edge protectors.</summary>
        public string PlayFirst(bool findError, bool waitForResult = true)
        {
            BeginFirst();
            Tap("Wooden crate");
            Run("click Correct");
            Tap("Top-over lashing", 2);
            Run("click Correct");
            Tap("Top-over lashing", 3);
            Run("click Faulty");
            if (findError) Run("click Edge protectors are missing");
            return waitForResult ? Run("click Finish", "wait 3") : Run("click Finish");
        }

        public static T Find<T>(string name = null) where T : Component
        {
            foreach (var root in Runner.RootObjects)
            {
                foreach (var c in root.GetComponentsInChildren<T>(true))
                {
                    if (name == null || c.name == name) return c;
                }
            }
            return null;
        }

        public static List<T> FindAll<T>() where T : Component
        {
            return Runner.RootObjects.SelectMany(r => r.GetComponentsInChildren<T>()).ToList();
        }
    }
}
