/*
 * These tests check what the game's components show against a plug-in's own state: terrain heights
 * and palms, a tween-driven timer, MasterAudio volumes and playing groups, and the
 * SmartLocalization culture and texts. Some tests run in a bare engine after EngineLoop.Reset.
 * Others start a new player on the home island, or use the older game scene from
 * OlderGameFlowTests. RunUntil steps frames until a condition holds or 30 seconds of wall-clock
 * time pass, then asserts the condition, so a stalled background job fails the test instead of
 * hanging it. Dispose stops the host after each test.
 */
using System;
using System.Diagnostics;
using System.Linq;
using ConcreteSharedLogic.src;
using Core.Audio;
using Core.Character;
using DarkTonic.MasterAudio;
using IslandGeneration;
using LocalizationHelpers;
using Pathfinding;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The game's files whose work rests on a plug-in's result: island heights and objects from LibNoise,
    // a timer's progress from a DOTween tween, volumes and playing sound groups kept by MasterAudio,
    // texts from SmartLocalization's language tables.
    [Collection("Engine")]
    public class PluginJobsTests : IDisposable
    {
        /// <summary>
        /// The side of the island texture and height grid; its centre, 128, is also the offset
        /// between world x/z and grid index.
        /// </summary>
        private const int IslandWidth = 256;

        public void Dispose()
        {
            StopHost();
        }

        // The island's outline as the artist paints it: red inside a disc in the middle, black around it.
        private static Texture2D DiscForm(int radius)
        {
            var form = new Texture2D(IslandWidth, IslandWidth);
            for (int y = 0; y < IslandWidth; y++)
            {
                for (int x = 0; x < IslandWidth; x++)
                {
                    // This compares squared distance from the centre (128, 128) with radius
                    // squared. For radius 100, pixel (20, 128) is 108 away and is painted black.
                    var inside = (x - 128) * (x - 128) + (y - 128) * (y - 128) < radius * radius;
                    form.SetPixel(x, y, inside ? Color.red : Color.black);
                }
            }
            return form;
        }

        private static void RunUntil(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed < TimeSpan.FromSeconds(30))
            {
                EngineLoop.Frame();
            }
            // The condition is asserted after the loop, so a timeout fails here.
            Assert.True(done());
        }

        [Fact]
        public void TheIslandGeneratorRaisesItsHeightsFromNoiseOfItsSeedInsideTheIslandsFormAndPlantsPalmsOnTheGrass()
        {
            EngineLoop.Reset();
            // The artist's form: the prefab refers to it by path, and the art here is blank until painted.
            Resources.Load<Texture2D>("Island/GeneratedIslandForm").LoadImage(DiscForm(100).EncodeToPNG());
            var prefab = Resources.Load<GameObject>("Island/GeneratedIsland");
            var first = UnityEngine.Object.Instantiate(prefab);
            // Two islands from the same prefab share its seed, so their heights must match cell
            // for cell.
            var same = UnityEngine.Object.Instantiate(prefab);
            var generators = new[] { first, same }.Select(i => i.GetComponent<IslandHeightsGenerator>()).ToArray();

            // Heights are produced over several frames, so the test polls until both generators
            // have a grid.
            RunUntil(() => generators.All(g => g.GetHeights() != null));
            var heights = generators[0].GetHeights();
            Assert.Equal(IslandWidth, heights.GetLength(0));
            Assert.Equal(heights, generators[1].GetHeights());
            // Cells outside the disc stay at zero: the corner, and (20, 128), which is 108 from
            // the centre.
            Assert.Equal(0f, heights[0, 0]);
            Assert.Equal(0f, heights[20, 128]);
            Assert.InRange(heights[128, 128], 0.001f, 1f);
            Assert.InRange(heights.Cast<float>().Max(), 0.5f, 1f);

            RunUntil(() => first.transform.Find("PalmsGenerator/Palms") != null);
            var vertices = first.GetComponent<MeshFilter>().mesh.vertices;
            // The mesh vertex for column 100, row 130 is at index 130 × 256 + 100 = 33380. Its y
            // is the height scaled by 5.
            Assert.Equal(heights[100, 130] * 5f, vertices[130 * IslandWidth + 100].y, 4);
            var palms = first.transform.Find("PalmsGenerator/Palms").Cast<Transform>().ToList();
            Assert.NotEmpty(palms);
            // Each palm's world x and z plus 128 give its grid cell, and that cell must be at
            // least 0.1 high.
            Assert.All(palms, p => Assert.InRange(heights[(int)Math.Round(p.position.x) + 128, (int)Math.Round(p.position.z) + 128], 0.1f, 1f));
        }

        [Fact]
        public void ATimersProgressFollowsItsTweenOverFramesAndItsEndRunsTheCompletionOnce()
        {
            EngineLoop.Reset();
            var timer = new Utils.Timer();
            var completions = 0;

            timer.Begin(1f, () => completions++);
            // Half the 1-second timer has passed after 25 frames, so each test frame advances 0.02
            // seconds.
            RunFrames(25);

            Assert.Equal(0.5f, timer.Progress, 2);
            Assert.Equal(0.5f, timer.PassedTime, 2);
            Assert.Equal(0.5f, timer.LostTime, 2);
            Assert.Equal(0, completions);

            // After 55 frames in all, 1.1 s, progress stops at 1 and the completion has run
            // exactly once.
            RunFrames(30);
            Assert.Equal(1f, timer.Progress);
            Assert.Equal(1, completions);

            var aborted = new Utils.Timer();
            aborted.Begin(1f, () => completions++);
            // Aborting after 10 frames, 0.2 s, freezes progress there. The completion never runs,
            // so the count stays 1.
            RunFrames(10);
            aborted.Abort();
            RunFrames(60);
            Assert.Equal(0.2f, aborted.Progress, 2);
            Assert.Equal(1, completions);
        }

        [Fact]
        public void TurningTheSoundOffInTheSettingsSilencesMasterAudioAndTurningItOnRestoresIt()
        {
            StartNewPlayerOnHomeIsland();
            // Clearing the stored level and preset makes the toggle start off.
            PlayerPrefs.DeleteKey("SoundLevel");
            PlayerPrefs.DeleteKey("SoundLevel_preset");
            var settings = SimpleUI.SimpleUI.Instance.GetOrCreate<SettingsUI>();
            SimpleUI.SimpleUI.Instance.Show<SettingsUI>();
            EngineLoop.Frame();
            var soundToggle = settings.transform.Find("_soundToggle").GetComponent<Toggle>();
            Assert.False(soundToggle.isOn);

            // Turning the toggle on mutes the sound: master and playlist volumes drop to 0 and 0
            // is stored. Turning it off brings both back to 1.
            soundToggle.isOn = true;

            Assert.Equal(0f, MasterAudio.MasterVolumeLevel);
            Assert.Equal(0f, MasterAudio.PlaylistMasterVolume);
            Assert.Equal(0f, PlayerPrefs.GetFloat("SoundLevel"));

            soundToggle.isOn = false;

            Assert.Equal(1f, MasterAudio.MasterVolumeLevel);
            Assert.Equal(1f, MasterAudio.PlaylistMasterVolume);
        }

        [Fact]
        public void ThePlayersStepsSoundPlaysOnItsTransformWhileItWalksAndStopsWhenItStands()
        {
            StartNewPlayerOnHomeIsland();
            var player = GameObject.FindWithTag("Player");
            var mover = player.GetComponent<CharacterMover>();
            EngineLoop.Frame();
            Assert.False(MasterAudio.IsTransformPlayingSoundGroup("Steps", player.transform));

            // Forward input for a few frames starts the Steps group on the player's transform.
            // Zero input stops it within one frame.
            mover.SetMoveInputs(new Vector2(0f, 1f), player.transform.position + Vector3.forward, true);
            RunFrames(3);
            Assert.True(MasterAudio.IsTransformPlayingSoundGroup("Steps", player.transform));

            mover.SetMoveInputs(Vector2.zero, player.transform.position + Vector3.forward, true);
            EngineLoop.Frame();
            Assert.False(MasterAudio.IsTransformPlayingSoundGroup("Steps", player.transform));
        }

        [Fact]
        public void ChoosingAnotherLanguageInTheSettingsShowsItsTextsOnTheLabels()
        {
            // With no stored language the game starts in en-GB.
            PlayerPrefs.DeleteKey("Language");
            var canvas = OlderGameFlowTests.StartGameScene(true);
            var settings = canvas.transform.Find("Settings").gameObject;
            InterfaceController.Instance.SetActivePanel(settings);
            EngineLoop.Frame();
            var label = settings.transform.Find("TimeLabel").GetComponent<Text>();
            var title = settings.transform.Find("Title").GetComponent<Text>();
            Assert.Equal("en-GB", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
            Assert.Equal("Time", label.text);

            var dropdown = settings.transform.Find("Languages").GetComponent<Dropdown>();
            dropdown.value = 1;
            // SetLocale reads the dropdown's chosen entry, index 1, which switches to "ru" and
            // relabels the settings panel.
            canvas.GetComponent<Localization>().SetLocale(dropdown);

            Assert.Equal("ru", Localization.CurrentLocale);
            Assert.Equal("Время", label.text);
            Assert.Equal("Время", title.text);
            Assert.Equal("Недостаточно денег!", Localization.GetValueWithinCategory("Error.", "Not enough money!"));
            // This scene comes from OlderGameFlowTests and this class's Dispose only stops the
            // host, so the language and the new save slot are removed here.
            PlayerPrefs.DeleteKey("Language");
            SaveController.DeleteSave();
        }
    }
}
