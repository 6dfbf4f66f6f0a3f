// Stand-in for the Unity engine: UnityEngine.Coroutine (a running coroutine, stepped by the player loop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        private enum WaitKind
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Coroutine,
            Operation
        }

        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private WaitKind _kind;
        private double _resumeTime;
        private int _yieldFrame;
        private Coroutine _awaited;
        private AsyncOperation _operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
            _stack.Push(routine);
        }

        internal MonoBehaviour Owner { get; }

        internal IEnumerator Routine { get; }

        internal bool IsDone { get; private set; }

        internal void Stop()
        {
            IsDone = true;
            _stack.Clear();
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (IsDone)
            {
                return false;
            }
            if (_kind == WaitKind.EndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || _yieldFrame >= Time.frameCount && _kind != WaitKind.Coroutine && _kind != WaitKind.Operation)
            {
                return false;
            }
            switch (_kind)
            {
                case WaitKind.Seconds:
                    return Time.HasReached(_resumeTime, false);
                case WaitKind.Coroutine:
                    return _awaited.IsDone;
                case WaitKind.Operation:
                    return _operation.isDone;
                default:
                    return true;
            }
        }

        // Runs the routine up to its next yield; a nested IEnumerator runs inside it until it ends.
        internal void Advance()
        {
            while (!IsDone)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogScriptException(e);
                    Stop();
                    return;
                }
                if (IsDone)
                {
                    // The routine stopped itself in this step (StopCoroutine, or its object was disabled or destroyed).
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        IsDone = true;
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                _yieldFrame = Time.frameCount;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait)
                {
                    _kind = WaitKind.Seconds;
                    _resumeTime = Time.TimeAsDouble + wait._seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    _kind = WaitKind.EndOfFrame;
                }
                else if (current is Coroutine other)
                {
                    _kind = WaitKind.Coroutine;
                    _awaited = other;
                }
                else if (current is AsyncOperation operation)
                {
                    _kind = WaitKind.Operation;
                    _operation = operation;
                }
                else
                {
                    // Any other yielded value waits one frame here; Unity resumes a coroutine that
                    // yields WaitForFixedUpdate after the next FixedUpdate, not the next Update.
                    _kind = WaitKind.NextFrame;
                }
                return;
            }
        }
    }
}
