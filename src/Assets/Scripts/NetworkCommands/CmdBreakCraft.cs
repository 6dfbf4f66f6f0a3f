/*
 * Builds a breakCraft request carrying the person's token and device id. On reply it stores the
 * returned items on NetworkController and raises its ReadyToBreakCraft flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class CmdBreakCraft : CommandProcessor
{
    public string personToken; 
    public string personDeviceId;
    
    public override bool ProcessCommand(string str)
    {
        var resView = JsonUtility.FromJson<BreakCraftView>(str);
        
        if (resView != null)
        {
            NetworkController nController = NetworkController.Instance;
            var items = new List<ItemDataInfo>();
            items.AddRange(resView.data);
            // The old list is emptied before the controller's reference is replaced by a fresh
            // copy of the reply's items.
            nController.BreakCraftItems.Clear();
            nController.BreakCraftItems = items;
            nController.ReadyToBreakCraft = true;
            return true;
        }
        
        return false;
    }

    public CmdBreakCraft Data(string token, string deviceId)
    {
        CommandName = "breakCraft";
        personToken = token;
        personDeviceId = deviceId;
        
        return this;
    }
}
