/*
 * Upgrade interaction for a building. When enabled, it registers under InteractionType.Upgrade and
 * takes the upgrade panel from the scene's BuildingShower. Selecting it shows the next-level
 * BuildItem for its build type in that panel. Upgrade checks and spends resources and then builds
 * the next level, while Remove defers to IRemovable unless furniture is inside. Run does nothing.
 */
using Core.Building;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UI.PlayerControls;
using UnityEngine;

namespace Core.Interactions.Concrete
{
    public class BuildInteraction : AbstractInteraction
    {
        private UpgradeUnitUI _upgradeUnitUI;

        [SerializeField] private BuildType _buildType;

        private BuildItem _buildItem;

        protected override void OnEnable()
        {
            // Must come before base.OnEnable, which registers this object under _interactionType.
            _interactionType = InteractionType.Upgrade;
            
            base.OnEnable();
            
            _upgradeUnitUI = FindObjectOfType<BuildingShower>().UpgradeUI;
        }

        public override void Run(GameObject interactor)
        {
        }

        public override void SetSelected(bool isSelected)
        {
            base.SetSelected(isSelected);
            
            BuildItem item = null;

            var items = Definitions.GetAll<BuildItem>();
            BuildUnit unit = GetComponent<BuildUnit>();
            // Picks the first BuildItem whose level is one above the unit's current level and
            // whose type matches; for example, a level 2 unit gets the level 3 item. The result is
            // null when none exists.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Level != unit.GetLevel() + 1) continue;
                if (items[i].BuildType != _buildType) continue;
                item = items[i];
                break;
            }

            if (_upgradeUnitUI != null && isSelected)
            {
                _upgradeUnitUI.Init(item);
            }
            else if (_upgradeUnitUI != null && !isSelected)
            {
                // Deselecting clears the panel by passing null.
                _upgradeUnitUI.Init(null);
            }
        }

        public void Upgrade()
        {
            _buildItem = null;
            BuildUnit unit = GetComponent<BuildUnit>();
            var items = Definitions.GetAll<BuildItem>();
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Level != unit.GetLevel() + 1) continue;
                if (items[i].BuildType != _buildType) continue;
                _buildItem = items[i];
                break;
            }

            // No next-level item means the building is fully upgraded.
            if (_buildItem == null)
            {
                HUDView.Notify(GameLocalization.Localize("buildingUI_upgradeFull"));
                return;
            }

            var resources = _buildItem.Resources;
            // Every resource is checked before any is removed, so a shortfall in one leaves the
            // inventory untouched.
            foreach (var pair in resources)
            {
                if (UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Count(pair.Key) >= pair.Value)
                    continue;
                HUDView.Notify(GameLocalization.Localize("buildingUI_NotEnought"));
                return;
            }

            foreach (var pair in resources)
            {
                UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Remove(pair.Key, pair.Value);
            }

            unit.Build();
            // Reselecting refreshes the panel with the item for the new level.
            SetSelected(true);
        }

        public void DestroyThis()
        {
            Destroy(gameObject);
        }

        public void Remove()
        {
            // The search includes inactive children, so hidden furniture also blocks removal.
            FurnUnit furnUnit = GetComponentInChildren<FurnUnit>(true);
            if (furnUnit != null)
            {
                HUDView.Notify(GameLocalization.Localize(GameLocalization.Localize("buildingUI_CantRemoveBuild")));
                return;
            }
            
            IRemovable removable = GetComponent<IRemovable>();
            if (removable == null) return;
            removable.Remove();
        }
    }
}
