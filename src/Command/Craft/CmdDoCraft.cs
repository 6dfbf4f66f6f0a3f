/*
 * Starts a craft. Data stores the craft id and the multiplier, and the "doCraft" reply copies the
 * server's item-data id and craft time onto NetworkController together with those stored values.
 * Each entry also becomes a list of ItemData built from the listed item ids and counts. That list
 * is published as ChangedCraftItems before ReadyToStartCraft is raised.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GameItems;

[System.Serializable]
public class DoCraftItem
{
    public string itemDataId;
    public int craftTime;
    public ItemDataInfo[] itemData;
}

[System.Serializable]
public class DoCraftItemView
{
    public string cmd;
    public DoCraftItem[] data;
}

/// <summary>
/// Инициализация создания ремесленного предмета
/// </summary>
public class CmdDoCraft : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public int craftId;
    public int count;

    public override bool ProcessCommand(string str)
    {
        var Networker = NetworkController.Instance;
        DoCraftItemView data = JsonUtility.FromJson<DoCraftItemView>(str);

        if (data != null)
        {
            // Every entry overwrites the same NetworkController fields, so with two entries the
            // second one's values and item list remain.
            foreach (DoCraftItem info in data.data)
            {
                // itemDataId arrives as a string. Convert.ToInt64 turns "42" into 42, turns null
                // into 0 and throws FormatException on non-numeric text.
                Networker.ItemDataId = Convert.ToInt64(info.itemDataId);
                Networker.CraftTime = info.craftTime;
                Networker.CraftMultipier = count;
                Networker.CraftItemId = craftId;

                List<ItemData> items = new List<ItemData> { };
                foreach (ItemDataInfo itemInfo in info.itemData)
                {
                    // Only id and stackCount come from the reply. Every other field gets the same
                    // fixed value for all items.
                    ItemData item = new ItemData
                    {
                        id = itemInfo.itemId,
                        _typeItem = AllItems.Plant,
                        hand = EquipHand.Right,
                        damageType = DamageType.Null,
                        attackType = WeaponType.Null,
                        eatScores = 0,
                        healthScores = 0,
                        damageScores = 0,
                        waterScores = 0,
                        equip = EquipReference.Weapon,
                        stackCount = itemInfo.count
                    };
                    items.Add(item);
                }

                Networker.ChangedCraftItems = items;
            }
            // Raised after the loop, even when data holds no entries.
            Networker.ReadyToStartCraft = true;
            return true;
        }
        return false;
    }

    public CmdDoCraft Data(string token,  string deviceId, int craftId, int count)
    {
        CommandName = "doCraft";
        personToken = token;
        personDeviceId = deviceId;
        this.craftId = craftId;
        this.count = count;

        return this;
    }
}
