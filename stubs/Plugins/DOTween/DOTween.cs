// Stand-in for the DOTween plug-in (Demigiant): DG.Tweening.DOTween, which creates tweens and runs them on the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _runner;

        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(null, getter, setter, start => endValue, (a, b, t) => a + (b - a) * t, duration));
        }

        public static Tween ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<Color>(null, getter, setter, start => new Color(start.r, start.g, start.b, endValue),
                (a, b, t) => new Color(a.r, a.g, a.b, a.a + (b.a - a.a) * t), duration));
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }

            return ForEach(tween => Equals(tween.Id, targetOrId) || Equals(tween.Target, targetOrId), tween => tween.Kill(complete));
        }

        internal static Tween Add(Tween tween)
        {
            if (_runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<DOTweenComponent>();
            }

            _tweens.Add(tween);
            return tween;
        }

        internal static int KillTarget(object target, bool complete)
        {
            return ForEach(tween => Equals(tween.Target, target), tween => tween.Kill(complete));
        }

        internal static int RestartTarget(object target, bool includeDelay)
        {
            return ForEach(tween => Equals(tween.Target, target), tween => tween.Restart(includeDelay));
        }

        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            var running = _tweens.ToArray();
            foreach (var tween in running)
            {
                if (tween.IsKilled)
                {
                    continue;
                }

                var unityTarget = tween.Target as UnityEngine.Object;
                if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
                {
                    tween.Kill();
                    continue;
                }

                try
                {
                    tween.Update(tween.IsIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween failed and was killed: " + e);
                    tween.Kill();
                }
            }

            _tweens.RemoveAll(tween => tween.IsKilled);
        }

        private static int ForEach(Predicate<Tween> match, Action<Tween> action)
        {
            var count = 0;
            foreach (var tween in _tweens.ToArray())
            {
                if (!tween.IsKilled && match(tween))
                {
                    action(tween);
                    count++;
                }
            }

            return count;
        }
    }
}
