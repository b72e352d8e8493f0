// Stand-in for Unity's serializer: the field rules, deep copy for Instantiate, JSON for JsonUtility and the plain asset format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.Serialization;

namespace UnityEngine
{
    static class Serial
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] engineOwned = { typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };

        internal static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        // Unity's rules: public or [SerializeField] instance fields, not [NonSerialized]/readonly; stand-in types keep all their state fields.
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (engineOwned.Contains(t)) continue;
                bool engine = IsEngineType(t);
                foreach (var fi in t.GetFields(All))
                {
                    if (fi.IsNotSerialized || typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
                    if (engine) { list.Add(fi); continue; }
                    if (fi.IsInitOnly || !(fi.IsPublic || fi.IsDefined(typeof(SerializeField))) || !CanSerialize(fi.FieldType)) continue;
                    list.Add(fi);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        internal static Type ElementOf(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);
        internal static bool CanSerialize(Type t, bool inCollection = false)
        {
            if (Plain(t) || typeof(Object).IsAssignableFrom(t)) return true;
            if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t)) { var e = ElementOf(t); return !inCollection && !e.IsArray && !IsList(e) && CanSerialize(e, true); }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsPointer || t == typeof(object)) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
            return t.IsSerializable || IsEngineType(t) && t.IsValueType;
        }

        // Deep copy for Instantiate; references to objects inside the clone are remapped through map.
        internal static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out var c) ? c : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                    return na;
                case IDictionary d:
                    var nd = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in d) nd[Copy(e.Key, map)] = Copy(e.Value, map);
                    return nd;
                case Delegate _: return null;
                case IEnumerable l when v.GetType().IsGenericType && v.GetType().GetMethod("Add") is MethodInfo add && add.GetParameters().Length == 1:
                    var nl = Activator.CreateInstance(v.GetType());
                    foreach (var e in l) if (!(e is Delegate)) add.Invoke(nl, new[] { Copy(e, map) });
                    return nl;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || !(t.IsSerializable || IsEngineType(t))) return v;
            var n = t.IsValueType ? v : New(t);
            CopyFields(v, n, map);
            return n;
        }
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }
        internal static object New(Type t) => t == typeof(string) ? "" : t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);

        // JSON: Unity's JsonUtility field rules; Object references go through refs (null for JsonUtility).
        internal static JsonNode ToNode(object v, Type t)
        {
            if (v == null) return typeof(Object).IsAssignableFrom(t) ? new JsonObject { ["instanceID"] = 0 } : t == typeof(string) ? JsonValue.Create("") : CanSerialize(t) && !t.IsArray && !IsList(t) ? ToNode(New(t), t) : new JsonArray();
            switch (v)
            {
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return JsonValue.Create(Convert.ToInt64(e));
                case float f: return JsonValue.Create(f);
                case double d: return JsonValue.Create(d);
                case Object o: return new JsonObject { ["instanceID"] = o.GetInstanceID() };
                case IList l when t.IsArray || IsList(t):
                    var a = new JsonArray();
                    foreach (var e in l) a.Add(ToNode(e, ElementOf(t)));
                    return a;
            }
            if (t.IsPrimitive) return JsonValue.Create(Convert.ToDecimal(v));
            var obj = new JsonObject();
            foreach (var f in JsonFields(v.GetType())) obj[f.Name] = ToNode(f.GetValue(v), f.FieldType);
            return obj;
        }
        static IEnumerable<FieldInfo> JsonFields(Type t) => Fields(t).Where(f => IsEngineType(f.DeclaringType) ? f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.IsValueType : true);

        internal static void ReadInto(object target, JsonObject obj, Func<JsonNode, Type, object> refs, bool properties = false)
        {
            var type = target.GetType();
            foreach (var kv in obj)
            {
                var f = Fields(type).FirstOrDefault(x => x.Name == kv.Key) ?? Fields(type).FirstOrDefault(x => x.GetCustomAttributes<FormerlySerializedAsAttribute>().Any(a => a.oldName == kv.Key));
                if (f != null) { f.SetValue(target, FromNode(kv.Value, f.FieldType, f.GetValue(target), refs)); continue; }
                if (!properties) continue;
                var p = type.GetProperty(kv.Key, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.CanWrite) p.SetValue(target, FromNode(kv.Value, p.PropertyType, p.CanRead ? p.GetValue(target) : null, refs));
            }
        }
        internal static object FromNode(JsonNode n, Type t, object existing, Func<JsonNode, Type, object> refs)
        {
            if (typeof(Object).IsAssignableFrom(t)) return n == null ? null : refs?.Invoke(n, t);
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return n is JsonValue sv ? sv.ToString() : n.ToJsonString();
            if (t.IsEnum) return n.GetValueKind() == JsonValueKind.String ? Enum.Parse(t, n.GetValue<string>(), true) : Enum.ToObject(t, n.GetValue<long>());
            if (t == typeof(bool)) return n.GetValueKind() == JsonValueKind.Number ? n.GetValue<double>() != 0 : n.GetValue<bool>();
            if (t.IsPrimitive) return Convert.ChangeType(n.GetValueKind() == JsonValueKind.String ? (object)n.GetValue<string>() : n.GetValue<double>(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (t.IsArray || IsList(t))
            {
                var e = ElementOf(t);
                var items = (n as JsonArray ?? new JsonArray()).Select(x => FromNode(x, e, null, refs)).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(e, items.Count); for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t); foreach (var x in items) l.Add(x); return l;
            }
            if (!(n is JsonObject o)) return existing;
            var r = existing ?? New(t);
            ReadInto(r, o, refs);
            return r;
        }

        static Dictionary<string, Type> types;
        internal static Type FindType(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Object).Assembly ? 0 : 1))
                {
                    Type[] ts; try { ts = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                    foreach (var t in ts) { if (!types.ContainsKey(t.FullName)) types[t.FullName] = t; if (!types.ContainsKey(t.Name)) types[t.Name] = t; }
                }
            }
            return types.TryGetValue(name, out var r) ? r : null;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsArray || Serial.IsList(t)) throw new ArgumentException("JSON must represent an object type.");
            return Serial.ToNode(obj, t).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var o = Parse(json);
            var r = Serial.New(type);
            Serial.ReadInto(r, o, null);
            return r;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) Serial.ReadInto(objectToOverwrite, Parse(json), null);
        }
        static JsonObject Parse(string json) => JsonNode.Parse(json, null, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }) as JsonObject ?? throw new ArgumentException("JSON parse error: not an object.");
    }
}
