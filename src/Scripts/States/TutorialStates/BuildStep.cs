/*
 * Tutorial step that locks Build, Shop and Raft and shows the craft-chest prompt, then routes on
 * chest_wood statistics: a built chest ends the tutorial, and a crafted one moves to
 * CloseCraftAfterBox.
 */
using ConcreteSharedLogic.src;
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UnityEngine;

namespace Tutorial
{
    public class BuildStep : FSMState<TutorialManager, TutorialStep>
    {
        private const string ChestId = "chest_wood";

        public override TutorialStep StateID => TutorialStep.Build;

        public override void Enter()
        {
            _entity.GetButtonsManager().DisableButton("Build");
            _entity.GetButtonsManager().DisableButton("Shop");
            _entity.GetButtonsManager().DisableButton("Raft");
            _entity.GetTutMessageManager().Show(GameLocalization.Localize("tutorial_craft_chest"), new Vector3(Screen.width * 0.5f, Screen.height * 0.7f, 0));
        }

        public override void Execute()
        {
            StatisticModule statistic = UnitySharedLogic.Instance.SharedLogic.Get<StatisticModule>();
            // Build is checked first, so a player who already crafted and built a chest skips
            // straight to Completed; with neither count above zero the step waits.
            if (statistic.GetStatisticCount(ActionType.Build, ChestId) > 0)
            {
                _entity.ChangeStep(TutorialStep.Completed);
            }
            else if (statistic.GetStatisticCount(ActionType.Craft, ChestId) > 0)
            {
                _entity.ChangeStep(TutorialStep.CloseCraftAfterBox);
            }
        }

        /// <summary>
        /// Restores every button to its starting state and hides the prompt.
        /// </summary>
        public override void Exit()
        {
            _entity.GetButtonsManager().SetToStartingStateAllButtons();
            _entity.GetTutMessageManager().Hide();
        }
    }
}
