/*
 * Displays one HUD condition row: localized text, clamped progress, a cross image instead of the
 * counter once reached, and an optional one-time fill effect.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestConditionHUD : MonoBehaviour
{
    public int ConditionId;
    
    [SerializeField] private TextMeshProUGUI _condText;
    [SerializeField] private TextMeshProUGUI _counterText;
    [SerializeField] private TextMeshProUGUI _dotText;
    [SerializeField] private Image _crossImage;
    [SerializeField] private Image _uiEffectImage;
    [SerializeField] private Material _uiEffectMaterial;

    [SerializeField] private Color _completeColor;

    private bool _alreadyCompleted;
    
    public void SetCondition(int counterHave, int counterTo, ConcreteSharedLogic.Modules.QuestModule.QuestConditionObj condition,bool startEffect = false)
    {
        _crossImage.enabled = counterHave >= counterTo;
        _counterText.enabled = counterHave < counterTo;
        // Progress is clamped for display, so 5 of 3 reads 3/3; the complete colour is not
        // reverted by this class.
        if (counterHave >= counterTo)
        {
            counterHave = counterTo;
            
            _condText.color = _completeColor;
            _dotText.color = _completeColor;
        }

        _condText.text = string.Format("{0}",GameLocalization.Localize(condition.ConditionInfo));
        _counterText.text = string.Format("{0}/{1}", counterHave, counterTo);
        
        // A new material per call restarts the fill at 0 without touching the shared
        // _uiEffectMaterial.
        _uiEffectImage.material = new Material(_uiEffectMaterial);
        _uiEffectImage.material.SetFloat("_slider", 0f);
        
        if(startEffect && !_alreadyCompleted && gameObject.activeInHierarchy)
            StartCoroutine(ShowEffect());
    }
    
    /// <summary>
    /// Raises the slider each frame until it passes 1.5, then moves the row to the end of the panel
    /// and marks it so later calls skip the effect.
    /// </summary>
    private IEnumerator ShowEffect()
    {
        var effectFiller = 0f;
        while (effectFiller <= 1.5f)
        {
            effectFiller += Time.deltaTime;
            _uiEffectImage.material.SetFloat("_slider", effectFiller);
            yield return new WaitForEndOfFrame();
        }
        transform.SetAsLastSibling();
        
        _alreadyCompleted = true;
    }
}
