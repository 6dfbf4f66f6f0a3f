using System;
using UnityEngine;

/// <summary>
/// The older game's screens: one panel of the game scene is shown at a time (the game canvas, the player's
/// canvas with its tabs, the chest...), and the player's controls.
/// </summary>
public class InterfaceController : MonoBehaviour
{
    public static InterfaceController Instance;

    [Serializable]
    public class PlayerControls
    {
        public GameObject use;
        public GameObject attack;
    }

    public GameObject gameCanvas;
    public GameObject PlayerCanvas;
    public GameObject InventroyTab;
    public GameObject containerInventory;
    public GameObject[] PlayerTabs;
    public PlayerControls _playerControls;

    [SerializeField] private GameObject[] panels;

    public event Action<GameObject> onSetActiveInterfacePanel;

    private void Awake()
    {
        Instance = this;
    }

    public void SetActivePanel(int index)
    {
        SetActivePanel(panels[index]);
    }

    /// <summary>
    /// Shows the panel and hides the others; with no panel, all are hidden.
    /// </summary>
    public void SetActivePanel(GameObject panel = null)
    {
        foreach (var other in panels)
        {
            if (other != panel)
            {
                other.SetActive(false);
            }
        }
        if (panel != null)
        {
            panel.SetActive(true);
        }
        if (onSetActiveInterfacePanel != null)
        {
            onSetActiveInterfacePanel(panel);
        }
    }

    public void SetActiveTab(GameObject tab)
    {
        SetActivePanel(PlayerCanvas);
        foreach (var other in PlayerTabs)
        {
            other.SetActive(other == tab);
        }
    }

    public bool IsPlayerPanel(GameObject panel)
    {
        return panel != null && panel == PlayerCanvas;
    }

    public void LockAttack(bool state)
    {
        _playerControls.attack.SetActive(!state);
    }
}
