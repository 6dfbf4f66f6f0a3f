/*
 * Final step: Enter shows the joystick again, resets all buttons and hides the prompt and the
 * modal blocker. It then destroys the tutorial manager, last, after every other call on it.
 */
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;

namespace Tutorial
{
    public class CompletedStep : FSMState<TutorialManager, TutorialStep>
    {
        public override TutorialStep StateID => TutorialStep.Completed;

        public override void Enter()
        {
            _entity.GetButtonsManager().SetActiveOfButton("Joystick", true);
            _entity.GetButtonsManager().SetToStartingStateAllButtons();
            _entity.GetTutMessageManager().Hide();
            SimpleUI.SimpleUI.Instance.Hide<ModalBlockerUI>();
            _entity.DestroyThis();
        }
    }
}
