/*
 * Builds one shop pack card and keeps its timers current. Init parses the pack's special-offer tag
 * into a ribbon, fills in name, description, image, purchase limit and store price, and wires the
 * buy and watch-ad buttons to open the given buy window. It also lays out the pack's possible
 * drops as icons sorted by rarity. InitAsSpecialOffer, called after Init, turns the card into a
 * timed offer. Update then refreshes the offer countdown and, for ad packs, whether the ad is
 * ready or still cooling down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using Store;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ShopContentObject : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _ribbonText;

    [SerializeField]
    private TextMeshProUGUI _contentObjName;

    [SerializeField]
    private TextMeshProUGUI _contentObjDescription;

    [SerializeField]
    private Text _costText;

    [SerializeField]
    private Image _ribbon;

    [SerializeField]
    private Image _contentObjImage;

    [SerializeField]
    private Button _buyButton;

    [SerializeField]
    private Button _watchAdButton;

    [SerializeField]
    private TextMeshProUGUI _adsTimerText;

    [SerializeField]
    private TextMeshProUGUI _timesToBuyleft;

    [SerializeField]
    private TextMeshProUGUI _timer;

    [SerializeField]
    private Transform _contentTransform;

    [SerializeField]
    private GameObject _contentPrefab;

    [SerializeField]
    private GameObject _andMorePrefab;

    [SerializeField]
    private GameObject _adsTimerObject;

    [SerializeField]
    private GameObject _notifObject;

    /// <summary>
    /// Possible drops from the pack's first drop table, sorted by rarity;
    /// CantShowMoreSmallDropIcons reads its Count.
    /// </summary>
    List<DropModule.DropObject> _allDrop = new List<DropModule.DropObject>();
    private long _timeLeft;
    string _specialOfferId = string.Empty;

    SpecialOfferModule _specialOfferModule;
    ShopModule _shopModule;
    /// <summary>
    /// Seconds since the last refresh in Update. It starts at 100 so the first Update refreshes
    /// immediately.
    /// </summary>
    float _adsTimer = 100f;

    ShopResource _currentResource;
    BuyWindowUIBase _currentBuyWindowUI;
    private int _maximumIconsPerPack = 4;

    public void Init(ShopResource resource, BuyWindowUIBase buyWindowUI, int timeToBuyLeft)
    {
        _shopModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ShopModule>();

        _currentResource = resource;
        _currentBuyWindowUI = buyWindowUI;

        // Enum.Parse throws if SpecialOffer is not one of the enum names, and the switch below
        // throws for any value it does not list.
        SpecialOffer parsedType = (SpecialOffer)Enum.Parse(typeof(SpecialOffer), resource.SpecialOffer);

        // Looks up the store product whose id equals the lowercased InappID. Find yields null when
        // nothing matches, and the product is read only for non-ad packs.
        Product product = StoreManager.Instance.StoreController.products.all.ToList()
            .Find(x => x.definition.id == string.Format("{0}", resource.InappID).ToLower());

        switch (parsedType)
        {
            case SpecialOffer.Profit:
            case SpecialOffer.Limited:
            case SpecialOffer.Hot:
            case SpecialOffer.Sale:
                _ribbon.sprite = GameItem.LoadShopSprite($"{resource.SpecialOffer}_ribbon");
                break;
            case SpecialOffer.None:
                _ribbon.sprite = null;
                _ribbon.gameObject.SetActive(false);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        string ribbonText = GameLocalization.Localize($"{parsedType.ToString()}_key");
        _ribbonText.text = ribbonText;

        _contentObjName.text = GameLocalization.Localize($"{resource.id}_nameKey");
        _contentObjDescription.text = GameLocalization.Localize($"{resource.id}_descriptionKey").Replace("\\n", "\n");
        _contentObjImage.sprite = GameItem.LoadShopSprite($"{resource.ImageName}");
        // A limit of -1 hides the remaining-purchases label.
        _timesToBuyleft.gameObject.SetActive(timeToBuyLeft!=-1);
        _timesToBuyleft.text = $"{GameLocalization.Localize("Left_key")}: {timeToBuyLeft}";

        // Ad packs show the watch-ad button instead of the buy button, and both open the same buy
        // window.
        _watchAdButton.gameObject.SetActive(resource.Ads);
        _buyButton.gameObject.SetActive(!resource.Ads);
        _adsTimerObject.SetActive(false);
        _notifObject.gameObject.SetActive(false);
        _timer.transform.parent.gameObject.SetActive(false);

        _buyButton.onClick.RemoveAllListeners();
        _buyButton.onClick.AddListener(() =>
        {
            _currentBuyWindowUI.Reset();
            _currentBuyWindowUI.Show(resource, _ribbon.sprite, ribbonText);
            PlayGUISound();
        });

        if (!resource.Ads)
        {
            _costText.text = product.metadata.localizedPriceString;
        }

        _watchAdButton.onClick.RemoveAllListeners();
        _watchAdButton.onClick.AddListener(() =>
        {
            _currentBuyWindowUI.Reset();
            _currentBuyWindowUI.Show(resource, _ribbon.sprite, ribbonText);
            PlayGUISound();
        });

        var tempAllDrop = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<DropModule>().GetAllPossibleDrop(resource.DropId[0]);
        _allDrop.Clear();
        _allDrop.AddRange(tempAllDrop);
        _allDrop.Sort((x, y) => GameItem.RarityComparer(Definitions.TryGet<GameItem>(x.Id), Definitions.TryGet<GameItem>(y.Id)));

        for (int i = 0; i < _allDrop.Count; i++)
        {
            GameObject resourceUi = Instantiate(_contentPrefab, _contentTransform, false);
            var item = Definitions.TryGet<GameItem>(_allDrop[i].Id);
            resourceUi.GetComponent<ResourceUIElement>().Init(GameItem.LoadIcon(string.Format("{0}_icon", _allDrop[i].Id)), _allDrop[i].Count.ToString(), item == null ? null : item.LoadRarityIcon());

            // Once the fifth icon (index 4) is placed and more drops remain, a "+N" element for
            // the rest ends the row. With 8 drops, indexes 0 to 4 are shown, followed by +3.
            if (CantShowMoreSmallDropIcons(i))
            {
                GameObject resourceUi2 = Instantiate(_andMorePrefab, _contentTransform, false);
                resourceUi2.GetComponent<ResourceUIElement>().Init(string.Format("+{0}", _allDrop.Count - 1 - i), null);
                break;
            }
        }
    }

    bool CantShowMoreSmallDropIcons(int currentCount)
    {
        // True only at index _maximumIconsPerPack when that index is not the last drop, so with
        // exactly 5 drops all of them are shown and no "+N" element appears.
        return currentCount == _maximumIconsPerPack && currentCount != _allDrop.Count - 1;
    }

    public void InitAsSpecialOffer(string offerId)
    {
        // Init hides this timer panel and clears the buy button's listeners, so this must run
        // after Init.
        _timer.transform.parent.gameObject.SetActive(true);
        _specialOfferModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<SpecialOfferModule>();
        // Added after Init's listener, so on click it runs after the window is shown and registers
        // BuyOffer as that window's end action.
        _buyButton.onClick.AddListener(() =>
        {
            _currentBuyWindowUI.SetEndAction(() =>
            {
                _specialOfferModule.BuyOffer(offerId);
            });
        });
        _specialOfferId = offerId;
    }

    private void Update()
    {
        // _adsTimer is reset only in the two ad branches at the end, so the one-second gate holds
        // back refreshes only for ad packs.
        _adsTimer += Time.deltaTime;
        if (_adsTimer < 1f)
        {
            return;
        }

        if (_currentResource == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(_specialOfferId))
        {
            _timeLeft = _specialOfferModule.GetShowTimeLeft(_specialOfferId);
            // Formats _timeLeft, in seconds, as hh:mm:ss; for example, 3725 shows as 01:02:05.
            _timer.text = string.Format("{0:00}:{1:00}:{2:00}", (int)(_timeLeft / 60 / 60), (int)(_timeLeft / 60) % 60, _timeLeft % 60);
            if (_timeLeft <= 0)
            {
                ShopManagerUI.Instance.UpdateShop();
                _timer.text = "00:00:00";
            }
        }

        if (!_currentResource.Ads)
        {
            return;
        }

        // A time left of zero or less means an ad can be watched now, so the button and
        // notification dot are shown and the countdown is hidden.
        if (_shopModule.GetTimeLeft(_currentResource) <= 0)
        {
            _adsTimerObject.SetActive(false);
            _watchAdButton.gameObject.SetActive(true);
            _notifObject.gameObject.SetActive(true);
            _adsTimer = 0f;
            return;
        }

        _adsTimerObject.SetActive(true);
        _notifObject.gameObject.SetActive(false);

        // Shows hours and minutes only, because the modulo drops whole days. For example, 7500
        // seconds gives 125 minutes, shown as 2 hours 5 minutes.
        long timeLeft = _shopModule.GetTimeLeft(_currentResource) / 60;
        long hours = (timeLeft % 1440) / 60;
        long minutes = timeLeft % 60;
        _adsTimerText.text = string.Format("{0}{1} {2}{3}", hours, GameLocalization.Localize("hour"), minutes, GameLocalization.Localize("minute"));
        _watchAdButton.gameObject.SetActive(false);
        _adsTimer = 0f;
    }

    void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)");
    }

    public enum SpecialOffer
    {
        Profit,
        Limited,
        Hot,
        Sale,
        None
    }
}
