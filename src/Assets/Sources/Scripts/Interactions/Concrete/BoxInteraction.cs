/*
 * Runs the player's interaction with a piece of furniture identified by Id and FurnitureType. The
 * first time a box is used, a timed interaction runs before its storage opens; after that the
 * storage opens at once. A mail storage box moves its contents to mail storage after a timed
 * interaction. Ovens and factories open a production view, or a trade view when broken.
 * SetObjectToSave must be called before the timed paths complete, because their save step throws
 * without an island object. Deselecting cancels any running long interaction.
 */
using System;
using System.Linq;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using JM.LinqFaster;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using SimpleUI.Inventory;
using UnityEngine;

namespace Core.Interactions.Concrete
{
    public class BoxInteraction: AbstractInteraction
    {
        public FurnitureType FurnitureType;
        public Action EndAction;
        public bool AlreadyInteracted => _currentObject.AlreadyInteracted;
        /// <summary>
        /// Set at the end of every Run that passes the Id guard, even when only a timed interaction
        /// was started.
        /// </summary>
        public bool WasInteracted { get; private set; }

        [NonSerialized]
        public int Id = -1;

        public string _boxNameKey;
        private int _index;
        private int _sphereId;
        private IslandObject _currentObject;

        public override void Run(GameObject interactor)
        {
            // Since && binds tighter than ||, a negative Id is always rejected, while Id 0 is
            // rejected only when FurnitureType is unknown; for example, Id 0 with a box passes.
            if (Id < 0 || Id <= 0 && FurnitureType == FurnitureType.unknown)
            {
                Debug.LogError("Try to use non inited box interaction");
                return;
            }
            switch (FurnitureType)
            {
                case FurnitureType.box:
                {
                    // On a first visit the duration comes from the IslandChests definition whose
                    // Id equals _boxNameKey; First throws if there is none.
                    if (_currentObject != null && !_currentObject.AlreadyInteracted)
                    {
                        var ui = SingletonMonoBehaviour<global::SimpleUI.SimpleUI>.Instance.GetOrCreate<LongInteractionUI>();

                        // This callback runs only when the timed interaction finishes. It opens
                        // the storage, marks and saves the object, records one Interact statistic
                        // and then calls EndAction.
                        ui.StartInteraction(() =>
                        {
                            SingletonMonoBehaviour<global::SimpleUI.SimpleUI>.Instance.GetOrCreate<InventoryView>()
                                .ShowWithOtherStorage(Id, _boxNameKey);
                            SaveCurrentObject();
                            
                            UnitySharedLogic.Instance.SharedLogic.Get<StatisticModule>().StoreStatitic(ActionType.Interact, _boxNameKey, 1);
                            EndAction?.Invoke();
                        }, Definitions.GetAll<IslandChests>().First(x => x.Id == this._boxNameKey)
                            .InteractionTime);
                    }
                    else
                    {
                        // Taken when the box was already opened, or when no island object was set;
                        // the storage opens at once and nothing is saved.
                        SingletonMonoBehaviour<global::SimpleUI.SimpleUI>.Instance.GetOrCreate<InventoryView>()
                            .ShowWithOtherStorage(Id, _boxNameKey);
                    }
                }
                    break;
                case FurnitureType.mailStorageBox:
                {
                    // Mail boxes skip the AlreadyInteracted check, so they always go through the
                    // timed interaction.
                    var ui = SingletonMonoBehaviour<global::SimpleUI.SimpleUI>.Instance.GetOrCreate<LongInteractionUI>();

                    ui.StartInteraction(() =>
                    {
                        // Contents are moved to mail storage first, then the box's storage is
                        // unregistered.
                        UnitySharedLogic.Instance.SharedLogic.Get<IslandObjectsInteractionResolver>().DropFromObjectStorageToMailStorage(Id);
                        UnitySharedLogic.Instance.SharedLogic.Get<StoragesModule>().UnRegisterStorage(Id);
                        SaveCurrentObject();
                        
                        UnitySharedLogic.Instance.SharedLogic.Get<StatisticModule>().StoreStatitic(ActionType.Interact, _boxNameKey, 1);
                        
                        EndAction?.Invoke();
                    }, Definitions.GetAll<IslandChests>().First(x => x.Id == this._boxNameKey)
                        .InteractionTime);
                }
                    break;
                case FurnitureType.oven:
                case FurnitureType.factory:
                {
                    var state = UnitySharedLogic.Instance.SharedLogic.Get<FabriquesModule>().GetConcreteFabriqueinfo(Id);
                    // Fabrique states other than Normal and Broken open no view.
                    switch (state.StateOfFabrique)
                    {
                        case FabriqueState.Normal:
                            SingletonMonoBehaviour<global::SimpleUI.SimpleUI>.Instance.GetOrCreate<InventoryView>()
                                .ShowWithFabrique(Id);
                            break;
                        case FabriqueState.Broken:
                            // A broken fabrique opens a trade view using the trade tied to this
                            // fabrique and the PreBuilds entry whose ProductID matches the
                            // factory's id.
                            SingletonMonoBehaviour<global::SimpleUI.SimpleUI>.Instance.GetOrCreate<InventoryView>()
                                .ShowWithTrade
                                (
                                    UnitySharedLogic.Instance.SharedLogic.Get<BrokenFabriquesModule>().GetTradeIdByFabrique(Id),
                                    Definitions.GetAll<PreBuilds>().FirstF(c=>c.ProductID == state.FactoryId).Id);
                            break;
                    }
                }
                    break;
            }

            WasInteracted = true;
        }

        public override void SetSelected(bool isSelected)
        {
            base.SetSelected(isSelected);
            
            // Only deselection cancels, and only if the UI singleton exists; Get may return null
            // when no LongInteractionUI was created, hence the null-conditional call.
            if (!isSelected && SingletonMonoBehaviour<global::SimpleUI.SimpleUI>.HasInstance)
            {
                var ui = SingletonMonoBehaviour<global::SimpleUI.SimpleUI>.Instance.Get<LongInteractionUI>();

                ui?.StopInteraction();
            }
        }

        /// <summary>
        /// Stores the island object shown by this box, its index in the scene's object list and a
        /// sphere id for later saving.
        /// </summary>
        public void SetObjectToSave(int index, int sphere, IslandObject objec)
        {
            _index = index;
            _sphereId = sphere;
            _currentObject = objec;
        }

        private void SaveCurrentObject()
        {
            if (_currentObject == null)
            {
                throw new Exception("Object on box is null, nothing to save");
            }
            
            // The flag is set on the object before UpdateObjectInfo stores it for the current
            // scene at _index.
            _currentObject.AlreadyInteracted = true;
            UnitySharedLogic.Instance.SharedLogic.Get<IslandObjectsModule>().UpdateObjectInfo(SceneNames.CurrentScene, _index, _currentObject, false);
        }
    }
}
