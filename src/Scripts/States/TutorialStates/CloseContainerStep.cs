/*
 * Tutorial step that waits for the player to close the inventory view. Enter disables the Raft
 * button, shows a localized prompt and locks player movement. Execute keeps a modal blocker open
 * with a hole over the inventory close button. Once the inventory is no longer active in the
 * hierarchy, the tutorial moves to OpenInvetory. Exit hides the prompt and blocker and unlocks
 * movement.
 */
using Core.Character.InputSpace;
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using SimpleUI.Inventory;
using UnityEngine;

namespace Tutorial
{
    public class CloseContainerStep : FSMState<TutorialManager, TutorialStep>
    {
        public override TutorialStep StateID => TutorialStep.CloseContainer;

        public override void Enter()
        {
            _entity.GetButtonsManager().DisableButton("Raft");
            _entity.GetTutMessageManager().Show(GameLocalization.Localize("tutorial_chest_close"), new Vector3(Screen.width * 0.5f, Screen.height * 0.3f, 0));
            PlayerInput.IsLockMove = true;
        }

        public override void Execute()
        {
            InventoryView inventoryView = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            // The hole is set again on every Execute call, so it keeps tracking the close button's
            // current rect.
            SimpleUI.SimpleUI.Instance.GetOrCreate<ModalBlockerUI>().ActivateHole(inventoryView.GetCloseBtnRect(), 1f);
            SimpleUI.SimpleUI.Instance.Show<ModalBlockerUI>();

            if (!inventoryView.gameObject.activeInHierarchy)
            {
                _entity.ChangeStep(TutorialStep.OpenInvetory);
            }
        }

        public override void Exit()
        {
            _entity.GetTutMessageManager().Hide();
            _entity.GetButtonsManager().GetButtonObj("Joystick").transform.GetComponentInChildren<CnControls.SimpleJoystick>().SetTutorState(false);

            SimpleUI.SimpleUI.Instance.Hide<ModalBlockerUI>();
            // Undoes the movement lock that Enter set, so every path out of this step frees the
            // player.
            PlayerInput.IsLockMove = false;
        }
    }
}
