// Stand-in for SimpleJSON: JSON.Parse is handed on to System.Text.Json; JSONNode has the
// indexers, conversions, comparisons and enumeration the scripts use.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text)) return new JSONNode(doc.RootElement.Clone());
        }
    }

    /// <summary>A node of a parsed document; a missing key or index reads as null.</summary>
    public class JSONNode : IEnumerable<KeyValuePair<string, JSONNode>>
    {
        readonly JsonElement element;
        internal JSONNode(JsonElement element) { this.element = element; }

        public JSONNode this[string key] =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement e) ? new JSONNode(e) : null;
        public JSONNode this[int index] =>
            element.ValueKind == JsonValueKind.Array && index >= 0 && index < element.GetArrayLength() ? new JSONNode(element[index]) : null;

        public int Count => element.ValueKind == JsonValueKind.Array ? element.GetArrayLength()
            : element.ValueKind == JsonValueKind.Object ? new List<JsonProperty>(element.EnumerateObject()).Count : 0;

        /// <summary>The text of a string, the literal of a number or boolean, the JSON of the rest.</summary>
        public string Value => element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();

        /// <summary>An object's members by name; an array's items under an empty name.</summary>
        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            if (element.ValueKind == JsonValueKind.Object)
                foreach (JsonProperty p in element.EnumerateObject()) yield return new KeyValuePair<string, JSONNode>(p.Name, new JSONNode(p.Value));
            else if (element.ValueKind == JsonValueKind.Array)
                foreach (JsonElement e in element.EnumerateArray()) yield return new KeyValuePair<string, JSONNode>("", new JSONNode(e));
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public static implicit operator string(JSONNode node) => node?.Value;
        public static implicit operator JSONNode(string s) => s == null ? null : new JSONNode(JsonSerializer.SerializeToElement(s));
        public static implicit operator JSONNode(KeyValuePair<string, JSONNode> pair) => pair.Value;

        /// <summary>Equal when both are missing, or both hold the same value.</summary>
        public static bool operator ==(JSONNode a, object b)
        {
            string right = b is JSONNode n ? n?.Value : b as string;
            if (ReferenceEquals(a, null)) return b == null || (b is JSONNode m && ReferenceEquals(m, null));
            return right != null && a.Value == right;
        }
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => element.GetRawText();
    }
}
