/*
 * Plays a one-shot fill on its image by raising the material float _slider from 0 by frame time
 * until it passes 1.5, about 1.5 seconds; ShowEffect restarts it from 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestCompletedUI : MonoBehaviour
{
    [SerializeField] private Image _effectImage;

    private bool _showEffect;
    private float _effectFiller;
    
    public void ShowEffect()
    {
        ResetEffect();
        _showEffect = true;
    }

    private void ResetEffect()
    {
        _effectFiller = 0;
        // A copy of the material, so the slider change stays on this image.
        _effectImage.material = new Material(_effectImage.material);
        _effectImage.material.SetFloat("_slider", _effectFiller);
    }

    private void Start()
    {
        ResetEffect();
    }

    private void Update()
    {
        if (!_showEffect)
            return;

        if (_effectFiller <= 1.5f)
        {
            _effectFiller += Time.deltaTime;
            _effectImage.material.SetFloat("_slider", _effectFiller);
        }
        else
            _showEffect = false;
    }
}
