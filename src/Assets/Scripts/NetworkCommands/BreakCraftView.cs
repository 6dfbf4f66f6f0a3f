/*
 * JSON shape of a breakCraft reply: the command name and its item list.
 */
using UnityEngine;

[System.Serializable]
public class BreakCraftView
{
    public string cmd;
    public ItemDataInfo[] data;
}
