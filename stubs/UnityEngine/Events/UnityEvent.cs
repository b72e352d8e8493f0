// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent, which call the persistent calls a prefab
// sets (m_PersistentCalls: target object, its component type, method, argument), then their listeners, in order.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [System.Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners: Instantiate does not copy them, as in Unity.
        [System.NonSerialized] internal readonly List<System.Delegate> listeners = new List<System.Delegate>();
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        protected void InvokePersistent() { foreach (var c in m_PersistentCalls.ToArray()) c.Invoke(); }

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
        public void Invoke() { InvokePersistent(); foreach (var d in Snapshot()) ((UnityAction)d)(); }
    }

    [System.Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokePersistent(); foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    [System.Serializable]
    public class ArgumentCache
    {
        public Object m_ObjectArgument;
        public int m_IntArgument;
        public float m_FloatArgument;
        public string m_StringArgument;
        public bool m_BoolArgument;
    }

    // One call set in the editor: the method named on the target (a GameObject, or its component of m_TargetAssemblyTypeName).
    [System.Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_TargetAssemblyTypeName;
        public string m_MethodName;
        public PersistentListenerMode m_Mode = PersistentListenerMode.Void;
        public ArgumentCache m_Arguments = new ArgumentCache();

        internal void Invoke()
        {
            object target = m_Target;
            if (m_Target is GameObject go && !string.IsNullOrEmpty(m_TargetAssemblyTypeName))
                target = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().FullName == m_TargetAssemblyTypeName || c.GetType().Name == m_TargetAssemblyTypeName);
            if (target == null || (target is Object o && !o)) return;
            var a = m_Arguments ?? new ArgumentCache();
            object[] args;
            switch (m_Mode)
            {
                case PersistentListenerMode.Object: args = new object[] { a.m_ObjectArgument }; break;
                case PersistentListenerMode.Int: args = new object[] { a.m_IntArgument }; break;
                case PersistentListenerMode.Float: args = new object[] { a.m_FloatArgument }; break;
                case PersistentListenerMode.String: args = new object[] { a.m_StringArgument }; break;
                case PersistentListenerMode.Bool: args = new object[] { a.m_BoolArgument }; break;
                // EventDefined also falls here, so a dynamic call gets no argument and only
                // matches a method with no parameters, unlike Unity, which passes it the value
                // given to Invoke.
                default: args = new object[0]; break;
            }
            var m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == m_MethodName && x.GetParameters().Length == args.Length
                && (args.Length == 0 || x.GetParameters()[0].ParameterType.IsInstanceOfType(args[0]) || args[0] == null));
            if (m == null) m = target.GetType().GetProperty(m_MethodName)?.GetSetMethod();
            if (m == null) { Debug.LogError("UnityEvent: no method " + m_MethodName + " on " + target); return; }
            m.Invoke(target, args);
        }
    }
}
