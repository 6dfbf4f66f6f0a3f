/*
 * Tutorial step that asks the player to open the shop. Enter disables every other control,
 * including movement and camera inputs, hides the joystick and highlights only the Shop button
 * with a prompt near the top of the screen. Execute advances to OpenMailItems once the shop window
 * is active. Exit brings the joystick back and resets all buttons.
 */
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UnityEngine;

namespace Tutorial
{
    public class OpenShopStep : FSMState<TutorialManager, TutorialStep>
    {
        public override TutorialStep StateID => TutorialStep.OpenShop;

        public override void Enter()
        {
            _entity.GetButtonsManager().DisableButton("Sneak");
            _entity.GetButtonsManager().DisableButton("Auto");
            _entity.GetButtonsManager().DisableButton("Craft");
            _entity.GetButtonsManager().DisableButton("Aiming");
            _entity.GetButtonsManager().DisableButton("Build");
            _entity.GetButtonsManager().DisableButton("FastSlot");
            _entity.GetButtonsManager().DisableButton("Quest");
            _entity.GetButtonsManager().DisableButton("QuestPanel");
            _entity.GetButtonsManager().DisableButton("Raft");
            // The joystick is hidden instead of disabled, and Exit here and in OpenMailItemsStep
            // sets it active again.
            _entity.GetButtonsManager().SetActiveOfButton("Joystick", false);
            _entity.GetButtonsManager().DisableButton("Touchpad");
            // Shop is the only button left usable, so opening the shop is the only way forward.
            _entity.GetButtonsManager().ActiveButtonOn("Shop", 1f);

            _entity.GetTutMessageManager().Show(GameLocalization.Localize("tutorial_open_shop"), new Vector3(Screen.width * 0.5f, Screen.height * 0.7f, 0));
        }

        public override void Execute()
        {
            ShopManagerUI shopManagerUI = SimpleUI.SimpleUI.Instance.GetOrCreate<ShopManagerUI>();
            // The check is on the window being active, so the step advances however the shop was
            // opened.
            if (shopManagerUI.gameObject.activeInHierarchy)
            {
                _entity.ChangeStep(TutorialStep.OpenMailItems);
            }
        }

        public override void Exit()
        {
            _entity.GetButtonsManager().SetActiveOfButton("Joystick", true);
            _entity.GetButtonsManager().SetToStartingStateAllButtons();
            _entity.GetTutMessageManager().Hide();
        }
    }
}
