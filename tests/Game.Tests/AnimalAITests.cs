using System;
using Core.Audio;
using Core.Character;
using Core.Character.AI;
using MiniMap;
using Pathfinding;
using UnityEngine;
using Xunit;
using static Game.Tests.IslandWorldTests;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // An animal that flees, on the first island of a new player's game as the host starts it.
    [Collection("Engine")]
    public class AnimalAITests : IDisposable
    {
        public void Dispose()
        {
            StopHost();
        }

        // An animal that flees, at that distance behind the player and facing away:
        // its components in place before it wakes, as a scene holds it.
        private static SafetyInput CreateAnimalBehind(GameObject player, float distance)
        {
            var animal = new GameObject("Animal");
            animal.SetActive(false);
            animal.transform.position = player.transform.position - new Vector3(0f, 0f, distance);
            animal.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            animal.AddComponent<Animator>();
            animal.AddComponent<AIPath>();
            animal.AddComponent<AIDestinationSetter>();
            var input = animal.AddComponent<SafetyInput>();
            animal.SetActive(true);
            return input;
        }

        [Fact]
        public void AnAnimalRunsFromThePlayerWhoComesNearToAPointAndStopsThere()
        {
            StartNewPlayerOnHomeIsland();
            var player = GameObject.FindWithTag("Player");
            var animal = CreateAnimalBehind(player, 6f);
            RunFrames(3);
            Assert.False(animal.GetFleed());
            Assert.Null(animal.GetDestSetter().target);
            Assert.False(animal.GetAIPath().canMove);

            // The player walks back up to it with the joystick.
            Push(new Vector2(0f, -80f), () => animal.GetFleed(), 60);
            Assert.True(Vector3.Distance(player.transform.position, animal.transform.position) < 3f);
            Assert.True(animal.GetAIPath().canMove);
            var destination = animal.GetDestSetter().target;
            Assert.NotNull(destination);
            Assert.True(Vector3.Distance(destination.position, animal.transform.position) <= 50f);

            // It runs for that point and, there, gives it up and waits.
            Vector3 point = destination.position;
            float before = Vector3.Distance(point, animal.transform.position);
            RunFrames(5);
            Assert.True(Vector3.Distance(point, animal.transform.position) < before);
            RunUntil(() => destination == null, 700);
            Assert.True(Vector3.Distance(point, animal.transform.position) < 1f);
        }

        [Fact]
        public void AnAnimalOutOfSightBeyondTheNearRadiusIsNotStartledUntilItTurnsToThePlayer()
        {
            StartNewPlayerOnHomeIsland();
            var animal = CreateAnimalBehind(GameObject.FindWithTag("Player"), 5f);
            RunFrames(3);
            Assert.False(animal.GetFleed());

            animal.transform.rotation = Quaternion.identity;
            EngineLoop.Frame();
            Assert.True(animal.GetFleed());
        }

        [Fact]
        public void AKilledAnimalStopsThinkingAndMovingAndShowsDeadOnTheHudsMiniMap()
        {
            StartNewPlayerOnHomeIsland();
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MiniMapMain>()._materialForMiniMapUnit);
            var animal = CreateAnimalBehind(GameObject.FindWithTag("Player"), 20f);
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
