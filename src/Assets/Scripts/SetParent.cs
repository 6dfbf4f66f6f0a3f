/*
 * Base for damageable world objects. It holds ranged health, and damage whose type differs from
 * objectType is divided by ReduceCoof before the onGetDamage event fires. When health is spent,
 * the HP-bar event is raised and Destroy deregisters any workbench, fires the static destroy
 * callback, logs an analytics event and despawns to SmartPool. OnEnable refills health, so pooled
 * objects come back at full health.
 */
using System;
using GameItems;
using GALMEZA.Interfaces.Survival;
using GALMEZA.Patterns;
using GALMEZA.Reusable;
using UnityEngine;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
[System.Serializable]
public class EnvironmentObject : MonoBehaviour, IEnviromentObject, IHealth
{
    /// <summary>
    /// A mismatched 10-damage hit deals 5.
    /// </summary>
    public const int ReduceCoof = 2;
    public DamageType objectType;
    /// <summary>
    /// Static, so one callback is shared by every environment object.
    /// </summary>
    public static Action destroy;

    public event Action<float> onGetDamage = (float a) => { };

    public event Action<float, string> updateHpBar;

    [SerializeField]
    protected RangedFloatValue _health = new RangedFloatValue();

    public RangedFloatValue Health
    {
        get { return _health; }
        set { _health = value; }
    }

    public bool IsHitable
    {
        // Derived from current health on every read. The setter stores nothing, so assigning
        // IsHitable has no effect.
        get { return Health.CurrentValue > 0; }
        private set { }
    }

    private void SetParent()
    {
        // Casts straight down from 100 units above and reparents to each hit that has a
        // MeshCollider in turn, so the object ends under the last such hit in the returned array.
        var hits = Physics.RaycastAll(transform.position + Vector3.up * 100, Vector3.down);
        foreach (var hit in hits)
        {
            if (hit.transform.GetComponent<MeshCollider>())
            {
                transform.SetParent(hit.transform);
            }
        }
    }

    public virtual void OnEnable()
    {
        Health.CurrentValue = Health.MaxValue;
    }

    /// <summary>
    /// Method takes amount of damage
    /// </summary>
    /// <param name="damage">Сount of damage</param>
    public virtual void GetDamage(float damage, DamageType damageType = DamageType.Null, Transform sender = null, Vector3 hitPoint = new Vector3(), Collider hitCollider = null)
    {
        // Zero damage is ignored before reduction. onGetDamage receives the reduced amount.
        if (damage == 0)
            return;
        damage = ReduceDamage(damage, damageType);
        onGetDamage(damage);
        Health.CurrentValue -= damage;
        if (Health.CurrentValue > 0)
            return;
        IsHitable = false;
        // The HP-bar event fires here only when health reaches zero.
        if (updateHpBar != null)
            updateHpBar(Health.Percents, objectType.ToString());
        Destroy();
    }

    public float ReduceDamage(float damage, DamageType damageType)
    {
        if (damageType != objectType)
            return damage / ReduceCoof;
        return damage;
    }

    /// <summary>
    /// Call when health = 0    
    /// </summary>
    public virtual bool Destroy()
    {
        GameWorkbench gwb = GetComponent<GameWorkbench>();
        if (gwb != null)
            CraftManager.instance.RemoveWorkBench(gwb.WbStates);

        if (destroy != null)
        {
            destroy();
        }

        GoogleAnalyticsService.SendEvent("System", "Destroy " + gameObject.name, "Objects Destroy", 1);

        SmartPool.Instance.Despawn(gameObject);
        // The base returns false, while EnvironmentItemSource's override returns true.
        return false;
    }
}
