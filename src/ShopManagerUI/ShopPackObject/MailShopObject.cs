/*
 * Renders one mail entry and lets the player claim it. InitItem fills in the name, count, icon and
 * remaining-time label from the mail object. It then picks one of three button setups: lootboxes
 * get an Open button that hands the matching shop pack to the lootbox buy window, quest items get
 * no button, and every other item gets a Get button. Claiming removes the mail, moves its items
 * into the inventory through AddItems, runs the caller's callback and plays a click sound.
 * Whatever the inventory cannot hold is mailed back with the same remaining time.
 */
using System.Linq;
using Anal;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SimpleUI.YesNoDialog;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MailShopObject : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _itemName;

    [SerializeField]
    private Image _itemImage;

    [SerializeField]
    private TextMeshProUGUI _itemCounter;

    [SerializeField]
    private TextMeshProUGUI _timeLeft;

    [SerializeField]
    private GameObject _timer;

    [SerializeField]
    private Button _getButton;

    [SerializeField]
    private Button _openButton;

    /// <summary>
    /// Fetched in InitItem, so InitItem must run before the Get button can be clicked.
    /// </summary>
    private MailStorageModule _mailStorageModule;

    public Button GetButton
    {
        get
        {
            return _getButton;
        }
    }

    /// <summary>
    /// True when the id resolves to a QuestItemDef definition.
    /// </summary>
    bool IsQuestItem(string id)
    {
        return !(Definitions.TryGet<QuestItemDef>(id) == null);
    }

    public void InitItem(MailObject mailObject, System.Action takeAction)
    {
        _mailStorageModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<MailStorageModule>();

        _itemName.text = GameLocalization.Localize(mailObject.ItemId + "_key");
        _itemCounter.text = mailObject.Count.Value.ToString();
        _itemImage.sprite = GameItem.LoadIcon($"{mailObject.ItemId}_icon");
        // The countdown object is visible only for mail that did not come from the shop, but the
        // label below is filled either way.
        _timer.SetActive(!mailObject.IsFromShop);
        // The time left is divided by 60 to get whole minutes, then split into days, hours and
        // minutes. For example, 90061 gives 1501 minutes, which shows as 1d 1h 1m.
        long timeLeft = _mailStorageModule.GetTimeLeft(mailObject) / 60;
        long days = timeLeft / 1440;
        long hours = (timeLeft % 1440) / 60;
        long minutes = timeLeft % 60;
        _timeLeft.text = string.Format("{0}d {1}h {2}m", days, hours, minutes);

        if (mailObject.IsLootBox)
        {
            Debug.Log(mailObject.ItemId);
            // Maps the mail item to its lootbox config by resource id, then to the shop pack
            // sharing that config's Id. First throws if either lookup finds nothing.
            var correctConfig = Definitions.GetAll<LootboxConfig>().First(x => x.ResID == mailObject.ItemId);
            var correctShopConfig = Definitions.GetAll<ShopResource>().First(x => x.id == correctConfig.Id);
            _getButton.gameObject.SetActive(false);
            _openButton.gameObject.SetActive(true);

            // Listeners are cleared first because the same row can be initialised again, and
            // handlers would otherwise stack.
            _openButton.onClick.RemoveAllListeners();
            _openButton.onClick.AddListener(() =>
            {
                ShopManagerUI.Instance.LootboxBuyWindowUI.OpenFromMail(correctShopConfig);
            });
        }
        else if (IsQuestItem(mailObject.ItemId))
        {
            // Quest items get neither button, so they cannot be claimed from this row.
            _getButton.gameObject.SetActive(false);
            _openButton.gameObject.SetActive(false);
        }
        else
        {
            _getButton.onClick.RemoveAllListeners();
            _getButton.onClick.AddListener(() =>
            {
                _mailStorageModule.RemoveItem(mailObject);
                AddItems(mailObject);
                takeAction();
                PlayGUISound();
            });
            _getButton.gameObject.SetActive(true);
            _openButton.gameObject.SetActive(false);
        }
    }

    void AddItems(MailObject mailObject)
    {
        var playerInventoryModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<PlayerInventoryModule>();
        // Add returns how many units actually fit. For a mail of 10 with room for 7, Add returns
        // 7, analytics records 7 taken and 3 left, and the remaining 3 are added back to mail
        // below with the original time left while a not-enough-space dialog is shown.
        var addedCount = playerInventoryModule.Add(mailObject.ItemId, mailObject.Count.Value);

        var currentCharacterLevel = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>().GetLvl();
        AnalManager.MailObjectGet(mailObject.ItemId, addedCount, mailObject.Count.Value - addedCount, currentCharacterLevel);

        if (addedCount != mailObject.Count.Value)
        {
            _mailStorageModule.AddItem(mailObject.ItemId, mailObject.Count.Value - addedCount, "notEnougSpace", false, _mailStorageModule.GetTimeLeft(mailObject));

            YesNoDialog.Show(
                GameLocalization.Localize("not_enough_space_title_key"),
                GameLocalization.Localize("not_enough_space_description_key"),
                GameLocalization.Localize("ok_key")
            );
        }
    }

    void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)");
    }
}
