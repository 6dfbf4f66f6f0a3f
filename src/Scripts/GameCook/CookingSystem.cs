/*
 * Shows the selected cooking recipe and a cooking pot's temperature in the UI, and turns a cook
 * button press into a game event. SetInfo stores the chosen slot and fills the name, image and
 * time fields from its first item. CookButton later reads that same slot, so SetInfo must run
 * first or the button shows an error. Pot temperature arrives through the CookingPot trigger
 * event, which is hooked only while the component is enabled.
 */
using System;
using JetBrains.Annotations;
using ObjectPool;
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace GameCook
{
    [ExecuteInEditMode]
    public class CookingSystem : MonoBehaviour
    {
        /// <summary>
        /// Holds the last instance whose Awake ran; with ExecuteInEditMode this also happens in the
        /// editor.
        /// </summary>
        public static CookingSystem instance;

        [SerializeField] private InventoryDB DB;
        [SerializeField] Text firetext;
        [SerializeField] Text itemName;
        [SerializeField] Image itemImage;
        [SerializeField] Text temperatureText;
        [SerializeField] Image temperatureFill;
        [SerializeField]
        private Transform craftRoot;
        public GameItems.DB_Core activeCookingSlot;

        public GameObject prefab;

        void Awake ()
        {
            instance = this;
        }

        void OnEnable()
        {
            // Paired with the removal in OnDisable so repeated enable cycles do not stack
            // handlers.
            CookingPot.onCookingTriggerEnter += SetCookingPotInfo;
        }

        void OnDisable()
        {
            CookingPot.onCookingTriggerEnter -= SetCookingPotInfo;
        }

        private void SetCookingPotInfo(CookingPot e)
        {
            temperatureFill.fillAmount = e.Warm.Percents;
            temperatureText.text = e.Warm.Percents.ToString();
        }

        public void CookButton()
        {
            if (activeCookingSlot != null)
            {
                Debug.LogError(activeCookingSlot.items[0].id);
                GameEvents.EventManager.Instance.OnCookButton(activeCookingSlot.items[0].id);
            }
            else
            {
                ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.EmptyCraftRecepie);
            }
                
            

        }

        public void SetInfo(GameItems.DB_Core item)
        {
            activeCookingSlot = item;
            InventoryDB.Instance.RemovingSlots(craftRoot);
            // Only the first entry of item.items is read here and below; an empty list throws at
            // this line.
            itemName.text = Localization.GetItemName(GameItems.DB_Core.IdToName(item.items[0].id));


            itemImage.sprite = GameItems.DB_Core.GetItemSprite(item.items[0].id);
            itemImage.color = Color.white;
            firetext.text = BalanceManager.GetItemData(item.items[0].id).craftTime.ToString();
        }
    }

}
