/*
 * Draws an on-screen arrow with an icon that points toward a world-space target whenever that
 * target lies outside an inset screen rectangle. Get spawns one from a prefab under GlobalMapUI's
 * on-map panel, and SetPointer must then supply the target. After that, LateUpdate projects the
 * target into screen space each frame, shows or hides the arrow, clamps it to the rectangle's edge
 * and turns it toward the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalMapObjectPointer : MonoBehaviour
{
    /// <summary>
    /// Inset from the left and bottom screen edges. Together with _topLineOffset, which is the
    /// inset from the right and top, it bounds both the area where a target counts as on screen and
    /// the area the arrow is clamped to.
    /// </summary>
    [SerializeField]
    private Vector2 _bottomLineOffset;

    [SerializeField]
    private Vector2 _topLineOffset;

    [SerializeField]
    private Image _targetIcon;

    [SerializeField]
    private GameObject _root;

    [SerializeField]
    private AimOnGlobalMapUnit _aimOnComponent;

    private RectTransform _rectTrans;

    private Camera _mainCam;

    private Vector3 _newPos;

    private Vector3 _targetWorldOffset;

    private Transform _buttonTarget;

    private bool _isInited;

    /// <summary>
    /// Loaded from Resources on the first Get and reused by every later call.
    /// </summary>
    static private GameObject _pointerPrefab;

    private Vector3 _screenCenter = Vector3.zero;

    /// <summary>
    /// Needs GlobalMapUI.Instance to be set already, since the new pointer is parented to its
    /// on-map panel without keeping world position.
    /// </summary>
    public static GlobalMapObjectPointer Get()
    {
        if (_pointerPrefab == null)
            _pointerPrefab = (GameObject) Resources.Load("UI/GlobalMapObjectPointer");

        var result = Instantiate(_pointerPrefab, GlobalMapUI.Instance.GetOnMapUiTransform(), false).GetComponent<GlobalMapObjectPointer>();
        return result;
    }

    private void Start()
    {
        // Uses the first enabled camera for all screen projections.
        _mainCam = Camera.allCameras[0];
        _rectTrans = GetComponent<RectTransform>();

        // Integer division, so odd sizes round down. The centre is fixed at Start and is the
        // origin for the arrow's angle.
        _screenCenter.x = Screen.width / 2;
        _screenCenter.y = Screen.height / 2;
        SetPointerVisible(false);
    }

    public void Remove()
    {
        Destroy(gameObject);
    }

    public Transform GetTarget()
    {
        return _buttonTarget;
    }

    public void SetPointer(Transform target, Sprite sprite, Vector3 targetWorldOffset)
    {
        _targetWorldOffset = targetWorldOffset;
        _buttonTarget = target;
        _targetIcon.sprite = sprite;
        _aimOnComponent.Init(target);
        _isInited = true;
    }

    private void LateUpdate()
    {
        // Until SetPointer has run there is no target to project.
        if (!_isInited)
        return;

        UpdatePointer();
    }

    private void SetPointerVisible(bool isVisible)
    {
        _root.SetActive(isVisible);
    }

    private void UpdatePointer()
    {
        _newPos = _mainCam.WorldToScreenPoint(_buttonTarget.position + _targetWorldOffset);

        // The arrow is visible only while the projected point is outside the inset rectangle.
        var pointerVisible = IsTrackedObjOutOfScreen(_newPos);
        SetPointerVisible(pointerVisible);
        if (!pointerVisible) return;

        CalcPosition();
        CalcRotation();
    }

    private void CalcPosition()
    {
        _newPos.x = Mathf.Clamp(_newPos.x, _bottomLineOffset.x, Screen.width - _topLineOffset.x);
        _newPos.y = Mathf.Clamp(_newPos.y, _bottomLineOffset.y, Screen.height - _topLineOffset.y);
        _rectTrans.position = _newPos;
    }

    private void CalcRotation()
    {
        var direction = _newPos - _screenCenter;
        // Adding 90 degrees turns the element's local down axis onto the direction from the screen
        // centre. A target to the right gives atan2 0 and an angle of 90.
        var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + 90;

        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        // Counter-rotates the icon by the arrow's own rotation so the sprite does not spin with
        // it.
        _targetIcon.transform.localEulerAngles = -transform.localEulerAngles;
    }

    /// <summary>
    /// With a width of 1920 and both x offsets at 50, the on-screen band is 50 to 1870. An x of
    /// 2000 is out, so the arrow shows and CalcPosition clamps it to 1870.
    /// </summary>
    private bool IsTrackedObjOutOfScreen(Vector3 screenPos)
    {
        if (screenPos.x < _bottomLineOffset.x || screenPos.x > Screen.width - _topLineOffset.x)
            return true;

        if (screenPos.y < _bottomLineOffset.y || screenPos.y > Screen.height - _topLineOffset.y)
            return true;

        return false;
    }
}
