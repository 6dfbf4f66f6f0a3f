/*
 * Handles "endCraft" by storing the crafted item's data as NetworkController.CraftedItem and then
 * raising ItemCrafted.
 */
using GameItems;
using UnityEngine;


[System.Serializable]
public class EndCraftView
{
    public string cmd;
    public ItemDataInfo[] data;
}

/// <summary>
/// Процесс создания успешно окончен.
/// </summary>
public class CmdEndCraft : CommandProcessor
{
    public override bool ProcessCommand(string str)
    {
        var Networker = NetworkController.Instance;
        EndCraftView data = JsonUtility.FromJson<EndCraftView>(str);

        if (data != null)
        {
            // With several entries the last one is kept.
            foreach (ItemDataInfo info in data.data)
            {
                Networker.CraftedItem = info;
            }
            Networker.ItemCrafted = true;
            return true;
        }
        return false;
    }

    public CmdEndCraft Data()
    {
        CommandName = "endCraft";

        return this;
    }
}
