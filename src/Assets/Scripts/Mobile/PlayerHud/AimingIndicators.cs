/*
 * Drives the player's HUD crosshair every frame. It switches between a ranged reticle placed on
 * screen and three melee state icons, chosen by the equipped weapon's crosshair type. OnEnable
 * gets the equipment module and restarts a coroutine that polls once per frame for the object
 * tagged "Player" until it has an FPTargetFinder. Update does nothing until that finder is set.
 * The ranged target and hit state come in from outside through SetRangedWeaponTarget and are
 * applied on the next Update.
 */
using System;
using System.Collections;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;

public class AimingIndicators : MonoBehaviour
{
    [SerializeField] private GameObject _noActive;
    [SerializeField] private GameObject _noTarget;
    [SerializeField] private GameObject _getTarget;
    [SerializeField] private GameObject _greenAimIcon;
    [SerializeField] private GameObject _rangedAim;
    [SerializeField] private Vector3 _rangedCrosshairOffset = new Vector3(0, 5, 0);
    private FPTargetFinder _playerTargetFinder;
    private EquipmentModule _playerEquipmentModule;
    private Transform _targetToAim;

    private bool _canHit;
    private IEnumerator _init;
    
    private void OnEnable()
    {
        _playerEquipmentModule = ConcreteSharedLogic.src.UnitySharedLogic.Instance.SharedLogic.Get<EquipmentModule>();
        // Stopping any earlier run keeps at most one polling coroutine alive when the component is
        // enabled again.
        if (_init != null)
        {
            StopCoroutine(_init);
        }

        _init = Init();
        StartCoroutine(_init);
    }

    private IEnumerator Init()
    {
        while (_playerTargetFinder == null)
        {
            var player = GameObject.FindGameObjectWithTag("Player");
            if (player == null)
            {
                yield return null;
                continue;
            }

            _playerTargetFinder = player.GetComponent<FPTargetFinder>();

            yield return null;
        }

        // Clearing the handle marks that no coroutine is running, so the next OnEnable skips
        // StopCoroutine.
        _init = null;
    }


    private void Update()
    {
        if (_playerTargetFinder == null)
        {
            return;
        }

        // The green icon follows the finder's active state whatever the weapon type.
        _greenAimIcon.SetActive(_playerTargetFinder.IsActive());
        UpdateMeleeAimingIndicator(_playerEquipmentModule.GetWeaponInfo().CrosshairType);
    }

    public void SetRangedWeaponTarget(Transform target, bool canHit)
    {
        _targetToAim = target;
        _canHit = canHit;
    }

    private void UpdateMeleeAimingIndicator(ConcreteSharedLogic.src.Items.CrosshairType weaponType)
    {
        // All three melee icons are cleared every frame so at most one is turned back on below;
        // the ranged case leaves all three hidden.
        _noActive.SetActive(false);
        _noTarget.SetActive(false);
        _getTarget.SetActive(false);
        switch (weaponType)
        {
            case ConcreteSharedLogic.src.Items.CrosshairType.Ranged:
                _rangedAim.SetActive(true);
                var r = _rangedAim.GetComponent<RangeCrosshairUI>();
                if (_targetToAim != null)
                {
                    // The offset (0,5,0 by default) lifts the aim point five world units above the
                    // target before projecting through the first camera in Camera.allCameras.
                    _rangedAim.GetComponent<RectTransform>().position =
                        Camera.allCameras[0].WorldToScreenPoint(_targetToAim.position + _rangedCrosshairOffset);
                    r.LockAim();
                    r.CanHit(_canHit);
                }
                else
                {
                    // With no target the reticle sits at screen centre, e.g. (960,540) on
                    // 1920x1080; integer division drops the half pixel on odd sizes.
                    _rangedAim.GetComponent<RectTransform>().position =
                        new Vector2(Screen.width / 2, Screen.height / 2);
                    r.UnLockAim();
                }
                break;
            case ConcreteSharedLogic.src.Items.CrosshairType.Melee:
                _rangedAim.SetActive(false);
                // An active finder with no target shows _noTarget, an active finder with a target
                // shows _getTarget, and an inactive finder shows _noActive.
                if (_playerTargetFinder.IsActive())
                {
                    if (_playerTargetFinder.GetTargetTrans() == null)
                    {
                        _noTarget.SetActive(true);
                        return;
                    }

                    _getTarget.SetActive(true);
                    return;
                }

                _noActive.SetActive(true);
                break;
            default:
                // Any other crosshair type throws here on every frame while it stays equipped.
                throw new ArgumentOutOfRangeException(nameof(weaponType), weaponType, null);
        }
    }
}
