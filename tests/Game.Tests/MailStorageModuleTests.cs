/*
 * Checks the mail storage module against saved mail and freshly added mail. The first test writes
 * a save that holds old mail and short-lived mail, starts the game from it, and checks which
 * entries expire and how an entry moves into the inventory. The second test starts a fresh game
 * and checks where each kind of reward goes, and that shop items and lootboxes get no time limit.
 * Both tests build mail entries with the Mail helper.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Modules;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Extensions;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class MailStorageModuleTests
    {
        /// <summary>
        /// Builds one mail entry. The count is a SafeInt, so it is created empty and its Value is
        /// set afterwards.
        /// </summary>
        private static MailObject Mail(string itemId, int count, long startTime, long lifeTime, bool isFromShop = false)
        {
            var mail = new MailObject { ItemId = itemId, Count = new SafeInt(), StartTime = startTime, lifeTime = lifeTime, IsFromShop = isFromShop };
            mail.Count.Value = count;
            return mail;
        }

        [Fact]
        public void MailItemsExpireAndAreTakenIntoTheInventory()
        {
            // DateTime ticks are 100 ns each, so dividing by 10000 gives milliseconds, the unit
            // used for StartTime.
            var now = DateTime.UtcNow.Ticks / 10000L;
            // Eight days in milliseconds is 8 × 86,400,000 = 691,200,000.
            var eightDaysAgo = now - 8L * 24 * 60 * 60 * 1000;
            var state = new MailStorageObject
            {
                MailObjects = new List<MailObject>
                {
                    Mail("wood", 5, eightDaysAgo, MailStorageModule.DefaultLifeTime),
                    Mail("rope", 2, eightDaysAgo, MailStorageModule.DefaultLifeTime, true),
                    Mail("stone", 3, now - 1000, 60)
                }
            };
            // Each module's state is stored under the hash of its type. The migration state is set
            // to the current version, so the saved mail is loaded as written.
            WriteSave(new ConcurrentDictionary<int, byte[]>
            {
                [typeof(MailStorageModule).ComputeHash()] = Serializer.Serialize(state),
                [typeof(SavesMigrationModule).ComputeHash()] = Serializer.Serialize(new SavesMigrationModuleState { Version = SavesMigrationModule.CurrentVersion })
            });

            var logic = Start().SharedLogic;
            var mail = logic.Get<MailStorageModule>();
            var stone = mail.GetAllItems().Find(m => m.ItemId == "stone");
            // The stone started 1000 ms ago with a lifetime of 60, so the test expects 58 or 59
            // left. The range allows for rounding and for time passing while the test runs.
            Assert.InRange(mail.GetTimeLeft(stone), 58, 59);

            mail.CheckAllItems();
            // After the check, the eight-day-old wood is gone, while the equally old rope stays
            // because it is marked as from the shop.
            Assert.Equal(new[] { "rope", "stone" }, mail.GetAllItems().ConvertAll(m => m.ItemId));

            var inventory = logic.Get<PlayerInventoryModule>();
            mail.RemoveItem(stone);
            // The entry is taken out of the mail first and its count is then added to the
            // inventory, which is expected to report the 3 it holds.
            Assert.Equal(3, inventory.Add(stone.ItemId, stone.Count.Value));
            Assert.Equal(0, mail.GetItemCountByID("stone"));
            Assert.Equal(3, inventory.Count("stone"));
        }

        [Fact]
        public void RewardsGoToTheirModulesAndShopItemsNeverExpire()
        {
            var logic = StartFresh().SharedLogic;
            var mail = logic.Get<MailStorageModule>();
            // Collects every MailStorageUpdatedEvent the logic raises, so the adds below can be
            // counted.
            var updates = Collect<MailStorageUpdatedEvent>(logic);

            // Coins from a shop source go straight to the money module: the money rises by 40, and
            // these coins are not counted in the mail.
            mail.AddItem("coins", 40, "shop_coins_small");
            // Coins from the daily reward stay in the mail, so the mail holds 20 coins.
            mail.AddItem("coins", 20, "DailyReward", false);
            mail.AddItem("wood", 4, "shop_ad_chest");
            // A lifetime of -1 gives the lootbox no expiry, as the long.MaxValue time left checked
            // below shows.
            mail.AddLootbox("lootbox_common", 2, "LootboxFromTrade", false, -1L);

            Assert.Equal(40, logic.Get<MoneyModule>().GetMoneyAmount());
            Assert.Equal(20, mail.GetItemCountByID("coins"));
            var wood = mail.GetAllItems().Find(m => m.ItemId == "wood");
            Assert.True(wood.IsFromShop);
            Assert.Equal(long.MaxValue, mail.GetTimeLeft(wood));
            Assert.True(mail.GetAllItems().Find(m => m.ItemId == "lootbox_common").IsLootBox);
            Assert.Equal(long.MaxValue, mail.GetTimeLeft(mail.GetAllItems().Find(m => m.ItemId == "lootbox_common")));
            // The four adds are expected to raise three update events.
            Assert.Equal(3, updates.Count);

            mail.AddLootbox("lootbox_common", 3, "LootboxFromShop");
            // 2 + 3 lootboxes minus 4 leaves 1. The list still has three entries (coins, wood and
            // the lootbox), so the second lootbox add does not create a new entry.
            mail.RemoveItem("lootbox_common", 4);
            Assert.Equal(1, mail.GetItemCountByID("lootbox_common"));
            Assert.Equal(3, mail.GetAllItems().Count);
        }
    }
}
