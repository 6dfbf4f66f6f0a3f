/*
 * Makes the player close the crafting window while movement is locked. Enter opens CraftView,
 * shows a modal blocker with a hole over its close button, disables the Raft button and sets
 * FirstPersonControl.IsLockMove. Closing the window switches the tutorial to BuildChest.
 */
using Core.Character.FirstPersonHands;
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using SimpleUI.Craft;

namespace Tutorial
{
    public class CloseCraftAfterBox : FSMState<TutorialManager, TutorialStep>
    {
        public override TutorialStep StateID => TutorialStep.CloseCraftAfterBox;

        public override void Enter()
        {
            SimpleUI.SimpleUI.Instance.Show<CraftView>();
            SimpleUI.SimpleUI.Instance.GetOrCreate<ModalBlockerUI>()
                .ActivateHole(SimpleUI.SimpleUI.Instance.Get<CraftView>().GetCloseButtonRect(), 1f);
            SimpleUI.SimpleUI.Instance.Show<ModalBlockerUI>();
            _entity.GetButtonsManager().DisableButton("Raft");
            FirstPersonControl.IsLockMove = true;
        }

        public override void Execute()
        {
            // Refreshed on each Execute call so the hole matches the close button's current rect
            // and the blocker is shown again if something hid it.
            SimpleUI.SimpleUI.Instance.GetOrCreate<ModalBlockerUI>()
                .ActivateHole(SimpleUI.SimpleUI.Instance.Get<CraftView>().GetCloseButtonRect(), 1f);
            SimpleUI.SimpleUI.Instance.Show<ModalBlockerUI>();

            if (!SimpleUI.SimpleUI.Instance.Get<CraftView>().gameObject.activeInHierarchy)
            {
                _entity.ChangeStep(TutorialStep.BuildChest);
            }
        }

        public override void Exit()
        {
            SimpleUI.SimpleUI.Instance.Hide<ModalBlockerUI>();
            // Undoes the movement lock taken in Enter.
            FirstPersonControl.IsLockMove = false;
        }
    }
}
