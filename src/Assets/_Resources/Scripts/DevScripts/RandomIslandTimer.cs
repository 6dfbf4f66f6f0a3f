/*
 * Shows a countdown for a random island on the global map. When enabled, it creates a timer UI
 * under the map's UI transform, bound to this transform and the parent AreaIsland. The text
 * refreshes every 0.1 seconds from RandomIslandsGeneratorModule. Disabling destroys the UI and
 * stops the refresh.
 */
using System.Collections;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using TMPro;
using UnityEngine;

public class RandomIslandTimer : MonoBehaviour
{
    [SerializeField] private GameObject _timerPrefab;
    [SerializeField] private Vector3 _timerOffsetPos;
    private TextMeshProUGUI _currentText;
    private GameObject _currentTimer;
    private string _currentIsland;
    private RandomIslandsGeneratorModule _randomIslandsGeneratorModule;

    private void OnEnable()
    {
        var island = GetComponentInParent<AreaIsland>();

        _currentTimer = Instantiate(_timerPrefab, GlobalMapUI.Instance.GetOnMapUiTransform());
        // The first sibling is drawn first, so other map UI renders over the timer.
        _currentTimer.transform.SetAsFirstSibling();
        _currentText = _currentTimer.GetComponent<OnIslandTimer>().Initialize(transform, island, _timerOffsetPos);

        _randomIslandsGeneratorModule = UnitySharedLogic.Instance.SharedLogic.Get<RandomIslandsGeneratorModule>();
        _currentIsland = island.nameKey;

        StartCoroutine(ShowTimer());
    }

    private void OnDisable()
    {
        DestroyImmediate(_currentTimer);
        StopAllCoroutines();
    }

    private IEnumerator ShowTimer()
    {
        while (true)
        {
            var time = _randomIslandsGeneratorModule.GetTimeLeft(_currentIsland);

            // Negative remaining time shows as zero.
            if (time <= 0)
                time = 0;

            // Seconds are split into hours, minutes and seconds, each padded to two digits; for
            // example, 3725 shows as 01:02:05.
            _currentText.text = $"{time / 60 / 60:00}:{time / 60 % 60:00}:{time % 60:00}";
            
            yield return new WaitForSeconds(0.1f);
        }
    }
}
