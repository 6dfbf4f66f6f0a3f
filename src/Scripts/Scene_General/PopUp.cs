/*
 * Slides a panel from a hide position to a show position and back along a quadratic Bezier curve
 * through BetweenPos, fading a background tint as it goes. ShowWindow or DisableWindow sets the
 * direction and resets the timer, and Update then plays the move over _estimatedTime seconds.
 * Start must build the curve points before the first animation frame. When a hide finishes, the
 * object is deactivated or destroyed according to the settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp : MonoBehaviour
{
    [SerializeField]
    private PoUpSettings _popUpSettings;

    private Vector2[] _points;
    private Vector2[] _reversePoints;
    /// <summary>
    /// _estimatedTime is the animation length in seconds. _time starts at 0.5, which is above it,
    /// so nothing animates until ShowWindow or DisableWindow sets _time to 0.
    /// </summary>
    private float _estimatedTime = 0.2f;
    private float _time = 0.5f;
    private PopUpState _state = PopUpState.Hide;
    enum PopUpState { Show, Hide }

    /// <summary>
    /// Clears both end-of-hide flags, so the panel stays active and alive once it has moved to its
    /// hidden position.
    /// </summary>
    public void DontDestroyOrDisable()
    {
        _popUpSettings.DestroyAtEnd = false;
        _popUpSettings.DisableAtEnd = false;
    }

    protected virtual void Start()
    {
        if (_popUpSettings.PanelToMove == null)
        {
            Debug.LogError($"Panel To PopUp menu name {transform.name} do not set");
            return;
        }

        _points = new Vector2[] { _popUpSettings.HidePos, _popUpSettings.BetweenPos, _popUpSettings.ShowPos };
        // The reversed copy lets a hide reuse GetPoint and run from ShowPos through BetweenPos to
        // HidePos.
        _reversePoints = new Vector2[] { _points[2], _points[1], _points[0] };
        _popUpSettings.PanelToMove.anchoredPosition = _popUpSettings.HidePos;
    }


    public void ShowWindow()
    {
        if(_state == PopUpState.Show)
            return;

        // The object is activated first, because an inactive object gets no Update calls and could
        // not animate.
        gameObject.SetActive(true);
        _state = PopUpState.Show;
        _time = 0;
    }

    public void DisableWindow()
    {
        if (_state == PopUpState.Hide)
            return;

        _state = PopUpState.Hide;
        _time = 0;
    }


    public void Update()
    {
        if (_popUpSettings.PanelToMove == null)
            return;

        // Once the elapsed time passes the duration, the panel stays where the last frame put it.
        if (_time > _estimatedTime)
            return;

        _time += Time.deltaTime;

        switch (_state)
        {
            // Hide
            case PopUpState.Hide:
                {
                    _popUpSettings.PanelToMove.anchoredPosition = GetPoint(_reversePoints, _time);
                    // This is true on the frame where _time reaches _estimatedTime. Vector2.Lerp
                    // clamps t to 1 there, so GetPoint returns exactly HidePos. For example, _time
                    // 0.21 over 0.2 gives t 1.05, which is clamped to 1.
                    if (_popUpSettings.PanelToMove.anchoredPosition == _reversePoints[2])
                    {
                        // The object stays active unless DisableAtEnd is set.
                        gameObject.SetActive(!_popUpSettings.DisableAtEnd);
                        if (_popUpSettings.DestroyAtEnd)
                            Destroy(gameObject);
                    }

                    // BackgroundImage
                    if (_popUpSettings.BackgroundImage != null)
                        _popUpSettings.BackgroundImage.color = Color.Lerp(new Color(0, 0, 0, 0.75f), Color.clear, _time / _estimatedTime);
                }
                break;

            // Show
            case PopUpState.Show:
                {
                    _popUpSettings.PanelToMove.anchoredPosition = GetPoint(_points, _time);

                    // BackgroundImage
                    if (_popUpSettings.BackgroundImage != null)
                        _popUpSettings.BackgroundImage.color = Color.Lerp(Color.clear, new Color(0, 0, 0, 0.75f), _time / _estimatedTime);
                }
                break;
        }
    }

    /// <summary>
    /// Uses De Casteljau evaluation: each round lerps neighbouring points, leaving one fewer point,
    /// until one point remains. With Hide (0,0), Between (0,100) and Show (100,100) at t 0.5, the
    /// first round gives (0,50) and (50,100), and the second gives (25,75).
    /// </summary>
    private Vector2 GetPoint(Vector2[] points, float time)
    {
        var newPoints = points;
        for (int i = 0; i < points.Length - 1; i++)
        {
            var intermediatePoints = new Vector2[newPoints.Length - 1];
            for (var j = 0; j < intermediatePoints.Length; j++)
            {
                intermediatePoints[j] = Vector2.Lerp(newPoints[j], newPoints[j + 1], time / _estimatedTime);
            }
            newPoints = intermediatePoints;
        }
        return newPoints[0];
    }

    /// <summary>
    /// Groups the Inspector fields. PanelToMove is required, and BackgroundImage is optional.
    /// </summary>
    [System.Serializable]
    private class PoUpSettings
    {
        public RectTransform PanelToMove;
        public Image BackgroundImage;
        public bool DestroyAtEnd;
        public bool DisableAtEnd;
        public Vector2 ShowPos;
        public Vector2 HidePos;
        public Vector2 BetweenPos;
    }
}
