// Not Unity API: the host's and tests' handle on the stand-in (frame loop, scene builder hook, data folders, reset).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Headless
    {
        public static Action<string> SceneBuilder;
        public static string dataPath = "Assets", streamingAssetsPath, persistentDataPath = "persistent", temporaryCachePath;
        public static float FrameTime = 1f / 30f;
        public static bool QuitRequested { get; internal set; }
        public static bool Requesting => Networking.UnityWebRequest.running.Count > 0;

        internal enum Phase { Fixed, Update, EndOfFrame }
        internal class Invocation { public MonoBehaviour target; public string method; public float due, rate; }
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        [ThreadStatic] internal static bool buildingAsset;

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (done()) return true; Frame(); }
            return done();
        }
        public static void Pause(bool paused) => SendAll("OnApplicationPause", paused);
        public static void Focus(bool focus) => SendAll("OnApplicationFocus", focus);
        internal static void SendAll(string message, object arg = null) { foreach (var mb in Live()) Lifecycle.Call(mb, message, arg); }

        static MonoBehaviour[] Live() { behaviours.RemoveAll(b => b.destroyed); return behaviours.Where(b => b.live).ToArray(); }
        static void Run(string message) { foreach (var mb in Live()) if (mb.started && mb.live) Lifecycle.Call(mb, message); }

        static void Frame()
        {
            Time.BeginFrame(FrameTime);
            SceneManager.ProcessPending();
            Input.BeginFrame();
            foreach (var mb in Live()) if (!mb.started && mb.live) { mb.started = true; Lifecycle.Call(mb, "Start"); }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.BeginFixed();
                Run("FixedUpdate");
                RunCoroutines(Phase.Fixed);
                Time.inFixed = false;
            }
            Run("Update");
            Animation.Advance();
            foreach (var inv in invokes.ToArray())
            {
                if (inv.due > Time.time) continue;
                if (!inv.target) { invokes.Remove(inv); continue; }
                if (inv.rate < 0) invokes.Remove(inv); else inv.due += Mathf.Max(inv.rate, 1e-5f);
                Lifecycle.Call(inv.target, inv.method);
            }
            RunCoroutines(Phase.Update);
            Run("LateUpdate");
            Renderer.SendVisibility();
            GUIEvents();
            RunCoroutines(Phase.EndOfFrame);
            foreach (var d in destroyQueue.ToArray()) if (d.due <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
        }

        static Vector2 lastMouse;
        // OnGUI as Unity calls it: once per mouse event of the frame (GUI coordinates: y down), then Repaint.
        static void GUIEvents()
        {
            Vector2 m = Input.mousePosition, d = m - lastMouse;
            lastMouse = m;
            var events = new List<Event>();
            for (int b = 0; b < 3; b++)
            {
                if (Input.GetMouseButtonDown(b)) events.Add(new Event { type = EventType.MouseDown, button = b });
                else if (Input.GetMouseButton(b) && d != Vector2.zero) events.Add(new Event { type = EventType.MouseDrag, button = b });
                if (Input.GetMouseButtonUp(b)) events.Add(new Event { type = EventType.MouseUp, button = b });
            }
            // Only Repaint follows the mouse events, so OnGUI never sees Layout or keyboard
            // events, which Unity also sends.
            events.Add(new Event { type = EventType.Repaint });
            foreach (var e in events)
            {
                e.mousePosition = new Vector2(m.x, Screen.height - m.y);
                e.delta = new Vector2(d.x, -d.y);
                Event.current = e;
                Run("OnGUI");
            }
            Event.current = null;
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                if (c.Ready(phase)) c.Advance();
            }
        }

        internal static Coroutine Start(MonoBehaviour owner, System.Collections.IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) foreach (var g in go.transform.Walk().ToArray()) foreach (var c in g.components.OfType<MonoBehaviour>().ToArray()) { if (c.live) { c.live = false; Lifecycle.Call(c, "OnDisable"); } }
                    foreach (var g in go.transform.Walk().ToArray())
                    {
                        foreach (var c in g.components.ToArray()) EndComponent(c);
                        g.destroyed = true;
                    }
                    go.transform.Detach();
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    EndComponent(c);
                    c.gameObject?.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }
        static void EndComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.live) { mb.live = false; Lifecycle.Call(mb, "OnDisable"); }
                foreach (var co in coroutines.Where(x => x.owner == mb).ToList()) co.Stop();
                if (mb.awoken) Lifecycle.Call(mb, "OnDestroy");
                invokes.RemoveAll(i => i.target == mb);
            }
            c.destroyed = true;
        }

        public static void Reset()
        {
            // Again for objects that OnDestroy handlers create (a singleton asked for while going).
            for (int i = 0; i < 3; i++) foreach (var s in SceneManager.loaded.ToArray()) foreach (var go in s.roots.ToArray()) DestroyNow(go);
            behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            QuitRequested = false;
            Time.Reset(); SceneManager.Reset(); Input.Reset(); Resources.cache.Clear();
        }
    }
}
