// Stands in for UnityEngine.MonoBehaviour: script components with messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awakened;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool live;          // OnEnable called and no OnDisable since
        [NonSerialized] internal bool deferred;      // added while a scene is being built: Awake waits for the build to end

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = (IEnumerator)Messages.Call(this, methodName, value, value != null);
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(c => ReferenceEquals(c.owner, this) && c.root == routine); }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(c => c == routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(c => ReferenceEquals(c.owner, this) && c.methodName == methodName); }
        public void StopAllCoroutines() { Coroutines.Stop(c => ReferenceEquals(c.owner, this)); }

        // ---- Invoke ----

        public void Invoke(string methodName, float time) { Invocations.Add(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invocations.Add(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Invocations.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Invocations.Cancel(this, methodName); }

        public bool IsInvoking() { return Invocations.pending.Any(i => ReferenceEquals(i.target, this)); }
        public bool IsInvoking(string methodName) { return Invocations.pending.Any(i => ReferenceEquals(i.target, this) && i.methodName == methodName); }
    }
}
