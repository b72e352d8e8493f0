// Stand-in for UnityEngine.MonoBehaviour, coroutines and yield instructions; messages are found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;
        public bool useGUILayout { get; set; } = true;
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Headless.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Lifecycle.Find(GetType(), methodName, value != null ? 1 : 0);
            return m == null ? null : Headless.Start(this, (IEnumerator)m.Invoke(this, value != null ? new[] { value } : null), methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Headless.coroutines.Where(c => c.owner == this && c.root == routine).ToList()) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in Headless.coroutines.Where(c => c.owner == this && c.method == methodName).ToList()) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in Headless.coroutines.Where(c => c.owner == this).ToList()) c.Stop(); }

        public void Invoke(string methodName, float time) => Headless.invokes.Add(new Headless.Invocation { target = this, method = methodName, due = Time.time + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Headless.invokes.Add(new Headless.Invocation { target = this, method = methodName, due = Time.time + time, rate = repeatRate });
        public void CancelInvoke() => Headless.invokes.RemoveAll(i => i.target == this);
        public void CancelInvoke(string methodName) => Headless.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        public bool IsInvoking() => Headless.invokes.Any(i => i.target == this);
        public bool IsInvoking(string methodName) => Headless.invokes.Any(i => i.target == this && i.method == methodName);
    }

    // Sends Unity's messages to a MonoBehaviour's own methods (any visibility, found on the class or its bases).
    static class Lifecycle
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Find(Type t, string name, int args)
        {
            var key = (t, name, args);
            if (cache.TryGetValue(key, out var m)) return m;
            for (var k = t; m == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            return cache[key] = m;
        }
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Find(mb.GetType(), name, arg != null ? 1 : 0) ?? (arg != null ? null : Find(mb.GetType(), name, 1));
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                var r = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                if (r is IEnumerator e && (name == "Start" || name == "OnEnable" || name == "Awake")) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }
        internal static void Added(Component c)
        {
            if (!c.gameObject.activeInHierarchy) return;
            if (c is MonoBehaviour mb) { Wake(mb); Refresh(mb); }
            else if (!c.woke) { c.woke = true; c.EngineAwake(); }
        }
        static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Headless.behaviours.Add(mb);
            Call(mb, "Awake");
        }
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go == null) return;
            bool should = mb.awoken && mb.enabled && mb.go.activeInHierarchy;
            if (should == mb.live) return;
            mb.live = should;
            Call(mb, should ? "OnEnable" : "OnDisable");
        }
        internal static void HierarchyChanged(GameObject root, bool nowActive)
        {
            foreach (var go in root.transform.Walk().ToArray())
                foreach (var c in go.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (!(c is MonoBehaviour mb)) { if (go.activeInHierarchy && !c.woke) { c.woke = true; c.EngineAwake(); } continue; }
                    if (go.activeInHierarchy) Wake(mb);
                    Refresh(mb);
                    if (!go.activeInHierarchy) foreach (var co in Headless.coroutines.Where(x => x.owner == mb).ToList()) co.Stop();
                }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1; return false;
            }
        }
        public override void Reset() => until = -1;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float until;
        internal bool done;
        internal void Stop() { done = true; Headless.coroutines.Remove(this); }

        // Runs the routine until it yields something to wait for; returns false when it has ended.
        internal void Advance()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator e) { stack.Push(e); continue; }
                if (y is Coroutine c && c.done) continue;
                wait = y; waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) until = Time.time + w.seconds;
                return;
            }
            Stop();
            foreach (var w in Headless.coroutines.Where(x => x.wait == this).ToList()) w.Advance();
        }
        internal bool Ready(Headless.Phase phase)
        {
            switch (wait)
            {
                case WaitForEndOfFrame _: return phase == Headless.Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Headless.Phase.Fixed;
                case WaitForSeconds _: return phase == Headless.Phase.Update && Time.time >= until && Time.frameCount > waitFrame;
                case Coroutine c: return phase == Headless.Phase.Update && c.done;
                case AsyncOperation op: return phase == Headless.Phase.Update && op.isDone;
                default: return phase == Headless.Phase.Update && Time.frameCount > waitFrame;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progress_;
        Action<AsyncOperation> completed_;
        public bool isDone => done;
        public virtual float progress => done ? 1f : progress_;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else completed_ += value; }
            remove => completed_ -= value;
        }
        internal void Finish() { if (done) return; done = true; progress_ = 1; completed_?.Invoke(this); }
    }
}
