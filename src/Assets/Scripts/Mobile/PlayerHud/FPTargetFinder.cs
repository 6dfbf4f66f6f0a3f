/*
 * Recomputes the target every frame from scratch over the shared mob list, measuring from the
 * control's camera parent. When there is no camera parent the target stays null. Start caches the
 * FirstPersonControl, which RequireComponent keeps on this object.
 */
using Core.Character.FirstPersonHands;
using Core.Environments;
using UnityEngine;

// Finds the mob the first-person player aims at for a melee blow: the nearest one that can be damaged,
// within reach and within the view angle of the camera, aggressive mobs first.
[RequireComponent(typeof(FirstPersonControl))]
public class FPTargetFinder : MonoBehaviour
{
    [SerializeField] private float _radius = 3f;
    [SerializeField] private float _inFOVAngle = 60f;

    private FirstPersonControl _control;
    private Transform _currentTargetTrans;

    public bool IsActive()
    {
        return isActiveAndEnabled;
    }

    public Transform GetTargetTrans()
    {
        return _currentTargetTrans;
    }

    private void Start()
    {
        _control = GetComponent<FirstPersonControl>();
    }

    private void Update()
    {
        // Cleared first, so a frame with no qualifying mob reports no target.
        _currentTargetTrans = null;
        var view = _control.CameraParent;
        if (view == null)
        {
            return;
        }

        var nearestDistance = float.PositiveInfinity;
        var nearestIsAgressive = false;
        foreach (var mob in AbstractMob.AbstractMobs)
        {
            if (mob == null || !mob.CanBeDamaged())
            {
                continue;
            }

            var isAgressive = mob.IsAgressive();
            // Once an aggressive mob has been chosen, passive mobs are skipped even when they are
            // closer.
            if (nearestIsAgressive && !isAgressive)
            {
                continue;
            }

            var distance = Vector3.Distance(view.position, mob.transform.position);
            // A mob must be within _radius (3 by default) and within half of _inFOVAngle of the
            // camera's forward, which is 30 degrees at the default 60.
            if (distance > _radius || !GALMEZA.InFOV.IsInFOVInAngles(view, mob.transform, _inFOVAngle))
            {
                continue;
            }

            // An aggressive mob replaces a passive choice at any distance; otherwise the nearer
            // mob wins. For example, a passive mob at 1.5 followed by an aggressive one at 2.8
            // picks the aggressive one. A further aggressive mob at 1.5 then replaces it.
            if (distance < nearestDistance || isAgressive && !nearestIsAgressive)
            {
                nearestDistance = distance;
                nearestIsAgressive = isAgressive;
                _currentTargetTrans = mob.transform;
            }
        }
    }
}
