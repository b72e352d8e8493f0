using System.Collections.Generic;
using System.Diagnostics;

namespace SelbeRix
{
    /// <summary>
    /// Times named spans: End logs how long ago Begin was called with the same name.
    /// </summary>
    public static class PerformanceHelper
    {
        private static readonly Dictionary<string, Stopwatch> s_Watches = new Dictionary<string, Stopwatch>();

        public static void Begin(string name)
        {
            s_Watches[name] = Stopwatch.StartNew();
        }

        public static void End(string name)
        {
            Stopwatch watch;
            if (!s_Watches.TryGetValue(name, out watch))
            {
                return;
            }
            s_Watches.Remove(name);
            DebugWrapper.GetInstance().LogFormat("[Performance] {0}: {1} ms", name, watch.ElapsedMilliseconds);
        }
    }
}
