// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvents with persistent and runtime listeners. Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Persistent listeners (set as in the inspector, through UnityEventTools) are copied by
    /// Instantiate; runtime ones (AddListener) are not. Invoke calls persistent, then runtime ones,
    /// and skips listeners whose target object is destroyed.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> persistent = new List<Delegate>();
        internal readonly List<Delegate> runtime = new List<Delegate>();

        internal void Call(Action<Delegate> invoke)
        {
            foreach (var call in persistent.Concat(runtime).ToArray())
                if (!(call.Target is Object target) || target) invoke(call);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        public void Invoke() => Call(call => ((UnityAction)call)());
    }

    /// <summary>A persistent listener may also be a no-parameter UnityAction.</summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void Invoke(T0 arg0) => Call(call => { if (call is UnityAction<T0> action) action(arg0); else ((UnityAction)call)(); });
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        /// <summary>Its only listeners are no-parameter ones (AddVoidPersistentListener).</summary>
        public void Invoke(T0 arg0, T1 arg1) => Call(call => ((UnityAction)call)());
    }
}
