// Stand-in for Unity's UnityEngine.UI layout: layout groups, LayoutRebuilder and CanvasScaler. A rebuild places the
// active children of each enabled group, top-left first.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Unity keeps RectOffset in UnityEngine; the core stand-in has none yet, so the layout groups carry their own.
    [System.Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }

        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        internal abstract void SetLayout();

        // Puts a child's top-left corner at (x, y) below and right of the group's top-left padding corner.
        protected void Place(RectTransform child, float x, float y)
        {
            var r = rectTransform.rect;
            var size = child.rect.size;
            child.localPosition = new Vector3(r.xMin + m_Padding.left + x + size.x * child.pivot.x,
                r.yMax - m_Padding.top - y - size.y * (1f - child.pivot.y), child.localPosition.z);
        }

        protected System.Collections.Generic.List<RectTransform> Children()
        {
            var list = new System.Collections.Generic.List<RectTransform>();
            foreach (Transform t in transform)
                if (t.gameObject.activeSelf && t is RectTransform rt) list.Add(rt);
            return list;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override void SetLayout()
        {
            float y = 0f;
            foreach (var c in Children()) { Place(c, 0f, y); y += c.rect.height + spacing; }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;

        internal override void SetLayout()
        {
            var kids = Children();
            int cols = Mathf.Max(1, Mathf.FloorToInt((rectTransform.rect.width - m_Padding.left - m_Padding.right + spacing.x) / (cellSize.x + spacing.x)));
            for (int i = 0; i < kids.Count; i++)
            {
                kids[i].sizeDelta = cellSize;
                Place(kids[i], (i % cols) * (cellSize.x + spacing.x), (i / cols) * (cellSize.y + spacing.y));
            }
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            var groups = layoutRoot.GetComponentsInChildren<LayoutGroup>();
            // Inner groups first, so an outer group places children that already hold their layout.
            for (int i = groups.Length - 1; i >= 0; i--)
                if (groups[i].isActiveAndEnabled) groups[i].SetLayout();
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight;
    }
}
