using DG.Tweening;
using UnityEngine;

/// <summary>
/// The older game's day time: the speed the game's time runs at.
/// </summary>
public class SunController : MonoBehaviour
{
    public static void SetTimeScale(float scale, float duration)
    {
        // A zero or negative duration sets the scale at once instead of tweening.
        if (duration <= 0f)
        {
            Time.timeScale = scale;
            return;
        }
        // SetUpdate(true) runs the tween on unscaled time, so it still advances while timeScale is
        // 0.
        DOTween.To(() => Time.timeScale, value => Time.timeScale = value, scale, duration).SetUpdate(true);
    }
}
