// Stand-in for UnityEngine.Resources, ResourceRequest, AssetBundle(+Manifest, requests): the one plain asset format (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine.U2D;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object asset_;
        public Object asset => asset_;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] order = { ".prefab", ".asset", ".spriteatlas", ".controller", ".anim", ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static string Root => Path.Combine(Application.dataPath, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            var key = path + "|" + type.FullName;
            if (cache.TryGetValue(key, out var hit) && hit) return hit;
            var full = Path.Combine(Root, path);
            string file = null;
            var dir = Path.GetDirectoryName(full);
            if (Directory.Exists(dir))
            {
                var files = Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), Path.GetFileName(full), StringComparison.OrdinalIgnoreCase)).ToList();
                file = order.Select(e => files.FirstOrDefault(f => Path.GetExtension(f).ToLowerInvariant() == e)).FirstOrDefault(f => f != null && AssetReader.Fits(Path.GetExtension(f), type)) ?? files.FirstOrDefault();
            }
            var obj = AssetReader.Read(file == null ? "" : Path.GetExtension(file), file == null ? null : (Func<byte[]>)(() => File.ReadAllBytes(file)), type, Path.GetFileName(path));
            if (obj != null) cache[key] = obj;
            return obj;
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// Loads synchronously through Load and finishes the request before returning, unlike
        /// Unity, where the request completes later in the background.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { asset_ = Load(path, type) };
            r.Finish();
            return r;
        }
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).OfType<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path);
            // A path that names a file rather than a folder gives an empty array here, unlike
            // Unity, which returns the asset at that path.
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta"))
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/')).Distinct()
                .Select(p => Load(p, type)).Where(o => o != null).ToArray();
        }
        /// <summary>
        /// Only drops the cache entries that hold this object, so a later Load of the same path
        /// builds a new instance; Unity instead frees the asset's data from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { foreach (var k in cache.Where(kv => kv.Value == assetToUnload).Select(kv => kv.Key).ToList()) cache.Remove(k); }
        /// <summary>
        /// Empties the whole cache, including assets still in use, and finishes the operation at
        /// once; Unity unloads only assets nothing references and completes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            cache.Clear();
            var op = new AsyncOperation(); op.Finish();
            return op;
        }
    }

    // Turns one stored asset (a file in Resources or an entry of a bundle) into an object of the asked type.
    static class AssetReader
    {
        static readonly string[] text = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Type[] art = { typeof(Texture), typeof(Sprite), typeof(AudioClip), typeof(Font), typeof(Material), typeof(Shader), typeof(Mesh), typeof(SpriteAtlas), typeof(AnimationClip), typeof(RuntimeAnimatorController) };

        internal static bool Fits(string ext, Type type)
        {
            ext = ext.ToLowerInvariant();
            if (ext == ".prefab") return type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type);
            if (ext == ".asset") return type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(ScriptableObject);
            if (ext == ".spriteatlas") return type.IsAssignableFrom(typeof(SpriteAtlas));
            if (ext == ".controller") return type.IsAssignableFrom(typeof(RuntimeAnimatorController));
            if (ext == ".anim") return type.IsAssignableFrom(typeof(AnimationClip));
            if (text.Contains(ext)) return type.IsAssignableFrom(typeof(TextAsset));
            return false;
        }

        internal static Object Read(string ext, Func<byte[]> bytes, Type type, string name)
        {
            ext = ext.ToLowerInvariant();
            if (bytes != null && Fits(ext, type))
            {
                if (text.Contains(ext)) return new TextAsset(bytes()) { name = name };
                var json = JsonNode.Parse(Encoding.UTF8.GetString(bytes()).TrimStart('\uFEFF')) as JsonObject;
                if (ext == ".prefab")
                {
                    var go = Prefab.Build(json, name);
                    return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
                }
                if (ext == ".controller") { var c = new RuntimeAnimatorController { name = name }; Serial.ReadInto(c, json, null); return c; }
                if (ext == ".anim") { var c = new AnimationClip { name = name }; Serial.ReadInto(c, json, null, true); return c; }
                if (ext == ".spriteatlas") return new SpriteAtlas { name = name, names = json["sprites"]?.AsArray().Select(n => n.GetValue<string>()).ToList() };
                return ReadAsset(json, type, name);
            }
            // With no file, or a file that does not fit the asked type, types such as Texture,
            // Sprite, AudioClip or Material get a placeholder object instead of null, unlike
            // Unity's Load, which returns null for a missing asset.
            return art.Any(a => a.IsAssignableFrom(type)) ? Placeholder(type, name) : null;
        }

        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(Sprite)) return Sprite.Placeholder(name);
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
            if (type == typeof(Shader)) return Shader.Find(name);
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }

        // A ScriptableObject: its fields as JSON; "$type" names the class when the caller asks for a base type.
        // Inline objects with "$id" can be referred to as "#id" anywhere in the same file; other strings are Resources paths.
        internal static Object ReadAsset(JsonObject json, Type type, string name)
        {
            var ids = new Dictionary<string, Object>();
            void Scan(JsonNode n)
            {
                if (n is JsonObject o)
                {
                    if (o["$id"] != null && o["$type"] != null) { var t = Serial.FindType(o["$type"].GetValue<string>()); if (t != null) ids[o["$id"].GetValue<string>()] = (Object)Activator.CreateInstance(t, true); }
                    foreach (var kv in o) Scan(kv.Value);
                }
                else if (n is JsonArray a) foreach (var x in a) Scan(x);
            }
            Scan(json);
            var made = new List<ScriptableObject>();
            object Refs(JsonNode n, Type t)
            {
                if (n is JsonValue v && v.GetValueKind() == System.Text.Json.JsonValueKind.String)
                {
                    var s = v.GetValue<string>();
                    return s.StartsWith("#") ? (ids.TryGetValue(s.Substring(1), out var r) ? r : null) : Resources.Load(s, t);
                }
                if (!(n is JsonObject o) || o["instanceID"] != null) return null;
                var target = o["$id"] != null && ids.TryGetValue(o["$id"].GetValue<string>(), out var pre) ? pre : Make(o, t);
                if (target == null) return null;
                Fill(target, o);
                return target;
            }
            Object Make(JsonObject o, Type t)
            {
                var tt = o["$type"] != null ? Serial.FindType(o["$type"].GetValue<string>()) : t;
                return tt == null || tt.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(tt) ? null : (Object)Activator.CreateInstance(tt, true);
            }
            void Fill(Object target, JsonObject o)
            {
                if (o["name"] != null && Serial.Fields(target.GetType()).All(f => f.Name != "name")) target.name = o["name"].GetValue<string>();
                Serial.ReadInto(target, o, Refs);
                if (target is ScriptableObject so) made.Add(so);
            }
            var root = Make(json, type);
            if (root == null) return null;
            root.name = name;
            Fill(root, json);
            foreach (var so in made) so.Awaken();
            return root;
        }
    }

    // Prefab JSON: {"name", "active", "tag", "layer", "components": [{"type": ..., field or property values}], "children": [...]}.
    // A reference field names an object of the prefab by its path from the root ("" is the root); other strings are Resources paths.
    static class Prefab
    {
        internal static GameObject Build(JsonObject json, string name)
        {
            var pending = new List<(object target, JsonObject values)>();
            bool was = Headless.buildingAsset;
            Headless.buildingAsset = true;
            GameObject root;
            try { root = Make(json, null, pending); }
            finally { Headless.buildingAsset = was; }
            root.name = name;
            object Refs(JsonNode n, Type t)
            {
                if (!(n is JsonValue v) || v.GetValueKind() != System.Text.Json.JsonValueKind.String) return null;
                var s = v.GetValue<string>();
                var tr = s == "" || s == "." ? root.transform : root.transform.Find(s);
                if (tr != null && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t == typeof(Object)))
                    return t == typeof(GameObject) || t == typeof(Object) ? tr.gameObject : (object)tr.gameObject.GetComponent(t);
                return Resources.Load(s, t);
            }
            foreach (var (target, values) in pending) Serial.ReadInto(target, values, Refs, true);
            return root;
        }

        static GameObject Make(JsonObject j, Transform parent, List<(object, JsonObject)> pending)
        {
            var comps = j["components"]?.AsArray() ?? new JsonArray();
            var types = comps.Select(c => Serial.FindType(c["type"]?.GetValue<string>() ?? "") ?? throw new ArgumentException("prefab: unknown component type " + c["type"])).ToList();
            var go = new GameObject(j["name"]?.GetValue<string>() ?? "GameObject", types.Where(t => typeof(Transform).IsAssignableFrom(t)).ToArray());
            if (parent != null) go.transform.SetParent(parent, false);
            if (j["tag"] != null) go.tag = j["tag"].GetValue<string>();
            if (j["layer"] != null) go.layer = j["layer"].GetValue<int>();
            var used = new HashSet<Component>();
            for (int i = 0; i < types.Count; i++)
            {
                var c = go.components.FirstOrDefault(x => x.GetType() == types[i] && !used.Contains(x)) ?? go.AddComponent(types[i]);
                used.Add(c);
                var values = new JsonObject();
                foreach (var kv in comps[i].AsObject()) if (kv.Key != "type") values[kv.Key] = kv.Value?.DeepClone();
                pending.Add((c, values));
            }
            foreach (var ch in j["children"]?.AsArray() ?? new JsonArray()) Make(ch.AsObject(), go.transform, pending);
            if (j["active"] != null && !j["active"].GetValue<bool>()) go.SetActive(false);
            return go;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;
        public AssetBundle assetBundle => bundle;
    }
    public class AssetBundleRequest : ResourceRequest
    {
        internal Object[] all;
        public new Object asset => asset_;
        public Object[] allAssets => all;
    }

    public struct Hash128
    {
        readonly string hash;
        public Hash128(string h) { hash = h; }
        /// <summary>
        /// Keeps the given text as the hash without reading it as hex, whereas Unity parses the hex
        /// digits into a 128-bit value.
        /// </summary>
        public static Hash128 Parse(string h) => new Hash128(h);
        public bool isValid => !string.IsNullOrEmpty(hash);
        public override string ToString() => hash ?? "00000000000000000000000000000000";
    }

    // A bundle file: {"assets": {"<asset path or name>": <the asset as Resources stores it: JSON object, or a string for text>}}.
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loadedBundles = new List<AssetBundle>();
        JsonObject assets;
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return LoadFromMemory(File.ReadAllBytes(path), Path.GetFileName(path));
        }
        /// <summary>
        /// The crc and offset arguments are ignored, whereas Unity checks a non-zero CRC against
        /// the data and starts reading at offset.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset = 0) => LoadFromFile(path);
        /// <summary>
        /// Loads synchronously and finishes the request before returning, unlike Unity's background
        /// load.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { var r = new AssetBundleCreateRequest { bundle = LoadFromFile(path) }; r.Finish(); return r; }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset = 0) => LoadFromFileAsync(path);
        public static AssetBundle LoadFromMemory(byte[] binary) => LoadFromMemory(binary, "");
        static AssetBundle LoadFromMemory(byte[] binary, string name)
        {
            var b = new AssetBundle { name = name, assets = (JsonNode.Parse(Encoding.UTF8.GetString(binary).TrimStart('\uFEFF')) as JsonObject)?["assets"]?.AsObject() ?? new JsonObject() };
            loadedBundles.Add(b);
            return b;
        }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { var r = new AssetBundleCreateRequest { bundle = LoadFromMemory(binary) }; r.Finish(); return r; }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => loadedBundles.ToArray();

        /// <summary>
        /// Fixed values: no bundle here holds scenes, whereas Unity reports true and lists the
        /// scene paths for a scene bundle.
        /// </summary>
        public bool isStreamedSceneAssetBundle => false;
        public string[] GetAllAssetNames() => assets.Select(kv => kv.Key).ToArray();
        public string[] GetAllScenePaths() => new string[0];
        string Key(string n) => assets.Select(kv => kv.Key).FirstOrDefault(k => string.Equals(k, n, StringComparison.OrdinalIgnoreCase))
            ?? assets.Select(kv => kv.Key).FirstOrDefault(k => string.Equals(Path.GetFileNameWithoutExtension(k), n, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(k), n, StringComparison.OrdinalIgnoreCase));
        public bool Contains(string n) => Key(n) != null;

        public Object LoadAsset(string n) => LoadAsset(n, typeof(Object));
        public T LoadAsset<T>(string n) where T : Object => LoadAsset(n, typeof(T)) as T;
        public Object LoadAsset(string n, Type type)
        {
            var k = Key(n);
            if (k == null) return null;
            if (loaded.TryGetValue(k + "|" + type.FullName, out var hit) && hit) return hit;
            var node = assets[k];
            Object o;
            if (type == typeof(AssetBundleManifest)) o = AssetBundleManifest.From(node as JsonObject);
            else o = AssetReader.Read(Path.GetExtension(k), node == null ? null : (Func<byte[]>)(() => Encoding.UTF8.GetBytes(node is JsonValue v ? v.ToString() : node.ToJsonString())), type, Path.GetFileNameWithoutExtension(k));
            if (o != null) loaded[k + "|" + type.FullName] = o;
            return o;
        }
        public AssetBundleRequest LoadAssetAsync(string n) => LoadAssetAsync(n, typeof(Object));
        public AssetBundleRequest LoadAssetAsync<T>(string n) => LoadAssetAsync(n, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string n, Type type) { var a = LoadAsset(n, type); var r = new AssetBundleRequest { asset_ = a, all = a ? new[] { a } : new Object[0] }; r.Finish(); return r; }
        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).Cast<T>().ToArray();
        public Object[] LoadAllAssets(Type type) => assets.Select(kv => LoadAsset(kv.Key, type)).Where(o => o != null && type.IsInstanceOfType(o)).ToArray();
        public AssetBundleRequest LoadAllAssetsAsync() => LoadAllAssetsAsync(typeof(Object));
        public AssetBundleRequest LoadAllAssetsAsync<T>() => LoadAllAssetsAsync(typeof(T));
        public AssetBundleRequest LoadAllAssetsAsync(Type type) { var all = LoadAllAssets(type); var r = new AssetBundleRequest { asset_ = all.FirstOrDefault(), all = all }; r.Finish(); return r; }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in loaded.Values) if (!(o is GameObject) || o) Headless.DestroyNow(o);
            loaded.Clear(); loadedBundles.Remove(this); destroyed = true;
        }
    }

    // Manifest asset: {"bundles": {"<bundle>": ["<direct dependency>", ...]}, "hashes": {"<bundle>": "<hash>"}}.
    public class AssetBundleManifest : Object
    {
        Dictionary<string, string[]> deps = new Dictionary<string, string[]>();
        Dictionary<string, string> hashes = new Dictionary<string, string>();
        internal static AssetBundleManifest From(JsonObject j)
        {
            var m = new AssetBundleManifest { name = "AssetBundleManifest" };
            foreach (var kv in j?["bundles"]?.AsObject() ?? new JsonObject()) m.deps[kv.Key] = kv.Value?.AsArray().Select(x => x.GetValue<string>()).ToArray() ?? new string[0];
            foreach (var kv in j?["hashes"]?.AsObject() ?? new JsonObject()) m.hashes[kv.Key] = kv.Value?.GetValue<string>();
            return m;
        }
        public string[] GetAllAssetBundles() => deps.Keys.ToArray();
        public string[] GetDirectDependencies(string assetBundleName) => deps.TryGetValue(assetBundleName, out var d) ? d.ToArray() : new string[0];
        public string[] GetAllDependencies(string assetBundleName)
        {
            var seen = new List<string>(); var todo = new Stack<string>(GetDirectDependencies(assetBundleName));
            while (todo.Count > 0) { var d = todo.Pop(); if (d == assetBundleName || seen.Contains(d)) continue; seen.Add(d); foreach (var x in GetDirectDependencies(d)) todo.Push(x); }
            return seen.ToArray();
        }
        public Hash128 GetAssetBundleHash(string assetBundleName) => new Hash128(hashes.TryGetValue(assetBundleName, out var h) ? h : null);
    }
}
