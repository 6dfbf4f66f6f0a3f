// Stand-in for the DOTween plug-in (Demigiant): DG.Tweening.Core.TweenerCore, a tween that drives one value through a getter and a setter.
using System;

namespace DG.Tweening
{
    internal sealed class TweenerCore<T> : Tween
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly Func<T, T> _endFromStart;
        private readonly Func<T, T, float, T> _lerp;
        private T _startValue;
        private T _endValue;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, Func<T, T> endFromStart, Func<T, T, float, T> lerp, float duration)
            : base(target, duration)
        {
            _getter = getter;
            _setter = setter;
            _endFromStart = endFromStart;
            _lerp = lerp;
        }

        protected override void Startup()
        {
            _startValue = _getter();
            _endValue = _endFromStart(_startValue);
        }

        protected override void Apply(float easedPosition)
        {
            _setter(_lerp(_startValue, _endValue, easedPosition));
        }
    }
}
