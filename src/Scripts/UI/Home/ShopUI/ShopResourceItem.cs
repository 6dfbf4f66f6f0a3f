/*
 * Fills one shop tile for a ShopResource with its localized name and description, its icon, and
 * the count from the first entry of its first drop, then wires its button. Ad-rewarded items show
 * a notifier and play a rewarded ad. Other items show the store's localized price and buy through
 * ShopManagerUI.Instance.Purchase. On success, both paths deliver the item into mail storage
 * through BuyItem.
 */
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using Core;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using Store;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopResourceItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _nameKey;
    [SerializeField] private TextMeshProUGUI _descriptionKey;
    [SerializeField] private Image _resImage;
    [SerializeField] private TextMeshProUGUI _counter;
    [SerializeField] private Text _buttonTitle;
    [SerializeField] private Button _button;
    [SerializeField] private GameObject _notifObject;

    public void InitShop(ShopResource resource)
    {
        _nameKey.text = GameLocalization.Localize($"{resource.id}_nameKey");
        _descriptionKey.text = GameLocalization.Localize($"{resource.id}_descriptionKey");
        _resImage.sprite = GameItem.LoadIcon($"{resource.ImageName}_icon");
        // InappID is lowered to match store ids; the product is used only on the paid path.
        Product product = StoreManager.Instance.StoreController.products.all.ToList().Find(x => x.definition.id == $"{resource.InappID.ToLower()}");
        var drop = UnitySharedLogic.Instance.SharedLogic.Get<DropModule>().GetAllPossibleDrop(resource.DropId[0]);
        // Example: if DropId[0] resolves to entries whose first Count is 500, the tile shows 500.
        _counter.text = $"{drop[0].Count}";
        MailStorageModule mailModule = UnitySharedLogic.Instance.SharedLogic.Get<MailStorageModule>();
        if (resource.Ads)
        {
            _notifObject.SetActive(true);
            _buttonTitle.text = GameLocalization.Localize("Watch_ad");
            _button.onClick.AddListener(() =>
            {
                // Granting and the analytics call both happen inside the callback passed to
                // ShowRewardedAd.
                AdsManager.Instance.ShowRewardedAd(AdsManager.VideoReward.Shop, "shop", () => 
                {
                    BuyItem(resource); 
                    Anal.AnalManager.AdShowFroShop(UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(), resource.id);
                });
            });
        }
        else
        {
            _notifObject.SetActive(false);
            _buttonTitle.text = product.metadata.localizedPriceString;
            _button.onClick.AddListener(() =>
            {
                // The callback runs from PurchaseComplete. It grants the item, records the
                // purchase with ShopModule, and rebuilds the shop once no buys are left.
                ShopManagerUI.Instance.Purchase(resource, () =>
                {
                    BuyItem(resource);
                    ShopModule module = UnitySharedLogic.Instance.SharedLogic.Get<ShopModule>();
                    module.PurchaseElement(resource);
                    if (module.BuyCounterLeft(resource) <= 0)
                        ShopManagerUI.Instance.UpdateShop();
                    UnitySharedLogic.Instance.SharedLogic.Get<StatisticModule>().StoreStatitic(ActionType.ItemBought, resource.id, 1);
                });
            });
        }
        // Added after the purchase listener, so the click sound plays after the purchase or ad
        // request starts.
        _button.onClick.AddListener(PlayGUISound);
    }

    /// <summary>
    /// Delivers the first drop entry's id and count to mail storage, tagged with the resource id,
    /// rather than adding it directly.
    /// </summary>
    public void BuyItem(ShopResource resource)
    {
        MailStorageModule mailModule = UnitySharedLogic.Instance.SharedLogic.Get<MailStorageModule>();
        var drop = UnitySharedLogic.Instance.SharedLogic.Get<DropModule>().GetAllPossibleDrop(resource.DropId[0]);
        mailModule.AddItem(drop[0].Id, drop[0].Count, resource.id);
    }
    
    private void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)");
    }
}
