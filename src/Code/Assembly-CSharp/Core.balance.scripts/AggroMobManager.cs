/*
 * Spawns one aggressive mob at a time on islands whose AggroMobs config matches the current scene
 * name. Setup resets state and subscribes to active-scene changes, which reset it again. Reset
 * loads the config and starts Init, which waits for the Player-tagged object, resolves the mob
 * definition and spawn points, and enables spawning. Update counts time only while no living mob
 * exists, then spawns at the point farthest from the player.
 */
using System.Collections;
using System.Linq;
using ConcreteSharedLogic.src.Items;
using Core.Environments;
using Pathfinding;
using SharedLogic.ConcreteSharedLogic.src.Items;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AggroMobManager : SingletonMonoBehaviour<AggroMobManager>
{
    private GameObject _player;

    private Transform[] _possibleSpawnPoints;
    private float _timer;
    private MobsDef _enemyToSpawn;
    private string _currentScenename;
    private AggroMobs _currentAggroConfig;
    private bool _spawnedOnce;
    private Transform _farestSpawnPoint;
    private AggroIslandMob _currentAggroMob;
    private bool _canSpawn;


    public void Setup()
    {
        Reset();
        SceneManager.activeSceneChanged += ActiveSceneChangedHandler;
    }

    protected override void OnReleaseResource()
    {
        SceneManager.activeSceneChanged -= ActiveSceneChangedHandler;
    }

    private void ActiveSceneChangedHandler(Scene from, Scene to)
    {
        Reset();
    }

    private void Reset()
    {
        // Stopping coroutines first prevents an Init from the previous scene from finishing
        // against the new scene's state.
        StopAllCoroutines();
        _timer = 0;
        _farestSpawnPoint = null;
        _currentAggroMob = null;
        _spawnedOnce = false;
        _canSpawn = false;

        _player = null;
        _enemyToSpawn = null;
        _possibleSpawnPoints = null;
        _currentScenename = SceneNames.CurrentScene;
        _currentAggroConfig = Definitions.GetAll<AggroMobs>().FirstOrDefault(x => x.IslandName == _currentScenename);

        if (_currentAggroConfig != null)
        {
            StartCoroutine(Init());
        }
        else
        {
            Debug.Log($"no aggro config for {_currentScenename}");
        }
    }

    private IEnumerator Init()
    {
        // Polls once per frame until an object tagged Player exists.
        while (_player == null)
        {
            _player = GameObject.FindGameObjectWithTag("Player");
            yield return null;
        }

        // First throws if no MobsDef has the configured EnemyName, which ends this coroutine and
        // leaves spawning disabled.
        _enemyToSpawn = Definitions.GetAll<MobsDef>().First(x => x.Id == _currentAggroConfig.EnemyName);
        _possibleSpawnPoints = GetPossibleSpawnPoints();

        if (_possibleSpawnPoints.Length == 0)
        {
            Debug.LogError($"no spawn points for {_currentScenename}");
            _canSpawn = false;
            yield break;
        }

        _canSpawn = true;
    }

    private Transform[] GetPossibleSpawnPoints()
    {
        GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("AggroMobPoint");
        return spawnPoints.Select(x => x.transform).ToArray();
    }

    private void Update()
    {
        if(!_canSpawn)
            return;
        
        // While the current mob is alive the timer is frozen, so the delay counts from its death.
        if(_currentAggroMob != null && !_currentAggroMob.IsDead)
            return;

        _timer += Time.deltaTime;

        // The first spawn waits SpawnTime and later ones wait SpawnAfterFirst. With values 30 and
        // 60, the first mob appears after 30 seconds and each replacement 60 seconds after the
        // previous one dies.
        if (_timer > (_spawnedOnce ? _currentAggroConfig.SpawnAfterFirst : _currentAggroConfig.SpawnTime))
        {
            float maxDistance = 0;
            foreach (Transform spawnPoint in _possibleSpawnPoints)
            {
                float currentDistance = Vector3.Distance(_player.transform.position, spawnPoint.position);
                // Strictly greater, so among equally distant points the first one found is kept.
                if (currentDistance > maxDistance)
                {
                    _farestSpawnPoint = spawnPoint;
                    maxDistance = currentDistance;
                }
            }

            // Moves the chosen point to the position of the nearest node in the active A* graph.
            var nearest = AstarData.active.GetNearest(_farestSpawnPoint.position);
            var mobObj = Instantiate(Resources.Load(_enemyToSpawn.PrefabName), nearest.position, Quaternion.identity) as GameObject;
            Core.Character.AI.HumanoidInput input = mobObj.GetComponent<Core.Character.AI.HumanoidInput>();
            input.SetAgression(true);
            _currentAggroMob = mobObj.GetComponent<AggroIslandMob>();
            _currentAggroMob.SetMob(_enemyToSpawn);
            _spawnedOnce = true;
            _timer = 0f;
        }
    }
}
