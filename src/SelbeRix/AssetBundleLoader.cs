/*
 * Loads assets out of asset bundles asynchronously and caches them by asset path. The first
 * LoadAsync call starts initialization, which reads the sub-asset path table and the bundle
 * manifest; requests made before that finishes wait in a queue. Each asset path maps to a bundle
 * file, whose loader is created together with all its manifest dependencies. At most five files
 * load at once, and a bundle's requests are released only when its whole dependency tree has
 * loaded. Asset loads then run for at most five distinct bundle and name pairs, and duplicate
 * requests share one load. Reference counts unload a bundle once no request or cached asset holds
 * it. LateUpdate scans weakly held assets a few per frame to recycle dead ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.Rendering;
using SelbeRix.Config;
using SelbeRix.Common;

namespace SelbeRix
{
    public class AssetBundleLoader : MonoBehaviourSingleton<AssetBundleLoader>, IAssetSink
    {
        /// <summary>
        /// Cap on bundle files loading at once; extra files wait in _pendingABFiles with state
        /// LoadWait.
        /// </summary>
        private const int MaxLoadingCount = 5;
        /// <summary>
        /// Cap on distinct bundle and asset name loads in flight; further ones wait in
        /// _assetLoaderQueue.
        /// </summary>
        private const int MaxLoadingAssetCount = 5;
        /// <summary>
        /// Number of release list nodes LateUpdate inspects per frame.
        /// </summary>
        private const int AutoReleaseAssetPerFrame = 2;
        private const string SpriteAtlasBundlePostfix = ".spriteatlas.ab";
        private EInitState _initState = EInitState.Default;
        /// <summary>
        /// Cursor into _autoReleaseAssets, kept across frames so the scan resumes where it stopped.
        /// </summary>
        private LinkedListNode<ABAsset> _currentCheckNode = null;
        private AssetBundleManifest _manifest = null;
        private Dictionary<string, ABAsset> _assets = new Dictionary<string, ABAsset>();
        /// <summary>
        /// Maps a lowercase sub-asset path to its bundle path; filled from the sub-asset table
        /// during initialization.
        /// </summary>
        private Dictionary<string, string> _abPathByAsset = new Dictionary<string, string>();
        /// <summary>
        /// Cache of resolved bundle paths keyed by the caller's exact path string, so each spelling
        /// is lowered and looked up only once.
        /// </summary>
        private Dictionary<string, string> _abPathByAssetRuntime = new Dictionary<string, string>();
        private Dictionary<string, ABFileLoader> _abLoader = new Dictionary<string, ABFileLoader>();
        private Queue<ABFileLoader> _pendingABFiles = new Queue<ABFileLoader>();
        /// <summary>
        /// Bundle files whose load coroutine is running; its Count is compared against
        /// MaxLoadingCount.
        /// </summary>
        private Dictionary<string, ABFileLoader> _loadingABFile = new Dictionary<string, ABFileLoader>();
        /// <summary>
        /// Only Auto assets are listed here, so Custom assets are never scanned for release.
        /// </summary>
        private LinkedList<ABAsset> _autoReleaseAssets = new LinkedList<ABAsset>();
        private Queue<IAssetLoadRequest> _pendingRequest = new Queue<IAssetLoadRequest>();

        /// <summary>
        /// Detached list nodes, reused by LoadAssetForRequest instead of allocating a node per
        /// asset.
        /// </summary>
        private List<LinkedListNode<ABAsset>> _nodePool = new List<LinkedListNode<ABAsset>>();
        private struct ABAssetLoaderKey : IEqualityComparer<ABAssetLoaderKey>
        {
            public ABFileLoader Loader;
            public string AssetName;

            public bool Equals(ABAssetLoaderKey x, ABAssetLoaderKey y)
            {
                return x.Loader == y.Loader && x.AssetName.Equals(y.AssetName);
            }

            public int GetHashCode(ABAssetLoaderKey obj)
            {
                return 17 * Loader.GetHashCode() + AssetName.GetHashCode();
            }
        }
        private class ABAssetLoader
        {
            public ABAssetLoaderKey Key;
            public IAssetLoadRequest Request;
        }
        private List<ABAssetLoader> _assetLoaderPool = new List<ABAssetLoader>();
        private Queue<ABAssetLoader> _assetLoaderQueue = new Queue<ABAssetLoader>();
        /// <summary>
        /// Loads in flight, keyed by bundle loader and asset name. The list collects every request
        /// for that pair, including ones that join while the load is awaited, and all of them are
        /// completed together.
        /// </summary>
        private Dictionary<ABAssetLoaderKey, List<IAssetLoadRequest>> _loadingAssetLoader = new Dictionary<ABAssetLoaderKey, List<IAssetLoadRequest>>();

        /// <summary>
        /// Called from ABAsset.GC. Forgets the cached entry and drops the bundle reference the
        /// asset took when it was created, which can unload the bundle.
        /// </summary>
        public void OnRecycle(ABAsset asset)
        {
            if (_assets.ContainsKey(asset.AssetPath))
                _assets.Remove(asset.AssetPath);

            string abPath = GetABPath(asset.AssetPath);
            ABFileLoader abLoader;
            if (_abLoader.TryGetValue(abPath, out abLoader))
                abLoader.ReleaseRef();
        }

        public AssetLoadRequest<T> LoadAsync<T>(string assetPath, Action<T, int> onCompleted) where T : UnityEngine.Object
        {
            // Until initialization succeeds, requests are only queued; InitializeAsync routes them
            // once the manifest is loaded.
            if (_initState != EInitState.InitializeSucceed)
            {
                // After a failed initialization no request object is created and the caller gets
                // null.
                if (_initState == EInitState.InitializeFailed)
                    return null;

                AssetLoadRequest<T> request = CreateRequest(assetPath, onCompleted);
                _pendingRequest.Enqueue(request);

                // Only the first call starts initialization; calls made while Initializing just
                // queue.
                if (_initState == EInitState.Default)
                {
                    _initState = EInitState.Initializing;
                    StartCoroutine(InitializeAsync());
                }
                return request;
            }
            else
            {
                AssetLoadRequest<T> request = CreateRequest(assetPath, onCompleted);

                ABAsset asset;
                if (_assets.TryGetValue(assetPath, out asset))
                {
                    // A cached live asset completes synchronously inside this call, before the
                    // request is returned. A dead Auto entry is removed and loaded again.
                    if (asset.IsAlive)
                    {
                        request.Asset = asset;
                        request.OnCompleted(asset);
                        return request;
                    }
                    else
                        _assets.Remove(assetPath);
                }

                string abPath = GetABPath(request.AssetPath);
                ABFileLoader abLoader;
                if (_abLoader.TryGetValue(abPath, out abLoader))
                {
                    // A bundle whose dependency tree has already been handled takes asset requests
                    // directly. Otherwise the request waits in Requests until HandleLoadedEvent
                    // pushes it.
                    if (abLoader.LoadState == EABLoadState.HandledLoadedEvent)
                        PushAssetLoadRequest(abLoader, request);
                    else
                        abLoader.Requests.Add(request);
                }
                else
                {
                    // The new loader is registered before TryEnqueueLoadAB so dependency
                    // resolution finds it and does not create a duplicate.
                    abLoader = new ABFileLoader(this, abPath.EndsWith(SpriteAtlasBundlePostfix));
                    abLoader.Name = abPath;
                    abLoader.FullPath = string.Format("{0}/{1}", AssetPathDefine.CachedBundlePath, abPath);
                    _abLoader.Add(abLoader.Name, abLoader);
                    abLoader.Requests.Add(request);
                    TryEnqueueLoadAB(abLoader);
                }

                return request;
            }
        }

        /// <summary>
        /// Maps an asset path to its bundle file path. Example: "UI/Icon.png", absent from the
        /// sub-asset table, resolves to "ui/icon.png.ab". A lowercase path listed in the table
        /// resolves to its listed bundle.
        /// </summary>
        string GetABPath(string assetPath)
        {
            string abPath;
            if (_abPathByAssetRuntime.TryGetValue(assetPath, out abPath))
                return abPath;

            string assetLowerPath = assetPath.ToLower();
            if (_abPathByAsset.TryGetValue(assetLowerPath, out abPath))
                _abPathByAssetRuntime.Add(assetPath, abPath);
            else
            {
                abPath = assetLowerPath + ".ab";
                _abPathByAssetRuntime.Add(assetPath, abPath);
            }

            return abPath;
        }
        AssetLoadRequest<T> CreateRequest<T>(string assetPath, Action<T, int> onCompleted) where T : UnityEngine.Object
        {
            // The name inside the bundle is the file name without extension, so "ui/icon.png"
            // gives "icon". That name is used both for LoadAssetAsync and for sprite lookup in
            // atlases.
            string assetName = System.IO.Path.GetFileNameWithoutExtension(assetPath);
            AssetLoadRequest<T> request = new AssetLoadRequest<T>() { AssetPath = assetPath, AssetName = assetName, CompletedHandle = onCompleted };
            return request;
        }
        IEnumerator InitializeAsync()
        {
            // A missing or unparsable sub-asset table is logged and skipped, leaving every path on
            // the default lowercase plus .ab mapping.
            string subAssetPath = string.Format("{0}/subassets.txt", AssetPathDefine.CachedBundlePath);
            PBSubAssetDefine subAssets = null;
            try
            {
                subAssets = ProtoBufUtility.LoadPbFromJsonFile<PBSubAssetDefine>(subAssetPath);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (subAssets != null)
            {
                for (int i = 0; i < subAssets.assets.Count; i++)
                {
                    // On duplicate sub-asset paths the first entry wins.
                    if (!_abPathByAsset.ContainsKey(subAssets.assets[i].sub_file_path))
                        _abPathByAsset.Add(subAssets.assets[i].sub_file_path, subAssets.assets[i].file_path);
                }
            }
            
            string manifestABPath =string.Format("{0}/{1}", AssetPathDefine.CachedBundlePath, AssetPathDefine.BundleFolder);
            // The manifest bundle is named after the bundle folder itself and holds the
            // AssetBundleManifest asset used to resolve dependencies.
            var async = AssetBundle.LoadFromFileAsync(manifestABPath);
            yield return async;
            if (async.assetBundle != null)
            {
                var manifest = async.assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                if (manifest != null)
                {
                    _manifest = manifest;
                    // The state is set before draining, so TryEnqueueLoadAB, which reads
                    // _manifest, runs fully initialized. The drain mirrors the routing in
                    // LoadAsync but skips the asset cache check.
                    _initState = EInitState.InitializeSucceed;
                    while (_pendingRequest.Count > 0)
                    {
                        IAssetLoadRequest request = _pendingRequest.Dequeue();
                        string abPath = GetABPath(request.AssetPath);
                        ABFileLoader abLoader;
                        if (_abLoader.TryGetValue(abPath, out abLoader))
                        {
                            if (abLoader.LoadState == EABLoadState.HandledLoadedEvent)
                                PushAssetLoadRequest(abLoader, request);
                            else
                                abLoader.Requests.Add(request);
                        }
                        else
                        {
                            abLoader = new ABFileLoader(this, abPath.EndsWith(SpriteAtlasBundlePostfix));
                            abLoader.Name = abPath;
                            abLoader.FullPath = string.Format("{0}/{1}", AssetPathDefine.CachedBundlePath, abPath);
                            _abLoader.Add(abLoader.Name, abLoader);
                            abLoader.Requests.Add(request);
                            TryEnqueueLoadAB(abLoader);
                        }
                    }
                    yield break;
                }
            }
            // Reached when the manifest bundle or its asset is missing. Queued requests stay in
            // _pendingRequest, and later LoadAsync calls return null.
            _initState = EInitState.InitializeFailed;
            yield break;
        }
        /// <summary>
        /// Creates loaders for every listed dependency that is not yet registered, recursing into
        /// each new one, and links both directions through Deps and BeDeps. Dependencies therefore
        /// start or queue before the bundle itself. Example: with four files loading, the first new
        /// dependency takes the fifth slot, and the bundle and any later files wait in
        /// _pendingABFiles.
        /// </summary>
        void TryEnqueueLoadAB(ABFileLoader abFileLoader)
        {
            string name = abFileLoader.Name;
            string[] deps = _manifest.GetAllDependencies(name);
            for (int i = 0; i < deps.Length; i++)
            {
                ABFileLoader depLoader = null;
                if (!_abLoader.TryGetValue(deps[i], out depLoader))
                {
                    depLoader = new ABFileLoader(this, deps[i].EndsWith(SpriteAtlasBundlePostfix));
                    depLoader.Name = deps[i];
                    depLoader.FullPath = string.Format("{0}/{1}", AssetPathDefine.CachedBundlePath, deps[i]);
                    _abLoader.Add(depLoader.Name, depLoader);
                    TryEnqueueLoadAB(depLoader);
                }
                abFileLoader.Deps.Add(depLoader);
                depLoader.BeDeps.Add(abFileLoader);
            }

            if (_loadingABFile.Count < MaxLoadingCount)
            {
                _loadingABFile.Add(abFileLoader.Name, abFileLoader);
                StartCoroutine(LoadABFileAsync(abFileLoader));
            }
            else
            {
                abFileLoader.LoadState = EABLoadState.LoadWait;
                _pendingABFiles.Enqueue(abFileLoader);
            }
        }
        IEnumerator LoadABFileAsync(ABFileLoader abFileLoader)
        {
            abFileLoader.LoadState = EABLoadState.Loading;
            AssetBundle ab = null;
            // A missing file leaves ABInst null. OnLoaded still runs, so waiting requests
            // complete, with an Error result.
            if (System.IO.File.Exists(abFileLoader.FullPath))
            {
                var async = AssetBundle.LoadFromFileAsync(abFileLoader.FullPath);
                yield return async;
                ab = async.assetBundle;
            }

            // The slot counts as free from here, so another finishing coroutine may start a
            // waiting file while this one still loads its atlases.
            if (_loadingABFile.ContainsKey(abFileLoader.Name))
                _loadingABFile.Remove(abFileLoader.Name);

            abFileLoader.ABInst = ab;
            // Sprite atlas bundles load all their SpriteAtlas objects up front;
            // LoadAssetForRequest then searches them by sprite name.
            if (abFileLoader.ABInst != null && abFileLoader.IsSpriteAtlas)
            {
                var loadRequest = abFileLoader.ABInst.LoadAllAssetsAsync<SpriteAtlas>();
                yield return loadRequest;
                abFileLoader.SpriteAtlas = loadRequest.allAssets;
            }
            abFileLoader.OnLoaded();

            // Starts waiting files in FIFO order until the cap is reached again.
            while (_pendingABFiles.Count > 0)
            {
                if (_loadingABFile.Count < MaxLoadingCount)
                {
                    var waitLoader = _pendingABFiles.Dequeue();
                    _loadingABFile.Add(waitLoader.Name, waitLoader);
                    StartCoroutine(LoadABFileAsync(waitLoader));
                }
                else
                    break;
            }
        }
        /// <summary>
        /// Per-bundle-file state. The reference count rises once per queued asset request and once
        /// per ABAsset created from a loaded bundle. Reaching zero unloads the bundle and
        /// unregisters the loader.
        /// </summary>
        class ABFileLoader : ABRefCounter
        {
            public string Name;
            public string FullPath;
            public AssetBundle ABInst;
            public EABLoadState LoadState;
            public List<IAssetLoadRequest> Requests = new List<IAssetLoadRequest>();
            public List<ABFileLoader> Deps = new List<ABFileLoader>();
            public List<ABFileLoader> BeDeps = new List<ABFileLoader>();
            private AssetBundleLoader _loader;
            /// <summary>
            /// Sprites already found in this bundle's atlases, keyed by asset name.
            /// </summary>
            public Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();
            private bool _isSpriteAtlas;
            public UnityEngine.Object[] SpriteAtlas;
            public ABFileLoader(AssetBundleLoader loader, bool isSpriteAtlas)
            {
                Name = string.Empty;
                FullPath = string.Empty;
                ABInst = null;
                _loader = loader;
                _isSpriteAtlas = isSpriteAtlas;
            }

            public bool IsSpriteAtlas { get { return _isSpriteAtlas; } }

            /// <summary>
            /// True when this bundle and, recursively, every dependency has reached Loaded or
            /// later; this relies on the declaration order of EABLoadState.
            /// </summary>
            public bool IsHierarchyLoaded { get
                {
                    if (LoadState < EABLoadState.Loaded)
                        return false;

                    if (Deps.Count < 1)
                        return true;

                    for (int i=0; i<Deps.Count; i++)
                    {
                        if (!Deps[i].IsHierarchyLoaded)
                            return false;
                    }

                    return true;
                } }
            /// <summary>
            /// Marks this file loaded, notifies dependents, and dispatches its own requests if its
            /// dependencies were already done. Example: A depends on B. If B finishes first, A's
            /// check fails until A's own OnLoaded. If A finishes first, B's OnLoaded notifies A,
            /// whose hierarchy is then complete.
            /// </summary>
            public void OnLoaded()
            {
                LoadState = EABLoadState.Loaded;
                for (int i = 0; i < BeDeps.Count; i++)
                {
                    BeDeps[i].NotifyDepLoaded(this);
                }

                if (IsHierarchyLoaded)
                    HandleLoadedEvent();
            }
            /// <summary>
            /// Propagates completion upward. Once this bundle's whole tree is loaded its dependents
            /// are told in turn, so a chain where A needs B and B needs C is released starting from
            /// C.
            /// </summary>
            void NotifyDepLoaded(ABFileLoader ab)
            {
                if (IsHierarchyLoaded)
                {
                    for (int i = 0; i < BeDeps.Count; i++)
                    {
                        BeDeps[i].NotifyDepLoaded(this);
                    }

                    HandleLoadedEvent();
                }
            }
            /// <summary>
            /// The guard makes dispatch happen once, since a bundle can be reached both through
            /// OnLoaded and through several dependency notifications.
            /// </summary>
            void HandleLoadedEvent()
            {
                if (LoadState == EABLoadState.HandledLoadedEvent)
                    return;

                LoadState = EABLoadState.HandledLoadedEvent;
                for (int i = 0; i < Requests.Count; i++)
                {
                    _loader.PushAssetLoadRequest(this, Requests[i]);
                }
                // Cleared because later requests are pushed directly once the state is
                // HandledLoadedEvent.
                Requests.Clear();
            }
            /// <summary>
            /// Unload(false) frees the bundle but keeps objects already loaded from it. Removing
            /// the entry makes the next request for this path create a new loader and read the file
            /// again.
            /// </summary>
            public override void GC()
            {
                if (ABInst != null)
                {
                    ABInst.Unload(false);
                    ABInst = null;
                }
                if (_loader._abLoader.ContainsKey(Name))
                    _loader._abLoader.Remove(Name);
            }
        }
        private enum EInitState
        {
            Default,
            Initializing,
            InitializeSucceed,
            InitializeFailed,
        }
        private enum EABLoadState
        {
            Default,
            LoadWait,
            Loading,
            Loaded,
            HandledLoadedEvent,
        }

        /// <summary>
        /// Takes a pooled holder, fills it, queues it, then tries to start loads right away.
        /// </summary>
        void PushAssetLoadRequest(ABFileLoader loader, IAssetLoadRequest request)
        {
            ABAssetLoader assetLoader;
            if (_assetLoaderPool.Count > 0)
            {
                assetLoader = _assetLoaderPool[_assetLoaderPool.Count - 1];
                _assetLoaderPool.RemoveAt(_assetLoaderPool.Count - 1);
            }
            else
            {
                assetLoader = new ABAssetLoader();
            }
            assetLoader.Key.Loader = loader;
            assetLoader.Key.AssetName = request.AssetName;
            assetLoader.Request = request;
            // Each queued request holds a reference on its bundle until its load completes.
            loader.AddRef();
            _assetLoaderQueue.Enqueue(assetLoader);
            CheckLoadAsset();
        }

        /// <summary>
        /// Stops as soon as five keys are in flight, even if the next item would only join an
        /// existing key. Each holder goes back to the pool right after dispatch, because the key
        /// struct is copied and the request is stored in the list.
        /// </summary>
        void CheckLoadAsset()
        {
            while (_assetLoaderQueue.Count > 0)
            {
                if (_loadingAssetLoader.Count >= MaxLoadingAssetCount)
                    break;

                ABAssetLoader assetLoader = _assetLoaderQueue.Dequeue();
                List<IAssetLoadRequest> lst;
                if (_loadingAssetLoader.TryGetValue(assetLoader.Key, out lst))
                {
                    lst.Add(assetLoader.Request);
                }
                else
                {
                    lst = new List<IAssetLoadRequest>();
                    _loadingAssetLoader.Add(assetLoader.Key, lst);
                    lst.Add(assetLoader.Request);
                    StartCoroutine(LoadAssetForRequest(assetLoader.Key, lst));
                }
                _assetLoaderPool.Add(assetLoader);
            }
        }
        /// <summary>
        /// Serves every request gathered under one key. Only the first request decides the asset
        /// path and the requested type T. An ABAsset already cached under that path is reused as it
        /// is.
        /// </summary>
        private IEnumerator LoadAssetForRequest(ABAssetLoaderKey assetLoaderKey, List<IAssetLoadRequest> lst)
        {
            var loader = assetLoaderKey.Loader;
            var assetName = assetLoaderKey.AssetName;
            IAssetLoadRequest FirstRequest = lst[0];
            ABAsset asset;
            if (!_assets.TryGetValue(FirstRequest.AssetPath, out asset))
            {
                asset = new ABAsset(this, FirstRequest.AssetPath);
                // This reference belongs to the ABAsset and is released by OnRecycle when the
                // asset is recycled.
                if (loader.ABInst != null)
                {
                    loader.AddRef();
                    if (loader.IsSpriteAtlas)
                    {
                        Sprite sprite;
                        // The sprite comes from the first atlas that has one with this name. A
                        // name found nowhere leaves the asset empty, so the requests get Error.
                        if (!loader._sprites.TryGetValue(assetName, out sprite))
                        {
                            if (loader.SpriteAtlas != null && loader.SpriteAtlas.Length > 0)
                            {
                                for (int i = 0; i < loader.SpriteAtlas.Length; i++)
                                {
                                    SpriteAtlas tempAtlas = loader.SpriteAtlas[i] as SpriteAtlas;
                                    if (tempAtlas != null)
                                    {
                                        sprite = tempAtlas.GetSprite(assetName);
                                        if (sprite != null)
                                        {
                                            loader._sprites.Add(assetName, sprite);
                                            asset.Set(sprite);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            asset.Set(sprite);
                        }
                    }
                    else
                    {
                        // Requests that join the list during this wait are completed together with
                        // the first.
                        var loadRequest = FirstRequest.GetRequestOfAssetBundle(loader.ABInst);
                        yield return loadRequest;
                        asset.Set(loadRequest.asset);
                    }
                }
                _assets.Add(FirstRequest.AssetPath, asset);
                // Only Auto assets go on the release list. A pooled node is detached after
                // LinkedList.Remove, so it can be added again.
                if (asset.UnloadType == EAssetUnloadType.Auto)
                {
                    LinkedListNode<ABAsset> newNode;
                    if (_nodePool.Count > 0)
                    {
                        newNode = _nodePool[_nodePool.Count - 1];
                        _nodePool.RemoveAt(_nodePool.Count - 1);
                        newNode.Value = asset;
                    }
                    else
                        newNode = new LinkedListNode<ABAsset>(asset);

                    _autoReleaseAssets.AddLast(newNode);
                }
            }

            // Each request releases the reference it took in PushAssetLoadRequest. With the
            // asset's own reference still held, the bundle stays loaded while the asset lives.
            for (int i = 0; i < lst.Count; i++)
            {
                lst[i].Asset = asset;
                lst[i].OnCompleted(asset);
                loader.ReleaseRef();
            }

            // Removing the key frees a slot and lets CheckLoadAsset start the next queued load.
            _loadingAssetLoader.Remove(assetLoaderKey);
            CheckLoadAsset();
        }
        /// <summary>
        /// Scans at most two list nodes per frame and restarts from the head after the cursor runs
        /// off the end. Example: with five assets, frames cover nodes 1 and 2, then 3 and 4, then
        /// 5. A dead entry is recycled through ABAsset.GC and its node goes back to the pool.
        /// </summary>
        public void LateUpdate()
        {
            int checkCount = 0;
            if (_currentCheckNode == null)
                _currentCheckNode = _autoReleaseAssets.First;

            while (_currentCheckNode != null && checkCount++ < AutoReleaseAssetPerFrame)
            {
                if (!_currentCheckNode.Value.IsAlive)
                {
                    _currentCheckNode.Value.GC();
                    var nextNode = _currentCheckNode.Next;
                    _autoReleaseAssets.Remove(_currentCheckNode);
                    _nodePool.Add(_currentCheckNode);
                    _currentCheckNode = nextNode;
                }
                else
                    _currentCheckNode = _currentCheckNode.Next;
            }
        }

        public void Release(UnityEngine.Object obj)
        {
        }
    }
}
