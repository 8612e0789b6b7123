/*
 * Describes an item entry for the board generator: kind, color, an interval and a count. It has a
 * JSON round-trip built the same way as ItemCount's.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Board generator config.
/// </summary>
[Serializable]
public class ItemGeneratorConfig
{
	public ItemKind ItemKind;

	public ColorKind ColorKind;

	public int Interval;

	public int Count;

	/// <summary>
	/// Neither written to nor read from JSON, so it is 0 after loading.
	/// </summary>
	internal int Generated;

	public static ItemGeneratorConfig Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	/// <summary>
	/// Unknown or empty enum names leave ItemKind.None and ColorKind.Random and log the error;
	/// Interval and Count are cast from long values.
	/// </summary>
	public static ItemGeneratorConfig DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		ItemGeneratorConfig itemGeneratorConfig = new ItemGeneratorConfig();
		itemGeneratorConfig.ItemKind = ItemKind.None;
		try
		{
			string text = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("ItemKind"));
			if (text != string.Empty)
			{
				itemGeneratorConfig.ItemKind = (ItemKind)Enum.Parse(typeof(ItemKind), text);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Enum parse error " + ex);
		}
		itemGeneratorConfig.ColorKind = ColorKind.Random;
		try
		{
			string text2 = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("ColorKind"));
			if (text2 != string.Empty)
			{
				itemGeneratorConfig.ColorKind = (ColorKind)Enum.Parse(typeof(ColorKind), text2);
			}
		}
		catch (Exception ex2)
		{
			Debug.LogError("Enum parse error " + ex2);
		}
		itemGeneratorConfig.Interval = (int)source.GetLong("Interval");
		itemGeneratorConfig.Count = (int)source.GetLong("Count");
		return itemGeneratorConfig;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		// The color key here is "ColorKind", unlike "Color" in ItemCount.
		return new JsonObject
		{
			{ "_t", "ItemGeneratorConfig" },
			{
				"ItemKind",
				Utils.EncodeNonAsciiCharacters(ItemKind.ToString())
			},
			{
				"ColorKind",
				Utils.EncodeNonAsciiCharacters(ColorKind.ToString())
			},
			{ "Interval", Interval },
			{ "Count", Count }
		};
	}
}
