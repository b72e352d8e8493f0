// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy with local/world position, rotation, scale, and rect layout.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// hasChanged only holds what callers assign here, while Unity itself sets it to true
        /// whenever the transform changes.
        /// </summary>
        public bool hasChanged { get; set; }

        public virtual Vector3 localPosition { get => localPos; set => localPos = value; }
        public Transform parent { get => parent_; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parent_ != null) t = t.parent_; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal IEnumerable<GameObject> Walk()
        {
            yield return gameObject;
            foreach (var c in children.ToArray()) foreach (var g in c.Walk()) yield return g;
        }

        public Matrix4x4 localToWorldMatrix => parent_ == null ? Matrix4x4.TRS(localPosition, localRotation, localScale) : parent_.localToWorldMatrix * Matrix4x4.TRS(localPosition, localRotation, localScale);
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
        public Vector3 position
        {
            get => parent_ == null ? localPosition : parent_.localToWorldMatrix.MultiplyPoint3x4(localPosition);
            set => localPosition = parent_ == null ? value : parent_.worldToLocalMatrix.MultiplyPoint3x4(value);
        }
        public Quaternion rotation
        {
            get => parent_ == null ? localRotation : parent_.rotation * localRotation;
            set => localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale);
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => localToWorldMatrix.MultiplyVector(v);
        public Vector3 InverseTransformVector(Vector3 v) => worldToLocalMatrix.MultiplyVector(v);
        public void Translate(Vector3 t, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? t : TransformDirection(t);
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 t, Transform relativeTo) => position += relativeTo ? relativeTo.TransformDirection(t) : t;
        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis); else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp); }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parent_ || p == this) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            Detach();
            parent_ = p;
            if (p != null) { p.children.Add(this); foreach (var g in Walk()) g.sceneData = p.gameObject.sceneData; }
            else gameObject.sceneData?.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
            }
            if (gameObject.activeInHierarchy != was) Lifecycle.HierarchyChanged(gameObject, !was);
        }
        internal void Detach()
        {
            if (parent_ != null) parent_.children.Remove(this); else gameObject.sceneData?.roots.Remove(gameObject);
            parent_ = null;
        }
        List<Transform> Siblings => parent_ != null ? parent_.children : gameObject.sceneData?.roots.Select(g => g.transform).ToList() ?? new List<Transform> { this };
        public int GetSiblingIndex() => Siblings.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parent_ == null) { var r = gameObject.sceneData?.roots; if (r == null) return; r.Remove(gameObject); r.Insert(Mathf.Clamp(index, 0, r.Count), gameObject); return; }
            var c = parent_.children; c.Remove(this); c.Insert(Mathf.Clamp(index, 0, c.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parent_) if (t == p) return true; return false; }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = part == ".." ? t.parent_ : t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);

        internal void ReplaceWith(Transform nt)
        {
            nt.go = go; nt.localPosition = localPosition; nt.localRotation = localRotation; nt.localScale = localScale;
            nt.parent_ = parent_;
            if (parent_ != null) parent_.children[parent_.children.IndexOf(this)] = nt;
            foreach (var c in children) { c.parent_ = nt; nt.children.Add(c); }
            children.Clear(); parent_ = null;
            go.components[0] = nt; destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }
        public delegate void ReapplyDrivenProperties(RectTransform driven);
        /// <summary>
        /// Nothing in this stub raises this event, while Unity raises it when driven RectTransform
        /// properties need to be reapplied.
        /// </summary>
        public static event ReapplyDrivenProperties reapplyDrivenProperties;

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchoredPosition { get; set; }
        float z;

        Rect ParentRect => parent_ is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 AnchorRef
        {
            get
            {
                var pr = ParentRect;
                var a = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
                return pr.min + Vector2.Scale(a, pr.size);
            }
        }
        public override Vector3 localPosition
        {
            get { var p = AnchorRef + anchoredPosition; return new Vector3(p.x, p.y, z); }
            set { anchoredPosition = (Vector2)value - AnchorRef; z = value.z; }
        }
        public Vector3 anchoredPosition3D { get => new Vector3(anchoredPosition.x, anchoredPosition.y, z); set { anchoredPosition = value; z = value.z; } }
        public Rect rect
        {
            get
            {
                var size = Vector2.Scale(ParentRect.size, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var o = value - offsetMin; sizeDelta -= o; anchoredPosition += Vector2.Scale(o, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var o = value - offsetMax; sizeDelta += o; anchoredPosition += Vector2.Scale(o, pivot); }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis; var sd = sizeDelta;
            sd[i] = size - ParentRect.size[i] * (anchorMax[i] - anchorMin[i]);
            sizeDelta = sd;
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            var amin = anchorMin; var amax = anchorMax; amin[i] = amax[i] = end ? 1 : 0; anchorMin = amin; anchorMax = amax;
            var sd = sizeDelta; sd[i] = size; sizeDelta = sd;
            var ap = anchoredPosition; ap[i] = end ? -inset - size * (1 - pivot[i]) : inset + size * pivot[i]; anchoredPosition = ap;
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            var m = localToWorldMatrix;
            for (int i = 0; i < 4; i++) corners[i] = m.MultiplyPoint3x4(corners[i]);
        }
    }
}
