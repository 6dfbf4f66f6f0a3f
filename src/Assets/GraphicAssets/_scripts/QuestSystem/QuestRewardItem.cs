/*
 * Shows one reward as an icon plus a counter, taking the count either as a number formatted to
 * text or as ready-made text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestRewardItem : MonoBehaviour
{
    [SerializeField] private Image _rewardItemImage;
    [SerializeField] private TextMeshProUGUI _rewardItemCounter;

    public void SetQuestReward(Sprite image, int count)
    {
        _rewardItemImage.sprite = image;
        _rewardItemCounter.text = $"{count}";
    }
    
    public void SetQuestReward(Sprite image, string count)
    {
        _rewardItemImage.sprite = image;
        _rewardItemCounter.text = count;
    }
}
