/*
 * Popup for one special offer. Show builds the names and description from localization keys formed
 * from the offer id, takes the prices from the store's product metadata, and sets the images. When
 * the config asks for it, Show also lists every possible drop, and it wires the close and buy
 * buttons. Buying goes through the shop manager. The purchase callback grants the loot through the
 * mail module, marks the offer bought and then stopped, records a statistic and opens the reward
 * window. Update keeps the countdown text current once an offer id is set.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Items;
using static SharedLogic.ConcreteSharedLogic.src.Modules.DropModule;
using SimpleUI;
using SimpleUI.Reward;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Special offer window handling
/// </summary>
public class SpecialOfferUI : PopUp
{
    [SerializeField] private TextMeshProUGUI _offerName;
    [SerializeField] private TextMeshProUGUI _offerDescription;
    [SerializeField] private TextMeshProUGUI _offerNewCost;
    [SerializeField] private TextMeshProUGUI _offerOldCost;
    [SerializeField] private TextMeshProUGUI _discountAmount;
    [SerializeField] private Image _offerImage;
    [SerializeField] private Image _backgroundImage;

    [SerializeField] private Button _buyButton;
    [SerializeField] private Button _okButton;
    [SerializeField] private Button _closeButton;
    [SerializeField] private TextMeshProUGUI _timer;

    [SerializeField] private GameObject _scrollView;
    [SerializeField] private GameObject _gameItemGO;

    private string _specialOfferId;
    private float _timeLeft;
    private SpecialOfferModule _specialOfferModule;

    /// <summary>
    /// Tile clones made by Show; each new Show destroys them before building fresh ones.
    /// </summary>
    private List<GameObject> _gameItems = new List<GameObject>();

    /// <summary>
    /// Show the offer
    /// </summary>
    /// <param name="offerId">Offer to show</param>
    public void Show(string offerId)
    {
        ShowWindow();
        _specialOfferId = offerId;
        _specialOfferModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<SpecialOfferModule>();
        // First throws if no config has this id, so an unknown id fails here before any UI is
        // filled.
        SpecialOfferConfig specialOffer = Definitions.GetAll<SpecialOfferConfig>().First(x => x.Id == offerId);

        //Set info
        _offerName.text = GameLocalization.Localize(string.Format("{0}_nameKey", specialOffer.Id));
        // For offer id "x" the key is "x_masterpackDescriptionKey".
        _offerDescription.text = GameLocalization.Localize(string.Format("{0}_masterpackDescriptionKey", specialOffer.Id));
        _discountAmount.text = string.Format("-{0}%", specialOffer.Discount);

        //Set button functionality
        ShopManagerUI _shopManager = SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.GetOrCreate<ShopManagerUI>();
        _buyButton.onClick.RemoveAllListeners();
        // The handler captures this call's specialOffer and offerId. Removing old listeners first
        // ensures only the latest offer shown can be bought.
        _buyButton.onClick.AddListener(() =>
        {
            // Only InappID is set on the ShopResource passed to Purchase; all granting happens
            // inside the callback given with it.
            _shopManager.Purchase(new ShopResource() { InappID = specialOffer.InappID }, () =>
            {
                // Loot is granted before the module marks the offer bought and stopped. BuyProcess
                // also swaps the close button for the ok button.
                Dictionary<string, int> loot = BuyProcess(specialOffer.Id, specialOffer.DropId);

                SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<SpecialOfferModule>().BuyOffer(offerId);
                SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<SpecialOfferModule>().StopOffer(offerId);
                SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.StatisticModule>().StoreStatitic(SharedLogic.ConcreteSharedLogic.src.Modules.ActionType.ItemBought, specialOffer.Id, 1);
                _shopManager.UpdateShop();
                _buyButton.gameObject.SetActive(false);
                _okButton.gameObject.SetActive(true);
                PlayGUISound();

                // The popup closes before the reward window opens. The reward window gets the
                // summed loot and an empty completion callback.
                DisableWindow();
                SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.GetOrCreate<RewardWindow>().ShowReward(GameLocalization.Localize("reward_specialoffer_title"),
                                                                                                  GameLocalization.Localize("reward_specialoffer_description"),
                                                                                                  GameItem.LoadShopSprite(specialOffer.IconName),
                                                                                                  loot,
                                                                                                  () => {});
            });
        });

        // Resets button state that a previous purchase changed: close and buy are visible again
        // and ok is hidden.
        _closeButton.gameObject.SetActive(true);
        _closeButton.onClick.RemoveAllListeners();
        // Close both hides the window and plays the GUI click sound.
        _closeButton.onClick.AddListener(DisableWindow);
        _closeButton.onClick.AddListener(PlayGUISound);
        _buyButton.gameObject.SetActive(true);
        _okButton.gameObject.SetActive(false);

        //Analtyics
        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.StatisticModule>().StoreStatitic(SharedLogic.ConcreteSharedLogic.src.Modules.ActionType.OfferShow, offerId, 1);

        //Setup cost metrics
        UnityEngine.Purchasing.Product product = SingletonMonoBehaviour<Store.StoreManager>.Instance.StoreController.products.all.ToList().Find(x => x.definition.id == string.Format("{0}", specialOffer.InappID).ToLower());
        // The new price is the store's localized price and ISO currency code as reported.
        _offerNewCost.text = string.Format("{0} {1}", product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
        // The old price is the store price scaled up by the discount, so a price of 4 with
        // Discount 50 shows as 6 inside strikethrough tags.
        _offerOldCost.text = string.Format("<s>{0} {1} </s>", (float)product.metadata.localizedPrice * (1f + specialOffer.Discount / 100f), product.metadata.isoCurrencyCode);

        //Set images
        _offerImage.sprite = GameItem.LoadShopSprite(specialOffer.IconName);
        // The background is loaded from Resources under the ILLUSTRATIONS folder by the config's
        // illustration name.
        _backgroundImage.sprite = Resources.Load<Sprite>(string.Format("ILLUSTRATIONS/{0}", specialOffer.IllustrationName));

        //Analytics
        Anal.AnalManager.OnOfferShow(offerId, SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>().GetLvl());

        //Clear current special offer UI
        for (int i = 0; i < _gameItems.Count; i++)
        {
            // Removes the tiles from an earlier Show so reopening the popup does not duplicate
            // them.
            Destroy(_gameItems[i]);
        }
        _gameItems.Clear();

        //Special offer ui rework
        if (specialOffer.ShowItems == 1)
        {
            // ShowItems equal to 1 shows the item list and moves the buy button down to make room;
            // any other value hides the list and uses the higher position.
            _scrollView.SetActive(true);
            var newPos = _buyButton.GetComponent<RectTransform>().anchoredPosition;
            newPos.y = -590f;
            _buyButton.GetComponent<RectTransform>().anchoredPosition = newPos;

            //Get all possible drop
            List<DropObject> allPossibleDrop = new List<DropObject>();
            // Drops are gathered from every drop id. The same item id can appear more than once,
            // and each occurrence gets its own tile.
            foreach (string dropId in specialOffer.DropId)
            {
                allPossibleDrop.AddRange(SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.DropModule>().GetAllPossibleDrop(dropId));
            }

            //Create item templates
            foreach (DropObject item in allPossibleDrop)
            {
                // The template is activated only while it is cloned, so each clone starts active
                // while the template itself stays hidden.
                _gameItemGO.SetActive(true);
                GameObject instance = Instantiate(_gameItemGO, _gameItemGO.transform.parent);
                _gameItemGO.SetActive(false);
                GameItem gameItem = Definitions.Get<GameItem>(item.Id);
                // Index 1 takes the second Image found in the clone's hierarchy, so the tile must
                // contain at least two Images.
                instance.GetComponentsInChildren<Image>()[1].sprite = gameItem.LoadIcon();
                instance.GetComponent<SimpleUI.HintShower.ImmediateHintTouch>().Setup(gameItem, 1.0f);
                instance.GetComponentInChildren<TextMeshProUGUI>().text = item.Count.ToString();
                _gameItems.Add(instance);
            }
        }
        else
        {
            _scrollView.SetActive(false);
            var newPos = _buyButton.GetComponent<RectTransform>().anchoredPosition;
            newPos.y = -446.95f;
            _buyButton.GetComponent<RectTransform>().anchoredPosition = newPos;
        }
    }

    /// <summary>
    /// Process all after purcahsing
    /// </summary>
    /// <param name="offerId">Offer which was purchased</param>
    /// <param name="dropId">Drop list</param>
    private Dictionary<string, int> BuyProcess(string offerId, string[] dropId)
    {
        // After purchase, the close button is hidden and the ok button becomes the way to dismiss
        // the popup.
        _closeButton.gameObject.SetActive(false);
        _okButton.gameObject.SetActive(true);
        _okButton.onClick.RemoveAllListeners();
        _okButton.onClick.AddListener(DisableWindow);
        return GetLoot(offerId, dropId);
    }

    /// <summary>
    /// Get loot
    /// </summary>
    /// <param name="offerId">Offer</param>
    /// <param name="dropId">Drop list</param>
    private Dictionary<string, int> GetLoot(string offerId, string[] dropId)
    {
        var mailModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<MailStorageModule>();

        //Get drop object
        List<DropObject> dropList = new List<DropObject>();
        // The shop resource must share the offer's id; First throws if none does.
        ShopResource shopResource = Definitions.GetAll<ShopResource>().First(x => x.id == offerId);

        Dictionary<string, int> lootDictionary = new Dictionary<string, int>();
        // For a non-lootbox offer, every possible drop of every drop id is granted. Counts are
        // summed per item id, so drops (gold, 100) and (gold, 50) give gold 150.
        if (!shopResource.IsLootbox)
        {
            foreach (var item in dropId)
                dropList.AddRange(SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.DropModule>().GetAllPossibleDrop(item));

            foreach (var item in dropList)
            {
                var itemInfo = item;
                lootDictionary[itemInfo.Id] = lootDictionary.ContainsKey(itemInfo.Id) ? lootDictionary[itemInfo.Id] + itemInfo.Count : itemInfo.Count;
                // Each drop entry is added to the mail module separately, with processRewards
                // false.
                mailModule.AddItem(itemInfo.Id, itemInfo.Count, offerId, processRewards: false);
            }
        }
        else
        {
            // For a lootbox offer, the lootbox config with the same id yields a single loot entry:
            // its ResID with Counter copies.
            LootboxConfig lootbox = Definitions.GetAll<LootboxConfig>().First(x => x.Id == offerId);
            lootDictionary.Add(lootbox.ResID, lootbox.Counter);
            mailModule.AddLootbox(lootbox.ResID, lootbox.Counter, "LootboxFromShop", true);
            // Analytics runs after the add, so the reported count already includes the new
            // lootboxes.
            Anal.AnalManager.LootboxGet("SpecialOffer", lootbox.Id, lootbox.Counter, mailModule.GetItemCountByID(lootbox.ResID));
        }

        return lootDictionary;
    }

    /// <summary>
    /// Update of the offer timer
    /// </summary>
    private void Update()
    {
        // Keeps PopUp's own per-frame logic running alongside the timer.
        base.Update();
        // Nothing to show until Show has set an offer id.
        if (string.IsNullOrEmpty(_specialOfferId))
            return;

        //Set time
        _timeLeft = _specialOfferModule.GetShowTimeLeft(_specialOfferId);
        // Worked example: 3725.4 seconds gives hours 1, minutes 2 and seconds 5.4, which the 00
        // format prints as "01:02:05".
        _timer.text = string.Format("{0:00}:{1:00}:{2:00}", (int)(_timeLeft / 60 / 60), (int)((_timeLeft / 60) % 60), (_timeLeft % 60));

        // Once time is up, the text is pinned to zeros instead of formatting a zero or negative
        // count.
        if (_timeLeft <= 0)
        {
            _timer.text = "00:00:00";
        }
    }

    private void PlayGUISound()
    {
        // Plays the MasterAudio sound with this name for button clicks.
        MasterAudio.PlaySound("GUI (1)");
    }
}
