using Core.Audio;
using Core.Character;
using Core.Character.AI;
using MiniMap;
using Pathfinding;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class AnimalAITests
    {
        // An animal that flees, as its prefab has it: its components in place before it wakes.
        private static SafetyInput CreateAnimal(Vector3 position)
        {
            var animal = new GameObject("Animal");
            animal.SetActive(false);
            animal.transform.position = position;
            animal.AddComponent<Animator>();
            animal.AddComponent<AIPath>();
            animal.AddComponent<AIDestinationSetter>();
            var input = animal.AddComponent<SafetyInput>();
            animal.SetActive(true);
            return input;
        }

        [Fact]
        public void AnAnimalRunsFromThePlayerWhoComesNearAndPicksAnotherPointWhenItCannotGetAway()
        {
            EngineLoop.Reset();
            var animal = CreateAnimal(Vector3.zero);
            RunFrames(3);
            Assert.False(animal.GetFleed());
            Assert.Null(animal.GetDestSetter().target);
            Assert.False(animal.GetAIPath().canMove);

            CreatePlayer().transform.position = new Vector3(0f, 0f, 2f);
            EngineLoop.Frame();
            Assert.True(animal.GetFleed());
            Assert.True(animal.GetAIPath().canMove);
            var destination = animal.GetDestSetter().target;
            Assert.NotNull(destination);
            Assert.True(Vector3.Distance(destination.position, Vector3.zero) <= 50f);

            // The stand-in path does not move it: after a second of standing it gives that point up and runs for another.
            RunFrames((int)System.Math.Ceiling(1f / Time.deltaTime) + 3);
            Assert.True(destination == null);
            Assert.True(animal.GetFleed());
            Assert.NotNull(animal.GetDestSetter().target);
        }

        [Fact]
        public void AnAnimalOutOfSightBeyondTheNearRadiusIsNotStartled()
        {
            EngineLoop.Reset();
            var animal = CreateAnimal(Vector3.zero);
            CreatePlayer().transform.position = new Vector3(0f, 0f, -5f);
            RunFrames(3);
            Assert.False(animal.GetFleed());

            animal.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            EngineLoop.Frame();
            Assert.True(animal.GetFleed());
        }

        [Fact]
        public void AKilledAnimalStopsThinkingAndMovingAndShowsDeadOnTheMiniMap()
        {
            EngineLoop.Reset();
            var miniMap = Placeholders.Create<MiniMapMain>();
            miniMap._materialForMiniMapUnit = Resources.Load<Material>("Materials/MiniMapUnit");
            var animal = CreateAnimal(Vector3.zero);
            var body = animal.gameObject;
            body.AddComponent<MiniMapReceiver>();
            body.AddComponent<IslandObjectSoundController>();
            var dieController = body.AddComponent<SafetyAnimalDieContorller>();
            RunFrames(2);

            ((IDieController)dieController).Die();
            Assert.False(animal.enabled);
            Assert.False(animal.GetAIPath().enabled);
            Assert.False(body.GetComponent<IslandObjectSoundController>().enabled);
            Assert.True(body.GetComponent<MiniMapReceiver>()._mapUnit._isLockRotation);
        }
    }
}
