using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class GlobalMapTests
    {
        // The logic with the raft the map's camera starts over.
        private static SharedLogicCore OpenMap()
        {
            var core = StartFresh().SharedLogic;
            Placeholders.Create<RaftMover>();
            EngineLoop.Frame();
            return core;
        }

        [Fact]
        public void ReachingALighthouseIslandActivatesItsMapRegion()
        {
            var core = OpenMap();
            var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            Placeholders.Create<Core.GlobalMap.CameraMover>();
            var first = new AreaModel(GlobalMapRegionModule.Areas.First, 50, -50, 50, -50)
            {
                AreaEnabled = true,
                _regionMaterial = Resources.Load<Material>("Materials/RegionFirst")
            };
            var second = new AreaModel(GlobalMapRegionModule.Areas.Second, 150, 50, 50, -50)
            {
                NeededLighthouse = "island_palm",
                LookPoint = new Vector3(100, 0, 30),
                _regionMaterial = Resources.Load<Material>("Materials/RegionSecond")
            };
            var areaManager = Placeholders.Create<AreaManager>();
            SetField(areaManager, "_areas", new List<AreaModel> { first, second });
            RunFrames(2);

            var regions = core.Get<GlobalMapRegionModule>();
            Assert.True(regions.IsRegionActive("First"));
            Assert.False(regions.IsRegionActive("Second"));
            Assert.Equal(1f, second._regionMaterial.GetFloat("_blend"));
            Assert.Equal(50f, areaManager.GetClampedVector3(new Vector3(120, 0, 0)).x);
            var cameraStart = camera.transform.position;

            var travel = core.Get<RaftTravelModule>();
            Assert.True(travel.SetFastTravel(travel.TravelRoute("island_palm").EnergyNeeded));
            Assert.True(travel.StartTravelTo("island_palm"));
            RunFrames(60);

            Assert.True(regions.IsRegionActive("Second"));
            Assert.Equal(0f, second._regionMaterial.GetFloat("_blend"));
            Assert.Equal(120f, areaManager.GetClampedVector3(new Vector3(120, 0, 0)).x);
            var lookedAt = second.LookPoint + new Vector3(10, 102.1f, -135);
            Assert.True(Vector3.Distance(camera.transform.position, lookedAt) < Vector3.Distance(cameraStart, lookedAt) / 2);

            regions.SetRegion("Second", false);
            Assert.True(regions.IsRegionActive("Second"));
            UnitySharedLogic.Instance.Save();
            Assert.True(Start().SharedLogic.Get<GlobalMapRegionModule>().IsRegionActive("Second"));
        }
    }
}
