using System.Collections.Generic;

namespace SelbeRix
{
    /// <summary>
    /// Reuses plain objects: Get hands out a pushed one, or a new one when none is left. At most
    /// maxCount are kept.
    /// </summary>
    public class ObjectPool<T> where T : class, new()
    {
        private readonly Stack<T> m_Stack = new Stack<T>();
        private int m_MaxCount = int.MaxValue;

        public void Initialize(int initCount, int maxCount)
        {
            m_MaxCount = maxCount;
            while (m_Stack.Count < initCount)
            {
                m_Stack.Push(new T());
            }
        }

        public T Get()
        {
            return m_Stack.Count > 0 ? m_Stack.Pop() : new T();
        }

        public void Push(T obj)
        {
            if (obj != null && m_Stack.Count < m_MaxCount)
            {
                m_Stack.Push(obj);
            }
        }
    }
}
