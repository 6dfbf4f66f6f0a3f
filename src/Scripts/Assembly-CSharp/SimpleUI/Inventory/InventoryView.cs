/*
 * Hosts the player's inventory and equipment, set up once in Awake, next to one side panel chosen
 * by the Show methods. Each Show hides all panels first, then turns on its own. Taps come to
 * Touch, which keeps at most one selected item and either moves it onto the next tapped place or
 * selects that place instead. The use button equips or unequips the selected item through the
 * StoragesModule, and selecting also colours matching places on the visible trade panels.
 */
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI.Inventory.Trading;
using SimpleUI.Recipies;
using TMPro;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.Inventory
{
    // The inventory screen: the player's inventory beside the player doll, a box, a fabrique, a trade or the trader's trade.
    public class InventoryView : MonoBehaviour
    {
        public float TakeAllCloseTimeOffset = 0.5f;

        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _useButton;
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private InventoryElementsController _playerInventory;
        [SerializeField] private GameObject _playerDoll;
        [SerializeField] private InventoryElementsController _equipment;
        [SerializeField] private OtherInventory _otherInventory;
        [SerializeField] private CommonTrade _commonTrade;
        [SerializeField] private TradingView _tradingView;
        [SerializeField] private GameObject _equipingAnim;

        private IGameItemReciever _selected;

        private void Awake()
        {
            _closeButton.onClick.AddListener(SimpleUI.Instance.Hide<InventoryView>);
            _useButton.onClick.AddListener(UseSelected);
            // Both panels are built here once; the box, trade and trader panels are set up each
            // time they are shown.
            _playerInventory.Init(new InventoryStorage(InventoryStorage.PlayerInventoryId), SimpleUI.Instance.transform, this);
            _equipment.Init(new InventoryStorage(InventoryStorage.EquipmentId), SimpleUI.Instance.transform, this);
        }

        private void OnDisable()
        {
            // Clearing the selection on hide keeps a stale pick from carrying over when the screen
            // opens again.
            DeselectAll();
        }

        public void ShowWtihPlayerDoll()
        {
            // Every Show method hides all panels first, so only one side panel is ever on.
            HidePanels();
            Show(_playerDoll);
        }

        public void ShowWithOtherStorage(int storageId, string nameKey)
        {
            HidePanels();
            _title.text = GameLocalization.Localize(nameKey);
            _title.gameObject.SetActive(true);
            _otherInventory.ConfigureByStorage(storageId, this);
            Show(_otherInventory.gameObject);
        }

        public void ShowWithTrade(int tradeId, string preBuildId)
        {
            HidePanels();
            _commonTrade.ShowFor(tradeId, preBuildId);
            Show(_commonTrade.gameObject);
        }

        // The trader's trade: what he asks for, taken from the player's inventory, and his reward.
        public void ShowWithTrader()
        {
            HidePanels();
            Show(_tradingView.gameObject);
        }

        // A working fabrique: the player's inventory with what the fabrique makes from it.
        public void ShowWithFabrique(int fabriqueId)
        {
            HidePanels();
            ConcreteFabriqueState fabrique = UnitySharedLogic.Instance.SharedLogic.Get<FabriquesModule>().GetConcreteFabriqueinfo(fabriqueId);
            // No side panel is turned on here. The recipes list opens only when the fabrique
            // exists and some recipe names its factory.
            SimpleUI.Instance.Show<InventoryView>();
            if (fabrique != null && Definitions.GetAll<FabriqueReciepes>().Exists(r => r.FactoryID == fabrique.FactoryId))
            {
                SimpleUI.Instance.GetOrCreate<ReciepesView>().ShowWithFabriques(fabrique.FactoryId);
            }
        }

        public RectTransform GetTakeAllBtnRect()
        {
            return _otherInventory.TakeAllBtnRect;
        }

        public RectTransform GetUseBtnRect()
        {
            return _useButton.GetComponent<RectTransform>();
        }

        public int GetOtherInventoryIndex()
        {
            return _otherInventory.StorageId;
        }

        public RectTransform GetRectTransformByName(string itemId)
        {
            InventoryElement element = _playerInventory.Find(itemId);
            // Null when no stack of the player's inventory holds that item.
            return element != null ? element.GetComponent<RectTransform>() : null;
        }

        public bool IsSelectedItemByName(string itemId)
        {
            return _selected != null && _selected.Item != null && _selected.Item.Id == itemId;
        }

        public RectTransform GetCloseBtnRect()
        {
            return _closeButton.GetComponent<RectTransform>();
        }

        public void PlayEquipingAnim()
        {
            _equipingAnim.SetActive(true);
        }

        public void StopPlayingEquipingAnim()
        {
            _equipingAnim.SetActive(false);
        }

        // A tap on an item: picks it up, or puts the item picked up before where it can go.
        public void Touch(IGameItemReciever touched)
        {
            // The pick is kept before everything is deselected. Tap A then A: nothing is selected.
            // Tap A then B, where B can take A: the item moves. If B refuses: B is selected.
            IGameItemReciever selected = _selected;
            DeselectAll();
            if (selected == null || selected == touched)
            {
                if (selected == null)
                {
                    Select(touched);
                }

                return;
            }

            if (touched.CanRecieve(selected))
            {
                touched.RecieveGameItem(selected);
            }
            else
            {
                Select(touched);
            }
        }

        // The use button: puts the item picked up on the equipment slot of its kind, or takes an equipped one off.
        private void UseSelected()
        {
            // Only inventory stacks can be equipped; a trade place selected here does nothing.
            InventoryElement element = _selected as InventoryElement;
            DeselectAll();
            if (element == null || element.Item == null)
            {
                return;
            }

            StoragesModule storages = UnitySharedLogic.Instance.SharedLogic.Get<StoragesModule>();
            if (element.StorageIndex == InventoryStorage.EquipmentId)
            {
                // An equipped item goes back into the player's inventory.
                storages.AddFrom(InventoryStorage.EquipmentId, InventoryStorage.PlayerInventoryId, element.IndexOfStack);
                return;
            }

            int slot = EquipmentModule.SlotFor(element.Item);
            // A negative slot means the item cannot be equipped, so nothing moves.
            if (slot >= 0)
            {
                storages.Swap(element.StorageIndex, InventoryStorage.EquipmentId, element.IndexOfStack, slot);
            }
        }

        private void Select(IGameItemReciever reciever)
        {
            // An empty place is never selected, so a following tap has nothing to move.
            if (reciever.Item == null)
            {
                return;
            }

            _selected = reciever;
            reciever.SetSelected(true);
            // Colouring is done only on the trade panel that is showing.
            if (_commonTrade.gameObject.activeSelf)
            {
                _commonTrade.Colorise(reciever);
            }

            if (_tradingView.gameObject.activeSelf)
            {
                _tradingView.ColoriseRecievers(reciever);
            }
        }

        private void DeselectAll()
        {
            _selected = null;
            _playerInventory.DeselectAllAtThis();
            _equipment.DeselectAllAtThis();
            _otherInventory.DeselectAll();
            _commonTrade.DeselectAll();
            _tradingView.DeselectAll();
        }

        private void HidePanels()
        {
            _title.gameObject.SetActive(false);
            _playerDoll.SetActive(false);
            _otherInventory.gameObject.SetActive(false);
            _commonTrade.gameObject.SetActive(false);
            _tradingView.gameObject.SetActive(false);
            StopPlayingEquipingAnim();
        }

        private void Show(GameObject panel)
        {
            panel.SetActive(true);
            // The panel is turned on before the screen is shown.
            SimpleUI.Instance.Show<InventoryView>();
        }
    }
}
