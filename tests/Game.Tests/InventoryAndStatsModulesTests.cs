using System;
using System.Collections.Generic;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Modules;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class InventoryAndStatsModulesTests
    {
        private static SharedLogicCore StartFresh()
        {
            EngineLoop.Reset();
            var logic = Placeholders.Create<UnitySharedLogic>();
            Assert.True(logic.IsInitialized, logic.InfoStatus);
            logic.DeleteSave();
            return logic.SharedLogic;
        }

        private static List<T> Record<T>(SharedLogicCore logic, out Action<T> handler)
        {
            var events = new List<T>();
            handler = e => events.Add(e);
            logic.EventManager.SubscribeTo(handler);
            return events;
        }

        [Fact]
        public void ItemsStackUpToTheirStackSizeSpillIntoFreeStacksAndAFullInventoryRefusesMore()
        {
            var logic = StartFresh();
            var inventory = logic.Get<PlayerInventoryModule>();
            var added = Record<PlayerInventoryItemAddEvent>(logic, out var onAdd);
            var capacity = inventory.GetMaxCapacity();

            Assert.Equal(25, inventory.Add("wood", 25));
            Assert.Equal(new[] { 20, 5 }, new[] { (int)inventory.GetAt(0).Count, (int)inventory.GetAt(1).Count });
            Assert.Equal(capacity - 2, inventory.GetFreeStacksCount());
            Assert.True(inventory.AnyStackLessOrEqual("wood", 5));
            Assert.False(inventory.AnyStackLessOrEqual("wood", 4));

            Assert.Equal((capacity - 2) * 20, inventory.Add("stone", 1000));
            Assert.Equal(0, inventory.GetFreeStacksCount());
            Assert.Equal(15, inventory.FreeCountFor("wood"));
            Assert.Equal(15, inventory.Add("wood", 40));
            Assert.Equal(40, inventory.Count("wood"));
            Assert.Equal(0, inventory.Add("rope", 1));
            Assert.Equal(0, inventory.Count("rope"));

            inventory.Remove("wood", 20);
            Assert.Equal(20, inventory.Count("wood"));
            Assert.Equal(1, inventory.GetFreeStacksCount());
            Assert.Equal(3, added.Count);
            GC.KeepAlive(onAdd);
        }

        [Fact]
        public void CoinsAndBlackMarksAddedToTheInventoryBecomeMoneyAndMarks()
        {
            var logic = StartFresh();
            var inventory = logic.Get<PlayerInventoryModule>();

            Assert.Equal(30, inventory.Add("coins", 30));
            Assert.Equal(2, inventory.Add("black_mark", 2));

            Assert.Equal(30, logic.Get<MoneyModule>().GetMoneyAmount());
            Assert.Equal(2, logic.Get<BlackMarkModule>().GetMarksAmount());
            Assert.Equal(inventory.GetMaxCapacity(), inventory.GetFreeStacksCount());
        }

        [Fact]
        public void EquippingFromTheInventoryAndWearingAWeaponDownByAttacks()
        {
            var logic = StartFresh();
            var inventory = logic.Get<PlayerInventoryModule>();
            var equipment = logic.Get<EquipmentModule>();
            var weaponChanges = Record<WeaponChangeEvent>(logic, out var onWeapon);
            var broken = Record<SomethingBrokenEvent>(logic, out var onBroken);
            Assert.Equal(EquipmentModule.HandsId, equipment.GetWeaponInfo().Id);

            inventory.Add("axe_stone", 1);
            logic.Get<StoragesModule>().Swap(0, 1, 0, (int)EquipType.weapon);

            Assert.Equal(0, inventory.Count("axe_stone"));
            Assert.True(equipment.IsEquiped("axe_stone"));
            Assert.Equal("axe_stone", equipment.GetWeaponInfo().Id);
            Assert.Single(weaponChanges);
            Assert.Equal(1f, equipment.GetMainWeaponDurabilityNormalized());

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
            GC.KeepAlive(onWeapon);
            GC.KeepAlive(onBroken);
        }

        [Fact]
        public void AnItemAddedToTheEquipmentGoesToTheSlotOfItsKind()
        {
            var equipment = StartFresh().Get<EquipmentModule>();

            Assert.Equal(1, equipment.Add("boots_leather", 1));
            Assert.Equal(0, equipment.Add("helm_leather", 0));
            Assert.Equal(3, equipment.Add("coconut", 3));
            Assert.Equal(0, equipment.Add("wood", 1));

            var info = equipment.GetInfo();
            Assert.Equal("boots_leather", info.GetEquip(EquipType.boots).ItemId);
            Assert.Equal(3, info.GetEquip(EquipType.fastslot).Count);
            Assert.Equal(0, equipment.Add("boots_leather", 1));
            Assert.Equal(EquipmentModule.BasePlayerSpeed + 5, equipment.GetPlayerSpeedStat());
        }

        [Fact]
        public void ArmorAbsorbsPartOfABlowAndWears()
        {
            var logic = StartFresh();
            var stats = logic.Get<PlayerStatsModule>();
            var equipment = logic.Get<EquipmentModule>();
            equipment.Add("shirt_leather", 1);

            Assert.False(stats.ProceedDamage(52));

            Assert.Equal(50f, stats.GetHealth(), 3);
            Assert.Equal(79f, equipment.GetInfo().GetEquip(EquipType.shirt).Durability);
        }

        [Fact]
        public void TheFastSlotConsumableFeedsThePlayer()
        {
            var logic = StartFresh();
            var stats = logic.Get<PlayerStatsModule>();
            var equipment = logic.Get<EquipmentModule>();
            var slotChanges = Record<FastUsageSlotChangeEvent>(logic, out var onSlot);
            equipment.Add("coconut", 2);
            stats.AddHunger(-50);
            stats.AddThirst(-50);

            equipment.UseFastUsageSlot();

            Assert.Equal(70f, stats.GetHunger());
            Assert.Equal(60f, stats.GetThirst());
            Assert.Equal(1, equipment.GetInfo().GetEquip(EquipType.fastslot).Count);
            Assert.Equal(2, slotChanges.Count);
            GC.KeepAlive(onSlot);
        }

        [Fact]
        public void MoneyIsSpentOnlyWhenEnoughIsThere()
        {
            var logic = StartFresh();
            var money = logic.Get<MoneyModule>();
            var refused = Record<SpendMoneyFalseEvent>(logic, out var onRefused);
            money.AddMoney(20);

            Assert.False(money.SpendMoney(25));
            Assert.Equal(20, money.GetMoneyAmount());
            Assert.Equal(5u, Assert.Single(refused).NeededMoney);

            Assert.True(money.SpendMoney(20));
            Assert.Equal(0, money.GetMoneyAmount());
            GC.KeepAlive(onRefused);
        }

        [Fact]
        public void BlackMarksAreSpentOnlyWhenEnoughAreThereAndStopAtTheShopLimit()
        {
            var marks = StartFresh().Get<BlackMarkModule>();
            marks.AddMark(2);

            Assert.False(marks.SpendMarks(3));
            Assert.Equal(2, marks.GetMarksAmount());
            Assert.True(marks.SpendMarks(2));
            Assert.Equal(0, marks.GetMarksAmount());

            marks.AddMark(90);
            marks.AddMark(20);
            Assert.Equal(BlackMarkModule.MaxMarks, marks.GetMarksAmount());
        }

        [Fact]
        public void HungerAndThirstFallAndDamageLowersHealthWithTheirEvents()
        {
            var logic = StartFresh();
            var stats = logic.Get<PlayerStatsModule>();
            var starved = Record<PlayerStatsStarvedEvent>(logic, out var onStarved);
            var dehydrated = Record<PlayerStatsDehydratedEvent>(logic, out var onDehydrated);
            var health = Record<PlayerStatsHealthChangedEvent>(logic, out var onHealth);

            stats.AddHunger(-60);
            stats.AddThirst(-30);
            Assert.Equal(40f, stats.GetHunger());
            Assert.Equal(70f, stats.GetThirst());
            Assert.False(stats.IsStarved());

            stats.AddHunger(-60);
            stats.AddHunger(-1);
            stats.AddThirst(-100);
            Assert.True(stats.IsStarved());
            Assert.True(stats.IsDehydrated());
            Assert.Single(starved);
            Assert.Single(dehydrated);

            Assert.False(stats.ProceedCrystalDamage(30));
            Assert.Equal(70f, stats.GetHealth());
            Assert.True(stats.ProceedCrystalDamage(80));
            Assert.Equal(0f, stats.GetHealth());
            Assert.False(stats.ProceedCrystalDamage(10));
            Assert.Equal(2, health.Count);

            stats.Reset();
            Assert.Equal(new[] { 100f, 100f, 100f }, new[] { stats.GetHunger(), stats.GetThirst(), stats.GetHealth() });
            Assert.Equal(3, health.Count);
            GC.KeepAlive(onStarved);
            GC.KeepAlive(onDehydrated);
            GC.KeepAlive(onHealth);
        }

        [Fact]
        public void SkillPointsAreConsumedOnlyWhenEnoughAreThere()
        {
            var logic = StartFresh();
            var points = logic.Get<SkillpointsModule>();
            var updates = Record<SkillPointsUpdateEvent>(logic, out var onUpdate);

            Assert.False(points.Consume(1));
            points.AddPoints(3);
            Assert.True(points.Consume(2));
            Assert.False(points.Consume(2));

            Assert.Equal(1u, points.GetPoints());
            Assert.Equal(2, updates.Count);
            GC.KeepAlive(onUpdate);
        }

        [Fact]
        public void TheProStartGiftIsGivenOnce()
        {
            var logic = StartFresh();
            var pro = logic.Get<ProVersionModule>();

            Assert.True(pro.GetStartGift());
            Assert.False(pro.GetStartGift());

            Assert.Equal(ProVersionModule.StartGiftMoney, (uint)logic.Get<MoneyModule>().GetMoneyAmount());
            Assert.Equal(ProVersionModule.StartGiftMarks, logic.Get<BlackMarkModule>().GetMarksAmount());
        }
    }
}
