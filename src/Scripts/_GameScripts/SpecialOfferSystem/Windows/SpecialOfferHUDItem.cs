/*
 * Drives a HUD badge for one special offer. StartOnHUDOffer must run first: it looks up the offer
 * config, fills the icon, discount and countdown, and wires the button to open SpecialOfferUI for
 * that offer. Until then Update does nothing. Afterwards it asks the offer module each frame for
 * the remaining seconds and redraws the timer. When time runs out, or the module reports the offer
 * inactive, it calls the end callback and destroys the badge.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using Core.Commands;
using DarkTonic.MasterAudio;
using DG.Tweening;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using SimpleUI.HintShower;
using SimpleUI.Reward;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Special offer hud item script
/// </summary>
public class SpecialOfferItemHUD : MonoBehaviour
{
    [SerializeField] private Image _specialOfferImage;
    [SerializeField] private TextMeshProUGUI _specialOfferTimerText;
    [SerializeField] private Button _specialOfferButton;
    [SerializeField] private TextMeshProUGUI _discountAmount;

    //Cached links
    private SpecialOfferModule _specialOfferModule;

    //Time
    private long _timeLeft;

    //Offer id
    private string _offerId;

    //Bool
    private bool _hudOfferInitied = false;
    private Action _endAction;

    private ShopModule _shopModule;
    private ShopResource _currentShopPack;

    /// <summary>
    /// Start hud item
    /// </summary>
    public void StartOnHUDOffer(string offerId, Action endAction)
    {
        _offerId = offerId;
        _endAction = endAction;
        SpecialOfferConfig specialOffer = Definitions.GetAll<SpecialOfferConfig>().FirstOrDefault(x => x.Id == offerId);
        if (specialOffer == null)
        {
            // The init flag is never set on this path, so Update stays idle for this badge.
            throw new Exception("Special offer from config is null ! BAD CONFIG !");
        }

        _specialOfferModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<SpecialOfferModule>();
        _specialOfferImage.sprite = GameItem.LoadShopSprite(specialOffer.IconName);
        _timeLeft = _specialOfferModule.GetShowTimeLeft(offerId);
        // Worked example: 3725 seconds gives hours 1, minutes 2 and seconds 5, shown as
        // "01:02:05".
        _specialOfferTimerText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)(_timeLeft / 60 / 60) % 60, ((int)(_timeLeft / 60) % 60), (_timeLeft % 60));

        _discountAmount.text = string.Format("-{0}%", specialOffer.Discount);

        // Clearing listeners first keeps repeated StartOnHUDOffer calls from stacking several
        // open-window handlers.
        _specialOfferButton.onClick.RemoveAllListeners();
        _specialOfferButton.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.GetOrCreate<SpecialOfferUI>().Show(offerId);
        });

        // Set last, so Update starts polling only once the module and offer id are assigned.
        _hudOfferInitied = true;
    }

    private void Update()
    {
        if (!_hudOfferInitied)
        {
            return;
        }
        _timeLeft = _specialOfferModule.GetShowTimeLeft(_offerId);
        _specialOfferTimerText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)(_timeLeft / 60 / 60), ((int)(_timeLeft / 60) % 60), (_timeLeft % 60));

        // On expiry, the badge notifies its owner, stops the offer in the module and removes
        // itself.
        if (_timeLeft <= 0)
        {
            _endAction();
            _specialOfferModule.StopOffer(_offerId);
            Destroy(gameObject);
        }

        // Covers offers ended elsewhere, such as SpecialOfferUI calling StopOffer after a
        // purchase.
        if (!_specialOfferModule.IsOfferActive(_offerId))
        {
            _endAction();
            Destroy(gameObject);
        }
    }
}
