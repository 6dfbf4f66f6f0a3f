/*
 * Shows one item trade chosen by index and name. ShowFor caches ItemsTradeModule, fills the title,
 * image and texts from the matching PreBuilds and GameItem definitions, hands the index to the
 * requirements controller and binds the complete button. Update then polls the module every frame
 * to enable the button and swap its sprite once the trade is completed. _currentTradeIndex is the
 * shared state: -1 means nothing is shown, it is set only by a successful ShowFor and reset in
 * OnDisable, and both Update and the trade-change analytics handler stay idle while it is -1.
 */
using System.Collections.Generic;
using Anal;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using JM.LinqFaster;
using SharedLogic.ConcreteSharedLogic.src.Items;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.Inventory.Trading
{
    public class CommonTrade : MonoBehaviour
    {
        [SerializeField] private CommonTradeREqurrementsController _сommonTradeRуqurrementsController;
        private ItemsTradeModule _itemsTradeModule;
        private Dictionary<int, TradeIteInfo> _info;

        [SerializeField] private Button _completeButton;
        [SerializeField] private Image _buttonImage;
        [SerializeField] private Sprite _grayButton;
        [SerializeField] private Sprite _greenButton;

        [SerializeField] private TextMeshProUGUI TopTItle;
        [SerializeField] private Image ImageOfTradeItem;
        [SerializeField] private TextMeshProUGUI TitleTExtOfTrade;
        [SerializeField] private TextMeshProUGUI DescriptionOfTrade;
        private int _currentTradeIndex = -1;
        private string _currentTradeName;

        
        void Start()
        {
            // Subscribes once for the component's lifetime; the handler filters events itself
            // instead of subscribing per trade.
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.EventManager.SubscribeTo<ItemsTradeChangeEvent>(SendAnalyticsOfChange);
        }

        private void SendAnalyticsOfChange(ItemsTradeChangeEvent obj)
        {
            // Events arrive for every trade, so only changes to the trade currently shown, and
            // still known to the module, are reported with its info, the player level and the
            // scene.
            if(_currentTradeIndex == -1)
                return;
            if(obj.TradeID != _currentTradeIndex)
                return;
      
            if(!SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ItemsTradeModule>().Exist(obj.TradeID))
                return;
            AnalManager.BuildSiteUpdate(_currentTradeName, SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ItemsTradeModule>().GetInfo(obj.TradeID),SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(),SceneNames.CurrentScene);
        }

        private void OnDisable()
        {
            // Resetting to -1 makes Update and SendAnalyticsOfChange ignore the trade until the
            // next ShowFor.
            _currentTradeIndex = -1;
            _completeButton.onClick.RemoveAllListeners();
        }

        public int CurrentTradeIndex => _currentTradeIndex;

        public void ShowFor(int tradeIndx,string tradeName)
        {
            _itemsTradeModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ItemsTradeModule>();

            // An unknown index leaves the view untouched, including the previously shown index and
            // button handler.
            if(!_itemsTradeModule.Exist(tradeIndx))
                return;

            _currentTradeIndex = tradeIndx;
            _currentTradeName = tradeName;

            var concreteBuild =
                Definitions.GetAll<PreBuilds>().FirstF(c=>c.Id == tradeName);
            var item = Definitions.Get<GameItem>(concreteBuild.ProductID);

            TopTItle.text = GameLocalization.Localize(concreteBuild.GetNameKey());
            ImageOfTradeItem.sprite = concreteBuild.GetSprite();
            TitleTExtOfTrade.text = GameLocalization.Localize(item.GetNameKey());
            DescriptionOfTrade.text = GameLocalization.Localize(item.GetDescriptionKey());

            _itemsTradeModule.GetInfo(tradeIndx);

            _сommonTradeRуqurrementsController.Setup(tradeIndx);
            
            // Old listeners are removed first so showing another trade doesn't leave earlier
            // handlers firing on the same button.
            _completeButton.onClick.RemoveAllListeners();
            _completeButton.onClick.AddListener(()=>
            {
                // The lambda captures tradeIndx and tradeName, so it acts on the trade shown when
                // the listener was added; on success it logs completion with the player level and
                // scene and closes InventoryView.
                if (_itemsTradeModule.CompleteTrade(tradeIndx))
                {
                    AnalManager.BuildSiteComplete(tradeName,SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(),SceneNames.CurrentScene);
                    SingletonMonoBehaviour<SimpleUI>.Instance.Hide<InventoryView>();

                }
            });
        }

        private void Update()
        {
            // The -1 check short-circuits before _itemsTradeModule is touched, since that field is
            // only assigned inside ShowFor.
            if (_currentTradeIndex == -1 || !_itemsTradeModule.Exist(_currentTradeIndex))
            {
                _completeButton.enabled = false;
                return;
            }

            var completed = _itemsTradeModule.IsCompleted(_currentTradeIndex);

            _completeButton.enabled = completed;
            _buttonImage.sprite = completed ? _greenButton : _grayButton;
        }


        public void Colorise(IGameItemReciever sender)
        {
            _сommonTradeRуqurrementsController.Colorise(sender);
        }

        public void DeselectAll()
        {
            _сommonTradeRуqurrementsController.DeselectAll();
        }
    }
}
