/*
 * Tutorial step that waits for the shop to close. Enter shows a prompt and a modal blocker whose
 * hole sits over the shop's close button. Execute moves to the Build step as soon as the shop
 * window is inactive. Exit resets all buttons to their starting state and hides the prompt.
 */
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UnityEngine;

namespace Tutorial
{
    public class CloseShopStep : FSMState<TutorialManager, TutorialStep>
    {
        public override TutorialStep StateID => TutorialStep.CloseShop;

        public override void Enter()
        {
            _entity.GetTutMessageManager().Show(GameLocalization.Localize("tutorial_shop_close"), new Vector3(Screen.width * 0.5f, Screen.height * 0.3f, 0));
            SimpleUI.SimpleUI.Instance.Show<ModalBlockerUI>();

            ShopManagerUI shopManagerUI = SimpleUI.SimpleUI.Instance.GetOrCreate<ShopManagerUI>();
            RectTransform closeBtnRect = shopManagerUI.BtnClose.GetComponent<RectTransform>();
            // The blocker was shown on the previous line, so Get rather than GetOrCreate is used
            // here. Unlike CloseContainerStep, the hole is placed once and not refreshed.
            SimpleUI.SimpleUI.Instance.Get<ModalBlockerUI>().ActivateHole(closeBtnRect, 1f);
        }

        public override void Execute()
        {
            ShopManagerUI shopManagerUI = SimpleUI.SimpleUI.Instance.GetOrCreate<ShopManagerUI>();
            if (!shopManagerUI.gameObject.activeInHierarchy)
            {
                _entity.ChangeStep(TutorialStep.Build);
            }
        }

        public override void Exit()
        {
            _entity.GetButtonsManager().SetToStartingStateAllButtons();
            _entity.GetTutMessageManager().Hide();
        }
    }
}
