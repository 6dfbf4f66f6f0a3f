/*
 * Text that appears at full opacity and then fades out, deactivating itself when alpha reaches
 * zero so a pool can reuse it. ShowAndFadeText needs a CanvasGroup on the same object.
 */
using System;
using TMPro;
using UnityEngine;

public class FadeOutText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;
    private bool _startFade = false;
    [SerializeField, Range(0.01f, 2f)] private float _speed;

    private CanvasGroup _canvasGroup;

    public void ShowAndFadeText(string text)
    {
        _text.text = text;
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        _canvasGroup.alpha = 1;
        _startFade = true;
    }

    private void Update()
    {
        if (_startFade)
        {
            // With _speed 1 the fade lasts about 1 s; with 0.5 it lasts about 2 s.
            _canvasGroup.alpha -= Time.deltaTime * _speed;

            if (_canvasGroup.alpha <= 0f)
            {
                gameObject.SetActive(false);
                _startFade = false;
            }

        }
    }
}
