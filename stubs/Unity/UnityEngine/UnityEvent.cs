// Stand-in for UnityEngine.Events: UnityEvent with listeners. Listeners a host adds with AddPersistentListener play
// the part of those wired in a scene or prefab: an Instantiate copy points them at the copied objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    /// <summary>
    /// Persistent and runtime listeners sit in separate lists; Invoke runs a snapshot of both,
    /// persistent first, and CopyFor rebinds persistent delegates to mapped targets in a fresh
    /// event.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> persistent = new List<Delegate>();
        readonly List<Delegate> runtime = new List<Delegate>();

        protected void Add(Delegate d) => runtime.Add(d);
        /// <summary>
        /// Removes only the last equal runtime delegate, while Unity's RemoveListener drops every
        /// runtime call with that target and method.
        /// </summary>
        protected void Remove(Delegate d) { int i = runtime.LastIndexOf(d); if (i >= 0) runtime.RemoveAt(i); }
        protected IEnumerable<Delegate> Calls() => persistent.Concat(runtime).ToList();
        /// <summary>The host's stand-in for a listener wired in the editor.</summary>
        public void AddPersistentListener(Delegate call) => persistent.Add(call);
        public void RemoveAllListeners() => runtime.Clear();
        public int GetPersistentEventCount() => persistent.Count;

        internal UnityEventBase CopyFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var d in persistent)
                copy.persistent.Add(d.Target != null && map.TryGetValue(d.Target, out var target)
                    ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction d in Calls()) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Calls()) d(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> d in Calls()) d(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> d in Calls()) d(arg0, arg1, arg2); }
    }
}
