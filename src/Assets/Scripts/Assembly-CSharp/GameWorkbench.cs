using GameItems;
using UnityEngine;

/// <summary>
/// A workbench the player places: its states open the crafts that need them while it stands.
/// </summary>
public class GameWorkbench : MonoBehaviour, PlaceAble
{
    public WorkbenchState[] WbStates = new WorkbenchState[0];

    public void Place(bool isFromSave = false)
    {
        CraftManager.instance.AddWorkBench(WbStates);
    }
}
