/*
 * Decides when a random island appears on the travel map and on which route. SetRandomIslands
 * collects the islands flagged as random and their configs, and registers those islands with the
 * shared generator module. It then evaluates the grouped conditions, and the first group whose
 * conditions all pass and whose pool head has no spawn time left spawns an island on a free route
 * from the current island. Update re-runs the module's island checks about once a second, but only
 * after SetRandomIslands has set the module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Items;
using UnityEngine;

public class RandomIslandGenerator : MonoBehaviour
{
    private List<ConditionConfig> _configConditions = new List<ConditionConfig>();
    private Dictionary<string, IslandCondition> _islandConditions;
    private List<RandomIslandConfig> _allRandomIslands;
    private List<AreaIsland> _islandOnMap;
    private List<AreaIsland> _randomIslands;
    private RandomIslandsGeneratorModule _randomIslandsGeneratorModule;
    private float _repeatTimer = 0;
    private IslandCondition _tempCondition;

    /// <summary>
    /// Must run before Update can do any work, since it sets the module; returns true only when an
    /// island spawned during this call.
    /// </summary>
    public bool SetRandomIslands()
    {
        _allRandomIslands = Definitions.GetAll<RandomIslandConfig>();
        _islandOnMap = TravelManager.instance.AllIslands;
        _randomIslands = _islandOnMap.FindAll(x => x.IsRandomIsland == true);
        _randomIslandsGeneratorModule = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
            .Get<RandomIslandsGeneratorModule>();
        _randomIslandsGeneratorModule.CheckAllIslands();
        return CheckAllConditions();
    }


    private void Update()
    {
        _repeatTimer += Time.deltaTime;

        // The timer is reset to zero rather than reduced, so time past the one-second mark is
        // dropped.
        if (_repeatTimer <= 1 || _randomIslandsGeneratorModule == null)
        {
            return;
        }

        _randomIslandsGeneratorModule.CheckAllIslands();
        _repeatTimer = 0;
    }

    private bool CheckAllConditions()
    {
        LoadAllConditions();
        SetAllRandomIslands();
        {
            foreach (var islandCond in _islandConditions)
            {
                var conditionQty = 0;
                // Conditions are counted in order and the first failure stops the group, so a
                // group spawns only when every condition passed; an empty list never spawns.
                foreach (var condition in islandCond.Value.Conditions)
                {
                    if (_randomIslandsGeneratorModule.CheckConditionByType(condition) ||
                        _randomIslandsGeneratorModule.CheckTemporaryByType(condition))
                    {
                        conditionQty++;
                    }
                    else
                    {
                        break;
                    }

                    // Spawning waits until the last condition has passed and the pool's first
                    // island has no spawn time left.
                    if (conditionQty != islandCond.Value.Conditions.Count ||
                        _randomIslandsGeneratorModule.GetTimeToSpawnLeft(islandCond.Value.IslandPool[0]) > 0)
                    {
                        continue;
                    }

                    SpawnIsland(islandCond);

                    // At most one island spawns per call.
                    return true;
                }
            }

            return false;
        }
    }

    private void SpawnIsland(KeyValuePair<string, IslandCondition> islandCond)
    {
        if (_allRandomIslands is null)
        {
            throw new Exception("ERROR WHILE FINDING ISLAND FROM POOL");
        }

        var availableRoutes = new List<Route>();
        // The pool's first name picks the config; First throws if no config has that name.
        var masterConfig = _allRandomIslands.First(x => x.IslandName == islandCond.Value.IslandPool[0]);
        availableRoutes.AddRange(TravelManager.instance.GetAllRoutesFromTo(TravelManager.instance.GetCurrentIsland().nameKey,
            masterConfig.IslandName));

        foreach (var route in availableRoutes)
        {
            // A route may run either way, so its end that is not the current island is the target.
            var targetIsland = route.From == TravelManager.instance.GetCurrentIsland().nameKey ? route.To : route.From;

            if (_randomIslandsGeneratorModule.GetIslandActive(targetIsland))
            {
                continue;
            }

            if (_randomIslandsGeneratorModule.GetTimeToSpawnLeft(targetIsland) > 0)
            {
                continue;
            }

            // Example: with CanReachInTime false and a route distance of 50, the duration is 40.
            var spawnDuration = masterConfig.CanReachInTime
                ? masterConfig.LifeTime
                : Mathf.RoundToInt(route.Distance * 0.8f);
            _randomIslandsGeneratorModule.StartRandomIsland(targetIsland, spawnDuration, islandCond.Value.RefreshTimer);
            SimpleUI.SimpleUI.Instance.GetOrCreate<EventIslandShow>().ShowIsland(targetIsland);

            // Only the first free route is used.
            break;
        }
    }

    private void SetAllRandomIslands()
    {
        foreach (var island in _randomIslands)
        {
            _randomIslandsGeneratorModule.SetIsland(island.nameKey);
        }
    }

    private void LoadAllConditions()
    {
        _configConditions = Definitions.GetAll<ConditionConfig>();
        _islandConditions = new Dictionary<string, IslandCondition>();

        {
            foreach (var confCon in _configConditions)
            {
                // Configs that share a ConditionID merge into one IslandCondition, whose pool
                // comes from the first of them.
                if (_islandConditions.ContainsKey(confCon.ConditionID))
                {
                    _tempCondition = _islandConditions.FirstOrDefault(x => x.Key == confCon.ConditionID).Value;
                }
                else
                {
                    _tempCondition = new IslandCondition();
                    _tempCondition.IslandPool = confCon.IslandPool;
                }
                _tempCondition.AddToList(confCon);
                
                // Remove then Add stores the same object again under its ID; for a new ID, Remove
                // does nothing.
                _islandConditions.Remove(confCon.ConditionID);
                _islandConditions.Add(confCon.ConditionID, _tempCondition);
            }
        }
    }
}
