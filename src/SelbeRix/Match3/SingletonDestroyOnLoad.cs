/*
 * Lazily created per-type singletons whose lifetime follows a GameObject. The first Inst access
 * creates a GameObject named after T, with a Binder holding a new T. When Unity destroys that
 * object, the Binder clears the static reference and calls the instance's OnDestroy, so the next
 * Inst access builds a fresh instance.
 */
using UnityEngine;

namespace SelbeRix.Match3
{
    public class Binder : MonoBehaviour
    {
        public ISingletonDestroyOnLoad Inst;

        private void OnDestroy()
        {
            // Because the reference is cleared first, an Inst access inside OnDestroy creates a
            // new instance rather than returning the dying one.
            Inst.ClearBinder();
            Inst.OnDestroy();
        }
    }
    /// <summary>
    /// 在场景释放后自动释放的单例
    /// </summary>
    public abstract class SingletonDestroyOnLoad<T> : ISingletonDestroyOnLoad where T : SingletonDestroyOnLoad<T>, new()
    {
        private static Binder _binder;

        protected SingletonDestroyOnLoad()
        {

        }

        public Binder Binder
        {
            get
            {
                return _binder;
            }
        }

        public static T Inst
        {
            get
            {
                if (_binder == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    _binder = go.AddComponent<Binder>();
                    _binder.Inst = new T();
                }
                return _binder.Inst as T;
            }
        }

        public static bool IsNull
        {
            get
            {
                return _binder == null || _binder.Inst == null;
            }
        }


        public void ClearBinder()
        {
            _binder = null;
        }

        public virtual void OnDestroy()
        {

        }
    }
}
