/*
 * Timer uses a DOTween tween to move Progress linearly to 1, reports elapsed and remaining time
 * from it, and runs a callback on completion.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Utils
{
    public class Timer
    {
        public float Progress { get; private set; }
        public float PassedTime => Progress * _transferingTween.Duration(true);
        public float LostTime => (1 - Progress) * _transferingTween.Duration(true);

        private Tween _transferingTween;
        private Action _onAchive;

        public Timer()
        {
            Progress = 0;
        }

        public void Begin(float time, Action onComplete)
        {
            _onAchive = onComplete;
            // The tween starts from the current Progress. A timer from GetTimerWithProgress(0.4)
            // that is begun with 10 seconds moves from 0.4 to 1 over 10 s, and PassedTime reads
            // 0.4 * 10 = 4 at the start.
            _transferingTween = DOTween
                .To(() => Progress, x => { Progress = x; }, 1 , time)
                .OnComplete(CompleteHandler)
                .OnKill(() => { _transferingTween = null; }).SetEase(Ease.Linear);

        }

        public void ForceComplete()
        {
            // Completing with callbacks runs CompleteHandler, so onComplete still fires. Abort
            // kills the tween without it.
            _transferingTween.Complete(true);
        }

        public void Abort()
        {
            _transferingTween.Kill();
        }

        private void CompleteHandler()
        {
            _transferingTween.Kill();
            _onAchive?.Invoke();
        }

        public static Timer GetTimerWithProgress(float progress)
        {
            progress = Mathf.Clamp01(progress);
            return new Timer {Progress = progress};
        }
    }
}
