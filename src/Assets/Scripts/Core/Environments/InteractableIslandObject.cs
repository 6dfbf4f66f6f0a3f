/*
 * Binds a spawned island object, either a choppable prefab or a chest, to its config and its saved
 * per-object info, and carries out interactions with it. SetState swaps in the config named by the
 * saved data and hides a prefab that was already used up. For a chest with a BoxInteraction, it
 * creates and fills storage the first time and saves the new storage id back. Each Chop grants
 * drop and experience, and after ChopCount hits it records the statistic, marks the saved info and
 * hides the object.
 */
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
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
        private IslandObjectConfig _data;
        private IslandObject _objectInfo;
        /// <summary>
        /// Counts hits during this component's lifetime only; it is never written into the saved
        /// object info.
        /// </summary>
        private int _chops;

        // The row of an object that no island map places (a palm of the generated island).
        [SerializeField] private string _configId;

        private void Awake()
        {
            // SetState overwrites this value whenever it is called, so this config matters only
            // for objects set up without saved data.
            _config = Definitions.TryGet<IIslandSpawnable>(_configId);
        }

        public void SetState(IslandObjectConfig data, IslandObject objectInfo)
        {
            _config = Definitions.GetIIslandSpawnable(data.ConfigID);
            _data = data;
            _objectInfo = objectInfo;
            // Only prefab configs are hidden here; a chest stays visible even when already
            // interacted with.
            if (_config is IslandPrefabs && objectInfo.AlreadyInteracted)
            {
                gameObject.SetActive(false);
            }

            var chest = _config as IslandChests;
            var box = GetComponent<BoxInteraction>();
            // Without both a chest config and a BoxInteraction component there is no storage to
            // set up.
            if (chest == null || box == null)
            {
                return;
            }

            // A negative StorageId means no storage exists yet. The fill happens at most once, and
            // never for a chest already interacted with.
            if (objectInfo.StorageId < 0 && !objectInfo.AlreadyInteracted)
            {
                var core = UnitySharedLogic.Instance.SharedLogic;
                var storages = core.Get<StoragesModule>();
                // The new id is stored in objectInfo and then saved through UpdateObjectInfo, so a
                // later load finds it non-negative and does not fill the chest again.
                objectInfo.StorageId = storages.RegisterStorage(chest.Slots);
                var storage = storages.GetById(objectInfo.StorageId);
                foreach (var item in core.Get<DropModule>().GetDrop(chest.DropTableID).Items)
                {
                    storage.Add(item.ID, item.Count, 0, item.DurabilityMult);
                }

                core.Get<IslandObjectsModule>().UpdateObjectInfo(SceneNames.CurrentScene, data.ObjectID, objectInfo, false);
            }

            // The box is configured on every call, whether its storage was created just now or
            // loaded from the save.
            box.FurnitureType = chest.DropToMailStorage ? FurnitureType.mailStorageBox : FurnitureType.box;
            box.Id = objectInfo.StorageId;
            box._boxNameKey = chest.Id;
            box.SetObjectToSave(data.ObjectID, 0, objectInfo);
        }

        // A chop at a tree or a rock: its drop goes to the player's inventory with a chop's experience; after its
        // last chop it is felled, counts for the quests and stays gone.
        public void Chop()
        {
            var prefab = _config as IslandPrefabs;
            if (prefab == null)
            {
                return;
            }

            var core = UnitySharedLogic.Instance.SharedLogic;
            var inventory = core.Get<PlayerInventoryModule>();
            // Drop and experience are granted on every hit, not only the one that fells the
            // object.
            foreach (var item in core.Get<DropModule>().GetDrop(prefab.DropId).Items)
            {
                inventory.Add(item.ID, item.Count, 0, item.DurabilityMult);
            }
            core.Get<ConcreteSharedLogic.Modules.ExperienceModule>().AddExp(prefab.ExpForChop);

            // Pre-increment: with ChopCount 3, the first two hits return here (_chops becomes 1,
            // then 2), and the third fells the object because 3 < 3 is false. A ChopCount of 0 or
            // 1 fells it on the first hit.
            if (++_chops < prefab.ChopCount)
            {
                return;
            }

            core.Get<StatisticModule>().StoreStatitic(ActionType.Interact, prefab.Id, 1);
            // _data is set only by SetState; without it the felling is not written to the saved
            // object info.
            if (_data != null)
            {
                _objectInfo.AlreadyInteracted = true;
                core.Get<IslandObjectsModule>().UpdateObjectInfo(SceneNames.CurrentScene, _data.ObjectID, _objectInfo, false);
            }
            gameObject.SetActive(false);
        }

        public int GetDurabilityCost()
        {
            var prefab = _config as IslandPrefabs;
            // Any object whose config is not a prefab costs 1 durability.
            return prefab != null ? prefab.DurabilityCost : 1;
        }

        public bool CanDropBePickuped()
        {
            var chest = _config as IslandChests;
            // Only a chest that sends its drop to mail storage forbids picking it up; every other
            // object allows it.
            return chest == null || !chest.DropToMailStorage;
        }
    }
}
