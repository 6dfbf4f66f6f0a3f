/*
 * A touch area that turns drag deltas into look axes, registered by default as "Mouse X" and
 * "Mouse Y" so that CustomAxis readings add to Unity's mouse axes. Sensitivity combines the
 * inspector value with the value from SettingsController, which is reread whenever settings change
 * while the area is enabled. The axes hold the latest drag delta and drop to zero on release, on
 * disable, or when drags stop arriving.
 */
using Core.Settings;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CustomInput
{
    public class CustomTouchPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        [SerializeField] private string _horAxisName = "Mouse X";
        [SerializeField] private string _vertAxisName = "Mouse Y";
        [SerializeField, Range(0.01f, 0.3f)] private float _sensetivity = 0.15f;

        private CustomAxis _vertAxis;
        private CustomAxis _horAxis;
        private Camera _currentEventCamera;
        private int _lastDragFrameNumber;
        private bool _isCurrentlyTweaking;
        private float _settingsSens;

        private void Awake()
        {
            _vertAxis = new CustomAxis(_vertAxisName);
            _horAxis = new CustomAxis(_horAxisName);

            CustomAxis.AllAxis[_vertAxisName] = _vertAxis;
            CustomAxis.AllAxis[_horAxisName] = _horAxis;
        }

        private void OnEnable()
        {
            SettingsController.onSettingsUpdated += ChangeSensetivity;
            // Read once on enable, since the event only reports later changes.
            ChangeSensetivity();
        }

        private void ChangeSensetivity()
        {
            _settingsSens = SettingsController.GetSettingsByType(SettingsController.SettingsType.Sensetivity);
        }

        private void OnDisable()
        {
            _horAxis.Value = 0;
            _vertAxis.Value = 0;
            SettingsController.onSettingsUpdated -= ChangeSensetivity;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _isCurrentlyTweaking = true;
            // Treats the press itself as a first drag, using the press event's delta.
            OnDrag(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _isCurrentlyTweaking = false;
            _horAxis.Value = 0;
            _vertAxis.Value = 0;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            // Example: a 10 pixel move with inspector sensitivity 0.15 and a settings value of 1
            // gives 10 × 0.15 × 1 / 5 = 0.3.
            _horAxis.Value = eventData.delta.x * _sensetivity * _settingsSens / 5;
            _vertAxis.Value = eventData.delta.y * _sensetivity * _settingsSens / 5;
            _lastDragFrameNumber = Time.renderedFrameCount;
        }

        private void Update()
        {
            // Drag events arrive only while the pointer moves, so a finger held still would keep
            // the last delta. After more than two rendered frames without a drag (a drag in frame
            // 50 gives zero from frame 53), the axes reset.
            if (_isCurrentlyTweaking && _lastDragFrameNumber < Time.renderedFrameCount - 2)
            {
                _horAxis.Value = 0;
                _vertAxis.Value = 0;
            }
        }
    }
}
