/*
 * Damage flash overlay. Enabling it or calling Show moves it in front of its siblings, fades the
 * image alpha as |sin| from 1 down to 0, then deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowDamageUI : MonoBehaviour
{
    [SerializeField] private Image _showImage;
    private float _disableTimer;
    private float _alphaValue;
    private int _transitionSpeed = 6;

    private void OnEnable()
    {
        Show();
    }

    public void Show()
    {
        transform.gameObject.transform.SetAsLastSibling();
        // The alpha phase runs from π/2 (sin 1) to π (sin 0); at speed 6 that takes (π/2)/6 ≈ 0.26
        // s.
        _disableTimer = Mathf.PI;
        _alphaValue = Mathf.PI / 2;
        // This zero alpha is overwritten on the next Update, which starts at full opacity.
        _showImage.color = new Color(_showImage.color.r, _showImage.color.g, _showImage.color.b, 0f);
        gameObject.SetActive(true);
    }

    private void Update()
    {
        _showImage.color = new Color(_showImage.color.r, _showImage.color.g, _showImage.color.b, Mathf.Abs(Mathf.Sin(_alphaValue)));
        _alphaValue += Time.deltaTime * _transitionSpeed;
        if (_alphaValue > _disableTimer)
        {
            gameObject.SetActive(false);
        }
    }
}
