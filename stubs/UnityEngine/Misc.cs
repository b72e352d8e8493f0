// Stand-in for UnityEngine's Gizmos, immediate-mode GUI (headless: nothing is drawn or clicked), Network, AndroidJava* (answering as a device), Profiler (samples aren't kept).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12, Ignore = 11 }
    public sealed class Event
    {
        public static Event current { get; set; }
        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public bool shift { get; set; }
        public bool control { get; set; }
        public bool alt { get; set; }
        public bool isMouse => type <= EventType.MouseDrag;
        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
        public bool isScrollWheel => type == EventType.ScrollWheel;
        public void Use() => type = EventType.Used;
    }

    public sealed class GUIContent
    {
        public string text { get; set; } = "";
        public Texture image { get; set; }
        public string tooltip { get; set; } = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(Texture image) { this.image = image; }
        public static GUIContent none => new GUIContent();
    }
    public sealed class GUIStyle
    {
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText; }
    }
    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle window { get; set; } = new GUIStyle();
    }
    public sealed class GUILayoutOption { internal readonly string kind; internal readonly float value; internal GUILayoutOption(string k, float v) { kind = k; value = v; } }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) => false;
        public static bool Button(Rect position, string text, GUIStyle style) => false;
        public static string TextField(Rect position, string text) => text;
    }
    public static class GUILayout
    {
        public static GUILayoutOption Width(float w) => new GUILayoutOption("w", w);
        public static GUILayoutOption Height(float h) => new GUILayoutOption("h", h);
        public static GUILayoutOption ExpandWidth(bool e) => new GUILayoutOption("ew", e ? 1 : 0);
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => false;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
    }

    public struct NetworkPlayer
    {
        public string ipAddress => Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a))?.ToString() ?? "127.0.0.1";
    }
    public static class Network
    {
        public static NetworkPlayer player => new NetworkPlayer();
    }

    // Off Android there is no JVM: the bridge answers the calls the game makes as an Android device with storage room
    // and every permission granted; any other call throws, as a missing Java method does.
    public class AndroidJavaObject : IDisposable
    {
        readonly string name;
        readonly object value;
        /// <summary>
        /// Only the class name and the first argument are kept, and no Java object is made. For
        /// "java.io.File", getAbsolutePath later returns that first argument.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { name = className; value = args?.FirstOrDefault(); }
        protected AndroidJavaObject() { }
        /// <summary>
        /// Answers depend only on the class name and the member, never on the call's arguments.
        /// versionCode is built from Application.version with three decimal digits per part, so
        /// "1.2.3" gives 1002003. A part that isn't a number throws FormatException.
        /// </summary>
        object Answer(string member) => (name, member) switch
        {
            (_, "hasPermission") => true,
            (_, "requestPermission") => null,
            ("android.os.Environment", "getExternalStorageState") => "mounted",
            ("android.os.Environment", "getExternalStorageDirectory") => new AndroidJavaObject("java.io.File", Application.persistentDataPath),
            ("java.io.File", "getAbsolutePath") => value,
            ("com.unity3d.player.UnityPlayer", "currentActivity") => new AndroidJavaObject("android.app.Activity"),
            ("android.app.Activity", "getPackageName") => Application.identifier,
            ("android.app.Activity", "getPackageManager") => new AndroidJavaObject("android.content.pm.PackageManager"),
            ("android.content.pm.PackageManager", "getPackageInfo") => new AndroidJavaObject("android.content.pm.PackageInfo"),
            ("android.content.pm.PackageInfo", "versionCode") => Application.version.Split('.').Aggregate(0, (a, p) => a * 1000 + int.Parse(p)),
            ("android.app.Activity", "GetSDCardBlockSize") => 4096L,
            ("android.app.Activity", "GetSDCardAvailableBlockCount") => new System.IO.DriveInfo(Application.persistentDataPath).AvailableFreeSpace / 4096,
            _ => throw new Exception("AndroidJavaException: java.lang.NoSuchMethodError: " + name + "." + member),
        };
        public void Call(string methodName, params object[] args) => Answer(methodName);
        public T Call<T>(string methodName, params object[] args) => (T)Answer(methodName);
        public T Get<T>(string fieldName) => (T)Answer(fieldName);
        public void CallStatic(string methodName, params object[] args) => Answer(methodName);
        public T CallStatic<T>(string methodName, params object[] args) => (T)Answer(methodName);
        public T GetStatic<T>(string fieldName) => (T)Answer(fieldName);
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}
