// Stand-in for UnityEngine.Events: events whose listeners are added at run time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase { }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var l in listeners.ToList()) l();
        }
    }

    /// <summary>
    /// Empty here: no AddListener or Invoke, which Unity's UnityEvent&lt;T0&gt; provides.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase { }
}
