/*
 * Shows a hint panel directly above a quest-condition UI element. The panel matches the element's
 * width, shows a copy of the element as its child, and displays the localized help text. Each call
 * destroys the previous copy, and the hide button only deactivates the panel.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class QuestHintPanelUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private UnityEngine.UI.Button _hideButton;
    GameObject _conditionObject;


    public void SetQuestNotification(ConcreteSharedLogic.Modules.QuestModule.QuestConditionObj config, GameObject conditionObject)
    {
        // On missing input the panel is hidden before the exception is thrown, so callers see both
        // effects.
        if (_text == null || config == null || conditionObject == null)
        {
            gameObject.SetActive(false);
            throw new Exception("Notification Text, info text or gameObject is null");
        }

        if (_conditionObject != null)
        {
            Destroy(_conditionObject);
        }

        // Listeners are cleared first so repeated calls do not stack duplicate handlers.
        _hideButton.onClick.RemoveAllListeners();
        _hideButton.onClick.AddListener(() => { gameObject.SetActive(false); });

        RectTransform conditionRt = conditionObject.GetComponent<RectTransform>();
        RectTransform notificationRt = gameObject.GetComponent<RectTransform>();
        Canvas curcanvas = GetComponentInParent<Canvas>();
        // sizeDelta is in canvas units, so it is multiplied by scaleFactor to match position; for
        // example, heights 100 and 80 at scale 2 lift the panel 180 above the element's centre.
        gameObject.transform.position = new Vector2(conditionRt.position.x,
                                                    conditionRt.position.y + conditionRt.sizeDelta.y * curcanvas.scaleFactor / 2 +
                                                                  notificationRt.sizeDelta.y * curcanvas.scaleFactor / 2);

        notificationRt.sizeDelta = new Vector2(conditionRt.sizeDelta.x, notificationRt.sizeDelta.y);

        // worldPositionStays true keeps the copy exactly over the original element.
        _conditionObject = Instantiate(conditionObject, gameObject.transform, true);

        _text.text = GameLocalization.Localize(config.ConditionHelpInfo);
    }
}
