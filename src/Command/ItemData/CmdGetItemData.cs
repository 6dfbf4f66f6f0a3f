/*
 * Requests one item's data by the itemDataId passed to Data. Each "getItemData" entry is turned
 * into a local ItemData, and the method reports whether the reply parsed at all.
 */
using GameItems;
using UnityEngine;

[System.Serializable]
public class GetItemDataInfo
{
    public long itemDataId;
    public int count;
    public int durability;
    public int placeId;
    public int slot;
    public int itemId;
    public int chestId;
    public int chestExtId;
    public long personId;
    public int isHit;
}

[System.Serializable]
public class GetItemDataInfoView
{
    public string cmd;
    public GetItemDataInfo[] data;
}

/// <summary>
/// Запросить данные предмета.
/// </summary>
public class CmdGetItemData : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public long itemDataId;

    public override bool ProcessCommand(string str)
    {
        var Networker = NetworkController.Instance;
        GetItemDataInfoView data = JsonUtility.FromJson<GetItemDataInfoView>(str);

        if (data != null)
        {
            foreach (GetItemDataInfo itemInfo in data.data)
            {
                // The server's itemId becomes id and its count goes into stackCount, while the
                // count field is set to 0. Type, equip slot, attack and damage types and all
                // scores get the same fixed values for every entry. Durability, slot, placeId and
                // isHit from the reply are not carried over.
                ItemData _item = new ItemData
                {
                    id = itemInfo.itemId,
                    _typeItem = AllItems.Plant,
                    attackRange = 0,
                    attackType = WeaponType.Null,
                    count = 0,
                    craftTime = 0,
                    damageScores = 0,
                    damageType = DamageType.Null,
                    eatScores = 0,
                    equip = EquipReference.Weapon,
                    healthScores = 0,
                    waterScores = 0,
                    stackCount = itemInfo.count
                };
            }
            // True once parsed, whatever the entries hold.
            return true;
        }
        return false;
    }

    public CmdGetItemData Data(string token, string deviceId, long itemDataId)
    {
        CommandName = "getItemData";
        personToken = token;
        personDeviceId = deviceId;
        this.itemDataId = itemDataId;

        return this;
    }
}
