/*
 * Loads Unity scenes asynchronously through a coroutine run on a singleton MonoBehaviour, and
 * returns a SceneLoader that callers can poll or yield on. SceneLoader holds activation back until
 * loading reaches 0.9, publishes its SceneLoadContext as the static Current, and then activates
 * the scene itself or waits for Active(). SceneLoadContext is a typed key/value bag with one inner
 * dictionary per key-type and value-type pair, letting the caller pass data to whatever reads
 * Current in the new scene.
 */
using SelbeRix.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SelbeRix
{
    /// <summary>
    /// 场景切换管理器。
    /// 由于AssetBundleManager统一使用了StartCoroutine，会造成场景切换时协程丢失，所以切场景的时候使用这个管理器。
    /// </summary>
    public class SceneLoaderManager : MonoBehaviourSingleton<SceneLoaderManager>
    {
        /// <summary>
        /// Callers can yield return the loader, because keepWaiting stays true until Run finishes.
        /// </summary>
        public ILoadingProgress LoadScene(string sceneName, bool autoActive, SceneLoadContext context = null)
        {
            var sceneLoader = new SceneLoader(sceneName, autoActive, context);
            StartCoroutine(WaitLoadScene(sceneLoader));
            return sceneLoader;
        }

        IEnumerator WaitLoadScene(SceneLoader sceneLoader)
        {
            yield return sceneLoader.Run();
        }
    }

    /// <summary>
    /// Used both as a progress source and as a yieldable wait; keepWaiting is the inverse of
    /// _loadEnd.
    /// </summary>
    public class SceneLoader : CustomYieldInstruction, ILoadingProgress
    {
        private float _percent;
        private SceneLoadContext _context;
        private string _sceneName;
        private bool _autoActive;
        private bool _loadEnd;
        private AsyncOperation _async;

        public SceneLoader(string sceneName, bool autoActive, SceneLoadContext context = null)
        {
            _percent = 0f;
            _autoActive = autoActive;
            _sceneName = sceneName;
            if (context != null)
            {
                _context = context;
            }
            else
            {
                _context = new SceneLoadContext();
            }
            _loadEnd = false;
        }

        public float GetPercent()
        {
            return _percent;
        }
        public bool IsFinished()
        {
            return _loadEnd;
        }

        public bool LoadEnd
        {
            get { return _loadEnd; }
        }

        public SceneLoadContext Context
        {
            get { return _context; }
        }
        public override bool keepWaiting
        {
            get
            {
                return !_loadEnd;
            }
        }

        /// <summary>
        /// Current is cleared first, so nothing reads an older context while loading. With
        /// activation disabled, Unity's progress stops at 0.9, which ends the first loop. _percent
        /// therefore holds the last value below 0.9. The context becomes Current before activation.
        /// When autoActive is false, _loadEnd becomes true while the scene is still inactive, and
        /// Active() must be called.
        /// </summary>
        public IEnumerator Run()
        {
            SceneLoadContext.SetCurrent(null);
            _async = SceneManager.LoadSceneAsync(_sceneName);
            _async.allowSceneActivation = false;
            while (_async.progress < 0.9f)
            {
                _percent = _async.progress;
                yield return null;
            }
            SceneLoadContext.SetCurrent(_context);
            if (_autoActive)
            {
                _async.allowSceneActivation = true;

                while (!_async.isDone)
                {
                    yield return null;
                }
            }
            
            _loadEnd = true;
        }

        /// <summary>
        /// Requires Run to have started; before that _async is null.
        /// </summary>
        public void Active()
        {
            _async.allowSceneActivation = true;
        }
    }

    public class SceneLoadContext
    {
        private static SceneLoadContext _s_CurrentContext;
        interface IKeyValuePair<TKey>
        {
            bool HasKey(TKey key);
        }
        /// <summary>
        /// One bucket per key-type and value-type pair; the interface lets HasKey probe buckets
        /// without knowing the value type.
        /// </summary>
        class KeyValuePair<TKey, TValue> : IKeyValuePair<TKey>
        {
            Dictionary<TKey, TValue> _params;
            public KeyValuePair()
            {
                _params = new Dictionary<TKey, TValue>();
            }

            /// <summary>
            /// Returns default(TValue) when the key is missing.
            /// </summary>
            public TValue Get(TKey key)
            {
                TValue val;
                val = default(TValue);
                if (_params.TryGetValue(key, out val))
                {
                    return val;
                }
                return val;
            }

            public void Set(TKey key, TValue val)
            {
                if (_params.ContainsKey(key))
                {
                    _params.Remove(key);
                }
                _params.Add(key, val);
            }

            public bool HasKey(TKey key)
            {
                return _params.ContainsKey(key);
            }
        }


        private Dictionary<Type, object> _pairs;
        public SceneLoadContext()
        {
            _pairs = new Dictionary<Type, object>();
        }

        public static SceneLoadContext Current
        {
            get { return _s_CurrentContext; }
        }

        public static void SetCurrent(SceneLoadContext context)
        {
            _s_CurrentContext = context;
        }

        /// <summary>
        /// Creates the bucket for this type pair if needed and returns this, so calls can be
        /// chained.
        /// </summary>
        public SceneLoadContext Set<TKey, TValue>(TKey key, TValue val)
        {
            var pair = GetPair<KeyValuePair<TKey, TValue>>();
            pair.Set(key, val);
            return this;
        }

        /// <summary>
        /// defaultVal is returned only when no bucket exists for this type pair. Example: after
        /// Set&lt;string,int&gt;("a", 1), Get&lt;string,int&gt;("b", 5) returns 0, not 5.
        /// </summary>
        public TValue Get<TKey, TValue>(TKey key, TValue defaultVal = default(TValue))
        {
            var pair = GetPair<KeyValuePair<TKey, TValue>>(false);
            if (pair != null)
            {
                return pair.Get(key);
            }
            return defaultVal;
        }

        /// <summary>
        /// Copies the value, or default(TValue) when missing, into the target, creating the
        /// target's bucket if needed.
        /// </summary>
        public void CopyTo<TKey, TValue>(TKey key, SceneLoadContext toParam)
        {
            var val = Get<TKey, TValue>(key);
            var toPair = toParam.GetPair<KeyValuePair<TKey, TValue>>();
            if (toPair != null)
            {
                toPair.Set(key, val);
            }
        }

        /// <summary>
        /// Checks only the first bucket whose key type is TKey, in enumeration order. Example: with
        /// &lt;string,int&gt; and &lt;string,bool&gt; buckets, a key stored only in the second may
        /// return false.
        /// </summary>
        public bool HasKey<TKey>(TKey key)
        {
            foreach(var item in _pairs)
            {
                IKeyValuePair<TKey> kv = item.Value as IKeyValuePair<TKey>;
                if (kv != null)
                {
                    return kv.HasKey(key);
                }
            }
            return false;
        }

        /// <summary>
        /// Buckets are keyed by the closed generic type, so each pair of TKey and TValue maps to
        /// one entry in _pairs.
        /// </summary>
        T GetPair<T>(bool addIfNotExisted = true) where T:class, new()
        {
            object pair;
            if(_pairs.TryGetValue(typeof(T), out pair))
            {
                return (T)pair;
            }
            if (!addIfNotExisted)
            {
                return null;
            }
            pair = new T();
            _pairs.Add(typeof(T), pair);
            return (T)pair;
        }
    }
}
