// Stand-in for MiniJSON (MiniJSON.Json), on System.Text.Json: Deserialize gives
// Dictionary<string, object>, List<object>, long (integers), double (reals), string, bool or null,
// and null for empty or invalid text; Serialize writes dictionaries, lists, strings, numbers,
// booleans and null, and any other value as its text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                    return Read(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object: return element.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
                case JsonValueKind.Array: return element.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.String: return element.GetString();
                // A number with an exponent but no decimal point, such as 1e3, gives the double
                // 1000 in this stub; MiniJSON parses any number without a point as a long and
                // gives 0 when that parse fails.
                case JsonValueKind.Number: return element.TryGetInt64(out long integer) ? integer : (object)element.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string Serialize(object obj)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(writer, obj);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        static void Write(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null: writer.WriteNullValue(); break;
                case string text: writer.WriteStringValue(text); break;
                case bool flag: writer.WriteBooleanValue(flag); break;
                case IDictionary dictionary:
                    writer.WriteStartObject();
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        writer.WritePropertyName(entry.Key.ToString());
                        Write(writer, entry.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case IEnumerable list:
                    writer.WriteStartArray();
                    foreach (object item in list)
                        Write(writer, item);
                    writer.WriteEndArray();
                    break;
                case Enum _: writer.WriteStringValue(value.ToString()); break;
                default:
                    if (value is IConvertible number && number.GetTypeCode() >= TypeCode.SByte && number.GetTypeCode() <= TypeCode.Decimal)
                        writer.WriteRawValue(number.ToString(CultureInfo.InvariantCulture));
                    else
                        writer.WriteStringValue(value.ToString());
                    break;
            }
        }
    }
}
