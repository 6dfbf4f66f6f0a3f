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
        private static readonly Vector3 HomePosition = new Vector3(0, 0, 0);
        private static readonly Vector3 PalmPosition = new Vector3(100, 0, 0);

        private sealed class MapScene
        {
            public SharedLogicCore Core;
            public TravelManager Travel;
            public RaftMover Raft;
            public GlobalMapUI Ui;
            public DestinationTitleUI Destination;
            public AreaIsland Palm;
            public AreaIsland EventIsland;
        }

        // The global map scene as its inspector data lays it out: the islands (a random one carrying its timer),
        // the raft, the energy, the travel manager and the map's UI; then the first frame starts them.
        private static MapScene OpenMap(Action<SharedLogicCore> beforeOpening = null)
        {
            var logic = StartFresh();
            beforeOpening?.Invoke(logic.SharedLogic);

            Placeholders.Create<SimpleUI.SimpleUI>();
            var map = new MapScene { Core = logic.SharedLogic };
            var home = Island("island_home", HomePosition, false);
            map.Palm = Island("island_palm", PalmPosition, false);
            map.EventIsland = Island("island_event_1", new Vector3(0, 0, 200), true);

            var timerObject = new GameObject("RandomIslandTimer");
            timerObject.transform.SetParent(map.EventIsland.transform.Find("_content"));
            var timer = timerObject.AddComponent<RandomIslandTimer>();
            SetField(timer, "_timerPrefab", Placeholders.Create<OnIslandTimer>().gameObject);

            map.Raft = Placeholders.Create<RaftMover>();
            Placeholders.Create<EnergyManager>();
            map.Travel = Placeholders.Create<TravelManager>();
            SetField(map.Travel, "_allIslands", new List<AreaIsland> { home, map.Palm, map.EventIsland });
            map.Ui = Placeholders.Create<GlobalMapUI>();
            map.Destination = Placeholders.Create<DestinationTitleUI>();
            EngineLoop.Frame();
            return map;
        }

        private static AreaIsland Island(string nameKey, Vector3 position, bool isRandom)
        {
            var island = Placeholders.Create<AreaIsland>();
            island.gameObject.SetActive(false);
            island.nameKey = nameKey;
            SetField(island, "_isRandomIsland", isRandom);
            island.transform.position = position;
            island.gameObject.SetActive(true);
            return island;
        }

        // Changes a running module's state as time passing would.
        private static void ChangeState<TState>(object module, Action<TState> change)
        {
            var stateful = (IModule)module;
            var state = Serializer.Deserialize<TState>(stateful.GetState());
            change(state);
            stateful.SetState(Serializer.Serialize(state));
        }

        [Fact]
        public void ChoosingAnIslandStartsARaftTripThatSailsOverFramesAndArrivalOpensTheIsland()
        {
            var map = OpenMap();
            var travel = map.Core.Get<RaftTravelModule>();
            var route = travel.TravelRoute("island_palm");
            var startTrip = map.Ui.GetComponentInChildren<StartTripUI>();
            var onIsland = map.Ui.GetComponentInChildren<OnIslandButtonUI>();
            Assert.Equal(HomePosition, map.Raft.transform.position);

            Assert.True(map.Palm.CanTravel());
            TravelManager.instance.ShowStartTripInformationCanvas(map.Palm.nameKey);
            Assert.True(startTrip.transform.Find("_panel").gameObject.activeSelf);
            Assert.Equal(route.EnergyNeeded.ToString(), startTrip.transform.Find("_energyNeeded").GetComponent<TextMeshProUGUI>().text);
            TapChild(startTrip, "_startTripButton");

            Assert.Equal(100 - route.EnergyNeeded, map.Core.Get<EnergyModule>().GetCurrentEnergy());
            Assert.True(travel.GetIsTravel());
            Assert.Equal("island_palm", travel.GetToTravel());
            Assert.False(startTrip.transform.Find("_panel").gameObject.activeSelf);
            Assert.Equal("Destination", map.Destination.transform.Find("_destinationTitle").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("Palm island", map.Destination.transform.Find("_destinationName").GetComponent<TextMeshProUGUI>().text);

            RunFrames(10);
            var sailed = map.Raft.transform.position.x;
            Assert.InRange(sailed, 0.1f, 1f);
            Assert.False(onIsland.transform.Find("_content").gameObject.activeSelf);
            RunFrames(10);
            Assert.InRange(map.Raft.transform.position.x, sailed + 0.1f, 2f);

            ChangeState<RaftTravelPositions>(travel, s => s.EndTravelTime -= route.Distance * RaftTravelModule.MillisecondsPerDistance);
            EngineLoop.Frame();
            Assert.Equal(PalmPosition, map.Raft.transform.position);
            Assert.False(map.Raft.IsMoving);
            Assert.True(onIsland.transform.Find("_content").gameObject.activeSelf);

            TapChild(onIsland, "_button");
            Assert.Equal("SceneLoader", SceneManager.GetActiveScene().name);
            Assert.Equal(1, map.Core.Get<StatisticModule>().GetStatisticCount(ActionType.Travel, "Island_1"));
        }

        [Fact]
        public void WithTooLittleEnergyTheTripDoesNotStartAndClosingThePanelClearsTheRoute()
        {
            var map = OpenMap(core => Assert.True(core.Get<EnergyModule>().SpendEnergy(95)));
            var travel = map.Core.Get<RaftTravelModule>();
            var startTrip = map.Ui.GetComponentInChildren<StartTripUI>();
            var routeLine = map.Raft.transform.Find("_routeLine").GetComponent<LineRenderer>();

            TravelManager.instance.ShowStartTripInformationCanvas(map.Palm.nameKey);
            Assert.Equal(2, routeLine.positionCount);
            Assert.False(startTrip.transform.Find("_startTripButton").GetComponent<Button>().interactable);
            TapChild(startTrip, "_startTripButton");
            RunFrames(5);
            Assert.False(travel.GetIsTravel());
            Assert.Equal(5, map.Core.Get<EnergyModule>().GetCurrentEnergy());
            Assert.Equal(HomePosition, map.Raft.transform.position);

            TapChild(startTrip, "_closeButton");
            Assert.Equal(0, routeLine.positionCount);
            Assert.False(startTrip.transform.Find("_panel").gameObject.activeSelf);
        }

        [Fact]
        public void AMapOpenedDuringATripPutsTheRaftWhereTheTripHasGotTo()
        {
            var map = OpenMap(core =>
            {
                var travel = core.Get<RaftTravelModule>();
                Assert.True(travel.StartTravelTo("island_palm"));
                ChangeState<RaftTravelPositions>(travel, s => s.EndTravelTime -= travel.TravelRoute().Distance * RaftTravelModule.MillisecondsPerDistance / 2);
            });

            Assert.True(map.Raft.IsMoving);
            Assert.InRange(map.Raft.transform.position.x, 49f, 52f);
            Assert.False(map.Ui.GetComponentInChildren<OnIslandButtonUI>().transform.Find("_content").gameObject.activeSelf);
        }

        [Fact]
        public void ReachingALighthouseIslandActivatesItsMapRegion()
        {
            var map = OpenMap();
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

            var regions = map.Core.Get<GlobalMapRegionModule>();
            Assert.True(regions.IsRegionActive("First"));
            Assert.False(regions.IsRegionActive("Second"));
            Assert.Equal(1f, second._regionMaterial.GetFloat("_blend"));
            Assert.Equal(50f, areaManager.GetClampedVector3(new Vector3(120, 0, 0)).x);
            var cameraStart = camera.transform.position;

            var travel = map.Core.Get<RaftTravelModule>();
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

        [Fact]
        public void ARandomIslandAppearsOnTheMapWithItsTimerAndLeavesWhenTheTimerRunsOut()
        {
            var map = OpenMap();
            var generatorModule = map.Core.Get<RandomIslandsGeneratorModule>();
            var lifeTime = Definitions.GetAll<RandomIslandConfig>().First(c => c.IslandName == "island_event_1").LifeTime;
            var generator = Placeholders.Create<RandomIslandGenerator>();
            Assert.False(generator.SetRandomIslands());
            Assert.False(map.EventIsland.CanTravel());

            map.Core.Get<StatisticModule>().StoreStatitic(ActionType.Travel, "island_palm", 2);
            var shown = Collect<IslandShowEvent>(map.Core);
            Assert.True(generator.SetRandomIslands());
            Assert.Equal("island_event_1", Assert.Single(shown).IslandName);
            Assert.InRange(generatorModule.GetTimeLeft("island_event_1"), lifeTime - 2, lifeTime);
            Assert.True(map.EventIsland.CanTravel());
            Assert.True(SimpleUI.SimpleUI.Instance.Get<EventIslandShow>().gameObject.activeSelf);
            var timer = map.Ui.GetOnMapUiTransform().GetComponentInChildren<OnIslandTimer>();
            var timerText = timer.transform.Find("_timerText").GetComponent<TextMeshProUGUI>();
            Assert.Contains(timerText.text, new[] { "01:00:00", "00:59:59" });

            ChangeState<RandomIslands>(generatorModule, s => s.AllRandomIslands.Values.Single(i => i.Name == "island_event_1").StartTime -= (lifeTime - 10) * 1000L);
            RunFrames(10);
            Assert.Contains(timerText.text, new[] { "00:00:10", "00:00:09" });

            var deactivated = Collect<IslandDeactivateEvent>(map.Core);
            ChangeState<RandomIslands>(generatorModule, s => s.AllRandomIslands.Values.Single(i => i.Name == "island_event_1").StartTime -= 11 * 1000L);
            RunFrames(60);
            Assert.False(map.EventIsland.CanTravel());
            Assert.False(generatorModule.GetIslandActive("island_event_1"));
            Assert.Equal("island_event_1", Assert.Single(deactivated).IslandName);
            Assert.Equal(0, generatorModule.GetTimeLeft("island_event_1"));
            var cooldown = Definitions.GetAll<ConditionConfig>().First(c => c.ConditionID == "cond_travel").ConditionCooldown;
            Assert.InRange(generatorModule.GetTimeToSpawnLeft("island_event_1"), cooldown - 3, cooldown - 1);
            Assert.Null(map.Ui.GetOnMapUiTransform().GetComponentInChildren<OnIslandTimer>());
            Assert.False(timer);
        }
    }
}
