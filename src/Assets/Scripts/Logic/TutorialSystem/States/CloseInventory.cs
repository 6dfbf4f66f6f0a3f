/*
 * Makes the player close the inventory. Enter locks movement, and each Execute call keeps a modal
 * blocker up with a hole over the inventory's close button. Exit restores every button to its
 * starting state, hides the blocker and unlocks movement.
 */
using Core.Character.FirstPersonHands;
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using SimpleUI.Inventory;

namespace Tutorial
{
    public class CloseInventoryStep : FSMState<TutorialManager, TutorialStep>
    {
        public override TutorialStep StateID => TutorialStep.CloseInventory;
        public override void Enter()
        {
            FirstPersonControl.IsLockMove = true;
        }

        public override void Execute()
        {
            InventoryView inventory = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            SimpleUI.SimpleUI.Instance.GetOrCreate<ModalBlockerUI>().ActivateHole(inventory.GetCloseBtnRect(), 1f);
            SimpleUI.SimpleUI.Instance.Show<ModalBlockerUI>();
            
            // Nothing in this state opens the inventory, so if it is already inactive when Execute
            // runs, the tutorial moves to ResourceCollection on that call.
            if (!inventory.gameObject.activeInHierarchy)
            {
                _entity.ChangeStep(TutorialStep.ResourceCollection);
            }
        }

        public override void Exit()
        {
            _entity.GetButtonsManager().SetToStartingStateAllButtons();
            SimpleUI.SimpleUI.Instance.Hide<ModalBlockerUI>();
            FirstPersonControl.IsLockMove = false;
        }
    }
}
