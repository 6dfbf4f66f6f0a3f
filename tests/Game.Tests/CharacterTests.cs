using System;
using System.Linq;
using ConcreteSharedLogic.src;
using Core.Character.FirstPersonHands;
using Core.Environments;
using Core.Weapons;
using CustomInput;
using IslandGeneration;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Game.Tests.IslandToolsAndAnimalsTests;
using static Game.Tests.IslandWorldTests;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The player's blows and the mobs' health, in the game the host starts.
    [Collection("Engine")]
    public class CharacterTests : IDisposable
    {
        public void Dispose()
        {
            // Each test starts its own host, so it is stopped here for the next one.
            StopHost();
        }

        [Fact]
        public void TheAxeEquippedOnTheInventoryScreenIsTakenInHandAndTheAttackButtonAtTheCrabDealsItsDamageAndWearsIt()
        {
            StartNewPlayerOnHomeIsland();
            CheatItems("axe_stone", "_add10");
            CheatToScene("Island_1");
            var equipment = UnitySharedLogic.Instance.SharedLogic.Get<EquipmentModule>();
            var player = GameObject.FindWithTag("Player");
            // Before anything is equipped, the melee weapon in hand is the hands.
            Assert.StartsWith("Hands", player.GetComponentInChildren<MeleeWeapon>().name);

            // Equipped, the axe replaces the hands in the right hand, with the axe's damage.
            UseFromTheInventory("axe_stone");
            var weapon = player.GetComponentInChildren<MeleeWeapon>();
            Assert.StartsWith("AxeStone", weapon.name);
            Assert.Equal("RightHand", weapon.transform.parent.name);
            Assert.Equal(10f, weapon.OverridedDamage);
            var crab = UnityEngine.Object.FindObjectOfType<IslandMapTool>().GetComponentsInChildren<IslandMob>().Single(m => m.GetMobID() == "crab");
            var health = crab.GetHealth();

            // The player turns round, walks along to the crab and up to it, looks down at it and holds the attack button.
            WalkUpTo(player, crab);
            var attack = CustomButton.AllButtons1["Attack"];
            attack.OnPointerDown(new PointerEventData());
            // The button is held until the first blow lands, for at most 100 frames.
            RunUntil(() => crab.GetHealth() < health, 100);
            attack.OnPointerUp(new PointerEventData());

            // A first blow at a crab not yet set on the player is a critical one: the axe's damage times its multiplier.
            Assert.Equal(health - 10f * 1.5f, crab.GetHealth());
            // One blow wears the axe from 1 to 0.99, compared to three decimal places.
            Assert.Equal(0.99f, equipment.GetMainWeaponDurabilityNormalized(), 3);
        }

        [Fact]
        public void AMobDiesWhenItsHealthIsSpentAndTakesNoMoreDamage()
        {
            StartNewPlayerOnHomeIsland();
            var mob = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Mobs/Crab")).GetComponent<AggroIslandMob>();
            // One frame so the new crab is set up before it is damaged.
            EngineLoop.Frame();
            Assert.Equal("crab", mob.GetMobID());

            mob.Damage(25f, null);
            Assert.False(mob.IsDead);
            // The two blows of 25 spend the crab's health exactly.
            mob.Damage(25f, null);

            Assert.True(mob.IsDead);
            Assert.Equal(0f, mob.GetHealth());
            Assert.False(mob.CanBeDamaged());
            // Once dead, a third blow leaves the health at 0.
            mob.Damage(25f, null);
            Assert.Equal(0f, mob.GetHealth());
        }
    }
}
