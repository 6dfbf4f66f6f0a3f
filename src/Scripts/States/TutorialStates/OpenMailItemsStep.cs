/*
 * Tutorial step that guides the player to the shop's Mail tab and to collecting mail items. Enter
 * opens the shop on the Best tab, caches the mail storage module and shows a modal blocker. Each
 * Execute picks one outcome in order. A closed shop sends the tutorial back to OpenShop. A tab
 * other than Mail gets a highlight on the Mail toggle. An empty mailbox moves on to CloseShop.
 * Otherwise the first mail item's button is highlighted.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    public class OpenMailItemsStep : FSMState<TutorialManager, TutorialStep>
    {
        public override TutorialStep StateID => TutorialStep.OpenMailItems;

        /// <summary>
        /// Set in Enter, so Execute depends on Enter having run first.
        /// </summary>
        private MailStorageModule _mailModule;

        public override void Enter()
        {
            ShopManagerUI shopManagerUI = SimpleUI.SimpleUI.Instance.GetOrCreate<ShopManagerUI>();
            shopManagerUI.ShowContent(ShopManagerUI.ShopType.Best);
            _mailModule = UnitySharedLogic.Instance.SharedLogic.Get<MailStorageModule>();
            SimpleUI.SimpleUI.Instance.Show<ModalBlockerUI>();
        }

        public override void Execute()
        {
            // The shop's own tutorial blocker is switched off on each tick and switched back on
            // only in the wrong-tab branch.
            SimpleUI.SimpleUI.Instance.GetOrCreate<ShopManagerUI>().EnableTutorModalBlocker(false);

            ShopManagerUI shopManagerUI = SimpleUI.SimpleUI.Instance.GetOrCreate<ShopManagerUI>();
            // The shop check comes first, so the later branches can assume shopManagerUI is open.
            if (!shopManagerUI.gameObject.activeInHierarchy)
            {
                _entity.ChangeStep(TutorialStep.OpenShop);
            }
            else if (shopManagerUI.GetShopContents().GetActiveShop() != ShopManagerUI.ShopType.Mail)
            {
                SimpleUI.SimpleUI.Instance.GetOrCreate<ShopManagerUI>().EnableTutorModalBlocker(true);
                _entity.GetTutMessageManager().Show(GameLocalization.Localize("tutorial_open_mail_items"), new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
                Toggle buildToggle = shopManagerUI.GetShopContents().GetToggle(ShopManagerUI.ShopType.Mail);
                RectTransform buildRT = buildToggle.GetComponent<RectTransform>();
                SimpleUI.SimpleUI.Instance.Get<ModalBlockerUI>().ActivateHole(buildRT, 1f);
            }
            else if (_mailModule.GetAllItems().Count == 0)
            {
                _entity.ChangeStep(TutorialStep.CloseShop);
            }
            else
            {
                _entity.GetTutMessageManager().Show(GameLocalization.Localize("tutorial_take_mail_items"), new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
                Transform mailContent = shopManagerUI.GetShopContents().GetShopContent(ShopManagerUI.ShopType.Mail);
                // Highlights the button of the first child under the Mail content.
                RectTransform itemBtn = mailContent.GetChild(0).GetComponent<MailShopObject>().GetButton.GetComponent<RectTransform>();
                SimpleUI.SimpleUI.Instance.Get<ModalBlockerUI>().ActivateHole(itemBtn, 1f);
            }
        }

        /// <summary>
        /// Restores the joystick hidden by OpenShopStep, then resets every button.
        /// </summary>
        public override void Exit()
        {
            SimpleUI.SimpleUI.Instance.GetOrCreate<ShopManagerUI>().EnableTutorModalBlocker(false);
            _entity.GetButtonsManager().SetActiveOfButton("Joystick", true);
            _entity.GetButtonsManager().SetToStartingStateAllButtons();
            _entity.GetTutMessageManager().Hide();
        }
    }
}
