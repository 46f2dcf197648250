// Stand-in for MiniJSON: Json.Deserialize/Serialize with the object shapes MiniJSON callers expect
// (Dictionary<string, object>, List<object>, long, double, string, bool, null). Parsing and writing are
// handed to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Parses JSON text; null for null or malformed text.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return ToObject(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    // A number with an exponent but no dot, such as 1e3, comes back here as the
                    // double 1000; MiniJSON parses it as an integer and gives 0.
                    if (e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        /// <summary>Writes dictionaries as objects, other collections as arrays, and plain values as themselves.</summary>
        public static string Serialize(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms))
                    Write(w, obj);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        static void Write(Utf8JsonWriter w, object value)
        {
            if (value == null) { w.WriteNullValue(); return; }
            if (value is string s) { w.WriteStringValue(s); return; }
            if (value is bool b) { w.WriteBooleanValue(b); return; }
            if (value is char c) { w.WriteStringValue(c.ToString()); return; }
            if (value is IDictionary dict)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry entry in dict)
                {
                    w.WritePropertyName(entry.Key.ToString());
                    Write(w, entry.Value);
                }
                w.WriteEndObject();
                return;
            }
            // Any IEnumerable is written as an array, whereas MiniJSON takes only IList and writes
            // other sequences as their ToString text.
            if (value is IEnumerable seq)
            {
                w.WriteStartArray();
                foreach (object item in seq) Write(w, item);
                w.WriteEndArray();
                return;
            }
            if (value is float f) { w.WriteNumberValue(double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); return; }
            if (value is double d) { w.WriteNumberValue(d); return; }
            if (value is decimal m) { w.WriteNumberValue(m); return; }
            if (value is ulong ul) { w.WriteNumberValue(ul); return; }
            // Enums are written as their numbers; MiniJSON writes an enum as its name in a string.
            if (value is Enum || value is sbyte || value is byte || value is short || value is ushort
                || value is int || value is uint || value is long)
            {
                w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                return;
            }
            w.WriteStringValue(value.ToString());
        }
    }
}
