/*
 * These tests cover the Core command layer and GameStats. Commands are executed and then advanced
 * with EngineLoop frames, and frame counts are worked out from Time.fixedDeltaTime, so each frame
 * is taken as one fixed step of game time. The constructor and Dispose both reset EngineLoop, so
 * no test sees another's running commands.
 */
using System;
using System.Collections.Generic;
using Core.Commands;
using Core.Sounds;
using Core.Stats;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The Core command layer (waits, timers, sounds) and an object's stats read by its HUD.
    [Collection("Engine")]
    public class CommandsAndStatsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so this reset runs before each one.
        /// </summary>
        public CommandsAndStatsTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>
        /// Prefabs come from the Tests folder of Resources. GetComponent yields null if the prefab
        /// lacks the component T.
        /// </summary>
        private static T Spawn<T>(string prefab) where T : Component
        {
            return UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Tests/" + prefab)).GetComponent<T>();
        }

        // A fuse that burns out after its time.
        private class Fuse : TimerCommand
        {
            /// <summary>
            /// Counts the Undo calls; the timer test reads it as the number of times the fuse burnt
            /// out.
            /// </summary>
            public int BurntOut;

            public void Light(float seconds)
            {
                Init(seconds);
                // Init with the duration comes before Execute, which starts the countdown.
                Execute();
            }

            public override void Undo()
            {
                base.Undo();
                // base.Undo runs first and then the count goes up. The timer test expects its end
                // to reach this exactly once.
                BurntOut++;
            }
        }

        [Fact]
        public void AWaitCompletesAfterItsTime()
        {
            var completed = 0;
            var wait = CmdWait.Get(new CmdWaitData(1f, () => completed++));
            wait.Execute();

            // The frames cover half the wait. For example, with a fixed step of 0.02 s, 0.5 / 0.02
            // gives 25 frames.
            RunFrames((int)(0.5f / Time.fixedDeltaTime));
            Assert.Equal(CmdWait.CMDState.Running, wait.CurrentState);
            Assert.Equal(0, completed);

            // A further 0.6 s brings the total to 1.1 s, just past the 1 s wait.
            RunFrames((int)(0.6f / Time.fixedDeltaTime));
            Assert.Equal(1, completed);
            // With destroyAfterComplete left at its default, the completed wait is gone. Unity's
            // == reports it as null.
            Assert.True(wait == null);
        }

        [Fact]
        public void AWaitFailsWhenItsFailConditionHolds()
        {
            var events = new List<string>();
            var broken = false;
            var wait = CmdWait.Get(new CmdWaitData(1f, () => events.Add("complete"), onFail: () => events.Add("fail"),
                failCondition: () => broken, destroyAfterComplete: false));
            wait.Execute();
            RunFrames(3);

            broken = true;
            // 1.5 s passes the 1 s time, yet only fail is logged: once the fail condition holds,
            // completion never fires.
            RunFrames((int)(1.5f / Time.fixedDeltaTime));

            Assert.Equal(new[] { "fail" }, events);
            Assert.Equal(CmdWait.CMDState.Fail, wait.CurrentState);
            Assert.True(wait.Progress < 1f);
        }

        [Fact]
        public void ATimerCommandCountsDownAndEndsOnce()
        {
            var fuse = new GameObject("Fuse").AddComponent<Fuse>();
            fuse.Light(0.5f);

            RunFrames((int)(0.4f / Time.fixedDeltaTime));
            Assert.Equal(0, fuse.BurntOut);
            // A further 0.5 s brings the total to 0.9 s, past the fuse's 0.5 s.
            RunFrames((int)(0.5f / Time.fixedDeltaTime));
            Assert.Equal(1, fuse.BurntOut);
        }

        [Fact]
        public void ASoundStoragePlaysItsClipThroughAPlaySoundCommandThatEndsWithTheClip()
        {
            var bell = Spawn<SoundStorage>("SoundStorage");
            bell.PlaySound(new Vector3(2f, 0f, 1f));

            var player = UnityEngine.Object.FindObjectOfType<CmdPlaySound>();
            var source = player.GetComponent<AudioSource>();
            Assert.Equal("Bell", source.clip.name);
            // A spatialBlend of 1 makes the AudioSource fully 3D, placed at the position given to
            // PlaySound.
            Assert.Equal(1f, source.spatialBlend);
            Assert.Equal(new Vector3(2f, 0f, 1f), player.transform.position);

            RunFrames(3);
            Assert.True(player == null);
        }

        [Fact]
        public void GameStatsTakeTheirDefaultsAndTheHudFlashesWhenHealthChanges()
        {
            var stats = Spawn<GameStats>("CrabStats");
            var changed = new List<string>();
            stats.OnValueChanged.AddListener(changed.Add);
            var blood = stats.transform.Find("Blood").GetComponent<Image>();
            // Two frames let the stats apply their defaults before they are read.
            RunFrames(2);

            Assert.Equal(100f, stats.GetProperty<float>("STAT_Health"));
            Assert.Equal(10, stats.GetProperty<int>("HP"));
            Assert.NotEqual(Color.red, blood.color);

            stats.SetProperty("STAT_Health", 80f);
            RunFrames(1);

            // The listener gets only the changed property's name, once for the single change.
            Assert.Equal(new[] { "STAT_Health" }, changed);
            Assert.Equal(Color.red, blood.color);
        }

        [Fact]
        public void GameStatsSetToUseTheConfigTakeTheirDefinitionsValues()
        {
            var stats = Spawn<GameStats>("CrabStatsFromConfig");

            Assert.Equal(30, stats.GetProperty<int>("HP"));
            Assert.Equal(5f, stats.GetProperty<float>("DMG"));
            // A stats object set to use the config has only the config's properties, not the
            // default STAT_Health.
            Assert.False(stats.ContainsProperty("STAT_Health"));
        }
    }
}
