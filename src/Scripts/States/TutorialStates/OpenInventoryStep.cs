/*
 * Tutorial step that locks Raft and first-person movement, marks the Inventory button through
 * ActiveButtonOn and shows the open-inventory prompt. It moves to ItemsEquiping once an
 * InventoryView is active.
 */
using Core.Character.FirstPersonHands;
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using SimpleUI.Inventory;
using UnityEngine;

namespace Tutorial
{
    public class OpenInventoryStep : FSMState<TutorialManager, TutorialStep>
    {
        public override TutorialStep StateID => TutorialStep.OpenInvetory;

        public override void Enter()
        {
            _entity.GetButtonsManager().DisableButton("Raft");
            _entity.GetTutMessageManager().Show(GameLocalization.Localize("tutorial_open_inventory"), new Vector3(Screen.width * 0.5f, Screen.height * 0.7f, 0));
            FirstPersonControl.IsLockMove = true;
            _entity.GetButtonsManager().ActiveButtonOn("Inventory", 1f);
        }

        public override void Execute()
        {
            InventoryView inventoryView = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            if (inventoryView.gameObject.activeInHierarchy)
            {
                _entity.ChangeStep(TutorialStep.ItemsEquiping);
            }
        }

        /// <summary>
        /// Pairs ActiveButtonOff with Enter's ActiveButtonOn and lifts the movement lock; Raft
        /// stays disabled, because Exit does not reset the buttons.
        /// </summary>
        public override void Exit()
        {
            _entity.GetButtonsManager().ActiveButtonOff();
            _entity.GetTutMessageManager().Hide();
            FirstPersonControl.IsLockMove = false;
        }
    }
}
