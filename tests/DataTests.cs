/*
 * Checks the game's data folder against its code. Each scenario JSON must load into a Scenario
 * with cargo, and every error of a cargo or its lashings must resolve to a correct alternative.
 * Each language's text file must define every tag the game can ask for: tags scanned by regular
 * expressions from the C# sources under src and from the host's Scene.cs, found by walking every
 * scenario's raw JSON, and tags whose names are built at run time. Every TextLangauge member also
 * needs a text file and a folder of at least two tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using dratetia;
using MiniJSON;
using Xunit;

namespace Tests
{
    public class DataTests
    {
        static readonly string Data = Host.Scene.DataFolder;

        [Fact]
        public void EveryScenarioParsesWithErrorsInRange()
        {
            var files = Directory.GetFiles(Path.Combine(Data, "Scenarios"), "*.json");
            Assert.NotEmpty(files);
            foreach (var file in files)
            {
                var scenario = new Scenario(File.ReadAllText(file));
                Assert.NotEmpty(scenario.Cargo);
                foreach (var cargo in scenario.Cargo)
                {
                    // One loop checks both the cargo and its lashings, so the cargo goes first in
                    // a one-item array, followed by its lashings.
                    foreach (var part in new ScenarioInspectable[] { cargo }.Concat(cargo.Lashings))
                    {
                        // As the message says, a null CorrectAlternative is taken to mean that the
                        // error's index points past its alternatives.
                        Assert.All(part.Errors, e => Assert.True(e.CorrectAlternative != null,
                            Path.GetFileName(file) + ": " + part.ModelName + " error index " + e.ErrorIndex + " out of range"));
                    }
                }
            }
        }

        [Fact]
        public void EveryLanguageHasEveryTagInUse()
        {
            var tags = CodeTags();
            foreach (var file in Directory.GetFiles(Path.Combine(Data, "Scenarios"), "*.json"))
            {
                // The walk starts with alternative false, so a plain string counts only if it sits
                // beneath an ErrorAlternatives key.
                CollectScenarioTags(Json.Deserialize(File.ReadAllText(file)), false, tags);
            }

            var missing = new List<string>();
            foreach (var file in Directory.GetFiles(Path.Combine(Data, "Texts"), "*.txt"))
            {
                var texts = new TextFileLoader().Load(File.ReadAllText(file));
                // Ordinal sorting keeps the listed tags in the same order on every machine and
                // culture.
                var absent = tags.Where(t => !texts.ContainsKey(t)).OrderBy(t => t, StringComparer.Ordinal).ToList();
                if (absent.Count > 0)
                {
                    missing.Add(Path.GetFileNameWithoutExtension(file) + ": " + string.Join(", ", absent));
                }
            }
            // Every language file is checked before asserting, so a single failure reports all
            // missing tags of all files at once.
            Assert.True(missing.Count == 0, "Missing texts - " + string.Join(" | ", missing));
        }

        [Fact]
        public void EveryLanguageHasTextsAndTables()
        {
            foreach (TextLangauge language in Enum.GetValues(typeof(TextLangauge)))
            {
                Assert.True(File.Exists(Path.Combine(Data, "Texts", language + ".txt")), "No texts for " + language);
                var tables = Path.Combine(Data, "Tables", language.ToString());
                // Each language needs a Tables folder named after the enum member, holding at
                // least two files of any kind.
                Assert.True(Directory.Exists(tables) && Directory.GetFiles(tables).Length >= 2, "Too few tables for " + language);
            }
        }

        static HashSet<string> CodeTags()
        {
            var root = AppContext.BaseDirectory;
            // Walks up from the test binaries' folder until it reaches the folder that holds
            // Game.slnx.
            while (!File.Exists(Path.Combine(root, "Game.slnx")))
            {
                // BaseDirectory ends in a separator, and GetDirectoryName on such a path would
                // only drop that separator, so trimming it first is what moves the walk up one
                // folder. At the root, GetDirectoryName gives null and the assert fails.
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
                Assert.True(root != null, "Game.slnx not found above " + AppContext.BaseDirectory);
            }

            var tags = new HashSet<string>();
            var sep = Path.DirectorySeparatorChar;
            foreach (var file in Directory.GetFiles(Path.Combine(root, "src"), "*.cs", SearchOption.AllDirectories))
            {
                if (file.Contains(sep + "obj" + sep) || file.Contains(sep + "bin" + sep)) continue;
                // Only literal calls of the exact form TextManager.Get("Tag") are found; a tag
                // passed as a variable or built by concatenation is not.
                foreach (Match m in Regex.Matches(File.ReadAllText(file), "TextManager\\.Get\\(\"([A-Za-z0-9_]+)\"\\)"))
                {
                    tags.Add(m.Groups[1].Value);
                }
            }

            // Scene.cs localizes labels directly and through MakeButton's 10th and MakeToggle's 4th argument.
            var scenePatterns = new[]
            {
                "Localized\\(.*,\\s*\"([A-Za-z0-9_]+)\"\\)",
                "MakeButton\\((?:[^,]*,){9}\\s*\"([A-Za-z0-9_]+)\"\\)",
                "MakeToggle\\((?:[^,]*,){3}\\s*\"([A-Za-z0-9_]+)\"",
            };
            // Scene.cs is matched line by line, once per pattern, so a call split over several
            // lines, or a second call on the same line, adds no tag. The greedy .* in the
            // Localized pattern takes the last quoted tag before a closing parenthesis. The other
            // two patterns skip arguments by counting commas.
            foreach (var line in File.ReadAllLines(Path.Combine(root, "host", "Scene.cs")))
            {
                foreach (var pattern in scenePatterns)
                {
                    var m = Regex.Match(line, pattern);
                    if (m.Success) tags.Add(m.Groups[1].Value);
                }
            }

            // Result_Stars0 to Result_Stars3, and the title and body tags for each ScoreBasisType
            // member, are assembled from parts in code, so the source scan cannot find them.
            for (int i = 0; i <= 3; i++) tags.Add("Result_Stars" + i);
            foreach (ScoreBasisType type in Enum.GetValues(typeof(ScoreBasisType)))
            {
                tags.Add("Popup_" + type + "_Title");
                tags.Add("Popup_" + type + "_Body");
            }
            return tags;
        }

        static void CollectScenarioTags(object node, bool alternative, HashSet<string> tags)
        {
            if (node is Dictionary<string, object> dict)
            {
                foreach (var pair in dict)
                {
                    // A string under Name or ExtraInfo is a tag at any depth. Once a key named
                    // ErrorAlternatives has been passed, every string below it is a tag too: for
                    // example, {"ErrorAlternatives":["A","B"]} adds A and B.
                    if ((pair.Key == "Name" || pair.Key == "ExtraInfo") && pair.Value is string tag) tags.Add(tag);
                    else CollectScenarioTags(pair.Value, alternative || pair.Key == "ErrorAlternatives", tags);
                }
            }
            else if (node is List<object> list)
            {
                foreach (var item in list) CollectScenarioTags(item, alternative, tags);
            }
            else if (alternative && node is string tag)
            {
                tags.Add(tag);
            }
        }
    }
}
