/*
 * Shows a popup that moves from a waiting state to a success or error result. ShowAndWait hides
 * the OK button and turns on a spinner that Update animates, and PositiveReslut or NegativeResult
 * then stop the animation, restore the button and swap the icon and texts. The result methods only
 * change content and ordering, so ShowWindow is called only by ShowAndWait.
 */
using System;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WaitingPopUp : PopUp
{
    [SerializeField] private TextMeshProUGUI _resultTitle;
    [SerializeField] private TextMeshProUGUI _resultDescription;
    [SerializeField] private Image _resultImage;
    [SerializeField] private Button _okButton;
    [SerializeField] private TextMeshProUGUI _buttonTitle;
    /// <summary>
    /// Switches Update between the spinner animation and a full, still icon.
    /// </summary>
    private bool _waiting;
    /// <summary>
    /// Last frame's fill value, compared against the new one to tell whether the fill is rising.
    /// </summary>
    private float _prevValue;
    private float _curValue;

    private void Start()
    {
        base.Start();
        _okButton.onClick.RemoveAllListeners();
        _okButton.onClick.AddListener(DisableWindow);
        _okButton.onClick.AddListener(PlayGUISound);
    }

    public void ShowAndWait()
    {
        _okButton.gameObject.SetActive(false);
        _resultImage.sprite = GameItem.LoadIcon("wait-pb");
        _resultTitle.text = GameLocalization.Localize("please_wait_key");
        _resultDescription.text = GameLocalization.Localize("wait_key");
        _waiting = true;
        ShowWindow();
        // As the last sibling it draws above the other panels, which also stops SettingsUI's
        // LateUpdate from moving itself over it.
        transform.SetAsLastSibling();
    }

    public void PositiveReslut(string resultKey, Action action = null)
    {
        _waiting = false;
        _okButton.gameObject.SetActive(true);
        // Listeners are rebuilt for each result so a callback from an earlier result does not run
        // again; the optional action runs after closing and the click sound.
        _okButton.onClick.RemoveAllListeners();
        _okButton.onClick.AddListener(DisableWindow);
        _okButton.onClick.AddListener(PlayGUISound);
        if (action != null)
        {
            _okButton.onClick.AddListener(action.Invoke);
        }

        _resultImage.sprite = GameItem.LoadIcon("green-ok-icon");
        _resultTitle.text = GameLocalization.Localize(resultKey);
        _resultDescription.text = GameLocalization.Localize("success_key");
        transform.SetAsLastSibling();
    }

    public void NegativeResult(string resultKey, Action action = null)
    {
        _waiting = false;
        _okButton.gameObject.SetActive(true);
        _okButton.onClick.RemoveAllListeners();
        _okButton.onClick.AddListener(DisableWindow);
        _okButton.onClick.AddListener(PlayGUISound);
        if (action != null)
        {
            _okButton.onClick.AddListener(action.Invoke);
        }

        _resultImage.sprite = GameItem.LoadIcon("red-cross-icon");
        _resultTitle.text = GameLocalization.Localize(resultKey);
        _resultDescription.text = GameLocalization.Localize("error_key");
        transform.SetAsLastSibling();
    }

    private void Update()
    {
        base.Update();
        if (_waiting)
        {
            // |sin(t)| rises from 0 to 1 and falls back every π seconds; the fill runs clockwise
            // while it rises and counter-clockwise while it falls, e.g. at t=1 the value 0.84 is
            // still rising.
            _curValue = Mathf.Abs(Mathf.Sin(Time.time));
            _resultImage.fillClockwise = _curValue > _prevValue;
            _resultImage.fillAmount = Mathf.Abs(Mathf.Sin(Time.time));
            _prevValue = _curValue;
        }
        else
        {
            // A full fill shows the result icon whole, wherever the spinner stopped.
            _resultImage.fillAmount = 1;
        }
    }

    private void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)");
    }
}
