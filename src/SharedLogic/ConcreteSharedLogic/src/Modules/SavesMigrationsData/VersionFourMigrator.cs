/*
 * Rewrites the island-objects state of a save. In the old layout, objects are grouped by island
 * and then by sphere; in the new one they are grouped by island and keyed by object id. The nested
 * MessagePack classes describe the old layout, and their Key numbers must match the bytes already
 * saved. The time stamps, current island, death info and first-island flag are carried over. A
 * save without this module's entry is left as it is.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using MessagePack;
using SharedLogic.Extensions;

namespace SharedLogic.ConcreteSharedLogic.src.Modules.SavesMigrationsData
{
    // Version 4: island objects are kept by island and object id instead of by generated spheres.
    public static class VersionFourMigrator
    {
        private const string IslandObjectsModuleName = "SharedLogic.ConcreteSharedLogic.src.Modules.IslandObjectsModule";

        [MessagePackObject]
        public class IslandObjectOld
        {
            [Key(0)]
            public int Id;
            [Key(1)]
            public bool AlreadyInteracted;
            [Key(2)]
            public int StorageId;
        }

        [MessagePackObject]
        public class SphereInfoOld
        {
            [Key(0)]
            public int Seed;
            [Key(1)]
            public IslandObjectOld[] IslandObjects;
        }

        /// <summary>
        /// Keys 0 to 4 give the field order of the old bytes; renumbering them would read old saves
        /// into the wrong fields.
        /// </summary>
        [MessagePackObject]
        public class IslandObjectStateOld
        {
            [Key(0)]
            public Dictionary<string, Dictionary<int, SphereInfoOld>> Info;
            [Key(1)]
            public Dictionary<string, long> TimeStamps;
            [Key(2)]
            public string CurrentIsland;
            [Key(3)]
            public PlayerDieInfo DieInfo;
            [Key(4)]
            public bool FirstIslandExited;
        }

        public static void Migrate(ConcurrentDictionary<int, byte[]> saves)
        {
            var key = IslandObjectsModuleName.ComputeHash();
            byte[] data;
            if (!saves.TryGetValue(key, out data))
            {
                return;
            }

            var old = Serializer.Deserialize<IslandObjectStateOld>(data);
            var info = new Dictionary<string, IslandState>();
            if (old.Info != null)
            {
                foreach (var island in old.Info)
                {
                    var objects = new Dictionary<int, IslandObject>();
                    // The sphere keys of the inner dictionary are dropped; only the objects inside
                    // the spheres are kept.
                    foreach (var sphere in island.Value.Values)
                    {
                        if (sphere == null || sphere.IslandObjects == null)
                        {
                            continue;
                        }

                        foreach (var oldObject in sphere.IslandObjects)
                        {
                            // Objects from every sphere of one island are merged by Id, so a
                            // repeated Id keeps the one enumerated last. For example, Id 7 in
                            // sphere A (not interacted) and in sphere B (interacted) leaves a
                            // single object, taken from whichever sphere comes later.
                            objects[oldObject.Id] = new IslandObject
                            {
                                Id = oldObject.Id,
                                AlreadyInteracted = oldObject.AlreadyInteracted,
                                StorageId = oldObject.StorageId
                            };
                        }
                    }

                    // An island whose spheres are all null or empty still gets an entry, with an
                    // empty object dictionary.
                    info[island.Key] = new IslandState { Objects = objects };
                }
            }

            // A null TimeStamps becomes an empty dictionary, while CurrentIsland and DieInfo pass
            // on as they are, null included.
            saves[key] = Serializer.Serialize(new IslandObjectState
            {
                Info = info,
                TimeStamps = old.TimeStamps ?? new Dictionary<string, long>(),
                CurrentIsland = old.CurrentIsland,
                DieInfo = old.DieInfo,
                FirstIslandExited = old.FirstIslandExited
            });
        }
    }
}
