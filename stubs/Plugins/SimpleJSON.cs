// Stands in for SimpleJSON (namespace SimpleJSON): the reading side of JSONNode, as a thin layer over System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}

	public class JSONNode
	{
		// The wrapped node; null for a JSON null and for a key or index that is not there.
		// Such a node compares equal to null, reads as "" / 0 and gives missing nodes again, as SimpleJSON's lazy nodes do.
		private readonly JsonNode node;

		private JSONNode(JsonNode node)
		{
			this.node = node;
		}

		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode(JsonNode.Parse(aJSON));
		}

		public JSONNode this[int aIndex]
		{
			get
			{
				if (node is JsonArray array && aIndex >= 0 && aIndex < array.Count)
					return new JSONNode(array[aIndex]);
				if (node is JsonObject obj && aIndex >= 0 && aIndex < obj.Count)
					return new JSONNode(obj.GetAt(aIndex).Value);
				return new JSONNode(null);
			}
		}

		public JSONNode this[string aKey]
		{
			get
			{
				if (node is JsonObject obj && obj.TryGetPropertyValue(aKey, out JsonNode child))
					return new JSONNode(child);
				return new JSONNode(null);
			}
		}

		public int Count
		{
			get
			{
				if (node is JsonArray array)
					return array.Count;
				if (node is JsonObject obj)
					return obj.Count;
				return 0;
			}
		}

		public IEnumerable<JSONNode> Children
		{
			get
			{
				for (int i = 0; i < Count; i++)
					yield return this[i];
			}
		}

		// The text of a string, number or bool; "" for anything else.
		public string Value
		{
			get
			{
				if (node is JsonValue value)
				{
					switch (value.GetValueKind())
					{
						case JsonValueKind.String: return value.GetValue<string>();
						case JsonValueKind.True: return "true";
						case JsonValueKind.False: return "false";
						default: return value.ToJsonString();
					}
				}
				return "";
			}
		}

		public double AsDouble
		{
			get
			{
				double result;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0;
			}
		}

		public int AsInt { get { return (int)AsDouble; } }

		public float AsFloat { get { return (float)AsDouble; } }

		public bool AsBool
		{
			get
			{
				bool result;
				if (bool.TryParse(Value, out result))
					return result;
				if (node is JsonValue value && value.GetValueKind() == JsonValueKind.Number)
					return AsDouble != 0.0;
				return !string.IsNullOrEmpty(Value);
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			bool aIsNull = ReferenceEquals(a, null) || a.node == null;
			bool bIsNull = ReferenceEquals(b, null) || (b is JSONNode other && other.node == null);
			if (aIsNull || bIsNull)
				return aIsNull && bIsNull;
			return ReferenceEquals(a, b) || (b is JSONNode node && ReferenceEquals(a.node, node.node));
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return node == null ? 0 : node.GetHashCode();
		}

		public override string ToString()
		{
			return node == null ? "null" : node.ToJsonString();
		}
	}
}
