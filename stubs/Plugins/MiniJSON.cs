// Stand-in for MiniJSON: JSON text to and from Dictionary<string, object>, List<object>, string, long, double, bool and null, over System.Text.Json.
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
        /// <summary>Returns the parsed value, or null when the text is not JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return ToObject(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    string raw = e.GetRawText();
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    Write(w, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter w, object v)
        {
            if (v == null) w.WriteNullValue();
            else if (v is string) w.WriteStringValue((string)v);
            else if (v is bool) w.WriteBooleanValue((bool)v);
            else if (v is IDictionary)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry kv in (IDictionary)v)
                {
                    w.WritePropertyName(kv.Key.ToString());
                    Write(w, kv.Value);
                }
                w.WriteEndObject();
            }
            else if (v is IEnumerable)
            {
                w.WriteStartArray();
                foreach (object item in (IEnumerable)v) Write(w, item);
                w.WriteEndArray();
            }
            else if (v is char) w.WriteStringValue(v.ToString());
            else if (v is float || v is double || v is decimal) w.WriteNumberValue(System.Convert.ToDouble(v, CultureInfo.InvariantCulture));
            else if (v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint || v is long) w.WriteNumberValue(System.Convert.ToInt64(v, CultureInfo.InvariantCulture));
            else if (v is ulong) w.WriteNumberValue((ulong)v);
            else w.WriteStringValue(v.ToString());
        }
    }
}
