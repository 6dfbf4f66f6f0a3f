using System;
using System.Linq;
using ConcreteSharedLogic.src.Modules;
using Core.Character.AI;
using Core.Character.FirstPersonHands;
using Core.Environments;
using Core.Interactions;
using Core.Interactions.Concrete;
using CustomInput;
using MiniMap;
using Pathfinding;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI.Inventory;
using SimpleUI.Inventory.Trading;
using SimpleUI.Recipies;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.BuildingTests;
using static Game.Tests.IslandWorldTests;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The tool in hand, the island's animals and the raft's broken workbench, from a new player's start through the HUD and the cheats panel.
    [Collection("Engine")]
    public class IslandToolsAndAnimalsTests : IDisposable
    {
        public void Dispose()
        {
            StopHost();
        }

        private static CheatsManager Cheats()
        {
            // The cheats panel is looked up on every call rather than kept.
            return UnityEngine.Object.FindObjectOfType<CheatsManager>();
        }

        // Picks the item on the cheats panel's list and taps the add button of that name.
        internal static void CheatItems(string itemId, string addButton)
        {
            var list = Cheats().transform.Find("_itemsDropdown").GetComponent<Dropdown>();
            // The option must match the item id's text exactly.
            list.value = list.options.FindIndex(o => o.text == itemId);
            TapChild(Cheats(), addButton);
        }

        // Picks the scene on the cheats panel's list, taps its load button and runs until the player stands there.
        internal static void CheatToScene(string sceneName)
        {
            var list = Cheats().transform.Find("_dropdown").GetComponent<Dropdown>();
            list.value = list.options.FindIndex(o => o.text == sceneName);
            TapChild(Cheats(), "_loadSceneButton");
            // After the scene is reached, one more frame lets its objects start before the test
            // goes on.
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
            // One frame lets the inventory's closing take effect before the caller goes on.
            EngineLoop.Frame();
        }

        [Fact]
        public void TheBoarOfTheIslandsMapIsListedForTheHudAsAnAttackerUntilTheAttackButtonKillsIt()
        {
            StartNewPlayerOnHomeIsland();
            CheatToScene("Island_1");
            // Single requires exactly one unsafe enemy on Island_1 once it has loaded.
            var boar = Assert.Single(UnSafetyInput.UnSafetyEnemyList);
            Assert.True(boar.IsAgressive);
            var mob = boar.GetComponent<IslandMob>();
            Assert.Equal("boar", mob.GetMobID());

            // The player turns round, walks along to the boar and up to it, looks down at it and holds the attack button.
            var player = GameObject.FindWithTag("Player");
            // The player turns until facing within 5 degrees of a yaw of 180.
            Swipe(new Vector2(40f, 0f), () => Math.Abs(Mathf.DeltaAngle(player.transform.eulerAngles.y, 180f)) < 5f);
            var at = boar.transform.position;
            Push(new Vector2(-80f, 0f), () => player.transform.position.x >= at.x, 150);
            // The player stops within 1.2 units along z of the boar, then pitches down to at least
            // 35 degrees.
            Push(new Vector2(0f, 80f), () => player.transform.position.z - at.z <= 1.2f, 150);
            var head = player.GetComponent<FirstPersonControl>().CameraParent;
            Swipe(new Vector2(0f, -40f), () => head.eulerAngles.x >= 35f);
            var attack = CustomButton.AllButtons1["Attack"];
            attack.OnPointerDown(new PointerEventData());
            // The attack button is held for up to 1000 frames. If the boar is not dead by then,
            // the test fails.
            RunUntil(() => mob.IsDead, 1000);
            attack.OnPointerUp(new PointerEventData());

            // Its die controller stops it and marks it dead on the mini map; it is no attacker any more.
            Assert.Empty(UnSafetyInput.UnSafetyEnemyList);
            Assert.False(boar.GetComponent<AIPath>().enabled);
            Assert.False(boar.GetComponent<Collider>().enabled);
            Assert.True(boar.GetComponent<MiniMapReceiver>()._mapUnit._isLockRotation);
        }

        [Fact]
        public void TheRaftsBrokenWorkbenchTakesThePlanksItsTradeAsksAndThenOpensItsRecipes()
        {
            var core = StartNewPlayerOnHomeIsland();
            CheatItems("plank", "_add20");
            CheatToScene("Island_1");
            // Island_1 holds exactly one furniture, the raft's workbench, and it starts broken.
            var workbench = Assert.Single(GameObject.FindGameObjectsWithTag("Furniture")).GetComponent<BoxInteraction>();
            Assert.Equal(FabriqueState.Broken, core.Get<FabriquesModule>().GetConcreteFabriqueinfo(workbench.Id).StateOfFabrique);

            // The player walks round the raft's base to the workbench standing on it and taps the attack button: its repair opens.
            var player = GameObject.FindWithTag("Player");
            // The route goes round the raft's base: right until x reaches 13, back to the
            // workbench's z, then left until it is selected.
            Push(new Vector2(80f, 0f), () => player.transform.position.x >= 13f, 200);
            Push(new Vector2(0f, -80f), () => player.transform.position.z <= workbench.transform.position.z, 200);
            Push(new Vector2(-80f, 0f), () => AbstractInteraction.CurrentSelected == workbench, 200);
            TapAttack();
            var view = SimpleUI.SimpleUI.Instance.Get<InventoryView>();
            // Single requires the trade to ask exactly one kind of item.
            var plank = view.GetComponentInChildren<CommonTradeREqurrementsController>().GetComponentsInChildren<CommonTradeElementWithCount>().Single();

            // The planks it asks go from the inventory to the trade, and its complete button repairs it.
            view.GetRectTransformByName("plank").GetComponent<UIGameItemTouchHandler>().OnPointerClick(new PointerEventData());
            plank.GetComponent<UIGameItemTouchHandler>().OnPointerClick(new PointerEventData());
            // One frame lets the trade take in the planks before complete is tapped.
            EngineLoop.Frame();
            view.GetComponentsInChildren<Button>(true).First(b => b.name == "_completeButton").onClick.Invoke();
            Assert.Equal(6, core.Get<PlayerInventoryModule>().Count("plank"));
            Assert.Equal(FabriqueState.Normal, core.Get<FabriquesModule>().GetConcreteFabriqueinfo(workbench.Id).StateOfFabrique);

            // Repaired, it is a workbench: the attack button at it shows what it makes.
            TapAttack();
            var recipes = SimpleUI.SimpleUI.Instance.Get<ReciepesView>();
            Assert.True(recipes.gameObject.activeInHierarchy);
            // The repaired workbench offers exactly two recipes.
            Assert.Equal(2, recipes.GetComponentsInChildren<OneReciepeView>().Length);
        }
    }
}
