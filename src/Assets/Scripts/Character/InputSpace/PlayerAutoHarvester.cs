using UnityEngine;

namespace Core.Character.InputSpace
{
    // The player's automatic harvesting, switched on and off from the HUD; it stops when the player dies.
    public class PlayerAutoHarvester : MonoBehaviour
    {
    }
}
