/*
 * Builds one row of a lootbox purchase list and runs its purchase. InitLootboxObject fills in the
 * pack size, the store price and the icon, then binds the buy button to ShopManagerUI.Purchase.
 * When that purchase succeeds, the row grants the lootboxes to mail storage, records the buy in
 * ShopModule and logs a statistic. It refreshes the shop once the buy limit is used up, and then
 * runs the end action it was given.
 */
using System;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using Store;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LootBoxObject : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _counter;
    [SerializeField] private Text _cost;
    [SerializeField] private Image _itemIcon;
    [SerializeField] private Button _buyButton;
    [SerializeField] private Action _endAction;
    private string _nedeedInappID;
    public void InitLootboxObject(LootboxConfig lootboxConfig, Action endAction)
    {
        var shopResource = Definitions.GetAll<ShopResource>().First(x => x.id == lootboxConfig.Id);
        _counter.text = $"{lootboxConfig.Counter}";
        _nedeedInappID = lootboxConfig.InappID;
        // Store product ids are compared with the lower-cased InappID, so the config can use any
        // letter case.
        var product = StoreManager.Instance.StoreController.products.all.ToList().Find(x => x.definition.id == $"{lootboxConfig.InappID}".ToLower());
        _cost.text = $"{product.metadata.localizedPriceString}";
        _itemIcon.sprite = GameItem.LoadIcon( $"{lootboxConfig.ResID}_icon");
        _endAction = endAction;
        // Clearing first means that initialising the same row again replaces the handler instead
        // of adding a second purchase call.
        _buyButton.onClick.RemoveAllListeners();
        _buyButton.onClick.AddListener(() =>
        {
            ShopManagerUI.Instance.Purchase(_nedeedInappID, () =>
            {
                BuyItem(lootboxConfig);
                UnitySharedLogic.Instance.SharedLogic.Get<ShopModule>().PurchaseElement(shopResource);
                // This runs after PurchaseElement has counted this buy, so the shop is rebuilt on
                // the purchase that uses up the last allowed one.
                if (UnitySharedLogic.Instance.SharedLogic.Get<ShopModule>().BuyCounterLeft(shopResource) <= 0)
                {
                    ShopManagerUI.Instance.UpdateShop();
                }
                UnitySharedLogic.Instance.SharedLogic.Get<StatisticModule>().StoreStatitic(SharedLogic.ConcreteSharedLogic.src.Modules.ActionType.ItemBought, shopResource.id, 1);
            });
        });
    }

    private void BuyItem(LootboxConfig lootbox)
    {
        var resource = UnitySharedLogic.Instance.SharedLogic.Get<MailStorageModule>();
        resource.AddLootbox(lootbox.ResID, lootbox.Counter, "LootboxFromShop");
        // The reported total is read after AddLootbox, so it already includes the Counter boxes
        // just added.
        Anal.AnalManager.LootboxGet("Shop",lootbox.Id, lootbox.Counter,resource.GetItemCountByID(lootbox.ResID));
        // In LootboxShopUI this action closes the list window and then runs that window's own buy
        // callback.
        _endAction?.Invoke();
    }
}
