/*
 * Tests the shared-logic modules directly on a new player's game from StartFresh, without the host
 * or scenes. Each test reads its modules from the core it started. State carries from one Start to
 * the next only through the save file. Tests that need time to pass save, move a saved timestamp
 * back with ChangeSavedState, and call Start again, so the restarted modules meet the elapsed time
 * as they load.
 */
using System;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Extensions;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class WorldModulesTests
    {
        [Fact]
        public void AQuestWaitsForItsRequirementCountsOnlyActionsAfterItIsTakenAndRewardsItselfWhenAuto()
        {
            var core = StartFresh().SharedLogic;
            var quests = core.Get<QuestModule>();
            var statistic = core.Get<StatisticModule>();
            var taken = Collect<QuestTakedEvent>(core);
            // Two interactions made before quest_chop is taken; they must not count toward it.
            statistic.StoreStatitic(ActionType.Interact, "palm_tree", 2);
            Assert.False(quests.GetQuestState(QuestModule.QuestParameterType.IsTaken, "quest_chop"));
            // quest_first_axe's requirement is not met yet, so its reward cannot be collected.
            Assert.False(quests.CollectReward("quest_first_axe"));

            statistic.StoreStatitic(ActionType.Craft, "axe_stone", 1);
            // Crafting the axe meets the requirement; collecting the reward takes quest_chop and
            // raises one taken event.
            quests.CollectReward("quest_first_axe");
            Assert.Equal("quest_chop", Assert.Single(taken).Quest.QuestId);
            var chop = quests.GetQuestByID("quest_chop");
            var condition = chop.QuestConditions.Single();
            // The start counter records the 2 earlier interactions; progress is counted from it,
            // so totals of 4 and then 5 give progress 2 (not complete) and then 3 (complete).
            Assert.Equal(2, quests.GetQuestStartCounters("quest_chop", condition.Key));

            quests.SetQuestState(QuestModule.QuestParameterType.IsTracked, "quest_chop", true);
            Assert.Same(chop, quests.GetTrackedQuest());
            statistic.StoreStatitic(ActionType.Interact, "palm_tree", 2);
            Assert.False(quests.CheckQuestCompleted(chop));

            statistic.StoreStatitic(ActionType.Interact, "palm_tree", 1);
            // The quest completes on that third interaction and its reward is taken at once,
            // without CollectReward.
            Assert.True(quests.GetQuestState(QuestModule.QuestParameterType.IsRewardTaken, "quest_chop"));
            Assert.Equal(150f, core.Get<ExperienceModule>().GetXP());
            // Tracking is cleared once the quest is rewarded.
            Assert.Null(quests.GetTrackedQuest());
        }

        [Fact]
        public void ATradeTakesTheTradersItemsFromTheInventoryAndTheMailStorageAndCompletes()
        {
            var core = StartFresh().SharedLogic;
            var trades = core.Get<ItemsTradeModule>();
            var changes = Collect<ItemsTradeChangeEvent>(core);
            var inventory = core.Get<PlayerInventoryModule>();
            var mail = core.Get<MailStorageModule>();
            inventory.Add("wood", 4);
            // Wood is split between the inventory (4) and the mail storage (5), so the trade needs
            // both sources.
            mail.AddItem("wood", 5, "test");

            var tradeId = trades.RegisterTrade(Definitions.GetAll<TradeConfig>().First().TradeId);
            // The info is keyed by the item id's hash, and the later checks read needed.Added
            // without asking again, so the module updates this same object in place.
            var needed = trades.GetInfo(tradeId)["wood".ComputeHash()];
            Assert.Equal(6, needed.Needed);

            trades.AddItemsFromPlayerInvetory(tradeId, 0);
            // All 4 inventory wood go in, leaving 4 of 6, so completing still fails.
            Assert.Equal(4, needed.Added);
            Assert.Equal(0, inventory.Count("wood"));
            Assert.False(trades.CompleteTrade(tradeId));

            trades.AutoAddItemsFromMailStorage(tradeId);
            // Only the missing 2 come from the mail storage: 5 - 2 leaves 3 there.
            Assert.Equal(6, needed.Added);
            Assert.Equal(3, mail.GetItemCountByID("wood"));
            Assert.True(trades.IsCompleted(tradeId));

            Assert.True(trades.CompleteTrade(tradeId));
            // A completed trade is removed, and every change event named this trade.
            Assert.False(trades.Exist(tradeId));
            Assert.All(changes, c => Assert.Equal(tradeId, c.TradeID));
            Assert.Equal(4, changes.Count);
        }

        [Fact]
        public void RemovingABrokenFabriqueDropsItsTrade()
        {
            var core = StartFresh().SharedLogic;
            var fabriques = core.Get<FabriquesModule>();
            var fabrique = fabriques.RegisterNew("workbench", FabriqueState.Broken);
            // Registering a fabrique as broken gives it a trade, and unregistering it must remove
            // that trade as well.
            var tradeId = core.Get<BrokenFabriquesModule>().GetTradeIdByFabrique(fabrique);

            fabriques.UnRegisterFabrique(fabrique);
            Assert.Null(fabriques.GetConcreteFabriqueinfo(fabrique));
            Assert.False(core.Get<ItemsTradeModule>().Exist(tradeId));
        }

        [Fact]
        public void AfterAFreeResurrectionTheCorpseWaitsItsTimeExceptAtHome()
        {
            var core = StartFresh().SharedLogic;
            var islands = core.Get<IslandObjectsModule>();
            islands.EnterIsland("Island_1");
            islands.RegisterDeath(SharedVector3.FromVector(Vector3.zero));
            islands.RessurectForFree();
            // A free resurrection leaves the death marked as not finished, though the corpse
            // remains for its lifetime.
            Assert.False(islands.GetDieInfo().NotFinished);

            // Moves the death time back by the corpse's lifetime plus one second, in milliseconds;
            // Start then reloads from that save without deleting it.
            ChangeSavedState<IslandObjectsModule, IslandObjectState>(s => s.DieInfo.TimeStamp -= (IslandObjectsModule.CorpseLifeTimeSeconds + 1) * 1000L);
            var expired = Start().SharedLogic.Get<IslandObjectsModule>();
            Assert.Equal(0, expired.GetSecondsForCorpAlive());
            // An expired corpse has no seconds left and its death info is dropped on load.
            Assert.Null(expired.GetDieInfo());

            expired.EnterIsland(IslandObjectsModule.HomeIsland);
            expired.RegisterDeath(SharedVector3.FromVector(Vector3.zero));
            // One day in milliseconds, well past the lifetime, yet a death on the home island
            // keeps its info.
            ChangeSavedState<IslandObjectsModule, IslandObjectState>(s => s.DieInfo.TimeStamp -= 86400000L);
            Assert.NotNull(Start().SharedLogic.Get<IslandObjectsModule>().GetDieInfo());
        }

        [Fact]
        public void IslandObjectsAreRegisteredUpdatedAndResetByANewMap()
        {
            var islands = StartFresh().SharedLogic.Get<IslandObjectsModule>();
            Assert.Null(islands.GetIslandObjectInfo("Island_1", 7));
            var chest = IslandObject.CreateById(7, 99);
            // Registered with a last argument of 1; AlreadyInteracted is changed afterwards and
            // written back through UpdateObjectInfo.
            islands.RegisterObjectInfo("Island_1", 7, chest, 1);
            chest.AlreadyInteracted = true;
            islands.UpdateObjectInfo("Island_1", 7, chest, false);
            UnitySharedLogic.Instance.Save();

            var reloaded = Start().SharedLogic.Get<IslandObjectsModule>();
            Assert.True(reloaded.GetIslandObjectInfo("Island_1", 7).AlreadyInteracted);
            reloaded.RegisterObjectInfo("Island_1", 8, IslandObject.CreateById(8, 99), 2);
            // A registration with a different last argument (2 rather than 1) drops the objects
            // registered before it.
            Assert.Null(reloaded.GetIslandObjectInfo("Island_1", 7));
            Assert.False(reloaded.IsFirstIslandExitted());
            reloaded.ExitIsland("Island_1");
            Assert.True(reloaded.IsFirstIslandExitted());
        }

        [Fact]
        public void ARaftTripToAnIslandByItsRouteTakesItsTimeAndArrives()
        {
            var core = StartFresh().SharedLogic;
            var travel = core.Get<RaftTravelModule>();
            var route = travel.TravelRoute("island_palm");

            Assert.True(travel.StartTravelTo("island_palm"));
            Assert.True(travel.GetIsTravel());
            // The time left is allowed to have dropped by up to 2 below the route's distance while
            // the test runs.
            Assert.InRange(travel.GetTimeLeft(), route.Distance - 2, route.Distance);
            Assert.Equal("island_home", travel.GetFromTravel());
            Assert.Equal("island_palm", travel.GetToTravel());
            // No second trip can start while one is under way.
            Assert.False(travel.StartTravelTo("island_home"));

            // Moves the trip's end back by its full length, so the restarted game finds the raft
            // already arrived.
            ChangeSavedState<RaftTravelModule, RaftTravelPositions>(s => s.EndTravelTime -= route.Distance * RaftTravelModule.MillisecondsPerDistance);
            var arrivedCore = Start().SharedLogic;
            // The subscription comes after Start returns yet catches the arrival, so the event is
            // raised after loading.
            var reached = Collect<IslandReachedEvent>(arrivedCore);
            Assert.False(arrivedCore.Get<RaftTravelModule>().GetIsTravel());
            Assert.Equal("island_palm", Assert.Single(reached).IslandName);
            Assert.Equal(1, arrivedCore.Get<StatisticModule>().GetStatisticCount(ActionType.Travel, "island_palm"));
            Assert.True(arrivedCore.Get<StatisticModule>().GetTempStats(TemporaryStats.LastIsland, "Island_1"));
        }

        [Fact]
        public void ARaftTripNeedsARouteAndFastTravelArrivesAtOnce()
        {
            var core = StartFresh().SharedLogic;
            var travel = core.Get<RaftTravelModule>();
            var energy = core.Get<EnergyModule>();
            // trader_island has no route, so the trip is refused.
            Assert.False(travel.StartTravelTo("trader_island"));

            var states = Collect<RaftTravelStateChangedEvent>(core);
            // Fast travel makes the next trip arrive within the same call.
            Assert.True(travel.SetFastTravel(30));
            Assert.True(travel.StartTravelTo("island_event_1"));
            Assert.Equal(70, energy.GetCurrentEnergy());
            Assert.False(travel.GetIsTravel());
            // The travel state goes on and then off at once, which is why GetIsTravel is already
            // false.
            Assert.Equal(new[] { true, false }, states.Select(s => s.IsTravel));
        }

        [Fact]
        public void OnlyTraderIslandsAreDeactivatedWhenTheTradeEnds()
        {
            var generator = StartFresh().SharedLogic.Get<RandomIslandsGeneratorModule>();
            generator.SetIsland("island_event_1");
            // SetIsland alone does not activate an island; StartRandomIsland does.
            Assert.False(generator.GetIslandActive("island_event_1"));
            generator.StartRandomIsland("island_event_1", 3600, 0);
            generator.StartRandomIsland("trader_island", 3600, 0);

            generator.DeactivateTraderIslands();
            Assert.True(generator.GetIslandActive("island_event_1"));
            Assert.False(generator.GetIslandActive("trader_island"));
            // An event island is deactivated only by its own call, not by the trader sweep.
            generator.DeactivateRandomIsland("island_event_1");
            Assert.False(generator.GetIslandActive("island_event_1"));
        }
    }
}
