/*
 * Tutorial step that locks Craft, Build, Shop and Raft, shows the chop prompt, and moves to
 * OpenShop once the player holds more wood than on entering.
 */
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Modules;
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UnityEngine;

namespace Tutorial
{
    public class ChopStep : FSMState<TutorialManager, TutorialStep>
    {
        private const string WoodId = "wood";

        /// <summary>
        /// Wood count at Enter; only a rise above it counts, so wood held beforehand does not
        /// finish the step.
        /// </summary>
        private int _woodOnEnter;

        public override TutorialStep StateID => TutorialStep.Chop;

        public override void Enter()
        {
            _entity.GetButtonsManager().DisableButton("Craft");
            _entity.GetButtonsManager().DisableButton("Build");
            _entity.GetButtonsManager().DisableButton("Shop");
            _entity.GetButtonsManager().DisableButton("Raft");
            _entity.GetTutMessageManager().Show(GameLocalization.Localize("tutorial_chop"), new Vector3(Screen.width * 0.5f, Screen.height * 0.7f, 0));
            _woodOnEnter = UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Count(WoodId);
        }

        public override void Execute()
        {
            // Example: entering with 3 wood, the step waits at 3 or fewer and advances once the
            // inventory holds 4.
            if (UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Count(WoodId) > _woodOnEnter)
            {
                _entity.ChangeStep(TutorialStep.OpenShop);
            }
        }

        public override void Exit()
        {
            _entity.GetButtonsManager().SetToStartingStateAllButtons();
            _entity.GetTutMessageManager().Hide();
        }
    }
}
