/*
 * Shows a lootbox's possible contents as a popup and takes the player through buying, opening and
 * rerolling it. Show or OpenFromMail fills in the texts, lays out every possible drop over fixed
 * slots, wires up the buttons and sets a state, and ChangeLootboxState turns that state into the
 * set of visible buttons. Opening or rerolling calls RollLoot. RollLoot gets a drop, fades out the
 * objects that are not in it, flies the rest into slots and grants them to mail storage at once.
 * It then starts ShowFinalUI, which picks the next state when the animation ends. The state, the
 * current drop and the reroll count are fields shared by all these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Anal;
using ConcreteSharedLogic;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using DG.Tweening;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using Store;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LootboxBuyWindowUI : PopUp, BuyWindowUIBase
{
    /// <summary>
    /// Display objects still shown for the current roll; after RollLoot only the ones in the drop
    /// remain, in slot order.
    /// </summary>
    private List<ShopDropObject> _allObjects = new List<ShopDropObject>();
    /// <summary>
    /// Objects faded out by the latest roll, kept so that SkipRoll can finish their fades at once.
    /// </summary>
    private List<ShopDropObject> _fadeObjects = new List<ShopDropObject>();
    [SerializeField] private Image _ribbon;
    [SerializeField] private TextMeshProUGUI _ribbonText;

    [SerializeField] private TextMeshProUGUI _chestName;
    [SerializeField] private TextMeshProUGUI _chestDescription;

    [SerializeField] private Image _chestImage;

    [SerializeField] private Transform _fakeContentTransform;
    [SerializeField] private Transform _chestContentTransform;
    [SerializeField] private GameObject _chestContentObj;

    [SerializeField] private LootboxShopUI _lootboxShopUI;

    [SerializeField] private Button _buttonClose;
    [SerializeField] private Button _buyButton;
    [SerializeField] private Button _openButoon;
    [SerializeField] private Button _rerollButton;
    [SerializeField] private Button _okButton;
    [SerializeField] private Button _skipButton;

    [SerializeField] private Text _costText;

    [SerializeField] private TextMeshProUGUI _counterOfChests;
    [SerializeField] private TextMeshProUGUI _rerollCostText;
    [SerializeField] private TextMeshProUGUI _rerollTimes;

    private MailStorageModule _mailStorageModule;
    /// <summary>
    /// Every possible drop of the resource, sorted by rarity; entry i is drawn over child i of
    /// _chestContentTransform.
    /// </summary>
    private List<DropModule.DropObject> _allDrop = new List<DropModule.DropObject>();
    private Action _endAction;
    private WaitingPopUp _waitingPopUp;
    /// <summary>
    /// Paid rerolls since the last first open; it indexes RerollCosts and is compared with
    /// RerollCount to show or hide the reroll button.
    /// </summary>
    private int _rerollCounter;
    private int[] _rerollCosts;
    private LootboxConfig _currentLootboxConfig;
    private LootboxStates _currentLootboxState;
    /// <summary>
    /// Items granted by the latest roll; a reroll takes them back, while OK or the next first open
    /// only reports them to analytics.
    /// </summary>
    private List<MailObject> _lootboxDrop = new List<MailObject>();

    public void Reset()
    {
        // Unity's Destroy takes effect at the end of the frame, so childCount and the child
        // indices stay stable while this loop runs.
        for (var i = 0; i < _fakeContentTransform.childCount; i++)
        {
            Destroy(_fakeContentTransform.GetChild(i).gameObject);
        }

        _allObjects = new List<ShopDropObject>();
        _allDrop = new List<DropModule.DropObject>();
    }

    public void Show(ShopResource resource, Sprite ribbon, string ribbonText)
    {
        Reset();
        _mailStorageModule = UnitySharedLogic.Instance.SharedLogic.Get<MailStorageModule>();
        _currentLootboxConfig = Definitions.GetAll<LootboxConfig>().First(x => x.Id == resource.id);
        // Show does not reset _rerollCounter; the count left over from an earlier roll holds until
        // a first open sets it back to zero.
        _rerollTimes.text = $"{GameLocalization.Localize("left_key")} : {_currentLootboxConfig.RerollCount - _rerollCounter}";
        var chestCounter = _mailStorageModule.GetItemCountByID(_currentLootboxConfig.ResID);
        _counterOfChests.text = $"{GameLocalization.Localize("lootbox_left_key")} : {chestCounter}";

        _ribbon.sprite = ribbon;
        // The ribbon is hidden when no sprite is given, as in OpenFromMail, which passes null.
        _ribbon.gameObject.SetActive(_ribbon.sprite != null);
        _ribbonText.text = ribbonText;
        _chestName.text = GameLocalization.Localize($"{resource.id}_nameKey");
        _chestDescription.text = GameLocalization.Localize($"{resource.id}_masterpackDescriptionKey");
        _chestImage.sprite = GameItem.LoadShopSprite($"{resource.ImageName}");

        ShowPossibleLoot(resource);
        ConfigureButtons(resource);

        _currentLootboxState = LootboxStates.LootboxBuy;
        ChangeLootboxState();
        ShowWindow();
    }

    /// <summary>
    /// Runs at the first open and again after every roll has finished, so the reroll cost the
    /// button charges is fixed when it is called, not when it is clicked.
    /// </summary>
    public void ConfigureRollButton(ShopResource resource)
    {
        var lootBoxConfig = Definitions.GetAll<LootboxConfig>().First(x => x.Id == resource.id);
        _rerollTimes.text = $"{GameLocalization.Localize("left_key")} : {_currentLootboxConfig.RerollCount - _rerollCounter}";
        var chestCounter = _mailStorageModule.GetItemCountByID(_currentLootboxConfig.ResID);
        _counterOfChests.text = $"{GameLocalization.Localize("lootbox_left_key")} : {chestCounter}";

        _rerollCosts = lootBoxConfig.RerollCosts;
        var finalRerollCost = 0;
        if (_rerollCosts.Length > 0)
        {
            // The last cost repeats once the list runs out; with costs {10, 20, 30} and a counter
            // of 5 the price is 30, and an empty list makes rerolls free.
            finalRerollCost = _rerollCounter >= _rerollCosts.Length
                ? _rerollCosts[_rerollCosts.Length - 1]
                : _rerollCosts[_rerollCounter];
        }

        _rerollCostText.text = $"{finalRerollCost}";
        _rerollButton.onClick.RemoveAllListeners();
        _rerollButton.onClick.AddListener(() =>
        {
            // Nothing happens if SpendMoney refuses. The state is set to OtherRoll before RollLoot
            // so that the previous items are taken back, and the counter is raised afterwards, so
            // RollLoot still sees the value from before the increment.
            if (UnitySharedLogic.Instance.SharedLogic.Get<MoneyModule>().SpendMoney((uint) finalRerollCost))
            {
                Debug.LogWarning($"Reroll counter {_rerollCounter}");
                _currentLootboxState = LootboxStates.LootboxOtherRoll;
                ChangeLootboxState();
                RollLoot(resource);
                _rerollCounter++;
                AnalManager.InAppPurchase(_currentLootboxConfig.ResID, "lootboxReroll", 1,
                    finalRerollCost, "Coin");
            }
        });
        _skipButton.onClick.RemoveAllListeners();
        _skipButton.onClick.AddListener(() => { SkipRoll(resource); });
    }

    public void OpenFromMail(ShopResource resource)
    {
        // Show always ends in the buy state; switching to FirstRoll straight after shows Open
        // instead of Buy for a chest the player already owns.
        Show(resource, null, string.Empty);
        _currentLootboxState = LootboxStates.LootboxFirstRoll;
        ChangeLootboxState();
    }

    public enum LootboxStates
    {
        LootboxBuy,
        LootboxFirstRoll,
        LootboxOtherRoll,
        LastLootbox,
        LootboxTakeAll,
        Rolling,
        None
    }
    private void RollLoot(ShopResource resource)
    {
        _rerollCosts = _currentLootboxConfig.RerollCosts;
        var finalRerollCost = 0;
        if (_rerollCosts.Length > 0)
        {
            finalRerollCost = _rerollCounter >= _rerollCosts.Length
                ? _rerollCosts[_rerollCosts.Length - 1]
                : _rerollCosts[_rerollCounter];
        }
        // The open number sent to analytics: 1 for a first open, and _rerollCounter + 2 for a
        // reroll, so the first reroll (counter 0) is reported as the second open.
        var cnter = _rerollCounter;
        switch (_currentLootboxState)
        {
            case LootboxStates.LootboxFirstRoll:
                // A first open keeps the items from the previous chest and only reports them, then
                // starts a new reroll run at zero cost.
                if (_lootboxDrop.Count > 0)
                {
                    foreach (var item in _lootboxDrop)
                    {
                        AnalManager.MailboxLootboxReward(_currentLootboxConfig.ResID, item.ItemId, item.Count.Value);
                    }
                }

                _lootboxDrop = new List<MailObject>();
                _rerollCounter = 0;
                finalRerollCost = 0;
                ConfigureRollButton(resource);
                cnter = 0;
                cnter++;
                break;
            case LootboxStates.LootboxOtherRoll:
            case LootboxStates.LootboxTakeAll:
                RemoveRolledItem();
                cnter+= 2;
                break;
        }
        
        // The full set of possible objects is rebuilt, so every roll starts again from all the
        // candidates.
        ShowPossibleLoot(resource);
        
        // Only the first drop id is rolled, even though ShowPossibleLoot lists the drops of every
        // id.
        var dropResult = UnitySharedLogic.Instance.SharedLogic.Get<DropModule>().GetDrop(resource.DropId[0]);
        // Iterating over a copy allows objects to be removed from _allObjects inside the loop.
        var randShopItems = new List<ShopDropObject>(_allObjects.RandomChilds());
        var finalDelay = 0.5f;
        _fadeObjects = new List<ShopDropObject>();
        foreach (var item in randShopItems)
        {
            // Fades are staggered by 0.5 s starting at 0.5; with three losers they start at 0.5,
            // 1.0 and 1.5, and finalDelay ends at 2.0.
            if (!dropResult.Items.Any(x => x.ID == item.ItemId))
            {
                item.FadeOut(finalDelay);
                _allObjects.Remove(item);
                _fadeObjects.Add(item);
                finalDelay += 0.5f;
            }
        }

        var itemCounter = 0;
        // The survivors then fly in 0.2 s apart; two of them after the example above fly at 2.0
        // and 2.2, so the final UI waits 2.4 s.
        foreach (var item in _allObjects)
        {
            var newItem = item;
            // The granted count is the one shown on the object, taken from GetAllPossibleDrop, not
            // a count read from dropResult.
            var mailObject = new MailObject() {ItemId = newItem.ItemId, Count = new SafeInt()};
            mailObject.Count.Value = newItem.Counter;
            _lootboxDrop.Add(mailObject);
            item.FlyTo(_chestContentTransform.GetChild(itemCounter).GetComponent<RectTransform>(), finalDelay);
            itemCounter++;
            finalDelay += 0.2f;
        }

        Dictionary<string, int> gameEventValue = new Dictionary<string, int>();
        
        foreach (var item in _lootboxDrop)
        {
            // When the same item id appears twice, the later count replaces the earlier one
            // instead of being added to it.
            if (!gameEventValue.ContainsKey(item.ItemId))
            {
                gameEventValue.Add(item.ItemId, item.Count.Value);
            }
            else
            {
                gameEventValue[item.ItemId] = item.Count.Value;
            }
        }
        
        // Items are granted before the animation plays, so skipping or closing the window does not
        // lose them.
        GiveRolledItem(resource);
        _currentLootboxState = LootboxStates.Rolling;
        // Stopping the coroutines first cancels any ShowFinalUI still waiting from an earlier roll
        // or skip.
        StopAllCoroutines();
        StartCoroutine(ShowFinalUI(finalDelay, resource));
        AnalManager.LootboxOpen(_currentLootboxConfig.ResID, cnter, finalRerollCost, gameEventValue);
        Debug.LogWarning($"ResID = {_currentLootboxConfig.ResID} _rerollCounter {cnter} final reroll cost {finalRerollCost}");
    }

    private void ShowPossibleLoot(ShopResource resource)
    {
        Reset();
        foreach (var dropId in resource.DropId)
        {
            _allDrop.AddRange(UnitySharedLogic.Instance.SharedLogic.Get<DropModule>().GetAllPossibleDrop(dropId));
        }

        // The sort is ascending by rarity and uses GameItem definitions looked up by drop id.
        _allDrop.Sort((x, y) =>
            GameItem.RarityComparer(Definitions.TryGet<GameItem>(x.Id), Definitions.TryGet<GameItem>(y.Id),
                EnumSortDirection.Ascending));
        
        // The prefab needs at least as many slot children as there are possible drops, because
        // each object copies the position of slot i.
        for (var i = 0; i < _allDrop.Count; i++)
        {
            var fakeChild = Instantiate(_chestContentObj, _fakeContentTransform, false);
            var item = Definitions.TryGet<GameItem>(_allDrop[i].Id);
            fakeChild.GetComponent<ShopDropObject>().Init(_allDrop[i].Id, _allDrop[i].Count, item);
            fakeChild.GetComponent<RectTransform>().anchoredPosition =
                _chestContentTransform.GetChild(i).GetComponent<RectTransform>().anchoredPosition;
            _allObjects.Add(fakeChild.GetComponent<ShopDropObject>());
        }
    }

    private void ChangeLootboxState()
    {
        // Every button is reset first, so each state only needs to switch on its own buttons; the
        // close button stays visible except in None and Rolling.
        _buttonClose.gameObject.SetActive(true);
        _okButton.gameObject.SetActive(false);
        _openButoon.gameObject.SetActive(false);
        _rerollButton.gameObject.SetActive(false);
        _buyButton.gameObject.SetActive(false);
        _skipButton.gameObject.SetActive(false);
        switch (_currentLootboxState)
        {
            case LootboxStates.LootboxBuy:
                _buyButton.gameObject.SetActive(true);
                break;
            case LootboxStates.LootboxFirstRoll:
                _openButoon.gameObject.SetActive(true);
                break;
            case LootboxStates.LootboxOtherRoll:
                // The reroll button shows only while rerolls remain; with a RerollCount of 3 and a
                // counter of 3 it is hidden.
                _rerollButton.gameObject.SetActive(_currentLootboxConfig.RerollCount - _rerollCounter > 0);
                _openButoon.gameObject.SetActive(true);
                break;
            case LootboxStates.LootboxTakeAll:
                _okButton.gameObject.SetActive(true);
                _rerollButton.gameObject.SetActive(_currentLootboxConfig.RerollCount - _rerollCounter > 0);
                break;
            case LootboxStates.None:
                _buttonClose.gameObject.SetActive(false);
                break;
            case LootboxStates.Rolling:
                _skipButton.gameObject.SetActive(true);
                _buttonClose.gameObject.SetActive(false);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(_currentLootboxState), _currentLootboxState, null);
        }
    }

    private void ConfigureButtons(ShopResource resource)
    {
        var product = StoreManager.Instance.StoreController.products.all.ToList()
            .Find(x => x.definition.id == $"{resource.InappID.ToLower()}");
        _buttonClose.onClick.RemoveAllListeners();
        _buttonClose.onClick.AddListener(Hide);
        _buttonClose.onClick.AddListener(PlayGUISound);
        _okButton.onClick.RemoveAllListeners();
        _okButton.onClick.AddListener(() =>
        {
            // Closing with OK reports the current drop to analytics; the items themselves were
            // already granted in RollLoot.
            if (_lootboxDrop.Count > 0)
            {
                foreach (var item in _lootboxDrop)
                {
                    AnalManager.MailboxLootboxReward(_currentLootboxConfig.ResID, item.ItemId, item.Count.Value);
                }
            }
            Hide();
            PlayGUISound();
        });
        _openButoon.onClick.RemoveAllListeners();
        _openButoon.onClick.AddListener(() =>
        {
            _currentLootboxState = LootboxStates.LootboxFirstRoll;
            ChangeLootboxState();
            RollLoot(resource);
            // One chest is taken from mail storage after the roll has been started.
            _mailStorageModule.RemoveItem(_currentLootboxConfig.ResID, 1);
        });
        _rerollButton.onClick.RemoveAllListeners();
        // This unpaid listener stays in place only until ConfigureRollButton clears the button and
        // binds the paid reroll.
        _rerollButton.onClick.AddListener(() =>
        {
            RollLoot(resource);
            PlayGUISound();
        });
        _buyButton.onClick.RemoveAllListeners();
        _buyButton.onClick.AddListener(() =>
        {
            // After a pack is bought in LootboxShopUI, the chest count is refreshed and the window
            // switches to showing Open.
            _lootboxShopUI.InitWindow(resource, () =>
            {
                var chestCounter = _mailStorageModule.GetItemCountByID(_currentLootboxConfig.ResID);
                _counterOfChests.text = $"{GameLocalization.Localize("lootbox_left_key")} : {chestCounter}";
                _currentLootboxState = LootboxStates.LootboxFirstRoll;
                ChangeLootboxState();
            });
        });
        _buyButton.onClick.AddListener(PlayGUISound);

        _costText.text = product.metadata.localizedPriceString;
    }

    private void SkipRoll(ShopResource resource)
    {
        // None hides every button, close included, while the forced animations finish.
        _currentLootboxState = LootboxStates.None;
        ChangeLootboxState();
        foreach (var item in _fadeObjects)
        {
            item.ForceFade();
        }

        var itemCounter = 0;
        foreach (var item in _allObjects)
        {
            item.ForceFlyTo(_chestContentTransform.GetChild(itemCounter).GetComponent<RectTransform>());
            itemCounter++;
        }

        StopAllCoroutines();
        // A fixed 1 s wait replaces the remaining animation delay.
        StartCoroutine(ShowFinalUI(1f, resource));
    }

    private IEnumerator ShowFinalUI(float delay, ShopResource resource)
    {
        // Applies the state set before the coroutine started: Rolling shows Skip, and None shows
        // nothing.
        ChangeLootboxState();
        yield return new WaitForSeconds(delay);
        var counterLeft = _mailStorageModule.GetItemCountByID(_currentLootboxConfig.ResID);
        _counterOfChests.text = $"{GameLocalization.Localize("lootbox_left_key")} : {counterLeft}";
        ConfigureRollButton(resource);
        // With chests left, the player can reroll or open another; with none left, they can reroll
        // or take the loot with OK.
        _currentLootboxState = counterLeft > 0 ? LootboxStates.LootboxOtherRoll : LootboxStates.LootboxTakeAll;
        ChangeLootboxState();
        _chestDescription.text = GameLocalization.Localize("youGet_key");
        StopAllCoroutines();
    }

    private void GiveRolledItem(ShopResource resource)
    {
        foreach (var item in _lootboxDrop)
        {
            _mailStorageModule.AddItem(item.ItemId, item.Count.Value, resource.id);
        }
    }

    private void RemoveRolledItem()
    {
        foreach (var item in _lootboxDrop)
        {
            // Takes the previous roll's items back out of mail storage before a reroll grants new
            // ones.
            _mailStorageModule.RemoveItem(item.ItemId, item.Count.Value);
        }

        _lootboxDrop = new List<MailObject>();
    }

    public void Hide()
    {
        DisableWindow();
    }

    public void SetEndAction(Action endAction)
    {
        _endAction = endAction;
    }

    private void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)");
    }
}
