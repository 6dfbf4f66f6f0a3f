/*
 * Describes one placed island object. Its ComputeHash values are summed over a map by
 * IslandMap.ComputeHash.
 */
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Extensions;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    public class IslandObjectConfig
    {
        public int ObjectID;
        public SharedVector3 SpawnPosition;
        public SharedVector3 SpawnRotation;
        public string ConfigID;
        public string DropID;
        public bool IsActive;
        public bool IsRenewable;
        public long TimeToRenew;

        /// <summary>
        /// Only ObjectID and ConfigID count, so moving or deactivating an object keeps the hash;
        /// ObjectID 7 gives 7 plus the ConfigID hash.
        /// </summary>
        public int ComputeHash()
        {
            return ObjectID + HashHelper.ComputeHash(ConfigID);
        }
    }
}
