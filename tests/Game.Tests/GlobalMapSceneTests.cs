/*
 * These tests cover the world map as the host reaches it. Each test first writes a save through a
 * created UnitySharedLogic, with the player already off the home island and any changes from the
 * optional callback, then starts the host, which loads that save and opens the map. Fingers are
 * driven through the Input helpers and named UI children are tapped. Results are checked in the
 * travel, energy, money, trade and mail modules, in the raft's position and in UI text.
 */
using System;
using System.IO;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Modules;
using Core;
using Core.Interactions;
using Core.Interactions.Concrete;
using CustomInput;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SharedLogic.SharedLogic.src.Core;
using SimpleUI.Inventory;
using SimpleUI.Inventory.Trading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The global map as the game reaches it from Host.Program.Start(): the scene's roots come from the host.
    [Collection("Engine")]
    public class GlobalMapSceneTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so every test begins with no host running and no
        /// save from an earlier test. File.Delete does not throw if the file is missing.
        /// </summary>
        public GlobalMapSceneTests()
        {
            StopHost();
            File.Delete(UnitySharedLogic.SavePath);
        }

        public void Dispose()
        {
            StopHost();
        }

        // The game starts anew from its save and, for a player who has left the first island, opens the global map.
        private static SharedLogicCore Restart()
        {
            StartHost();
            RunUntilScene(SceneNames.WorldMap);
            // A few frames after the scene loads let its objects set up before the map is read.
            RunFrames(3);
            return UnitySharedLogic.Instance.SharedLogic;
        }

        // A player who has played on, left the first island and closed the game.
        private static SharedLogicCore StartOnTheMap(Action<SharedLogicCore> played = null)
        {
            var logic = Placeholders.Create<UnitySharedLogic>();
            logic.SharedLogic.Get<IslandObjectsModule>().ExitIsland(SceneNames.HomeScene);
            // The callback changes the core before saving, so the restarted game loads with those
            // changes.
            played?.Invoke(logic.SharedLogic);
            // The save must be written before Restart, since the restarted host loads its state
            // from it.
            logic.Save();
            return Restart();
        }

        // The player's raft has reached the palm island, the lighthouse that opened the map's second region.
        private static void ReachedThePalmIsland(SharedLogicCore played)
        {
            Assert.True(played.Get<RaftTravelModule>().SetFastTravel(10));
            Assert.True(played.Get<RaftTravelModule>().StartTravelTo("island_palm"));
            played.Get<GlobalMapRegionModule>().ActivateDeactivateRegion("Second", true);
        }

        private static T OnMapUi<T>() where T : Component
        {
            // The true flag also finds components under inactive objects, such as a closed panel.
            return GlobalMapUI.Instance.GetComponentInChildren<T>(true);
        }

        private static GameObject Child(Component owner, string name)
        {
            // The name can be a path such as Panel/BuyButton. A missing child makes Find return
            // null and .gameObject throw.
            return owner.transform.Find(name).gameObject;
        }

        private static Vector3 IslandPosition(string nameKey)
        {
            return TravelManager.instance.GetIslandByName(nameKey).GetSwimToPoint();
        }

        // Whether that point of the map is well within the screen.
        private static bool OnScreen(Vector3 position)
        {
            var point = Camera.main.WorldToScreenPoint(position);
            // z > 0 keeps points behind the camera out. The 100-pixel margin means that on a 1920
            // x 1080 screen, x must lie between 100 and 1820 and y between 100 and 980.
            return point.z > 0f && point.x > 100f && point.x < Screen.width - 100f && point.y > 100f && point.y < Screen.height - 100f;
        }

        // A finger swipes across the middle of the screen away from that point of the map, dragging it toward the middle.
        private static void DragTowards(Vector3 position)
        {
            var middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
            var direction = ((Vector2)Camera.main.WorldToScreenPoint(position) - middle).normalized;
            // The finger starts 400 px from the middle on the side toward the point.
            var finger = Input.PutFingerDown(middle + direction * 400f);
            for (int step = 1; step <= 40; step++)
            {
                EngineLoop.Frame();
                // Each step moves the finger 20 px, so after 40 steps it sits at 400 - 800 = -400,
                // that is 400 px on the far side of the middle. Each position gets its own frame.
                Input.MoveFinger(finger, middle + direction * (400f - step * 20f));
            }
            EngineLoop.Frame();
            Input.LiftFinger(finger);
            // After the finger lifts, frames pass so the camera can settle before the next
            // on-screen check.
            RunFrames(60);
        }

        // The map takes touches once the screens (the fade of the scene's load) are gone.
        private static void UntilScreensAreGone()
        {
            // This runs at most 150 frames and stops as soon as no SimpleUI screen is active.
            for (int frame = 0; frame < 150 && SimpleUI.SimpleUI.Instance.IsActiveAny(); frame++)
            {
                EngineLoop.Frame();
            }
        }

        // The player's finger drags the map until the island is on the screen and taps it.
        private static void TapIsland(string nameKey)
        {
            UntilScreensAreGone();
            var island = TravelManager.instance.GetIslandTrans(nameKey).position;
            // The map is dragged at most six times. If the island is still off screen after that,
            // the tap below lands elsewhere and the caller's panel check fails.
            for (int swipe = 0; swipe < 6 && !OnScreen(island); swipe++)
            {
                DragTowards(island);
            }
            var finger = Input.PutFingerDown(Camera.main.WorldToScreenPoint(island));
            // One frame with the finger down before lifting makes a tap.
            EngineLoop.Frame();
            Input.LiftFinger(finger);
            RunFrames(2);
        }

        // The player taps the island on the map, then the trip panel's start (or fast travel) button.
        private static StartTripUI ChooseAndStart(string nameKey, string button = "_startTripButton")
        {
            TapIsland(nameKey);
            var startTrip = OnMapUi<StartTripUI>();
            // The panel must have opened from the tap before its button is pressed.
            Assert.True(Child(startTrip, "Panel").activeSelf);
            TapChild(startTrip, button);
            return startTrip;
        }

        // The trip's time passes; the next frame sees the raft arrive.
        private static void FinishTrip(RaftTravelModule travel)
        {
            ChangeState<RaftTravelPositions>(travel, s => s.EndTravelTime = SharedTime.GetTimestamp());
            EngineLoop.Frame();
        }

        // Arrived, the raft lies at the island and the island's button takes the player ashore.
        private static void GoAshore(string nameKey, string sceneName)
        {
            // Positions are compared exactly, so the raft has to be at the island's swim-to point
            // itself.
            Assert.Equal(IslandPosition(nameKey), RaftMover.instance.transform.position);
            var onIsland = OnMapUi<OnIslandButtonUI>();
            Assert.True(Child(onIsland, "_content").activeSelf);
            TapChild(onIsland, "_button");
            RunUntilScene(sceneName);
        }

        // The player walks onto the island's raft and answers yes to setting sail.
        private static void BoardTheRaft()
        {
            // The player is placed on the raft directly rather than walked there.
            GameObject.FindWithTag("Player").transform.position = UnityEngine.Object.FindObjectOfType<IslandRaft>().transform.position;
            RunFrames(2);
            var dialog = UnityEngine.Object.FindObjectOfType<SimpleUI.YesNoDialog.YesNoDialog>();
            Assert.Equal("Set sail?", Child(dialog, "_title").GetComponent<TextMeshProUGUI>().text);
            TapChild(dialog, "_yesButton");
            RunUntilScene(SceneNames.WorldMap);
            RunFrames(3);
        }

        [Fact]
        public void FromHomeLocationTheRaftButtonShowsTheWayAndBoardingTheRaftTakesThePlayerToTheMap()
        {
            StartNewPlayerOnHomeIsland();
            RunFrames(5);
            var raft = UnityEngine.Object.FindObjectOfType<IslandRaft>();

            Assert.Null(UnityEngine.Object.FindObjectOfType<SimpleUI.YesNoDialog.YesNoDialog>());

            var raftButton = CustomInput.CustomButton.AllButtons1["Raft"];
            // Press and release are a frame apart, so the raft button sees a full tap.
            raftButton.Press();
            EngineLoop.Frame();
            raftButton.Release();
            RunFrames(3);
            var way = UnityEngine.Object.FindObjectOfType<WayNotifier>();
            Assert.NotNull(way);
            var wayLine = Child(way, "_trailRenderer").GetComponent<LineRenderer>();
            var wayEnd = wayLine.GetPosition(wayLine.positionCount - 1);
            // Only the x and z of the way's last point are compared, since the y is replaced by
            // the raft's own height.
            Assert.Equal(raft.transform.position, new Vector3(wayEnd.x, raft.transform.position.y, wayEnd.z));

            BoardTheRaft();
            Assert.Equal(IslandPosition("island_home"), RaftMover.instance.transform.position);
        }

        [Fact]
        public void TheMapsCameraLooksDownAtTheRaftWithTheRisenMistyIslandInSightAndAFingerOnItOpensItsTrip()
        {
            // With this travel statistic stored, the misty island has risen, and its window has to
            // be closed before the map takes the tap.
            StartOnTheMap(played => played.Get<StatisticModule>().StoreStatitic(ActionType.Travel, "Island_1", 2));
            TapChild(SimpleUI.SimpleUI.Instance.Get<EventIslandShow>(), "_closeWindow");

            var raft = Camera.main.WorldToScreenPoint(RaftMover.instance.transform.position);
            // The raft is within one pixel of the screen's middle.
            Assert.Equal(Screen.width / 2f, raft.x, 1f);
            Assert.Equal(Screen.height / 2f, raft.y, 1f);
            Assert.True(OnScreen(IslandPosition("island_event_1")));
            TapIsland("island_event_1");
            var startTrip = OnMapUi<StartTripUI>();
            Assert.True(Child(startTrip, "Panel").activeSelf);
            Assert.Equal("20", Child(startTrip, "_energyNeeded").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void TwoFingersZoomWithinTheCamerasBoundsAndAFingerDragsTheMapWithinTheOpenRegionToThePalmIsland()
        {
            StartOnTheMap();
            UntilScreensAreGone();
            var camera = Camera.main;
            // The two fingers start 200 px apart and spread by 50 px each per step, so after 10
            // steps they are 1200 px apart.
            var left = Input.PutFingerDown(new Vector2(860f, 540f));
            var right = Input.PutFingerDown(new Vector2(1060f, 540f));
            for (int step = 1; step <= 10; step++)
            {
                EngineLoop.Frame();
                Input.MoveFinger(left, new Vector2(860f - step * 50f, 540f));
                Input.MoveFinger(right, new Vector2(1060f + step * 50f, 540f));
            }
            EngineLoop.Frame();
            // While the fingers are down the field of view is between 10 and 11. After they lift
            // it settles at 14, give or take 0.2.
            Assert.InRange(camera.fieldOfView, 10f, 11f);
            Input.LiftFinger(left);
            Input.LiftFinger(right);
            RunFrames(100);
            Assert.Equal(14f, camera.fieldOfView, 0.2f);

            // However far the finger drags, the camera comes back over the first region's edge, with the palm island in sight.
            var palm = IslandPosition("island_palm");
            Assert.False(OnScreen(palm));
            for (int swipe = 0; swipe < 5; swipe++)
            {
                DragTowards(palm);
            }
            RunFrames(100);
            // The camera's x settles near 60, whatever the five drags asked for.
            Assert.Equal(50f, camera.transform.position.x - 10f, 1f);
            ChooseAndStart("island_palm");
            Assert.Equal("island_palm", UnitySharedLogic.Instance.SharedLogic.Get<RaftTravelModule>().GetToTravel());
        }

        [Fact]
        public void ATripToThePalmIslandSpendsItsEnergySailsTheRaftAlongItsRouteOffersNoOtherTripArrivalLeadsToIsland1AndLeavingItRaisesTheMistyIsland()
        {
            var core = StartOnTheMap();
            var travel = core.Get<RaftTravelModule>();
            var route = travel.TravelRoute("island_palm");
            Assert.Equal(IslandPosition("island_home"), RaftMover.instance.transform.position);

            ChooseAndStart("island_palm");

            // Energy starts at 100, and starting the trip takes the route's energy.
            Assert.Equal(100 - route.EnergyNeeded, core.Get<EnergyModule>().GetCurrentEnergy());
            Assert.Equal("island_palm", travel.GetToTravel());
            var destination = UnityEngine.Object.FindObjectOfType<DestinationTitleUI>();
            Assert.Equal("Destination", Child(destination, "_destinationTitle").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("Palm island", Child(destination, "_destinationName").GetComponent<TextMeshProUGUI>().text);
            RunFrames(50);
            Assert.True(RaftMover.instance.IsMoving);
            // After 50 frames the raft is under way, with x between 0.9 and 1.1.
            Assert.InRange(RaftMover.instance.transform.position.x, 0.9f, 1.1f);
            Assert.False(Child(OnMapUi<OnIslandButtonUI>(), "_content").activeSelf);
            TapIsland("island_home");
            // While sailing, tapping an island opens no trip panel.
            Assert.False(Child(OnMapUi<StartTripUI>(), "Panel").activeSelf);

            FinishTrip(travel);
            GoAshore("island_palm", "Island_1");
            RunFrames(5);
            BoardTheRaft();
            var shown = SimpleUI.SimpleUI.Instance.Get<EventIslandShow>();
            // Leaving Island_1 brings up the misty island's window.
            Assert.Equal("Misty island", Child(shown, "_islandName").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void AFastTripSpendsTheRoutesEnergyAndArrivesAtOnce()
        {
            var core = StartOnTheMap();

            ChooseAndStart("island_palm", "_fastTravelButton");
            EngineLoop.Frame();

            // The fast trip leaves 90 of the 100 energy, and one frame later the raft is no longer
            // travelling.
            Assert.Equal(90, core.Get<EnergyModule>().GetCurrentEnergy());
            Assert.False(core.Get<RaftTravelModule>().GetIsTravel());
            GoAshore("island_palm", "Island_1");
        }

        [Fact]
        public void AfterArrivingTheNextTripIsOfferedAndDrawnFromTheIslandReachedButNotToItself()
        {
            var core = StartOnTheMap(ReachedThePalmIsland);
            TapChild(SimpleUI.SimpleUI.Instance.Get<EventIslandShow>(), "_closeWindow");
            Assert.Equal(IslandPosition("island_palm"), RaftMover.instance.transform.position);
            TapIsland("island_palm");
            // Tapping the island the raft already lies at offers no trip.
            Assert.False(Child(OnMapUi<StartTripUI>(), "Panel").activeSelf);

            ChooseAndStart("island_home");

            Assert.Equal("island_home", core.Get<RaftTravelModule>().GetToTravel());
            // The new route line starts at the palm island, where the raft lies.
            Assert.Equal(IslandPosition("island_palm"), Child(RaftMover.instance, "_routeLine").GetComponent<LineRenderer>().GetPosition(0));
        }

        [Fact]
        public void WithTooLittleEnergyThePanelShowsTheEnergyNeededTheTripDoesNotStartAndClosingClearsTheRoute()
        {
            // Spending 95 leaves 5 energy, less than the 10 the route asks for.
            var core = StartOnTheMap(played => Assert.True(played.Get<EnergyModule>().SpendEnergy(95)));

            var startTrip = ChooseAndStart("island_palm");

            Assert.Equal("10", Child(startTrip, "_energyNeeded").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("5/100", Child(OnMapUi<EnergyUI>(), "_counter").GetComponent<TextMeshProUGUI>().text);
            Assert.False(Child(startTrip, "_startTripButton").GetComponent<Button>().interactable);
            Assert.False(Child(startTrip, "_fastTravelButton").GetComponent<Button>().interactable);
            // Tapping the disabled button does nothing: no trip starts, the energy stays at 5 and
            // the raft stays at home.
            TapChild(startTrip, "_fastTravelButton");
            RunFrames(5);
            Assert.False(core.Get<RaftTravelModule>().GetIsTravel());
            Assert.Equal(5, core.Get<EnergyModule>().GetCurrentEnergy());
            Assert.Equal(IslandPosition("island_home"), RaftMover.instance.transform.position);

            TapChild(startTrip, "_closeButton");
            Assert.False(Child(startTrip, "Panel").activeSelf);
            // Closing the panel clears the route line to zero points.
            Assert.Equal(0, Child(RaftMover.instance, "_routeLine").GetComponent<LineRenderer>().positionCount);
        }

        [Fact]
        public void TheEnergyButtonSellsEnergyForTwentyFiveCoinsAndNotWithoutThemAndTheCoinButtonOpensTheShop()
        {
            var core = StartOnTheMap(played =>
            {
                Assert.True(played.Get<EnergyModule>().SpendEnergy(60));
                // The player is left with 40 energy and 30 coins. A purchase then costs 25,
                // leaving 5.
                played.Get<MoneyModule>().AddMoney((uint)(30 - played.Get<MoneyModule>().GetMoneyAmount()));
            });
            var energy = core.Get<EnergyModule>();
            var window = OnMapUi<EnergyRecovery>();

            TapChild(GlobalMapUI.Instance, "EnergyButton");
            Assert.True(window.gameObject.activeSelf);
            Assert.False(Child(window, "Panel/WatchAd").activeSelf);
            TapChild(window, "Panel/BuyButton");
            // Frames let the window close after the purchase.
            RunFrames(15);

            Assert.False(window.gameObject.activeSelf);
            Assert.Equal(energy.GetMaxEnergy(), energy.GetCurrentEnergy());
            Assert.Equal(5, core.Get<MoneyModule>().GetMoneyAmount());

            Assert.True(energy.SpendEnergy(60));
            TapChild(GlobalMapUI.Instance, "EnergyButton");
            TapChild(window, "Panel/BuyButton");
            Assert.Equal(energy.GetMaxEnergy() - 60, energy.GetCurrentEnergy());
            // With only 5 coins, the second purchase changes neither the energy nor the money.
            Assert.Equal(5, core.Get<MoneyModule>().GetMoneyAmount());

            TapChild(GlobalMapUI.Instance, "CoinButton");
            Assert.True(SimpleUI.SimpleUI.Instance.Get<ShopManagerUI>().gameObject.activeSelf);
        }

        [Fact]
        public void ARandomIslandAppearsOnTheMapWithItsTimerAndPointerForItsLifeTime()
        {
            var core = StartOnTheMap(played => played.Get<StatisticModule>().StoreStatitic(ActionType.Travel, "Island_1", 2));
            var island = TravelManager.instance.GetIslandByName("island_event_1");
            var generator = core.Get<RandomIslandsGeneratorModule>();

            Assert.True(island.CanTravel());
            var shown = SimpleUI.SimpleUI.Instance.Get<EventIslandShow>();
            Assert.Equal("Misty island", Child(shown, "_islandName").GetComponent<TextMeshProUGUI>().text);
            var camera = Camera.main.transform;
            var lookAt = island.transform.position + new Vector3(10, 102.1f, -135);
            var distance = Vector3.Distance(camera.position, lookAt);
            TapChild(shown, "_showIsland");
            RunFrames(40);
            Assert.False(shown.gameObject.activeSelf);
            // After "Show", the camera is less than half its former distance from the look-at
            // point.
            Assert.True(Vector3.Distance(camera.position, lookAt) < distance / 2);
            // Where "Show" leaves the camera, a finger chooses the island.
            RunFrames(110);
            TapIsland("island_event_1");
            TapChild(OnMapUi<StartTripUI>(), "_closeButton");
            var timer = OnMapUi<OnIslandTimer>();
            // Either text is accepted, since a second may tick between the island's start and the
            // read.
            Assert.Contains(Child(timer, "_timerText").GetComponent<TextMeshProUGUI>().text, new[] { "01:00:00", "00:59:59" });
            Assert.NotNull(OnMapUi<GlobalMapObjectPointer>());

            // Moving the start back by 3600 × 1000 ms spends the hour the timer showed.
            ChangeState<RandomIslands>(generator, s => s.AllRandomIslands.Values.Single(i => i.Name == "island_event_1").StartTime -= 3600 * 1000L);
            RunFrames(60);
            Assert.False(island.CanTravel());
            // Unity's bool conversion makes a destroyed timer read as false.
            Assert.False(timer);
            Assert.Null(OnMapUi<GlobalMapObjectPointer>());
        }

        [Fact]
        public void TheMistyIslandIsGeneratedWithPalmsThePlayerStandsOnItBesideTheRaftAtItsShoreFellsAPalmAndSailsBack()
        {
            var core = StartOnTheMap(played =>
            {
                played.Get<StatisticModule>().StoreStatitic(ActionType.Travel, "Island_1", 2);
                Assert.True(played.Get<RaftTravelModule>().SetFastTravel(20));
                Assert.True(played.Get<RaftTravelModule>().StartTravelTo("island_event_1"));
            });
            GoAshore("island_event_1", "EventIsland_1");

            var island = UnityEngine.Object.FindObjectOfType<IslandGeneration.IslandGenerator>();
            // The palms are generated over frames; this waits up to 1000 frames for their parent
            // to exist.
            IslandWorldTests.RunUntil(() => island.transform.Find("PalmsGenerator/Palms"), 1000);
            // Casting a Transform enumerates its direct children, here one per palm.
            var palms = island.transform.Find("PalmsGenerator/Palms").Cast<Transform>().ToList();
            Assert.NotEmpty(palms);
            // Each palm is put down on the island (or a palm beside it), not left up where the generator looks down from.
            Assert.All(palms, palm => Assert.InRange(palm.position.y, 0f, 50f));
            // The player stands on the island's top; the raft lies on the water at its shore, out of the island.
            var top = island.GetComponent<MeshCollider>().bounds;
            var player = GameObject.FindWithTag("Player").transform;
            // The player stands within 0.01 of the top of the island collider's bounds.
            Assert.Equal(top.max.y, player.position.y, 0.01f);
            var raft = UnityEngine.Object.FindObjectOfType<IslandRaft>().transform;
            Assert.Equal(0f, raft.position.y);
            Assert.False(top.Intersects(raft.GetComponentInChildren<BoxCollider>().bounds));
            Assert.InRange(Vector3.Distance(raft.position, player.position), 0f, 15f);

            // The player walks to the palms with the joystick and fells the one he reaches with the attack button.
            var nearest = palms.OrderBy(palm => Vector3.Distance(palm.position, player.position)).First().position;
            // The joystick pushes left until the player's x reaches the nearest palm's, then
            // forward until the player is within 2 of its z.
            IslandWorldTests.Push(new Vector2(-80f, 0f), () => player.position.x <= nearest.x, 400);
            IslandWorldTests.Push(new Vector2(0f, 80f), () => player.position.z >= nearest.z - 2f, 400);
            // The cast throws if the selected interaction is not a ChopInteraction, so reaching
            // something else fails here.
            var felled = ((ChopInteraction)AbstractInteraction.CurrentSelected).gameObject;
            var attack = CustomButton.AllButtons1["Attack"];
            attack.OnPointerDown(new PointerEventData());
            // Up to 300 frames with the button held, until the felled palm is deactivated.
            IslandWorldTests.RunUntil(() => !felled.activeSelf, 300);
            attack.OnPointerUp(new PointerEventData());
            Assert.True(core.Get<PlayerInventoryModule>().Count("wood") > 0);
            BoardTheRaft();

            // Back on the map, the player goes on from the misty island to the palm island.
            ChooseAndStart("island_palm");
            Assert.Equal("island_palm", core.Get<RaftTravelModule>().GetToTravel());
        }

        [Fact]
        public void TheTradersIslandTripIsKeptOverARestartAndArrives()
        {
            StartOnTheMap(played =>
            {
                ReachedThePalmIsland(played);
                played.Get<ExperienceModule>().AddExp(100);
            });
            // The misty island rose as the last island is the palm island; the trader's comes once it is out.
            TapChild(SimpleUI.SimpleUI.Instance.Get<EventIslandShow>(), "_closeWindow");
            GoAshore("island_palm", "Island_1");
            RunFrames(5);
            BoardTheRaft();
            Assert.True(TravelManager.instance.GetIslandByName("trader_island").CanTravel());
            // "Show" takes the camera to the trader's island, where a finger chooses it.
            TapChild(SimpleUI.SimpleUI.Instance.Get<EventIslandShow>(), "_showIsland");
            RunFrames(150);
            Assert.True(OnScreen(IslandPosition("trader_island")));
            ChooseAndStart("trader_island");
            // The trip to the trader's island has 42 s left, give or take 1.
            Assert.Equal(42f, UnitySharedLogic.Instance.SharedLogic.Get<RaftTravelModule>().GetTimeLeft(), 1f);

            // The quit and a frame come before Restart, which loads the travel from the save that
            // the restart finds.
            Application.Quit();
            EngineLoop.Frame();
            var travel = Restart().Get<RaftTravelModule>();

            Assert.Equal("trader_island", travel.GetToTravel());
            // Time kept running over the restart, so anywhere from 32 to 42 s may be left.
            Assert.InRange(travel.GetTimeLeft(), 32f, 42f);
            Assert.True(RaftMover.instance.IsMoving);
            FinishTrip(travel);
            GoAshore("trader_island", "TraderIsland");

            // Back on the map, the player goes on from the trader's island to the palm island.
            BoardTheRaft();
            ChooseAndStart("island_palm");
            Assert.Equal("island_palm", travel.GetToTravel());
        }

        [Fact]
        public void TheTraderOnHisIslandTakesTheWoodHisTradeAsksAtThePlayersLevelForHisRewardAndSailsAway()
        {
            var core = StartOnTheMap(played =>
            {
                ReachedThePalmIsland(played);
                played.Get<ExperienceModule>().AddExp(100);
                played.Get<RandomIslandsGeneratorModule>().StartRandomIsland("trader_island", 7200, 3600);
                Assert.True(played.Get<RaftTravelModule>().SetFastTravel(15));
                Assert.True(played.Get<RaftTravelModule>().StartTravelTo("trader_island"));
                // Eight wood are given; after the trade 2 remain, so the trade took 6.
                played.Get<PlayerInventoryModule>().Add("wood", 8);
            });
            var trade = core.Get<TradeIslandModule>();
            Assert.Equal("trade_wood", trade.GetTradeId());
            GoAshore("trader_island", "TraderIsland");
            RunFrames(5);

            var attack = CustomButton.AllButtons1["Attack"];
            attack.OnPointerDown(new PointerEventData());
            EngineLoop.Frame();
            // One attack tap beside the trader opens the inventory with its trading view.
            attack.OnPointerUp(new PointerEventData());
            var view = SimpleUI.SimpleUI.Instance.Get<InventoryView>();
            var trading = view.GetComponentInChildren<TradingView>();
            view.GetRectTransformByName("wood").GetComponent<UIGameItemTouchHandler>().OnPointerClick(new PointerEventData());
            // Clicking the wood and then the trade's single element hands the wood over.
            trading.GetComponentsInChildren<TradeElementWithCount>().Single().GetComponent<UIGameItemTouchHandler>().OnPointerClick(new PointerEventData());

            Assert.Equal(2, core.Get<PlayerInventoryModule>().Count("wood"));
            Assert.True(trade.IsCompleted());
            // The reward is read before the reward button, because afterwards the trade is no
            // longer active and the mail is checked against this list.
            var reward = trade.GetCurrRewards();
            TapChild(trading, "_getRewardButton");
            Assert.All(reward, item => Assert.Contains(core.Get<MailStorageModule>().GetAllItems(), mail => mail.ItemId == item.Key));
            Assert.False(trade.IsActive());
            // Claiming the reward also ends the trader's random island.
            Assert.False(core.Get<RandomIslandsGeneratorModule>().GetIslandActive("trader_island"));
        }
    }
}
