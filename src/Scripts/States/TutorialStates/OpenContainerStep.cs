using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using SimpleUI.Inventory;
using UnityEngine;

namespace Tutorial
{
    public class OpenContainerStep : FSMState<TutorialManager, TutorialStep>
    {
        public override TutorialStep StateID => TutorialStep.OpenContainer;

        public override void Enter()
        {
            _entity.GetButtonsManager().DisableButton("Craft");
            _entity.GetButtonsManager().DisableButton("Build");
            _entity.GetButtonsManager().DisableButton("Shop");
            _entity.GetButtonsManager().DisableButton("Raft");
            _entity.GetTutMessageManager().Show(GameLocalization.Localize("tutorial_open_container"), new Vector3(Screen.width * 0.5f, Screen.height * 0.7f, 0));
        }

        public override void Execute()
        {
            InventoryView inventoryView = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            if (inventoryView.gameObject.activeInHierarchy)
            {
                _entity.ChangeStep(TutorialStep.GetItemsFromContainer);
            }
        }

        public override void Exit()
        {
            _entity.GetTutMessageManager().Hide();
        }
    }
}
