/*
 * Pans and zooms the global map camera from touch or mouse input, and flies it to points that
 * other scripts request. Start waits for the end of the first frame, then picks the camera and
 * places it at the raft plus _camOffset. Until that happens _mainCam is null and Update does
 * nothing. Each frame Update either eases toward the target set by SetPositionToMove or handles
 * input. AreaManager bounds, checked on camera position minus _camOffset, decide where a drag may
 * start and where the camera settles. Zoom stays within _currentFov ± _zoomBonus and always drifts
 * back to _currentFov.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

namespace Core.GlobalMap
{
    public class CameraMover : MonoBehaviour
    {
        /// <summary>
        /// Set in OnEnable; other scripts reach SetPositionToMove through it.
        /// </summary>
        public static CameraMover Instance;

        [SerializeField]
        private Vector3 _camOffset = new Vector3(10, 102.1f, -135);

        [SerializeField]
        private float _mouseMoverSens = 20;

        private float _moveCamSpeed = 1.5f;
        private float _scrollSpeed = 0.015f;

        private float _returningSpeed = 3;

        private float _currentFov = 14;
        /// <summary>
        /// Half-width of the zoom range: with 14 and 4, the field of view stays between 10 and 18.
        /// </summary>
        private float _zoomBonus = 4;


        private Camera _mainCam;

        private Vector2 _prevPosFirstFinger;
        private Vector2 _prevPosSecondFinger;
        private Vector3 _moveDirection;
        private Vector3 _prevMousePos;

        private Vector3 _newCamPos;

        private float _pinchDir;

        private float _fov;
        private float _prevDistance;
        private float _currentDistance;
        private bool _canMoveX;
        private bool _canMoveY;
        /// <summary>
        /// Recorded at the end of each input pass and read on the next one, so a press or release
        /// that was over UI neither pans nor picks an island.
        /// </summary>
        private bool _isPointerOverGameObjectInLastFrame;
        private NavMeshHit _closestToHit;

        /// <summary>
        /// True while flying to _newCamPos; input handling is skipped until it clears.
        /// </summary>
        private bool _isMovingToPos;

        /// <summary>
        /// Set once a drag moves the camera, so lifting the finger after a drag is not taken as a
        /// tap on an island.
        /// </summary>
        private bool _startDrag;
        private Vector3 _startDragPos;

        public void ChangeScrollSpeed(float value)
        {
            _scrollSpeed = value;
        }

        public void ChangeCamSpeed(float value)
        {
            _moveCamSpeed = value;
        }

        public void FOVPenalty(float value)
        {
            _zoomBonus = value;
        }

        private void OnEnable()
        {
            Instance = this;
        }

        /// <summary>
        /// _newCamPos and _startDragPos start at the camera position, so the settle check in
        /// TouchMover has nothing to do until a drag happens.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();

            _mainCam = Camera.allCameras[0];
            _mainCam.transform.position = RaftMover.instance.transform.position + _camOffset;
            _newCamPos = RaftMover.instance.transform.position + _camOffset;
            _fov = _mainCam.fieldOfView;
            _startDragPos = _mainCam.transform.position;
        }

        private void Update()
        {
            if (_mainCam == null)
                return;

            if (_isMovingToPos)
            {
                MoveToSpecificPosition();
            }
            else
                TouchMover();

        }

        public void SetPositionToMove(Vector3 position)
        {
            _newCamPos = position + _camOffset;
            _isMovingToPos = true;
        }

        private void MoveToSpecificPosition()
        {
            // The flag is computed before the step, so the frame that gets within 2 units still
            // moves once, and input resumes on the next frame.
            _isMovingToPos = Vector3.Distance(_mainCam.transform.position, _newCamPos) > 2;
            // The step is speed times frame time times the remaining distance, which gives an
            // ease-out: at 100 units, speed 1.5 and 0.02 s it moves 3 units, and at 10 units only
            // 0.3.
            _mainCam.transform.position = Vector3.MoveTowards(_mainCam.transform.position, _newCamPos, _moveCamSpeed * Time.deltaTime * Vector3.Distance(_mainCam.transform.position, _newCamPos));
        }

        private void MouseMover()
        {
            // A click picks an island only on release and only if the pointer was not over UI the
            // frame before; the hit must have the Island tag and an AreaIsland, and it must pass
            // CanTravel.
            if (Input.GetMouseButtonUp(0) && !_isPointerOverGameObjectInLastFrame)
            {
                Ray mouseRaycast = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(mouseRaycast, out hit))
                {
                    var island = hit.transform.GetComponent<AreaIsland>();
                    if (hit.transform.CompareTag("Island") && island != null)
                    {
                        if (island.CanTravel())
                        {
                            TravelManager.instance.ShowStartTripInformationCanvas(island.nameKey);
                        }
                    }
                }
            }

            if (Input.GetMouseButton(0) && AreaManager.instance.CanMoveCam(_mainCam.transform.position - _camOffset))
            {
                // Moves only once the mouse is more than 2 pixels from the last recorded position;
                // the camera moves opposite the drag so the map follows the cursor.
                if ((Input.mousePosition - _prevMousePos).magnitude > 2 && !_isPointerOverGameObjectInLastFrame)
                {
                    _moveDirection = (Input.mousePosition - _prevMousePos).normalized;
                    _prevMousePos = Input.mousePosition;

                    var currentPos = _mainCam.transform.position;

                    var posX = -_moveDirection.x * _mouseMoverSens;
                    var posZ = -_moveDirection.y * _mouseMoverSens;

                    var vectorPos = new Vector3(posX, 0, posZ) + _mainCam.transform.position;

                    _newCamPos = vectorPos;
                    _mainCam.transform.position = Vector3.Lerp(_mainCam.transform.position, _newCamPos, _moveCamSpeed * 2 * Time.deltaTime);

                    _startDrag = true;
                }
            }
            else if (!Input.GetMouseButton(0))
            {
                // When released, the camera eases toward _newCamPos clamped into the map bounds,
                // which pulls an overshooting drag back inside.
                Vector3 clampedVector = AreaManager.instance.GetClampedVector3(_newCamPos - _camOffset);
                clampedVector += _camOffset;

                _mainCam.transform.position = Vector3.Lerp(_mainCam.transform.position, clampedVector, _moveCamSpeed * Time.deltaTime);

                _prevMousePos = Input.mousePosition;

                _startDrag = false;
            }

            _fov = _mainCam.fieldOfView;

            _fov -= Input.GetAxis("Mouse ScrollWheel") * _scrollSpeed * 50f;
            _fov = Mathf.Clamp(_fov, _currentFov - _zoomBonus, _currentFov + _zoomBonus);
            _mainCam.fieldOfView = _fov;

            // Beyond 0.1 from rest, each frame lerps back by a fraction of 3 times frame time, so
            // any zoom is temporary.
            if (Mathf.Abs(_fov - _currentFov) > 0.1f)
            {
                _fov = Mathf.Lerp(_fov, _currentFov, _returningSpeed * Time.deltaTime);
                _mainCam.fieldOfView = _fov;
            }

            _isPointerOverGameObjectInLastFrame = EventSystem.current.IsPointerOverGameObject();
        }

        private void TouchMover()
        {
            if (SimpleUI.SimpleUI.Instance.IsActiveAny())
                return;

            // One finger pans only while the camera target is inside the AreaManager bounds plus
            // their margin.
            if (Input.touchCount == 1 && AreaManager.instance.CanMoveCam(_mainCam.transform.position - _camOffset))
            {
                if (_isPointerOverGameObjectInLastFrame)
                    return;

                // A finger moving more than 5 pixels this frame counts as a drag, aimed at the
                // camera shifted by minus the pixel delta. A delta of (20, -10) aims 20 units left
                // and 10 forward, and at 1.5 and 0.02 s the camera covers 3% of that.
                if (Input.GetTouch(0).deltaPosition.magnitude > 5)
                {
                    _startDrag = true;
                    var posX = -Input.GetTouch(0).deltaPosition.x;
                    var posZ = -Input.GetTouch(0).deltaPosition.y;

                    var vectorPos = new Vector3(posX, 0, posZ) + _mainCam.transform.position;
                    _newCamPos = vectorPos;
                    _mainCam.transform.position = Vector3.LerpUnclamped(_mainCam.transform.position, vectorPos, _moveCamSpeed * Time.deltaTime);
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended && !_startDrag)
                {
                    Ray mouseRaycast = Camera.main.ScreenPointToRay((Vector2)Input.GetTouch(0).position);
                    RaycastHit hit;

                    if (Physics.Raycast(mouseRaycast, out hit))
                    {
                        var island = hit.transform.GetComponent<AreaIsland>();
                        if (hit.transform.CompareTag("Island") && island != null)
                        {
                            if (island.CanTravel())
                            {
                                TravelManager.instance.ShowStartTripInformationCanvas(island.nameKey);
                            }
                        }
                    }
                }
            }
            else if (Vector3.Distance(_startDragPos, _newCamPos) > 10 && Input.touchCount == 0)
            {
                Vector3 clampedVector = AreaManager.instance.GetClampedVector3(_newCamPos - _camOffset);
                clampedVector += _camOffset;

                _mainCam.transform.position = Vector3.Lerp(_mainCam.transform.position, clampedVector, _moveCamSpeed * Time.deltaTime);

                _startDragPos = _mainCam.transform.position;

                _startDrag = false;
            }

            if (Input.touchCount == 0)
            {
                _startDrag = false;
            }

            // Pinch compares this frame's finger spacing with last frame's, rebuilt from
            // deltaPosition. Spreading from 200 to 250 pixels gives -50, which at 0.015 lowers the
            // field of view by 0.75 and zooms in.
            if (Input.touchCount >= 2 && !EventSystem.current.IsPointerOverGameObject(0))
            {
                _prevPosFirstFinger = Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition;
                _prevPosSecondFinger = Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition;
                _prevDistance = (_prevPosFirstFinger - _prevPosSecondFinger).magnitude;
                _currentDistance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
                _pinchDir = _prevDistance - _currentDistance;

                _fov = _mainCam.fieldOfView;
                _fov += _scrollSpeed * _pinchDir;
                _fov = Mathf.Clamp(_fov, _currentFov - _zoomBonus, _currentFov + _zoomBonus);
                _mainCam.fieldOfView = _fov;
            }

            if (Mathf.Abs(_fov - _currentFov) > 0.1f)
            {
                _fov = Mathf.Lerp(_fov, _currentFov, _returningSpeed * Time.deltaTime);
                _mainCam.fieldOfView = _fov;
            }

            _isPointerOverGameObjectInLastFrame = EventSystem.current.IsPointerOverGameObject(0);
        }
    }
}
