/*
 * Makes the player close the crafting window. Enter opens CraftView, disables the Raft button and
 * shows a modal blocker with a hole over the window's close button. Once the window is no longer
 * active, the tutorial switches to the Chop step, and Exit hides the blocker.
 */
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using SimpleUI.Craft;

namespace Tutorial
{
    public class CloseCraftAfterAxe : FSMState<TutorialManager, TutorialStep>
    {
        public override TutorialStep StateID => TutorialStep.CloseCraftAfterAxe;
        
        public override void Enter()
        {
            _entity.GetButtonsManager().DisableButton("Raft");
            SimpleUI.SimpleUI.Instance.Show<CraftView>();
            SimpleUI.SimpleUI.Instance.GetOrCreate<ModalBlockerUI>()
                .ActivateHole(SimpleUI.SimpleUI.Instance.Get<CraftView>().GetCloseButtonRect(), 1f);
            SimpleUI.SimpleUI.Instance.Show<ModalBlockerUI>();
        }

        public override void Execute()
        {
            // Re-applied on every Execute call so the hole follows the close button's current rect
            // and the blocker stays shown.
            SimpleUI.SimpleUI.Instance.GetOrCreate<ModalBlockerUI>()
                .ActivateHole(SimpleUI.SimpleUI.Instance.Get<CraftView>().GetCloseButtonRect(), 1f);
            SimpleUI.SimpleUI.Instance.Show<ModalBlockerUI>();
            
            if (!SimpleUI.SimpleUI.Instance.Get<CraftView>().gameObject.activeInHierarchy)
            {
                _entity.ChangeStep(TutorialStep.Chop);
            }
        }
        public override void Exit()
        {
            SimpleUI.SimpleUI.Instance.Hide<ModalBlockerUI>();
        }
    }
}
