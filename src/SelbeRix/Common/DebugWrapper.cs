using UnityEngine;

// The game's log: every message goes to Unity's Debug log.
public class DebugWrapper : SingletonBase<DebugWrapper>
{
    public void Log(object message, Object context = null)
    {
        Debug.Log(message, context);
    }

    public void LogFormat(string format, params object[] args)
    {
        Debug.Log(string.Format(format, args));
    }

    public void LogWarning(object message, Object context = null)
    {
        Debug.LogWarning(message, context);
    }

    public void LogError(object message, Object context = null)
    {
        Debug.LogError(message, context);
    }

    public void LogErrorFormat(string format, params object[] args)
    {
        Debug.LogError(string.Format(format, args));
    }
}

namespace SelbeRix.Common
{
    public static class DebugUtils
    {
        private static GameObject s_Root;

        /// <summary>
        /// Called once by GameManager on its own object; from then on an exception that nothing
        /// caught is written to the log before the process ends.
        /// </summary>
        public static void Init(GameObject root)
        {
            if (s_Root != null)
            {
                return;
            }
            s_Root = root;
            System.AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
                DebugWrapper.GetInstance().LogError(e.ExceptionObject, s_Root);
        }
    }
}
