// Stand-in for Unity's PlayerPrefs, Resources, Application and Debug, and the SystemLanguage enum.
// PlayerPrefs keeps values in memory and Save writes them to the file the host names; Resources
// finds what the host registered under a path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();
        static string sFilePath;

        /// <summary>Host side: the file that Save writes; setting it reads what the file holds.</summary>
        public static string FilePath
        {
            get { return sFilePath; }
            set
            {
                sFilePath = value;
                sValues.Clear();
                if (!File.Exists(value)) return;
                foreach (var line in File.ReadAllLines(value))
                {
                    var parts = line.Split(new[] { '\t' }, 3);
                    if (parts.Length != 3) continue;
                    string text = Uri.UnescapeDataString(parts[2]);
                    if (parts[0] == "int") sValues[parts[1]] = int.Parse(text);
                    else sValues[parts[1]] = text;
                }
            }
        }

        public static void Save()
        {
            if (sFilePath == null) return;
            var lines = new List<string>();
            foreach (var pair in sValues)
            {
                string type = pair.Value is int ? "int" : "string";
                string text = Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture);
                lines.Add(type + "\t" + pair.Key + "\t" + Uri.EscapeDataString(text));
            }
            File.WriteAllLines(sFilePath, lines);
        }

        public static bool HasKey(string key) { return sValues.ContainsKey(key); }
        public static void SetInt(string key, int value) { sValues[key] = value; }
        public static void SetString(string key, string value) { sValues[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return sValues.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return sValues.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
    }

    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> sAssets = new List<KeyValuePair<string, Object>>();

        /// <summary>Host side: makes an asset loadable under a path such as "SoundBank".</summary>
        public static void Register(string path, Object asset) { sAssets.Add(new KeyValuePair<string, Object>(path, asset)); }

        internal static void Clear() { sAssets.Clear(); }

        public static Object Load(string path)
        {
            foreach (var pair in sAssets)
            {
                if (pair.Key == path) return pair.Value;
            }
            return null;
        }

        /// <summary>Every asset under the folder, or the component of the type on a registered object.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var found = new List<Object>();
            foreach (var pair in sAssets)
            {
                if (path.Length > 0 && pair.Key != path && !pair.Key.StartsWith(path + "/")) continue;
                if (systemTypeInstance.IsInstanceOfType(pair.Value)) found.Add(pair.Value);
                else if (pair.Value is GameObject gameObject && gameObject.GetComponent(systemTypeInstance) is Component c) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }

        /// <summary>Host side: true once the game has asked to quit.</summary>
        public static bool QuitRequested { get; set; }

        public static void Quit() { QuitRequested = true; }
        public static void OpenURL(string url) { Console.WriteLine("Opening URL: " + url); }
    }

    public static class Debug
    {
        /// <summary>Host side: the errors logged since the scene was built.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }

        public static void LogError(object message)
        {
            Errors.Add(Convert.ToString(message));
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }
}
