/*
 * Empty component with no behaviour of its own; it can only mark an object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SimpleUI.Inventory
{
    public class CloseButtonInventory : MonoBehaviour
    {
    }
}
