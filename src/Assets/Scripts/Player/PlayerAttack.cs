using System.Collections;
using GALMEZA.Interfaces.Survival;
using GameItems;
using UnityEngine;

/// <summary>
/// The older game's player attacking with what is in hand: a strike hurts the first world object in reach
/// along the aim; a fishing rod casts, and the fishing goes on until it is over.
/// </summary>
public class PlayerAttack : MonoBehaviour
{
    public static PlayerAttack instance;

    public Animator anim;
    public float aimRaduis = 0.75f;
    public float attackRange = 2f;
    public int addDamage;
    public DamageType damageType;
    public WeaponType weaponType;
    public int durability;

    [SerializeField] private float baseDamage = 5f;
    [SerializeField] private float fishingDelay = 1f;

    private readonly RaycastHit[] _hits = new RaycastHit[8];
    private bool _isFishing;

    private void Awake()
    {
        instance = this;
    }

    public void Attack(Ray ray)
    {
        if (weaponType == WeaponType.FishingRod)
        {
            if (!_isFishing)
            {
                _isFishing = true;
                anim.Play("FishingIdle");
                GameEvents.EventManager.Instance.OnStartFishing();
            }
            return;
        }
        anim.SetTrigger("Attack");
        IEnviromentObject target = null;
        RaycastHit targetHit = new RaycastHit();
        var count = Physics.SphereCastNonAlloc(ray, aimRaduis, _hits, attackRange);
        for (var i = 0; i < count; i++)
        {
            var hitObject = _hits[i].collider.GetComponentInParent<IEnviromentObject>();
            if (hitObject != null && hitObject.IsHitable && (target == null || _hits[i].distance < targetHit.distance))
            {
                target = hitObject;
                targetHit = _hits[i];
            }
        }
        if (target != null)
        {
            target.GetDamage(baseDamage + addDamage, damageType, transform, targetHit.point, targetHit.collider);
        }
    }

    /// <summary>
    /// The rod is drawn in after a catch or a miss; the player can cast again after the delay.
    /// </summary>
    public IEnumerator FishingDelay()
    {
        anim.Play("Idle");
        yield return new WaitForSeconds(fishingDelay);
        _isFishing = false;
    }
}
