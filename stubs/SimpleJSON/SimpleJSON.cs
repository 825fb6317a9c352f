// Stand-in for SimpleJSON (the old API with JSONClass), on System.Text.Json: JSON.Parse gives a
// tree of JSONClass (objects), JSONArray and JSONData (strings, numbers, literals; Value is the text,
// "true"/"false" for booleans). A missing key or index gives an empty node whose Value is "", and
// text that is not JSON gives null. ToString writes the node as JSON.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(aJSON ?? ""))
                    return Read(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static JSONNode Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var node = new JSONClass();
                    foreach (JsonProperty property in element.EnumerateObject())
                        node[property.Name] = Read(property.Value);
                    return node;
                case JsonValueKind.Array:
                    var array = new JSONArray();
                    array.mItems.AddRange(element.EnumerateArray().Select(Read));
                    return array;
                case JsonValueKind.String:
                    return new JSONData(element.GetString(), true);
                default:
                    return new JSONData(element.GetRawText(), false);
            }
        }

        internal static string Quote(string text) => JsonSerializer.Serialize(text, Options);

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    }

    /// <summary>A node; as such, the empty node that a missing key or index gives.</summary>
    public class JSONNode
    {
        public virtual JSONNode this[string aKey]
        {
            // A missing key gives this node, whose setters drop their value. Writing through it,
            // as in node["a"]["b"] = x, therefore changes nothing. This differs from SimpleJSON,
            // whose missing-key node adds itself to its parent when it is assigned.
            get { return new JSONNode(); }
            set { }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONNode(); }
            set { }
        }

        public virtual string Value
        {
            get { return ""; }
            set { }
        }

        public virtual int Count => 0;

        public int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;
        public float AsFloat => float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0f;
        public bool AsBool => bool.TryParse(Value, out bool v) ? v : !string.IsNullOrEmpty(Value);

        public override string ToString() => "\"\"";
    }

    public class JSONData : JSONNode
    {
        string mValue;
        readonly bool mQuoted;

        public JSONData(string aData) : this(aData, true)
        {
        }

        internal JSONData(string aData, bool quoted)
        {
            mValue = aData;
            mQuoted = quoted;
        }

        public override string Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        /// <summary>
        /// Numbers and literals are written back unquoted, as they were read. SimpleJSON's JSONData
        /// instead always writes its value as a quoted string.
        /// </summary>
        public override string ToString() => mQuoted ? JSON.Quote(mValue) : mValue;
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> mItems = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get { return mItems.TryGetValue(aKey, out JSONNode node) ? node : new JSONNode(); }
            set { mItems[aKey] = value; }
        }

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < mItems.Count ? mItems.Values.ElementAt(aIndex) : new JSONNode(); }
            set { if (aIndex >= 0 && aIndex < mItems.Count) mItems[mItems.Keys.ElementAt(aIndex)] = value; }
        }

        public override int Count => mItems.Count;

        public override string ToString() => "{" + string.Join(",", mItems.Select(p => JSON.Quote(p.Key) + ":" + p.Value)) + "}";
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> mItems = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < mItems.Count ? mItems[aIndex] : new JSONNode(); }
            set { if (aIndex >= 0 && aIndex < mItems.Count) mItems[aIndex] = value; else mItems.Add(value); }
        }

        public override int Count => mItems.Count;

        public override string ToString() => "[" + string.Join(",", mItems) + "]";
    }
}
