// Stand-in for the Unity engine: UnityEngine.MonoBehaviour (messages, coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awakeCalled;
        internal bool _startCalled;
        internal bool _enableCalled;

        internal override void OnEnabledChanged()
        {
            if (!_awakeCalled || gameObject == null || !gameObject.IsLiveActive)
            {
                return;
            }
            if (enabled)
            {
                EngineLoop.Enable(this);
            }
            else
            {
                EngineLoop.Disable(this);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity throws a NullReferenceException for a null routine; this stub logs an error
            // and returns null.
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (_destroyed || gameObject == null || !gameObject.IsLiveActive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineLoop.StopCoroutines(this, routine, null);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                EngineLoop.StopCoroutines(this, null, routine);
            }
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this, null, null);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineLoop.CancelInvokes(this);
        }
    }
}
