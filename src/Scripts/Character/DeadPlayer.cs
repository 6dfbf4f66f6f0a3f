/*
 * Turns a dead player's body into a lootable box linked to a storage id. Setup must be called
 * first; until then Update does nothing. The first interaction hides the minimap pointer. Once the
 * storage is empty and no inventory view is active, it unregisters the storage, clears the death
 * info, disables interaction, the minimap marker and colliders, and removes itself at once. It
 * also removes itself when IslandObjectsModule raises OnDeathRegistration.
 */
using Core.Interactions.Concrete;
using MiniMap;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;

namespace Core.Character
{
    public class DeadPlayer : MonoBehaviour
    {
        /// <summary>
        /// -1 means not set up or already cleaned up, and Update skips both cases.
        /// </summary>
        private int _inventoryId = -1;
        private MiniMapReceiver _miniMapReciever;
        private StoragesModule _storages;
        private BoxInteraction _boxInteraction;
        private bool _alreadyInteracted = false;
        private bool isDestoryed = false;

        private void OnEnable()
        {
            var module = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
                .Get<IslandObjectsModule>();
            // The handler is added in OnEnable and removed in OnDisable, so it is only hooked
            // while the component is enabled.
            module.OnDeathRegistration += DestroyThis;
        }

        private void OnDisable()
        {
            var module = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
                .Get<IslandObjectsModule>();
            module.OnDeathRegistration -= DestroyThis;
        }

        public void Setup(int inventoryId)
        {
            _miniMapReciever = GetComponent<MiniMapReceiver>();


            _inventoryId = inventoryId;
            // Each Setup call adds another BoxInteraction component.
            _boxInteraction = gameObject.AddComponent<BoxInteraction>();
            _boxInteraction.FurnitureType = FurnitureType.box;
            _boxInteraction.Id = inventoryId;

            _storages = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
                .Get<StoragesModule>();
            _alreadyInteracted = false;
        }

        void DestroyThis()
        {
            // Destroy takes effect only at the end of the frame, so this flag stops Update from
            // working in the meantime.
            isDestoryed = true;
            Destroy(this);
        }

        private void Update()
        {
            if (_inventoryId == -1 || isDestoryed)
            {
                return;
            }

            // Runs only once, on the first frame after the box reports an interaction.
            if (!_alreadyInteracted && _boxInteraction.WasInteracted)
            {
                _alreadyInteracted = true;
                _miniMapReciever.UnenablePointer();
            }

            if (_storages.IsEmpty(_inventoryId) && !isDestoryed)
            {
                // Cleanup waits while the inventory view exists and is active in the hierarchy.
                if (SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.Get<SimpleUI.Inventory.InventoryView>() == null
                    || !SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.Get<SimpleUI.Inventory.InventoryView>()
                        .gameObject.activeInHierarchy)
                {
                    _storages.UnRegisterStorage(_inventoryId);
                    SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
                        .Get<IslandObjectsModule>().SetDieInfoNull();
                    _boxInteraction.enabled = false;
                    _miniMapReciever.enabled = false;
                    SetColliders(false);
                    _inventoryId = -1;
                    // DestroyImmediate removes the component at once instead of at the end of the
                    // frame.
                    DestroyImmediate(this);
                }
            }
        }

        private void SetColliders(bool isEnabled)
        {
            // The include-inactive flag equals isEnabled, so disabling touches only colliders on
            // active children.
            var collChildren = GetComponentsInChildren<Collider>(isEnabled);
            if (collChildren == null) return;

            foreach (var collider in collChildren)
                collider.enabled = isEnabled;
        }
    }
}
