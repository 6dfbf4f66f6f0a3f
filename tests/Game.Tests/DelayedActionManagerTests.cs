/*
 * These tests cover DelayedActionManager against real waiting: Thread.Sleep lets wall-clock time
 * pass, and then CheckFrames frames give the manager one look at its actions.
 */
using System.Threading;
using ConcreteSharedLogic.src;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// There is no teardown here; StartManager resets EngineLoop at the start of each test instead.
    /// </summary>
    [Collection("Engine")]
    public class DelayedActionManagerTests
    {
        // The manager looks at its actions every 5 s of game time: 260 frames of the fixed step.
        private const int CheckFrames = 260;

        private static DelayedActionManager StartManager()
        {
            EngineLoop.Reset();
            // This is set before the component is added, so the manager's startup frame already
            // runs with local state.
            UnitySharedLogic.UseLocalState = true;
            var manager = new GameObject("DelayedActionManager").AddComponent<DelayedActionManager>();
            EngineLoop.Frame();
            return manager;
        }

        [Fact]
        public void ADelayedActionRunsOnceAfterItsTime()
        {
            var manager = StartManager();
            var runs = 0;
            manager.SetDelayedAction(() => runs++, 2);

            RunFrames(CheckFrames);
            Assert.Equal(0, runs);

            // 2.1 s of real time passes the 2 s delay, and the next check runs the action. A
            // second round shows it never runs again.
            Thread.Sleep(2100);
            RunFrames(CheckFrames);
            Assert.Equal(1, runs);

            Thread.Sleep(2100);
            RunFrames(CheckFrames);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void ARepeatedActionRunsAgainAfterEachPeriod()
        {
            var manager = StartManager();
            var runs = 0;
            manager.SetRepeatedActionByName("tick", () => runs++, 1);

            // Each sleep passes the 1 s period once, so each check adds exactly one run.
            Thread.Sleep(1100);
            RunFrames(CheckFrames);
            Assert.Equal(1, runs);

            Thread.Sleep(1100);
            RunFrames(CheckFrames);
            Assert.Equal(2, runs);
        }
    }
}
