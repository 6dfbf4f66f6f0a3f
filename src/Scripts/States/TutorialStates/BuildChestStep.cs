/*
 * Tutorial step that locks Craft, Shop and Raft and shows the build-chest prompt at mid-width and
 * 70% of screen height. It moves to OpenPirateContainer once the build statistic for chest_wood is
 * above zero.
 */
using ConcreteSharedLogic.src;
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UnityEngine;

namespace Tutorial
{
    public class BuildChestStep : FSMState<TutorialManager, TutorialStep>
    {
        private const string ChestId = "chest_wood";

        public override TutorialStep StateID => TutorialStep.BuildChest;

        public override void Enter()
        {
            _entity.GetButtonsManager().DisableButton("Craft");
            _entity.GetButtonsManager().DisableButton("Shop");
            _entity.GetButtonsManager().DisableButton("Raft");
            _entity.GetTutMessageManager().Show(GameLocalization.Localize("tutorial_build_chest"), new Vector3(Screen.width * 0.5f, Screen.height * 0.7f, 0));
        }

        public override void Execute()
        {
            // The count is not compared with its value at Enter, so a chest built earlier finishes
            // the step on the first Execute.
            if (UnitySharedLogic.Instance.SharedLogic.Get<StatisticModule>().GetStatisticCount(ActionType.Build, ChestId) > 0)
            {
                _entity.ChangeStep(TutorialStep.OpenPirateContainer);
            }
        }

        public override void Exit()
        {
            BuildingShower buildingShower = _entity.GetBuildingShower();
            // Closes the building UI only if it is open; the null check covers a manager without
            // one.
            if (buildingShower != null && buildingShower.GetBuildingUIState() == BuildingUIState.Show)
            {
                buildingShower.Hide();
            }
            _entity.GetButtonsManager().SetToStartingStateAllButtons();
            _entity.GetTutMessageManager().Hide();
        }
    }
}
