// Stand-in for UnityEngine's asset types: ScriptableObject, TextAsset and blank placeholders for art, audio, fonts, shaders, materials.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string className) => CreateInstance(Serial.FindType(className));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Awaken();
            return so;
        }
        internal void Awaken() { Call("Awake"); Call("OnEnable"); }
        void Call(string m)
        {
            for (var t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                var mi = t.GetMethod(m, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (mi != null) { try { mi.Invoke(this, null); } catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); } return; }
            }
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? data.Skip(3).ToArray() : data);
        public byte[] bytes => data;
        public long dataSize => data.Length;
        public override string ToString() => text;
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47, ASTC_4x4 = 48 }
    public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, Shadowmap, RGB565, ARGB4444, ARGB1555, Default, ARGB2101010, DefaultHDR }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public Vector2 texelSize => new Vector2(width == 0 ? 0 : 1f / width, height == 0 ? 0 : 1f / height);
    }

    // Holds its pixels (bottom row first, as Unity); a placeholder from Resources is 4x4 clear.
    public class Texture2D : Texture
    {
        Color32[] pixels;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
            pixels = Enumerable.Repeat(new Color32(205, 205, 205, 255), width * height).ToArray();
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "UnityWhite" }.Fill(new Color32(255, 255, 255, 255));
        public static Texture2D blackTexture => new Texture2D(4, 4) { name = "UnityBlack" }.Fill(new Color32(0, 0, 0, 255));
        internal Texture2D Fill(Color32 c) { for (int i = 0; i < pixels.Length; i++) pixels[i] = c; return this; }
        /// <summary>
        /// Always true in this stub, unlike Unity, where it depends on the texture's import
        /// settings and on whether Apply was called with makeNoLongerReadable.
        /// </summary>
        public bool isReadable => true;
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        /// <summary>
        /// Returns the single nearest pixel with no blending, unlike Unity, which interpolates
        /// between the surrounding texels.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * width), (int)(v * height));
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() => GetPixels(0, 0, width, height);
        public Color[] GetPixels(int x, int y, int w, int h)
        {
            var r = new Color[w * h];
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j);
            return r;
        }
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
        public void SetPixels(int x, int y, int w, int h, Color[] colors) { for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]); }
        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();
        /// <summary>
        /// Does nothing in this stub, whereas Unity uploads the changed pixels to the GPU here.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        public bool Resize(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; return true; }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var rt = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    SetPixel(destX + i, destY + j, rt != null ? rt.pixels.GetPixel((int)source.x + i, (int)source.y + j) : Color.black);
        }
        /// <summary>
        /// Always packs four bytes per pixel in RGBA order whatever format holds, unlike Unity,
        /// which lays the data out in the texture's own format.
        /// </summary>
        public byte[] GetRawTextureData() { var b = new byte[pixels.Length * 4]; for (int i = 0; i < pixels.Length; i++) { b[i * 4] = pixels[i].r; b[i * 4 + 1] = pixels[i].g; b[i * 4 + 2] = pixels[i].b; b[i * 4 + 3] = pixels[i].a; } return b; }
        public byte[] EncodeToPNG() => ImageCodec.Png(width, height, pixels);
        public byte[] EncodeToJPG(int quality = 75) => ImageCodec.Jpg(width, height, pixels, quality);
        /// <summary>
        /// Reads only the width and height from the data and sets every pixel to gray, unlike
        /// Unity, which decodes the image's actual pixels.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (!ImageCodec.Size(data, out int w, out int h)) return false;
            width = w; height = h; pixels = new Color32[w * h];
            Fill(new Color32(205, 205, 205, 255));
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        internal Texture2D pixels;
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool useMipMap { get; set; }
        public int antiAliasing { get; set; } = 1;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
            pixels = new Texture2D(Math.Max(width, 1), Math.Max(height, 1)).Fill(new Color32(0, 0, 0, 0));
        }
        public bool Create() => true;
        public void Release() { }
        public bool IsCreated() => true;
        public void DiscardContents() { }
        /// <summary>
        /// Each call makes a new texture and ReleaseTemporary does nothing, unlike Unity, which
        /// hands textures out from a shared pool and takes them back.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public enum SpriteMeshType { FullRect, Tight }
    public enum SpritePackingMode { Tight, Rectangle }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 textureRectOffset => Vector2.zero;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Vector4 border { get; private set; }
        public bool packed => false;
        public Bounds bounds => new Bounds((new Vector2(rect.width / 2, rect.height / 2) - pivot) / pixelsPerUnit, new Vector3(rect.width, rect.height) / pixelsPerUnit);
        /// <summary>
        /// Always the full-texture corners, unlike Unity, where the coordinates follow the sprite's
        /// rect within its texture.
        /// </summary>
        public Vector2[] uv => new[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border };
        internal static Sprite Placeholder(string name)
        {
            var t = new Texture2D(4, 4) { name = name };
            var s = Create(t, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        public int maximumLOD { get; set; }
        public bool isSupported => true;
        /// <summary>
        /// Any name yields a shader, which is made and cached on first request, unlike Unity, which
        /// returns null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name) { if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name }; return s; }
        public static int PropertyToID(string name) => Animator.StringToHash(name);
        public static void SetGlobalVector(string name, Vector4 value) => globals[name] = value;
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static void SetGlobalColor(string name, Color value) => globals[name] = value;
        public static void SetGlobalTexture(string name, Texture value) => globals[name] = value;
        public static Vector4 GetGlobalVector(string name) => globals.TryGetValue(name, out var v) && v is Vector4 x ? x : Vector4.zero;
        public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out var v) && v is float x ? x : 0;
    }

    // Keeps the properties set on it; a property never set reads as Unity's default.
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader; renderQueue = source.renderQueue; name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
            keywords.UnionWith(source.keywords);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public string[] shaderKeywords { get => keywords.ToArray(); set { keywords.Clear(); keywords.UnionWith(value); } }
        T Get<T>(string n, T def) => props.TryGetValue(n, out var v) && v is T t ? t : def;
        /// <summary>
        /// True only once the property has been set on this material, unlike Unity, which answers
        /// from the shader's declared properties.
        /// </summary>
        public bool HasProperty(string n) => props.ContainsKey(n);
        public void SetFloat(string n, float v) => props[n] = v;
        /// <summary>
        /// Values set by integer ID are stored under their own keys, so they are not seen by name
        /// and vice versa, unlike Unity, where both address one property.
        /// </summary>
        public void SetFloat(int id, float v) => props["#" + id] = v;
        public void SetInt(string n, int v) => props[n] = (float)v;
        public void SetColor(string n, Color v) => props[n] = v;
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public void SetTexture(string n, Texture v) => props[n] = v;
        public void SetTextureOffset(string n, Vector2 v) => props[n + "_ST.offset"] = v;
        public void SetTextureScale(string n, Vector2 v) => props[n + "_ST.scale"] = v;
        public void SetMatrix(string n, Matrix4x4 v) => props[n] = v;
        public float GetFloat(string n) => Get(n, 0f);
        public float GetFloat(int id) => Get("#" + id, 0f);
        public int GetInt(string n) => (int)Get(n, 0f);
        public Color GetColor(string n) => Get(n, Color.white);
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public Vector2 GetTextureOffset(string n) => Get(n + "_ST.offset", Vector2.zero);
        public Vector2 GetTextureScale(string n) => Get(n + "_ST.scale", Vector2.one);
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);
        public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.props) props[kv.Key] = kv.Value; }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public int fontSize => 16;
        public bool dynamic => true;
    }

    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
    // A silent clip; a placeholder lasts one second.
    public sealed class AudioClip : Object
    {
        public float length => frequency == 0 ? 0 : (float)samples / frequency;
        public int samples { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        /// <summary>
        /// Assigning triangles leaves bounds unchanged here, unlike Unity, which recalculates the
        /// bounds on that assignment.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
    }
}
