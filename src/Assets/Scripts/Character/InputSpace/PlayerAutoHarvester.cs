using Core.Character.FirstPersonHands;
using UnityEngine;

namespace Core.Character.InputSpace
{
    // The player's automatic harvesting, switched on and off from the HUD: while it is on, the first-person
    // control is handed from the player's input to the harvester; it stops when the player dies.
    public class PlayerAutoHarvester : MonoBehaviour
    {
        private void OnEnable()
        {
            SetControlType(FirstPersonControl.ControlType.AutoHarvester);
        }

        private void OnDisable()
        {
            SetControlType(FirstPersonControl.ControlType.Player);
        }

        private void SetControlType(FirstPersonControl.ControlType controlType)
        {
            var control = GetComponentInParent<FirstPersonControl>();
            if (control != null)
            {
                control.SetControlType(controlType);
            }
        }
    }
}
