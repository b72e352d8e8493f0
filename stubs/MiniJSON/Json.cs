// Stands in for MiniJSON: Deserialize handed on to System.Text.Json, with MiniJSON's shapes
// (Dictionary<string, object>, List<object>, long, double, string, bool, null).
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using JsonDocument doc = JsonDocument.Parse(json);
                return ToObject(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement v in e.EnumerateArray()) list.Add(ToObject(v));
                    return list;
                case JsonValueKind.String: return e.GetString();
                // A number with an exponent, or an integer beyond the long range, comes back as a
                // double here. MiniJSON reads any number without a point as a long and gives 0
                // when that parse fails.
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
