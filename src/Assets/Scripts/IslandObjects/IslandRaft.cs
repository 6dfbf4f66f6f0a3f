/*
 * A raft on an island that offers the return to the world map and guides the player to itself. On
 * start it cycles its colliders. During the home location's unfinished start quest, it waits for
 * the quest to be taken, then places a marker arrow and redraws a path to the raft every
 * _wayRedrawPeriod seconds. The "Raft" button draws the same path on demand, and the player
 * entering the trigger is asked whether to leave the island.
 */
using System.Collections;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.Modules;
using Core;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UnityEngine;

public class IslandRaft : MonoBehaviour
{
    [SerializeField] private GameObject Arrow;
    [SerializeField] private Color _startTransitionColor;

    private GameObject _playerObj;
    private GameObject _wayNotifObj;
    private WayNotifier _wayNotif;
    [SerializeField] private float _wayRedrawPeriod = 15f;

    private IEnumerator Start()
    {
        // Each collider, including those on inactive children, is switched off for one frame and
        // then on again, one at a time, so N colliders take N frames before the quest checks
        // below.
        var colls = GetComponentsInChildren<Collider>(true);
        foreach (var item in colls)
        {
            item.enabled = false;
            yield return null;
            item.enabled = true;
        }

        var islandObjectsModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<IslandObjectsModule>();

        yield return new WaitForSeconds(1);

        var questModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<QuestModule>();
        var waitForSecond = new WaitForSeconds(1f);
        const string questId = "start_quest";
        // The guide appears only in "HomeLocation", before the first island exit and while
        // "start_quest" is not completed; otherwise Start ends here.
        if (SceneNames.CurrentScene == "HomeLocation" &&
            islandObjectsModule.IsFirstIslandExitted() == false &&
            questModule.GetQuestState(QuestModule.QuestParameterType.IsCompleted, questId) == false)
        {
            // Polls once a second until the quest is taken.
            while (questModule.GetQuestState(QuestModule.QuestParameterType.IsTaken, questId) == false)
            {
                yield return waitForSecond;
            }

            InstantiateTarget();
            InitWay();
        }
    }

    private void Update()
    {
        // The lookup throws every frame if no "Raft" button is registered; the path is drawn the
        // frame after release.
        if (CustomInput.CustomButton.AllButtons1["Raft"].GetButtonUp())
        {
            // Update and DrawWay share _wayNotifObj, so each new path replaces the previous one.
            if (_wayNotifObj != null)
                Destroy(_wayNotifObj);

            _playerObj = GameObject.FindGameObjectWithTag("Player");
            _wayNotifObj = Instantiate(Resources.Load<GameObject>("WayNotifier"));
            _wayNotif = _wayNotifObj.GetComponent<WayNotifier>();
            _wayNotif.ShowWay(_playerObj.transform.position, transform.position, 3f, 10f, false);
        }
    }

    private void InitWay()
    {
        StartCoroutine(DrawWay(_wayRedrawPeriod));
    }

    private IEnumerator DrawWay(float period)
    {
        while (true)
        {
            if (_wayNotifObj != null)
                Destroy(_wayNotifObj);

            _playerObj = GameObject.FindGameObjectWithTag("Player");
            _wayNotifObj = Instantiate(Resources.Load<GameObject>("WayNotifier"));
            _wayNotif = _wayNotifObj.GetComponent<WayNotifier>();
            _wayNotif.ShowWay(_playerObj.transform.position, transform.position, 3f, 10f, false);

            yield return new WaitForSeconds(period);
        }
    }

    private void InstantiateTarget()
    {
        var go = Instantiate(Arrow).transform;
        // The arrow floats 12 units above the raft at twice its prefab scale.
        go.position = transform.position + Vector3.up * 12f;
        go.localScale *= 2f;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Checking the root lets child colliders of the player trigger the dialog.
        if (other.transform.root.CompareTag("Player"))
        {
            SimpleUI.YesNoDialog.YesNoDialog.ShowWithFade(GameLocalization.Localize("back_to_worldmap_title"), GameLocalization.Localize("back_to_worldmap_description"),
                GameLocalization.Localize("yes_button_key"), GoToWorldMap, GameLocalization.Localize("no_button_key"), () => { });
        }
    }

    private void GoToWorldMap()
    {
        // The island exit and the last-island stat are recorded before the world map scene loads.
        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<IslandObjectsModule>().ExitIsland(SceneNames.CurrentScene);
        SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<StatisticModule>().StoreTempStats(TemporaryStats.LastIsland, SceneNames.CurrentScene);

        SceneLoader.Load("globalMap_1");
    }
}
