// Stand-in for UnityEngine.GameObject, Component, Behaviour: hierarchy, activation, component lookup, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        bool active_ = true;
        /// <summary>
        /// Any int is stored, whereas Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any string is accepted and compared as it is, here and in CompareTag, whereas Unity
        /// reports a tag that is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            var tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            this.components.Add(tr);
            sceneData = Headless.buildingAsset ? null : SceneManager.active;
            sceneData?.roots.Add(this);
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public Scene scene => new Scene(sceneData);
        public bool activeSelf => active_;
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool activeInHierarchy => active_ && !destroyed && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : sceneData != null);

        public void SetActive(bool value)
        {
            // A destroyed object silently ignores the call, whereas Unity throws
            // MissingReferenceException for any use of a destroyed GameObject.
            if (active_ == value || destroyed) return;
            bool was = activeInHierarchy;
            active_ = value;
            if (activeInHierarchy != was) Lifecycle.HierarchyChanged(this, !was);
        }
        public bool CompareTag(string t) => tag == t;

        internal void MoveToScene(SceneData s)
        {
            sceneData?.roots.Remove(this);
            sceneData = s; s?.roots.Add(this);
            foreach (var go in transform.Walk()) go.sceneData = s;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && t != type && GetComponent(t) == null) AddComponent(t);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Lifecycle.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => Alive(c) && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => Alive(c) && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T c) { c = GetComponent<T>(); return c != null && !c.Equals(null); }
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => components.Where(c => Alive(c) && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(transform, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(Transform t, Type type, bool inactive, List<Component> list)
        {
            if (!inactive && !t.gameObject.activeInHierarchy && t.gameObject.sceneData != null) return;
            list.AddRange(t.gameObject.GetComponents(type));
            foreach (var ch in t.children.ToArray()) Collect(ch, type, inactive, list);
        }
        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => GetComponentsInParent(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy || t.gameObject.sceneData == null) list.AddRange(t.gameObject.GetComponents(type));
            return list.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            foreach (var c in components.ToArray()) got |= c is MonoBehaviour mb && Lifecycle.Call(mb, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        internal static IEnumerable<GameObject> SceneObjects() => SceneManager.loaded.SelectMany(s => s.roots.ToArray()).SelectMany(g => g.transform.Walk());

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in SceneManager.loaded.SelectMany(s => s.roots))
                    if (r.name == parts[0] && r.activeInHierarchy)
                    {
                        var t = parts.Length > 1 ? r.transform.Find(parts[1]) : r.transform;
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined simply finds nothing, unlike Unity, which throws a
        /// UnityException for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool woke;
        internal virtual void EngineAwake() { }
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name ?? base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public bool TryGetComponent<T>(out T c) => go.TryGetComponent(out c);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => go.GetComponents(results);
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => go.GetComponentsInChildren(includeInactive, results);
        public void GetComponentsInChildren<T>(List<T> results) => go.GetComponentsInChildren(results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => go.GetComponentInParent(type, includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;
        public bool enabled
        {
            get => enabled_;
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (this is MonoBehaviour mb) Lifecycle.Refresh(mb);
            }
        }
        public bool isActiveAndEnabled => enabled_ && go != null && go.activeInHierarchy;
    }
}
