using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using Core.Interactions.Concrete;
using IslandGeneration;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;

namespace Core.Environments
{
    public class InteractableIslandObject : MonoBehaviour, IIslandObject
    {
        private IIslandSpawnable _config;

        public void SetState(IslandObjectConfig data, IslandObject objectInfo)
        {
            _config = Definitions.GetIIslandSpawnable(data.ConfigID);

            var chest = _config as IslandChests;
            var box = GetComponent<BoxInteraction>();
            if (chest == null || box == null)
            {
                return;
            }

            if (objectInfo.StorageId < 0 && !objectInfo.AlreadyInteracted)
            {
                var core = UnitySharedLogic.Instance.SharedLogic;
                var storages = core.Get<StoragesModule>();
                objectInfo.StorageId = storages.RegisterStorage(chest.Slots);
                var storage = storages.GetById(objectInfo.StorageId);
                foreach (var item in core.Get<DropModule>().GetDrop(chest.DropTableID).Items)
                {
                    storage.Add(item.ID, item.Count, 0, item.DurabilityMult);
                }

                core.Get<IslandObjectsModule>().UpdateObjectInfo(SceneNames.CurrentScene, data.ObjectID, objectInfo, false);
            }

            box.FurnitureType = chest.DropToMailStorage ? FurnitureType.mailStorageBox : FurnitureType.box;
            box.Id = objectInfo.StorageId;
            box._boxNameKey = chest.Id;
            box.SetObjectToSave(data.ObjectID, 0, objectInfo);
        }

        public int GetDurabilityCost()
        {
            var prefab = _config as IslandPrefabs;
            return prefab != null ? prefab.DurabilityCost : 1;
        }

        public bool CanDropBePickuped()
        {
            var chest = _config as IslandChests;
            return chest == null || !chest.DropToMailStorage;
        }
    }
}
