/*
 * Base for component commands that end themselves after a set time. Execute resets the timer and
 * starts counting, Update adds frame delta time while executing, and once the timer reaches the
 * Init value it calls Undo, which stops counting. Without Init the limit stays zero and Undo runs
 * on the first update.
 */
using UnityEngine;

namespace Core.Commands
{
    public abstract class TimerCommand : MonoCommand
    {
        protected float _executeTime;
        protected float _timer;
        protected bool _inExecution;
        protected void Init(float executeTime)
        {
            _executeTime = executeTime;
        }

        protected void TimerUpdate()
        {
            if (_inExecution)
            {
                _timer += Time.deltaTime;
                if (_timer >= _executeTime)
                {
                    // Calls the virtual Undo, so subclass overrides run when time expires.
                    Undo();
                }
            }
        }

        protected void SetExecutionState(bool inExecution)
        {
            _inExecution = inExecution;
        }
        
        private void Update()
        {
            TimerUpdate();
        }

        protected void ResetTimer()
        {
            _timer = 0f;
        }

        public override void Execute()
        {
            SetExecutionState(true);
            ResetTimer();
        }

        public override void Undo()
        {
            SetExecutionState(false);
        }

        /// <summary>
        /// Disabling stops Update, pausing the timer without resetting it.
        /// </summary>
        public void UpdateEnableState(bool isEnabled)
        {
            enabled = isEnabled;
        }
       
    }
}
