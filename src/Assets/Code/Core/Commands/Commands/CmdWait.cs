/*
 * Runs a timed wait on its own GameObject, driven by a coroutine. Get creates the object and
 * copies a CmdWaitData into it through Construct; Execute then advances elapsed time each frame,
 * calling OnExecute and checking FailCondition, until the duration is reached and OnComplete
 * fires. Pause and Fail stop the coroutine, while Undo resets the command to Inited with zero
 * elapsed time so it can run again.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Core.Commands
{
    public class CmdWait : MonoCommand
    {
        
        private CmdWaitData _data;
        private Action OnComplete;
        private Action OnExecute;
        private Action OnFail;
        private Func<bool> FailCondition;
        private float _executionTime;
        private float _executedTime;

        private bool _destroyAfterComplete;

        /// <summary>
        /// Can go slightly negative at the end, because the last frame's delta may overshoot the
        /// duration.
        /// </summary>
        public float EstimateInSeconds => _executionTime - _executedTime;
        public float ExecutedTime => _executedTime;
        public float Progress => Mathf.Clamp01(_executedTime / _executionTime);

        public enum CMDState
        {
            Inited,
            Running,
            Paused,
            Complete,
            Fail
        }

        public CMDState CurrentState { get; private set; }

        public void Construct(CmdWaitData data)
        {
            _data = data;
            OnComplete = _data.OnComplete;
            OnExecute = _data.OnExecute;
            OnFail = _data.OnFail;
            FailCondition = _data.FailCondition;
            _executionTime = _data.ExecutionTime;
            _destroyAfterComplete = _data.DestroyAfterComplete;
            _executedTime = 0;

            CurrentState = CMDState.Inited;
        }

        public override void Execute()
        {
            // Only an Inited command starts; running, paused, complete or failed ones are ignored,
            // so a paused wait needs Undo before Execute restarts it.
            if (CurrentState != CMDState.Inited || CurrentState == CMDState.Paused) return;

            StartCoroutine(WaitCoroutine());
        }

        private void Fail()
        {
            StopAllCoroutines();
            CurrentState = CMDState.Fail;
            OnFail?.Invoke();
        }

        public void Pause()
        {
            StopAllCoroutines();
            CurrentState = CMDState.Paused;
        }

        public void SetExecutedTime(float time)
        {
            _executedTime = time;
        }

        private IEnumerator WaitCoroutine()
        {
            CurrentState = CMDState.Running;

            while (_executedTime < _executionTime)
            {
                if (FailCondition?.Invoke() == true)
                {
                    Fail();
                }

                OnExecute?.Invoke();

                // At 60 fps a 1-second wait loops about 60 times, each adding that frame's delta.
                SetExecutedTime(_executedTime + Time.deltaTime);

                yield return null;
            }

            CurrentState = CMDState.Complete;

            OnComplete?.Invoke();

            // Ends the object only when asked, even if KeepAlive protected it from scene loads.
            if (_destroyAfterComplete) Destroy(gameObject);
        }

        /// <summary>
        /// Resets without invoking any callback, leaving the object alive for another Execute.
        /// </summary>
        public override void Undo()
        {
            StopAllCoroutines();
            CurrentState = CMDState.Inited;
            _executedTime = 0;
        }

        public static CmdWait Get(CmdWaitData data)
        {
            // Names the object after its duration, which helps find it in the scene hierarchy.
            var go = new GameObject($"cmdWait_exectionTime:{data.ExecutionTime}");
            var wait = go.AddComponent<CmdWait>();
            wait.Construct(data);
            if (data.KeepAlive)
            {
                // Keeps the wait running across scene loads.
                DontDestroyOnLoad(go);
            }
            return wait;
        }
    }
}
