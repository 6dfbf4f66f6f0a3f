/*
 * Controls whether an island's content on the map is shown, and so whether it can be sailed to.
 * Fixed islands follow SetIsland. Random islands also subscribe, while enabled, to island show and
 * deactivate events and ask RandomIslandsGeneratorModule whether they are active. Every path ends
 * in ShowContent, whose result CanTravel reads back through the content's active state.
 */
using System.Collections.Generic;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Items;
using UnityEngine;

public class AreaIsland : MonoBehaviour
{
    public string nameKey;

    [SerializeField]
    private bool _isRandomIsland;

    [SerializeField]
    private GameObject _content;

    [SerializeField]
    private Transform _swimToPoint;

    private bool _isEnabled;
    private RandomIslandsGeneratorModule _randomIslandsGeneratorModule;

    public bool IsRandomIsland => _isRandomIsland;

    // The island of the global map that stands for each scene, by the scene's name (the name an island's objects are kept under).
    public static Dictionary<string, string> IslandNamesToSceneMap
    {
        get
        {
            // Built anew from the definitions on every read; when two islands share a scene name,
            // the later one wins.
            var map = new Dictionary<string, string>();
            foreach (var island in Definitions.GetAll<Island>())
            {
                map[island.SceneName] = island.Id;
            }

            return map;
        }
    }

    private void OnEnable()
    {
        if (!_isRandomIsland)
        {
            return;
        }

        _randomIslandsGeneratorModule = UnitySharedLogic.Instance.SharedLogic.Get<RandomIslandsGeneratorModule>();
        // These subscriptions must be matched by the unsubscriptions in OnDisable so a disabled
        // island gets no events.
        UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<IslandShowEvent>(OnIslandShow);
        UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<IslandDeactivateEvent>(OnIslandDeactivate);
        ShowContent();
    }

    private void OnDisable()
    {
        if (!_isRandomIsland)
        {
            return;
        }

        UnitySharedLogic.Instance.SharedLogic.EventManager.UnSubscribeTo<IslandShowEvent>(OnIslandShow);
        UnitySharedLogic.Instance.SharedLogic.EventManager.UnSubscribeTo<IslandDeactivateEvent>(OnIslandDeactivate);
    }

    public void SetIsland(bool isEnabled)
    {
        _isEnabled = isEnabled;
        ShowContent();
    }

    public bool CanTravel()
    {
        return _content.activeSelf;
    }

    public Vector3 GetSwimToPoint()
    {
        return _swimToPoint.position;
    }

    private void OnIslandShow(IslandShowEvent eventData)
    {
        // Either event only triggers a recheck; the shown state comes from the module, not from
        // the event.
        if (eventData.IslandName == nameKey)
        {
            ShowContent();
        }
    }

    private void OnIslandDeactivate(IslandDeactivateEvent eventData)
    {
        if (eventData.IslandName == nameKey)
        {
            ShowContent();
        }
    }

    // A random island is on the map while it lives; the others as their config says.
    private void ShowContent()
    {
        // A random island whose module reports it inactive is still shown if SetIsland(true) was
        // called; a fixed island never fetches the module, so only _isEnabled counts.
        var isShown = _isEnabled || (_isRandomIsland && _randomIslandsGeneratorModule != null && _randomIslandsGeneratorModule.GetIslandActive(nameKey));
        _content.SetActive(isShown);
    }
}
