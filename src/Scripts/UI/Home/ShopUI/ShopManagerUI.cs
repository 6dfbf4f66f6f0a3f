/*
 * Builds and refreshes the shop screen and runs its in-app purchases. Each enable fetches the shop
 * and mail modules, rebuilds the mail tab and subscribes once to mail-storage and store purchase
 * events. InitializeShop clears every tab, reads the ShopResource definitions sorted by ShopOrder
 * and keeps only store products marked available to purchase. It then fills the tabs with active
 * special offers, then packs, then single resources paired two per tile, and puts a placeholder
 * into each empty non-mail tab. Purchase stores a completion callback and shows a waiting popup;
 * the store's complete or failed event closes it, and a completed purchase also rebuilds the shop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using Core.Settings;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using Store;
using TMPro;
using Tutorial;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopManagerUI : MonoBehaviour
{
    /// <summary>
    /// Assigned on every OnEnable; ShopResourceItem reaches Purchase and UpdateShop through it.
    /// </summary>
    public static ShopManagerUI Instance;

    [SerializeField] private Image _tutorModalBlocker;
    
    /// <summary>
    /// Both actions default to empty lambdas, so invoking them with no subscriber does not throw.
    /// </summary>
    public Action<ShopResource> onPurchasedSucceed = (ShopResource r) => { };
    public Action<ShopResource> onPurchasedFailed = (ShopResource r) => { };

    /// <summary>
    /// Callback for the one pending purchase. A new Purchase call replaces it, and both store
    /// handlers reset it to a no-op so a later store event cannot run it again.
    /// </summary>
    private Action _onComplete = () => { };

    /// <summary>
    /// Tab names are matched with Enum.Parse against the ShopResource.ShopType strings, so a
    /// definition string that matches no name throws. SetShopContents and CheckContentFill walk the
    /// tabs in this declaration order.
    /// </summary>
    public enum ShopType
    {
        Best,
        Resource,
        Equipment,
        Experience,
        Gold,
        Mail,
        BlackMark
    }

    public void EnableTutorModalBlocker(bool enable)
    {
        _tutorModalBlocker.enabled = enable;
    }

    private List<ShopResource> _allShopResources;
    
    [SerializeField] private ShopContents _shopContents;
    [SerializeField] private GameObject _resourcePackObject;
    [SerializeField] private GameObject _resourceObject;
    [SerializeField] private GameObject _coinsObject;
    [SerializeField] private GameObject _blackMarksObject;
    [SerializeField] private GameObject _expObject;
    [SerializeField] private GameObject _mailObject;
    [SerializeField] private GameObject _mailNotificationObject;
    [SerializeField] private GameObject _noOfferObject;

    [SerializeField] private TextMeshProUGUI _mailNotificationCounter;

    [SerializeField] private BuyWindowUI _buyWindowUI;
    [SerializeField] private LootboxBuyWindowUI _lootboxBuyWindowUI;

    [SerializeField] private Button _btnClose;

    public Button BtnClose => _btnClose;
    public LootboxBuyWindowUI LootboxBuyWindowUI => _lootboxBuyWindowUI;

    /// <summary>
    /// Set from outside; the next OnEnable rebuilds through UpdateShop and skips the language
    /// check.
    /// </summary>
    public bool NeedUpdate;
    
    private WaitingPopUp _waitingPopUp;

    private ShopModule _shopModule;
    private MailStorageModule _mailModule;

    /// <summary>
    /// Language setting captured at the last InitializeShop; OnEnable compares against it to decide
    /// whether the tiles need rebuilding.
    /// </summary>
    private int _lastLanguage;

    private void Awake()
    {
        _tutorModalBlocker.enabled = false;
        // Closing only deactivates the object, so the subscriptions made in OnEnable stay in place
        // and are reused on the next show.
        _btnClose.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            PlayGUISound();
        });
    }

    /// <summary>
    /// OnEnable runs on every show, so this flag attaches the handlers only once per instance;
    /// OnDestroy is the only place that removes them.
    /// </summary>
    private bool _eventsSubscribed;

    private void OnEnable()
    {
        _mailModule = UnitySharedLogic.Instance.SharedLogic.Get<MailStorageModule>();
        _shopModule = UnitySharedLogic.Instance.SharedLogic.Get<ShopModule>();
        Instance = this;
        // The mail tab is rebuilt first so that CheckContentToShow sees the current mail count.
        MailItemsUpdate();
        CheckContentToShow();
        _shopContents.UpdateNotifiers();
        if (!_eventsSubscribed)
        {
            UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<MailStorageUpdatedEvent>(MailStorageUpdatedHandler);
            StoreManager.Instance.OnPurchaseComplete += PurchaseComplete;
            StoreManager.Instance.onPurchaseFailed += PurchaseFailed;
            _eventsSubscribed = true;
        }
        // A requested update takes priority and returns before the language check, so the shop is
        // not built twice.
        if (NeedUpdate)
        {
            UpdateShop();
            NeedUpdate = false;
            return;
        }
        // If the language is unchanged since the last build, the existing tiles are kept.
        if(_lastLanguage == (int)SettingsController.GetSettingsByType(SettingsController.SettingsType.LanguageNumber))
            return;
        // A rebuild reads the store controller's product list, so it is skipped until the store is
        // initialized.
        if(StoreManager.Instance == null || StoreManager.Instance.StoreController == null)
            return;
        InitializeShop();
    }

    private void OnDestroy()
    {
        UnitySharedLogic.Instance.SharedLogic.EventManager.UnSubscribeTo<MailStorageUpdatedEvent>(MailStorageUpdatedHandler);
        StoreManager.Instance.OnPurchaseComplete -= PurchaseComplete;
        StoreManager.Instance.onPurchaseFailed -= PurchaseFailed;
    }

    private ShopResource _shopRes1;
    private ShopResource _shopRes2;

    /// <summary>
    /// Builds the shop after the first OnEnable, whatever NeedUpdate or the language check decided.
    /// </summary>
    private void Start()
    {
        InitializeShop();
    }

    /// <summary>
    /// Public rebuild. PurchaseComplete calls it, and ShopResourceItem calls it when an item's buy
    /// counter runs out.
    /// </summary>
    public void UpdateShop()
    {
        InitializeShop();
        _shopContents.UpdateNotifiers();
    }

    private List<Product> _allProducts;

    /// <summary>
    /// SetShopContents clears the tabs before any Init step adds tiles. ShopModule.UpdateItems runs
    /// before InitResourcePack reads the buy counters, and CheckContentFill runs last so it sees
    /// the final tile counts.
    /// </summary>
    private void InitializeShop()
    {
        var definitions = Definitions.GetAll<ShopResource>();
        definitions = definitions.OrderBy(x => x.ShopOrder).ToList();
        _lastLanguage = (int)SettingsController.GetSettingsByType(SettingsController.SettingsType.LanguageNumber);
        // Store ids are compared in lower case throughout. An item with no available product is
        // shown only if it is ad-rewarded.
        _allProducts = StoreManager.Instance.StoreController.products.all.Where(c => c.availableToPurchase).ToList();
        SetShopContents();
        UnitySharedLogic.Instance.SharedLogic.Get<ShopModule>().UpdateItems();
        InitSpecialOffersInShop(definitions);
        InitResourcePack(definitions);
        InitSingleResourceInShop(definitions);
        MailItemsUpdate();
        CheckContentFill();
    }

    /// <summary>
    /// Goes through each active offer id, finds its SpecialOfferConfig, and finds the pack with the
    /// same InappID. An offer is skipped unless it has an available store product and InShop is
    /// set, and unless the module reports that it can be bought and is active. The Mail type adds
    /// nothing, and an unlisted enum value throws.
    /// </summary>
    private void InitSpecialOffersInShop(List<ShopResource> definitions)
    {
        var specialOfferModule = UnitySharedLogic.Instance.SharedLogic.Get<SpecialOfferModule>();
        var activeClientOffers = specialOfferModule.GetActveOffersIds();
        var allSpecialOffers = Definitions.GetAll<SpecialOfferConfig>();
        var availableShopPacks = definitions.Where(x => x.IsPack).ToList();
        foreach (var offer in activeClientOffers)
        {
            var specialOffer = allSpecialOffers.FirstOrDefault(x => x.Id == offer);
            var currentPack = availableShopPacks.FirstOrDefault(x => x.InappID == specialOffer.InappID);
            // Throws if the pack's ShopType string matches no enum name.
            ShopType shopType = (ShopType)Enum.Parse(typeof(ShopType), currentPack.ShopType);
            Transform contentTransform = _shopContents.GetShopContent(shopType);
            if (!_allProducts.Exists(x => x.definition.id == $"{currentPack.InappID}".ToLower()) || !specialOffer.InShop)
                continue;
            if (!specialOfferModule.CanBuyOffer(specialOffer.Id) || !specialOfferModule.IsOfferActive(specialOffer.Id))
                continue;
            switch (shopType)
            {
                case ShopType.Best:
                case ShopType.Resource:
                case ShopType.Equipment:
                    GameObject currentObject = Instantiate(_resourcePackObject, contentTransform, false);
                    // The remaining count comes from the special-offer module, not ShopModule; the
                    // tile is then marked with the offer id.
                    currentObject.GetComponent<ShopContentObject>().Init(currentPack, _buyWindowUI, specialOfferModule.BuyCountLeft(offer));
                    currentObject.GetComponent<ShopContentObject>().InitAsSpecialOffer(specialOffer.Id);
                    break;
                case ShopType.Experience:
                    GameObject expResObject = Instantiate(_expObject, contentTransform, false);
                    expResObject.GetComponent<ExpContentObject>().InitExpResource(currentPack);
                    break;
                case ShopType.Gold:
                    GameObject goldObject = Instantiate(_coinsObject, contentTransform, false);
                    goldObject.GetComponent<GoldContentObject>().InitGoldResource(currentPack);
                    break;
                case ShopType.BlackMark:
                    GameObject bmObject = Instantiate(_blackMarksObject, contentTransform, false);
                    bmObject.GetComponent<BlackMarkContentObject>().InitGoldResource(currentPack);
                    break;
                case ShopType.Mail:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
    
    /// <summary>
    /// Puts non-pack items into shared tiles, two at a time. Example: sorted items A(Resource),
    /// B(Gold), C(Resource), D(Resource), all enabled and available. At i=0, A pairs with C, giving
    /// a tile (A,C), and both are marked. At i=1, B is Gold, so no tile is made. At i=2, C is
    /// skipped. At i=3, D has no later partner, giving a tile (D,null).
    /// </summary>
    private void InitSingleResourceInShop(List<ShopResource> definitions)
    {
        var notPackShopItems = definitions.Where(x => x.IsPack == false).ToList();
        var alreadyAdded = new List<ShopResource>();
        for (int i = 0; i < notPackShopItems.Count; i++)
        {
            if (alreadyAdded.Contains(notPackShopItems[i]))
                continue;
            // An item qualifies if it has a store product or is ad-rewarded.
            if (!_allProducts.Exists(x => x.definition.id == $"{notPackShopItems[i].InappID}".ToLower()) && !notPackShopItems[i].Ads)
                continue;
            if (!notPackShopItems[i].Enabled)
                continue;
            ShopType shopType = (ShopType)Enum.Parse(typeof(ShopType), notPackShopItems[i].ShopType);
            Transform contentTransform = _shopContents.GetShopContent(shopType);
            // The fields act as scratch for each pass. _shopRes2 is cleared so a partner from an
            // earlier pass is not carried into this tile.
            _shopRes1 = notPackShopItems[i];
            _shopRes2 = null;
            for (int j = i + 1; j < notPackShopItems.Count; j++)
            {
                // The partner is the first later item with the same ShopType that is enabled and
                // either sold in the store or ad-rewarded.
                if (notPackShopItems[j].ShopType == _shopRes1.ShopType && notPackShopItems[j].Enabled
                    && (_allProducts.Exists(x => x.definition.id == $"{notPackShopItems[j].InappID}".ToLower()) || notPackShopItems[j].Ads))
                {
                    _shopRes2 = notPackShopItems[j];
                    break;
                }
            }

            switch (shopType)
            {
                case ShopType.Best:
                case ShopType.Resource:
                case ShopType.Equipment:
                case ShopType.Experience:
                    // Only these four tabs get single-item tiles. Gold, Mail and BlackMark singles
                    // produce nothing and are not marked as added.
                    GameObject currentObject = Instantiate(_resourceObject, contentTransform, false);
                    currentObject.GetComponent<ResourceContentObject>().InitShopResources(_shopRes1, _shopRes2);
                    alreadyAdded.Add(_shopRes1);
                    if(_shopRes2 != null)
                        alreadyAdded.Add(_shopRes2);
                    break;
                case ShopType.Gold:
                    break;
                case ShopType.Mail:
                    break;
                case ShopType.BlackMark:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// A pack is shown only if it has a product or is ad-rewarded, is enabled, and still passes
    /// ShopModule.CanBuyCounter. Lootbox packs open the lootbox buy window instead of the regular
    /// one.
    /// </summary>
    private void InitResourcePack(List<ShopResource> definitions)
    {
        var shopPacks = definitions.Where(x => x.IsPack).ToList();
        foreach (var shopItem in shopPacks)
        {
            ShopType shopType = (ShopType)Enum.Parse(typeof(ShopType), shopItem.ShopType);
            Transform contentTransform = _shopContents.GetShopContent(shopType);
            if (!_allProducts.Exists(x => x.definition.id == $"{shopItem.InappID}".ToLower()) && !shopItem.Ads)
                continue;
            if (!shopItem.Enabled)
                continue;
            if (!_shopModule.CanBuyCounter(shopItem))
                continue;
            switch (shopType)
            {
                case ShopType.Best:
                case ShopType.Resource:
                case ShopType.Equipment:
                    if (!shopItem.IsLootbox)
                    {
                        GameObject packObject = Instantiate(_resourcePackObject, contentTransform, false);
                        packObject.GetComponent<ShopContentObject>().Init(shopItem, _buyWindowUI, _shopModule.BuyCounterLeft(shopItem));    
                    }
                    else
                    {
                        GameObject packObject = Instantiate(_resourcePackObject, contentTransform, false);
                        packObject.GetComponent<ShopContentObject>().Init(shopItem, _lootboxBuyWindowUI, _shopModule.BuyCounterLeft(shopItem));
                    }
                    break;
                case ShopType.Experience:
                    GameObject expResObject = Instantiate(_expObject, contentTransform, false);
                    expResObject.GetComponent<ExpContentObject>().InitExpResource(shopItem);
                    break;
                case ShopType.Gold:
                    GameObject goldObject = Instantiate(_coinsObject, contentTransform, false);
                    goldObject.GetComponent<GoldContentObject>().InitGoldResource(shopItem);
                    break;
                case ShopType.BlackMark:
                    GameObject bmObject = Instantiate(_blackMarksObject, contentTransform, false);
                    bmObject.GetComponent<BlackMarkContentObject>().InitGoldResource(shopItem);
                    break;
                case ShopType.Mail:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Clears every tab, Mail included; MailItemsUpdate refills Mail at the end of InitializeShop.
    /// It also re-enables the grid layout that CheckContentFill may have turned off for a
    /// placeholder.
    /// </summary>
    private void SetShopContents()
    {
        var enum_names = Enum.GetNames(typeof(ShopType));
        for (int i = 0; i < enum_names.Length; i++)
        {
            ShopType shopType = (ShopType)Enum.Parse(typeof(ShopType), enum_names[i]);
            Transform contentTransform = _shopContents.GetShopContent(shopType);
            contentTransform.GetComponent<GridLayoutGroup>().enabled = true;
            for (int j = 0; j < contentTransform.childCount; j++)
            {
                // Unity's Destroy takes effect at the end of the frame, so childCount does not
                // shrink during the loop and j still reaches each child.
                Destroy(contentTransform.GetChild(j).gameObject);
            }
        }
    }

    private void CheckContentFill()
    {
        var enum_names = Enum.GetNames(typeof(ShopType));
        for (int i = 0; i < enum_names.Length; i++)
        {
            ShopType shopType = (ShopType)Enum.Parse(typeof(ShopType), enum_names[i]);
            Transform contentTransform = _shopContents.GetShopContent(shopType);
            // An empty non-mail tab gets the "no offer" placeholder with its grid layout disabled;
            // an empty Mail tab is left blank.
            if (contentTransform.childCount == 0 && shopType != ShopType.Mail)
            {
                contentTransform.GetComponent<GridLayoutGroup>().enabled = false;
                GameObject noOfferObject = Instantiate(_noOfferObject, contentTransform, false);
            }
        }
    }

    private void CheckContentToShow()
    {
        ShopType type = _shopContents.GetActiveShop();
        // Leaves an empty Mail tab by switching to Best.
        if (type == ShopType.Mail && _mailModule.GetAllItems().Count == 0)
            ShowContent(ShopType.Best);
    }
    
    public void ShowContent(ShopType type)
    {
        _shopContents.ShowContent(type);
    }

    private void MailStorageUpdatedHandler(MailStorageUpdatedEvent eventData)
    {
        MailItemsUpdate();
    }

    /// <summary>
    /// Asks the mail module to check all its items, then rebuilds the Mail tab. Lootbox mail is
    /// moved to the top and other mail to the bottom, in storage order. The badge is shown, with
    /// the mail count, only when mail exists.
    /// </summary>
    private void MailItemsUpdate()
    {
        MailStorageModule mailModule = UnitySharedLogic.Instance.SharedLogic.Get<MailStorageModule>();
        mailModule.CheckAllItems();

        ShopType mailType = ShopType.Mail;
        Transform contentTransform = _shopContents.GetShopContent(mailType);
        for (int j = 0; j < contentTransform.childCount; j++)
        {
            Destroy(contentTransform.GetChild(j).gameObject);
        }
        foreach (MailObject mail in mailModule.GetAllItems())
        {
            GameObject mailObject = Instantiate(_mailObject, contentTransform, false);
            // Passes this method as the tile's callback, so a tile can trigger a mail tab rebuild.
            mailObject.GetComponent<MailShopObject>().InitItem(mail, MailItemsUpdate);
            if (mail.IsLootBox)
                mailObject.transform.SetAsFirstSibling();
            else
                mailObject.transform.SetAsLastSibling();
        }
        _mailNotificationObject.SetActive(mailModule.GetAllItems().Count > 0);
        _mailNotificationCounter.text = $"{mailModule.GetAllItems().Count}";
    }
    
    private void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)");
    }

    /// <summary>
    /// The InappID is lowered to match the lowercase store ids. Starting a second purchase before
    /// the first resolves overwrites the pending callback.
    /// </summary>
    public void Purchase(ShopResource resource, Action onComplete)
    {
        _onComplete = onComplete;
        ShowWaitWindow();
        StoreManager.Instance.Purchase($"{resource.InappID}".ToLower());
    }
    
    public void Purchase(string inappID, Action onComplete)
    {
        _onComplete = onComplete;
        ShowWaitWindow();
        StoreManager.Instance.Purchase($"{inappID}".ToLower());
    }

    private void ShowWaitWindow()
    {
        _waitingPopUp = SimpleUI.SimpleUI.Instance.GetOrCreate<WaitingPopUp>();
        _waitingPopUp.ShowAndWait();
    }
    
    private void PurchaseFailed(string obj)
    {
        // Shows the store's failure message and drops the callback without running it.
        _waitingPopUp.NegativeResult(obj, null);
        _onComplete = () => { };
    }

    /// <summary>
    /// The callback runs first, so grants and counter changes such as ShopModule.PurchaseElement
    /// are in place before UpdateShop rebuilds the tiles.
    /// </summary>
    private void PurchaseComplete(PurchaseEventArgs obj)
    {
        _waitingPopUp.PositiveReslut(GameLocalization.Localize("purchase_complete"), null);
        _waitingPopUp.DisableWindow();
        _onComplete.Invoke();
        _onComplete = () => { };
        UpdateShop();
    }

    public ShopContents GetShopContents()
    {
        return _shopContents;
    }
}
