/*
 * Creates one shared instance per T on the first GetInstance call and keeps it until
 * ReleaseInstance drops the reference, after which the next GetInstance builds a fresh one. The
 * virtual lifecycle hooks are empty defaults for subclasses to override.
 */
using System;

namespace SelbeRix
{
    // 这个泛型类是所有逻辑单例的基类
    public class LogicSingleton<T> where T : class, new()
    {
        private static T s_Instance;

        public static T instance { get { return GetInstance(); } }

        public static T GetInstance()
        {
            if (s_Instance == null)
            {
                // The new() constraint lets Activator build T through its parameterless
                // constructor.
                s_Instance = Activator.CreateInstance<T>();
            }
            return s_Instance;
        }

        public static void ReleaseInstance()
        {
            if (s_Instance == null)
            {
                return;
            }
            s_Instance = null;
        }

        public virtual void InitLogic()
        {
        }

        public virtual void UpdateLogic()
        {
        }

        public virtual void ReleaseLogic()
        {
        }
    }
}
