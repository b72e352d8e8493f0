// Stand-in for UnityEngine's Time, Debug, Application, Screen, SystemInfo, PlayerPrefs and small engine statics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float t, ut, dt, fixedT, timeScale_ = 1;
        internal static float levelLoaded;
        internal static bool inFixed;
        public static float time => inFixed ? fixedT : t;
        public static float unscaledTime => ut;
        /// <summary>
        /// Advances only by the steps given to BeginFrame, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => ut;
        public static double realtimeSinceStartupAsDouble => ut;
        public static float timeSinceLevelLoad => t - levelLoaded;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt * timeScale_;
        public static float unscaledDeltaTime => dt;
        /// <summary>
        /// Unity smooths this over recent frames; here it is deltaTime unchanged.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedTime => fixedT;
        public static float fixedUnscaledTime => fixedT;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get => timeScale_; set => timeScale_ = Math.Max(0, value); }
        public static int frameCount { get; private set; }
        public static int captureFramerate { get; set; }
        internal static void BeginFrame(float step) { frameCount++; dt = step; ut += step; t += step * timeScale_; }
        internal static void BeginFixed() { fixedT += fixedDeltaTime; inFixed = true; }
        internal static void Reset() { t = ut = dt = fixedT = levelLoaded = 0; timeScale_ = 1; frameCount = 0; fixedDeltaTime = 0.02f; inFixed = false; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static bool developerConsoleVisible { get; set; }
        static void Write(LogType type, object message)
        {
            var s = message?.ToString() ?? "Null";
            if (type == LogType.Log) Console.WriteLine(s); else Console.Error.WriteLine($"{type}: {s}");
            Application.Logged(s, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void LogAssertion(object message) => Write(LogType.Assert, message);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args)); }
        /// <summary>
        /// Empty here: nothing is drawn and Break pauses nothing, unlike Unity's editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0, bool depthTest = true) { }
        public static void Break() { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        /// <summary>
        /// The stack trace argument is always empty here, where Unity passes the trace, and the
        /// threaded event is raised on the logging thread right after the main one.
        /// </summary>
        internal static void Logged(string s, LogType type) { logMessageReceived?.Invoke(s, "", type); logMessageReceivedThreaded?.Invoke(s, "", type); }

        public static string dataPath => Path.GetFullPath(Headless.dataPath);
        public static string streamingAssetsPath => Headless.streamingAssetsPath ?? Path.Combine(dataPath, "StreamingAssets");
        public static string persistentDataPath => Directory.CreateDirectory(Path.GetFullPath(Headless.persistentDataPath)).FullName.TrimEnd('/', '\\');
        public static string temporaryCachePath => Directory.CreateDirectory(Headless.temporaryCachePath ?? Path.Combine(persistentDataPath, "cache")).FullName.TrimEnd('/', '\\');
        /// <summary>
        /// Settable here, and isEditor and isMobilePlatform follow it; in Unity this property is
        /// read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isPlaying => true;
        public static bool isFocused { get; internal set; } = true;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.headless.game";
        public static string bundleIdentifier => identifier;
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "";
        public static string unityVersion => "2019.4.0f1";
        public static readonly List<string> openedUrls = new List<string>();
        // A page on this machine is loaded as a browser would (redirects followed; reloaded, as a user would,
        // while a page it leads to is not up yet); others are only noted.
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("OpenURL " + url);
            if (Uri.TryCreate(url, UriKind.Absolute, out var page) && page.IsLoopback)
                System.Threading.Tasks.Task.Run(async () =>
                {
                    for (int i = 0; i < 50; i++)
                        try { await new System.Net.Http.HttpClient().GetAsync(page); return; }
                        catch (System.Net.Http.HttpRequestException) { await System.Threading.Tasks.Task.Delay(100); }
                });
        }
        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode)
        {
            // Unity's Quit ends the player; this only runs OnApplicationQuit handlers, the
            // quitting event and a prefs save, then sets a flag, so later calls return at once.
            if (Headless.QuitRequested) return;
            Headless.SendAll("OnApplicationQuit");
            quitting?.Invoke();
            PlayerPrefs.Save(); // Unity writes the prefs on quit
            Headless.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 320;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        /// <summary>
        /// The whole screen with no insets, and the refresh rate below is a fixed 60.
        /// </summary>
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
        /// <summary>
        /// The preferred refresh rate is ignored.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) => SetResolution(w, h, fullscreen);
    }
    public struct Resolution { public int width, height, refreshRate; }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class SystemInfo
    {
        /// <summary>
        /// A fresh GUID each time the process starts unless set, unlike Unity, which keeps one
        /// value per device.
        /// </summary>
        public static string deviceUniqueIdentifier { get; set; } = Guid.NewGuid().ToString("N");
        public static string deviceModel { get; set; } = "Headless";
        public static string deviceName { get; set; } = Environment.MachineName;
        /// <summary>
        /// Fixed values: always Handheld, 1024 MB of graphics memory and no vibration support.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static int graphicsMemorySize => 1024;
        public static int processorCount => Environment.ProcessorCount;
        public static string graphicsDeviceName => "Headless";
        public static bool supportsVibration => false;
    }

    public static class Handheld
    {
        public static int vibrations { get; private set; }
        public static void Vibrate() => vibrations++;
    }

    // Kept as one key=type:value line each in <persistentDataPath>/PlayerPrefs.txt.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        // Read again when the device's folder changes (the host or a test starting another device).
        static Dictionary<string, object> D
        {
            get
            {
                if (data != null && loadedFrom == FilePath) return data;
                loadedFrom = FilePath;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        var v = Uri.UnescapeDataString(p[2]);
                        data[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                return data;
            }
        }
        public static void SetInt(string key, int value) => D[key] = value;
        public static void SetFloat(string key, float value) => D[key] = value;
        public static void SetString(string key, string value) => D[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => D.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) => D.Remove(key);
        public static void DeleteAll() => D.Clear();
        public static void Save()
        {
            File.WriteAllLines(FilePath, D.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" +
                Uri.EscapeDataString(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        static readonly List<string> layers = new List<string>(names);
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            // An unknown name is added at the next free index (6 on first use) while fewer than 32
            // exist, so GetMask sets a bit for it; Unity returns -1 for names not defined in the
            // project.
            if (!layers.Contains(layerName) && layers.Count < 32) layers.Add(layerName);
            return layers.IndexOf(layerName);
        }
        public static string LayerToName(int layer) => layer >= 0 && layer < layers.Count ? layers[layer] : "";
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public struct SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };
        /// <summary>
        /// Unknown names are appended, and ID and layer value are the same index here, whereas
        /// Unity's IDs are unique numbers apart from the layer order.
        /// </summary>
        public static int NameToID(string name) { if (!names.Contains(name)) names.Add(name); return names.IndexOf(name); }
        public static int GetLayerValueFromName(string name) => NameToID(name);
        public static int GetLayerValueFromID(int id) => id;
        public static string IDToName(int id) => id >= 0 && id < names.Count ? names[id] : "";
    }
}
