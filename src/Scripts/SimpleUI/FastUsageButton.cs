/*
 * Quick-use slot button. It shows the item in the fastslot equipment, with a count for
 * consumables, and clicking it uses that slot and plays a GUI sound. It redraws on enable and on
 * every FastUsageSlotChangeEvent, and stays subscribed only while enabled.
 */
using ConcreteSharedLogic;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
   public class FastUsageButton : MonoBehaviour
   {
      [SerializeField] private Sprite _defaultIcon;
      [SerializeField] private Image _icon;
      [SerializeField] private TextMeshProUGUI _countText;
      [SerializeField] private Button _button;

      private EquipmentModule _equipmentModule;
      
      private void Awake()
      {
         _equipmentModule = UnitySharedLogic.Instance.SharedLogic.Get<EquipmentModule>();
         // Unity runs Awake before OnEnable, so the module is fetched before the first Redraw, and
         // the click listeners are added only once per object.
         _button.onClick.AddListener(_equipmentModule.UseFastUsageSlot);
         _button.onClick.AddListener(PlayGUISound);
      }

      private void OnEnable()
      {
         UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<FastUsageSlotChangeEvent>(FastUsageSlotChangedHandler);
         // Redrawing on enable picks up any slot changes missed while unsubscribed.
         Redraw();
      }
      
      private void OnDisable()
      {
           UnitySharedLogic.Instance.SharedLogic.EventManager.UnSubscribeTo<FastUsageSlotChangeEvent>(FastUsageSlotChangedHandler);
      }
      
      private void FastUsageSlotChangedHandler(FastUsageSlotChangeEvent eventData)
      {
         Redraw();
      }
      
      private void Redraw()
      {
         GameItemsStack item = _equipmentModule.GetInfo().GetEquip(EquipType.fastslot);
         
         if (item.IsEmpty())
         {
            _icon.sprite = _defaultIcon;
            _countText.gameObject.SetActive(false);
            // Disabling the Button component blocks clicks while the slot is empty.
            _button.enabled = false;
         }
         else
         {
            GameItem gameItem = item.Item;
            _icon.sprite = gameItem.LoadIcon();
            _button.enabled = true;
            
            // This is an exact type match, so subclasses of Consumables get no count.
            if (gameItem.GetType() == typeof(Consumables))
            {
               _countText.gameObject.SetActive(true);
               // The stack count is truncated to int before the cached string is fetched.
               _countText.text = IntToStringCacher.GetString((int)item.Count);
            }
            else
            {
               _countText.gameObject.SetActive(false);
            }
         }
      }

      private void PlayGUISound()
      {
         MasterAudio.PlaySound("GUI (1)");
      }
   }
}
