// Stand-in for the SimpleJSON library (not here), over System.Text.Json: read-only nodes with the
// members the game calls. A missing key or index gives a missing node that indexes on without
// throwing; its Value is "", AsInt 0, and its implicit string conversion is null.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        private static readonly JsonDocumentOptions Options = new JsonDocumentOptions
            { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Wrap(JsonDocument.Parse(aJSON, Options).RootElement);
        }
    }

    public class JSONNode
    {
        private readonly JsonElement _element; // default (Undefined) for a missing node

        internal JSONNode(JsonElement element)
        {
            _element = element;
        }

        internal static JSONNode Wrap(JsonElement element)
        {
            return element.ValueKind == JsonValueKind.Array ? new JSONArray(element) : new JSONNode(element);
        }

        private JsonValueKind Kind => _element.ValueKind;

        public static JSONNode Parse(string aJSON)
        {
            return JSON.Parse(aJSON);
        }

        public JSONNode this[string aKey] =>
            Kind == JsonValueKind.Object && aKey != null && _element.TryGetProperty(aKey, out var v)
                ? Wrap(v) : new JSONNode(default);

        public JSONNode this[int aIndex] =>
            Kind == JsonValueKind.Array && aIndex >= 0 && aIndex < _element.GetArrayLength()
                ? Wrap(_element[aIndex]) : new JSONNode(default);

        public int Count
        {
            get
            {
                if (Kind == JsonValueKind.Array) return _element.GetArrayLength();
                var n = 0;
                if (Kind == JsonValueKind.Object)
                    foreach (var unused in _element.EnumerateObject()) n++;
                return n;
            }
        }

        /// <summary>Text of a string, number, true/false or null; "" for objects, arrays and missing nodes.</summary>
        public string Value
        {
            get
            {
                switch (Kind)
                {
                    case JsonValueKind.String: return _element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                    case JsonValueKind.Null: return _element.GetRawText();
                    default: return "";
                }
            }
        }

        public int AsInt =>
            double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (int)d : 0;

        public bool AsBool => bool.TryParse(Value, out var b) ? b : AsInt != 0;

        /// <summary>The array itself; a missing node gives an empty array, any other node null.</summary>
        public JSONArray AsArray => Kind == JsonValueKind.Undefined ? new JSONArray(default) : this as JSONArray;

        public override string ToString()
        {
            return Kind == JsonValueKind.Undefined ? "" : _element.GetRawText();
        }

        public static implicit operator string(JSONNode node)
        {
            return node == null || node.Kind == JsonValueKind.Undefined || node.Kind == JsonValueKind.Null
                ? null : node.Value;
        }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement element) : base(element)
        {
        }
    }
}
