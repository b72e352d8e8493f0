/*
 * Recycles copies of one prefab. The constructor prewarms initCount copies, NextAvailableObject
 * pops a waiting copy or instantiates a fresh one and activates it, and ReturnObjectToPool checks
 * the pool name and the cap before deactivating and reparenting the copy onto the stack. Every
 * instance is renamed to poolName, the same string a caller must pass back when returning it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Copies of one prefab for a panel. Returned copies wait inactive under the pool's root; more
    /// than maxSize waiting are destroyed.
    /// </summary>
    public class GameObjectPool
    {
        private readonly string poolName;
        private readonly GameObject poolObjectPrefab;
        private readonly int maxSize;
        private readonly Transform poolRoot;
        private readonly Stack<GameObject> availableObjStack = new Stack<GameObject>();

        public GameObjectPool(string poolName, GameObject poolObjectPrefab, int initCount, int maxSize, Transform pool)
        {
            this.poolName = poolName;
            this.poolObjectPrefab = poolObjectPrefab;
            this.maxSize = maxSize;
            poolRoot = pool;
            // Prewarmed copies go straight onto the stack without the maxSize check, so initCount
            // above maxSize keeps them all; zero or less creates none.
            for (int i = 0; i < initCount; i++)
            {
                AddObjectToPool(NewObjectInstance());
            }
        }

        public GameObject NextAvailableObject()
        {
            GameObject go = null;
            // Loops because a stacked copy may have been destroyed elsewhere; Unity's overloaded
            // == treats it as null, so it is dropped and the next one popped.
            while (go == null && availableObjStack.Count > 0)
            {
                go = availableObjStack.Pop();
            }
            if (go == null)
            {
                go = NewObjectInstance();
            }
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// An object offered under another pool's name is left alone.
        /// </summary>
        public void ReturnObjectToPool(string pool, GameObject po)
        {
            if (po == null)
            {
                return;
            }
            if (pool != poolName)
            {
                DebugWrapper.GetInstance().LogWarning(string.Format("{0} returned to pool {1}", pool, poolName));
                return;
            }
            // The cap counts only waiting copies, not ones handed out; with maxSize 0 every
            // returned copy is destroyed.
            if (availableObjStack.Count >= maxSize)
            {
                Object.Destroy(po);
                return;
            }
            AddObjectToPool(po);
        }

        private void AddObjectToPool(GameObject go)
        {
            go.SetActive(false);
            // Passing false keeps the copy's local position, rotation and scale instead of its
            // world pose.
            go.transform.SetParent(poolRoot, false);
            availableObjStack.Push(go);
        }

        private GameObject NewObjectInstance()
        {
            GameObject go = Object.Instantiate(poolObjectPrefab);
            go.name = poolName;
            return go;
        }
    }
}
