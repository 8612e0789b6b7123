// Stand-in for the small JSON helpers the game calls: the global JSON.JsonDecode (Hashtable/ArrayList trees),
// the global JSONObject (GetField, str, n) and Facebook.MiniJSON.Json.Deserialize. All share the Boomlagoon stand-in's reader.
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class JSON
{
	public static object JsonDecode(string json)
	{
		JSONValue value = JSONReader.Parse(json);
		return value == null ? null : ToHashtableTree(value);
	}

	private static object ToHashtableTree(JSONValue value)
	{
		switch (value.Type)
		{
			case JSONValueType.String:
				return value.Str;
			case JSONValueType.Number:
			case JSONValueType.Long:
			case JSONValueType.Ulong:
				return value.Number;
			case JSONValueType.Boolean:
				return value.Boolean;
			case JSONValueType.Object:
				JSONObject table = new JSONObject();
				foreach (KeyValuePair<string, JSONValue> kv in value.Obj)
					table[kv.Key] = ToHashtableTree(kv.Value);
				return table;
			case JSONValueType.Array:
				ArrayList list = new ArrayList();
				foreach (JSONValue item in value.Array)
					list.Add(ToHashtableTree(item));
				return list;
			default:
				return null;
		}
	}
}

// Objects decoded by JSON.JsonDecode are JSONObjects, so callers may cast them to Hashtable or JSONObject.
// GetField wraps a non-object field in a JSONObject carrying its str or n.
public class JSONObject : Hashtable
{
	public string str;
	public double n;

	public JSONObject GetField(string name)
	{
		object value = this[name];
		if (value == null)
			return null;
		JSONObject field = value as JSONObject;
		if (field != null)
			return field;
		field = new JSONObject();
		if (value is double)
			field.n = (double)value;
		else
			field.str = value.ToString();
		return field;
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			JSONValue value = JSONReader.Parse(json);
			return value == null ? null : ToObjectTree(value);
		}

		private static object ToObjectTree(JSONValue value)
		{
			switch (value.Type)
			{
				case JSONValueType.String:
					return value.Str;
				case JSONValueType.Long:
					return value.Long;
				case JSONValueType.Number:
				case JSONValueType.Ulong:
					return value.Number;
				case JSONValueType.Boolean:
					return value.Boolean;
				case JSONValueType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (KeyValuePair<string, JSONValue> kv in value.Obj)
						dict[kv.Key] = ToObjectTree(kv.Value);
					return dict;
				case JSONValueType.Array:
					List<object> list = new List<object>();
					foreach (JSONValue item in value.Array)
						list.Add(ToObjectTree(item));
					return list;
				default:
					return null;
			}
		}
	}
}
