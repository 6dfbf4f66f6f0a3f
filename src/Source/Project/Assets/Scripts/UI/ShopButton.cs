/*
 * Opens the shop on click and keeps a badge on the button counting what is waiting there. While
 * enabled, it listens for mail storage updates, ad-type purchases and tutorial completion, and
 * each of these triggers a recount through UpdateNotifier. OnEnable also recounts straight away so
 * the badge is correct after the button was hidden. OnDisable removes the subscriptions in
 * matching pairs.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
    public class ShopButton : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _countOfNotif;
        [SerializeField] private GameObject _notifyGameObject;
        [SerializeField] private Button _button;

        private void OnEnable()
        {
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.EventManager.SubscribeTo<MailStorageUpdatedEvent>(MailStorageUpdatedHandler);
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.EventManager.SubscribeTo<PurchaseElementEvent>(PurchaseElementHandler);
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.EventManager.SubscribeTo<SetStepEvent>(SetTutorialStepHandler);

            UpdateNotifier();
        }

        private void OnDisable()
        {
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.EventManager.UnSubscribeTo<MailStorageUpdatedEvent>(MailStorageUpdatedHandler);
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.EventManager.UnSubscribeTo<PurchaseElementEvent>(PurchaseElementHandler);
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.EventManager.UnSubscribeTo<SetStepEvent>(SetTutorialStepHandler);
        }
        
        void Start()
        {
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => SingletonMonoBehaviour<SimpleUI>.Instance.Show<ShopManagerUI>());
            _button.onClick.AddListener(PlayGUISound);
        }

        private void MailStorageUpdatedHandler(MailStorageUpdatedEvent eventData)
        {
            UpdateNotifier();
        }

        private void PurchaseElementHandler(PurchaseElementEvent eventData)
        {
            // Only purchases of ad resources change the available ads count, so other purchases
            // skip the recount.
            if (eventData.ShopResource.Ads)
            {
                UpdateNotifier();
            }
        }

        private void SetTutorialStepHandler(SetStepEvent setStepEvent)
        {
            Debug.Log("SetTutorialStepHandler");
            // Ads enter the count only once the tutorial is complete, so completion is the only
            // step that changes the badge.
            if (setStepEvent.TutorialStep == TutorialStep.Completed)
            {
                UpdateNotifier();
            }
        }

        /// <summary>
        /// The badge count is mail items, plus available ads once the tutorial is done, plus active
        /// special offers marked InShop. For example, 2 mails, a finished tutorial with 1 ad, and 3
        /// active offers of which 1 is InShop give 4.
        /// </summary>
        private void UpdateNotifier()
        {
            int allCount = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<MailStorageModule>().GetAllItems().Count;
            var tutorialModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<TutorialModule>();
            var specialOffers = Definitions.GetAll<SpecialOfferConfig>();

            if (tutorialModule.IsTutorialCompleted())
            {
                allCount += SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.ShopModule>().GetAvailableAdsCount();
            }

            var specialOfferList = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<SpecialOfferModule>().GetActveOffersIds(); 
            foreach (var specialOffer in specialOfferList)
            {
                // First throws InvalidOperationException if an active offer id has no matching
                // SpecialOfferConfig.
                if (specialOffers.First(x => x.Id == specialOffer).InShop)
                {
                    allCount++;
                }
            }

            // At zero the badge object is hidden, but its text is still set to 0.
            _notifyGameObject.SetActive(allCount > 0);
            _countOfNotif.text = $"{allCount}";
        }

        private void PlayGUISound()
        {
            MasterAudio.PlaySound("GUI (1)");
        }
    }
}
