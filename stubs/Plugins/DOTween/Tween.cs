// Stand-in for the DOTween plug-in (Demigiant): DG.Tweening.Tween, a running tween with its settings, callbacks and controls.
namespace DG.Tweening
{
    public abstract class Tween
    {
        private readonly object _target;
        private readonly float _duration;
        private object _id;
        private float _delay;
        private Ease _ease = Ease.OutQuad;
        private TweenCallback _onComplete;
        private TweenCallback _onKill;
        private float _delayElapsed;
        private float _elapsed;
        private bool _started;
        private bool _completed;
        private bool _killed;
        private bool _isIndependentUpdate;

        internal Tween(object target, float duration)
        {
            _target = target;
            _duration = duration < 0f ? 0f : duration;
        }

        internal object Target
        {
            get { return _target; }
        }

        internal object Id
        {
            get { return _id; }
        }

        internal bool IsKilled
        {
            get { return _killed; }
        }

        internal bool IsIndependentUpdate
        {
            get { return _isIndependentUpdate; }
        }

        public Tween SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            _delay = delay < 0f ? 0f : delay;
            return this;
        }

        // A tween that is independent of the time scale runs on the unscaled time.
        public Tween SetUpdate(bool isIndependentUpdate)
        {
            _isIndependentUpdate = isIndependentUpdate;
            return this;
        }

        public Tween SetId(object id)
        {
            _id = id;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            _onComplete = action;
            return this;
        }

        public Tween OnKill(TweenCallback action)
        {
            _onKill = action;
            return this;
        }

        /// <summary>
        /// includeLoops is ignored; this stub has no loops, so the value equals DOTween's for a
        /// tween of a single loop.
        /// </summary>
        public float Duration(bool includeLoops = true)
        {
            return _duration;
        }

        /// <summary>
        /// withCallbacks is ignored; DOTween uses it only for sequences, which this stub lacks, and
        /// OnComplete still runs here.
        /// </summary>
        public void Complete(bool withCallbacks = false)
        {
            if (_killed || _completed)
            {
                return;
            }

            GoToEnd();
            Kill();
        }

        public void Kill(bool complete = false)
        {
            if (_killed)
            {
                return;
            }

            if (complete && !_completed)
            {
                GoToEnd();
                if (_killed)
                {
                    return;
                }
            }

            _killed = true;
            if (_onKill != null)
            {
                _onKill();
            }
        }

        internal void Update(float deltaTime)
        {
            if (_killed || _completed)
            {
                return;
            }

            if (_delayElapsed < _delay)
            {
                _delayElapsed += deltaTime;
                if (_delayElapsed < _delay)
                {
                    return;
                }
                deltaTime = _delayElapsed - _delay;
            }

            if (!_started)
            {
                _started = true;
                Startup();
            }

            _elapsed += deltaTime;
            if (_elapsed >= _duration)
            {
                GoToEnd();
                // A finished tween is always killed, as DOTween does by default; this stub has no
                // SetAutoKill to keep it alive.
                Kill();
                return;
            }

            Apply(EaseCurve.Evaluate(_ease, _elapsed / _duration));
        }

        internal void Restart(bool includeDelay)
        {
            if (_killed)
            {
                return;
            }

            if (_started)
            {
                Apply(EaseCurve.Evaluate(_ease, 0f));
            }

            _elapsed = 0f;
            _completed = false;
            if (includeDelay)
            {
                _delayElapsed = 0f;
            }
        }

        protected abstract void Startup();

        protected abstract void Apply(float easedPosition);

        private void GoToEnd()
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }

            _elapsed = _duration;
            _completed = true;
            Apply(EaseCurve.Evaluate(_ease, 1f));
            if (_onComplete != null)
            {
                _onComplete();
            }
        }
    }
}
