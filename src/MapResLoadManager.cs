/*
 * Loads map element prefabs asynchronously from Resources and hands out pooled instances for grid
 * cells. LoadRes builds a request keyed by grid index and layer, serves it at once when a pool for
 * its asset path exists, and otherwise starts or joins a load, with at most ten distinct paths in
 * flight and the rest queued. When a load finishes, LoadOneResAsync creates the pool, serves every
 * waiter on that path and drains the queue. UnLoadRes cancels queued work for a cell and returns
 * its object to a pool; UnloadUnusedAssets frees pools left idle over several sweeps.
 */
using UnityEngine;
using System.Collections;
using SelbeRix.Common;
using System;
using System.Collections.Generic;
using SelbeRix.Config;

/// <summary>
/// Reusable request; as a CustomYieldInstruction, a coroutine yielding on it resumes once
/// _keepWaiting turns false.
/// </summary>
public class MapResLoadRequest : CustomYieldInstruction
{
    public long Key;
    public int GridIdx;
    public PBMapGridLayer GridLayer;
    /// <summary>
    /// Set by UnLoadRes on a queued request; a discarded request is skipped when dequeued and ends
    /// without an object or callback.
    /// </summary>
    public bool Discard;
    public Transform Parent;
    public MapElement Obj;
    public Action<MapElement, long> OnCompleted;

    /// <summary>
    /// Resets Discard and marks the request waiting, since request objects are recycled between
    /// loads.
    /// </summary>
    public void Setup(long key, int gridIdx, PBMapGridLayer gridLayer, Transform parent, Action<MapElement, long> onCompleted)
    {
        Key = key;
        GridIdx = gridIdx;
        GridLayer = gridLayer;
        Discard = false;
        Parent = parent;
        if (GridLayer != null)
        {
            _assetPath = GridLayer.asset_path;
        }
        OnCompleted = onCompleted;
        _keepWaiting = true;
    }

    public bool _keepWaiting = false;
    public override bool keepWaiting
    {
        get
        {
            return _keepWaiting;
        }
    }

    string _assetPath;

    public string AssetPath
    {
        get
        {
            return _assetPath;
        }
    }

}

public class MapResLoadManager : SelbeRix.Common.MonoBehaviourSingleton<MapResLoadManager>
{
    class MapResInstancePool
    {
        public int MaxSize;
        public MapElement Prefab;
        public List<MapElement> Cached = new List<MapElement>();
        /// <summary>
        /// UnloadUnusedAssets sweeps since the pool was last used; Get and Release reset it to
        /// zero.
        /// </summary>
        int _generations;

        public MapResInstancePool()
        {
            MaxSize = 10000;
            Prefab = null;
            _generations = 0;
        }

        /// <summary>
        /// Pops from the end of the cache, skipping destroyed entries via Unity's null check, and
        /// instantiates under parent only when the cache is empty. A reused object keeps its
        /// earlier parent and active state; with no prefab and an empty cache the result is null.
        /// </summary>
        public MapElement Get(Transform parent)
        {
            _generations = 0;

            MapElement ret = null;
            while ((ret == null || ret.gameObject == null) && Cached.Count > 0)
            {
                ret = Cached[Cached.Count - 1];
                Cached.RemoveAt(Cached.Count - 1);
            }

            if (ret != null)
            {
                return ret;
            }

            if (Prefab == null)
            {
                return null;
            }
            return GameObject.Instantiate(Prefab, parent);
        }

        public void Release(MapElement obj, bool setParent = false, bool deactive = false)
        {
            _generations = 0;
            if (obj == null)
            {
                return;
            }

            // Once the cache holds more than MaxSize entries, further releases destroy the object
            // instead.
            if (Cached.Count > MaxSize)
            {
                GameObject.Destroy(obj.gameObject);
            }
            else
            {
                if (deactive)
                {
                    obj.gameObject.SetActive(false);
                }

                Cached.Add(obj);

                if (setParent)
                {
                    obj.transform.SetParent(MapResLoadManager.instance.transform);
                }
            }
        }

        /// <summary>
        /// With MaxGenerations at 2, a pool untouched over three sweeps reaches 3 &gt; 2: cached
        /// objects are destroyed, the prefab dropped, and true tells the caller to remove the pool.
        /// </summary>
        public bool NextGenerations()
        {
            _generations += 1;
            if (_generations > MaxGenerations)
            {
                for (int i = 0; i < Cached.Count; i++)
                {
                    if (Cached[i] != null && Cached[i].gameObject != null)
                    {
                        GameObject.Destroy(Cached[i].gameObject);
                    }
                }
                Cached.Clear();
                Prefab = null;
                return true;
            }
            return false;
        }
    }

    const int MaxGenerations = 2;

    Dictionary<string, MapResInstancePool> _resPool = new Dictionary<string, MapResInstancePool>();
    /// <summary>
    /// Asset paths currently loading, each with every request waiting on it; its count is the
    /// number of loads in flight.
    /// </summary>
    Dictionary<string, List<MapResLoadRequest>> _mapResLoadRequest = new Dictionary<string, List<MapResLoadRequest>>();

    /// <summary>
    /// Requests queued while ten loads ran, in arrival order; _pendingRequestByGrid tracks the
    /// latest queued request per key so UnLoadRes can discard it.
    /// </summary>
    Queue<MapResLoadRequest> _pendingRequest = new Queue<MapResLoadRequest>();
    Dictionary<long, MapResLoadRequest> _pendingRequestByGrid = new Dictionary<long, MapResLoadRequest>();

    /// <summary>
    /// A request returns here right after its callback, so callers must not keep it beyond
    /// OnCompleted.
    /// </summary>
    List<MapResLoadRequest> _requestPool = new List<MapResLoadRequest>();

    List<string> _tobeDeletedPools = new List<string>();

    MapResLoadRequest GetRequest()
    {
        MapResLoadRequest ret = null;
        if (_requestPool.Count > 0)
        {
            ret = _requestPool[_requestPool.Count - 1];
            _requestPool.RemoveAt(_requestPool.Count - 1);
        }
        else
        {
            ret = new MapResLoadRequest();
        }
        return ret;
    }

    void ReleaseRequest(MapResLoadRequest request)
    {
        _requestPool.Add(request);
    }

    public void LoadRes(GridElement grid, PBMapGridLayer gridLayer, Transform parent, Action<MapElement, long> onCompleted)
    {
        // Grid index in the high 32 bits, layer in the low bits: grid 5, layer 3 gives 5 ×
        // 4294967296 + 3 = 21474836483, the same key UnLoadRes builds.
        long key = ((long)grid.elementID << 32) + (int)gridLayer.layer;
        var mapLoadRequest = GetRequest();
        mapLoadRequest.Setup(key, grid.elementID, gridLayer, parent, onCompleted);
        
        MapResInstancePool pool = null;
        if (_resPool.TryGetValue(mapLoadRequest.AssetPath, out pool))
        {
            OnMapResLoadEnd(pool, mapLoadRequest);
        }
        else
        {
            // Under the cap a new load starts or joins an existing one; at the cap the request
            // joins a running load of its path or is queued, and a newer request for the same key
            // replaces the tracked one while the older stays queued.
            if (_mapResLoadRequest.Count < 10)
            {
                StartLoadRes(mapLoadRequest);
            }
            else if (!CheckIfExistLoadingQueueForThis(mapLoadRequest))
            {
                _pendingRequest.Enqueue(mapLoadRequest);
                if (!_pendingRequestByGrid.ContainsKey(key))
                {
                    _pendingRequestByGrid.Add(key, mapLoadRequest);
                }
                else
                {
                    _pendingRequestByGrid[key] = mapLoadRequest;
                }
            }
        }
    }

    void StartLoadRes(MapResLoadRequest mapLoadRequest)
    {
        // Only the first request for a path starts LoadAsync and the coroutine; later ones join
        // its waiting list.
        if (!CheckIfExistLoadingQueueForThis(mapLoadRequest))
        {
            var request = Resources.LoadAsync<GameObject>(mapLoadRequest.AssetPath);
            var requestList = new List<MapResLoadRequest>();
            requestList.Add(mapLoadRequest);
            _mapResLoadRequest.Add(mapLoadRequest.AssetPath, requestList);

            StartCoroutine(LoadOneResAsync(mapLoadRequest.Key, mapLoadRequest.AssetPath, request));
        }
        
    }

    bool CheckIfExistLoadingQueueForThis(MapResLoadRequest mapLoadRequest)
    {
        List<MapResLoadRequest> lst;
        if (_mapResLoadRequest.TryGetValue(mapLoadRequest.AssetPath, out lst))
        {
            lst.Add(mapLoadRequest);
            return true;
        }

        return false;
    }

    IEnumerator LoadOneResAsync(long key, string assetPath, ResourceRequest resRequest)
    {
        yield return resRequest;

        GameObject prefab = null;
        if (resRequest.asset != null)
        {
            prefab = resRequest.asset as GameObject;
        }

        // A pool is created even for a missing asset, so later requests for that path hit it
        // instead of retrying the load.
        MapResInstancePool pool = new MapResInstancePool();
        if (prefab == null)
        {
            LuaFramework.Util.LogError(assetPath + " is null");
        }
        else
        {
            pool.Prefab = prefab.GetComponent<MapElement>();
        }

        _resPool.Add(assetPath, pool);

        List<MapResLoadRequest> lst;
        if (_mapResLoadRequest.TryGetValue(assetPath, out lst))
        {
            for (int i = 0; i < lst.Count; i++)
            {
                OnMapResLoadEnd(pool, lst[i]);
            }

            // Removing the path frees one of the ten slots for the drain below.
            _mapResLoadRequest.Remove(assetPath);

        }

        while (_mapResLoadRequest.Count < 10 && _pendingRequest.Count > 0)
        {
            var mapLoadRequest = _pendingRequest.Dequeue();
            MapResLoadRequest tracked;
            // Untrack only if the map still points at this request; a newer one for the same key
            // stays tracked.
            if (_pendingRequestByGrid.TryGetValue(mapLoadRequest.Key, out tracked) && tracked == mapLoadRequest)
            {
                _pendingRequestByGrid.Remove(mapLoadRequest.Key);
            }

            if (!mapLoadRequest.Discard)
            {
                MapResInstancePool tmpPool;
                if (_resPool.TryGetValue(mapLoadRequest.AssetPath, out tmpPool))
                {
                    OnMapResLoadEnd(tmpPool, mapLoadRequest);
                }
                else
                {
                    StartLoadRes(mapLoadRequest);
                }
            }
        }
    }

    void OnMapResLoadEnd(MapResInstancePool pool, MapResLoadRequest mapLoadRequest)
    {
        if (mapLoadRequest.Discard)
        {
            mapLoadRequest._keepWaiting = false;
            return;
        }

        // Obj can be null when the pool has no prefab and nothing cached.
        mapLoadRequest.Obj = pool.Get(mapLoadRequest.Parent);

        mapLoadRequest._keepWaiting = false;


        if (mapLoadRequest.OnCompleted != null)
        {
            mapLoadRequest.OnCompleted(mapLoadRequest.Obj, mapLoadRequest.Key);
        }

        ReleaseRequest(mapLoadRequest);
    }


    /// <summary>
    /// Discards any queued request for this key, then hands the cell's current object on that layer
    /// to its asset's pool, or destroys it when no pool exists for its path.
    /// </summary>
    public void UnLoadRes(int gridIdx, EMapGridLayer layer, bool setParent = false, bool deactive = false)
    {
        long key = ((long)gridIdx << 32) + (int)layer;

        MapResLoadRequest mapLoadRequest;
        if (_pendingRequestByGrid.TryGetValue(key, out mapLoadRequest))
        {
            mapLoadRequest.Discard = true;
            _pendingRequestByGrid.Remove(key);
        }

        if (MapManager.gridContainer != null)
        {
            GridElement gridElement = MapManager.gridContainer[gridIdx];
            if (gridElement!= null)
            {
                MapElement obj = gridElement[layer];
                if (obj != null)
                {
                    MapResInstancePool pool = null;
                    if (!_resPool.TryGetValue(obj.assetsPath, out pool))
                    {
                        GameObject.Destroy(obj.gameObject);
                    }
                    else
                    {
                        pool.Release(obj, setParent, deactive);
                    }
                }
            }
        }
    }

    public void UnLoadRes(string assetPath, MapElement obj, bool deactive = false)
    {
        MapResInstancePool pool = null;
        if (!_resPool.TryGetValue(assetPath, out pool))
        {
            GameObject.Destroy(obj.gameObject);
        }
        else
        {
            pool.Release(obj, false, deactive);
        }
        
    }


    /// <summary>
    /// Expired pools are removed only after the foreach, because a Dictionary cannot change while
    /// it is enumerated.
    /// </summary>
    public void UnloadUnusedAssets()
    {
        _tobeDeletedPools.Clear();
        //GC地图依赖资源
        foreach (var kvPair in _resPool)
        {
            if (kvPair.Value.NextGenerations())
            {
                _tobeDeletedPools.Add(kvPair.Key);
            }
        }
        Resources.UnloadUnusedAssets();

        for (int i = 0; i < _tobeDeletedPools.Count; i++)
        {
            _resPool.Remove(_tobeDeletedPools[i]);
        }

        _tobeDeletedPools.Clear();
    }

    /// <summary>
    /// Drops every pool entry without destroying cached instances, so later requests load each path
    /// again.
    /// </summary>
    public void ClearPool()
    {
        _resPool.Clear();
    }
}
