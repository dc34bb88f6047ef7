// The rules that need the scene: the geometry each lashing builds, the info table's columns and
// header rows, and a model without its prefab.
using System.Linq;
using dratetia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SceneRulesTests
    {
        /// <summary>
        /// The start of a scenario with a metal floor, one cargo alternative and two lashing
        /// alternatives. Build appends one cargo and closes the array and the object.
        /// </summary>
        const string kHeader = "{\"FloorModel\": \"Metal\", \"ErrorAlternatives\": {\"CargoErrors\": [\"Error_Cargo_FrictionMats\"], \"LashingErrors\": [\"Error_Tool_EdgeProtection\", \"Error_Tool_StrapWorn\"]}, \"Cargo\": [";

        /// <summary>A 2 wide, 1 high, 2 long cargo at the floor's centre with one lashing.</summary>
        static T Build<T>(string lashing, string model = "Box") where T : Lashing
        {
            new TestGame();
            string json = kHeader + "{\"Name\": \"C\", \"ModelName\": \"" + model + "\", \"Weight\": 1, \"Position\": \"0, 0, 0\", \"Size\": \"2, 1, 2\", \"Lashings\": [" + lashing + "]}]}";
            TestGame.Find<InspectionScenarioBuilder>().Build(new Scenario(json));
            // Gives null when no lashing of type T was built, which the missing-prefab test relies
            // on. It throws if more than one was built, so the spreading test asks for its single
            // spring.
            return TestGame.FindAll<T>().SingleOrDefault();
        }

        static Transform Part(Component root, string path)
        {
            var t = root.transform;
            // Walks a "/"-separated path of child names, taking the first child with each name.
            // First throws if a step is not found.
            foreach (var name in path.Split('/')) t = Enumerable.Range(0, t.childCount).Select(t.GetChild).First(c => c.name == name);
            return t;
        }

        [Fact]
        public void TopOverStretchesAcrossTheTopAndAnglesNoFlatterThanTheFloorEdge()
        {
            var lashing = Build<LashingTopOver>("{\"Name\": \"L\", \"ModelName\": \"TensionStrap\", \"LashingType\": \"TopOver\", \"Capacity\": 1, \"Tension\": 1, \"Angle\": 10, \"Error\": [{\"Error\": 0, \"Severity\": 1}]}");
            // The cargo is 1 high with its side 1 from the centre, and the floor edge lies 0.45
            // beyond that side. This gives atan2(1, 0.45) ≈ 65.8°, and the requested 10° is
            // flatter.
            float edgeAngle = Mathf.Atan2(1f, 0.45f) * Mathf.Rad2Deg;
            Assert.Equal(new Vector3(0f, 1f, 0f), lashing.transform.localPosition);
            Assert.Equal(2f, Part(lashing, "CenterStrap").localScale.x, 4);
            Assert.Equal(1f, Part(lashing, "EdgeRight").localPosition.x, 4);
            var left = Part(lashing, "EdgeLeft/AnchorLeft");
            Assert.Equal(-Mathf.Sin(edgeAngle * Mathf.Deg2Rad), (left.localRotation * Vector3.forward).y, 3);
            // The slanted strap spans height over sine, 1/sin(65.8°) ≈ 1.097, plus a 0.025
            // overlap, for about 1.122.
            Assert.Equal(1f / Mathf.Sin(edgeAngle * Mathf.Deg2Rad) + 0.025f, Part(left, "Strap").localScale.z, 3);
            // The tension device sits at the strap's old end, and the strap gives way to it.
            var right = Part(lashing, "EdgeRight/AnchorRight/Strap");
            // The right strap is 0.5 shorter than the left, and the next check puts the device
            // exactly where the full length would have ended.
            Assert.Equal(1f / Mathf.Sin(edgeAngle * Mathf.Deg2Rad) + 0.025f - 0.5f, right.localScale.z, 3);
            var device = Part(TestGame.FindAll<TensionDevice>()[0], "Device");
            Assert.True(Vector3.Distance(right.position + right.forward * (right.localScale.z + 0.5f), device.position) < 1e-3f);
            // Error 0 here is Error_Tool_EdgeProtection, so every protector is inactive. All
            // passes on its own when no protector exists.
            Assert.All(lashing.GetComponentsInChildren<Transform>(true).Where(t => t.name == "EdgeProtector"), p => Assert.False(p.gameObject.activeSelf));
        }

        [Fact]
        public void LoopReachesDownTheSidesAndToTheFloorEdge()
        {
            var lashing = Build<LashingLoop>("{\"Name\": \"L\", \"ModelName\": \"Chain\", \"LashingType\": \"Loop\", \"Capacity\": 1, \"Tension\": 1}");
            float edgeAngle = Mathf.Atan2(1f, 0.45f);
            // The Down piece runs the full cargo height of 1.
            Assert.Equal(1f, Part(lashing, "EdgeLeft/Down").localScale.z, 4);
            Assert.Equal(-Mathf.Sin(edgeAngle), (Part(lashing, "EdgeLeft/AnchorLeft").localRotation * Vector3.forward).y, 3);
            var strap = Part(lashing, "EdgeLeft/AnchorLeft/Strap");
            Assert.Equal(1f / Mathf.Sin(edgeAngle) + 0.025f, strap.localScale.z, 3);
            var end = strap.position + strap.forward * (strap.localScale.z - 0.025f);
            // The strap's end, minus its 0.025 overlap, lands at floor height, 1 + 0.45 = 1.45
            // from the centre.
            Assert.Equal(1.45f, new Vector3(end.x, 0f, end.z).magnitude, 3);
            Assert.Equal(0f, end.y, 3);
        }

        [Fact]
        public void TopLashingsSpreadFromEndToEndBesideSprings()
        {
            string topOver = "{\"Name\": \"L\", \"ModelName\": \"TensionStrap\", \"LashingType\": \"TopOver\", \"Capacity\": 1, \"Tension\": 1}";
            Build<LashingSpring>(topOver + ", " + topOver + ", " + topOver + ", {\"Name\": \"S\", \"ModelName\": \"Chain\", \"LashingType\": \"BackwardSpring\", \"Capacity\": 1, \"Tension\": 1, \"Angle\": 30}");
            // The spring takes an end of the 2-long cargo, and the three top-over straps spread to
            // z = -0.8, 0 and 0.8. Rounding to three places allows an exact comparison.
            Assert.Equal(new[] { -0.8f, 0f, 0.8f }, TestGame.FindAll<LashingTopOver>().Select(l => l.transform.localPosition.z).OrderBy(z => z).Select(z => (float)System.Math.Round(z, 3)));
        }

        [Fact]
        public void SpringSitsAtItsEndTurnsByItsAngleAndStoresTheComplement()
        {
            var lashing = Build<LashingSpring>("{\"Name\": \"L\", \"ModelName\": \"Chain\", \"LashingType\": \"BackwardSpring\", \"Capacity\": 1, \"Tension\": 1, \"Angle\": 30}");
            // The spring sits on top (y 1) at the cargo's end (half the length, z -1).
            Assert.Equal(new Vector3(0f, 1f, -1f), lashing.transform.localPosition);
            // The stored angle is the complement of the given one: 90 - 30 = 60.
            Assert.Equal(60, lashing.LashingData.Angle);
            // The strap length is 1/sin(60°) ≈ 1.155, less 0.1, about 1.055.
            Assert.Equal(1f / Mathf.Sin(60f * Mathf.Deg2Rad) - 0.1f, Part(lashing, "EdgeLeft/AnchorLeft/Strap").localScale.z, 3);
            var expected = Quaternion.Euler(45f, 180f, 0f) * Quaternion.Euler(0f, -30f, 0f);
            Assert.True(Quaternion.Angle(expected, Part(lashing, "EdgeLeft/AnchorLeft").localRotation) < 0.1f);
        }

        [Theory]
        [InlineData("Straight", 1.45f)]
        [InlineData("StraightCross", -1.45f)]
        public void StraightRunsFromItsAnchorToTheFloorEdgeOrTheOppositeOne(string type, float edgeX)
        {
            // The anchor is at (0.9, 0.5, 0.8), and the strap runs 0.5 further along z to the
            // floor edge. For Straight, the reach is (0.55, -0.5, 0.5), length ≈ 0.896, which
            // gives a strap of 0.896 + 0.025 - 0.5 ≈ 0.421. The stored angle becomes 45 whatever
            // is given.
            var lashing = Build<LashingStraight>("{\"Name\": \"L\", \"ModelName\": \"TensionStrap\", \"LashingType\": \"" + type + "\", \"Capacity\": 1, \"Tension\": 1, \"StraightPosition\": \"0.9, 0.5, 0.8\"}");
            Assert.Equal(45, lashing.LashingData.Angle);
            var anchor = Part(lashing, "Anchor");
            var reach = new Vector3(edgeX, 0f, 1.3f) - new Vector3(0.9f, 0.5f, 0.8f);
            Assert.True(Vector3.Distance(reach.normalized, anchor.localRotation * Vector3.forward) < 1e-3f);
            Assert.Equal(reach.magnitude + 0.025f - 0.5f, Part(anchor, "Strap").localScale.z, 3);
        }

        [Fact]
        public void AModelWithoutItsPrefabIsSkippedWithAnError()
        {
            Assert.Null(Build<LashingStraight>("{\"Name\": \"L\", \"ModelName\": \"Rope\", \"LashingType\": \"Straight\", \"Capacity\": 1, \"Tension\": 1}"));
            // The prefab name is the model name followed by the lashing type. Only the lashing is
            // skipped, and the cargo is still built.
            Assert.Contains("Could not find Lashing prefab with name: RopeStraight", Debug.Errors);
            Assert.Single(TestGame.FindAll<Cargo>());

            Build<LashingTopOver>("{\"Name\": \"L\", \"ModelName\": \"TensionStrap\", \"LashingType\": \"TopOver\", \"Capacity\": 1, \"Tension\": 1}", "Barrel");
            Assert.Contains("Could not find Cargo prefab with name: Barrel", Debug.Errors);
            // A missing cargo prefab leaves nothing inspectable, not even the cargo's lashing.
            Assert.Empty(TestGame.FindAll<Inspectable>());
        }

        [Fact]
        public void InfoTableSizesColumnsToTheRootAndStretchesHeaderRows()
        {
            var game = new TestGame();
            game.BeginFirst();
            game.Run("click Tables", "click Friction factors");
            var root = TestGame.Find<RectTransform>("TableRoot");
            var columns = Enumerable.Range(0, root.childCount).Select(i => root.GetChild(i) as RectTransform).Where(c => c.name.StartsWith("Column")).ToList();
            // Column1 comes before Column0 in the root's child order, so columns[1] is the first
            // column.
            Assert.Equal(new[] { "Column1", "Column0" }, columns.Select(c => c.name));
            // The two widths plus one 5-unit gap fill the root exactly. Column1 starts after
            // Column0's width plus that gap.
            Assert.Equal(root.rect.width, columns.Sum(c => c.sizeDelta.x) + 5f, 2);
            Assert.Equal(columns[1].sizeDelta.x + 5f, columns[0].anchoredPosition.x, 2);
            var firstColumn = columns[1].GetComponentsInChildren<InfoTableEntry>();
            Assert.Equal(8, firstColumn.Length);
            // Eight rows take 45 units each, less the trailing 5-unit gap: 355.
            Assert.Equal(8 * 45f - 5f, columns[1].sizeDelta.y, 2);
            // Header rows are the entries stretched to about the full root width, spanning both
            // columns.
            var headers = firstColumn.Where(e => e.MyRectTransform.rect.width > root.rect.width - 1f).Select(e => e.GetComponentInChildren<UnityEngine.UI.Text>().text);
            Assert.Equal(new[] { "Wood floor", "Metal floor" }, headers);
        }
    }
}
