using System;
using SimpleUI.Inventory;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.IslandWorldTests;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The tool in hand, from a new player's start through the HUD and the cheats panel.
    [Collection("Engine")]
    public class IslandToolsAndAnimalsTests : IDisposable
    {
        public void Dispose()
        {
            StopHost();
        }

        private static CheatsManager Cheats()
        {
            return UnityEngine.Object.FindObjectOfType<CheatsManager>();
        }

        // Picks the item on the cheats panel's list and taps the add button of that name.
        internal static void CheatItems(string itemId, string addButton)
        {
            var list = Cheats().transform.Find("_itemsDropdown").GetComponent<Dropdown>();
            list.value = list.options.FindIndex(o => o.text == itemId);
            TapChild(Cheats(), addButton);
        }

        // Picks the scene on the cheats panel's list, taps its load button and runs until the player stands there.
        internal static void CheatToScene(string sceneName)
        {
            var list = Cheats().transform.Find("_dropdown").GetComponent<Dropdown>();
            list.value = list.options.FindIndex(o => o.text == sceneName);
            TapChild(Cheats(), "_loadSceneButton");
            RunUntilScene(sceneName);
            EngineLoop.Frame();
        }

        // Opens the inventory with the HUD's button, picks the item and taps the use button.
        internal static void UseFromTheInventory(string itemId)
        {
            TapChild(SimpleUI.SimpleUI.Instance.Get<HUDView>(), "InventoryButton");
            EngineLoop.Frame();
            var view = SimpleUI.SimpleUI.Instance.Get<InventoryView>();
            view.GetRectTransformByName(itemId).GetComponent<UIGameItemTouchHandler>().OnPointerClick(new PointerEventData());
            view.GetUseBtnRect().GetComponent<Button>().onClick.Invoke();
            view.GetCloseBtnRect().GetComponent<Button>().onClick.Invoke();
            EngineLoop.Frame();
        }
    }
}
