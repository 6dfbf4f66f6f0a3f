/*
 * Immutable settings that CmdWait.Get and Construct copy into a wait command: duration, callbacks,
 * an optional fail check and lifetime flags.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Core.Commands
{
    /// <summary>
    /// use this variant if command is long live and will need to be hanle save or rerunning
    /// </summary>
    public class CmdWaitData
    {
        /// <summary>
        /// Seconds the wait runs, summed from frame delta times.
        /// </summary>
        public readonly float ExecutionTime;
        public readonly Action OnComplete;
        public readonly Action OnExecute;
        public readonly Action OnFail;
        public readonly Func<bool> FailCondition;
        public readonly bool KeepAlive;
        public readonly bool DestroyAfterComplete;

        /// <summary>
        /// Only the duration and completion callback are required; by default the object is not
        /// kept across scenes and is destroyed after completing.
        /// </summary>
        public CmdWaitData(
            float executionTime,
            Action onComplete,
            Action onExecute = null,
            Action onFail = null,
            Func<bool> failCondition = null,
            bool keepAlive = false,
            bool destroyAfterComplete = true)
        {
            ExecutionTime = executionTime;
            OnComplete = onComplete;
            OnExecute = onExecute;
            OnFail = onFail;
            FailCondition = failCondition;
            KeepAlive = keepAlive;
            DestroyAfterComplete = destroyAfterComplete;
        }
    }
}
