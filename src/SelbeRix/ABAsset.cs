/*
 * Holds one loaded asset for the bundle loader and hands it back typed. How it holds the asset
 * depends on the unload type. Paths ending in .mp3 are kept strongly (Custom). All others are held
 * through a weak reference (Auto), so IsAlive turns false once the object is collected. GC drops
 * both references and calls back the sink, which forgets the entry and releases the bundle
 * reference the asset holds.
 */
using System;
using UnityEngine;

namespace SelbeRix
{
    public class ABAsset
    {
        private EAssetUnloadType _unloadType;
        private string _assetPath;
        private WeakReference _assetObjectRef = null;
        private UnityEngine.Object _assetObject = null;
        IAssetSink _sink;
        bool _useRef = false;

        public ABAsset(IAssetSink sink, string assetPath)
        {
            // The suffix check is case-sensitive, so "a.MP3" is treated as Auto.
            _unloadType = assetPath.EndsWith(".mp3") ? EAssetUnloadType.Custom : EAssetUnloadType.Auto;
            _assetPath = assetPath;
            _assetObject = null;
            _sink = sink;
            _useRef = _sink != null;
        }

        public string AssetPath
        {
            get
            {
                return _assetPath;
            }
        }
        public EAssetUnloadType UnloadType
        {
            get
            {
                return _unloadType;
            }
        }

        public bool IsAlive
        {
            get
            {
                switch (_unloadType)
                {
                    case EAssetUnloadType.Auto:
                        // An Auto asset whose Set received null never gets a reference, so it
                        // reports not alive and the loader drops and reloads it.
                        return _assetObjectRef != null && _assetObjectRef.IsAlive;
                    case EAssetUnloadType.Custom:
                        return true;
                }
                return false;
            }
        }

        public void Set(UnityEngine.Object obj)
        {
            switch (_unloadType)
            {
                case EAssetUnloadType.Auto:
                    if (obj != null)
                    {
                        _assetObjectRef = new WeakReference(obj);
                    }
                    break;
                case EAssetUnloadType.Custom:
                    _assetObject = obj;
                    break;
            }
        }

        public UnityEngine.Object Get()
        {
            switch (_unloadType)
            {
                case EAssetUnloadType.Auto:
                    return _assetObjectRef == null ? null : _assetObjectRef.Target as UnityEngine.Object;
                case EAssetUnloadType.Custom:
                    return _assetObject;
            }
            return null;
        }

        public T Get<T>() where T : UnityEngine.Object
        {
            switch (_unloadType)
            {
                case EAssetUnloadType.Auto:
                    // The as cast yields null when the stored object is of another type than T.
                    return _assetObjectRef == null ? null : _assetObjectRef.Target as T;
                case EAssetUnloadType.Custom:
                    return _assetObject as T;
            }
            return null;
        }

        public void GC()
        {
            _assetObject = null;
            _assetObjectRef = null;
            if (_sink != null)
                _sink.OnRecycle(this);
        }
    }
}
