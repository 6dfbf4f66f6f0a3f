using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using Core.Character;
using Core.Character.FirstPersonHands;
using Core.Character.InputSpace;
using Core.Environments;
using Core.Stats;
using Core.Weapons;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class CharacterTests
    {
        [Fact]
        public void TheStatsTickerLowersHungerAndThirstOverFrames()
        {
            var core = StartFresh().SharedLogic;
            core.Get<TutorialModule>().SetStep(TutorialStep.Completed);
            var player = CreatePlayer(typeof(Animator), typeof(SharedLogicPlayerStats), typeof(StatsTicker));
            var stats = player.GetComponent<SharedLogicPlayerStats>();
            var hunger = stats.GetHunger();
            var thirst = stats.GetThirst();

            RunFrames(10);
            Assert.Equal(hunger, stats.GetHunger());

            while (Time.time < 16f)
            {
                EngineLoop.Frame();
            }

            Assert.Equal(hunger - 1, stats.GetHunger());
            Assert.Equal(thirst - 1, stats.GetThirst());
            Assert.Equal(hunger - 1, core.Get<PlayerStatsModule>().GetHunger());
        }

        [Fact]
        public void TheStatsTickerWaitsForTheTutorialToEnd()
        {
            var core = StartFresh().SharedLogic;
            var player = CreatePlayer(typeof(Animator), typeof(SharedLogicPlayerStats), typeof(StatsTicker));
            var hunger = core.Get<PlayerStatsModule>().GetHunger();

            while (Time.time < 16f)
            {
                EngineLoop.Frame();
            }

            Assert.False(core.Get<TutorialModule>().IsTutorialCompleted());
            Assert.Equal(hunger, player.GetComponent<SharedLogicPlayerStats>().GetHunger());
        }

        // The sphere cast of the blow finds no collider here, so the test makes the two calls of the blow
        // that lands: the target's Damage and the weapon's OnAttack.
        [Fact]
        public void AMeleeBlowOnAMobDamagesItAndWearsTheWeapon()
        {
            var core = StartFresh().SharedLogic;
            var equipment = core.Get<EquipmentModule>();
            Assert.Equal(1, equipment.Add("axe_stone", 1));

            var player = Placeholders.Create<FirstPersonControl>().gameObject;
            player.AddComponent<FPCharacterAttacker>();
            var weaponObject = new GameObject("axe_stone");
            weaponObject.SetActive(false);
            weaponObject.transform.SetParent(player.transform);
            var weapon = weaponObject.AddComponent<MeleeWeapon>();
            weapon.IsPlayer = true;
            weapon.OnAttack = new AttackEvent();
            weapon.OnUse = new InteractEvent();
            weaponObject.SetActive(true);
            Assert.Equal(10f, weapon.OverridedDamage);

            var mob = Placeholders.Create<AggroIslandMob>();
            mob.SetMob(Definitions.Get<MobsDef>("crab"));
            Core.IDamageable target = mob;
            Assert.True(target.CanBeDamaged());

            target.Damage(weapon.OverridedDamage, player);
            weapon.OnAttack.Invoke(mob.gameObject, weapon.OverridedDamage);

            Assert.Equal(20f, mob.GetHealth());
            Assert.Equal(0.99f, equipment.GetMainWeaponDurabilityNormalized(), 3);
        }

        [Fact]
        public void AMobDiesWhenItsHealthIsSpentAndTakesNoMoreDamage()
        {
            StartFresh();
            var mob = Placeholders.Create<AggroIslandMob>();
            mob.SetMob(Definitions.Get<MobsDef>("crab"));

            mob.Damage(25f, null);
            Assert.False(mob.IsDead);
            mob.Damage(25f, null);

            Assert.True(mob.IsDead);
            Assert.Equal(0f, mob.GetHealth());
            Assert.False(mob.CanBeDamaged());
            mob.Damage(25f, null);
            Assert.Equal(0f, mob.GetHealth());
        }

        [Fact]
        public void AMobsBlowHurtsThePlayerUntilThePlayerDies()
        {
            StartFresh();
            Placeholders.Create<SimpleUI.SimpleUI>();
            var stats = Placeholders.Create<SharedLogicPlayerStats>();
            stats.gameObject.AddComponent<Animator>();
            stats.gameObject.AddComponent<PlayerAutoHarvester>();
            var receiver = stats.gameObject.AddComponent<DamageReceiver>();
            EngineLoop.Frame();
            var mob = Placeholders.Create<AggroIslandMob>();
            mob.SetMob(Definitions.Get<MobsDef>("shark"));
            var health = stats.GetHealth();

            receiver.Damage(mob.DamageOfMob, mob.gameObject);
            Assert.Equal(health - mob.DamageOfMob, stats.GetHealth());

            stats.HeroDie();
            var dyingHealth = stats.GetHealth();
            Assert.False(receiver.CanBeDamaged());
            receiver.Damage(mob.DamageOfMob, mob.gameObject);
            Assert.Equal(dyingHealth, stats.GetHealth());
        }

        [Fact]
        public void ThePlayersDeathIsRegisteredAndTheDeadPopUpResurrectsForABlackMark()
        {
            var core = StartFresh().SharedLogic;
            var inventory = core.Get<PlayerInventoryModule>();
            var islands = core.Get<IslandObjectsModule>();
            var marks = core.Get<BlackMarkModule>();
            inventory.Add("wood", 5);
            Placeholders.Create<SimpleUI.SimpleUI>();
            var stats = Placeholders.Create<SharedLogicPlayerStats>();
            var player = stats.gameObject;
            player.AddComponent<Animator>();
            player.AddComponent<StatsTicker>();
            player.AddComponent<PlayerAutoHarvester>();
            EngineLoop.Frame();

            var deaths = 0;
            islands.OnDeathRegistration += () => deaths++;
            islands.EnterIsland("Island_1");
            player.transform.position = new Vector3(1, 2, 3);

            stats.HeroDie();

            Assert.True(stats.IsDied());
            Assert.False(player.GetComponent<PlayerAutoHarvester>().enabled);
            var dieInfo = islands.GetDieInfo();
            Assert.Equal("Island_1", dieInfo.IslandName);
            Assert.Equal(new Vector3(1, 2, 3), dieInfo.DieCoords.ToVector3());
            Assert.Equal(1, deaths);
            Assert.True(core.Get<StatisticModule>().GetTempStats(TemporaryStats.IsDeadLastTime, "Island_1"));
            Assert.Equal(0, inventory.Count("wood"));
            Assert.Equal(5, core.Get<StoragesModule>().Count(dieInfo.InventoryId, "wood"));
            Assert.InRange(islands.GetSecondsForCorpAlive(), IslandObjectsModule.CorpseLifeTimeSeconds - 2, IslandObjectsModule.CorpseLifeTimeSeconds);

            var popUp = SimpleUI.SimpleUI.Instance.GetOrCreate<DeadPopUp>();
            popUp.Show();
            popUp.RespawnForMarks();
            Assert.NotNull(islands.GetDieInfo());
            marks.AddMark(1);
            popUp.RespawnForMarks();

            Assert.Equal(0, marks.GetMarksAmount());
            Assert.Null(islands.GetDieInfo());
            Assert.Equal(5, inventory.Count("wood"));
            Assert.False(core.Get<StoragesModule>().Contains(dieInfo.InventoryId));
        }

        [Fact]
        public void ThePlayerMovesWithTheEquipmentsSpeed()
        {
            var core = StartFresh().SharedLogic;
            var player = CreatePlayer(typeof(CharacterController), typeof(CharacterMover));
            var mover = player.GetComponent<CharacterMover>();
            Assert.True(mover.IsPlayer);

            mover.SetMoveInputs(new Vector2(0f, 1f), player.transform.position + Vector3.forward, false);
            var start = player.transform.position.z;
            var startTime = Time.time;
            RunFrames(10);
            var baseDistance = player.transform.position.z - start;
            Assert.Equal((Time.time - startTime) * EquipmentModule.BasePlayerSpeed / 20f, baseDistance, 3);

            core.Get<EquipmentModule>().Add("boots_leather", 1);
            start = player.transform.position.z;
            RunFrames(10);

            Assert.Equal(baseDistance * 25f / 20f, player.transform.position.z - start, 3);
        }
    }
}
