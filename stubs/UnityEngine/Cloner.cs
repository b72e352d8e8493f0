// Stand-in for Unity's Instantiate: clones a hierarchy and its components' serialized fields, remapping references inside the clone.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original is Material m ? new Material(m) : (Object)Activator.CreateInstance(original.GetType(), true);
                if (!(original is Material)) Serial.CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) so.Awaken();
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject go;
            bool was = Headless.buildingAsset;
            Headless.buildingAsset = true;
            try { go = Shell(srcGo, null, map, pairs); }
            finally { Headless.buildingAsset = was; }
            foreach (var (from, to) in pairs) Serial.CopyFields(from, to, map);
            go.name = srcGo.name + "(Clone)";

            var t = go.transform; var st = srcGo.transform;
            if (pos.HasValue) { t.localPosition = pos.Value; t.localRotation = rot.Value; }
            else if (parent != null && worldStays) { t.localPosition = st.position; t.localRotation = st.rotation; t.localScale = st.lossyScale; }
            var scene = parent != null ? parent.gameObject.sceneData : SceneManagement.SceneManager.active;
            foreach (var g in t.Walk()) g.sceneData = scene;
            if (parent != null)
            {
                t.parent_ = parent; parent.children.Add(t);
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                else if (worldStays) { t.position = st.position; t.rotation = st.rotation; var ps = parent.lossyScale; var ls = st.lossyScale; t.localScale = new Vector3(ps.x != 0 ? ls.x / ps.x : ls.x, ps.y != 0 ? ls.y / ps.y : ls.y, ps.z != 0 ? ls.z / ps.z : ls.z); }
            }
            else scene?.roots.Add(go);
            if (go.activeInHierarchy) Lifecycle.HierarchyChanged(go, true);
            return original is Component c ? map[c] : go;
        }

        static GameObject Shell(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]) { tag = src.tag, layer = src.layer, isStatic = src.isStatic };
            map[src] = go;
            var st = src.transform; var t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform) pairs.Add((st, t));
            if (parent != null) { t.parent_ = parent; parent.children.Add(t); }
            foreach (var c in src.components.Skip(1).Where(Object.Alive).ToArray())
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go; go.components.Add(n);
                map[c] = n; pairs.Add((c, n));
            }
            foreach (var ch in st.children.ToArray()) Shell(ch.gameObject, t, map, pairs);
            if (!src.activeSelf) go.SetActive(false);
            return go;
        }
    }
}
