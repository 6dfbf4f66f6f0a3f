/*
 * Models a damageable resource in the world whose stats are loaded from BalanceManager, using a
 * key parsed from the GameObject's name. Each hit is reduced for a type mismatch and subtracted
 * from health. The hit also adds to summaryDMG, and every DropPeriod of that total lets a hit from
 * the player, or from an AI whose leader is the player, ask the DB_Core component for a drop at
 * the hit point. After each hit, AddEfector applies a per-type effect. At zero health a tree
 * either drops a falling copy of its top through ReCombine or is swapped for a pooled falling
 * tree, and that falling object is removed once it nears terrain. A rock instead sinks in
 * proportion to its lost health. The core property lazily creates the DB_Core and fills in its
 * drop list.
 */
using System.Collections;
using System.Linq;
using GameItems;
using GALMEZA.Patterns;
using UnityEngine;

[ExecuteInEditMode]
public class EnvironmentItemSource : EnvironmentObject
{
    /// <summary>
    /// Multiplies the tree-top capsule radius in the terrain check, so the cast is 3.5 times wider
    /// than the collider.
    /// </summary>
    private const float TREE_TOP_RADIUS_CORRECTOR = 3.5f;
    /// <summary>
    /// The terrain check capsule starts at a quarter of the top's height and runs to its full
    /// height.
    /// </summary>
    private const float TREE_TOP_HEIGHT_CORRECTOR = 0.25f;

    public int SourceId;
    public string SourceName;
    /// <summary>
    /// Amount of accumulated damage that earns one drop.
    /// </summary>
    public int DropPeriod = 20;
    public int DropsPerObj = 5;

    private MeshChange meshChangeScript;
    /// <summary>
    /// Carries leftover damage between hits. With DropPeriod 20, two hits of 15 give 15 and then
    /// 30, which triggers a drop and leaves 10.
    /// </summary>
    public float summaryDMG;
    private Rigidbody _rb;
    private CapsuleCollider _capsuleCollider;
    /// <summary>
    /// One WaitForSeconds instance reused by the tree-top coroutine, so it polls every 5 seconds
    /// without allocating.
    /// </summary>
    private YieldInstruction chackWait = new WaitForSeconds(5f);
    /// <summary>
    /// Vector3.zero means not yet captured. The rock's resting position is recorded on its first
    /// effect.
    /// </summary>
    private Vector3 startPosition = Vector3.zero;
    private float highDelta;
    /// <summary>
    /// Maximum depth in units that a rock sinks when its health reaches zero.
    /// </summary>
    private float maxHigh = 0.5f;

    /// <summary>
    /// Used by the implicit conversion from BalanceManager.Resource at the end of the class.
    /// </summary>
    public EnvironmentItemSource(int SourceId, string SourceName, int HP, int DropPeriod, int DropsPerObj, DamageType objectType)
    {
        this.SourceId = SourceId;
        this.SourceName = SourceName;
        Health.SetValues(0, HP, HP);
        this.DropPeriod = DropPeriod;
        this.DropsPerObj = DropsPerObj;
        this.objectType = objectType;
    }
    public EnvironmentItemSource()
    {
        SourceId = 0;
        SourceName = string.Empty;
        Health.SetValues(0, 0, 0);
        DropPeriod = 0;
        DropsPerObj = 0;
    }

    /// <summary>
    /// Health.SetValues takes (min, max, current), so every SetValues overload starts the source at
    /// full health. When health is still zero afterwards, the drop core is initialised with true.
    /// </summary>
    private void SetValues(int SourceId, string SourceName, int HP, int DropPeriod, int DropsPerObj)
    {
        this.SourceId = SourceId;
        this.SourceName = SourceName;
        Health.SetValues(0, HP, HP);
        this.DropPeriod = DropPeriod;
        this.DropsPerObj = DropsPerObj;
        if (!IsHitable)
            core.Init(true);
    }

    private void SetValues(BalanceManager.Resource source)
    {
        // A null lookup leaves the previous stats in place.
        if (source == null)
            return;

        SourceId = source.Id;
        SourceName = source.Name;
        Health.SetValues(0, source.HP, source.HP);
        DropPeriod = source.DropPeriod;
        DropsPerObj = source.DropsPerObj;
        // The resource's type string is parsed into DamageType, which ReduceDamage compares
        // against.
        objectType = source.Type.StringToEnum<DamageType>();

        if (!IsHitable)
            core.Init(true);
    }

    private void SetValues(EnvironmentItemSource source)
    {
        if (source == null)
            return;

        SourceId = source.SourceId;
        SourceName = source.SourceName;
        // Current health is taken from the source's maximum, not its current value, so the copy
        // starts full.
        Health.SetValues(0, source.Health.MaxValue, source.Health.MaxValue);
        DropPeriod = source.DropPeriod;
        DropsPerObj = source.DropsPerObj;
        objectType = source.objectType;

        if (!IsHitable)
            core.Init(true);
    }

    /// <summary>
    /// Runs the type effect without dealing damage. The object is destroyed only when the effect
    /// returns true, max health is nonzero and health is spent.
    /// </summary>
    public void ApplyEffector()
    {
        if (AddEfector() && Health.MaxValue != 0f && Health.CurrentValue <= 0f)
            Destroy();
    }

    public override void GetDamage(float damage, DamageType damageType = DamageType.Null, Transform sender = null, Vector3 hitPoint = new Vector3(), Collider hitCollider = null)
    {
        // An object already at zero health ignores further hits.
        if (!IsHitable)
            return;
        damage = ReduceDamage(damage, damageType);
        Health.CurrentValue -= damage;
        summaryDMG += damage;
        // At most one drop per hit, and the remainder carries over. With DropPeriod 20, a
        // 50-damage hit drops once and leaves 30, so the next hit drops again.
        if (summaryDMG >= DropPeriod)
        {
            if (sender)
            {
                var smartAI = sender.GetComponent<AI.SmartAI>();
                // && binds tighter than ||, so the leader check applies only when a SmartAI
                // component exists.
                if (sender.gameObject.CompareTag("Player") || smartAI != null && smartAI.leader.gameObject.CompareTag("Player"))
                {
                    if (_core == null)
                        core.Init(Health.MaxValue == 0f);
                    core.GetDrop(hitPoint);
                }
            }
            // The period is consumed even when no drop was given, because there was no sender or
            // it was not the player's side.
            summaryDMG -= DropPeriod;
        }
        // For a tree at zero health AddEfector returns false and handles removal itself. Rocks and
        // other types return true and are destroyed here once health is spent.
        if (AddEfector() && Health.MaxValue != 0f && Health.CurrentValue <= 0f)
            Destroy();
        // The MeshChange lookup runs on every hit, and any MeshChange found receives the current
        // health percentage.
        meshChangeScript = gameObject.GetComponent<MeshChange>();
        if (meshChangeScript)
            meshChangeScript.UpdateMesh(Health.Percents);
    }

    public void GetExp(bool ishitable)
    {
        // Acts only when the flag is true and health is spent.
        if (!ishitable)
            return;
        if (Health.CurrentValue > 0)
            return;
        Debug.Log((Health.CurrentValue > 0) + " GetEXP " + ishitable);
        // Animals invoke the static destroy callback five times in total, four in the loop plus
        // the call below. Other types invoke it once.
        if (objectType == DamageType.Animal)
        {
            for (int i = 0; i < 4; i++)
            {
                if (destroy != null)
                    destroy();
            }
        }
        if (destroy != null)
            destroy();
    }

    /// <summary>
    /// Returns the cached Rigidbody, fetching it or adding one on first use.
    /// </summary>
    private Rigidbody rb
    {
        get
        {
            if (_rb == null)
            {
                _rb = gameObject.GetComponent<Rigidbody>();
                if (_rb == null)
                    _rb = gameObject.AddComponent<Rigidbody>();
            }
            return _rb;
        }
    }

    /// <summary>
    /// Searches children as well as the root. If none is found, it adds a new capsule to the root.
    /// </summary>
    CapsuleCollider capsuleCollider
    {
        get
        {
            if (_capsuleCollider == null)
            {
                _capsuleCollider = GetComponentInChildren<CapsuleCollider>();

                if (_capsuleCollider == null)
                {
                    _capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
                }
            }
            return _capsuleCollider;
        }
        set { _capsuleCollider = value; }
    }

    /// <summary>
    /// Rebuilds the tree top, then instantiates a clone of it and hides the original. The clone's
    /// Rigidbody is made non-kinematic so it falls under physics. Every 5 seconds the coroutine
    /// checks for terrain and destroys the clone once terrain is found.
    /// </summary>
    IEnumerator CheckCollisionForTreeTop(ReCombine reCombine)
    {
        reCombine.ReCombineTops();
        var treeTopGO = reCombine.treeTopGO;
        var topCopy = (GameObject) Instantiate(treeTopGO, treeTopGO.transform.position, treeTopGO.transform.rotation);

        var topCopyMeshes = topCopy.GetComponentsInChildren<MeshRenderer>();
        var topOriginalMeshes = treeTopGO.GetComponentsInChildren<MeshRenderer>();
        // Renderers are paired by index, since the clone shares the original's hierarchy. Copying
        // lightmap data keeps the baked lighting on the clone.
        for (int i = 0; i < topCopyMeshes.Length; i++)
        {
            topCopyMeshes[i].lightmapIndex = topOriginalMeshes[i].lightmapIndex;
            topCopyMeshes[i].lightmapScaleOffset = topOriginalMeshes[i].lightmapScaleOffset;
        }

        var treeTopCapColl = topCopy.GetComponentInChildren<CapsuleCollider>();
        treeTopGO.SetActive(false);
        topCopy.GetComponent<Rigidbody>().isKinematic = false;
        while (true)
        {
            // The capsule's up axis times its height, scaled by this object's local Y scale rather
            // than the top's.
            Vector3 treeTopHeight = treeTopCapColl.transform.up.normalized * treeTopCapColl.height * gameObject.transform.localScale.y;

            // A cast distance of 0 makes this an overlap test of the widened capsule at the
            // clone's current pose.
            RaycastHit[] hits = Physics.CapsuleCastAll(topCopy.transform.position + treeTopHeight * TREE_TOP_HEIGHT_CORRECTOR,
                topCopy.transform.position + treeTopHeight,
                treeTopCapColl.radius * TREE_TOP_RADIUS_CORRECTOR, Vector3.down, 0f);
            if (hits.Any(hit => hit.collider.CompareTag("Terrain")))
            {
                Destroy(topCopy);
                break;
            }
            yield return chackWait;
        }
    }

    /// <summary>
    /// Runs on the pooled falling tree spawned by AddEfector. Physics is enabled, then every frame
    /// the coroutine checks a 3-unit sphere placed one capsule-height along the object's up axis,
    /// and returns the object to the pool when that sphere touches terrain.
    /// </summary>
    IEnumerator CheckCollision()
    {
        rb.useGravity = true;
        rb.isKinematic = false;
        rb.angularDrag = 8;
        rb.mass = 20;
        while (true)
        {
            // Health is held at zero each frame, so the falling tree cannot be hit or drop loot.
            Health.CurrentValue = 0;
            var hits = Physics.OverlapSphere(transform.position + transform.up * capsuleCollider.height, 
                3f)
            .Any(c => c.CompareTag("Terrain"));
            if (hits)
            {
                SmartPool.Instance.Despawn(gameObject);
                break;
            }
            yield return null;
        }
    }

    void OnDrawGizmos()
    {
        // Draws the same centre the falling-tree check uses, but with radius height/3 rather than
        // the 3 units of the physics test. It draws only once the collider has been cached.
        if (_capsuleCollider)
            Gizmos.DrawWireSphere(transform.position + transform.up * capsuleCollider.height,
                capsuleCollider.height / 3);
    }

    /// <summary>
    /// Returns false only for a tree at zero health. Every other case returns true.
    /// </summary>
    bool AddEfector()
    {
        switch (objectType)
        {
            case DamageType.Tree:
                if (Health.Percents <= 0)
                {
                    ReCombine reCombine = gameObject.GetComponent<ReCombine>();
                    if (reCombine != null)
                    {
                        StartCoroutine(CheckCollisionForTreeTop(reCombine));
                    }
                    else
                    {
                        // Spawns the TreeManager prefab with the same name as this object, tilted
                        // 5 degrees about X so that it starts to tip. The spawned tree runs
                        // CheckCollision, and this tree is then destroyed.
                        var gm = SmartPool.Instance.Spawn(
                            Singleton<TreeManager>.Instance.trees.FirstOrDefault(tree => tree.name == gameObject.name),
                            transform.position,
                            transform.rotation * Quaternion.Euler(5, 0, 0));
                        if (gm != null)
                        {
                            var ei = gm.GetComponent<EnvironmentItemSource>();
                            ei.Health.CurrentValue = 0;
                            ei.StartCoroutine(ei.CheckCollision());
                        }
                        Destroy();
                    }
                    return false;
                }
                break;
            case DamageType.Rock:
                if (startPosition == Vector3.zero)
                {
                   startPosition = transform.position;
                }
                // At 40% health highDelta is 0.2, so the rock sits 0.3 below its start. At full
                // health the offset is 0.
                highDelta = maxHigh*(Health.Percents);
                transform.position = startPosition - transform.up*(maxHigh - highDelta);
                return true;
        }
        return true;
    }

    /// <summary>
    /// The base call runs the callbacks, sends analytics and despawns to the pool. Unity's
    /// Object.Destroy then removes the GameObject itself.
    /// </summary>
    public override bool Destroy()
    {
        base.Destroy();
        Destroy(gameObject);
        return true;
    }

    [SerializeField]
    DB_Core _core;
    /// <summary>
    /// Lazily finds or adds the DB_Core. Its drop items are filled from BalanceManager only when
    /// the cache is first set here.
    /// </summary>
    public DB_Core core
    {
        get
        {
            if (_core != null)
                return _core;

            _core = GetComponent<DB_Core>();
            if (_core == null)
                _core = gameObject.AddComponent<DB_Core>();

            if (BalanceManager.GetItemRes(SourceName) != null)
                _core.items = BalanceManager.Drops.getItems(BalanceManager.GetItemRes(SourceName).files.ToArray());

            return _core;
        }
    }

    public virtual void Start()
    {
        // Loads stats first, then immediately destroys any CapsuleCollider on the root. Capsules
        // on children remain and are what capsuleCollider finds.
        UpdateValues();
        var capsule = GetComponent<CapsuleCollider>();
        if (capsule)
            DestroyImmediate(capsule);
    }

    [UnityEngine.ContextMenu("Init")]
    public void UpdateValues()
    {
        // The prefix before a space or "(" is the lookup key, so both "Pine (3)" and "Pine(3)"
        // give "Pine".
        string name = gameObject.name;
        string[] temp = name.Split(' ');
        string source = temp[0];
        temp = source.Split('(');

        source = temp[0];
        SourceName = source;

        SetValues(BalanceManager.GetItemRes(SourceName));

        if (!IsHitable)
            core.Init(true);
    }

    public void OutsideStartCheckCollision()
    {
        // Starts the tree-top fall from outside, using this object's ReCombine.
        StartCoroutine(CheckCollisionForTreeTop(gameObject.GetComponent<ReCombine>()));
    }

    /// <summary>
    /// Builds an instance from the resource's fields through the six-argument constructor.
    /// </summary>
    public static implicit operator EnvironmentItemSource(BalanceManager.Resource res)
    {
        return new EnvironmentItemSource(res.Id,
                                        res.Name,
                                        res.HP,
                                        res.DropPeriod,
                                        res.DropsPerObj,
                                        res.Type.StringToEnum<DamageType>());
    }
}
