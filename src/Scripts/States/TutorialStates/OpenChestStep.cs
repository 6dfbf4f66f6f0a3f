/*
 * Shared Enter, Execute and Exit for steps whose subclasses supply only the prompt key and the
 * next step; Enter locks Craft, Build, Shop and Raft and shows that prompt.
 */
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI.Inventory;
using UnityEngine;

namespace Tutorial
{
    // A step that asks the player to open a chest: it ends when the chest's inventory screen is open.
    public abstract class OpenChestStep : FSMState<TutorialManager, TutorialStep>
    {
        protected abstract string TextKey { get; }

        protected abstract TutorialStep NextStep { get; }

        public override void Enter()
        {
            _entity.GetButtonsManager().DisableButton("Craft");
            _entity.GetButtonsManager().DisableButton("Build");
            _entity.GetButtonsManager().DisableButton("Shop");
            _entity.GetButtonsManager().DisableButton("Raft");
            _entity.GetTutMessageManager().Show(GameLocalization.Localize(TextKey), new Vector3(Screen.width * 0.5f, Screen.height * 0.7f, 0));
        }

        public override void Execute()
        {
            // Any open InventoryView counts, whatever container or inventory it shows.
            InventoryView inventoryView = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            if (inventoryView.gameObject.activeInHierarchy)
            {
                _entity.ChangeStep(NextStep);
            }
        }

        /// <summary>
        /// Only the prompt is hidden; the four buttons locked in Enter stay locked until something
        /// resets them.
        /// </summary>
        public override void Exit()
        {
            _entity.GetTutMessageManager().Hide();
        }
    }
}
