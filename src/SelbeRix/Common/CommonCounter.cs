using System.Collections.Generic;

namespace SelbeRix.Common
{
    /// <summary>
    /// Values filed in one list per key. maxCount caps the values of all keys together for the
    /// adds that ask for the cap.
    /// </summary>
    public class CommonCounter<K, V>
    {
        public int maxCount = int.MaxValue;
        private readonly Dictionary<K, List<V>> m_Lists = new Dictionary<K, List<V>>();
        private int m_Count;

        public int Count { get { return m_Count; } }

        /// <summary>
        /// Without create, a key with no list gives null.
        /// </summary>
        public List<V> GetList(K key, bool create = true)
        {
            List<V> list;
            if (!m_Lists.TryGetValue(key, out list) && create)
            {
                list = new List<V>();
                m_Lists.Add(key, list);
            }
            return list;
        }

        public int GetTypeCount(K key)
        {
            List<V> list = GetList(key, false);
            return list == null ? 0 : list.Count;
        }

        /// <summary>
        /// unique skips a value the key already holds. With limited, a value past maxCount is not
        /// kept, and a Unity object is destroyed.
        /// </summary>
        public bool AddValue(K key, V value, bool limited = false, bool unique = false)
        {
            List<V> list = GetList(key);
            if (unique && list.Contains(value))
            {
                return false;
            }
            if (limited && m_Count >= maxCount)
            {
                UnityEngine.Object obj = value as UnityEngine.Object;
                if (obj != null)
                {
                    UnityEngine.Object.Destroy(obj);
                }
                return false;
            }
            list.Add(value);
            m_Count++;
            return true;
        }

        /// <summary>
        /// Takes out the value the key got last, or default when it has none.
        /// </summary>
        public V PopupValue(K key)
        {
            List<V> list = GetList(key, false);
            if (list == null || list.Count == 0)
            {
                return default(V);
            }
            V value = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            m_Count--;
            return value;
        }

        /// <summary>
        /// Returns how many values the key still holds.
        /// </summary>
        public int RemoveValue(K key, V value)
        {
            List<V> list = GetList(key, false);
            if (list == null)
            {
                return 0;
            }
            if (list.Remove(value))
            {
                m_Count--;
            }
            return list.Count;
        }

        public void RemoveType(K key)
        {
            List<V> list = GetList(key, false);
            if (list != null)
            {
                m_Count -= list.Count;
                m_Lists.Remove(key);
            }
        }
    }
}
