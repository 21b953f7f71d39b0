// Replacement for SimpleJSON (no registry serves it): parse and build JSON objects of strings,
// numbers and booleans. A missing key reads as null, 0 and false. Parsing hands on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[string key] => new JSONNode();

        public virtual string Value => null;

        public int AsInt => int.TryParse(Value, out int i) ? i : 0;

        public bool AsBool => bool.TryParse(Value, out bool b) && b;

        public static implicit operator string(JSONNode node) => node?.Value;

        public override string ToString() => "null";
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> _items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key] => _items.TryGetValue(key, out JSONNode n) ? n : new JSONNode();

        public void Add(string key, JSONNode item) => _items[key] = item;

        public override string ToString() =>
            "{" + string.Join(",", _items.Select(p => JsonSerializer.Serialize(p.Key) + ":" + p.Value.ToString())) + "}";
    }

    public class JSONData : JSONNode
    {
        readonly string _value;
        readonly bool _quoted;

        public JSONData(string value) { _value = value; _quoted = true; }
        public JSONData(int value) { _value = value.ToString(); }
        public JSONData(bool value) { _value = value ? "true" : "false"; }

        public override string Value => _value;

        public override string ToString() => _quoted ? JsonSerializer.Serialize(_value) : _value;
    }

    public static class JSON
    {
        public static JSONNode Parse(string text) => node(JsonDocument.Parse(text).RootElement);

        static JSONNode node(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) obj.Add(p.Name, node(p.Value));
                    return obj;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.True: return new JSONData(true);
                case JsonValueKind.False: return new JSONData(false);
                case JsonValueKind.Number: return e.TryGetInt32(out int i) ? new JSONData(i) : new JSONData(e.GetRawText());
                default: return new JSONNode();
            }
        }
    }
}
