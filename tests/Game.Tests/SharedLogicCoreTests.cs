/*
 * Runs the shared logic modules without screens: experience levels, energy spending and refill,
 * seeded drop rolls, a save and reload of several modules, and the migration of an old-format
 * save. Each test starts from StartFresh or, once a save exists, from Start, which loads that
 * save. A save is written either by Save or by WriteSave, whose dictionary maps a hashed module
 * type or type name to that module's serialized state. ReadSavedState reads one module's state
 * back from the save under the same kind of key.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.ConcreteSharedLogic.src.Modules.SavesMigrationsData;
using SharedLogic.Core;
using SharedLogic.Extensions;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class SharedLogicCoreTests
    {
        [Fact]
        public void GainingXpRaisesTheLevelByTheXpPage()
        {
            var experience = StartFresh().SharedLogic.Get<ExperienceModule>();
            // Collect records each LevelUpEvent the core raises from here on.
            var levelUps = Collect<LevelUpEvent>(UnitySharedLogic.Instance.SharedLogic);

            Assert.Equal(1, experience.GetLvl());
            Assert.Equal(100, experience.ExpToNextLvl());

            // 120 passes the 100 needed at level 1, so the level rises once with one event.
            experience.AddExp(120);
            Assert.Equal(2, experience.GetLvl());
            Assert.Single(levelUps);

            // With 520 in all the level reaches 4: two more events, three in total, and
            // ExpToNextLvl then reports 1000.
            experience.AddExp(400);
            Assert.Equal(4, experience.GetLvl());
            Assert.Equal(3, levelUps.Count);
            Assert.Equal(1000, experience.ExpToNextLvl());
        }

        [Fact]
        public void SpendingEnergyFailsWhenTooLittleIsLeftAndRefillsOverTime()
        {
            var energy = StartFresh().SharedLogic.Get<EnergyModule>();
            Assert.Equal(100, energy.GetCurrentEnergy());

            Assert.True(energy.SpendEnergy(30));
            Assert.Equal(70, energy.GetCurrentEnergy());
            // A spend larger than what is left fails and takes nothing, not even part of it.
            Assert.False(energy.SpendEnergy(80));
            Assert.Equal(70, energy.GetCurrentEnergy());

            // A saved state of 50 energy whose refresh began 600000 ms ago; times are in
            // milliseconds, since ticks are divided by 10000.
            var state = new Energy { CurrentEnergy = new SafeInt(), MaxEnergy = 100, TimeToGetEnergy = 300000 };
            state.CurrentEnergy.Value = 50;
            state.StartEnergyRefreshTime = DateTime.UtcNow.Ticks / 10000L - 600000;
            // The save also carries the migration module's state at CurrentVersion, alongside the
            // energy state.
            WriteSave(new ConcurrentDictionary<int, byte[]>
            {
                [typeof(EnergyModule).ComputeHash()] = Serializer.Serialize(state),
                [typeof(SavesMigrationModule).ComputeHash()] = Serializer.Serialize(new SavesMigrationModuleState { Version = SavesMigrationModule.CurrentVersion })
            });

            var refilled = Start().SharedLogic.Get<EnergyModule>();
            // 600000 ms elapsed at 300000 ms per point gives 2 points: 50 + 2 = 52.
            Assert.Equal(52, refilled.GetCurrentEnergy());
        }

        [Fact]
        public void ADropTableRollsItsRewardsFromASeed()
        {
            var logic = StartFresh();
            var drop = logic.SharedLogic.Get<DropModule>();
            // Ids of every item the table can give, to check each roll against.
            var possible = drop.GetAllPossibleDrop("chest_common").Select(c => c.Id).ToList();

            var results = new List<string>();
            for (ulong step = 0; step < 20; step++)
            {
                // The same table and step are rolled twice; both rolls must match item for item.
                var first = drop.GetDrop("chest_common", step);
                var again = drop.GetDrop("chest_common", step);
                var items = string.Join(",", first.Items.Select(i => i.ID + "x" + i.Count));
                Assert.Equal(items, string.Join(",", again.Items.Select(i => i.ID + "x" + i.Count)));
                Assert.Equal(step, first.Step);
                Assert.Equal(2, first.Items.Count);
                Assert.All(first.Items, i => Assert.Contains(i.ID, possible));
                results.Add(items);
            }

            // At least two of the 20 steps differ, so the step does change the roll.
            Assert.True(results.Distinct().Count() > 1);

            // After a save and a new start, each step must give the same roll it gave before.
            logic.Save();
            var reloaded = Start().SharedLogic.Get<DropModule>();
            for (ulong step = 0; step < 20; step++)
            {
                var items = reloaded.GetDrop("chest_common", step).Items.Select(i => i.ID + "x" + i.Count);
                Assert.Equal(results[(int)step], string.Join(",", items));
            }
        }

        [Fact]
        public void TheSaveWrittenBySaveIsReadBackWithTheSameState()
        {
            var logic = StartFresh();
            var core = logic.SharedLogic;
            core.Get<ExperienceModule>().AddExp(150);
            Assert.True(core.Get<EnergyModule>().SpendEnergy(25));
            core.Get<TutorialModule>().SetStep(TutorialStep.OpenShop);
            core.Get<StatisticModule>().StoreStatitic(ActionType.Craft, "axe_stone", 2);
            var storages = core.Get<StoragesModule>();
            // A storage of 6 stacks.
            var chest = storages.RegisterStorage(6);
            // All 25 wood are accepted and land as stacks of 20 and 5, as the reload shows.
            Assert.Equal(25, storages.Add(chest, "wood", 25));
            // The 0.5f durability argument reads back below as 50.
            Assert.Equal(1, storages.Add(chest, "axe_stone", 1, 0, 0.5f));
            logic.Save();

            var reloaded = Start().SharedLogic;
            // 150 XP is past the 100 needed at level 1, so the reloaded game is at level 2.
            Assert.Equal(150f, reloaded.Get<ExperienceModule>().GetXP());
            Assert.Equal(2, reloaded.Get<ExperienceModule>().GetLvl());
            // 100 less the 25 spent leaves 75.
            Assert.Equal(75, reloaded.Get<EnergyModule>().GetCurrentEnergy());
            Assert.Equal(TutorialStep.OpenShop, reloaded.Get<TutorialModule>().GetStep());
            Assert.Equal(2, reloaded.Get<StatisticModule>().GetStatisticCount(ActionType.Craft, "axe_stone"));
            var reloadedStorages = reloaded.Get<StoragesModule>();
            Assert.True(reloadedStorages.Contains(chest));
            Assert.Equal(25, reloadedStorages.Count(chest, "wood"));
            var stacks = reloadedStorages.GetAllElements(chest);
            Assert.Equal(20, stacks[0].Count);
            Assert.Equal(5, stacks[1].Count);
            Assert.Equal("axe_stone", stacks[2].ItemId);
            Assert.Equal(50f, stacks[2].Durability);
            // 6 stacks less the three in use (20 wood, 5 wood, the axe) leaves 3 free.
            Assert.Equal(3, reloadedStorages.GetFreeStacksCount(chest));
        }

        [Fact]
        public void ASaveOfAnOlderVersionGoesThroughTheMigrators()
        {
            StartFresh();
            var now = DateTime.UtcNow.Ticks / 10000L;
            // States in the old-format classes the migrators take as input: plain numbers,
            // equipment as a dictionary, island objects as an array under an index.
            var equipment = new VersionOneMigrator.EquipmentModuleStateOld
            {
                Equips = new Dictionary<EquipType, VersionOneMigrator.WithDurabilitySerializedItem>
                {
                    [EquipType.weapon] = new VersionOneMigrator.WithDurabilitySerializedItem { Id = "axe_stone", Count = 1, Durability = 40 },
                    [EquipType.helm] = new VersionOneMigrator.WithDurabilitySerializedItem { Id = "helm_leather", Count = 1, Durability = 10 }
                }
            };
            var energy = new EnergyOld { CurrentEnergy = 42, MaxEnergy = 100, TimeToGetEnergy = 300000, StartEnergyRefreshTime = now };
            var islands = new VersionFourMigrator.IslandObjectStateOld
            {
                Info = new Dictionary<string, Dictionary<int, VersionFourMigrator.SphereInfoOld>>
                {
                    ["Island_1"] = new Dictionary<int, VersionFourMigrator.SphereInfoOld>
                    {
                        [0] = new VersionFourMigrator.SphereInfoOld
                        {
                            Seed = 7,
                            IslandObjects = new[] { new VersionFourMigrator.IslandObjectOld { Id = 3, AlreadyInteracted = true, StorageId = 4 } }
                        }
                    }
                },
                TimeStamps = new Dictionary<string, long> { ["Island_1"] = now },
                CurrentIsland = "Island_1",
                FirstIslandExited = true
            };
            var mail = new MailStorageObjectOld
            {
                MailObjects = new List<MailObjectOld> { new MailObjectOld { ItemId = "coins", Count = 30, StartTime = now, lifeTime = 86400000 } }
            };
            // Unlike the energy test's save, this one has no migration module entry; after Start
            // the version reads CurrentVersion and the states below come back in the current
            // format, so the migrators ran over them.
            WriteSave(new ConcurrentDictionary<int, byte[]>
            {
                ["SharedLogic.ConcreteSharedLogic.src.Modules.EquipmentModule".ComputeHash()] = Serializer.Serialize(equipment),
                [typeof(EnergyModule).ComputeHash()] = Serializer.Serialize(energy),
                ["SharedLogic.ConcreteSharedLogic.src.Modules.IslandObjectsModule".ComputeHash()] = Serializer.Serialize(islands),
                ["SharedLogic.ConcreteSharedLogic.src.Modules.SkillpointsModule".ComputeHash()] = Serializer.Serialize(new SkillpointsStateOld { Value = 3 }),
                ["ConcreteSharedLogic.Modules.MailStorageModule".ComputeHash()] = Serializer.Serialize(mail)
            });

            var logic = Start();
            // EnergyOld's plain 42 loads into the current energy state.
            Assert.Equal(42, logic.SharedLogic.Get<EnergyModule>().GetCurrentEnergy());
            Assert.Equal(SavesMigrationModule.CurrentVersion, logic.SharedLogic.Get<SavesMigrationModule>().GetVersion());
            // Saving writes the migrated states in their current format, which ReadSavedState then
            // reads module by module.
            logic.Save();

            var equips = ReadSavedState<EquipmentModuleState>("SharedLogic.ConcreteSharedLogic.src.Modules.EquipmentModule");
            Assert.Equal("axe_stone", equips.GetEquip(EquipType.weapon).ItemId);
            Assert.Equal(40f, equips.GetEquip(EquipType.weapon).Durability);
            Assert.Equal("helm_leather", equips.GetEquip(EquipType.helm).ItemId);
            // A slot the old dictionary had no entry for reads back empty.
            Assert.True(equips.GetEquip(EquipType.boots).IsEmpty());

            var islandState = ReadSavedState<IslandObjectState>("SharedLogic.ConcreteSharedLogic.src.Modules.IslandObjectsModule");
            Assert.Equal("Island_1", islandState.CurrentIsland);
            Assert.True(islandState.FirstIslandExited);
            // The object moves from the array under index 0 into Objects, keyed by its Id, 3.
            Assert.True(islandState.Info["Island_1"].Objects[3].AlreadyInteracted);
            Assert.Equal(4, islandState.Info["Island_1"].Objects[3].StorageId);

            // The plain 3 now sits in a wrapper, read through Value.Value.
            Assert.Equal(3, ReadSavedState<SkillpointsState>("SharedLogic.ConcreteSharedLogic.src.Modules.SkillpointsModule").Value.Value);
            var mailObject = ReadSavedState<MailStorageObject>("ConcreteSharedLogic.Modules.MailStorageModule").MailObjects.Single();
            Assert.Equal("coins", mailObject.ItemId);
            // The count is wrapped as well, read through Count.Value.
            Assert.Equal(30, mailObject.Count.Value);
        }
    }
}
