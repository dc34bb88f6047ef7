/*
 * Checks the pure rules of a loaded scenario without building a scene: scoring, JSON parsing and
 * text and table loading. Scenarios are built from JSON strings, answers are written into the
 * parts' input fields, and the results are compared. One test swaps the current culture and
 * restores it in a finally block, so parsing is checked against a comma decimal separator. The
 * table test reaches a private nested type and private fields through reflection and the
 * Host.Scene.Set helper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using dratetia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RulesTests
    {
        // Part B is the case under test; its lashing A (error "Aa_Lashing") is found when anchorFound,
        // so stars show B's penalty and FoundErrors shows the sort (A is inserted after B).
        [Theory]
        [InlineData("", true, false, "", true, "Correct=2", "Aa_Lashing", 3)]
        [InlineData("", true, false, "", false, "Correct=1 MissedReport=1", "", 0)]
        [InlineData("0:3", false, false, "", true, "MissedReport=1 Correct=1", "Aa_Lashing", 3)]
        [InlineData("", false, true, "", true, "FalseReport=1 Correct=1", "Aa_Lashing", 2)]
        [InlineData("0:1", true, false, "", true, "MissedErrorLow=1 Correct=1", "Aa_Lashing", 2)]
        [InlineData("0:2", true, false, "", true, "MissedErrorMedium=1 Correct=1", "Aa_Lashing", 1)]
        [InlineData("0:3,1:1", true, false, "", true, "MissedErrorHigh=1 MissedErrorLow=1 Correct=1", "Aa_Lashing", 0)]
        [InlineData("0:2", false, true, "", true, "MissedReport=1 Correct=1", "Aa_Lashing", 3)]
        [InlineData("0:1,1:2", false, true, "1", true, "WrongErrorLow=1 Correct=2", "Aa_Lashing Alt1", 2)]
        [InlineData("0:2,1:3", false, true, "1", true, "WrongErrorMedium=1 Correct=2", "Aa_Lashing Alt1", 1)]
        [InlineData("0:3,1:1", false, true, "1", true, "WrongErrorHigh=1 Correct=2", "Aa_Lashing Alt1", 0)]
        [InlineData("0:2,2:1", false, true, "1 2", true, "FalseErrorMedium=1 Correct=2", "Aa_Lashing Alt2", 1)]
        [InlineData("0:1,1:2,2:3", false, true, "0 1 2 3", true, "FalseErrorLow=1 FalseErrorMedium=1 FalseErrorHigh=1 Correct=1", "Aa_Lashing", 0)]
        public void CalculateScoresEachPartAndCountsStars(string errors, bool correct, bool faulty, string ticks,
            bool anchorFound, string basis, string found, int stars)
        {
            // Turns "index:severity" pairs into error objects, so "0:3,1:1" becomes two errors:
            // alternative 0 at severity 3 and alternative 1 at severity 1. An empty string gives
            // an empty array.
            var errorJson = string.Join(",", errors.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(e => "{\"Error\": " + e.Split(':')[0] + ", \"Severity\": " + e.Split(':')[1] + "}"));
            // Cargo B has the four cargo alternatives to choose from. Its one lashing A carries
            // error 0, which is Aa_Lashing, at severity 1.
            var scenario = new Scenario("{\"FloorModel\": \"Wood\", \"ErrorAlternatives\": {"
                + "\"CargoErrors\": [\"Alt0\", \"Alt1\", \"Alt2\", \"Alt3\"], \"LashingErrors\": [\"Aa_Lashing\"]},"
                + "\"Cargo\": [{\"Name\": \"B\", \"ModelName\": \"Crate\", \"Weight\": 100, \"Position\": \"0, 0, 0\","
                + "\"Size\": \"1, 1, 1\", \"Error\": [" + errorJson + "], \"Lashings\": [{\"Name\": \"A\","
                + "\"ModelName\": \"TensionStrap\", \"LashingType\": \"TopOver\", \"Capacity\": 2500, \"Tension\": 500,"
                + "\"Error\": [{\"Error\": 0, \"Severity\": 1}]}]}]}");
            var part = scenario.Cargo[0];
            part.InputCorrect = correct;
            part.InputFaulty = faulty;
            // Each tick is an index into B's InputErrors, which has one slot per cargo
            // alternative. "0 1 2 3" therefore ticks all four.
            foreach (var tick in ticks.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                part.InputErrors[int.Parse(tick)] = true;
            }
            var anchor = part.Lashings[0];
            // One flag sets both answers for A: marked faulty, and its single error ticked.
            anchor.InputFaulty = anchorFound;
            anchor.InputErrors[0] = anchorFound;

            var result = ScoreCalculator.Calculate(scenario);

            // Parses "Correct=2 MissedReport=1" into counts per ScoreBasisType. Both sides are
            // sorted by key on the next line, so the order of the words in basis does not matter.
            var expected = basis.Split(' ').Select(p => p.Split('='))
                .ToDictionary(p => Enum.Parse<ScoreBasisType>(p[0]), p => int.Parse(p[1]));
            Assert.Equal(expected.OrderBy(p => p.Key), result.ScoreBasis.OrderBy(p => p.Key));
            // Order matters here. In row "0:1,1:2" with tick 1, B's chosen Alt1 comes after A's
            // Aa_Lashing, and B's wrongly named low error costs one star: Correct=2, 2 stars.
            Assert.Equal(found.Split(' ', StringSplitOptions.RemoveEmptyEntries), result.FoundErrors);
            Assert.Equal(stars, result.StarCount);
        }

        [Fact]
        public void ScenarioParsesCopiesDefaultsAndErrorAlternatives()
        {
            // Read on a device whose decimal separator is a comma.
            var culture = CultureInfo.CurrentCulture;
            // The clone starts from the invariant culture, and only its separators are changed. A
            // number like "0.5" then parses differently if the parser uses the current culture.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            Scenario scenario;
            try
            {
                scenario = new Scenario(@"{ ""FloorModel"": ""Metal"",
                ""ErrorAlternatives"": {
                    ""CargoErrors"": [""Error_Cargo_FrictionMats"", ""Error_Cargo_NoBlocking""],
                    ""LashingErrors"": [""Error_Tool_EdgeProtection"", ""Error_Tool_StrapWorn"", ""Error_Tool_StrapCut"",
                        ""Error_Tool_StrapNoLabel"", ""Error_Tool_StrapKnot"", ""Error_Tool_ChainWorn"", ""Error_Tool_TooLoose""] },
                ""Cargo"": [
                    { ""Name"": ""C0"", ""ModelName"": ""Crate"", ""Weight"": 900, ""Position"": ""1, 2, 3"", ""Size"": ""2, 4, 6"",
                      ""Error"": [ { ""Error"": 0, ""Severity"": 2 } ],
                      ""Lashings"": [
                        { ""Name"": ""L0"", ""ModelName"": ""Chain"", ""LashingType"": ""Loop"", ""Count"": 3, ""Capacity"": 4000,
                          ""Tension"": 1000, ""Angle"": 45, ""AngleBeta"": 30, ""Error"": [ { ""Error"": 1, ""Severity"": 3 } ] },
                        { ""Name"": ""L1"", ""ModelName"": ""Chain"", ""LashingType"": ""Bogus"", ""Capacity"": 4000,
                          ""Tension"": 1000, ""Error"": [ { ""Error"": 7, ""Severity"": 1 } ] } ] },
                    { ""Name"": ""C1"", ""ModelName"": ""Box"", ""Weight"": 50, ""Position"": ""0, 0, 0"", ""Size"": ""2, 4, 6"",
                      ""DisplaySize"": ""1, 2, 2"", ""Error"": [ { ""Error"": 1, ""Severity"": 1 } ] },
                    { ""Name"": ""C2"", ""ModelName"": ""Box"", ""Weight"": 50, ""Position"": ""0, 0, 0"", ""Size"": ""2, 4, 6"",
                      ""CenterOfGravity"": ""0.5, 0.25, 1"" } ] }");
            }
            finally
            {
                // Runs even when the constructor throws, so later tests never inherit the comma
                // culture.
                CultureInfo.CurrentCulture = culture;
            }

            var alternatives = scenario.LashingErrorAlternatives;
            // Each lashing error name maps to an image type. EdgeProtection and TooLoose map to
            // None.
            Assert.Equal(new[] { LashingImageType.None, LashingImageType.StrapWorn, LashingImageType.StrapCut,
                LashingImageType.StrapNoLabel, LashingImageType.StrapKnot, LashingImageType.ChainWorn, LashingImageType.None },
                alternatives.Select(a => a.LashingType));
            // Only the EdgeProtection alternative, at index 0, has HasEdgeProtection false.
            Assert.Equal(new[] { false, true, true, true, true, true, true }, alternatives.Select(a => a.HasEdgeProtection));

            var c0 = scenario.Cargo[0];
            Assert.Equal(900, c0.Weight);
            Assert.Equal(new Vector3(1, 2, 3), c0.Position);
            // C0 gives no DisplaySize, so its Size (2,4,6) is used.
            Assert.Equal(new Vector3(2, 4, 6), c0.DisplaySize);
            // With no CenterOfGravity, the expected value is half of DisplaySize: (2,4,6)/2 =
            // (1,2,3). C1 below follows the same rule, with (1,2,2)/2 = (0.5,1,1).
            Assert.Equal(new Vector3(1, 2, 3), c0.CenterOfGravity);
            // C0's error 0 names Error_Cargo_FrictionMats. C1's error 1 names NoBlocking, so C1
            // stays false.
            Assert.True(c0.IsMissingFrictionMats);
            // There is one answer slot per cargo alternative, two here. Lashings get seven, one
            // per lashing alternative.
            Assert.Equal(2, c0.InputErrors.Length);

            // Count 3 gives three lashings, each its own item with its own answers.
            Assert.Equal(4, c0.Lashings.Length);
            // Distinct compares the arrays by reference. Three distinct arrays mean the copies
            // made from Count 3 share no answer array.
            Assert.Equal(3, c0.Lashings.Take(3).Select(l => l.InputErrors).Distinct().Count());
            var copy = c0.Lashings[2];
            Assert.Equal(LashingType.Loop, copy.LashingType);
            Assert.Equal(45, copy.Angle);
            Assert.Equal(30, copy.AngleBeta);
            Assert.Equal(7, copy.InputErrors.Length);
            var error = Assert.Single(copy.Errors);
            // Error 1 resolves to the shared alternative object itself, not a copy, and severity 3
            // reads as High.
            Assert.Same(alternatives[1], error.CorrectAlternative);
            Assert.Equal(ErrorSeverity.High, error.Severity);
            // L1 shows the defaults. A missing Count becomes 1, the unknown type "Bogus" becomes
            // None, missing angles become -1, and error 7 lies past the seven alternatives (0–6),
            // so it has no alternative.
            var plain = c0.Lashings[3];
            Assert.Equal(1, plain.Count);
            Assert.Equal(LashingType.None, plain.LashingType);
            Assert.Equal(-1, plain.Angle);
            Assert.Equal(-1, plain.AngleBeta);
            Assert.Null(plain.Errors[0].CorrectAlternative);

            var c1 = scenario.Cargo[1];
            Assert.Equal(new Vector3(1, 2, 2), c1.DisplaySize);
            Assert.Equal(new Vector3(0.5f, 1, 1), c1.CenterOfGravity);
            Assert.False(c1.IsMissingFrictionMats);
            Assert.Same(scenario.CargoErrorAlternatives[1], c1.Errors[0].CorrectAlternative);
            // Severity 1 reads as Low.
            Assert.Equal(ErrorSeverity.Low, c1.Errors[0].Severity);
            Assert.Equal(new Vector3(0.5f, 0.25f, 1), scenario.Cargo[2].CenterOfGravity);
            // A cargo without a Lashings key gets an empty array, not null.
            Assert.Empty(scenario.Cargo[2].Lashings);
        }

        [Fact]
        public void TextFileLoaderSkipsBadLinesTrimsAndBreaksLines()
        {
            // Keys and values are trimmed, and a literal backslash-n becomes a newline. Blank
            // lines, lines without ';' and lines with two ';' are dropped. The later "A;second"
            // does not replace the first A.
            var texts = new TextFileLoader().Load("A;Hello \n\n   \n B ; x\\ny \r\nnoseparator\na;b;c\nA;second\n");

            Assert.Equal(new Dictionary<string, string> { { "A", "Hello" }, { "B", "x\ny" } }, texts);
        }

        [Fact]
        public void TableDataManagerLoadsTablesOfTheLanguage()
        {
            Runner.Reset();
            var manager = new GameObject("T").AddComponent<TableDataManager>();
            // TableData is private and nested, so it is found by reflection. Array.CreateInstance
            // builds an array of that exact type, so it can be assigned to mData.
            var dataType = typeof(TableDataManager).GetNestedType("TableData", BindingFlags.NonPublic);
            var data = Array.CreateInstance(dataType, 2);
            data.SetValue(Table(dataType, TextLangauge.German, "Gtab;x\n"), 0);
            // The first row's first cell, trimmed to "Cap", names the table. Whitespace-only lines
            // are skipped, and a cell left empty by ";;" stays "" rather than null. The German
            // asset must be ignored when English is loaded.
            data.SetValue(Table(dataType, TextLangauge.English, " Cap ; LC\n\n   \r\n  Straps \r\nS35; 1000 ;150\nS50;;300\n", "Fric;mu\nWood;0.45"), 1);
            Host.Scene.Set(manager, "mData", data);

            manager.Load(TextLangauge.English);

            Assert.Equal(new[] { "Cap", "Fric" }, TableDataManager.GetActiveTables());
            var table = TableDataManager.GetTable("Cap");
            // Indexed [column, row]. The widest row (three cells) sets the column count, and
            // shorter rows are padded with null.
            Assert.Equal(new[,] { { "Cap", "Straps", "S35", "S50" }, { "LC", null, "1000", "" }, { null, null, "150", "300" } }, table);
            Assert.Equal(new[,] { { "Fric", "Wood" }, { "mu", "0.45" } }, TableDataManager.GetTable("Fric"));

            int errors = Debug.Errors.Count;
            manager.Load(TextLangauge.French);

            // French has no data, so an error naming the language is logged. The tables loaded
            // before stay active, down to the same array instance.
            Assert.Contains(Debug.Errors.Skip(errors), e => e.Contains("French"));
            Assert.Equal(new[] { "Cap", "Fric" }, TableDataManager.GetActiveTables());
            Assert.Same(table, TableDataManager.GetTable("Cap"));
        }

        /// <summary>
        /// Builds one TableData with its language and one TextAsset per string. The array's
        /// SetValue accepts the result only because Set returns the object it wrote to.
        /// </summary>
        static object Table(Type dataType, TextLangauge language, params string[] tables)
        {
            var data = Activator.CreateInstance(dataType);
            Host.Scene.Set(data, "mLanguage", language);
            return Host.Scene.Set(data, "mTableData", tables.Select(t => new TextAsset(t)).ToArray());
        }
    }
}
