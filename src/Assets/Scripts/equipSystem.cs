/*
 * Tracks the player's equipped item in each EquipReference slot and manages the weapon in hand.
 * Equipping takes the item out of the inventory. For a weapon, its model is spawned from Resources
 * under the chosen hand, PlayerAttack is configured, and the stored durability is loaded.
 * Durability lives in a RangedFloatValue whose reaching its minimum triggers DestroyWeapon.
 * DestroyWeapon clears the attack stats, saves durability to the inventory and despawns the model.
 * Equip and unequip events from EventManager are handled only while the component is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameItems;
using GALMEZA.Patterns;
using GALMEZA.Reusable;
using UnityEngine;

public class EquipSystem : MonoBehaviour {
    #region Singleton
    private static EquipSystem instance;
    public static EquipSystem Instance
    {
        get
        {
            // Until Awake runs, the first access finds the instance in the scene.
            return instance ?? (instance = FindObjectOfType<EquipSystem>());
        }
    }
    #endregion
    /// <summary>
    /// Maps each slot to the item id in it, so a slot holds at most one item.
    /// </summary>
    public Dictionary<EquipReference, int> equipedItems = new Dictionary<EquipReference, int>();
    [SerializeField]
    private List<DB_Core> nearestDrop;
    public Transform rightHand, leftHand;
    [SerializeField] [Tooltip("Экипированное оружие")]
    GameObject _weaponEquiped;
    public DB_Core db_item;
    IEnumerator torchDestroy;
    [SerializeField]
    private RangedFloatValue _durability = new RangedFloatValue(0, 100, 100);
    public static event Action<ItemData> OnWeaponEquip = (ItemData data) => { };
    /// <summary>
    /// The default no-op handler lets the call run without a null check.
    /// </summary>
    public static Action<float> onWeaponDurabilityChanged = (float percents) => { };

    public RangedFloatValue Durability
    {
        get
        {
            return _durability;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        GameEvents.EventManager.Instance.onEquip += equip;
        GameEvents.EventManager.Instance.unequipItem += UnequipItem;
        // When durability reaches its minimum, the weapon is destroyed.
        _durability.OnBecomeMin += DestroyWeapon;
    }

    void OnDisable()
    {
        _durability.OnBecomeMin -= DestroyWeapon;
        GameEvents.EventManager.Instance.onEquip -= equip;
        GameEvents.EventManager.Instance.unequipItem -= UnequipItem;
    }

    void equip(int id)
    {
        EquipItem(id);
        if (Interface_Equip.instance)
        {
            Interface_Equip.instance.Refresh();
        }
    }

    public void AddDrop(DB_Core item)
    {
        nearestDrop.Add(item);
    }

    public void UnequipItem(ItemData equipReference)
    {
        if (equipReference == null)
            return;

      foreach (KeyValuePair<EquipReference, int> item in equipedItems)
        {
            // Only an entry in the same slot as the given item is unequipped.
            if (item.Key != equipReference.equip)
                continue;
            equipedItems.Remove(item.Key);
            if (equipReference.CompareItemType(ItemTypes.Weapon))
                unEquipWeapon();
            else
            {
                Debug.Log("UnequipItem" + item.Value);
                InventoryDB.inventoryDB.AddItem(item.Value, 1, true);
            }
            // Leaving right after Remove stops the foreach from continuing over a dictionary that
            // was just modified, which would throw.
            break;
        }
    }

    public void EquipItem(int id)
    {
        if (id == 0)
            return;
        ItemData item_data = BalanceManager.GetItemData(id);
        // The slot's current occupant is cleared first, so the Add below does not hit an existing
        // key.
        UnequipItem(item_data);
        equipedItems.Add(item_data.equip, id);
        //Remove item from inventory
        InventoryDB.inventoryDB.RemoveItem(id, 1);
        if (item_data.CompareItemType(ItemTypes.Weapon))
            EquipWeapon(item_data, (int)id);
    }

    /// <summary>
    /// Restores equipment from a save without touching the inventory. A slot that is already filled
    /// makes Dictionary.Add throw.
    /// </summary>
    public void EquipItemFromSave(int id)
    {
        if (id == 0) return;
        Debug.LogWarning(String.Format("EquipFromSave {0} {1} ", id, DB_Core.IdToName(id)));

        ItemData item_data = BalanceManager.GetItemData(id);
        equipedItems.Add(item_data.equip, id);
        if (item_data.CompareItemType(ItemTypes.Weapon))
            EquipWeapon(item_data, id);
    }

    public void EquipWeapon(ItemData item, int id)
    {
        var itemPlace = (item.hand == EquipHand.Right ? rightHand : leftHand);

        PlayerAttack.instance.anim.SetBool("Right", (item.hand == EquipHand.Right));

        // The prefab path is "Items/" plus the item name.
        _weaponEquiped = SmartPool.Instance.Spawn(Resources.Load("Items/" + DB_Core.IdToName(id)) as GameObject, itemPlace.transform.position, itemPlace.transform.rotation);
        _weaponEquiped.transform.SetParent(itemPlace.transform);
        if (!_weaponEquiped)
        {
            equipedItems.Remove(item.equip);
            return;
        }
        // Layer 12 is set on the root and its direct children only. Deeper descendants keep their
        // layer.
        _weaponEquiped.layer = 12;
        foreach (Transform child in _weaponEquiped.transform)
        {
            child.gameObject.layer = 12;
        }
        db_item = _weaponEquiped.GetComponent<DB_Core>();
        db_item.isPickupAble = false;
        Debug.Log("db_item id:" + db_item.items[0].id);
        OnWeaponEquip(item);
        // Aim radius falls back to 0.75 when the item gives 0.
        PlayerAttack.instance.aimRaduis = (item.aimRadius != 0) ? item.aimRadius : 0.75f; 
        PlayerAttack.instance.attackRange = item.attackRange;
        PlayerAttack.instance.addDamage = item.damageScores;
        PlayerAttack.instance.damageType = item.damageType;

        PlayerAttack.instance.weaponType = item.attackType;
        PlayerAttack.instance.durability = item.durability;
        PlayerAttack.instance.anim.SetBool("isArmed", true);

        var durability = InventoryDB.inventoryDB.GetRecord(id).durability;
        // A stored durability of 0 counts as a fresh item. With item durability 100, a record of 0
        // loads 100/100 and a record of 40 loads 40%.
        if (durability == 0)
            durability = item.durability;
        _durability.SetValues(0, item.durability, durability);
        Interface_AttackButton.instance.SetInfo(_durability.Percents, DB_Core.GetItemSprite(db_item.items[0].id));

    }

    public void unEquipWeapon()
    {
        // With no weapon in hand, there is nothing to unequip.
        if (_weaponEquiped == null)
            return;
        _weaponEquiped.layer = 0;
        foreach (Transform child in _weaponEquiped.transform)
        {
            child.gameObject.layer = 0;
        }
        // Returns the weapon to the inventory using the id and count from its DB_Core, and
        // DestroyWeapon then despawns the model.
        InventoryDB.inventoryDB.AddItem(db_item.items[0].id, db_item.items[0].count, true);
        DestroyWeapon();
    }

    public void DestroyWeapon()
    {

        PlayerAttack.instance.anim.SetBool("isArmed", false);
        PlayerAttack.instance.addDamage = 0;
        PlayerAttack.instance.attackRange = 0;
        PlayerAttack.instance.damageType = DamageType.Null;
        PlayerAttack.instance.weaponType = WeaponType.Null;
        PlayerAttack.instance.anim.SetInteger("AttackGlobalType", (int)PlayerAttack.instance.weaponType);
        
        // Saves the remaining durability into the inventory record before the slot entry is
        // removed.
        InventoryDB.inventoryDB.SetDurability(db_item.items[0].id, (int)_durability.CurrentValue);
        equipedItems.Remove(BalanceManager.GetItemData(db_item.items[0].id).equip);
        Interface_AttackButton.instance.Disable();
        SmartPool.Instance.Despawn(_weaponEquiped.gameObject);
        _weaponEquiped = null;
    }

    /// <summary>
    /// Lowers durability and writes it to the inventory record on every call, so a save always has
    /// the current value. The new percentage is sent to listeners.
    /// </summary>
    public void DisDurability(float disDurability)
    {
        if (_weaponEquiped == null)
            return;
        _durability.CurrentValue -= disDurability;
        InventoryDB_Record record = InventoryDB.inventoryDB.GetRecord(db_item.items[0].id);
        record.durability = (int)_durability.CurrentValue;
        InventoryDB.inventoryDB.ChangeItem(record);

        onWeaponDurabilityChanged(_durability.Percents);
    }
}
