/*
 * Tests the shared logic modules of a fresh game one at a time. They cover inventory stacking and
 * its limits, coins and marks becoming currencies, equipment slots, durability and armor, the
 * fast-slot consumable, money, black marks, hunger, thirst and health, skill points and the pro
 * start gift. Each test takes its logic from StartFresh and uses Collect to record the events a
 * module raises, so event counts are checked as well as values. The Engine collection keeps these
 * from running in parallel with the other engine tests.
 */
using System;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Modules;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class InventoryAndStatsModulesTests
    {
        [Fact]
        public void ItemsStackUpToTheirStackSizeSpillIntoFreeStacksAndAFullInventoryRefusesMore()
        {
            var logic = StartFresh().SharedLogic;
            var inventory = logic.Get<PlayerInventoryModule>();
            var added = Collect<PlayerInventoryItemAddEvent>(logic);
            var capacity = inventory.GetMaxCapacity();

            // Wood stacks to 20, so 25 wood fills one stack and spills 5 into the next, leaving
            // capacity minus 2 free stacks; the smallest wood stack is therefore 5.
            Assert.Equal(25, inventory.Add("wood", 25));
            Assert.Equal(new[] { 20, 5 }, new[] { (int)inventory.GetAt(0).Count, (int)inventory.GetAt(1).Count });
            Assert.Equal(capacity - 2, inventory.GetFreeStacksCount());
            Assert.True(inventory.AnyStackLessOrEqual("wood", 5));
            Assert.False(inventory.AnyStackLessOrEqual("wood", 4));

            // Stone also stacks to 20 and only fills the free stacks, so of 1000 just (capacity -
            // 2) * 20 go in and the rest is refused.
            Assert.Equal((capacity - 2) * 20, inventory.Add("stone", 1000));
            Assert.Equal(0, inventory.GetFreeStacksCount());
            // With no free stack left, wood only fits the 15 of room on its 5 stack: 15 of 40 go
            // in, making 40 in all, and rope gets nothing.
            Assert.Equal(15, inventory.FreeCountFor("wood"));
            Assert.Equal(15, inventory.Add("wood", 40));
            Assert.Equal(40, inventory.Count("wood"));
            Assert.Equal(0, inventory.Add("rope", 1));
            Assert.Equal(0, inventory.Count("rope"));

            // Removing 20 wood empties one stack and frees it; the three add events match the
            // three Add calls that put items in, not the rope call.
            inventory.Remove("wood", 20);
            Assert.Equal(20, inventory.Count("wood"));
            Assert.Equal(1, inventory.GetFreeStacksCount());
            Assert.Equal(3, added.Count);
        }

        [Fact]
        public void CoinsAndBlackMarksAddedToTheInventoryBecomeMoneyAndMarks()
        {
            var logic = StartFresh().SharedLogic;
            var inventory = logic.Get<PlayerInventoryModule>();

            // Coins and black marks go to money and marks instead of stacks, so every stack stays
            // free.
            Assert.Equal(30, inventory.Add("coins", 30));
            Assert.Equal(2, inventory.Add("black_mark", 2));

            Assert.Equal(30, logic.Get<MoneyModule>().GetMoneyAmount());
            Assert.Equal(2, logic.Get<BlackMarkModule>().GetMarksAmount());
            Assert.Equal(inventory.GetMaxCapacity(), inventory.GetFreeStacksCount());
        }

        [Fact]
        public void EquippingFromTheInventoryAndWearingAWeaponDownByAttacks()
        {
            var logic = StartFresh().SharedLogic;
            var inventory = logic.Get<PlayerInventoryModule>();
            var equipment = logic.Get<EquipmentModule>();
            var weaponChanges = Collect<WeaponChangeEvent>(logic);
            var broken = Collect<SomethingBrokenEvent>(logic);
            Assert.Equal(EquipmentModule.HandsId, equipment.GetWeaponInfo().Id);

            inventory.Add("axe_stone", 1);
            // The swap moves the axe from the inventory into the weapon slot, as the asserts after
            // it show.
            logic.Get<StoragesModule>().Swap(0, 1, 0, (int)EquipType.weapon);

            Assert.Equal(0, inventory.Count("axe_stone"));
            Assert.True(equipment.IsEquiped("axe_stone"));
            Assert.Equal("axe_stone", equipment.GetWeaponInfo().Id);
            Assert.Single(weaponChanges);
            Assert.Equal(1f, equipment.GetMainWeaponDurabilityNormalized());

            // Fifty attacks halve the durability, so each costs a hundredth; ProceedInteract(50)
            // then takes the other half and breaks the axe, raising one broken event and a second
            // weapon change and putting the hands back.
            for (var i = 0; i < 50; i++)
            {
                equipment.ProccedAttack();
            }

            Assert.Equal(0.5f, equipment.GetMainWeaponDurabilityNormalized());
            equipment.ProceedInteract(50);

            Assert.False(equipment.IsEquiped("axe_stone"));
            Assert.Equal("axe_stone", Assert.Single(broken).ID);
            Assert.Equal(2, weaponChanges.Count);
            Assert.Equal(EquipmentModule.HandsId, equipment.GetWeaponInfo().Id);
        }

        [Fact]
        public void AnItemAddedToTheEquipmentGoesToTheSlotOfItsKind()
        {
            var equipment = StartFresh().SharedLogic.Get<EquipmentModule>();

            // Equipment Add returns how many it placed: boots go to the boots slot, a zero count
            // places nothing, coconuts go to the fast slot and wood has no slot.
            Assert.Equal(1, equipment.Add("boots_leather", 1));
            Assert.Equal(0, equipment.Add("helm_leather", 0));
            Assert.Equal(3, equipment.Add("coconut", 3));
            Assert.Equal(0, equipment.Add("wood", 1));

            var info = equipment.GetInfo();
            Assert.Equal("boots_leather", info.GetEquip(EquipType.boots).ItemId);
            Assert.Equal(3, info.GetEquip(EquipType.fastslot).Count);
            // A second pair of boots is refused while the slot is taken; the worn boots add 5 to
            // the base speed.
            Assert.Equal(0, equipment.Add("boots_leather", 1));
            Assert.Equal(EquipmentModule.BasePlayerSpeed + 5, equipment.GetPlayerSpeedStat());
        }

        [Fact]
        public void ArmorAbsorbsPartOfABlowAndWears()
        {
            var logic = StartFresh().SharedLogic;
            var stats = logic.Get<PlayerStatsModule>();
            var equipment = logic.Get<EquipmentModule>();
            equipment.Add("shirt_leather", 1);

            // From 100 health, 52 damage leaves 50 rather than 48, so the shirt absorbs 2 and is
            // left at 79 durability; the call returns false, as health stays above zero.
            Assert.False(stats.ProceedDamage(52));

            Assert.Equal(50f, stats.GetHealth(), 3);
            Assert.Equal(79f, equipment.GetInfo().GetEquip(EquipType.shirt).Durability);
        }

        [Fact]
        public void TheFastSlotConsumableFeedsThePlayer()
        {
            var logic = StartFresh().SharedLogic;
            var stats = logic.Get<PlayerStatsModule>();
            var equipment = logic.Get<EquipmentModule>();
            var slotChanges = Collect<FastUsageSlotChangeEvent>(logic);
            equipment.Add("coconut", 2);
            stats.AddHunger(-50);
            stats.AddThirst(-50);

            // From 50 hunger and 50 thirst, one coconut restores 20 hunger and 10 thirst and
            // leaves one in the slot.
            equipment.UseFastUsageSlot();

            Assert.Equal(70f, stats.GetHunger());
            Assert.Equal(60f, stats.GetThirst());
            Assert.Equal(1, equipment.GetInfo().GetEquip(EquipType.fastslot).Count);
            Assert.Equal(2, slotChanges.Count);
        }

        [Fact]
        public void MoneyIsSpentOnlyWhenEnoughIsThere()
        {
            var logic = StartFresh().SharedLogic;
            var money = logic.Get<MoneyModule>();
            var refused = Collect<SpendMoneyFalseEvent>(logic);
            money.AddMoney(20);

            // The refused spend leaves money at 20 and reports the 5 still needed, 25 minus 20.
            Assert.False(money.SpendMoney(25));
            Assert.Equal(20, money.GetMoneyAmount());
            Assert.Equal(5u, Assert.Single(refused).NeededMoney);

            Assert.True(money.SpendMoney(20));
            Assert.Equal(0, money.GetMoneyAmount());
        }

        [Fact]
        public void BlackMarksAreSpentOnlyWhenEnoughAreThereAndStopAtTheShopLimit()
        {
            var marks = StartFresh().SharedLogic.Get<BlackMarkModule>();
            marks.AddMark(2);

            Assert.False(marks.SpendMarks(3));
            Assert.Equal(2, marks.GetMarksAmount());
            Assert.True(marks.SpendMarks(2));
            Assert.Equal(0, marks.GetMarksAmount());

            // 90 and 20 make 110, which is held at MaxMarks.
            marks.AddMark(90);
            marks.AddMark(20);
            Assert.Equal(BlackMarkModule.MaxMarks, marks.GetMarksAmount());
        }

        [Fact]
        public void HungerAndThirstFallAndDamageLowersHealthWithTheirEvents()
        {
            var logic = StartFresh().SharedLogic;
            var stats = logic.Get<PlayerStatsModule>();
            var starved = Collect<PlayerStatsStarvedEvent>(logic);
            var dehydrated = Collect<PlayerStatsDehydratedEvent>(logic);
            var health = Collect<PlayerStatsHealthChangedEvent>(logic);

            // Both start at 100, so hunger falls to 40 and thirst to 70.
            stats.AddHunger(-60);
            stats.AddThirst(-30);
            Assert.Equal(40f, stats.GetHunger());
            Assert.Equal(70f, stats.GetThirst());
            Assert.False(stats.IsStarved());

            stats.AddHunger(-60);
            stats.AddHunger(-1);
            stats.AddThirst(-100);
            // Starved and dehydrated are each expected once, though hunger was lowered twice here.
            Assert.True(stats.IsStarved());
            Assert.True(stats.IsDehydrated());
            Assert.Single(starved);
            Assert.Single(dehydrated);

            // Crystal damage of 30 leaves 70; 80 more stops health at 0, not -10, and returns
            // true; a further 10 returns false, and the count of two shows it raised no health
            // event.
            Assert.False(stats.ProceedCrystalDamage(30));
            Assert.Equal(70f, stats.GetHealth());
            Assert.True(stats.ProceedCrystalDamage(80));
            Assert.Equal(0f, stats.GetHealth());
            Assert.False(stats.ProceedCrystalDamage(10));
            Assert.Equal(2, health.Count);

            // Reset refills all three to 100 and raises one more health event.
            stats.Reset();
            Assert.Equal(new[] { 100f, 100f, 100f }, new[] { stats.GetHunger(), stats.GetThirst(), stats.GetHealth() });
            Assert.Equal(3, health.Count);
        }

        [Fact]
        public void SkillPointsAreConsumedOnlyWhenEnoughAreThere()
        {
            var logic = StartFresh().SharedLogic;
            var points = logic.Get<SkillpointsModule>();
            var updates = Collect<SkillPointsUpdateEvent>(logic);

            // A consume beyond the points held fails: first with 0 points, then with 1 left after
            // spending 2 of 3; only two updates are recorded over the add and the three consumes.
            Assert.False(points.Consume(1));
            points.AddPoints(3);
            Assert.True(points.Consume(2));
            Assert.False(points.Consume(2));

            Assert.Equal(1u, points.GetPoints());
            Assert.Equal(2, updates.Count);
        }

        [Fact]
        public void TheProStartGiftIsGivenOnce()
        {
            var logic = StartFresh().SharedLogic;
            var pro = logic.Get<ProVersionModule>();

            // The gift is given only the first time, so money and marks each hold a single gift's
            // amount.
            Assert.True(pro.GetStartGift());
            Assert.False(pro.GetStartGift());

            Assert.Equal(ProVersionModule.StartGiftMoney, (uint)logic.Get<MoneyModule>().GetMoneyAmount());
            Assert.Equal(ProVersionModule.StartGiftMarks, logic.Get<BlackMarkModule>().GetMarksAmount());
        }
    }
}
