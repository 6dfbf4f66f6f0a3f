using System;
using Core.Character.AI;
using Core.Character.FirstPersonHands;
using Core.Environments;
using CustomInput;
using MiniMap;
using Pathfinding;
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
    // The tool in hand and the island's animals, from a new player's start through the HUD and the cheats panel.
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

        [Fact]
        public void TheBoarOfTheIslandsMapIsListedForTheHudAsAnAttackerUntilTheAttackButtonKillsIt()
        {
            StartNewPlayerOnHomeIsland();
            CheatToScene("Island_1");
            var boar = Assert.Single(UnSafetyInput.UnSafetyEnemyList);
            Assert.True(boar.IsAgressive);
            var mob = boar.GetComponent<IslandMob>();
            Assert.Equal("boar", mob.GetMobID());

            // The player turns round, walks along to the boar and up to it, looks down at it and holds the attack button.
            var player = GameObject.FindWithTag("Player");
            Swipe(new Vector2(40f, 0f), () => Math.Abs(Mathf.DeltaAngle(player.transform.eulerAngles.y, 180f)) < 5f);
            var at = boar.transform.position;
            Push(new Vector2(-80f, 0f), () => player.transform.position.x >= at.x, 150);
            Push(new Vector2(0f, 80f), () => player.transform.position.z - at.z <= 1.2f, 150);
            var head = player.GetComponent<FirstPersonControl>().CameraParent;
            Swipe(new Vector2(0f, -40f), () => head.eulerAngles.x >= 35f);
            var attack = CustomButton.AllButtons1["Attack"];
            attack.OnPointerDown(new PointerEventData());
            RunUntil(() => mob.IsDead, 1000);
            attack.OnPointerUp(new PointerEventData());

            // Its die controller stops it and marks it dead on the mini map; it is no attacker any more.
            Assert.Empty(UnSafetyInput.UnSafetyEnemyList);
            Assert.False(boar.GetComponent<AIPath>().enabled);
            Assert.False(boar.GetComponent<Collider>().enabled);
            Assert.True(boar.GetComponent<MiniMapReceiver>()._mapUnit._isLockRotation);
        }
    }
}
