/*
 * Checks the world map's regions through a running host. A game saved on the home island opens the
 * map with only region First active. A raft fast-travel to island_palm activates Second, and
 * Second stays active after the game quits and the map opens again. The constructor and Dispose
 * stop the host, and the constructor also deletes the save file. OpenMap starts the host, runs
 * until the world map scene plus three frames, then returns the shared logic core.
 */
using System;
using System.IO;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The map's regions, as GlobalMap/AreaManager holds them in the global map scene the host puts.
    [Collection("Engine")]
    public class GlobalMapTests : IDisposable
    {
        public GlobalMapTests()
        {
            StopHost();
            File.Delete(UnitySharedLogic.SavePath);
        }

        public void Dispose()
        {
            StopHost();
        }

        private static SharedLogicCore OpenMap()
        {
            StartHost();
            RunUntilScene(SceneNames.WorldMap);
            RunFrames(3);
            return UnitySharedLogic.Instance.SharedLogic;
        }

        [Fact]
        public void ReachingALighthouseIslandActivatesItsMapRegionAndTheActiveRegionIsKept()
        {
            // The placeholder game leaves the island for the home scene and is saved, so the map
            // opens from that save.
            var played = Placeholders.Create<UnitySharedLogic>();
            played.SharedLogic.Get<IslandObjectsModule>().ExitIsland(SceneNames.HomeScene);
            played.Save();
            var core = OpenMap();
            var regions = core.Get<GlobalMapRegionModule>();
            var secondMaterial = Resources.Load<Material>("Materials/RegionSecond");
            Assert.True(regions.IsRegionActive("First"));
            Assert.False(regions.IsRegionActive("Second"));
            Assert.Equal(1f, secondMaterial.GetFloat("_blend"));
            // Clamping shows the active area: x 120 is held to 50 while only First is active.
            Assert.Equal(50f, AreaManager.instance.GetClampedVector3(new Vector3(120, 0, 0)).x);
            var camera = Camera.main.transform;
            // The camera's target is (100, 0, 30) plus the offset (10, 102.1, -135), which gives
            // (110, 102.1, -105).
            var lookedAt = new Vector3(100, 0, 30) + new Vector3(10, 102.1f, -135);
            var cameraStart = Vector3.Distance(camera.position, lookedAt);

            var travel = core.Get<RaftTravelModule>();
            Assert.True(travel.SetFastTravel(travel.TravelRoute("island_palm").EnergyNeeded));
            Assert.True(travel.StartTravelTo("island_palm"));
            RunFrames(60);

            // After 60 frames of travel, Second is active, its material's _blend has gone from 1
            // to 0, x 120 passes unclamped and the camera is within half its starting distance of
            // the target.
            Assert.True(regions.IsRegionActive("Second"));
            Assert.Equal(0f, secondMaterial.GetFloat("_blend"));
            Assert.Equal(120f, AreaManager.instance.GetClampedVector3(new Vector3(120, 0, 0)).x);
            Assert.True(Vector3.Distance(camera.position, lookedAt) < cameraStart / 2);

            Application.Quit();
            EngineLoop.Frame();
            Assert.True(OpenMap().Get<GlobalMapRegionModule>().IsRegionActive("Second"));
            Assert.Equal(120f, AreaManager.instance.GetClampedVector3(new Vector3(120, 0, 0)).x);
        }
    }
}
