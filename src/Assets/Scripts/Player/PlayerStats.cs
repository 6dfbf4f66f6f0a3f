/*
 * Holds the player's four stats as ranged values plus stamina, and the spawn pose taken in Awake,
 * which SetDefaultPosition puts back. The level is static, so it outlives the component. Awake
 * resets it to 1 only for a new game. While the component is enabled, the save controller's save
 * and load events write the level under its key and read it back. Start and Update do nothing but
 * raise static events, so other code can hook into the player's frames.
 */
using System;
using GALMEZA.Reusable;
using UnityEngine;

/// <summary>
/// The older game's player: health, food, warmth and water, stamina and level, and where the player respawns.
/// </summary>
public class PlayerStats : MonoBehaviour
{
    private const string LEVEL_KEY = "PlayerLevel";

    public static PlayerStats instance;

    public static event Action playerStart;
    public static event Action playerUpdate;
    public static event Action onPlayerLevelUp;

    private static int _currentLevel = 1;

    public RangedFloatValue Health = new RangedFloatValue(0f, 100f, 100f);
    public RangedFloatValue Eat = new RangedFloatValue(0f, 100f, 100f);
    public RangedFloatValue Warm = new RangedFloatValue(0f, 100f, 100f);
    public RangedFloatValue Water = new RangedFloatValue(0f, 100f, 100f);
    public float stamina_Level = 100f;

    private Vector3 _defaultPosition;
    private Quaternion _defaultRotation;

    /// <summary>
    /// The player's level; a higher one raises onPlayerLevelUp. It is kept in the save slot.
    /// </summary>
    public static int CurrentLevel
    {
        get { return _currentLevel; }
        set
        {
            // The rise is judged before the store, so setting the same or a lower level raises
            // nothing. For example, 3 to 4 raises onPlayerLevelUp once, and 4 to 2 raises nothing.
            var isUp = value > _currentLevel;
            _currentLevel = value;
            if (isUp && onPlayerLevelUp != null)
            {
                onPlayerLevelUp();
            }
        }
    }

    private void Awake()
    {
        instance = this;
        // A continued game keeps the static level as it already is.
        if (MySingleton.isNewGame)
        {
            _currentLevel = 1;
        }
        _defaultPosition = transform.position;
        _defaultRotation = transform.rotation;
    }

    private void OnEnable()
    {
        SaveController.onSaveID += OnSaveHandler;
        SaveController.onLoad += OnLoadHandler;
    }

    private void OnDisable()
    {
        SaveController.onSaveID -= OnSaveHandler;
        SaveController.onLoad -= OnLoadHandler;
    }

    private void Start()
    {
        if (playerStart != null)
        {
            playerStart();
        }
    }

    private void Update()
    {
        if (playerUpdate != null)
        {
            playerUpdate();
        }
    }

    public void HealUp()
    {
        Health.CurrentValue = Health.MaxValue;
    }

    public void SetDefaultStats()
    {
        Health.CurrentValue = Health.MaxValue;
        Eat.CurrentValue = Eat.MaxValue;
        Warm.CurrentValue = Warm.MaxValue;
        Water.CurrentValue = Water.MaxValue;
    }

    public void SetDefaultPosition()
    {
        transform.position = _defaultPosition;
        transform.rotation = _defaultRotation;
    }

    private void OnSaveHandler(int saveId)
    {
        // Writes into the slot being saved, while loading reads the global save id.
        SaveController.instance.WriteKey(LEVEL_KEY, CurrentLevel, saveId);
    }

    private void OnLoadHandler()
    {
        // Loading writes the field directly and skips the property, so a loaded level never raises
        // onPlayerLevelUp. A stored 0 or below comes back as 1.
        _currentLevel = Math.Max(1, SaveController.GetKey<int>(LEVEL_KEY, SaveController.GlobalSaveId));
    }
}
