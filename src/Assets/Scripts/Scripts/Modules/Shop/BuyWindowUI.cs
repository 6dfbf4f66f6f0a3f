/*
 * Shows a purchase pop-up for one shop resource. It lists every item the resource's drop tables
 * can yield and offers either a paid button or a rewarded-ad button. After payment it animates
 * which items were actually won. Show clears earlier contents, collects and sorts the possible
 * drops, wires the buttons and spawns one ShopDropObject per drop. A completed purchase or ad runs
 * BuyItem, which rolls the real drop, fades out the items not won, mails the rest and passes the
 * accumulated animation delay to ShowFinalUI to reveal the OK button. _allObjects is shared by
 * Show and BuyItem, and BuyItem shrinks it as lost items are removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using DG.Tweening;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Contract used to open the window: Reset clears spawned content, SetEndAction registers a
/// callback run once items are granted, and Show fills and opens the window.
/// </summary>
public interface BuyWindowUIBase
{
  void    Show(ShopResource resource, Sprite defaultBackground, string ridbonText);
  void Reset();
  void SetEndAction(Action endAction);
}

public class BuyWindowUI : PopUp, BuyWindowUIBase
{
  [SerializeField] private Image             _ribbon;
  [SerializeField] private TextMeshProUGUI   _ribbonText;
  [SerializeField] private TextMeshProUGUI   _chestName;
  [SerializeField] private TextMeshProUGUI   _chestDescription;
  [SerializeField] private Image             _chestImage;
  [SerializeField] private Transform         _fakeContentTransform;  //родитель, на который должны зановиться все объекты наград после спавна(камера, елси нужно)
  [SerializeField] private Transform         _chestContentTransform; //родитель, нужен для для того чтобы сначала заспавнить все, а потом, их уже перенести изменив родителя
  [SerializeField] private GameObject        _chestContentObj;       // объект, его нужно просто клонировать с нужным InventoryItemIDы
  [SerializeField] private Button            _buttonClose;           // кнопка закрыть
  [SerializeField] private Button            _buyButton;             // кнопка купить
  [SerializeField] private Button            _watchAdButton;         // кнопка открыть рекламу
  [SerializeField] private Text              _costText;              // стоимость
  [SerializeField] private Button            _okButton;              // кнопка ок
  private                  Action            _endAction;
  private                  WaitingPopUp      _waitingPopUp;

  /// <summary>
  /// Spawned drop views in display order; BuyItem removes entries whose items were not rolled, so
  /// after a purchase it holds only the won items.
  /// </summary>
  private List<ShopDropObject> _allObjects = new List<ShopDropObject>();
  /// <summary>
  /// Every possible drop gathered from all of the resource's drop ids, sorted by rarity; index i
  /// matches the i-th spawned object and the i-th child of _chestContentTransform.
  /// </summary>
  private List<SharedLogic.ConcreteSharedLogic.src.Modules.DropModule.DropObject> _allDrop =
    new List<SharedLogic.ConcreteSharedLogic.src.Modules.DropModule.DropObject>();

  /// <summary>
  /// Destroys spawned drop views and starts fresh lists so a second Show does not stack old items;
  /// Unity defers Destroy to the end of the frame, so childCount stays stable while the loop runs.
  /// </summary>
  public void Reset()
  {
    for (int j = 0; j < _fakeContentTransform.childCount; j++)
    {
      Destroy(_fakeContentTransform.GetChild(j).gameObject);
    }

    _allObjects = new List<ShopDropObject>();
    _allDrop = new List<SharedLogic.ConcreteSharedLogic.src.Modules.DropModule.DropObject>();
  }

  public void SetEndAction(Action endAction)
  {
    _endAction = () => { };
    _endAction = endAction;
  }

  public void Show(ShopResource resource, Sprite ribbon, string ribbonText)
  {
    // Reset runs first so content from an earlier resource is gone before new drops are appended
    // to _allDrop.
    Reset();

    _ribbon.sprite = ribbon;
    // The ribbon image is hidden when no sprite is passed.
    _ribbon.gameObject.SetActive(_ribbon.sprite != null);

    _ribbonText.text = ribbonText;

    _chestName.text        = GameLocalization.Localize($"{resource.id}_nameKey");
    _chestDescription.text = GameLocalization.Localize($"{resource.id}_masterpackDescriptionKey");

    _chestImage.sprite = GameItem.LoadShopSprite($"{resource.ImageName}");

    // Drops from every DropId are merged for display, though BuyItem later rolls only DropId[0].
    foreach (var dropId in resource.DropId)
    {
      _allDrop.AddRange(SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<DropModule>().GetAllPossibleDrop(dropId));
    }

    // Sorting happens before spawning so the on-screen order follows GameItem.RarityComparer.
    _allDrop.Sort((x, y) => GameItem.RarityComparer(Definitions.TryGet<GameItem>(x.Id), Definitions.TryGet<GameItem>(y.Id)));
    
    ConfigureButtons(resource);

    for (int i = 0; i < _allDrop.Count; i++)
    {
      var currentObject = Instantiate(_chestContentObj, _fakeContentTransform, false);
      var item          = Definitions.TryGet<GameItem>(_allDrop[i].Id);

      currentObject.GetComponent<ShopDropObject>().Init(_allDrop[i].Id, _allDrop[i].Count, item);

      // Each object copies the anchored position of the matching slot child, so
      // _chestContentTransform needs at least as many children as there are drops, or GetChild
      // throws.
      currentObject.GetComponent<RectTransform>().anchoredPosition = _chestContentTransform.GetChild(i).GetComponent<RectTransform>().anchoredPosition;

      _allObjects.Add(currentObject.GetComponent<ShopDropObject>());
    }

    ShowWindow();
  }

  /// <summary>
  /// Looks up the store product by the lowercased InappID and wires the buttons; listeners are
  /// removed before adding so reopening the window does not stack handlers. Only the buy branch
  /// reads the product, for the price text.
  /// </summary>
  private void ConfigureButtons(ShopResource resource)
  {
    var product = Store.StoreManager.Instance.StoreController.products.all.ToList().Find(x => x.definition.id == $"{resource.InappID.ToLower()}");

    _buttonClose.gameObject.SetActive(true);
    _buttonClose.onClick.RemoveAllListeners();
    _buttonClose.onClick.AddListener(Hide);
    _buttonClose.onClick.AddListener(PlayGUISound);

    _okButton.onClick.RemoveAllListeners();
    _okButton.onClick.AddListener(Hide);
    // The OK button stays hidden until ShowFinalUI reveals it after the reward animation.
    _okButton.gameObject.SetActive(false);
    _okButton.onClick.AddListener(PlayGUISound);

    // Exactly one of the ad and buy buttons is shown, chosen by resource.Ads.
    _watchAdButton.gameObject.SetActive(resource.Ads);
    _buyButton.gameObject.SetActive(!resource.Ads);

    if (!resource.Ads)
    {
      _buyButton.onClick.RemoveAllListeners();

      var res = resource;
      // On a confirmed purchase: grant and animate items, record the purchase in ShopModule,
      // refresh the shop once no purchases remain for this resource, then log the statistic.
      _buyButton.onClick.AddListener(() =>
      {
        ShopManagerUI.Instance.Purchase(res, () =>
                                             {
                                               BuyItem(res);
                                               SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<ShopModule>().PurchaseElement(resource);
                                               if (SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<ShopModule>()
                                                                                                                     .BuyCounterLeft(resource)
                                                   <= 0)
                                               {
                                                 ShopManagerUI.Instance.UpdateShop();
                                               }

                                               SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<StatisticModule>()
                                                                                                                .StoreStatitic(ActionType.ItemBought, resource.id, 1);
                                             });
      });
      _buyButton.onClick.AddListener(PlayGUISound);
      _costText.text = product.metadata.localizedPriceString;
    }
    else
    {
      _watchAdButton.onClick.RemoveAllListeners();
      _watchAdButton.onClick.AddListener(PlayGUISound);
      // After a rewarded ad completes, the same granting runs, but it is recorded through
      // WatchAdElement and reported to analytics along with the player level.
      _watchAdButton.onClick.AddListener(() =>
      {
        AdsManager.Instance.ShowRewardedAd(AdsManager.VideoReward.Shop,
          "shop",
          () =>
          {
            BuyItem(resource);
            SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<ShopModule>().WatchAdElement(resource);
            if (SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<ShopModule>().BuyCounterLeft(resource) <= 0)
            {
              ShopManagerUI.Instance.UpdateShop();
            }

            Anal.AnalManager.AdShowFroShop(SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance
                                                                                                        .SharedLogic.Get<ConcreteSharedLogic.Modules.ExperienceModule>()
                                                                                                        .GetLvl(), resource.id);
          });
      });
    }
  }

  /// <summary>
  /// Rolls the actual drop from the first drop id and reconciles it with the displayed list. cut is
  /// a running delay: each lost item fades at the current value and then adds 0.5, and each won
  /// item flies at the current value and then adds 0.2. Example: five items shown, two won, cut
  /// starting at 0.5 gives fades at 0.5, 1.0 and 1.5 (cut 2.0), flights at 2.0 and 2.2, and a final
  /// cut of 2.4, the wait before OK appears.
  /// </summary>
  private void BuyItem(ShopResource resource)
  {
    var result = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<DropModule>().GetDrop(resource.DropId[0]);
    var    mailStorage = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<ConcreteSharedLogic.Modules.MailStorageModule>();
    
    var randomList = new List<ShopDropObject>(_allObjects.RandomChilds());
    var        cut    = 0.5f;
    
    var shopResId = resource.id;

    if (!resource.DropAll)
    {
      // The loop runs over the copy, so removing from _allObjects inside it is allowed.
      foreach (var obj in randomList)
      {
        if (result.Items.Any(x => x.ID == obj.ItemId))
        {
          continue;
        }

        obj.FadeOut(cut);
        _allObjects.Remove(obj);

        cut += 0.5f;
      }

      int i = 0;

      foreach (var shopDropObject in _allObjects)
      {
        var current = shopDropObject;
        
        // The granted count comes from the displayed object, and items go to mail storage tagged
        // with the shop resource id.
        mailStorage.AddItem(current.ItemId, current.Counter, shopResId);
        // Won items fly to slots 0, 1, 2 and so on of _chestContentTransform in order, wherever
        // they were first shown.
        shopDropObject.FlyTo(_chestContentTransform.GetChild(i).GetComponent<RectTransform>(), cut);
        
        ++i;
        cut += 0.2f;
      }
    }
    else
    {
      // With DropAll every displayed item is mailed without animation, so cut stays at 0.5.
      foreach (var shopDropObject in _allObjects)
      {
        var current = shopDropObject;
        mailStorage.AddItem(current.ItemId, current.Counter, shopResId);
      }
    }

    // The end action runs once items are granted, before the final UI delay starts.
    _endAction?.Invoke();

    StartCoroutine(ShowFinalUI(cut));
  }

  /// <summary>
  /// Hides the buy, ad and close buttons at once so they are unavailable while items animate, then
  /// after the delay shows OK and swaps the description text.
  /// </summary>
  private IEnumerator ShowFinalUI(float delay)
  {
    _buyButton.gameObject.SetActive(false);
    _watchAdButton.gameObject.SetActive(false);
    _buttonClose.gameObject.SetActive(false);

    yield return new WaitForSeconds(delay);

    _okButton.gameObject.SetActive(true);

    _chestDescription.text = GameLocalization.Localize("youGet_key");
  }

  /// <summary>
  /// Replaces the end action with a no-op before closing, so a later grant invokes nothing until
  /// SetEndAction is called again.
  /// </summary>
  public void Hide()
  {
    _endAction = () => { };
    DisableWindow();
  }

  private void PlayGUISound()
  {
    MasterAudio.PlaySound("GUI (1)");
  }
}
