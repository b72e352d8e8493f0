/*
 * Gives each MonoBehaviour subclass a single shared instance, held in a static map keyed by type.
 * GetInstance first checks the map, then searches the loaded scenes for an existing component, and
 * only then creates a new persistent GameObject to host one. KillInstance reverses this for the
 * current instance. The subclass gets a hook at creation and another at release.
 */
using UnityEngine;
namespace SelbeRix.Common
{
    // 请保证在 Resource/common/GameManagerPrefab 中直接挂载(不要动态创建)
    // 否则请调用 GameScriptingSupport.Initialize()
    public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each T has its own map.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<System.Type, MonoBehaviour> instanceMap = new System.Collections.Generic.Dictionary<System.Type, MonoBehaviour>();

        public static T instance
        {
            get
            {
                return GetInstance();
            }

        }

        public static T Instance { get { return GetInstance(); } }

        public static T GetInstance()
        {
            var type = typeof(T);
            // Unity's overloaded == treats a destroyed object as null, so a destroyed or killed
            // instance triggers a fresh lookup. The check repeats inside the lock in case another
            // caller registered an instance in the meantime.
            if (!instanceMap.ContainsKey(type) || instanceMap[type] == null)
            {
                lock (type)
                {
                    if (!instanceMap.ContainsKey(type) || instanceMap[type] == null)
                    {
                        // FindObjectOfType returns null when no active component exists, which
                        // makes newInstance create one.
                        var instance = GameObject.FindObjectOfType<T>();
                        newInstance(instance);
                    }
                }
            }
            return instanceMap[type] as T;
        }

        public void KillInstance() {
            var type = typeof(T);
            // Only the registered instance can tear itself down; a call from any other copy does
            // nothing.
            if (null != this && this == GetInstance()) {
                lock (type) {
                    if (null != this && this == GetInstance()) {
                        OnReleaseSingleton();
                        // Clearing the entry makes the next GetInstance search for or create a
                        // fresh instance.
                        instanceMap [type] = null;
                        GameObject.Destroy (gameObject);
                    }
                }
            }
        }

        static void newInstance(T instance)
        {
            if (instance == null)
            {
                var go = new GameObject(typeof(T).Name + "Entity");
                // Only instances created here are kept across scene loads; an instance found in
                // the scene keeps its normal lifetime.
                DontDestroyOnLoad(go);
                instance = go.AddComponent<T>();
            }
            var realType = instance.GetType();
            instanceMap[realType] = instance;
            // The map entry is written before OnSingletonCreate runs.
            instance.OnSingletonCreate();
        }

        protected virtual void OnSingletonCreate() { }

        public virtual void OnReleaseSingleton() { }
    }
}
