/*
 * Toggles build mode from a button. If build mode is shown, it hides the building panel and clears
 * and disables the build and furniture managers. If it is hidden, it shows them only when the
 * player is close enough to the building site. CheckPosition finds the player and site by tag,
 * caches them, and returns true when they are too far apart, optionally pointing the way and
 * posting a notification. Update also runs the toggle with notifications off while the UI is
 * hidden and the player is far away.
 */
using System;
using Core.Building;
using SimpleUI;
using UnityEngine;
using UnityEngine.UI;

public class ShowHideBuildButton : MonoBehaviour
{
    [SerializeField] private BuildingShower _buildingShower;
    [SerializeField] private BuildManager _buildManager = null;
    [SerializeField] private FurnManager _furnManager = null;
    [SerializeField] private bool _isOpenHUDButton = true;

    private Button _buildButton;
    private bool _inited = false;
    private GameObject _wayNotifObj = null;
    private GameObject playerPos = null;
    private GameObject buildingSitePos = null;

    /// <summary>
    /// Largest player-to-site distance, in world units, at which build mode may open.
    /// </summary>
    private float _showPanelDistance = 25f;

    void Start()
    {
        _buildButton = GetComponent<Button>();
        _buildButton.onClick.RemoveAllListeners();
        _buildButton.onClick.AddListener(() => ShowOrHideBuildUI());
        _inited = true;
    }

    private void Update()
    {
        // Skips polling until Start has run, but only for HUD-opening buttons; other instances
        // poll from the first frame.
        if (!_inited && _isOpenHUDButton)
        {
            return;
        }

        if (_buildingShower.GetBuildingUIState() == BuildingUIState.Hide && CheckPosition(false))
        {
            ShowOrHideBuildUI(false);
        }
    }

    public void HideBuildUI()
    {
        _buildingShower.Hide();
        _buildManager.RemoveAll();
        _furnManager.RemoveAll();
        _buildManager.enabled = false;
        _furnManager.enabled = false;
    }

    /// <summary>
    /// showWayNotif sets whether a failed distance check points the way and posts a notification.
    /// </summary>
    public void ShowOrHideBuildUI(bool showWayNotif=true)
    {
        switch (_buildingShower.GetBuildingUIState())
        {
            case BuildingUIState.Show:
                _buildingShower.Hide();
                _buildManager.RemoveAll();
                _furnManager.RemoveAll();
                _buildManager.enabled = false;
                _furnManager.enabled = false;
                break;
            case BuildingUIState.Hide:
                {
                    // True here means the player is too far away, so build mode stays closed.
                    if (CheckPosition(showWayNotif))
                    {
                        return;
                    }

                    _buildingShower.Show();
                    _buildManager.SetStartBuild();
                    _furnManager.SetStartBuild();
                    _buildManager.enabled = true;
                    _furnManager.enabled = true;
                }
                break;
            default:
                // Reached only for a BuildingUIState value other than Show or Hide.
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Tagged objects are looked up again only while the cached reference is null, which includes
    /// after the object is destroyed.
    /// </summary>
    private bool CheckPosition(bool showNotif)
    {
        if (playerPos == null)
        {
            playerPos = GameObject.FindGameObjectWithTag("Player");
        }

        if (buildingSitePos == null)
        {
            buildingSitePos = GameObject.FindGameObjectWithTag("BuildingSite");
        }

        // When either object is missing, the check passes, so build mode can open with no site
        // found.
        if (playerPos == null || buildingSitePos == null)
        {
            return false;
        }

        if (Vector3.Distance(playerPos.transform.position, buildingSitePos.transform.position) > _showPanelDistance)
        {
            if (!showNotif)
            {
                return true;
            }
                
            if (_wayNotifObj == null)
            {
                // The notifier is created once from Resources and reused by later checks.
                _wayNotifObj =
                    Instantiate(Resources.Load<GameObject>("WayNotifier"));
            }

            _wayNotifObj.GetComponent<WayNotifier>().ShowWay(playerPos.transform.position,
                buildingSitePos.transform.position, 5, 10);

            UI.Notifications.Add(new UI.NotifSettings(GameLocalization.Localize("goto_buildingSite"), null, UI.NotifType.Big));

            return true;
        }

        return false;
    }
}
