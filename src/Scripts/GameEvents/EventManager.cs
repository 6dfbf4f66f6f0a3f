/*
 * A central hub for game-wide events: each public method raises one event, so senders and
 * listeners never reference each other. The manager is a lazily created singleton reached through
 * Instance. Every raiser first checks for subscribers, so raising an event nobody listens to does
 * nothing, except LocationLoaded, which logs an error instead. Because the singleton sits in a
 * static field, subscriptions stay until they are removed. Some events use EventHandler with the
 * argument classes below and pass the manager as sender; the rest use plain delegates.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Patterns;
using UnityEngine;

namespace GameEvents
{
    /// <summary>
    /// Wraps one integer for EventHandler-based events such as onSave.
    /// </summary>
    public class IntValue : EventArgs
    {
        public int val { get; set; }
    }

    /// <summary>
    /// Wraps one float for the interface update events; a new instance is created on each raise.
    /// </summary>
    public class FloatValue : EventArgs
    {
        public float val { get; set; }
    }

    public class BoolValue : EventArgs
    {
        public bool val { get; set; }
    }


    public class EventManager
    {
        //Singleton
        private static EventManager _instance;

        public event Action pickuped;

        /// <summary>
        /// Events typed with the named handler delegates are invoked with a single value and no
        /// sender.
        /// </summary>
        public event MaterialHandler setWaterMaterial;
        public event Action<bool> setWaterReflection;
        public event Action<bool> setSoundEnabled;
        public event StringHandler setTip;
        public event Action<bool> setTipBlock;
        public event StringHandler setStaticTip;
        /// <summary>
        /// Passes an item id and its count, in that order.
        /// </summary>
        public event Action<int, int> onItemRefresh;
        public event Action<GameObject> onChestOpen;
        public event Action<GameObject> onItemMoved;
        public event Action onSliderAccept;
        public event Action<GameItems.DB_Chest> onChestRefresh;
        public event Action saveDB;
        public event Action<List<Item>> onItemDropped;
        public event Action<GameObject> onDB_CoreUsed;
        public event Action nextDay;
        /// <summary>
        /// Receives the save slot id inside an IntValue, with the manager as sender.
        /// </summary>
        public event EventHandler<IntValue> onSave;
        public event EventHandler onAttackStart;
        public event IntHandler onEat;
        public event IntHandler onPlace;
        public event IntHandler onEquip;
        public event EventHandler<IntValue> onFinishAddingGold;
        public event IntHandler addGold;
        public event Action onAttackComplete;
        public event IntHandler onCookButton;
        public event Action onStartFishing;
        public event Action<bool> onFinishFishing;
        public event EventHandler locationLoaded;
        public event Action<GameItems.ItemData> unequipItem;
        public event Action<GameItems.ItemData> addFastSlot;
        public event Action onActiveTab;
        public event Action onShopListReady;
        public event Action<int> onItemPlaced;
        public event Action<int> onItemSelectedToPlace;
        public event EventHandler<FloatValue> updateInterfaceEat;
        public event EventHandler<FloatValue> updateInterfaceTemperature;
        public event EventHandler<FloatValue> updateInterfaceHealth;
        public event EventHandler<FloatValue> updateInterfaceWater;
        public event FloatHandler updateInterfaceTime;
        public event IntHandler onItemAdded;
        public event Action<int> onCraftItemInfoSet;
        public event Action<bool> onMapOpened;
        public event Action<bool> onFastUsageOpened;
        public event Action<int> onInventoryCategoryCreated;
        public event Action<int> onCraftSlotCreated;

        /// <summary>
        /// The private constructor leaves Instance as the only way to create the manager.
        /// </summary>
        private EventManager()
        {
            // OnCreate already stores this in _instance, so the assignment inside Instance writes
            // the same object a second time.
            OnCreate();
        }

        private void OnCreate()
        {
            _instance = this;
        }

        /// <summary>
        /// The first access constructs the manager, and every later access returns the stored
        /// object.
        /// </summary>
        public static EventManager Instance => _instance ?? (_instance = new EventManager());

        public void OnDB_CoreUsed(GameObject go)
        {
            // The null check makes a raise with no subscribers a no-op instead of a
            // NullReferenceException; every raiser below follows the same pattern.
            if (onDB_CoreUsed != null)
                onDB_CoreUsed(go);
        }

        public void OnItemDropped(List<Item> dropList)
        {
            if (onItemDropped != null)
                onItemDropped(dropList);
        }

        public void SaveDB()
        {
            if (saveDB != null)
                saveDB();
        }

        public void OnChestRefresh(GameItems.DB_Chest dbCh)
        {
            if (onChestRefresh != null)
                onChestRefresh(dbCh);
        }

        public void OnSliderAccept()
        {
            if (onSliderAccept != null)
                onSliderAccept();
        }

        public void OnChestOpen(GameObject chest)
        {
            if (onChestOpen != null) onChestOpen(chest);
        }

        public void OnItemMoved(GameObject chest)
        {
            if (onItemMoved != null) onItemMoved(chest);
        }

        public void OnItemRefresh(int id, int count)
        {
            if (onItemRefresh != null)
                onItemRefresh(id, count);
        }

        public void TutorialPickup()
        {
            if (pickuped != null)
                pickuped();
        }

        public void SetSoundEnabled(bool state)
        {
            if (setSoundEnabled != null)
                setSoundEnabled(state);
        }

        public void SetWaterReflection(bool state)
        {
            if (setWaterReflection != null)
                setWaterReflection(state);
        }

        public void SetWaterMaterial(Material material)
        {
            if (setWaterMaterial != null)
                setWaterMaterial(material);
        }

        public void SetStaticTip(string value)
        {
            if (setStaticTip != null)
                setStaticTip(value);
        }


        public void SetTip(string value)
        {
            if (setTip != null)
                setTip(value);
        }


        public void SetTipBlock(bool state)
        {
            if (setTipBlock != null)
                setTipBlock(state);
        }

        /// <summary>
        /// Unlike the other raisers, this one reports a missing subscriber with Debug.LogError
        /// instead of ignoring it.
        /// </summary>
        public void LocationLoaded()
        {
            // Passes EventArgs.Empty because this event carries no data.
            if (locationLoaded != null)
                locationLoaded(this, EventArgs.Empty);
            else
            {
                Debug.LogError("LocationLoaded == null");
            }
        }

        public void OnItemAdded(int itemId)
        {
            if (onItemAdded != null) onItemAdded(itemId);
        }

        /// <summary>
        /// Forwards the given angle unchanged to updateInterfaceTime subscribers, which receive no
        /// sender.
        /// </summary>
        public void UpdateInterfaceTime(float rotationAngle)
        {
            if (updateInterfaceTime != null) updateInterfaceTime(rotationAngle);
        }

        public void UpdateInterfaceEat(float fillValue)
        {
            // Allocating a fresh FloatValue on each call means a listener that keeps the argument
            // will not see it changed by a later raise.
            if (updateInterfaceEat != null) updateInterfaceEat(this, new FloatValue() {val = fillValue});
        }

        public void UpdateInterfaceHealth(float fillValue)
        {
            if (updateInterfaceHealth != null) updateInterfaceHealth(this, new FloatValue() {val = fillValue});
        }

        public void UpdateInterfaceTemperature(float fillValue)
        {
            if (updateInterfaceTemperature != null) updateInterfaceTemperature(this, new FloatValue() {val = fillValue});
        }

        public void UpdateInterfaceWater(float fillValue)
        {
            if (updateInterfaceWater != null) updateInterfaceWater(this, new FloatValue() {val = fillValue});
        }

        /// <summary>
        /// Packs id and count into a new ItemData before raising, so listeners receive one object
        /// instead of two ints.
        /// </summary>
        public virtual void AddFastSlot(int id, int count)
        {
            if (addFastSlot != null)
                addFastSlot(new GameItems.ItemData() {id = id, count = count});
        }

        public virtual void OnStartFishing()
        {
            if (onStartFishing != null) onStartFishing();
        }

        public virtual void OnFinishFishing(bool success)
        {
            if (onFinishFishing != null) onFinishFishing(success);
        }

        /// <summary>
        /// CookingSystem.CookButton calls this with the first item id of its active cooking slot.
        /// </summary>
        public virtual void OnCookButton(int id)
        {
            if (onCookButton != null) onCookButton(id);
        }

        /// <summary>
        /// Raises onActiveTab, whose name differs from this method's.
        /// </summary>
        public virtual void OnActiveItem()
        {
            if (onActiveTab != null) onActiveTab();
        }

        public virtual void OnShopListReady()
        {
            if (onShopListReady != null) onShopListReady();
        }

        public virtual void OnDayChange()
        {
            if (nextDay != null)
                nextDay();
        }

        /// <summary>
        /// Example: OnSave(2) delivers an IntValue with val 2 to each onSave listener, with this
        /// manager as sender.
        /// </summary>
        public virtual void OnSave(int saveID)
        {
            if (onSave != null)
                onSave(this, new IntValue() {val = saveID});
        }


        /// <summary>
        /// Raised with the manager as sender and EventArgs.Empty, while its counterpart
        /// OnAttackComplete uses a plain Action with no arguments.
        /// </summary>
        public virtual void OnAttackStart()
        {
            if (onAttackStart != null)
                onAttackStart(this, EventArgs.Empty);
        }

        public virtual void OnAttackComplete()
        {
            if (onAttackComplete != null)
                onAttackComplete();
        }

        public virtual void OnEat(int id)
        {
            if (onEat != null) onEat(id);
        }

        public virtual void OnPlace(int id)
        {
            if (onPlace != null) onPlace(id);
        }

        public virtual void OnEquip(int id)
        {
            if (onEquip != null) onEquip(id);
        }

        /// <summary>
        /// Forwards the whole ItemData, unlike OnEquip, which passes only an id.
        /// </summary>
        public virtual void OnUnequip(GameItems.ItemData item)
        {
            if (unequipItem != null) unequipItem(item);
        }


        /// <summary>
        /// The Raise methods from here on use the same null-checked pattern as the On methods
        /// above.
        /// </summary>
        public void RaiseOnItemPlaced(int id)
        {
            if (onItemPlaced != null)
                onItemPlaced(id);
        }

        public void RaiseOnItemSelectedToPlace(int id)
        {
            if (onItemSelectedToPlace != null)
                onItemSelectedToPlace(id);
        }

        public void RaiseOnMapOpened(bool isOpened)
        {
            if (onMapOpened != null)
                onMapOpened(isOpened);
        }

        public void RaiseOnFastUsageOpened(bool isOpened)
        {
            if (onFastUsageOpened != null)
                onFastUsageOpened(isOpened);
        }

        public void RaiseOnInventoryCategoryCreated(int category)
        {
            if (onInventoryCategoryCreated != null)
                onInventoryCategoryCreated(category);
        }
    
        /// <summary>
        /// Raises onCraftSlotCreated, passing the category value through unchanged.
        /// </summary>
        public void RaiseOnCraftSlotsCreated(int category)
        {
            if (onCraftSlotCreated != null)
                onCraftSlotCreated(category);
        }
    /// <summary>
    /// Notifies listeners of the item id whose craft information was just set.
    /// </summary>
    public void RaiseOnCraftInfoSet(int id)
    {
      if (onCraftItemInfoSet != null)
           onCraftItemInfoSet(id);
    }
        
    }
}
