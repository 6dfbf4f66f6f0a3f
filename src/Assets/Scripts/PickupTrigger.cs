/*
 * Each frame, a sphere around this object is searched for IInteractable components that can
 * interact and have a non-zero interactTime. That result is compared with the previous frame's, so
 * icons are despawned for sources that left and spawned for new ones. The list is then published
 * as icons, with the nearest entry moved to index 0 and drawn in colour while the rest turn gray.
 * On the use input, which is subscribed only while enabled, a coroutine fills the first icon over
 * its interactTime and calls Use only if that same source is still first when time runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameItems;
using GameEvents;
using System;
using Core.UI;

public class PickupTrigger : MonoBehaviour {
    [SerializeField]
    private const float defaultRange = 2.5f;
    // When we need to access this script we will make a placeholder object. Since there will only be 
    // one of these scripts, then it will be safe to just name the variable 'instance'.
    public static PickupTrigger instance;
    public SphereCollider spCollider;
    private static readonly Color normalColor = Color.white;
    private static readonly Color inactiveColor = Color.gray - Color.black / 3f;
    [SerializeField]
    private float interactRange = 2.5f;
    [SerializeField]
    private Collider[] dirty;
    private string _pickupObjectName = string.Empty;
    [SerializeField]
    public List<IInteractable> icons = new List<IInteractable>();
    private List<IInteractable> interactables = new List<IInteractable>();
    private List<IInteractable> _oldInteractablesCache = new List<IInteractable>();
    private List<IInteractable> _interactables= new List<IInteractable>();
    private System.Collections.IEnumerator pickup;
    /// <summary>
    /// OverlapSphereNonAlloc fills at most these 20 slots, so colliders beyond the twentieth in one
    /// query are ignored.
    /// </summary>
    private Collider[] _overlapCache = new Collider[20];

    public static event System.Action<Collider> pickupTriggerEnter;
    public static event System.Action OnIconAdded = () => { };

    /// <summary>
    /// The setter also writes the sphere collider's radius, and FindInteractables sizes its overlap
    /// query from that radius.
    /// </summary>
    public float InteractRange {
        get {
            return interactRange;
        }
        set {
            spCollider.radius = interactRange = value;
        }
    }

    public void AddIcon(IInteractable pi) {
        icons.Add(pi);
        SetIconColor();
        pi.icon.GetComponent<Renderer>().material.SetFloat("_Value", 1.05f);
        OnIconAdded();
    }

    /// <summary>
    /// Null entries are removed first so the next predicate never dereferences null; an entry with
    /// a null icon is kept as long as canInteract is true.
    /// </summary>
    public void RemoveExtras() {
        icons.RemoveAll(x => x == null);
        icons.RemoveAll(x => x.canInteract == false || x.icon != null && x.icon.activeInHierarchy == false);
        icons.RemoveAll(x => x.canInteract == false || x.icon != null && x.icon.activeInHierarchy == false);
        SetIconColor();
    }

    public void RemoveIcon(IInteractable inter) {
        icons.Remove(inter);
        RemoveExtras();
    }

    // Use Awake for initialisation
    void Awake() {
        instance = this;
        // Falls back to a SphereCollider on the same GameObject when none was assigned in the
        // inspector.
        if (!spCollider) {
            spCollider = GetComponent<SphereCollider>();
        }
    }

    void OnEnable() {
        UserControl.onUse += Use;
    }

    void OnDisable() {
        UserControl.onUse -= Use;
    }

    // Update is called once per frame
    void Update() {
        // Order matters: the list is rebuilt first, then the use button follows its size, then the
        // nearest entry is moved to the front and colours are applied.
        FindInteractables();
        if (InterfaceController.Instance) {
            InterfaceController.Instance._playerControls.use.SetActive(icons.Count != 0);
        }

        IconsSort();
        SetIconColor();
    }

    private bool IsSourceInteractAble(IInteractable source) {
        return source != null && source.canInteract && source.interactTime != 0;
    }

    private bool IsInInteractables(IInteractable source) {
        return interactables.Contains(source);
    }

    private void FindInteractables() {
        // Snapshot of last frame's non-null sources, kept for the spawn and despawn comparison
        // below.
        _oldInteractablesCache.Clear();
        for (var i = 0; i != interactables.Count; i++) {
            if (interactables[i] != null) {
                _oldInteractablesCache.Add(interactables[i]);
            }
        }
        var count = Physics.OverlapSphereNonAlloc(transform.position, spCollider.radius, _overlapCache);
        interactables.Clear();
        for (var i = 0; i != count; i++) {
            _overlapCache[i].transform.GetComponents(_interactables);
            for (var j = 0; j != _interactables.Count; j++) {
                if (IsSourceInteractAble(_interactables[j]) && !IsInInteractables(_interactables[j]) ) {
                    interactables.Add(_interactables[j]);
                }
            }
            // GetComponentInParent also searches the collider's own object, so a source found here
            // may already be in the list; the Contains check stops it being added twice.
            var src = _overlapCache[i].GetComponentInParent<IInteractable>();
            if (IsSourceInteractAble(src) && !IsInInteractables(src)) {
                interactables.Add(src);
            }
        }

        // Example: old {A, B} and new {B, C} gives DespawnIcon on A, SpawnIcon on C, and B is left
        // alone.
        for (var i = 0; i < _oldInteractablesCache.Count; i++) {
            if (Contains(interactables, _oldInteractablesCache[i])) {
                continue;
            }
            if (_oldInteractablesCache[i] != null) {
                _oldInteractablesCache[i].DespawnIcon();
            }
        }
        for (var i = 0; i < interactables.Count; i++) {
            if (Contains(_oldInteractablesCache, interactables[i])) {
                continue;
            }
            interactables[i].SpawnIcon();
            if (OnIconAdded != null) {
                OnIconAdded();
            }
        }
        // From here icons and interactables are the same list object, so sorting or RemoveAll on
        // icons also changes interactables.
        icons = interactables;
    }

    /// <summary>
    /// Because the operands are of the interface type, == compares object references.
    /// </summary>
    bool Contains(List<IInteractable> interactables, IInteractable source) {
        for (var i = 0; i != interactables.Count; i++) {
            if (interactables[i] == source) {
                return true;
            }
        }
        return false;
    }

    private void SetIconColor() {
        for (int i = 0; i < icons.Count; i++) {
            if (icons[i].icon == null) {
                continue;
            }
            // Only index 0 is drawn without grayscale; the rest are grayed.
            icons[i].render.material.SetFloat("_UseGrayScale", i == 0 ? 0 : 1);
            icons[i].render.material.SetFloat("_Value", 1.05f);
        }
    }

    /// <summary>
    /// Not a full sort: one pass finds the entry whose icon is nearest the collider and swaps it
    /// with index 0, leaving the rest in place. Distances [3, 1, 2] become [1, 3, 2]. Entries
    /// without an icon are skipped, and if every entry is skipped the list stays as it is.
    /// </summary>
    public void IconsSort() {
        if (icons.Count <= 1) {
            return;
        }
        float min = float.MaxValue;
        int minId = 0;
        int k;
        float len;
        for (k = 0; k != icons.Count; k++) {
            if (!icons[k].icon) {
                continue;
            }
            len = (spCollider.transform.position - icons[k].icon.transform.position).magnitude;
            if (len < min) {
                minId = k;
                min = len;
            }
        }
        if (minId == 0) {
            return;
        }
        var inter = icons[minId];
        icons[minId] = icons[0];
        icons[0] = inter;
    }

    void Use() {
        // Picking up is refused while an item is still being placed.
        if (PlacingItemSystem.Instance && PlacingItemSystem.Instance.placingItem != null) {
            TipsController.instance.LocalizeAndSet("Finish placing first.");
            return;
        }

        RemoveExtras();
        if (icons.Count == 0) {
            return;
        }

        pickup = Pickup();
        StartCoroutine(pickup);

        RemoveExtras();
    }

    /// <summary>
    /// Progress is timer / interactTime. With interactTime 2, the icon reads 0.25 after half a
    /// second. interactTime cannot be zero for entries that passed IsSourceInteractAble.
    /// </summary>
    IEnumerator Pickup() {
        RemoveExtras();
        float timer = 0;

        IInteractable inter = icons[0];
        Debug.Log(inter.icon);
        var iconRender = inter.icon.GetComponent<Renderer>();
        var iconObject = icons[0] as MonoBehaviour;
        if (iconObject != null) {
            _pickupObjectName = iconObject.gameObject.name;
        }
        GoogleAnalyticsService.SendEvent("Interface", "Collect Begin" + _pickupObjectName, "Collect");

        while (timer < inter.interactTime) {
            // The hold is broken when the list empties or a different source becomes nearest, for
            // example when the player moves.
            if (icons.Count == 0 || icons[0] != inter) {
                GoogleAnalyticsService.SendEvent("Interface", "Collect Break" + _pickupObjectName, "Collect");
                break;
            }

            timer += Time.deltaTime;
            iconRender.material.SetFloat("_Value", timer / inter.interactTime);
            yield return null;
        }
        // 1.05 is the value AddIcon and SetIconColor also write, so the icon returns to the same
        // state those methods give it.
        iconRender.material.SetFloat("_Value", 1.05f);
        // Use runs only if the same source is still first once the loop has ended.
        if (icons.Count != 0 && icons[0] == inter) {
            GoogleAnalyticsService.SendEvent("Interface", "Collect Complete" + _pickupObjectName, "Collect");
            inter.Use();
        }
    }

    private void SetRange(bool state) {
        // true shrinks the range to 0.01, so almost nothing is detected; false restores
        // defaultRange. Both go through InteractRange, so the collider radius follows.
        InteractRange = !state ? defaultRange : 0.01f;
    }
}
