/*
 * Rewrites the energy state of a save so that the current energy sits in a SafeInt. The old bytes
 * are read as EnergyOld, every other field is copied across unchanged, and the result replaces
 * them under the same key. A save with no energy entry is left unchanged.
 */
using System.Collections.Concurrent;
using ConcreteSharedLogic.Modules;
using SharedLogic.Extensions;

namespace SharedLogic.ConcreteSharedLogic.src.Modules.SavesMigrationsData
{
    // Version 2: the energy is kept in a SafeInt.
    public static class VersionTwoMigrator
    {
        private const string EnergyModuleName = "ConcreteSharedLogic.Modules.EnergyModule";

        public static void Migrate(ConcurrentDictionary<int, byte[]> saves)
        {
            var key = EnergyModuleName.ComputeHash();
            byte[] data;
            if (!saves.TryGetValue(key, out data))
            {
                return;
            }

            var old = Serializer.Deserialize<EnergyOld>(data);
            var energy = new Energy
            {
                CurrentEnergy = new SafeInt(),
                MaxEnergy = old.MaxEnergy,
                TimeToGetEnergy = old.TimeToGetEnergy,
                StartEnergyRefreshTime = old.StartEnergyRefreshTime,
                EnergyRewardTimerStart = old.EnergyRewardTimerStart,
                EnergyRewardCount = old.EnergyRewardCount
            };
            // Set after the initializer, because the initializer only creates the SafeInt.
            energy.CurrentEnergy.Value = old.CurrentEnergy;
            saves[key] = Serializer.Serialize(energy);
        }
    }
}
