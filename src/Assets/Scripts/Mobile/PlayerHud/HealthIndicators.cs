/*
 * Animates the player's health bar from the PlayerStatsModule, refreshing on health-changed and
 * level-up events. On a change, the heal image jumps to the new value, and a pooled floating label
 * shows the signed difference. The change also restarts a timer. Update eases the main fill toward
 * the target and, once it has been moving for more than 0.25 seconds, eases the damage fill as
 * well. All fill amounts treat 100 as a full bar.
 */
using ConcreteSharedLogic.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HealthIndicator : MonoBehaviour
{
    [SerializeField] private Image _healthImage;

    [SerializeField] private Image _damageImage;

    [SerializeField] private Image _healImage;

    [SerializeField] private TextMeshProUGUI _healthLabel;

    [SerializeField] private GameObject _healthCounterObj;

    /// <summary>
    /// Reusable floating delta labels, created as children of _healthImage.
    /// </summary>
    private System.Collections.Generic.List<GameObject> _countObjPool;

    private float _oldHealth;

    private float _healthTarget;

    /// <summary>
    /// Animated value shown by _healthImage, eased toward _healthTarget.
    /// </summary>
    private float _healthTransition;

    /// <summary>
    /// Animated value shown by _damageImage, which starts easing only after the main fill has been
    /// moving for more than 0.25 seconds.
    /// </summary>
    private float _backgroundTransition;

    /// <summary>
    /// Time the main fill has spent moving since the last health change.
    /// </summary>
    private float _startTransitionTimer;

    private float _healthWidth;

    private PlayerStatsModule _stats;

    private System.Collections.IEnumerator _showHealthCoroutine;

    private void Start()
    {
        _healthWidth = _healthImage.rectTransform.rect.width;
        _startTransitionTimer = 0;
        _countObjPool = new System.Collections.Generic.List<GameObject>();
    }

    private void OnEnable()
    {
        _stats = ConcreteSharedLogic.src.UnitySharedLogic.Instance.SharedLogic.Get<PlayerStatsModule>();
        ConcreteSharedLogic.src.UnitySharedLogic.Instance.SharedLogic.EventManager
            .SubscribeTo<PlayerStatsHealthChangedEvent>(HealthChangedHandler);
        ConcreteSharedLogic.src.UnitySharedLogic.Instance.SharedLogic.EventManager
            .SubscribeTo<LevelUpEvent>(LevelUpHandler);

        // Setting every tracked value to the current health means enabling shows the bar without
        // any animation.
        _healthTarget = _stats.GetHealth();
        _healthLabel.text = SimpleUI.IntToStringCacher.GetString(_healthTarget);
        _healthImage.fillAmount = _healthTarget / 100;
        _healImage.fillAmount = _healthTarget / 100;

        _oldHealth = _healthTarget;
        _healthTransition = _healthTarget;
        _backgroundTransition = _healthTarget;
    }

    private void OnDisable()
    {
        ConcreteSharedLogic.src.UnitySharedLogic.Instance.SharedLogic.EventManager
            .UnSubscribeTo<PlayerStatsHealthChangedEvent>(HealthChangedHandler);
        ConcreteSharedLogic.src.UnitySharedLogic.Instance.SharedLogic.EventManager
            .UnSubscribeTo<LevelUpEvent>(LevelUpHandler);
    }

    private void LevelUpHandler(LevelUpEvent eventData)
    {
        OnHealthChanged();
    }

    private void HealthChangedHandler(PlayerStatsHealthChangedEvent eventData)
    {
        OnHealthChanged();
    }

    private void OnHealthChanged()
    {
        // _oldHealth is taken from the previous target, not from the animated value.
        _oldHealth = _healthTarget;
        _healthTarget = _stats.GetHealth();

        // Events that leave health unchanged, such as a level up that does not change health, add
        // no label.
        if (_oldHealth - _healthTarget == 0)
        {
            return;
        }

        // The heal image jumps straight to the new value, while the main and damage fills catch up
        // in Update.
        _healImage.fillAmount = _healthTarget / 100;

        GameObject countObj;

        // A label counts as free when it is inactive in the hierarchy; a new one is instantiated
        // only when none is free.
        if (!_countObjPool.Exists(x => !x.activeInHierarchy))
        {
            countObj = Instantiate(_healthCounterObj, _healthImage.transform);
            _countObjPool.Add(countObj);
        }
        else
        {
            countObj = _countObjPool.Find(x => !x.activeInHierarchy);
            countObj.SetActive(true);
        }

        // Places the label where the animated fill currently ends: with a width of 200 and
        // _healthTransition at 75, x becomes 150 and y is kept.
        countObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(_healthWidth * (_healthTransition / 100),
            countObj.GetComponent<RectTransform>().anchoredPosition.y);

        // Gains get one color tag and a plus sign, and losses get another tag with the minus sign
        // from the negative number. The cast truncates toward zero, so going from 80 to 65.5 shows
        // -14.
        var s = _healthTarget - _oldHealth > 0 ? $"<color=#22E7A2>+{(int) (_healthTarget - _oldHealth)}" : $"<color=#FEAE4E>{(int) (_healthTarget - _oldHealth)}";
        countObj.GetComponent<FadeOutText>().ShowAndFadeText(s);

        // Restarting the timer delays the damage fill again after each change.
        _startTransitionTimer = 0;
    }

    private void Update()
    {
        // The label shows the target value, not the animated one.
        _healthLabel.text = SimpleUI.IntToStringCacher.GetString(_healthTarget);
        _damageImage.fillAmount = _backgroundTransition / 100;

        // The timer grows only while the main fill is still moving, because the early return below
        // skips the increment.
        if (_startTransitionTimer > 0.25f)
        {
            _backgroundTransition = Mathf.Lerp(_backgroundTransition, _healthTarget, 5 * Time.deltaTime);
        }

        // Once the main fill is within 0.01 of the target, it stops updating.
        if (System.Math.Abs(_healthTransition - _healthTarget) < .01f)
        {
            return;
        }

        _startTransitionTimer += Time.deltaTime;
        _healthImage.fillAmount = _healthTransition / 100;
        _healthTransition = Mathf.Lerp(_healthTransition, _healthTarget, 5 * Time.deltaTime);
    }
}
