// One test a job of the game, played through the host's commands or, for what nothing in the game
// calls, through calls on the objects the host creates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using dratetia;
using Host;
using SoundSystem.Internal;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts a new TestGame. Passing it the PrefsPath of an earlier game, or a temporary
    /// file written first, starts the game with those saved preferences. Commands such as click,
    /// tap, key, drag, wait and pinch go through Run, and the screen text it returns is what the
    /// asserts search.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Gives the names of the clips on every AudioSource playing at the moment of the call; a
        /// sound that has already ended is absent, and each name appears once.
        /// </summary>
        static HashSet<string> PlayingSounds()
        {
            return new HashSet<string>(TestGame.FindAll<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name));
        }

        [Fact]
        public void Job01_StartOpensMainMenuCirclesCameraAndLoadsSavedStarsAndSound()
        {
            string prefs = Path.GetTempFileName();
            // Each prefs line is a type, a key and a value separated by tabs. StarData [2,1,0]
            // gives the first level two stars, and the saved sound settings mute the UI category.
            File.WriteAllText(prefs, "string\tStarData\t[2,1,0]\nstring\tSoundSettings\t{\"CategorySettings\":{\"UI\":true},\"Language\":35}\n");
            var game = new TestGame(prefs);
            Assert.StartsWith("== Screen: Main ==", game.Game.Screen());
            Assert.Contains("ButtonStartLabel: Start", game.Game.Screen());
            // The camera controller's first child is the anchor it turns. One second on the main
            // menu must change its yaw by more than rounding to one decimal place would hide.
            var anchor = TestGame.Find<CameraController>().transform.GetChild(0);
            float before = anchor.localEulerAngles.y;
            game.Run("wait 1");
            Assert.NotEqual(before, anchor.localEulerAngles.y, 1);
            Assert.Equal(2, ScenarioManager.GetStarCount(0));
            Assert.True(SoundSystem.SoundControl.Settings.MutedCategories[SoundCategory.UI]);
            // Gameplay is absent from the saved category map, and the test expects such a category
            // to read as not muted.
            Assert.False(SoundSystem.SoundControl.Settings.MutedCategories[SoundCategory.Gameplay]);
        }

        [Fact]
        public void Job02_LanguageButtonsSwitchEveryTextAndMoveTheMarker()
        {
            var game = new TestGame();
            // Buttons are clicked by their shown label, so each later Hungarian step finds its
            // button only if the previous screen was translated.
            var screen = game.Run("click Magyar");
            Assert.Contains("MarkerHungarian: [LanguageMarker]", screen);
            Assert.DoesNotContain("MarkerEnglish", screen);
            Assert.Contains("Title: Pályaválasztás", game.Run("click Indítás"));
            screen = game.Run("click 1");
            Assert.Contains("ButtonFinishLabel: Befejezés", screen);
            Assert.Contains("PopupText: Feladat 1", screen);
            game.Run("click Ellenőrzés");
            screen = game.Tap("Faláda");
            Assert.Contains("Title: Faláda", screen);
            Assert.Contains("InfoTitle: Tömeg", screen);
            screen = game.Run("click Hibás");
            Assert.Contains("Hiányzik a csúszásgátló alátét", screen);
            screen = game.Run("click Táblázatok");
            Assert.Contains("Súrlódási tényezők", screen);
            Assert.Contains("CellText: Fa–fa", game.Run("click Súrlódási tényezők"));
            // Leaving the scenario needs the confirmation's Yes before the main menu's French
            // button can be clicked.
            game.Run("click Főmenü", "click Igen", "click Français");
            Assert.Contains("ButtonStartLabel: Commencer", game.Game.Screen());
        }

        [Fact]
        public void Job03_EscapeOnTheMainMenuAsksBeforeQuitting()
        {
            var game = new TestGame();
            // Escape on the main menu only opens a question. No closes it and the game keeps
            // running; HasQuit turns true only after Yes.
            Assert.Contains("PopupText: Do you want to quit the game?", game.Run("key Escape"));
            Assert.DoesNotContain("PopupText", game.Run("click No"));
            Assert.False(game.Game.HasQuit);
            game.Run("key Escape", "click Yes");
            Assert.True(game.Game.HasQuit);
        }

        [Fact]
        public void Job04_LevelSelectShowsNumbersStarsAndLocks()
        {
            var game = new TestGame();
            var screen = game.Run("click Start");
            Assert.Contains("Number: 1", screen);
            Assert.DoesNotContain("Number: 2", screen);
            // With no saved stars, the level select shows only the first level's number, two lock
            // images and three empty star images.
            Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("Lock: [Lock]")));
            Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("[StarEmpty]")));
            // Clicking the locked level 2 and ButtonClick must still give a result rather than
            // null; the Escape that follows shows the level select stayed open.
            Assert.NotNull(game.Game.Run("click 2"));
            Assert.NotNull(game.Game.Run("click ButtonClick"));
            Assert.StartsWith("== Screen: Main", game.Run("key Escape"));
            game.Run("click Start");
            // Back on the level select returns to the main menu, just as Escape does.
            Assert.StartsWith("== Screen: Main", game.Run("click Back"));
        }

        [Fact]
        public void Job05_PressingALevelBuildsItsSceneAndShowsTheTutorial()
        {
            var game = new TestGame();
            var screen = game.Run("click Start", "click 1");
            Assert.StartsWith("== Screen: Inspection", screen);
            Assert.Contains("PopupText: Scenario 1", screen);
            // Level 1 should build one cargo scaled 2.2 × 1.4 × 2.4, with two top-over lashings
            // and two tension devices, and the builder's renderer should use the Wood material.
            Assert.Equal("Wood", TestGame.Find<InspectionScenarioBuilder>().GetComponent<Renderer>().sharedMaterial.name);
            Assert.Single(TestGame.FindAll<Cargo>());
            Assert.Equal(2, TestGame.FindAll<LashingTopOver>().Count);
            Assert.Equal(2, TestGame.FindAll<TensionDevice>().Count);
            Assert.Equal(new Vector3(2.2f, 1.4f, 2.4f), TestGame.FindAll<Cargo>()[0].transform.localScale);
        }

        [Fact]
        public void Job06_TappingSelectsAndShowsTheItemTappingEmptySpaceHides()
        {
            string prefs = Path.GetTempFileName();
            // A star on level 1 unlocks level 2; Inspect is clicked after the level opens and
            // before any item is tapped.
            File.WriteAllText(prefs, "string\tStarData\t[1,0,0]\n");
            var game = new TestGame(prefs);
            game.Run("click Start", "click 2", "click Inspect");
            var screen = game.Tap("Machine");
            Assert.Contains("Title: Machine", screen);
            // The cargo's info line joins its mass and two sets of three dimensions with slashes;
            // a lashing's line joins four values the same way.
            Assert.Contains("InfoBody: 2400 kg / 2.95 × 1.95 × 1.55 m / 1.9 × 0.98 × 0.62 m", screen);
            Assert.Contains("ExtraInfo: ", screen);
            // The selected cargo is marked by enabling its FlashingMaterial component.
            Assert.True(TestGame.FindAll<Cargo>()[0].GetComponent<FlashingMaterial>().enabled);
            screen = game.Tap("Spring lashing, front");
            Assert.Contains("InfoBody: 4000 daN / 1000 daN / 55° / 20°", screen);
            Assert.Contains("LashingImage: [ChainWorn", screen);
            // A tap on empty screen space hides the item panel, and Escape hides it as well while
            // an item is selected.
            Assert.DoesNotContain("Title:", game.Run("tap 1700 700"));
            game.Tap("Machine");
            Assert.DoesNotContain("Title:", game.Run("key Escape"));
        }

        [Fact]
        public void Job07_ReportsAreStoredPerItemAndCorrectClearsTheAlternatives()
        {
            var game = new TestGame();
            game.BeginFirst();
            game.Tap("Wooden crate");
            var screen = game.Run("click Faulty", "click Anti-slip mats are missing");
            Assert.Contains("ToggleFaulty: on", screen);
            Assert.Contains("Text: Anti-slip mats are missing: on", screen);
            Assert.Contains("Text: The cargo is not blocked and can slide forwards: off", screen);
            // Selecting another item shows that item's own report, which is still empty.
            game.Tap("Top-over lashing", 2);
            screen = game.Game.Screen();
            Assert.Contains("ToggleFaulty: off", screen);
            Assert.DoesNotContain(": on", screen);
            // Going back to the crate restores the report it stored.
            game.Tap("Wooden crate");
            screen = game.Game.Screen();
            Assert.Contains("ToggleFaulty: on", screen);
            Assert.Contains("Text: Anti-slip mats are missing: on", screen);
            // Correct and Faulty work as a pair. Choosing Correct hides the error list, and
            // choosing Faulty again shows the alternatives reset to off.
            screen = game.Run("click Correct");
            Assert.Contains("ToggleCorrect: on", screen);
            Assert.Contains("ToggleFaulty: off", screen);
            Assert.DoesNotContain("Text: Anti-slip mats are missing", screen);
            screen = game.Run("click Faulty");
            Assert.Contains("Text: Anti-slip mats are missing: off", screen);
        }

        [Fact]
        public void Job08_DragsButtonsAndPinchMoveTheCamera()
        {
            var game = new TestGame();
            game.BeginFirst();
            var anchor = TestGame.Find<CameraController>().transform.GetChild(0);
            var camera = TestGame.Find<Camera>().transform;
            float x = anchor.localPosition.x;
            game.Run("drag 1200 300 -300 0");
            // In the locked mode, the drag moves the anchor to a larger x by more than 0.1.
            Assert.True(anchor.localPosition.x > x + 0.1f, "locked mode pans");
            game.Run("click Camera mode");
            // Camera mode switches to the free mode, where the same drag turns the anchor instead
            // of moving it.
            Assert.Equal(CameraController.InspectControlMode.Free, CameraController.InspectMode);
            float turn = anchor.rotation.eulerAngles.y;
            game.Run("drag 1200 300 -300 0");
            Assert.NotEqual(turn, anchor.rotation.eulerAngles.y, 1);
            // Clicking Camera mode again leaves the free mode, and Other side then turns the
            // anchor to a yaw of 180 within two seconds.
            game.Run("click Camera mode", "click Other side", "wait 2");
            Assert.Equal(180f, anchor.rotation.eulerAngles.y, 1);
            float z = camera.localPosition.z;
            game.Run("click Zoom in", "wait 1");
            // Zoom in moves the camera along its local z by more than 1 within one second; a pinch
            // of -400 moves it back by more than 1.
            Assert.True(camera.localPosition.z > z + 1f, "zoom in moves closer");
            z = camera.localPosition.z;
            game.Run("pinch -400", "wait 1");
            Assert.True(camera.localPosition.z < z - 1f, "pinching together zooms out");
        }

        [Fact]
        public void Job09_TablesListShowAndTheHintGoesForGood()
        {
            var game = new TestGame();
            var screen = game.BeginFirst();
            Assert.Contains("TableHint:", screen);
            screen = game.Run("click Tables");
            Assert.Contains("Lashing equipment", screen);
            // Opening the tables hides the hint, and a game restarted with the same prefs keeps it
            // hidden, so this is stored in the preferences.
            Assert.DoesNotContain("TableHint:", screen);
            screen = game.Run("click Friction factors");
            Assert.Contains("CellText: Wood on wood", screen);
            Assert.Contains("CellText: 0.45", screen);
            var restarted = new TestGame(game.PrefsPath);
            Assert.DoesNotContain("TableHint:", restarted.BeginFirst());
        }

        [Fact]
        public void Job10_InfoShowsTheTutorial()
        {
            var game = new TestGame();
            game.BeginFirst();
            var screen = game.Run("click Info");
            Assert.Contains("PopupText: Tap a cargo item or a lashing to inspect it.", screen);
            Assert.DoesNotContain("PopupText", game.Run("click OK"));
        }

        [Fact]
        public void Job11_FinishScoresTheAnswersOrSaysWhatIsMissing()
        {
            var game = new TestGame();
            game.BeginFirst();
            game.Tap("Wooden crate");
            var screen = game.Run("click Correct", "click Finish");
            // Finishing with an item still unassessed shows a notice instead of scoring.
            Assert.Contains("PopupText: You have not assessed every item yet.", screen);
            game.Run("click OK");

            // With true, the first level ends with three filled stars, the listed error with a
            // check mark, and a Next button. With false, it ends with three empty stars, no error
            // list, and Repeat only.
            screen = new TestGame().PlayFirst(true);
            Assert.StartsWith("== Screen: Result", screen);
            Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("[StarFill]")));
            Assert.Contains("ErrorText: Edge protectors are missing", screen);
            Assert.Contains("CheckMark: [CheckMark]", screen);
            Assert.Contains("ResultText: Three stars. Excellent!", screen);
            Assert.Contains("ButtonNextLabel: Next", screen);

            screen = new TestGame().PlayFirst(false);
            Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("[StarEmpty]")));
            Assert.DoesNotContain("ErrorText", screen);
            Assert.DoesNotContain("ButtonNextLabel", screen);
            Assert.Contains("ButtonRepeatLabel: Repeat", screen);
        }

        [Fact]
        public void Job12_AfterAResultNextRepeatAndMainMenu()
        {
            var game = new TestGame();
            game.PlayFirst(true);
            // Next opens scenario 2, whose Machine is on screen after Inspect; Repeat opens
            // scenario 1 again.
            Assert.Contains("PopupText: Scenario 2", game.Run("click Next"));
            game.Run("click Inspect");
            Assert.Contains("\"Machine\"", game.Game.Screen());

            game = new TestGame();
            game.PlayFirst(true);
            Assert.Contains("PopupText: Scenario 1", game.Run("click Repeat"));

            game = new TestGame();
            game.PlayFirst(true);
            Assert.StartsWith("== Screen: Main", game.Run("click Main menu"));
            // Returning to the main menu removes every Inspectable from the scene.
            Assert.Empty(TestGame.FindAll<Inspectable>());
        }

        [Fact]
        public void Job13_LeavingAScenarioAsksAndClearsTheScene()
        {
            var game = new TestGame();
            game.BeginFirst();
            // Escape during a level asks before leaving. No keeps the inspection screen, and the
            // Main menu button asks again until Yes is clicked.
            Assert.Contains("PopupText: Do you want to leave this scenario?", game.Run("key Escape"));
            Assert.StartsWith("== Screen: Inspection", game.Run("click No"));
            game.Run("click Main menu");
            Assert.StartsWith("== Screen: Main", game.Run("click Yes"));
            Assert.Empty(TestGame.FindAll<Inspectable>());
        }

        [Fact]
        public void Job14_StarsAreKeptAcrossARestartAndUnlockTheNextLevel()
        {
            var game = new TestGame();
            game.PlayFirst(true);
            // Main menu, then Escape and Yes, quit the game, so the next TestGame starts from the
            // saved prefs alone.
            game.Run("click Main menu", "key Escape", "click Yes");
            var screen = new TestGame(game.PrefsPath).Run("click Start");
            Assert.Contains("Number: 2", screen);
            // Three stars on level 1 show level 2's number and leave a single locked level.
            Assert.Single(screen.Split('\n'), l => l.Contains("Lock: [Lock]"));
            Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("[StarFill]")));
        }

        [Fact]
        public void Job15_SelectingAlternativesCheckMarksAndStarsPlayTheirSounds()
        {
            var game = new TestGame();
            game.BeginFirst();
            game.Tap("Wooden crate");
            Assert.Contains("Select", PlayingSounds());
            game.Run("click Faulty", "click Anti-slip mats are missing");
            Assert.Contains("Alternative", PlayingSounds());

            var heard = new HashSet<string>();
            new TestGame().PlayFirst(true, false);
            // Forty steps of 0.1 s cover four seconds of the result screen. The sets are merged
            // because each short sound may end before a later step.
            for (int i = 0; i < 40; i++)
            {
                Runner.Step(0.1f);
                heard.UnionWith(PlayingSounds());
            }
            Assert.Contains("Check", heard);
            Assert.Contains("Star", heard);
        }

        [Fact]
        public void Job16_SoundManagerPlaysTracksLoopsFadesDucksAndKeepsSettings()
        {
            var game = new TestGame();
            bool done = false;
            // The Check clip ends within 1.2 s and calls onDone; at pitch 2 it ends within 0.6 s,
            // half that time.
            var tracked = SoundManager.PlaySoundTracked(SoundCategory.UI, "Check", onDone: () => done = true);
            Assert.True(tracked.IsPlaying);
            game.Game.Frames(1.2f);
            Assert.True(done);
            bool fastDone = false;
            SoundManager.PlaySoundTracked(SoundCategory.UI, "Check", pitch: 2f, onDone: () => fastDone = true);
            game.Game.Frames(0.6f);
            Assert.True(fastDone);

            var looped = SoundManager.PlaySoundLooped(SoundCategory.UI, "Star", true, 1f, 0.8f);
            game.Game.Frames(0.5f);
            // Half a second after starting, the looped sound's volume lies between 0.2 and 0.6 on
            // its way to 0.8. After three more seconds it holds 0.8 and is still playing.
            Assert.InRange(looped.Source.volume, 0.2f, 0.6f);
            game.Game.Frames(3f);
            Assert.True(looped.Source.isPlaying);
            Assert.Equal(0.8f, looped.Source.volume, 3);

            // A sound that ducks others pushes the looped volume below 0.4 while it plays. Two
            // seconds later the ducking has ended and the volume is back at 0.8.
            SoundManager.PlaySoundDuckingOthers(SoundCategory.Gameplay, "Select");
            game.Game.Frames(0.9f);
            Assert.True(SoundManager.IsDuckingSources());
            Assert.True(looped.Source.volume < 0.4f);
            game.Game.Frames(2f);
            Assert.False(SoundManager.IsDuckingSources());
            Assert.Equal(0.8f, looped.Source.volume, 2);

            bool faded = false;
            // Fading out over 0.5 s stops the source and calls the last callback within one
            // second.
            SoundManager.FadeOutSound(looped, 0.5f, null, () => faded = true);
            game.Game.Frames(1f);
            Assert.True(faded);
            Assert.False(looped.Source.isPlaying);

            bool sequenceDone = false;
            var sequence = new SoundSystem.SoundSequence { sounds = new[] { new SoundSystem.Sound { Category = SoundCategory.UI, ID = "Check" }, new SoundSystem.Sound { Category = SoundCategory.UI, ID = "Star" } } };
            // The sequence is not done after 1.5 s but is after 2.5 s, which fits Check and then
            // Star playing one after the other.
            SoundManager.PlaySequence(sequence, false, null, () => sequenceDone = true);
            game.Game.Frames(1.5f);
            Assert.False(sequenceDone);
            game.Game.Frames(1f);
            Assert.True(sequenceDone);
            Assert.NotNull(SoundManager.MainSoundBank);
            Assert.NotNull(SoundManager.PlaySound(SoundCategory.UI, "Star"));
            Assert.NotNull(SoundManager.WaitForSound(0.5f));

            // The current map is copied and only Gameplay is changed, so the other categories keep
            // their muting.
            var muted = new Dictionary<SoundCategory, bool>(SoundManager.MainSoundSettings.MutedCategories) { [SoundCategory.Gameplay] = true };
            SoundManager.SaveSoundSettings(new SoundSettings(muted, SoundManager.MainSoundSettings.Language));
            Assert.True(SoundManager.PlaySound(SoundCategory.Gameplay, "Select").Source.mute);
            game.Run("key Escape", "click Yes");
            // PlayerPrefs.Save writes the prefs file before the next TestGame reads it, and the
            // restarted game must still mute Gameplay.
            PlayerPrefs.Save();
            new TestGame(game.PrefsPath);
            Assert.True(SoundSystem.SoundControl.Settings.MutedCategories[SoundCategory.Gameplay]);
            var afterRestart = SoundManager.PlaySound(SoundCategory.Gameplay, "Select");
            Assert.True(afterRestart.Source.mute);
            Assert.True(afterRestart.Source != null, "the new scene's SoundManager plays on its own sources");
        }

        [Fact]
        public void Job17_ScoreTypeButtonExplainsItInAPopup()
        {
            var game = new TestGame();
            // ButtonError is called directly on the result screen component. Its popup shows after
            // the next frames, with text beginning with the score type's title followed by a
            // slash.
            TestGame.Find<ScreenResult>().ButtonError(ScoreBasisType.MissedErrorHigh);
            Assert.Contains("PopupText: Overlooked error – critical / ", game.Run("wait 0.1"));
        }

        [Fact]
        public void Job18_DebugConsoleShowsTheLineAndEscapeHeldThreeSecondsTogglesIt()
        {
            var game = new TestGame();
            UIDebug.Log("hello there");
            // A logged line stays hidden. Holding Escape for 2 s only opens the quit question,
            // while 3.1 s also shows the console and a second 3.1 s hold hides it; No closes the
            // question before each hold.
            Assert.DoesNotContain("hello there", game.Run("wait 0.1"));
            Assert.DoesNotContain("hello there", game.Run("key Escape 2"));
            Assert.Contains("DebugText: hello there", game.Run("click No", "key Escape 3.1"));
            Assert.DoesNotContain("DebugText", game.Run("click No", "key Escape 3.1"));
        }

        [Fact]
        public void Job19_OpenURLOnClickOpensItsAddress()
        {
            new TestGame();
            var opener = new GameObject("Link").AddComponent<OpenURLOnClick>();
            Scene.Set(opener, "mURL", "https://example.org/lashing");
            var output = new StringWriter();
            var previous = Console.Out;
            // The test expects the address on standard output, so Console.Out is redirected to
            // capture it and then restored.
            Console.SetOut(output);
            opener.ButtonOpenURL();
            Console.SetOut(previous);
            Assert.Contains("https://example.org/lashing", output.ToString());
        }

        [Fact]
        public void Job20_DragThresholdFollowsTheScreenDpi()
        {
            new TestGame();
            // The scene built again on a 326 dpi screen: 6 × 3.26 rounds up to 20 pixels.
            UnityEngine.Screen.dpi = 326f;
            new Scene();
            Runner.Step(0.1f);
            Assert.Equal(20, TestGame.Find<EventSystem>().pixelDragThreshold);
        }

        [Fact]
        public void Job21_UIGridArrangesActiveChildrenAndSizesItsLayoutElement()
        {
            var game = new TestGame();
            var grid = new GameObject("Grid").AddComponent<RectTransform>();
            grid.SetParent(game.Game.Scene.Canvas, false);
            var uiGrid = grid.gameObject.AddComponent<UIGrid>();
            var layout = grid.gameObject.AddComponent<LayoutElement>();
            // The nested Scene.Set calls each return the object that takes the next field: two
            // elements per fill, the layout element to size, and a base size of 205 × 100.
            Scene.Set(Scene.Set(Scene.Set(uiGrid, "mMaxElementsPerFill", 2), "mSizeElement", layout), "mBaseSize", new Vector2(205f, 100f));
            var cells = Enumerable.Range(0, 4).Select(i => new GameObject("Cell" + i).AddComponent<RectTransform>()).ToArray();
            // The inactive second cell is skipped, so cells 0 and 2 fill the first row and cell 3
            // starts the second.
            cells[1].gameObject.SetActive(false);
            foreach (var cell in cells) uiGrid.Add(cell);
            game.Game.Frames(0.1f);
            Assert.Equal(new Vector2(0f, 0f), cells[0].anchoredPosition);
            // The expected values fit a gap of 5 between cells. Each cell is (205 − 5) / 2 = 100
            // wide, so cell 2 sits at 100 + 5 = 105. Each is (100 − 5) / 2 = 47.5 high, so cell 3
            // sits at −(47.5 + 5) = −52.5.
            Assert.Equal(new Vector2(105f, 0f), cells[2].anchoredPosition);
            Assert.Equal(new Vector2(0f, -52.5f), cells[3].anchoredPosition);
            Assert.Equal(new Vector2(100f, 47.5f), cells[3].sizeDelta);
            // The layout element receives the grid's base size as its minimum width and height.
            Assert.Equal(205f, layout.minWidth, 3);
            Assert.Equal(100f, layout.minHeight, 3);
        }

        [Fact]
        public void Job22_ChainTextureTilesWithItsLength()
        {
            string prefs = Path.GetTempFileName();
            File.WriteAllText(prefs, "string\tStarData\t[1,0,0]\n");
            new TestGame(prefs).Run("click Start", "click 2");
            var chains = TestGame.FindAll<ChainUV>();
            Assert.NotEmpty(chains);
            foreach (var chain in chains)
            {
                var part = chain.transform.parent.parent.localScale;
                // Each chain's texture repeats along x as many times as the larger of x and z in
                // its grandparent's local scale. At least one chain is long enough to repeat more
                // than 1.5 times.
                Assert.Equal(Mathf.Max(part.x, part.z), chain.GetComponent<Renderer>().material.mainTextureScale.x, 4);
            }
            Assert.Contains(chains, c => c.GetComponent<Renderer>().material.mainTextureScale.x > 1.5f);
        }

        [Fact]
        public void Job23_LocalizedStringFollowsTheLanguageAndMarksAMissingOne()
        {
            var game = new TestGame();
            var data = new Dictionary<string, object> { { "Text", new Dictionary<string, object> { { "English", "Strap" }, { "German", "Gurt" }, { "Klingon", "x" } } } };
            // The current language picks the entry. English and German resolve, French has no
            // entry and gives the missing marker, a key absent from the data gives null, and a
            // plain string stays as given.
            var text = DataParser.GetLocalizedString(data, "Text");
            Assert.Equal("Strap", text.GetCurrent());
            game.Run("click Deutsch");
            Assert.Equal("Gurt", text.GetCurrent());
            game.Run("click Français");
            Assert.Equal("<MISSING FOR LANGUAGE>", text.GetCurrent());
            Assert.Null(DataParser.GetLocalizedString(data, "Other"));
            Assert.Equal("fixed", new LocalizedString("fixed").GetCurrent());
        }

        [Fact]
        public void Job24_ExtensionMethodsPickRandomlyAndNameThePath()
        {
            var game = new TestGame();
            var values = new[] { 3, 5, 7 };
            Assert.Contains(values.Random(), values);
            // Random on an empty array gives the element type's default, 0, and a Vector2's Random
            // lies between its x and y.
            Assert.Equal(0, new int[0].Random());
            Assert.InRange(new Vector2(2f, 4f).Random(), 2f, 4f);
            var start = TestGame.Find<Button>("ButtonStart");
            // FullName is the path of object names down from the Canvas, and it is the same
            // whether taken from the button, its transform or its game object.
            Assert.Equal("Canvas/Main/ButtonStart", start.FullName());
            Assert.Equal("Canvas/Main/ButtonStart", start.transform.FullName());
            Assert.Equal("Canvas/Main/ButtonStart", start.gameObject.FullName());
        }

        [Fact]
        public void Job25_InfoTableScreenReturnsToTheMainMenu()
        {
            var game = new TestGame();
            game.PlayFirst(true);
            // With the table screen opened over the result, both Escape and the table screen's
            // ButtonBack return to the main menu, and the first level can be played again from
            // there.
            game.Game.Scene.InfoTableScreen.SetActive(true);
            Assert.StartsWith("== Screen: Main", game.Run("key Escape"));
            game.PlayFirst(true);
            game.Game.Scene.InfoTableScreen.SetActive(true);
            Assert.StartsWith("== Screen: Main", game.Run("click ButtonBack"));
        }
    }
}
