/*
 * Keeps pools of GameObject instances per string key, loading each key's prefab once through
 * ResourceManagerEx and keeping an inactive clone of it under the root transform as a template.
 * Load hands out a cached instance first, then a fresh clone of the template, and otherwise queues
 * a request and starts an asynchronous load. Requests for a key whose load is already running join
 * that key's pending list and are all served when the load finishes. PreLoad fills the cache with
 * clones instead of returning one. Release deactivates an instance, reparents it to the root and
 * stores it under its key.
 */
using System.Collections.Generic;
using SelbeRix.Common;
using UnityEngine;

namespace SelbeRix
{
    public class GameObjectCacheManager
    {
        protected int _cacheMaxCount;
        protected string _templateURL;
        /// <summary>
        /// Setting this also forwards the value to the cache counter's maxCount, so the constructor
        /// assigns it through the property rather than the field.
        /// </summary>
        public int CacheMaxCount
        {
            get { return _cacheMaxCount; }
            set
            {
                _cacheMaxCount = value;
                _cacheCounter.maxCount = _cacheMaxCount;
            }
        }
        /// <summary>
        /// Used as a format string where {0} is the key: for example, "ui/{0}.prefab" with key
        /// "hero" gives the asset path "ui/hero.prefab".
        /// </summary>
        public string TemplateURL
        {
            get { return _templateURL; }
            set
            {
                _templateURL = value;
            }
        }
        private Transform _root;
        private ObjectPool<LoadRequest> _requestPool = new ObjectPool<LoadRequest>();
        private Dictionary<string, GameObject> _parTempMap = new Dictionary<string, GameObject>();
        private CommonCounter<string, GameObject> _cacheCounter = new CommonCounter<string, GameObject>();
        /// <summary>
        /// Keys whose asset load is in flight, each with the requests waiting on it; a key is
        /// present only between the start of its load and its completion.
        /// </summary>
        private Dictionary<string, List<LoadRequest>> _pendingRequests = new Dictionary<string, List<LoadRequest>>();
        public GameObjectCacheManager(Transform root, int maxCount)
        {
            _root = root;
            CacheMaxCount = maxCount;
            _requestPool.Initialize(8, 128);
        }

        /// <summary>
        /// Pooled record of one waiting caller; preload requests carry a count and no callback.
        /// </summary>
        private class LoadRequest
        {
            public GameObjectLoadComplete Callback;
            public bool IsPreload;
            public int PreloadCount;
        }
        
        /// <summary>
        /// An object with an empty key has no pool to return to, so it is destroyed.
        /// </summary>
        public void Release(string key, GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(key))
            {
                GameObject.Destroy(obj);
                return;
            }
            // The name is reset because clones and caller changes may have altered it, and GetObj
            // hands cached objects back as they are stored.
            obj.name = key;
            // 省略设置null的步骤，统一在取对象的时候激活
            if (obj.activeSelf)
            {
                obj.SetActive(false);
            }
            obj.transform.parent = _root;
            // Resets the layer so a reused instance starts on a known layer.
            obj.layer = LayerMask.NameToLayer("Default");
            _cacheCounter.AddValue(key, obj, true, true);
        }
        public void PreLoad(string key, int count = 1)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            // 检查预先生产的对象池
            if (HasObj(key))
            {
                // A template exists, so clones can be made at once without any load.
                GetObjToCache(key, count);
                return;
            }
            // 异步加载
            LoadAsync(key, null, true, count);
        }
        public void Load(string key, GameObjectLoadComplete handleCompleted)
        {
            if (string.IsNullOrEmpty(key))
            {
                // Even an empty key gets a callback, with null, so every caller hears back.
                ActionLoadCompleteDel(handleCompleted, key, null);
                return;
            }
            GameObject obj = GetObj(key);
            if (obj != null)
            {
                ActionLoadCompleteDel(handleCompleted, key, obj);
            }
            else
            {
                LoadAsync(key, handleCompleted, false, 0);
            }
        }
        protected void LoadAsync(string key, GameObjectLoadComplete handleCompleted, bool isPreload, int preloadCount)
        {
            LoadRequest request = _requestPool.Get();
            request.Callback = handleCompleted;
            request.IsPreload = isPreload;
            request.PreloadCount = preloadCount;

            // Only the first request for a key starts a load; later ones just wait on the same
            // result.
            if (_pendingRequests.TryGetValue(key, out var awaitList))
            {
                awaitList.Add(request);
            }
            else
            {
                awaitList = new List<LoadRequest>();
                _pendingRequests.Add(key, awaitList);
                awaitList.Add(request);
                
                string path = string.Format(_templateURL, key);
                ResourceManagerEx.instance.LoadAsync<GameObject>(path,
                    (prefab, code) => { HandleLoadAsyncFinished(key, prefab, code); });
            }
        }
        /// <summary>
        /// The result code is not inspected; a null prefab means no template is added, so waiting
        /// callers receive null and preloads add nothing.
        /// </summary>
        protected void HandleLoadAsyncFinished(string key, GameObject prefab, int code)
        {
            #region 创建模板
            if (prefab != null)
            {
                GameObject template = GameObject.Instantiate(prefab);
                template.name = string.Format("_t_{0}", key);
                AddTemplete(key, template);
            }
            #endregion

            if (_pendingRequests.TryGetValue(key, out var awaitList))
            {
                // Removed before the loop, so a callback that calls Load again for the same key
                // starts a new load instead of appending to the list being iterated.
                _pendingRequests.Remove(key);
                for (int i = 0; i < awaitList.Count; i++)
                {
                    LoadRequest request = awaitList[i];
                    if (request.IsPreload)
                    {
                        GetObjToCache(key, request.PreloadCount);
                    }
                    else
                    {
                        GameObject obj = GetObj(key);
                        ActionLoadCompleteDel(request.Callback, key, obj);
                    }
                    _requestPool.Push(request);
                }
            }
        }
        protected void ActionLoadCompleteDel(GameObjectLoadComplete handleCompleted, string key, GameObject obj)
        {
            // With no callback, as for a preload, the object goes back to the cache.
            if (handleCompleted == null)
            {
                Release(key, obj);
                return;
            }
            try
            {
                bool kept = handleCompleted(key, obj);
                // A kept object stays with its caller.
                if (kept)
                {
                    return;
                }
            }
            catch (System.Exception exception)
            {
                // A throwing callback is logged and its object returned to the cache.
                DebugWrapper.GetInstance().LogError(exception.ToString(), null);
                Release(key, obj);
            }
        }
        protected bool HasObj(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            return _parTempMap.ContainsKey(key);
        }
        protected GameObject GetObj(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            // 先检查缓存区
            GameObject cacheObj = _cacheCounter.PopupValue(key);
            if (cacheObj != null)
            {
                // Cached objects were deactivated by Release, so they are reactivated here.
                cacheObj.SetActive(true);
                return cacheObj;
            }
            // 再检查模板区
            GameObject templateObj = null;
            _parTempMap.TryGetValue(key, out templateObj);
            if (templateObj == null)
            {
                return null;
            }
            GameObject obj = GameObject.Instantiate(templateObj);
            obj.name = key;
            // The template is inactive and Instantiate copies its active state, so the clone must
            // be activated explicitly.
            obj.SetActive(true);
            return obj;
        }
        protected void GetObjToCache(string key, int count)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            // 先检查模板区
            GameObject obj = null;
            _parTempMap.TryGetValue(key, out obj);
            if (obj == null)
            {
                return;
            }
            // A count of zero or less creates nothing; each clone goes through Release, so it ends
            // up inactive, named and parented like any returned object.
            for (int i = 0; i < count; i++)
            {
                GameObject newObj = GameObject.Instantiate(obj);
                Release(key, newObj);
            }
        }
        /// <summary>
        /// Only the template is removed; instances already cached or handed out under this key
        /// remain.
        /// </summary>
        protected void DestoryTemplete(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            GameObject obj = null;
            if (!_parTempMap.TryGetValue(key, out obj))
            {
                return;
            }
            if (obj == null)
            {
                return;
            }
            _parTempMap.Remove(key);
            GameObject.Destroy(obj);
        }
        protected void DestoryCache(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            // The list is fetched before RemoveType drops the key, then its objects are destroyed
            // and the list emptied.
            List<GameObject> list = _cacheCounter.GetList(key, false);
            _cacheCounter.RemoveType(key);
            if (list == null)
            {
                return;
            }
            for (int i = list.Count - 1; i >= 0; i--)
            {
                GameObject.Destroy(list[i]);
            }
            list.Clear();
        }
        protected void AddTemplete(string key, GameObject obj)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            if (obj == null)
            {
                return;
            }
            // The first template for a key wins; later ones are ignored.
            if (_parTempMap.ContainsKey(key))
            {
                return;
            }
            // 模板是一个父节点，本身不参与场景，但是保留在场景中以便使用
            obj.transform.SetParent(_root);
            // 本身不会激活
            obj.SetActive(false);

            _parTempMap.Add(key, obj);
        }
    }
}
