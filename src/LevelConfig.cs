/*
 * Holds one puzzle level's grid of rows together with its goals and limits, reads and writes it as
 * a JSON object, and turns the goals into localized text. DeserializeJson fills a caller-supplied
 * instance key by key, and SerializeJson writes the same keys back plus a "_t" tag, with the two
 * enums stored by name. Grid reads go through GetCell, which shifts shown coordinates by offsetX
 * and offsetY and first calls CheckSize to grow the stored rows. The three text methods build a
 * localization key from WinCondition and fill it with the empty-cell target and TargetScore.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonObject = Boomlagoon.JSON.JsonObject;
using JSONArray = Boomlagoon.JSON.JSONArray;
using JSONValue = Boomlagoon.JSON.JSONValue;
using System;
using System.Text;

public class LevelConfig : LevelConfigBoard
{
	/// <summary>
	/// Width of even shown rows; odd shown rows get one fewer, so 17 and 16 cells, as
	/// GetNumberOfColumnsForRow returns.
	/// </summary>
	public const int MaxColumnCount = 17;
	public const float MaxVisibleRowCount = 8.7f;

	public int TargetEmptyCells;

	/// <summary>
	/// Stored rows include offsetY leading rows that numberOfRows leaves out, and each row's cells
	/// include offsetX leading cells before shown column 0.
	/// </summary>
	public List<Row> rows;
	public int offsetX;
	public int offsetY;
	public int numberOfColours = 4;


	public LevelConfig()
	{
	}

	/// <summary>
	/// Parses the text and fills result; if the parsed object is null, DeserializeJson returns null
	/// and result is left untouched.
	/// </summary>
	public static LevelConfig Deserialize(string s, LevelConfig result)
	{
		return LevelConfig.DeserializeJson(JsonObject.Parse(s), result);
	}

	/// <summary>
	/// Fills result in place and returns that same instance. Each list is replaced only when its
	/// array key is present, so a reused instance keeps its older lists when a key is absent.
	/// </summary>
	public static LevelConfig DeserializeJson(JsonObject source, LevelConfig result)
	{
		if (source == null)
			return null;
		
		result.numberOfColours = (int)source.GetLong("numberOfColours");
		result.TargetEmptyCells = (int)source.GetLong("TargetEmptyCells");
		JSONArray rowsJson = source.GetArray("rows");
		if (rowsJson != null)
		{
			result.rows = new List<Row>();
			foreach (JSONValue item in rowsJson)
			{
				Row value = Row.DeserializeJson(item.Obj);
				result.rows.Add(value);
			}
		}
		
		result.offsetX = (int)source.GetLong("offsetX");
		result.offsetY = (int)source.GetLong("offsetY");

		
		// The star factors are overwritten only when the stored number is not NaN; otherwise the
		// value already on result stays.
		float secondStarKoef = (float)source.GetNumber("secondStarKoef");
		if (!float.IsNaN(secondStarKoef))
		{
			result.secondStarKoef = secondStarKoef;
		}
		float thirdStarKoef = (float)source.GetNumber("thirdStarKoef");
		if (!float.IsNaN(thirdStarKoef))
		{
			result.thirdStarKoef = thirdStarKoef;
		}
		JSONArray TargetCandiesJson = source.GetArray("TargetCandies");
		if (TargetCandiesJson != null)
		{
			result.TargetCandies = new List<ItemCount>();
			foreach (JSONValue item in TargetCandiesJson)
			{
				ItemCount value = ItemCount.DeserializeJson(item.Obj);
				result.TargetCandies.Add(value);
			}
		}
		JSONArray ItemGeneratorJson = source.GetArray("ItemGenerator");
		if (ItemGeneratorJson != null)
		{
			result.ItemGenerator = new List<ItemGeneratorConfig>();
			foreach (JSONValue item in ItemGeneratorJson)
			{
				ItemGeneratorConfig value = ItemGeneratorConfig.DeserializeJson(item.Obj);
				result.ItemGenerator.Add(value);
			}
		}
		JSONArray tutorialJson = source.GetArray("tutorial");
		if (tutorialJson != null)
		{
			result.tutorial = new List<TutorialStep>();
			foreach (JSONValue item in tutorialJson)
			{
				TutorialStep value = TutorialStep.DeserializeJson(item.Obj);
				result.tutorial.Add(value);
			}
		}
		result.tutorialRandomSeed = (int)source.GetLong("tutorialRandomSeed");


		// Campaign is reset to None first, so an empty string or a name Enum.Parse rejects leaves
		// None. Enum.Parse is case-sensitive and throws on unknown names; that exception is caught
		// and logged, not rethrown.
		result.Campaign = Campaign.None;
		try {
			string CampaignValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("Campaign"));
			if(CampaignValue != string.Empty) {
				result.Campaign = (Campaign)Enum.Parse(typeof(Campaign), CampaignValue);
			}
		}
		catch(Exception e) {
			Debug.LogError("Enum parse error " + e);
		}

		
		result.Index = (int)source.GetLong("Index");
		

		result.TargetScore = (int)source.GetLong("TargetScore");
		

		result.author = source.GetString("author");
		result.authorEmail = source.GetString("authorEmail");
		result.id = source.GetString("id");
		result.description = source.GetString("description");
		

		// Same reset-then-parse pattern as Campaign, so a bad WinCondition name falls back to
		// None.
		result.WinCondition = WinCondition.None;
		try {
			string WinConditionValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("WinCondition"));
			if(WinConditionValue != string.Empty) {
				result.WinCondition = (WinCondition)Enum.Parse(typeof(WinCondition), WinConditionValue);
			}
		}
		catch(Exception e) {
			Debug.LogError("Enum parse error " + e);
		}

		result.MoveLimit = (int)source.GetLong("MoveLimit");
		result.TimeLimit = (int)source.GetLong("TimeLimit");
		
		return result;
	}
	


	public string Serialize()
	{
		return SerializeJson().ToString();
	}
	
	/// <summary>
	/// Writes the keys DeserializeJson reads, plus "_t", which DeserializeJson does not read. Null
	/// lists are left out entirely, so reading the result back keeps whatever lists the target
	/// already had.
	/// </summary>
	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
			
		result.Add("_t", "LevelConfig");
		result.Add("numberOfColours", numberOfColours);
		result.Add("TargetEmptyCells", TargetEmptyCells);
		if (rows != null)
		{
			JSONArray rowsJson = new JSONArray();
			foreach (Row item in rows)
			{
				if (rowsJson != null)
					rowsJson.Add(item.SerializeJson());
			}
			result.Add("rows", rowsJson);
		}
		
		result.Add("offsetX", offsetX);
		result.Add("offsetY", offsetY);
		
		result.Add("secondStarKoef", secondStarKoef);
		result.Add("thirdStarKoef", thirdStarKoef);

		if (TargetCandies != null)
		{
			JSONArray TargetCandiesJson = new JSONArray();
			foreach (ItemCount item in TargetCandies)
			{
				if (TargetCandiesJson != null)
					TargetCandiesJson.Add(item.SerializeJson());
			}
			result.Add("TargetCandies", TargetCandiesJson);
		}
		if (ItemGenerator != null)
		{
			JSONArray ItemGeneratorJson = new JSONArray();
			foreach (ItemGeneratorConfig item in ItemGenerator)
			{
				if (ItemGeneratorJson != null)
					ItemGeneratorJson.Add(item.SerializeJson());
			}
			result.Add("ItemGenerator", ItemGeneratorJson);
		}
		if (tutorial != null)
		{
			JSONArray tutorialJson = new JSONArray();
			foreach (TutorialStep item in tutorial)
			{
				if (tutorialJson != null)
					tutorialJson.Add(item.SerializeJson());
			}
			result.Add("tutorial", tutorialJson);
		}
		result.Add("tutorialRandomSeed", tutorialRandomSeed);

		// The enum is written by name so that Enum.Parse in DeserializeJson can restore it.
		result.Add("Campaign", Utils.EncodeNonAsciiCharacters(Campaign.ToString()));
		

		result.Add("Index", Index);
		
		result.Add("TargetScore", TargetScore);
		

		result.Add("author", author);
		result.Add("authorEmail", authorEmail);
		result.Add("id", id);
		result.Add("description", description);
		
		result.Add("WinCondition", Utils.EncodeNonAsciiCharacters(WinCondition.ToString()));

		result.Add("MoveLimit", MoveLimit);
		result.Add("TimeLimit", TimeLimit);
		
		return result;
	}




	public override string Name
	{
		get {
			// Index is padded to two digits: Index 7 gives the Campaign name followed by "07",
			// while 123 prints all three digits.
			return string.Format("{0}{1:00}", Campaign, Index);
		}
	}
	
	
	public int MaxNumberOfColumns
	{
		get {
			return MaxColumnCount;
		}
	}
	
	public int numberOfRows
	{
		get
		{
			// Counts only shown rows: 10 stored rows with offsetY 2 gives 8.
			return rows.Count - offsetY;
		}
	}


	public ItemKind GetStartingItem(int column, int row)
	{
		return GetCell(column, row).startItem;
	}

	/// <summary>
	/// Maps shown to stored indexes: column 3, row 1 with offsetX 1 and offsetY 2 reads
	/// rows[3].cells[4]. CheckSize runs first and walks every row from offsetY on each call, so a
	/// missing row is created rather than throwing.
	/// </summary>
	public CellConfig GetCell(int column, int row)
	{
		CheckSize(row);
		return rows[row + offsetY].cells[column + offsetX];
	}
	
	public CellKind GetCellKind(int column, int row)
	{
		return GetCell(column, row).cellKind;
	}

	/// <summary>
	/// The key joins the condition and the limits, e.g. EmptyCells with both limits gives
	/// "WinConditionEmptyCellsTimeLimitMoveLimit". The format arguments are {0} the empty-cell
	/// target (EmptyCells only), {1} TargetScore, {2} the time text and {3} the moves text. Unused
	/// ones are empty, and Trim strips the blank space they leave at the ends.
	/// </summary>
	public string GetFullTargetText()
	{
		string result = string.Empty;
		string condition = string.Empty;
		if(TimeLimit > 0) {
			condition += "TimeLimit";
		}
		if(MoveLimit > 0) {
			condition += "MoveLimit";
		}
		string key = "WinCondition" + WinCondition + condition;
		
		StringBuilder str0 = new StringBuilder();
		switch(WinCondition) {
		case WinCondition.None:
			break;
		case WinCondition.Scores:
			break;
		case WinCondition.EmptyCells:
			str0.Append(TargetEmptyCells.ToString());
			break;
		}

		string str1 = string.Empty;
		if(TimeLimit > 0) {
			str1 = LanguageUtils.ToFullStringTime(TimeLimit);
		}

		string str2 = string.Empty;
		if(MoveLimit > 0) {
			str2 = LanguageUtils.GetUnits(MoveLimit, "Moves", "{0} {1}");
		}
		
		result = string.Format(Localization.Get(key), str0, TargetScore, str1, str2);
		return result.Trim();
	}

	/// <summary>
	/// Uses the "Short" key and passes only the first two format arguments, so the limits never
	/// appear.
	/// </summary>
	public string GetShortTargetText()
	{
		string result = string.Empty;
		string key = "WinCondition" + WinCondition + "Short";
		
		StringBuilder str0 = new StringBuilder();
		switch(WinCondition) {
		case WinCondition.None:
			break;
		case WinCondition.Scores:
			break;
		case WinCondition.EmptyCells:
			str0.Append(TargetEmptyCells.ToString());
			break;
		}
		
		result = string.Format(Localization.Get(key), str0, TargetScore);
		return result.Trim();
	}

	/// <summary>
	/// Builds the "Failed" goal text, then puts a reason line in front of it; any LostCondition not
	/// listed gets no reason line.
	/// </summary>
	public string GetLostTargetText(LostCondition lostCondition)
	{
		string result = string.Empty;
		string key = "WinCondition" + WinCondition + "Failed";
		
		StringBuilder str0 = new StringBuilder();
		switch(WinCondition) {
		case WinCondition.None:
			break;
		case WinCondition.Scores:
			break;
		case WinCondition.EmptyCells:
			str0.Append(TargetEmptyCells.ToString());
			break;
		}

		result = string.Format(Localization.Get(key), str0, TargetScore);

		switch(lostCondition) {
		case LostCondition.TimeOut:
			result = Localization.Get("TimeOut") + "\n" + result;
			break;
		case LostCondition.MovesOut:
			result = Localization.Get("MovesOut") + "\n" + result;
			break;
		case LostCondition.ManualLost:
			result = Localization.Get("ManualLost") + "\n" + result;
			break;
		case LostCondition.NoPossibleMoves:
			result = Localization.Get("NoPossibleMoves") + "\n" + result;
			break;

		case LostCondition.Bomb:
            result = Localization.Get("LostConditionBomb") + "\n" + result;
			break;
		case LostCondition.Death:
            result = Localization.Get("LostConditionDeath") + "\n" + result;
			break;
		}
		return result.Trim();
	}

	public void NormalizeName()
	{
		// Copies Name onto the transform's name so the object is named after Campaign and Index.
		this.transform.name = Name;
	}
	
	/// <summary>
	/// Logs a zero TargetScore, then runs CheckSize for shown row 0, which pads existing rows as a
	/// side effect.
	/// </summary>
	public void Check()
	{
		if (IsMoveLimit == IsTimeLimit) {
		}
		if (TargetScore == 0) {
			UnityEngine.Debug.LogError(name + ": TargetScore == 0");
		}
		CheckSize();
	}


	/// <summary>
	/// Adds rows until stored index row + offsetY exists, then tops up every row from offsetY
	/// onward to its width plus offsetX. Rows stored before offsetY are not padded. Row parity here
	/// is the shown row's, as GetCell reads it.
	/// </summary>
	void CheckSize(int row = 0)
	{
		while (rows.Count <= row + offsetY)
		{
			AddRow();
		}
		for(int i = offsetY; i < rows.Count; ++i)
		{
			// Width depends on the shown row's parity: with offsetX 1, shown row 1 is padded to 16
			// + 1 = 17 cells.
			while(rows[i].cells.Count < GetNumberOfColumnsForRow(i - offsetY) + offsetX)
			{
				rows[i].cells.Add(GetDefaultCell());
			}
		}
	}

	/// <summary>
	/// C# remainder keeps the sign, so -1 % 2 is -1 and negative odd rows also get MaxColumnCount -
	/// 1.
	/// </summary>
	public static int GetNumberOfColumnsForRow(int row)
	{
		return row % 2 == 0
			? MaxColumnCount
			: (MaxColumnCount - 1);
	}
	
	public void AddRow()
	{
		// The new row receives its stored index and the full width; CheckSize does any later
		// padding.
		Row row = new Row(rows.Count, MaxColumnCount);
		rows.Add(row);
	}
	
	public void RemoveRow()
	{
		// On an empty list this does nothing rather than throwing.
		if (rows.Count > 0)
			rows.RemoveAt(rows.Count - 1);
	}
	
	public int GetScene()
	{
		return 2;
	}

	/// <summary>
	/// Concatenates every cell's serialized JSON in stored order, including the offset rows and
	/// cells. Levels with identical cells produce identical strings, but the result is full text
	/// whose length grows with the cell count, not a fixed-size digest.
	/// </summary>
	public string GetStructureHash()
	{
		string result = string.Empty;
		foreach(Row row in rows) {
			foreach(CellConfig cell in row.cells) {
				result += cell.SerializeJson();
			}
		}
		return result;
	}
}
