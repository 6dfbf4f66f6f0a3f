/*
 * Runs placement mode for an item taken from the inventory. Place or TurnOn starts the Placing
 * coroutine, which moves the item each frame to where the camera looks. It either snaps to a
 * matching combine point found by CheckCombines or drops onto the highest surface under the camera
 * hit, and it updates the height-difference tint. AcceptPlaceItem runs its validity checks in
 * order, commits the placement and, while inventory remains, spawns the next copy and keeps
 * placing. TurnOff stops the coroutine, despawns the item and by default gives it back to the
 * inventory. CheckCombines writes rootPlaceItem, hitedMatrixId and deltaMatrix, and
 * AcceptPlaceItem reads them for matrix parts.
 */
using UnityEngine;
using System.Collections;
using DevToDev;
using GameItems;
using GameEvents;
using System.Linq;
using GALMEZA.Patterns;
using Core.UI;

public class PlacingItemSystem : MonoBehaviour {
    /// <summary>
    /// Maximum length, in world units, of every ray cast from the camera here.
    /// </summary>
    private const float MaxLegth = 15f;
    public static PlacingItemSystem Instance;

    private bool isCombined;
    private GameItems.PlaceItem _placeData;
    private System.Collections.IEnumerator _placing;

    public bool isDebug;

    public UnityEngine.UI.Image itemIcon;
    public UnityEngine.UI.Text itemText;

    public bool isCombinable;
    public bool combined;
    public GameObject placingItem;
    private MeshRenderer meshRend;
    private Material goodColor;
    private Material badColor;
    public Shader badShader;

    /// <summary>
    /// Reset and refilled by each CheckCombines call; AcceptPlaceItem hands them to MatrixManager.
    /// </summary>
    int hitedMatrixId;
    GameItems.PlaceItem rootPlaceItem;
    Vector2 deltaMatrix = Vector2.zero;

    void Awake() {
        Instance = this;
    }

    public void Place(int ID) {
        // TurnOff runs first, so an item already being placed goes back to the inventory before
        // one unit of ID is removed.
        TurnOff();
        InventoryDB.inventoryDB.RemoveItem(ID, 1);
        TurnOn(SmartPool.Instance.Spawn(ID, Vector3.zero, Quaternion.identity));
    }

    /// <summary>
    /// The camera ray's hits are scanned for a PlaceItem on the collider or its parents. A hit
    /// matches when the CombinedPoints enum name for its placingID equals the string form of one of
    /// the entries in combineBuildName. RaycastAll results are not ordered by distance, so the
    /// first match in array order is the one used.
    /// </summary>
    private bool CheckCombines() {
        hitedMatrixId = 0;
        rootPlaceItem = null;
        deltaMatrix = Vector2.zero;
        var rayHits = Physics.RaycastAll(Camera.main.transform.position, Camera.main.transform.forward, MaxLegth);
        for (var i = 0; i != rayHits.Length; i++) {
            var pi = rayHits[i].collider.GetComponent<PlaceItem>();
            if (pi == null) {
                pi = rayHits[i].collider.GetComponentInParent<PlaceItem>();
                if (pi == null) {
                    continue;
                }
            }
            if (_placeData.combineBuildName.Exists(x => x.ToString() == System.Enum.GetName(typeof(CombinedPoints), pi.placingID))) {
                // Snapping applies the point's position, its rotation times deltaRotation, and its
                // pointDelta.
                placingItem.transform.position = pi.transform.position;
                placingItem.transform.rotation = pi.transform.rotation * Quaternion.Euler(pi.deltaRotation);
                deltaMatrix = pi.pointDelta;

                // The root PlaceItem is the first one found under the hit's root object, which is
                // not necessarily the pi matched above.
                rootPlaceItem = rayHits[i].transform.root.GetComponentInChildren<PlaceItem>();
                hitedMatrixId = rootPlaceItem.matrixId;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The ray starts 1.2 × (ItemPosition.y + size.y / 2) above the item and runs down for size.y.
    /// With ItemPosition.y 0 and size.y 2 it starts 1.2 above and reaches 0.8 below. The check is
    /// true when the ray hits another PlaceItem with the same buildingType.
    /// </summary>
    private bool CheckCollisions(Vector3 objectSize) {
        Ray ray = new Ray(placingItem.transform.position + 1.2f * Vector3.up * (_placeData.ItemPosition.y + objectSize.y / 2), Vector3.down);
        Debug.DrawRay(ray.origin, ray.direction, Color.red, 5);
        var go = new GameObject("tmp");
        go.transform.position = placingItem.transform.position + 1.2f * Vector3.up * (_placeData.ItemPosition.y + objectSize.y / 2);
        RaycastHit[] hits = Physics.RaycastAll(placingItem.transform.position + 1.2f * Vector3.up * (_placeData.ItemPosition.y + objectSize.y / 2),
            Vector3.down,
            objectSize.y);
        return hits
            .Where(rhit => rhit.transform != placingItem.transform)
            .Select(rhit => rhit.transform.GetComponent<PlaceItem>())
            .Any(plItem => plItem && plItem.buildingType == _placeData.buildingType);
    }

    private IEnumerator Placing(PlaceItem placeData) {
        Vector3 objectSize = placeData.ItemSize;
        Transform player = PlayerStats.instance.transform;

        // Waits one frame before the first move; the loop ends once placingItem is cleared, for
        // example by TurnOff.
        yield return null;
        while (placingItem != null) {
            RaycastHit[] rayHits = Physics.RaycastAll(
                Camera.main.transform.position,
                Camera.main.transform.forward,
                MaxLegth,
                ~0,
                QueryTriggerInteraction.Ignore);
            if (!CheckCombines()) {

                // Only the first camera hit is used, because of the break at the end of the body.
                // It casts down 10 units from 3 above that point and keeps the highest hit,
                // skipping the item's own collider and the player's character controller.
                foreach (var camHit in rayHits) {
                    float maxY = float.NegativeInfinity;
                    var maxRH = new RaycastHit();

                    RaycastHit[] hits;
                    if (!placeData.normalize) {
                        // A box the size of the item is cast, so the item rests on the highest
                        // thing under its whole footprint; with normalize, a thin ray is used
                        // instead so the surface normal can be read.
                        hits = Physics.BoxCastAll(camHit.point + 3 * Vector3.up, objectSize / 2, Vector3.down, placeData.transform.rotation, 10,
                            ~0,
                            QueryTriggerInteraction.Ignore);
                    } else {
                        hits = Physics.RaycastAll(camHit.point + 3 * Vector3.up, Vector3.down, 10,
                            ~0,
                            QueryTriggerInteraction.Ignore);
                    }
                    foreach (var hit in hits) {
                        if (hit.collider == placeData.ItemCollider || hit.collider == Singleton<PlayerAnimator>.Instance.charMain.charContr) {
                            continue;
                        }
                        if (hit.point.y > maxY) {
                            maxRH = hit;
                        }
                        maxY = hit.point.y > maxY ? hit.point.y : maxY;
                    }
                    placingItem.transform.position = new Vector3(camHit.point.x, maxY, camHit.point.z);
                    // With normalize, the item's up axis follows the surface normal and the
                    // player's rotation is applied on top; otherwise only the player's rotation is
                    // used.
                    if (placeData.normalize) {
                        placingItem.transform.up = maxRH.normal;
                        placingItem.transform.rotation *= player.rotation;

                    } else {
                        placingItem.transform.rotation = player.rotation;
                    }
                    break;
                }
                // This can move the item onto a tagged hit; its return value is only used by
                // AcceptPlaceItem.
                CheckWrongTag();
                // When the camera ray hits nothing within range, the item is dropped onto whatever
                // lies below a point 10 units in front of the player, casting from 100 units up.
                if (rayHits.Length == 0) {
                    RaycastHit hitInForward;
                    Physics.Raycast(player.position + player.forward * 10 + Vector3.up * 100,
                        -Vector3.up,
                        out hitInForward,
                        1000,
                        ~0,
                        QueryTriggerInteraction.Ignore);
                    placingItem.transform.position = hitInForward.point;
                }
            }
            // Called here only to update the tint; the result is ignored.
            IsHightDifference();
            yield return null;
        }
        Debug.Log("placingItem == null");
    }

    private bool CheckRayHits() {
        RaycastHit[] rayHits = Physics.RaycastAll(Camera.main.transform.position, Camera.main.transform.forward, MaxLegth, ~0, QueryTriggerInteraction.Ignore);
        return rayHits.Length > 0;

    }

    /// <summary>
    /// Returns true when the placement is wrong. With crossTags set, the item is moved onto any
    /// camera hit on layer 10 or carrying one of those tags, and the last such hit in array order
    /// wins. It is wrong when no such hit exists, or when the recorded Terrain hit lies above the
    /// item.
    /// </summary>
    private bool CheckWrongTag() {
        if (_placeData.crossTags.Length == 0) {
            return false;
        }
        Vector3 terrainHitPoint = Vector3.zero;
        bool isCross = false;
        foreach (var camHit in Physics.RaycastAll(Camera.main.transform.position, Camera.main.transform.forward, MaxLegth)) {

            if (camHit.transform.tag == "Terrain") {
                terrainHitPoint = camHit.point;
            }
            if ((camHit.transform.gameObject.layer == 10 || _placeData.crossTags.Contains(camHit.transform.tag))) {
                isCross = true;
                placingItem.transform.position = camHit.point;
                placingItem.transform.rotation = PlayerStats.instance.transform.rotation;
            }
        }
        if (!isCross) {
            return true;
        }
        return terrainHitPoint.y > placingItem.transform.position.y;
    }

    /// <summary>
    /// true means the gap is too large. The ray goes from position + rayOffSet along the item's
    /// down axis for maxHeightDif, and any hit other than the item itself counts as support. The
    /// good material is set first so the tint is recomputed on every call.
    /// </summary>
    private bool IsHightDifference() {
        if (_placeData.isCheckDif == false) {
            return false;
        }
        var position = placingItem.transform.position;
        Vector3 tmpPos = position + _placeData.rayOffSet;
        if (meshRend) {
            meshRend.material = goodColor;
        }

        if (Physics.RaycastAll(tmpPos, -placingItem.transform.up, _placeData.maxHeightDif).Any(minHit => minHit.transform != placingItem.transform)) {
            return false;
        }
        if (meshRend) {
            meshRend.material = badColor;
        }
        return true;
    }

    public void TurnOn(GameObject item) {
        placingItem = item;
        _placeData = item.GetComponent<PlaceItem>();
        _placeData.Unplace();
        combined = false;
        InterfaceController.Instance.LockAttack(true);
        InterfaceController.Instance.SetActivePanel(1);

        // Materials are prepared only when height checks are on: the current material serves as
        // good, and a copy using badShader serves as bad.
        if (_placeData.isCheckDif) {
            meshRend = placingItem.GetComponent<MeshRenderer>();
            if (meshRend != null) {
                goodColor = meshRend.material;
                badColor = new Material(goodColor);
                badColor.shader = badShader;
            }
        }
        // The coroutine is kept in _placing so TurnOff and AcceptPlaceItem can stop it; TurnOff
        // treats a null _placing as "not placing".
        _placing = Placing(_placeData);
        StartCoroutine(_placing);
    }

    public void TurnOff(bool add = true) {
        if (_placing == null) {
            return;
        }
        InterfaceController.Instance.LockAttack(false);
        StopCoroutine(_placing);
        _placing = null;
        if (placingItem != null) {
            SmartPool.Instance.Despawn(placingItem.gameObject);
        }
        if (add) {
            // Returns items[0].count units of items[0].id, the amount the item record states.
            InventoryDB.inventoryDB.AddItem(_placeData.items[0].id, _placeData.items[0].count);
        }
        // Clearing this also ends the Placing loop if it is still running.
        placingItem = null;
    }

    public void AcceptPlaceItem() {
        // The checks run in a fixed order and the first failure stops placement with a message.
        // The CheckCombines call for requierCombine also snaps the item and fills the combine
        // fields used below.
        if (_placeData.isCheckDif && IsHightDifference()) {
            TipsController.instance.LocalizeAndSet("Can't place here.");
            Debug.Log("IsHightDifference Too Much");
            return;
        }
        else if (_placeData.isCheckCollisions && CheckCollisions(_placeData.ItemSize)) {
            TipsController.instance.LocalizeAndSet("Can't place here.");
            Debug.Log("CheckCollisions ");
            return;
        }
        else if (_placeData.requierCombine && !CheckCombines()) {
            ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CantPlace);
            return;
        } else if (_placeData.crossTags.Length > 0 && CheckWrongTag()) {
            TipsController.instance.LocalizeAndSet("Can't place here.");
            Debug.Log("CheckTag ");
            return;
        }

        _placeData.Place();

        GameEvents.EventManager.Instance.RaiseOnItemPlaced(_placeData.items[0].id);

                                // Analytics
        var customParams = new CustomEventParams();
        customParams.AddParam("element", _placeData.items[0].id);
        customParams.AddParam("level", PlayerStats.CurrentLevel);
        DevToDev.Analytics.CustomEvent("Start of house building", customParams);

        // Matrix parts are registered through MatrixManager with the data CheckCombines produced;
        // other items are added to the save list.
        if (_placeData.isMatrixPart) {

            Debug.LogWarning("DELTA_" + deltaMatrix);
            MatrixManager.instance.NewElement(rootPlaceItem, _placeData, hitedMatrixId, deltaMatrix);
        } else {
            SaveController.instance.objects.Add(placingItem);
        }
        SoundSystem.instance.PlayOneshot(SoundSystem.instance.placeSound);

        var itemCount = InventoryDB.inventoryDB.GetRecord(_placeData.items[0].id).count;
        if (itemCount < 1) {
            // placingItem is cleared before TurnOff(false), so the object just placed is not
            // despawned and nothing is returned to the inventory.
            placingItem = null;
            TurnOff(false);
        } else {
            // Otherwise the old coroutine is stopped, one more unit is taken, and a fresh copy
            // loaded from Resources by item name restarts placement through TurnOn.
            if (_placing != null) { StopCoroutine(_placing); }
            InventoryDB.inventoryDB.RemoveItem(_placeData.items[0].id, 1);
            TurnOn(placingItem = SmartPool.Instance.Spawn(Resources.Load("Items/" + DB_Core.IdToName(_placeData.items[0].id)) as GameObject));
            _placeData = placingItem.GetComponent<PlaceItem>();
        }
    }

    public void CancelPlaceItem() {
        TurnOff();
    }

    /// <summary>
    /// Rotates about the X axis by the rotation's Euler x angle, converted from degrees to radians;
    /// x is left unchanged. At 90°, (x, y, z) becomes (x, z, −y).
    /// </summary>
    private static Vector3 RotateVector3_X(Vector3 vector, Quaternion rotation) {
        var retVect = Vector3.one;
        retVect.x = vector.x;
        retVect.y = vector.y * Mathf.Cos((rotation.eulerAngles.x / 180f) * Mathf.PI) + vector.z * Mathf.Sin((rotation.eulerAngles.x / 180f) * Mathf.PI);
        retVect.z = -vector.y * Mathf.Sin((rotation.eulerAngles.x / 180f) * Mathf.PI) + vector.z * Mathf.Cos((rotation.eulerAngles.x / 180f) * Mathf.PI);

        return retVect;
    }
}
