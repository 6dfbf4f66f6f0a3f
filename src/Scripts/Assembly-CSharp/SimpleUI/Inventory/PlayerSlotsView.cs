/*
 * Component holding an inspector-assigned array of equipment slots; Setup has an empty body.
 */
using UnityEngine;

namespace SimpleUI.Inventory
{
    public class PlayerSlotsView : MonoBehaviour
    {
        [SerializeField] private EquipmentSlot[] _slots;

        public void Setup()
        {
            
        }
    }
}
