using System;
using UnityEngine;

namespace SelbeRix.Common
{
    public static class EditorTransformExtend
    {
        /// <summary>
        /// The direct children, in sibling order, as they are now.
        /// </summary>
        public static Transform[] GetChildren(this Transform transform)
        {
            Transform[] children = new Transform[transform.childCount];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = transform.GetChild(i);
            }
            return children;
        }

        /// <summary>
        /// Goes over a copy, so the action may reparent or destroy children.
        /// </summary>
        public static void ForeachChild(this Transform transform, Action<Transform> action)
        {
            Transform[] children = transform.GetChildren();
            for (int i = 0; i < children.Length; i++)
            {
                action(children[i]);
            }
        }
    }
}
