/*
 * Opens a gold top-up offer when shared logic reports a failed spend for lack of money. InitWindow
 * keeps only ShopResource definitions of the Gold shop type and picks the smallest gold pack that
 * covers the needed amount, falling back to the largest pack. It shows current money and the
 * pack's coin total, then wires the buy button to the store purchase. After a confirmed purchase
 * BuyItem closes the window and adds the pack's coins. The event subscription made in Awake is
 * removed in OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CoinsShopUI : PopUp
{
  private void Awake()
  {
    SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.EventManager.SubscribeTo<SpendMoneyFalseEvent>(SpendMoneyFalseHandler);
  }
  private void OnDestroy()
  {
    SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.EventManager.UnSubscribeTo<SpendMoneyFalseEvent>(SpendMoneyFalseHandler);
  }
  /// <summary>
  /// Each SpendMoneyFalseEvent reopens the window with the amount the failed spend required.
  /// </summary>
  private void SpendMoneyFalseHandler(SpendMoneyFalseEvent eventData)
  {
    Show(eventData.NeededMoney);
  }

  [SerializeField] private TextMeshProUGUI _windowDescription;
  [SerializeField] private TextMeshProUGUI _buyButtonText;
  [SerializeField] private Button          _buyButton;

  public void InitWindow(uint neededMoney)
  {
    var moneyBank = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<MoneyModule>();

    var currentMoney = moneyBank.GetMoneyAmount();
    var listGold     = new List<ShopResource>();
    var listAll      = Definitions.GetAll<ShopResource>();
    for (var i = 0; i < listAll.Count; i++)
    {
      var type = listAll[i].ShopType;

      // Enum.Parse throws if a definition's ShopType string is not a ShopType member name.
      var currType = (ShopManagerUI.ShopType) System.Enum.Parse(typeof(ShopManagerUI.ShopType), type);

      if (currType != ShopManagerUI.ShopType.Gold)
      {
        continue;
      }

      listGold.Add(listAll[i]);
    }

    var dropModule = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<DropModule>();

    ShopResource actualRes = null;
    var          amountOut = 0;

    // First pass picks the pack whose summed drop Count is largest, kept as the fallback when no
    // pack reaches neededMoney.
    var minMoney = float.MinValue;
    for (int i = 0; i < listGold.Count; i++)
    {
      var money = 0;
      foreach (var dropObject in dropModule.GetAllPossibleDrop(listGold[i].DropId[0]))
      {
        money += dropObject.Count;
      }

      if (money <= minMoney)
      {
        continue;
      }

      minMoney = money;
      actualRes = listGold[i];
      amountOut = money;
    }

    // Second pass picks the smallest pack whose total is at least neededMoney. Example: totals
    // 100, 500 and 1200 with neededMoney 300 give 500; with neededMoney 2000 none qualifies and
    // the 1200 pack from the first pass stays.
    var closestMoney = float.MaxValue;
    for (int i = 0; i < listGold.Count; i++)
    {
      var money = 0;
      foreach (var dropObject in dropModule.GetAllPossibleDrop(listGold[i].DropId[0]))
      {
        money += dropObject.Count;
      }
      
      if (money >= closestMoney)
      {
        continue;
      }

      if (money < neededMoney)
      {
        continue;
      }
      
      closestMoney = money;
      actualRes = listGold[i];
      amountOut = money;
    }

    // Any literal backslash-n sequence in the localized text is turned into a real line break.
    _windowDescription.text = string.Format(GameLocalization.Localize("you_have_key"), currentMoney, amountOut).Replace("\\n", "\n");

    var product = Store.StoreManager.Instance.StoreController.products.all.ToList()
                                  .Find(x => x.definition.id == $"{actualRes.InappID.ToLower()}");

    _buyButtonText.text = string.Format(GameLocalization.Localize("buy_for_key"), product.metadata.localizedPriceString).Replace("\\n", "\n");

    var shopManager = SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.GetOrCreate<ShopManagerUI>();
    _buyButton.onClick.RemoveAllListeners();
    _buyButton.onClick.AddListener(() =>
                                   {
                                     shopManager.Purchase(actualRes, () =>
                                                                     {
                                                                       BuyItem(actualRes);
                                                                       SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<ShopModule>()
                                                                                                                                             .PurchaseElement(actualRes);
                                                                       SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<StatisticModule>()
                                                                                                                                        .StoreStatitic(ActionType.ItemBought, actualRes.id, 1);
                                                                     });
                                   });

    ShowWindow();
    SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.Show<CoinsShopUI>();
  }

  /// <summary>
  /// Closes the window and adds as money the sum of Count over all possible drops of the first drop
  /// id, the same total shown as amountOut.
  /// </summary>
  private void BuyItem(ShopResource shopResource)
  {
    DisableWindow();

    var amount = 0;

    var dropResult = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<DropModule>().GetAllPossibleDrop(shopResource.DropId[0]);

    foreach (var ids in dropResult)
    {
      amount += ids.Count;
    }

    SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance
                                    .SharedLogic.Get<MoneyModule>().AddMoney((uint) amount);
  }

  public void Show(uint neededMoney)
  {
    InitWindow(neededMoney);
  }
}
