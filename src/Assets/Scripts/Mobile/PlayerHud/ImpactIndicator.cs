/*
 * Flashes a blood overlay to the impact color whenever the health stat differs from the last
 * reading, and fades it back toward the clear color every frame at _clearSpeed.
 */
using Core.Stats;
using UnityEngine;
using UnityEngine.UI;

public class ImpactIndicator : MonoBehaviour
{
    [SerializeField] private Image _bloodImage;
    [SerializeField] private GameStats _stats;
    private float _oldHealth;

    [SerializeField] private Color _clearColor = Color.clear;
    [SerializeField] private Color _impactColor = Color.red;
    [SerializeField] private float _clearSpeed = 7.0f;

    private void Start()
    {
        _oldHealth = _stats.GetProperty<float>("STAT_Health");
    }

    private void Update()
    {
        _bloodImage.color = Color.Lerp(_bloodImage.color, _clearColor, Time.deltaTime * _clearSpeed);

        var health = _stats.GetProperty<float>("STAT_Health");

        // Uses an exact float comparison, so any change in health, gains included, triggers a
        // flash.
        if (_oldHealth == health)
        {
            return;
        }

        _oldHealth = health;

        // Setting the color after the fade makes the flash show at full impact color on the frame
        // of the change.
        _bloodImage.color = _impactColor;
    }
}
