using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// Copies of one prefab for a list panel. Pushed copies are hidden and kept where they are;
    /// Pop hands one back inactive, or a new copy, and the caller places and shows it.
    /// </summary>
    public class EditorGameObjectPool
    {
        private readonly GameObject _prefab;
        private readonly Stack<GameObject> _free = new Stack<GameObject>();

        public EditorGameObjectPool(GameObject prefab)
        {
            _prefab = prefab;
        }

        public GameObject Pop()
        {
            while (_free.Count > 0)
            {
                GameObject go = _free.Pop();
                if (go != null)
                {
                    return go;
                }
            }
            GameObject copy = Object.Instantiate(_prefab);
            copy.SetActive(false);
            return copy;
        }

        public void Push(GameObject go)
        {
            go.SetActive(false);
            _free.Push(go);
        }
    }
}
