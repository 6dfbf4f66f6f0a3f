/*
 * Lets the player view a storage and take everything from it into their own inventory.
 * ConfigureByStorage records the storage id, wires the take-all button and starts the element
 * controller for that storage. Once storage is emptied and the tutorial is complete, the inventory
 * closes after the view's configured delay. If items remain, an inventory-full notification is
 * shown instead. OnDisable removes the button listeners and clears the elements, so the view must
 * be configured again each time it is re-enabled.
 */
using System.Collections;
using ConcreteSharedLogic.src;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UI.Data;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SimpleUI.Inventory
{
    public class OtherInventory : MonoBehaviour
    {
        public int StorageId;
        
        [SerializeField] private Button _takeAllButton;
        [SerializeField] private TextMeshProUGUI _storgaeName;
        [SerializeField] private InventoryElementsController _inventoryElementsController;
        [SerializeField] private NotificationView _notif;
        [SerializeField] private NotificationViewData _inventoryFullNotifData;

        public void ConfigureByStorage(int storageId, InventoryView inventoryView)
        {
            StorageId = storageId;

            // The lambda captures storageId and inventoryView. Listeners are removed only in
            // OnDisable.
            _takeAllButton.onClick.AddListener(() =>
            {
                UnitySharedLogic.Instance.SharedLogic.Get<StoragesModule>().TakeAllFromToPlayerInventory(storageId);
                
                if(UnitySharedLogic.Instance.SharedLogic.Get<StoragesModule>().IsEmpty(storageId))
                {
                    if (UnitySharedLogic.Instance.SharedLogic.Get<TutorialModule>().IsTutorialCompleted())
                    {
                        // Stopping earlier coroutines means repeated presses restart the close
                        // delay instead of queuing several hides.
                        StopAllCoroutines();
                        StartCoroutine(CloseAfterTimeOffset(inventoryView.TakeAllCloseTimeOffset));
                    }
                }
                else
                {
                    SetInventoryFullNotification();
                }
            });
            _inventoryElementsController.Init(new InventoryStorage(storageId), SimpleUI.Instance.transform, inventoryView);
        }
        
        private IEnumerator CloseAfterTimeOffset(float timeOffset)
        {
            // WaitForSeconds counts scaled game time, so the delay stretches if the time scale is
            // reduced.
            yield return new WaitForSeconds(timeOffset);
            SimpleUI.Instance.Hide<InventoryView>();
        }

        public RectTransform TakeAllBtnRect => _takeAllButton.GetComponent<RectTransform>();

        private void OnDisable()
        {
            _takeAllButton.onClick.RemoveAllListeners();
            // Clearing here pairs with the Init call in ConfigureByStorage.
            _inventoryElementsController.Clear();
        }

        public void DeselectAll()
        {
            _inventoryElementsController.DeselectAllAtThis();
        }
        
        private void SetInventoryFullNotification()
        {
            _notif.Show(_inventoryFullNotifData, GameLocalization.Localize("inventory_is_full"));
        }
    }
}
