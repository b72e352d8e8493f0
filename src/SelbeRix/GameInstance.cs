/*
 * Pools wrapper objects, each of which loads one prefab by key from a shared game-object cache and
 * holds it as a child. GameInstanceManager takes a GameInstance from its pool, parents it under an
 * off-screen root, starts LoadRes and records it in an active or failed counter by type.
 * OnSpineLoaded receives the loaded object and attaches it, then fires the completion event, or it
 * moves the instance to the failed counter. AddCache reverses this: Clear hands the object back to
 * the cache and removes the instance from the counters, then the wrapper returns to the pool.
 * GameObjectCacheInstance owns the single cache that both loading and releasing go through.
 */
using SelbeRix.Common;
using SelbeRix.Match3.Display;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix
{
    /// <summary>
    /// Caches the component's gameObject and transform on first access, so the many setter calls
    /// skip the lookup.
    /// </summary>
    public abstract class GameInstanceBase : MonoBehaviour
    {
        protected GameObject _cachedGameObject = null;
        protected Transform _cachedRootTransform = null;

        public GameObject RootGameObject
        {
            get
            {
                if (_cachedGameObject == null)
                {
                    _cachedGameObject = gameObject;
                }
                return _cachedGameObject;
            }
        }

        public Transform RootTransform
        {
            get
            {
                if (_cachedRootTransform == null)
                {
                    _cachedRootTransform = RootGameObject.transform;
                }
                return _cachedRootTransform;
            }
        }
    }

    public class GameInstance : GameInstanceBase
    {
        enum ELoadState
        {
            None,
            Loading,
            Loaded,
            LoadError,
        };

        public enum EType
        {
            Unknown,
            Color,
            Bonus,
            Block,
            Cell,
            Edge,
            Wall,
            Arrow,
            FoamSet,
            Jelly,
            JellySet,
            Mail,
            Carpet,
            Other,
        };

        protected string _nameKey = string.Empty;
        /// <summary>
        /// None after Clear, Loading while the cache request is open, then Loaded or LoadError.
        /// IsLoadError also decides which manager counter holds the instance.
        /// </summary>
        ELoadState _loadState;
        protected int _layer;

        GameObject _firstObject;

        public object param;

        public string NameKey { get { return _nameKey; } }
        public EType MyType { get; set; }
        public bool IsLoaded { get { return _loadState == ELoadState.Loaded; } }
        public bool IsLoadError { get { return _loadState == ELoadState.LoadError; } }

        public DisplayChip MyDisplayChip { get; set; }

        public delegate void GameInstanceLoadedComplete(GameInstance gameInstance);
        public event GameInstanceLoadedComplete OnGameInstanceLoadedComplete;

        public GameObject FirstObject { get { return _firstObject; } }

        /// <summary>
        /// Each transform setter below returns silently when there is no root transform.
        /// </summary>
        public void SetParent(Transform p_root)
        {
            if (RootTransform == null)
                return;
            RootTransform.SetParent(p_root);
        }
        public void SetPostion(Vector3 pos)
        {
            if (RootTransform == null)
                return;
            RootTransform.position = pos;
        }
        public void SetLocalPostion(Vector3 pos)
        {
            if (RootTransform == null)
                return;
            RootTransform.localPosition = pos;
        }
        public void SetScale(Vector3 p_scal)
        {
            if (RootTransform == null)
                return;
            RootTransform.localScale = p_scal;
        }
        public void SetRotation(Quaternion p_rotation)
        {
            if (RootTransform == null)
                return;
            RootTransform.rotation = p_rotation;
        }
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            if (RootTransform == null)
                return;
            RootTransform.SetPositionAndRotation(position, rotation);
        }

        #region Management

        internal void LoadRes(string key, int layer, GameInstanceLoadedComplete handleLoadComplete = null)
        {
            // An empty key or a missing root marks the instance failed at once. GetGameInstance
            // checks this right after the call and files the instance in the failed counter.
            if (RootGameObject == null || string.IsNullOrEmpty(key))
            {
                _loadState = ELoadState.LoadError;
                return;
            }

            _nameKey = key;
            _layer = layer;

            _loadState = ELoadState.Loading;
            // The handler is added to the event rather than replacing it, so callbacks registered
            // earlier through AddLoadedCallBack fire as well.
            if (handleLoadComplete != null)
            {
                OnGameInstanceLoadedComplete += handleLoadComplete;
            }

            // OnSpineLoaded compares the key it receives with _nameKey. A result from a load
            // started before this wrapper was cleared and reused is therefore rejected.
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.Load(key, OnSpineLoaded);
        }

        internal void Clear()
        {
            OnGameInstanceLoadedComplete = null;

            // Counter removal comes before the state reset because RemoveFromInstanceCounter reads
            // IsLoadError and MyType to pick the counter and the bucket.
            MonoBehaviourSingleton<GameInstanceManager>.GetInstance().RemoveFromInstanceCounter(this);

            if (_firstObject != null)
            {
                MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.Release(_nameKey, _firstObject);
                _firstObject = null;//不摧毁，所以要及时解掉ref.
            }

            _nameKey = string.Empty;
            MyType = EType.Unknown;
            _layer = 0;

            _loadState = ELoadState.None;
        }

        /// <summary>
        /// Returns true only when the object is taken as this instance's child. Each rejected
        /// non-null object, except on the missing-root path, is handed back to the cache.
        /// </summary>
        protected bool OnSpineLoaded(string key, GameObject gObj)
        {
            if (gObj == null)
            {
                // A null result is ignored when stale, that is when the instance is no longer
                // loading or is now waiting on a different key.
                if (_loadState != ELoadState.Loading || false == string.Equals(key, _nameKey))
                {
                    return false;
                }
                _loadState = ELoadState.LoadError;
                // Moves the instance from the active to the failed counter, since GetGameInstance
                // filed it as active while it was still loading.
                MonoBehaviourSingleton<GameInstanceManager>.GetInstance().ChangeCounterToFake(this);
                return false;
            }

            if (string.IsNullOrEmpty(key) || false == string.Equals(key, _nameKey))
            {
                MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.Release(key, gObj);
                return false;
            }

            if (gObj == null || RootTransform == null)
            {
                _loadState = ELoadState.LoadError;
                return false;
            }

            // A second delivery for a key this instance already holds is released rather than
            // replacing the held object.
            if (_firstObject != null)
            {
                MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.Release(key, gObj);
                return false;
            }

            _loadState = ELoadState.Loaded;
            _firstObject = gObj;

            Transform gObjTrans = _firstObject.transform;
            // Attached with zero local position and rotation and unit scale, so the root's
            // position, scale and rotation setters govern it.
            gObjTrans.parent = RootTransform;
            gObjTrans.localPosition = Vector3.zero;
            gObjTrans.localScale = Vector3.one;
            gObjTrans.localEulerAngles = Vector3.zero;

            ObjectCommon.SetObjectAndChildrenLayer(_firstObject, _layer);

            if (OnGameInstanceLoadedComplete != null)
            {
                OnGameInstanceLoadedComplete(this);
                // The event is cleared after firing, so each subscriber runs once per load. Later
                // AddLoadedCallBack calls run at once instead.
                OnGameInstanceLoadedComplete = null;
            }
            return true;
        }

        #endregion

        #region CallBack

        public void AddLoadedCallBack(GameInstanceLoadedComplete callBack)
        {
            if (callBack == null)
                return;

            // Once loaded, the callback runs immediately and is not stored, so there is nothing to
            // remove afterwards.
            if (IsLoaded)
            {
                callBack(this);
            }
            else
            {
                OnGameInstanceLoadedComplete += callBack;
            }
        }

        //需要手动安全的删除避免泄漏
        public void RemoveLoadedCallBack(GameInstanceLoadedComplete callBack)
        {
            if (callBack == null)
                return;

            OnGameInstanceLoadedComplete -= callBack;
        }

        #endregion
    }

    public class GameInstanceManager : MonoBehaviourSingleton<GameInstanceManager>
    {
        protected Transform _activeInstanceRootTrans;
        /// <summary>
        /// Created on first use at (-10000, -10000, -10000) and kept across scene loads, so fetched
        /// instances sit out of view until they are placed.
        /// </summary>
        protected Transform ActiveInstanceRootTrans
        {
            get
            {
                if (_activeInstanceRootTrans == null)
                {
                    GameObject go = new GameObject("Spine_Active");
                    go.transform.localPosition = new Vector3(-10000, -10000, -10000);
                    DontDestroyOnLoad(go);
                    _activeInstanceRootTrans = go.transform;
                }
                return _activeInstanceRootTrans;
            }
        }

        #region Member_Pool
        protected MonoBehaviourPool<GameInstance> gameInstancePool = new MonoBehaviourPool<GameInstance>();
        #endregion

        #region Mamber_Container

        public enum EGameInstanceState
        {
            State_Real, //正常使用 可能已经加载完成或正在加载
            State_Failed, //加载失败
            State_All, //全部的实例
        }

        private CommonCounter<GameInstance.EType, GameInstance> _activeInstanceCounter = new CommonCounter<GameInstance.EType, GameInstance>();
        private CommonCounter<GameInstance.EType, GameInstance> _failedInstanceCounter = new CommonCounter<GameInstance.EType, GameInstance>();

        #endregion

        #region Methods

        public void AddCache(GameInstance gameInstance, bool unFollow = true)
        {
            if (gameInstance == null)
                return;

            // With unFollow false, the instance keeps its current parent while it is pooled.
            if (unFollow)
            {
                gameInstance.SetParent(null);
            }

            gameInstance.Clear();

            // Without a pool, the wrapper's GameObject is destroyed instead of being kept.
            if (gameInstancePool == null)
            {
                Object.Destroy(gameInstance.gameObject);
                return;
            }
            gameInstancePool.AddToCache(gameInstance);
        }

        public void ClearAll()
        {
            // Walks the enum by integer from Unknown to Other. This covers every type because the
            // values run consecutively from 0.
            for (int i = (int)GameInstance.EType.Unknown; i <= (int)GameInstance.EType.Other; i++)
            {
                ClearType((GameInstance.EType)i);
            }
        }

        public void ClearType(GameInstance.EType type)
        {
            // GetInstanceList returns a new list merged from both counters, so AddCache removing
            // entries from the counters does not disturb this loop.
            List<GameInstance> tList = GetInstanceList(type);
            if (tList == null || tList.Count < 1)
                return;

            for (int i = 0; i < tList.Count; ++i)
            {
                AddCache(tList[i]);
            }
        }

        //add extra callback for non-level assets instantiating
        public GameInstance GetGameInstance(string name, GameInstance.EType type, Vector3 pos, int gameObjectLayer = 0, GameInstance.GameInstanceLoadedComplete handleLoadComplete = null)
        {
            GameInstance gameInstance = GetGameInstance(name, type, gameObjectLayer, handleLoadComplete);
            if (gameInstance != null)
            {
                gameInstance.SetPostion(pos);
            }
            return gameInstance;
        }

        public GameInstance GetGameInstance(string name, GameInstance.EType type, int gameObjectLayer = 0, GameInstance.GameInstanceLoadedComplete handleLoadComplete = null, bool initActive = true)
        {
            if (gameInstancePool == null || string.IsNullOrEmpty(name))
                return null;
            GameInstance r = gameInstancePool.GetMonoBehaviour();
            if (r == null)
                return null;

            // Parented under the off-screen root with zero local position; callers move it with
            // the setters or the positioned overload.
            r.gameObject.transform.parent = ActiveInstanceRootTrans;
            r.gameObject.transform.localPosition = Vector3.zero;

            if (initActive)
            {
                r.gameObject.SetActive(true);
            }

            // For example, the name chip_red gives the GameObject name chip_red_GI.
            r.gameObject.name = string.Format("{0}_GI", name);
            // The type is set before LoadRes because the counters are keyed by MyType.
            r.MyType = type;
            r.LoadRes(name, gameObjectLayer, handleLoadComplete);

            // Filed by its state right after LoadRes; a load that fails later is moved by
            // ChangeCounterToFake.
            if (r.IsLoadError)
            {
                _failedInstanceCounter.AddValue(type, r);
            }
            else
            {
                _activeInstanceCounter.AddValue(type, r);
            }

            return r;
        }

        public int GetInstanceCount(GameInstance.EType type, EGameInstanceState state)
        {
            switch (state)
            {
                case EGameInstanceState.State_Real:
                    return _activeInstanceCounter.GetTypeCount(type);
                case EGameInstanceState.State_Failed:
                    return _failedInstanceCounter.GetTypeCount(type);
                case EGameInstanceState.State_All:
                    // State_All adds the active and failed counts for the type.
                    return _activeInstanceCounter.GetTypeCount(type) + _failedInstanceCounter.GetTypeCount(type);
            }
            return 0;
        }

        public List<GameInstance> GetInstanceList(GameInstance.EType type, EGameInstanceState state)
        {
            switch (state)
            {
                case EGameInstanceState.State_Real:
                    return _activeInstanceCounter.GetList(type);
                case EGameInstanceState.State_Failed:
                    return _failedInstanceCounter.GetList(type);
            }
            // State_All has no case in this overload and yields null; the internal overload below
            // merges both counters.
            return null;
        }


        internal void RemoveFromInstanceCounter(GameInstance parInstance)
        {
            if (parInstance == null)
                return;

            if (parInstance.IsLoadError)
            {
                _failedInstanceCounter.RemoveValue(parInstance.MyType, parInstance);
            }
            else
            {
                _activeInstanceCounter.RemoveValue(parInstance.MyType, parInstance);
            }
        }

        internal void ChangeCounterToFake(GameInstance parInstance)
        {
            if (parInstance == null)
                return;
            _failedInstanceCounter.AddValue(parInstance.MyType, parInstance);
            _activeInstanceCounter.RemoveValue(parInstance.MyType, parInstance);
        }

        internal List<GameInstance> GetInstanceList(GameInstance.EType type)
        {
            List<GameInstance> tList = new List<GameInstance>();
            tList.CopyFrom<GameInstance>(_activeInstanceCounter.GetList(type));
            tList.CopyFrom<GameInstance>(_failedInstanceCounter.GetList(type));
            return tList;
        }

        #endregion

        void Update()
        {
            // Drives the pool's per-frame work.
            gameInstancePool.Update();
        }
    }

    
    public class GameObjectCacheInstance : MonoBehaviourSingleton<GameObjectCacheInstance>
    {
        GameObjectCacheManager _cacheManager;
        public GameObjectCacheManager Cache
        {
            get
            {
                if (_cacheManager == null)
                {
                    // Created on first access with this component's transform and 50, and given
                    // the path template used for the keys it loads.
                    _cacheManager = new GameObjectCacheManager(transform, 50);
                    _cacheManager.TemplateURL = "arts/spine/prefab/{0}.prefab";
                }
                return _cacheManager;
            }
        }
    }
}
