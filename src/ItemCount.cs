/*
 * An item kind and color with a count, as used for level targets. Decrease and Empty track how
 * many are still needed, and the JSON methods round-trip the three fields.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ItemCount
{
	public ItemKind ItemKind;

	public ColorKind Color;

	public int Count = 1;

	public override string ToString()
	{
		return string.Format("ItemKind: {0}, Color: {1}, Count: {2}", ItemKind, Color, Count);
	}

	public void Decrease()
	{
		Count--;
	}

	/// <summary>
	/// True once the count reaches zero or goes below it.
	/// </summary>
	public bool Empty()
	{
		return Count <= 0;
	}

	public static ItemCount Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	/// <summary>
	/// Missing or unparsable enum names fall back to None and Random, and the error is logged. The
	/// "_t" tag written by SerializeJson is not read back, and Count is cast from a long.
	/// </summary>
	public static ItemCount DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		ItemCount itemCount = new ItemCount();
		itemCount.ItemKind = ItemKind.None;
		try
		{
			string text = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("ItemKind"));
			if (text != string.Empty)
			{
				itemCount.ItemKind = (ItemKind)Enum.Parse(typeof(ItemKind), text);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Enum parse error " + ex);
		}
		itemCount.Color = ColorKind.Random;
		try
		{
			string text2 = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("Color"));
			if (text2 != string.Empty)
			{
				itemCount.Color = (ColorKind)Enum.Parse(typeof(ColorKind), text2);
			}
		}
		catch (Exception ex2)
		{
			Debug.LogError("Enum parse error " + ex2);
		}
		itemCount.Count = (int)source.GetLong("Count");
		return itemCount;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		// Enums are stored by name, so renaming a member makes old data fall back to the default
		// on load.
		return new JsonObject
		{
			{ "_t", "ItemCount" },
			{
				"ItemKind",
				Utils.EncodeNonAsciiCharacters(ItemKind.ToString())
			},
			{
				"Color",
				Utils.EncodeNonAsciiCharacters(Color.ToString())
			},
			{ "Count", Count }
		};
	}
}
