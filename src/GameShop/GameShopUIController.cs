/*
 * Runs the in-game shop's tab switching: each tab is a serialized group of GameObjects plus the
 * Toggle that selects it, and only one group is shown at a time. Start opens the inspector-chosen
 * default tab. After that, UI toggles call the Tgl_ handlers or SetTab(int), which all funnel into
 * SetTab(ShopTabType). While the shop is enabled it also sets the ad service's ignore-after-pause
 * flag and shows the free-coins button if one is assigned.
 */
using System;
using System.Collections.Generic;
using Advertise;
using App;
using BiomeEditor;
using GameAnalyticsSDK;
using HelperSystem.Data;
using SimpleJSON;
using Store;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Shop
{
	public class GameShopUIController : AbstractUIController
	{
        public enum ShopTabType
        {
            Resources = 0,
            Coins,
            Armor,
            Weapon,
            Construction
        }


        /// <summary>
        /// One selectable tab: the enum value that identifies it, the Toggle that shows it as
        /// chosen, and the objects it switches on or off together.
        /// </summary>
        [Serializable]
        internal class GameShopTab
        {
            public ShopTabType TabType;
            public Toggle      ToggleView;
            public List<GameObject> ActiveObjects;

            public void SetActive(bool isActive)
            {
                foreach (GameObject o in ActiveObjects)
                {
                    o.SetActive(isActive);
                }
            }
        }

        /// <summary>
        /// The tab whose objects are currently shown. It is null before the first SetTab and after
        /// a request for a type that has no configured tab.
        /// </summary>
        private GameShopTab _currentTab;
        [SerializeField]
        private ShopTabType _defaultTab;
        [SerializeField]
        private List<GameShopTab> _shopTabs;
        [SerializeField]
        private RectTransform _coinsContentView;
        [SerializeField]
        private GameObject _freeCoinsBtn;

        public RectTransform CoinsContentView { get { return _coinsContentView; } }
        #region MonoBehavior
        void Start()
        {
            SetTab(_defaultTab);
        }
        #endregion
        #region Tab Actions
        /// <summary>
        /// Hides the previous tab before looking up the new one. If no tab matches, nothing is left
        /// visible and _currentTab becomes null. _currentTab is assigned before the toggle is
        /// forced on, so a toggle callback that re-enters through a Tgl_ handler hits the first
        /// check and returns.
        /// </summary>
        public void SetTab(ShopTabType type)
        {
            if (_currentTab != null && _currentTab.TabType == type)
            {
                //--already activated!
                return;
            }
            if (_currentTab != null)
            {
                _currentTab.SetActive(false);
            }
            // The first configured tab with this type wins; any duplicates after it are ignored.
            _currentTab = _shopTabs.Find(tab => tab.TabType == type);
            if (_currentTab == null)
            {
                return;
            }
            _currentTab.SetActive(true);
            // Forcing the toggle on keeps the toggle group in sync when the tab was opened from
            // code, for example in Start.
            if (_currentTab.ToggleView.isOn == false)
            {
                _currentTab.ToggleView.isOn = true;
            }
        }
		
        /// <summary>
        /// Lets inspector UnityEvents pass a plain int, which maps to the enum order: 0 is
        /// Resources and 3 is Weapon. A value with no matching tab leaves every tab hidden.
        /// </summary>
        public void SetTab(int id)
        {
            SetTab((ShopTabType)id);
        }
        #endregion

        /// <summary>
        /// Moves the given transform back to its local origin, which resets a content view to its
        /// header position.
        /// </summary>
        public void ScrollToHeader(RectTransform t)
        {
            t.localPosition = Vector3.zero;
        }
        #region Callback
        /// <summary>
        /// The flag stays set for the whole time the shop is enabled. OnDisable clears it again.
        /// </summary>
        private void OnEnable()
        {
            Advertise.AdvertiseService.Instance.SetIgnoreADAfterPause(true);
            UpdateFreeCoinsBtn();
        }
        private void OnDisable()
        {
            Advertise.AdvertiseService.Instance.SetIgnoreADAfterPause(false);
        }
		#endregion
        /// <summary>
        /// This only ever shows the button and never hides it. A missing button reference is
        /// skipped.
        /// </summary>
        private void UpdateFreeCoinsBtn()
        {
            if(_freeCoinsBtn)
            {
                _freeCoinsBtn.SetActive(true);
            }
        }
        #region Toggle Callback
        /// <summary>
        /// The Tgl_ handlers act only when their toggle turns on. The toggle that turns off during
        /// the same switch is ignored, so each switch runs SetTab once.
        /// </summary>
        public void Tgl_showCoinsTab(Toggle toggle)
        {
            if (toggle.isOn)
                SetTab(ShopTabType.Coins);
        }

        public void Tgl_showResourceTab(Toggle toggle)
        {
            if (toggle.isOn)
                SetTab(ShopTabType.Resources);
        }

        public void Tgl_showArmorTab(Toggle toggle)
        {
            if (toggle.isOn)
                SetTab(ShopTabType.Armor);
        }

        public void Tgl_showWeaponTab(Toggle toggle)
        {
            if (toggle.isOn)
                SetTab(ShopTabType.Weapon);
        }

        public void Tgl_showConstructionTab(Toggle toggle)
        {
            if (toggle.isOn)
                SetTab(ShopTabType.Construction);
        }
        #endregion
    }
}
