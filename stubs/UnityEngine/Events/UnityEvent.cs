// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent, which call their listeners in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [System.Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners: Instantiate does not copy them, as in Unity.
        [System.NonSerialized] internal readonly List<System.Delegate> listeners = new List<System.Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }

        protected void Add(System.Delegate d) { if (d != null) listeners.Add(d); }

        protected void Remove(System.Delegate d) { listeners.Remove(d); }

        // A copy, so a listener may add or remove listeners while the event runs.
        protected System.Delegate[] Snapshot() { return listeners.ToArray(); }
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (var d in Snapshot()) ((UnityAction)d)(); }
    }

    [System.Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}
