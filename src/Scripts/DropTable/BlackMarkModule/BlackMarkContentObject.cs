/*
 * Fills one black mark shop card from a ShopResource: the name, description and counter come from
 * localization keys built on the resource id, with the store price and a ribbon for the special
 * offer. The card adds up how many marks the resource's first drop entry would give, and if that
 * would take the player above 99 it binds the button to a warning dialog instead of a purchase.
 * Otherwise the button starts a purchase through ShopManagerUI, whose success callback credits the
 * marks in BuyItem, records a statistic and sends an analytics event.
 */
using System;
using System.Linq;
using Anal;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using Store;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = System.Diagnostics.Debug;

public class BlackMarkContentObject : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private TextMeshProUGUI _description;
    [SerializeField] private TextMeshProUGUI _counter;
    [SerializeField] private GameObject _ribbonObject;
    [SerializeField] private TextMeshProUGUI _ribbonText;
    [SerializeField] private Image _ribbonImage;
    [SerializeField] private Image _itemImage;
    [SerializeField] private Text _buttonTitle;
    [SerializeField] private Button _button;
    private SharedLogic.ConcreteSharedLogic.src.Modules.BlackMarkModule _markModule;

    public void InitGoldResource(ShopResource resource)
    {
        _markModule = UnitySharedLogic.Instance.SharedLogic.Get<global::SharedLogic.ConcreteSharedLogic.src.Modules.BlackMarkModule>();
        _name.text = GameLocalization.Localize(string.Format("{0}_nameKey", resource.id));
        _description.text = GameLocalization.Localize(string.Format("{0}_descriptionKey", resource.id));
        _itemImage.sprite = GameItem.LoadShopSprite(string.Format("{0}", resource.ImageName));

        var counter = GameLocalization.Localize(string.Format("{0}_counterKey", resource.id));
        _counter.text = counter;

        // Products are matched by the lowercased in-app id; Find returns null when no id matches.
        var product = StoreManager.Instance.StoreController.products.all.ToList().Find(x => x.definition.id == string.Format("{0}", resource.InappID.ToLower()));
        // Enum.Parse here is case-sensitive and throws for a name not in SpecialOffer, so the
        // resource's string must match a member exactly.
        var specialOffer = (ShopContentObject.SpecialOffer) Enum.Parse(typeof(ShopContentObject.SpecialOffer), resource.SpecialOffer);
        switch (specialOffer)
        {
            case ShopContentObject.SpecialOffer.Profit:
            case ShopContentObject.SpecialOffer.Limited:
            case ShopContentObject.SpecialOffer.Hot:
            case ShopContentObject.SpecialOffer.Sale:
                _ribbonImage.sprite = GameItem.LoadShopSprite(string.Format("{0}_ribbon", resource.SpecialOffer));
                break;
            case ShopContentObject.SpecialOffer.None:
                // Only None hides the ribbon; the ribbon text below is set in every case.
                _ribbonObject.gameObject.SetActive(false);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        _ribbonText.text = GameLocalization.Localize(string.Format("{0}_key", specialOffer));
        _buttonTitle.text = product.metadata.localizedPriceString;
        _button.onClick.RemoveAllListeners();
        // Sums Count over every possible drop of the first DropId entry; any further DropId
        // entries are not counted.
        int possibleMarkAmount = 0;
        foreach (var drop in UnitySharedLogic.Instance.SharedLogic.Get<DropModule>().GetAllPossibleDrop(resource.DropId[0]))
        {
            possibleMarkAmount += drop.Count;
        }
        
        // The limit is checked once, when the card is set up. With 95 marks held and a drop worth
        // 10, the total of 105 exceeds 99 and the button only shows the warning; a total of
        // exactly 99 is still allowed.
        if (_markModule.GetMarksAmount() + possibleMarkAmount > 99)
        {
            _button.onClick.AddListener(() =>
            {
                SimpleUI.YesNoDialog.YesNoDialog.Show(GameLocalization.Localize("Too_Many_Black_Marks_Title_Key"), 
                                                      GameLocalization.Localize("Too_Many_Black_Marks_Descr_Key"), 
                                                      GameLocalization.Localize("Too_Many_BlackMarks_Ok_Key"));
            });
        }
        else
        {
            _button.onClick.AddListener(() =>
            {
                // BuyItem and the statistic run only inside the callback passed to Purchase, so
                // marks are credited only when the purchase flow calls it.
                ShopManagerUI.Instance.Purchase(resource, () =>
                {
                    BuyItem(resource);
                    UnitySharedLogic.Instance.SharedLogic.Get<StatisticModule>().StoreStatitic(ActionType.ItemBought,
                                                                                               resource.id,
                                                                                               1);
                });
            });
            _button.onClick.AddListener(PlayGUISound);
        }
    }

    private void BuyItem(ShopResource shopResource)
    {
        // Recomputes the sum at purchase time instead of reusing the value from setup.
        var resItem = UnitySharedLogic.Instance.SharedLogic.Get<DropModule>().GetAllPossibleDrop(shopResource.DropId[0]);
        int allMarkAmount = 0;
        foreach (var drop in resItem)
        {
            allMarkAmount += drop.Count;
        }
        
        // The setup check keeps this sum at 99 or below, which fits in a byte; casting a larger
        // value would keep only the low eight bits, e.g. 300 becomes 44.
        _markModule.AddMark((byte)allMarkAmount);
        // Reports the source, the in-app id, the marks gained, the new total after adding, the
        // player level and the current scene.
        AnalManager.BlackMarkGet("Shop",
                                  shopResource.InappID,
                                  allMarkAmount,
                                  _markModule.GetMarksAmount(),
                                  UnitySharedLogic.Instance.SharedLogic.Get<global::ConcreteSharedLogic.Modules.ExperienceModule>().GetLvl(),
                                  SceneNames.CurrentScene);
    }

    private void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)");
    }
}
