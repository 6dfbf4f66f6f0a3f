/*
 * Island trader panel. OnEnable caches TradeIslandModule and binds the reward button. When a trade
 * is active, it also fills the trader description and the first reward's icon, hint and count.
 * Update polls the module every frame to switch between the active and inactive panels, and shows
 * the green button sprite once the trade is completed. Drag highlighting is passed through to
 * TradeRequrrementsController.
 */
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src.Modules;
using IngameDebugConsole;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI.HintShower;
using SimpleUI.Reward;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable SpecifyACultureInStringConversionExplicitly

namespace SimpleUI.Inventory.Trading
{
    public class TradingView : MonoBehaviour
    {
        [SerializeField] private GameObject _tradeActive;
        [SerializeField] private GameObject _tradeInActive;
        [SerializeField] private Image _traderImage;
        [SerializeField] private TextMeshProUGUI _traderText;
        [SerializeField] private Button _getRewardButton;
        [SerializeField] private Image _buttonImage;
        [SerializeField] private Sprite _grayButton;
        [SerializeField] private Sprite _greenButton;


        [SerializeField] private Image _resultImage;
        [SerializeField] private ImmediateHintTouch _resulthintTouch;
        [SerializeField] private TextMeshProUGUI _resultCounter;

        [SerializeField] private TradeRequrrementsController _requirementsController;
        
        
        private TradeIslandModule _tradeIslandModule;
        
        private void OnEnable()
        {
            _tradeIslandModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<TradeIslandModule>();

            // Listeners are cleared on each enable so reopening the panel doesn't stack claim
            // handlers.
            _getRewardButton.onClick.RemoveAllListeners();
            _getRewardButton.onClick.AddListener(() =>
            {
                // Rewards are read before GetReward is called. The reward window opens only when
                // GetReward returns true, and it receives that list with Hide<InventoryView> as
                // its last argument.
                var res = _tradeIslandModule.GetCurrRewards();
                if (_tradeIslandModule.GetReward())
                    SingletonMonoBehaviour<SimpleUI>.Instance.GetOrCreate<RewardWindow>()
                        .ShowReward(GameLocalization.Localize("reward_trader_title"),
                        GameLocalization.Localize("reward_trader_description"),
                        GameItem.LoadShopSprite("trader_reward_icon"),
                        res,
                        SingletonMonoBehaviour<SimpleUI>.Instance.Hide<InventoryView>);
            });
            
            
            
            if (_tradeIslandModule.IsActive())
            {
                // The description comes from the TradeConfig whose TradeId equals the module's
                // current trade id, and is localized.
                _traderText.text = GameLocalization.Localize(Definitions.GetAll<TradeConfig>()
                    .Find(c => c.TradeId == _tradeIslandModule.GetTradeId()).Description);
                var reward = _tradeIslandModule.FirstReward();
                var r = Definitions.Get<GameItem>(Definitions.ItemsHashMap[reward.Key]);
                _resulthintTouch.Setup(r,0.6f);
                _resultImage.sprite = r.LoadIcon();
                _resultCounter.text = IntToStringCacher.GetString(reward.Value);
            }
            else
            {
                _traderText.text = GameLocalization.Localize("no_trade_title");
            }
        }

        

        private void Update()
        {
            // Panel state follows IsActive every frame, so a trade that ends while the panel is
            // open swaps to the inactive panel; this class only changes the button sprite and
            // never disables the button.
            if (_tradeIslandModule.IsActive())
            {
                _tradeActive.SetActive(true);
                _tradeInActive.SetActive(false);
                _buttonImage.sprite = _tradeIslandModule.IsCompleted() ? _greenButton : _grayButton;
            }
            else
            {
                _tradeActive.SetActive(false);
                _tradeInActive.SetActive(true);
                // The inactive text is localized again on every frame while no trade is active.
                _traderText.text = GameLocalization.Localize("no_trade_title");
            }
        }

        public void ColoriseRecievers(IGameItemReciever sender)
        {
            _requirementsController.Colorise(sender);
        }

        public void DeselectAll()
        {
            _requirementsController.DeselectAll();
        }
    }
}
