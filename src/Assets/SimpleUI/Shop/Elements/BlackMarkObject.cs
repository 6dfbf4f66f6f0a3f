/*
 * Fills one black-mark shop entry and wires its buy button. InitMarkObject adds up the counts of
 * every possible drop from the resource's first DropId to get how many marks the pack gives. It
 * then shows that total, the store price matched by lowercase InappID, and the icon. After a
 * successful purchase, BuyItem recomputes the same total, adds it to BlackMarkModule, runs the end
 * action and reports to analytics. The purchase callback then records the purchase in ShopModule
 * and StatisticModule.
 */
using System;
using System.Linq;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BlackMarkObject : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _counter;
    [SerializeField] private Text _cost;
    [SerializeField] private Image _itemIcon;

    [SerializeField] private Button _buyButton;

    private Action _endAction;

    public void InitMarkObject(ShopResource markResource, Action endAction)
    {
        _endAction = endAction;

        int markCounter = 0;

        var dropModule = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
            .Get<SharedLogic.ConcreteSharedLogic.src.Modules.DropModule>();

        foreach (var drops in dropModule.GetAllPossibleDrop(markResource.DropId[0]))
        {
            markCounter += drops.Count;
        }

        _counter.text = markCounter.ToString();

        var product = Store.StoreManager.Instance.StoreController.products.all.ToList()
            .Find(x => x.definition.id == $"{markResource.InappID}".ToLower());

        _cost.text = $"{product.metadata.localizedPriceString}";
        _itemIcon.sprite = GameItem.LoadShopSprite($"{markResource.ImageName}");

        ShopManagerUI shopManager = SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.GetOrCreate<ShopManagerUI>();

        // Clearing listeners first keeps a reused entry from also firing purchases for a resource
        // it showed before.
        _buyButton.onClick.RemoveAllListeners();

        // Marks held are capped at 99: with 95 owned and a pack of 10, the total of 105 exceeds
        // the cap, so the button only shows a dialog and buys nothing.
        if (SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
            .Get<BlackMarkModule>().GetMarksAmount() + markCounter > 99)
        {
            _buyButton.onClick.AddListener(() =>
            {
                SimpleUI.YesNoDialog.YesNoDialog.Show(GameLocalization.Localize("To_Many_Coins_Title_Key"), GameLocalization.Localize("To_Many_Coins_Descr_Key"), GameLocalization.Localize("To_Many_Coins_Ok_Key"));
            });
        }
        else
        {
            _buyButton.onClick.AddListener(() =>
            {
                shopManager.Purchase(markResource, () =>
                {
                    BuyItem(markResource);

                    SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
                      .Get<ShopModule>().PurchaseElement(markResource);
                    SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
                        .Get<StatisticModule>().StoreStatitic(ActionType.ItemBought, markResource.id, 1);
                });
            });
        }
    }

    private void BuyItem(ShopResource shopResource)
    {
        int markCounter = 0;

        var dropModule = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
            .Get<DropModule>();

        foreach (var drops in dropModule.GetAllPossibleDrop(shopResource.DropId[0]))
        {
            markCounter += drops.Count;
        }

        // The total is cast to byte, so a pack must give at most 255 marks to be added in full.
        SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<BlackMarkModule>()
            .AddMark((byte)markCounter);

        _endAction?.Invoke();

        // Runs after AddMark, so the reported mark amount already includes the marks just added.
        Anal.AnalManager.BlackMarkGet("DeadPopUp",
             shopResource.InappID,
             markCounter,
             SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
                .Get<SharedLogic.ConcreteSharedLogic.src.Modules.BlackMarkModule>()
                .GetMarksAmount(),
             SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
                .Get<ConcreteSharedLogic.Modules.ExperienceModule>()
                .GetLvl(),
             SceneNames.CurrentScene);
    }
}
