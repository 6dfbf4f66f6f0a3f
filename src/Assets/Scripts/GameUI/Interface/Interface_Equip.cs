using UnityEngine;

/// <summary>
/// The older game's equipment panel: a slot for each place on the player, showing what is equipped there.
/// </summary>
public class Interface_Equip : MonoBehaviour
{
    public static Interface_Equip instance;

    [SerializeField] private EquipSlot[] slots = new EquipSlot[0];

    private void Awake()
    {
        instance = this;
    }

    public void Refresh()
    {
        foreach (var slot in slots)
        {
            int id;
            if (EquipSystem.Instance.equipedItems.TryGetValue(slot.equip, out id))
            {
                slot.InitializeSlot(id, 1);
                slot.SetEmpty(false);
            }
            else
            {
                slot.SetEmpty(true);
            }
        }
    }
}
