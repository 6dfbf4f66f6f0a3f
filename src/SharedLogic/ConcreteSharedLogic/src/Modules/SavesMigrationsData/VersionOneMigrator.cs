/*
 * Rewrites the equipment state of a save. The old dictionary of items keyed by EquipType becomes a
 * GameItemStorage of EquipmentModule.SlotsCount stacks. Each item goes into the stack whose index
 * is its EquipType's number. The old item layout is kept in the nested MessagePack classes so the
 * saved bytes can still be read.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using ConcreteSharedLogic.src.Items;
using MessagePack;
using SharedLogic.ConcreteSharedLogic.Items;
using SharedLogic.Extensions;

namespace SharedLogic.ConcreteSharedLogic.src.Modules.SavesMigrationsData
{
    // Version 1: the equipment is kept as a storage of stacks indexed by EquipType.
    public static class VersionOneMigrator
    {
        private const string EquipmentModuleName = "SharedLogic.ConcreteSharedLogic.src.Modules.EquipmentModule";

        [MessagePackObject]
        public class WithDurabilitySerializedItem
        {
            [Key(0)]
            public string Id;
            [Key(1)]
            public int Count;
            [Key(2)]
            public float Durability;
        }

        [MessagePackObject]
        public class EquipmentModuleStateOld
        {
            [Key(0)]
            public Dictionary<EquipType, WithDurabilitySerializedItem> Equips;
        }

        public static void Migrate(ConcurrentDictionary<int, byte[]> saves)
        {
            var key = EquipmentModuleName.ComputeHash();
            byte[] data;
            if (!saves.TryGetValue(key, out data))
            {
                return;
            }

            var old = Serializer.Deserialize<EquipmentModuleStateOld>(data);
            // Slots with no old item stay as the empty stacks the storage is created with, so a
            // null or empty dictionary gives an all-empty storage.
            var equips = GameItemStorage.CreateByCapacity(EquipmentModule.SlotsCount);
            if (old.Equips != null)
            {
                foreach (var pair in old.Equips)
                {
                    // Null items and items with an empty id are dropped rather than written into a
                    // slot.
                    if (pair.Value == null || string.IsNullOrEmpty(pair.Value.Id))
                    {
                        continue;
                    }

                    ((IGameItemStackInternal)equips.Stacks[(int)pair.Key]).Set(pair.Value.Id, pair.Value.Count, 0, pair.Value.Durability);
                }
            }

            saves[key] = Serializer.Serialize(new EquipmentModuleState { Equips = equips });
        }
    }
}
