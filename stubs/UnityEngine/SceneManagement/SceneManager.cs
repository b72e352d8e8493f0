// Stand-in for UnityEngine.SceneManagement: scenes hold root objects; loading unloads what isn't DontDestroyOnLoad and has the host build the scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        internal string name; internal int buildIndex = -1; internal bool isLoaded = true;
        internal readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData d) { data = d; }
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.isLoaded;
        public int handle => data?.GetHashCode() ?? 0;
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects() => data?.roots.ToArray() ?? new GameObject[0];
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static SceneData active = new SceneData { name = "" };
        internal static readonly SceneData ddolScene = new SceneData { name = "DontDestroyOnLoad" };
        internal static readonly List<SceneData> loaded = new List<SceneData> { active, ddolScene };
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        public static string[] buildScenes = new string[0];

        public static Scene GetActiveScene() => new Scene(active);

        static string NameOf(int index) => index >= 0 && index < buildScenes.Length ? buildScenes[index] : index.ToString();
        /// <summary>
        /// Any name is queued, even one absent from buildScenes, which then loads with build index
        /// -1; an out-of-range index becomes its own number as the name. Unity reports an error for
        /// a scene missing from the build settings.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => pending.Add((sceneName, mode, null));
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        static void Unload(SceneData s)
        {
            foreach (var go in s.roots.ToArray()) Headless.DestroyNow(go);
            s.isLoaded = false; loaded.Remove(s);
        }

        internal static void ProcessPending()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.op != null && !p.op.allowSceneActivation) { p.op.progress_ = 0.9f; continue; }
                pending.Remove(p);
                var s = new SceneData { name = p.name, buildIndex = Array.IndexOf(buildScenes, p.name) };
                if (p.mode == LoadSceneMode.Single)
                    foreach (var old in loaded.Where(x => x != ddolScene).ToArray()) Unload(old);
                loaded.Insert(loaded.Count - 1, s);
                var keep = p.mode == LoadSceneMode.Single ? s : active;
                active = s;
                Headless.SceneBuilder?.Invoke(p.name);
                active = keep;
                Time.levelLoaded = Time.time;
                p.op?.Finish();
            }
        }

        internal static void Reset()
        {
            pending.Clear(); loaded.Clear(); ddolScene.roots.Clear();
            active = new SceneData { name = "" };
            loaded.Add(active); loaded.Add(ddolScene);
        }
    }
}
