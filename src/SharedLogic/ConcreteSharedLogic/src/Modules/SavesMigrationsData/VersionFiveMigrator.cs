/*
 * Rewrites two module states of a save map into the layout that wraps counters in SafeInt: first
 * the skill points, then the count of each mail award. Each entry is keyed by the hash of its
 * module's name. Each step reads the old bytes with the old type, copies the fields across and
 * writes new bytes under the same key. A module with no entry is left out and nothing is added for
 * it.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using ConcreteSharedLogic.Modules;
using SharedLogic.Extensions;

namespace SharedLogic.ConcreteSharedLogic.src.Modules.SavesMigrationsData
{
    // Version 5: skill points and the counts of mail awards are kept in SafeInts.
    public static class VersionFiveMigrator
    {
        /// <summary>
        /// ComputeHash of these strings gives the dictionary keys, so a string that hashes to no
        /// saved entry makes its step return without change.
        /// </summary>
        private const string SkillpointsModuleName = "SharedLogic.ConcreteSharedLogic.src.Modules.SkillpointsModule";
        private const string MailStorageModuleName = "ConcreteSharedLogic.Modules.MailStorageModule";

        public static void Migrate(ConcurrentDictionary<int, byte[]> saves)
        {
            MigrateSkillpoints(saves);
            MigrateMailStorage(saves);
        }

        private static void MigrateSkillpoints(ConcurrentDictionary<int, byte[]> saves)
        {
            var key = SkillpointsModuleName.ComputeHash();
            byte[] data;
            if (!saves.TryGetValue(key, out data))
            {
                return;
            }

            var old = Serializer.Deserialize<SkillpointsStateOld>(data);
            var state = new SkillpointsState { Value = new SafeInt() };
            // Value is assigned through the SafeInt created just above, and the old value is
            // narrowed by the cast to int.
            state.Value.Value = (int)old.Value;
            saves[key] = Serializer.Serialize(state);
        }

        private static void MigrateMailStorage(ConcurrentDictionary<int, byte[]> saves)
        {
            var key = MailStorageModuleName.ComputeHash();
            byte[] data;
            if (!saves.TryGetValue(key, out data))
            {
                return;
            }

            var old = Serializer.Deserialize<MailStorageObjectOld>(data);
            var mailObjects = new List<MailObject>();
            // A null list in the old state becomes an empty list, not null, in the new one.
            if (old.MailObjects != null)
            {
                foreach (var oldObject in old.MailObjects)
                {
                    var mailObject = new MailObject
                    {
                        ItemId = oldObject.ItemId,
                        Count = new SafeInt(),
                        StartTime = oldObject.StartTime,
                        lifeTime = oldObject.lifeTime,
                        IsFromShop = oldObject.IsFromShop,
                        IsLootBox = oldObject.IsLootBox
                    };
                    // Count is filled after the initializer, through the SafeInt it created.
                    mailObject.Count.Value = oldObject.Count;
                    mailObjects.Add(mailObject);
                }
            }

            saves[key] = Serializer.Serialize(new MailStorageObject { MailObjects = mailObjects });
        }
    }
}
