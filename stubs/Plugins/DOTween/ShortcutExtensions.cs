// Stand-in for the DOTween plug-in (Demigiant): DG.Tweening.ShortcutExtensions, the DO... shortcuts on Unity components.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOLocalMove takes an optional snapping flag as its third argument; this stub
        /// has none and never rounds the position.
        /// </summary>
        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3>(target, () => target.localPosition, x => target.localPosition = x,
                start => endValue, LerpVector3, duration));
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3>(target, () => target.localScale, x => target.localScale = x,
                start => endValue, LerpVector3, duration));
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(target, () => target.alpha, x => target.alpha = x,
                start => endValue, (a, b, t) => a + (b - a) * t, duration));
        }

        public static int DORestart(this Component target, bool includeDelay = true)
        {
            return DOTween.RestartTarget(target, includeDelay);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }

        private static Vector3 LerpVector3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }
}
