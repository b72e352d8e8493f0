/*
 * ParticleInstance asks the particle cache for an effect by key. When the cache calls back, it
 * parents the effect under itself, sets its layer and sorting, then fires the waiting callbacks
 * once. Load starts a use and Clear ends it by returning the effect and dropping callbacks, so a
 * holder can be pooled and loaded again with another key. The stored key is what ties a late cache
 * reply to the current use.
 */
using UnityEngine;

namespace SelbeRix.Common
{
    /// <summary>
    /// A pooled holder that loads an effect prefab from GameObjectCacheParticle as its child.
    /// Sorting set before the load finishes is applied when it does.
    /// </summary>
    public class ParticleInstance : MonoBehaviour
    {
        public delegate void ParticleLoadedComplete(ParticleInstance particle);
        public event ParticleLoadedComplete OnParticleLoadedComplete;

        private string _nameKey = string.Empty;
        private int _layer;
        private bool _hasSortLayer;
        private int _sortOrder;
        private string _sortLayerName;

        public EParticleType MyType { get; private set; }
        public GameObject ParticleObj { get; private set; }
        public bool IsLoaded { get { return ParticleObj != null; } }

        public void SetParent(Transform parent)
        {
            transform.SetParent(parent);
        }

        public void SetPostion(Vector3 pos)
        {
            transform.position = pos;
        }

        public void SetRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        /// <summary>
        /// The values are stored first, so a call made before loading still takes effect in
        /// OnLoaded. A null or empty layerName leaves each renderer's layer as it was.
        /// </summary>
        public void SetSortLayer(int order, string layerName = null)
        {
            _hasSortLayer = true;
            _sortOrder = order;
            _sortLayerName = layerName;
            ApplySortLayer();
        }

        /// <summary>
        /// Runs at once when the effect is already loaded, otherwise once when it loads.
        /// </summary>
        public void AddLoadedCallBack(ParticleLoadedComplete callBack)
        {
            if (callBack == null)
                return;
            if (IsLoaded)
            {
                callBack(this);
            }
            else
            {
                // Adding the same callback twice makes it run twice.
                OnParticleLoadedComplete += callBack;
            }
        }

        internal void Load(string key, EParticleType type, int layer)
        {
            _nameKey = key;
            MyType = type;
            _layer = layer;
            // The key is stored before the request, so a cache that replies at once already finds
            // it matching.
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.Load(key, OnLoaded);
        }

        internal void Clear()
        {
            OnParticleLoadedComplete = null;
            if (ParticleObj != null)
            {
                MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.Release(_nameKey, ParticleObj);
                ParticleObj = null;
            }
            _nameKey = string.Empty;
            // MyType and the layer are left as they were, and the next Load overwrites them.
            _hasSortLayer = false;
        }

        private void ApplySortLayer()
        {
            if (ParticleObj == null || !_hasSortLayer)
                return;
            // Inactive child renderers are included, so parts switched on later keep the same
            // order.
            foreach (Renderer r in ParticleObj.GetComponentsInChildren<Renderer>(true))
            {
                r.sortingOrder = _sortOrder;
                if (!string.IsNullOrEmpty(_sortLayerName))
                {
                    r.sortingLayerName = _sortLayerName;
                }
            }
        }

        /// <summary>
        /// An effect that arrives after the holder was cleared or given another key goes back to
        /// the cache.
        /// </summary>
        private bool OnLoaded(string key, GameObject obj)
        {
            if (obj == null)
                return false;
            if (key != _nameKey)
            {
                MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.Release(key, obj);
                return false;
            }
            ParticleObj = obj;
            Transform t = obj.transform;
            // Setting parent keeps the world pose, so the local values are reset next to put the
            // effect at the holder's origin at unit scale.
            t.parent = transform;
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
            t.localEulerAngles = Vector3.zero;
            ObjectCommon.SetObjectAndChildrenLayer(obj, _layer);
            ApplySortLayer();
            // The handlers are taken and the event emptied before the call, so each handler runs
            // only once and the rest still run if one of them clears the holder.
            ParticleLoadedComplete handlers = OnParticleLoadedComplete;
            OnParticleLoadedComplete = null;
            if (handlers != null)
            {
                handlers(this);
            }
            return true;
        }
    }
}
