/*
 * Fills one shop card that sells gold for real money: localized name, description and counter
 * text, image, offer ribbon and store price. The button calls ShopManagerUI.Purchase. On
 * confirmation BuyItem adds money, and an ItemBought statistic is stored for the resource. The
 * timer object is always hidden.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoldContentObject : MonoBehaviour
{
  [SerializeField] private TextMeshProUGUI       _name;
  [SerializeField] private TextMeshProUGUI       _description;
  [SerializeField] private TextMeshProUGUI       _counter;
  [SerializeField] private GameObject            _ribbonObject;
  [SerializeField] private TextMeshProUGUI       _ribbonText;
  [SerializeField] private Image                 _ribbonImage;
  [SerializeField] private Image                 _itemImage;
  [SerializeField] private TextMeshProUGUI       _timer;
  [SerializeField] private GameObject            _timerGameObject;
  [SerializeField] private Text                  _buttonTitle;
  [SerializeField] private Button                _button;

  public void InitGoldResource(ConcreteSharedLogic.src.Items.ShopResource resource)
  {
    _name.text        = GameLocalization.Localize($"{resource.id}_nameKey");
    _description.text = GameLocalization.Localize($"{resource.id}_descriptionKey");

    _itemImage.sprite = ConcreteSharedLogic.src.Items.GameItem.LoadShopSprite($"{resource.ImageName}");

    // The amount label is a localized string keyed by resource id and is not computed from the
    // drop table, so it can differ from what BuyItem grants.
    var counter = GameLocalization.Localize($"{resource.id}_counterKey");
    _counter.text = counter;

    // The product is found by matching the lowercased InappID against store product ids, and its
    // localized price becomes the button title.
    var product = Store.StoreManager.Instance.StoreController.products.all.ToList().Find(x => x.definition.id == $"{resource.InappID.ToLower()}");

    // Profit, Limited, Hot and Sale load a ribbon sprite named after the offer string, None hides
    // the ribbon, and any other parsed member throws.
    var offer = (ShopContentObject.SpecialOffer) System.Enum.Parse(typeof(ShopContentObject.SpecialOffer), resource.SpecialOffer);

    switch (offer)
    {
      case ShopContentObject.SpecialOffer.Profit:
      case ShopContentObject.SpecialOffer.Limited:
      case ShopContentObject.SpecialOffer.Hot:
      case ShopContentObject.SpecialOffer.Sale:
        _ribbonImage.sprite = ConcreteSharedLogic.src.Items.GameItem.LoadShopSprite($"{resource.SpecialOffer}_ribbon");
        break;
      case ShopContentObject.SpecialOffer.None:
        _ribbonObject.gameObject.SetActive(false);
        break;
      default:
        throw new System.ArgumentOutOfRangeException();
    }
    
    _ribbonText.text  = GameLocalization.Localize($"{offer.ToString()}_key");
    _buttonTitle.text = product.metadata.localizedPriceString;
    // Old listeners are cleared first so initialising the card again does not stack purchase
    // handlers.
    _button.onClick.RemoveAllListeners();
    _button.onClick.AddListener(() =>
                                {
                                  ShopManagerUI.Instance.Purchase(resource, () =>
                                                                            {
                                                                              BuyItem(resource);
                                                                              SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.StatisticModule>()
                                                                               .StoreStatitic(SharedLogic.ConcreteSharedLogic.src.Modules.ActionType.ItemBought, resource.id, 1);
                                                                            });
                                });
    _button.onClick.AddListener(PlayGUISound);

    _timerGameObject.SetActive(false);
  }

  /// <summary>
  /// Totals Count over every possible drop of the first drop id and adds it as money after a cast
  /// to uint; for example, entries of 250 and 50 give 300 coins.
  /// </summary>
  private void BuyItem(ConcreteSharedLogic.src.Items.ShopResource shopResource)
  {
    var counter = 0;
    
    foreach (var ids in SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.DropModule>().GetAllPossibleDrop(shopResource.DropId[0]))
    {
      counter += ids.Count;
    }

    SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.MoneyModule>().AddMoney((uint)counter); 
  }
 
  private void PlayGUISound() => MasterAudio.PlaySound("GUI (1)");
}
