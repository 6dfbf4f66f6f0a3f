using System;
using Core.Audio;
using Core.Character;
using Core.Character.AI;
using IslandGeneration;
using MiniMap;
using UnityEngine;
using Xunit;
using static Game.Tests.IslandToolsAndAnimalsTests;
using static Game.Tests.IslandWorldTests;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // An animal that flees, spawned by the map of Island_1 in a new player's game as the host starts it.
    [Collection("Engine")]
    public class AnimalAITests : IDisposable
    {
        /// <summary>
        /// Stopping the host lets the next test start a fresh one.
        /// </summary>
        public void Dispose()
        {
            StopHost();
        }

        // A new player's game taken on to Island_1 with the cheats panel: the goat its map puts 6 m behind the player, facing away.
        private static SafetyInput SpawnedAnimal()
        {
            StartNewPlayerOnHomeIsland();
            CheatToScene("Island_1");
            // The goat is the first SafetyInput under the island's map.
            return UnityEngine.Object.FindObjectOfType<IslandMapTool>().GetComponentInChildren<SafetyInput>();
        }

        [Fact]
        public void AnAnimalRunsFromThePlayerWhoComesNearToAPointAndStopsThere()
        {
            var animal = SpawnedAnimal();
            var player = GameObject.FindWithTag("Player");
            // Before the player moves, the goat has not fled, has no target and cannot move.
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
            // The flee point is picked within 50 m of the goat.
            Assert.True(Vector3.Distance(destination.position, animal.transform.position) <= 50f);

            // It runs for that point and, there, gives it up and waits.
            Vector3 point = destination.position;
            float before = Vector3.Distance(point, animal.transform.position);
            RunFrames(5);
            Assert.True(Vector3.Distance(point, animal.transform.position) < before);
            // A destroyed target compares equal to null through Unity's == overload, so this waits
            // for the goat to give up the point.
            RunUntil(() => destination == null, 700);
            Assert.True(Vector3.Distance(point, animal.transform.position) < 1f);
        }

        [Fact]
        public void AnAnimalOutOfSightBeyondTheNearRadiusIsNotStartledUntilItTurnsToThePlayer()
        {
            var animal = SpawnedAnimal();
            RunFrames(3);
            Assert.False(animal.GetFleed());

            // Identity rotation turns the goat to face the player; a single frame is enough for it
            // to notice and flee.
            animal.transform.rotation = Quaternion.identity;
            EngineLoop.Frame();
            Assert.True(animal.GetFleed());
        }

        [Fact]
        public void AKilledAnimalStopsThinkingAndMovingAndShowsDeadOnTheHudsMiniMap()
        {
            var animal = SpawnedAnimal();
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MiniMapMain>()._materialForMiniMapUnit);
            var body = animal.gameObject;
            RunFrames(2);

            // Die acts at once: the checks below run with no frame in between.
            body.GetComponent<IDieController>().Die();
            Assert.False(animal.enabled);
            Assert.False(animal.GetAIPath().enabled);
            Assert.False(body.GetComponent<IslandObjectSoundController>().enabled);
            Assert.True(body.GetComponent<MiniMapReceiver>()._mapUnit._isLockRotation);
        }
    }
}
