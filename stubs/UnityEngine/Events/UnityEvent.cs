// Stand-in for the engine's UnityEvent and UnityAction: listeners called in the order added (no persistent calls).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Only the forms with no argument and with one argument exist here. The engine also has
    /// UnityAction and UnityEvent with up to four arguments.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        List<Delegate> calls;

        protected void AddCall(Delegate call) { if (call != null) (calls ??= new List<Delegate>()).Add(call); }
        protected void RemoveCall(Delegate call) => calls?.RemoveAll(c => c.Equals(call));
        protected Delegate[] Calls() => calls == null ? Array.Empty<Delegate>() : calls.ToArray();
        public void RemoveAllListeners() => calls?.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() { foreach (UnityAction a in Calls()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls()) a(arg0); }
    }
}
