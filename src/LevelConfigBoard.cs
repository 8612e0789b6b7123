/*
 * Adds the board-specific part of a level: target items, item generators, tutorial steps and star
 * thresholds. The tutorial types form a tree in which a step holds rows and a row holds cells;
 * each type's JSON methods call its children's methods in turn. Star thresholds are kept both as
 * factors of TargetScore and as the absolute TargetScore2 and TargetScore3. CheckAndFix derives
 * the scores from the factors, and BeforeSave derives the factors back from the scores.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class TutorialStep
{
	public TutorialKind tutorialKind;

	public ColorKind colorKind;

	public Vector2 popupOffset;

	public List<TutorialRow> rows;

	public static TutorialStep Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	/// <summary>
	/// Unknown enum names fall back to None and Random with a logged error; a missing "rows" array
	/// leaves rows null instead of empty.
	/// </summary>
	public static TutorialStep DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		TutorialStep tutorialStep = new TutorialStep();
		tutorialStep.tutorialKind = TutorialKind.None;
		try
		{
			string text = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("tutorialKind"));
			if (text != string.Empty)
			{
				tutorialStep.tutorialKind = (TutorialKind)Enum.Parse(typeof(TutorialKind), text);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Enum parse error " + ex);
		}
		tutorialStep.colorKind = ColorKind.Random;
		try
		{
			string text2 = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("colorKind"));
			if (text2 != string.Empty)
			{
				tutorialStep.colorKind = (ColorKind)Enum.Parse(typeof(ColorKind), text2);
			}
		}
		catch (Exception ex2)
		{
			Debug.LogError("Enum parse error " + ex2);
		}
		JSONArray array = source.GetArray("rows");
		if (array != null)
		{
			tutorialStep.rows = new List<TutorialRow>();
			foreach (JSONValue item in array)
			{
				TutorialRow tutorialRow = TutorialRow.DeserializeJson(item.Obj);
				tutorialStep.rows.Add(tutorialRow);
			}
		}
		return tutorialStep;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add("_t", "TutorialStep");
		jsonObject.Add("tutorialKind", Utils.EncodeNonAsciiCharacters(tutorialKind.ToString()));
		jsonObject.Add("colorKind", Utils.EncodeNonAsciiCharacters(colorKind.ToString()));
		// A null list writes no key, which loads back as null.
		if (rows != null)
		{
			JSONArray jSONArray = new JSONArray();
			foreach (TutorialRow row in rows)
			{
				if (jSONArray != null)
				{
					jSONArray.Add(row.SerializeJson());
				}
			}
			jsonObject.Add("rows", jSONArray);
		}
		return jsonObject;
	}
}

[Serializable]
public class TutorialRow
{
	public List<TutorialCell> cells;

	public static TutorialRow Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	/// <summary>
	/// A missing "cells" array leaves cells null.
	/// </summary>
	public static TutorialRow DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		TutorialRow tutorialRow = new TutorialRow();
		JSONArray array = source.GetArray("cells");
		if (array != null)
		{
			tutorialRow.cells = new List<TutorialCell>();
			foreach (JSONValue item in array)
			{
				TutorialCell tutorialCell = TutorialCell.DeserializeJson(item.Obj);
				tutorialRow.cells.Add(tutorialCell);
			}
		}
		return tutorialRow;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add("_t", "TutorialRow");
		if (cells != null)
		{
			JSONArray jSONArray = new JSONArray();
			foreach (TutorialCell cell in cells)
			{
				if (jSONArray != null)
				{
					jSONArray.Add(cell.SerializeJson());
				}
			}
			jsonObject.Add("cells", jSONArray);
		}
		return jsonObject;
	}
}

[Serializable]
public class TutorialCell
{
	public bool isVisible;

	public bool canMove;

	public static TutorialCell Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static TutorialCell DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		return new TutorialCell
		{
			isVisible = source.GetBoolean("isVisible"),
			canMove = source.GetBoolean("canMove")
		};
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		return new JsonObject
		{
			{ "_t", "TutorialCell" },
			{ "isVisible", isVisible },
			{ "canMove", canMove }
		};
	}
}

/// <summary>
/// Board part of LevelConfig.
/// </summary>
public class LevelConfigBoard : LevelConfigAbstract
{
	/// <summary>
	/// These match the literal defaults CheckAndFix restores when a factor is NaN.
	/// </summary>
	public const float DefaultSecondStarKoef = 1.25f;

	public const float DefaultThirdStarKoef = 1.5f;

	public List<ItemCount> TargetCandies = new List<ItemCount>();

	public List<ItemGeneratorConfig> ItemGenerator = new List<ItemGeneratorConfig>();

	public List<TutorialStep> tutorial = new List<TutorialStep>();

	public float secondStarKoef = 1.25f;

	public float thirdStarKoef = 1.5f;

	/// <summary>
	/// Internal fields, so Unity does not serialize them; CheckAndFix fills them and BeforeSave
	/// reads them.
	/// </summary>
	internal int TargetScore2;

	internal int TargetScore3;

	public int tutorialRandomSeed;

	public string FullName
	{
		get
		{
			return string.Format("{0} {1} ({2})", description, author, id);
		}
	}

	public static CellConfig GetDefaultCell()
	{
		CellConfig cellConfig = new CellConfig();
		cellConfig.SetDefault();
		return cellConfig;
	}

	/// <summary>
	/// Turns the absolute scores back into factors; for example, TargetScore 1000 and TargetScore2
	/// 1300 give 1.3. A zero score keeps the old factor.
	/// </summary>
	public void BeforeSave()
	{
		if (TargetScore2 != 0)
		{
			secondStarKoef = (float)TargetScore2 / (float)TargetScore;
		}
		if (TargetScore3 != 0)
		{
			thirdStarKoef = (float)TargetScore3 / (float)TargetScore;
		}
	}

	/// <summary>
	/// With TargetScore 1000 and the default factors, 1, 2 and 3 stars need 1000, 1250 and 1500;
	/// any other star count logs an error and uses TargetScore.
	/// </summary>
	public int GetNeededScoreFor(int stars)
	{
		switch (stars)
		{
		case 3:
			return (int)((float)TargetScore * thirdStarKoef);
		case 2:
			return (int)((float)TargetScore * secondStarKoef);
		case 1:
			return TargetScore;
		default:
			Debug.LogError("Unknown stars: " + stars);
			return TargetScore;
		}
	}

	/// <summary>
	/// Only the first target that the candy fits is passed to func, and the result tells whether
	/// any target matched.
	/// </summary>
	public bool FitTarget(CandyObject candyObject, Action<ItemCount> func)
	{
		foreach (ItemCount targetCandy in TargetCandies)
		{
			if (candyObject.Fit(targetCandy))
			{
				if (func != null)
				{
					func(targetCandy);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// NaN factors reset to their defaults and factors below 1 rise to 1, so higher stars never
	/// need less than TargetScore; the absolute scores are then recomputed.
	/// </summary>
	public override void CheckAndFix()
	{
		base.CheckAndFix();
		if (float.IsNaN(secondStarKoef))
		{
			secondStarKoef = 1.25f;
		}
		secondStarKoef = Mathf.Max(1f, secondStarKoef);
		if (float.IsNaN(thirdStarKoef))
		{
			thirdStarKoef = 1.5f;
		}
		thirdStarKoef = Mathf.Max(1f, thirdStarKoef);
		TargetScore2 = (int)((float)TargetScore * secondStarKoef);
		TargetScore3 = (int)((float)TargetScore * thirdStarKoef);
	}
}
