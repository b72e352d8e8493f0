// Stands in for the SG pool that LoopScrollRect draws its cells from: prefabs loaded from Resources by name,
// clones handed out and taken back (inactive, kept under the pool object).
using System.Collections.Generic;
using UnityEngine;

namespace SG
{
    public class ResourceManager : MonoBehaviour
    {
        static ResourceManager instance;
        readonly Dictionary<string, Stack<GameObject>> pools = new Dictionary<string, Stack<GameObject>>();
        readonly Dictionary<GameObject, string> issued = new Dictionary<GameObject, string>();

        public static ResourceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("ResourceManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<ResourceManager>();
                }
                return instance;
            }
        }

        public GameObject GetObjectFromPool(string poolName)
        {
            GameObject go = null;
            if (pools.TryGetValue(poolName, out Stack<GameObject> pool))
                while (go == null && pool.Count > 0) go = pool.Pop();
            if (go == null)
            {
                GameObject prefab = Resources.Load<GameObject>(poolName);
                if (prefab == null)
                {
                    Debug.LogError("[ResourceManager] Invalid prefab name for pooling: " + poolName);
                    return null;
                }
                go = Instantiate(prefab);
                issued[go] = poolName;
            }
            go.SetActive(true);
            return go;
        }

        public void ReturnObjectToPool(GameObject go)
        {
            if (go == null || !issued.TryGetValue(go, out string poolName)) return;
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            if (!pools.TryGetValue(poolName, out Stack<GameObject> pool)) pools[poolName] = pool = new Stack<GameObject>();
            pool.Push(go);
        }
    }
}
