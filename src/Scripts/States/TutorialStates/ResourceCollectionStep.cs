/*
 * Tutorial step that locks Build, Shop and Raft, shows the resource-collection prompt, and moves
 * to CloseCraftAfterAxe once the craft statistic for axe_stone is above zero.
 */
using ConcreteSharedLogic.src;
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UnityEngine;

namespace Tutorial
{
    public class ResourceCollectionStep : FSMState<TutorialManager, TutorialStep>
    {
        private const string AxeId = "axe_stone";

        public override TutorialStep StateID => TutorialStep.ResourceCollection;

        public override void Enter()
        {
            _entity.GetButtonsManager().DisableButton("Build");
            _entity.GetButtonsManager().DisableButton("Shop");
            _entity.GetButtonsManager().DisableButton("Raft");
            _entity.GetTutMessageManager().Show(GameLocalization.Localize("tutorial_resource_collection"), new Vector3(Screen.width * 0.5f, Screen.height * 0.7f, 0));
        }

        public override void Execute()
        {
            StatisticModule statistic = UnitySharedLogic.Instance.SharedLogic.Get<StatisticModule>();
            // The count is not measured from Enter, so an axe crafted earlier moves the step on at
            // the first Execute.
            if (statistic.GetStatisticCount(ActionType.Craft, AxeId) > 0)
            {
                _entity.ChangeStep(TutorialStep.CloseCraftAfterAxe);
            }
        }

        /// <summary>
        /// Only the prompt is hidden; Exit leaves the three buttons locked.
        /// </summary>
        public override void Exit()
        {
            _entity.GetTutMessageManager().Hide();
        }
    }
}
