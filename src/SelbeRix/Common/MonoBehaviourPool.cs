/*
 * GetMonoBehaviour takes the most recently cached component and AddToCache puts one back, so the
 * list works as a stack. Update trims from the oldest end, and the owner must call it because this
 * class is not a MonoBehaviour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Common
{
    /// <summary>
    /// Reuses components on their own objects. Cached ones wait inactive; Update destroys, one a
    /// frame, those past maxCacheCount.
    /// </summary>
    public class MonoBehaviourPool<T> where T : MonoBehaviour
    {
        public int maxCacheCount = 64;
        private readonly List<T> m_Cache = new List<T>();

        public T GetMonoBehaviour()
        {
            // Skips entries destroyed while cached, since they compare equal to null. A reused
            // item comes back still inactive, while a new one is active.
            while (m_Cache.Count > 0)
            {
                T item = m_Cache[m_Cache.Count - 1];
                m_Cache.RemoveAt(m_Cache.Count - 1);
                if (item != null)
                {
                    return item;
                }
            }
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        public void AddToCache(T item)
        {
            if (item == null || m_Cache.Contains(item))
            {
                return;
            }
            item.gameObject.SetActive(false);
            m_Cache.Add(item);
        }

        public void Update()
        {
            // One removal per call: with 70 cached and a limit of 64, six calls bring the count
            // back down.
            if (m_Cache.Count > maxCacheCount)
            {
                T item = m_Cache[0];
                m_Cache.RemoveAt(0);
                if (item != null)
                {
                    Object.Destroy(item.gameObject);
                }
            }
        }
    }
}
