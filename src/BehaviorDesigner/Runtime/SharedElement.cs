/*
 * Wraps a GameObject as a shared behavior-tree variable and shows it as text through the id of its
 * MapElement component.
 */
using IxneLix;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    [System.Serializable]
    public class SharedElement : SharedVariable<GameObject>
    {
        /// <summary>
        /// Lets a plain GameObject be used wherever a SharedElement is expected, by wrapping it in
        /// a new instance.
        /// </summary>
        public static implicit operator SharedElement(GameObject value)
        {
            var element = new SharedElement();
            element.mValue = value;
            return element;
        }

        /// <summary>
        /// Falls back to "0" when no object is held or the object has no MapElement.
        /// </summary>
        public override string ToString()
        {
            if (mValue != null)
            {
                var e = mValue.GetComponent<MapElement>();
                if (e != null)
                {
                    return e.id.ToString();
                }
            }

            return "0";
        }
    }
}
