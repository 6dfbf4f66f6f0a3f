/*
 * Represents one entry in the quest list. SetQuest fills in the icon and localized name, wires the
 * click actions and sets the unseen-notification badge, and the other setters each toggle one
 * image for selection, tracking or completion. A manager calls all of these from outside, and the
 * component keeps no quest state beyond which images are enabled.
 */
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestItem : MonoBehaviour
{
    [SerializeField] private Image _questImage;
    [SerializeField] private TextMeshProUGUI _questName;
    [SerializeField] private Button _questItemButton;
    [SerializeField] private Image _highlightFrame;

    [SerializeField] private Image _trackedImage;
    [SerializeField] private Image _completeImage;
    [SerializeField] private Image _notificationImage;

    /// <summary>
    /// True only while the highlight frame is enabled and its object is active, so it follows
    /// HighlighQuest.
    /// </summary>
    public bool IsChosenQuest => _highlightFrame.isActiveAndEnabled;

    public void SetQuest(string questImageName, string questName, bool isSeen, System.Action[] buttonAction)
    {
        _questImage.sprite = GameItem.LoadIcon(questImageName);

        _questName.text = GameLocalization.Localize(questName);

        // Clearing first stops repeated SetQuest calls from stacking handlers; the given actions
        // run in array order, then the click sound plays.
        _questItemButton.onClick.RemoveAllListeners();
        foreach (var a in buttonAction)
        {
            _questItemButton.onClick.AddListener(a.Invoke);
        }

        _questItemButton.onClick.AddListener(PlayGUISound);

        SetNotificationQuest(isSeen);
    }
    
    public void HighlighQuest(bool highlightState)
    {
        _highlightFrame.enabled = highlightState;
    }

    public void SetTrackedHighlight(bool state)
    {
        _trackedImage.enabled = state;
    }

    public void SetQuestCompleted(bool state)
    {
        _completeImage.enabled = state;
    }

    public void SetNotificationQuest(bool state)
    {
        _notificationImage.enabled = state;
    }

    private void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)");
    }
}
