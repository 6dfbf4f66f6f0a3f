/*
 * Tests that drive the inventory, HUD and craft screens the way a player would. Each test starts a
 * new player on the home island and fills that player's modules directly. It then opens a screen
 * through SimpleUI, taps slots or invokes button clicks, and checks both the modules and the
 * redrawn widgets. Element finds a slot by storage index and stack index. Storage 0 holds the
 * player's stacks, storage 1 the equipment, keyed by EquipType, and a box uses its registered id.
 */
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Modules;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SharedLogic.Extensions;
using SimpleUI.Craft;
using SimpleUI.Inventory;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// Sharing the "Engine" collection keeps these tests from running in parallel with the other
    /// engine-driven classes, since xunit runs one collection's tests one at a time.
    /// </summary>
    [Collection("Engine")]
    public class InventoryScreensTests : System.IDisposable
    {
        public void Dispose()
        {
            // Runs after every test, pass or fail, because xunit disposes the instance it creates
            // for each test.
            StopHost();
        }

        private static InventoryElement Element(InventoryView view, int storageIndex, int indexOfStack)
        {
            // Passing true includes inactive slots, and `e &&` skips destroyed ones through
            // Unity's null check. Single throws when no slot or more than one slot matches, so a
            // wrong index fails the test at once.
            return view.GetComponentsInChildren<InventoryElement>(true)
                .Single(e => e && e.StorageIndex == storageIndex && e.IndexOfStack == indexOfStack);
        }

        private static void Tap(Component item)
        {
            // Calls the touch handler directly with a blank event instead of going through the
            // event system. The tests below tap two slots in a row to move the picked item onto
            // the second one.
            item.GetComponent<UIGameItemTouchHandler>().OnPointerClick(new PointerEventData());
        }

        // The button a prefab holds under the given field name (placeholder children are named after their fields).
        private static Button ButtonOf(Component screen, string fieldName)
        {
            // First throws when the prefab has no button with that name.
            return screen.GetComponentsInChildren<Button>(true).First(b => b.name == fieldName);
        }

        [Fact]
        public void TheInventoryScreenOpensWithThePlayersStacksAndRedrawsThem()
        {
            var core = StartNewPlayerOnHomeIsland();
            var inventory = core.Get<PlayerInventoryModule>();
            inventory.Add("wood", 5);
            inventory.Add("axe_stone", 1);

            var view = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            view.ShowWtihPlayerDoll();

            Assert.True(view.gameObject.activeInHierarchy);
            // One slot per unit of capacity is drawn for storage 0, empty ones included.
            Assert.Equal(inventory.GetMaxCapacity(), view.GetComponentsInChildren<InventoryElement>(true).Count(e => e.StorageIndex == 0));
            Assert.Equal("wood", Element(view, 0, 0).Item.Id);
            Assert.Equal("axe_stone", Element(view, 0, 1).Item.Id);
            // Only two stacks were added, wood at 0 and the axe at 1, so slot 2 has no item.
            Assert.Null(Element(view, 0, 2).Item);
            Assert.Equal("5", Element(view, 0, 0).GetComponentInChildren<TextMeshProUGUI>(true).text);

            // The module is changed without touching the view, yet the label must go from "5" to
            // "7": the view follows the module's changes.
            inventory.Add("wood", 2);
            Assert.Equal("7", Element(view, 0, 0).GetComponentInChildren<TextMeshProUGUI>(true).text);
        }

        [Fact]
        public void TappingAToolThenTheWeaponSlotEquipsItAndItGoesBackOnlyWhereNothingUnfitComesInstead()
        {
            var core = StartNewPlayerOnHomeIsland();
            var inventory = core.Get<PlayerInventoryModule>();
            var equipment = core.Get<EquipmentModule>();
            inventory.Add("axe_stone", 1);
            inventory.Add("wood", 3);
            var view = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            view.ShowWtihPlayerDoll();

            Tap(Element(view, 0, 0));
            // The helm slot refuses the axe, so the inventory still holds one.
            Tap(Element(view, 1, (int)EquipType.helm));
            Assert.Equal(1, inventory.Count("axe_stone"));

            Tap(Element(view, 0, 0));
            Tap(Element(view, 1, (int)EquipType.weapon));
            Assert.Equal(0, inventory.Count("axe_stone"));
            Assert.Equal("axe_stone", equipment.GetWeaponInfo().Id);
            Assert.Equal("axe_stone", Element(view, 1, (int)EquipType.weapon).Item.Id);

            // The axe cannot swap with wood: the wood would land in the weapon slot.
            Tap(Element(view, 1, (int)EquipType.weapon));
            // Tapping the wood slot asks for a swap, which is refused, so the axe stays equipped.
            Tap(Element(view, 0, 1));
            Assert.True(equipment.IsEquiped("axe_stone"));

            Tap(Element(view, 1, (int)EquipType.weapon));
            // Slot 0 was emptied by equipping, so the axe goes back there and nothing moves into
            // the weapon slot.
            Tap(Element(view, 0, 0));
            Assert.False(equipment.IsEquiped("axe_stone"));
            Assert.Equal("axe_stone", inventory.GetAt(0).ItemId);
        }

        [Fact]
        public void TheUseButtonEquipsThePickedItemInItsSlotAndTakesAnEquippedOneOff()
        {
            var core = StartNewPlayerOnHomeIsland();
            var inventory = core.Get<PlayerInventoryModule>();
            var equipment = core.Get<EquipmentModule>();
            inventory.Add("wood", 3);
            inventory.Add("boots_leather", 1);
            var view = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            view.ShowWtihPlayerDoll();
            // The use button is reached through its rect and later clicked with onClick.Invoke,
            // bypassing raycasts.
            var use = view.GetUseBtnRect().GetComponent<Button>();

            Tap(view.GetRectTransformByName("boots_leather"));
            Assert.True(view.IsSelectedItemByName("boots_leather"));
            use.onClick.Invoke();
            Assert.Equal("boots_leather", equipment.GetInfo().GetEquip(EquipType.boots).ItemId);
            Assert.Equal(0, inventory.Count("boots_leather"));

            Tap(Element(view, 0, 0));
            // Wood fits no equipment slot, so use leaves its count at 3.
            use.onClick.Invoke();
            Assert.Equal(3, inventory.Count("wood"));

            // With the equipped boots picked, use takes them off and back into the inventory.
            Tap(Element(view, 1, (int)EquipType.boots));
            use.onClick.Invoke();
            Assert.False(equipment.IsEquiped("boots_leather"));
            Assert.Equal(1, inventory.Count("boots_leather"));
        }

        [Fact]
        public void TheHudsFastUsageButtonFeedsThePlayerFromTheFastSlotAndCountsDown()
        {
            var core = StartNewPlayerOnHomeIsland();
            var stats = core.Get<PlayerStatsModule>();
            var equipment = core.Get<EquipmentModule>();
            // Hunger is lowered by 50 before eating, and each coconut is then expected to add
            // exactly 20.
            stats.AddHunger(-50);
            var hunger = stats.GetHunger();
            // The coconuts go straight into the equipment's fast slot, which the HUD button counts
            // as "2".
            equipment.Add("coconut", 2);

            var button = SimpleUI.SimpleUI.Instance.Get<UI.PlayerControls.HUDView>().GetComponentInChildren<SimpleUI.FastUsageButton>();
            var tap = button.GetComponentInChildren<Button>(true);
            var count = button.GetComponentInChildren<TextMeshProUGUI>(true);
            Assert.Equal("2", count.text);

            tap.onClick.Invoke();
            Assert.Equal(hunger + 20, stats.GetHunger());
            Assert.Equal("1", count.text);

            // The second tap eats the last coconut: the fast slot empties, the count label hides
            // and the button is disabled.
            tap.onClick.Invoke();
            Assert.True(equipment.GetInfo().GetEquip(EquipType.fastslot).IsEmpty());
            Assert.False(count.gameObject.activeSelf);
            Assert.False(tap.enabled);
        }

        [Fact]
        public void TakeAllEmptiesABoxIntoTheInventoryAndClosesTheScreenOnceTheTutorialIsOver()
        {
            var core = StartNewPlayerOnHomeIsland();
            var storages = core.Get<StoragesModule>();
            var inventory = core.Get<PlayerInventoryModule>();
            // Completed first, since the screen's closing after take-all is tied to the tutorial
            // being over.
            core.Get<TutorialModule>().SetStep(TutorialStep.Completed);
            // Registers a four-slot box, and its returned id is also the storage index its slots
            // carry in the view.
            var box = storages.RegisterStorage(4);
            storages.Add(box, "stone", 6);
            storages.Add(box, "axe_stone", 1);

            var view = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            view.ShowWithOtherStorage(box, "chest_wood");
            Assert.Equal("stone", Element(view, box, 0).Item.Id);
            Assert.Equal("axe_stone", Element(view, box, 1).Item.Id);

            view.GetTakeAllBtnRect().GetComponent<Button>().onClick.Invoke();
            Assert.Equal(6, inventory.Count("stone"));
            Assert.Equal(1, inventory.Count("axe_stone"));
            Assert.True(storages.IsEmpty(box));
            // Take-all empties the box but leaves the screen open on the same frame; it closes
            // within the next 50 frames.
            Assert.True(view.gameObject.activeSelf);

            RunFrames(50);
            Assert.False(view.gameObject.activeSelf);
        }

        [Fact]
        public void ARecipeIsOpenedOnTheCraftScreenForASkillPointAndNotWithoutOne()
        {
            var core = StartNewPlayerOnHomeIsland();
            var craft = core.Get<CraftModule>();
            var skillpoints = core.Get<SkillpointsModule>();
            core.Get<ExperienceModule>().AddExp(100);
            // The 100 experience grants points, and all of them are spent, so the first open
            // attempt has none.
            skillpoints.Consume(skillpoints.GetPoints());
            TapChild(SimpleUI.SimpleUI.Instance.Get<UI.PlayerControls.HUDView>(), "CraftButton");
            // One frame lets the craft screen opened by the HUD button come up before it is
            // fetched.
            EngineLoop.Frame();
            var view = SimpleUI.SimpleUI.Instance.Get<CraftView>();

            // Selects the recipe by id rather than by tapping its list entry.
            view.NotifyOnSelect("pickaxe_stone");
            ButtonOf(view, "_openButton").onClick.Invoke();
            Assert.False(craft.IsRecipeOpened("pickaxe_stone"));

            skillpoints.AddPoints(1);
            ButtonOf(view, "_openButton").onClick.Invoke();
            Assert.True(craft.IsRecipeOpened("pickaxe_stone"));
            // Opening costs the one added point, leaving 0, written 0u because the count is
            // unsigned.
            Assert.Equal(0u, skillpoints.GetPoints());
        }
    }
}
