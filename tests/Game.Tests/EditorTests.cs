using System;
using System.IO;
using UnityEngine;
using Xunit;

/// The level editor: RuntimeLevelEditor and EditorGui as the Editor scene joins them, and its rules.
public class EditorTests
{
	// The host runs in the temp folder, so the editor keeps its levels in <temp>/Levels.
	static string Editor(string script, string server)
	{
		// Short waits pad the script, and it ends with dump, so the returned text holds the scene
		// after the last command.
		return GameRun.RunHost("wait 0.1\n" + script + "\nwait 0.1\ndump\n", "--scene", "Editor", "--server", server, "--prefs", GameRun.TempFile("prefs"));
	}

	static string LevelFile(string mark)
	{
		// Returns the first file whose text holds the mark, or null when none does.
		foreach (string file in Directory.GetFiles(Path.Combine(Path.GetTempPath(), "Levels")))
		{
			if (File.ReadAllText(file).Contains(mark)) return file;
		}
		return null;
	}

	[Fact]
	public void CreatesEditsAndReloadsALevel()
	{
		// A dashless GUID keeps the description unique, so LevelFile picks this run's level out of
		// any others in the folder.
		string mark = Guid.NewGuid().ToString("N");
		// The script creates a 3-row level, clicks grid cells #16 and #56 and sets the options;
		// the asserts below show that typing 9 colours saves as 6.
		Editor("gui Create\ntype Author Ann\ntype Description " + mark + "\ntype Rows 3\ngui Create level\nwait 0.1\n" +
			"gui #16\ngui #56\ngui Options\ntype Move limit 30\ntype Number of colours 9", "http://127.0.0.1:1");
		string file = LevelFile(mark);
		try
		{
			LevelConfig level = LevelConfig.Deserialize(File.ReadAllText(file), new GameObject().AddComponent<LevelConfig>());
			Assert.Equal(3, level.rows.Count);
			Assert.Equal(ColorKind.Green0, level.GetCell(0, 0).startColor);
			Assert.Equal(6, level.numberOfColours);
			// The second run loads the saved level by its full name and dumps its options. It then
			// presses Play, which loads the Game scene, and returns to the Editor scene.
			string output = Editor("gui Load\ngui " + level.FullName + "\nwait 0.1\ngui Options\nwait 0.1\ndump\ngui Play\nscene Editor", "http://127.0.0.1:1");
			Assert.Contains("TextField \"30\" after \"Move limit\"", output);
			Assert.Contains("Loading scene Game", output);
			// The text before the last #8 entry must end with the mode tabs, Edit checked, and
			// then the level's name, so the editor came back in edit mode with the level still
			// loaded.
			Assert.EndsWith("#4 GridCell \"Edit\" [x]\n#5 GridCell \"Play\" [ ]\n#6 GridCell \"Publish\" [ ]\n#7 Label \"" + level.FullName + "\"",
				output.Substring(0, output.LastIndexOf("\n#8 ")));
		}
		finally
		{
			// Deleting in finally keeps test levels out of the Levels folder even when an assert
			// fails.
			File.Delete(file);
		}
	}

	[Fact]
	public void AnAuthorPastItsLimitIsCutToItOnSave()
	{
		string mark = Guid.NewGuid().ToString("N");
		// "Ann " plus 53 characters is 57, past the limit, so the saved author must equal its
		// first AuthorMaxLength characters.
		string author = "Ann " + new string('x', 53);
		Editor("gui Create\ntype Author " + author + "\ntype Description " + mark + "\ngui Create level", "http://127.0.0.1:1");
		string file = LevelFile(mark);
		try
		{
			LevelConfig level = LevelConfig.Deserialize(File.ReadAllText(file), new GameObject().AddComponent<LevelConfig>());
			Assert.Equal(author.Substring(0, LevelConfigAbstract.AuthorMaxLength), level.author);
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void PublishShowsTheServersRefusalAndSendsAgain()
	{
		GameServer server;
		string url = GameRun.StartServer(out server);
		string mark = Guid.NewGuid().ToString("N");
		try
		{
			// The level is first published with no author and dumped, then given an author and
			// published again; the five-second waits give each request time to be answered.
			string output = Editor("gui Create\ntype Description " + mark + "\ngui Create level\nwait 0.1\ngui Publish\ngui Publish level\nwait 5\ndump\n" +
				"gui Edit\ngui Options\ntype Author Ann\ngui Publish\ngui Publish level\nwait 5", url);
			Assert.Contains("#10 Label \"NoLevelAuthor\"", output);
			Assert.Contains("Level published: ", output);
		}
		finally
		{
			server.Stop();
			File.Delete(LevelFile(mark));
		}
	}

	static LevelConfig NewLevel()
	{
		// Builds a level in this process and hands it to OnLevelChanged, so the static EditorGui
		// calls in these tests act on it; cell (0, 0) is set to Red1 so shifts can be traced.
		LevelConfig level = EditorGui.CreateNewLevel(3, 9);
		EditorGui.OnLevelChanged(level);
		level.GetCell(0, 0).startColor = ColorKind.Red1;
		return level;
	}

	[Fact]
	public void ShiftsMoveTheGridAndKeepItsCellsInRange()
	{
		LevelConfig level = NewLevel();
		// ShiftUp leaves 2 rows; the two ShiftDown calls then grow the level to 4 rows of 17 cells
		// and put the red cell at row 1.
		EditorGui.ShiftUp();
		Assert.Equal(2, level.numberOfRows);
		Assert.NotNull(level.GetCell(16, 0));
		EditorGui.ShiftDown();
		EditorGui.ShiftDown();
		Assert.Equal(4, level.rows.Count);
		Assert.Equal(17, level.rows[0].cells.Count);
		Assert.Equal(ColorKind.Red1, level.GetCell(0, 1).startColor);
		// ShiftRight moves the red cell to column 1. ShiftLeft brings it back to column 0 but
		// records offsetX 1 and widens rows to 19 cells, and another ShiftRight again puts it in
		// column 1.
		EditorGui.ShiftRight();
		Assert.Equal(ColorKind.Red1, level.GetCell(1, 1).startColor);
		EditorGui.ShiftLeft();
		Assert.Equal(1, level.offsetX);
		Assert.Equal(ColorKind.Red1, level.GetCell(0, 1).startColor);
		Assert.Equal(19, level.rows[0].cells.Count);
		EditorGui.ShiftRight();
		Assert.Equal(ColorKind.Red1, level.GetCell(1, 1).startColor);
	}

	[Fact]
	public void CheckItemRefusesCellsOutsideTheSection()
	{
		LevelConfig level = NewLevel();
		level.GetCell(0, 0).startItem = ItemKind.Bomb;
		// Column 17 and row 3 are refused, column 1 is accepted, and the check leaves the bomb
		// already in cell (0, 0) in place.
		Assert.False(EditorGui.CheckItem(17, 0, ItemKind.Bomb));
		Assert.False(EditorGui.CheckItem(0, 3, ItemKind.Bomb));
		Assert.True(EditorGui.CheckItem(1, 0, ItemKind.Bomb));
		Assert.Equal(ItemKind.Bomb, level.GetCell(0, 0).startItem);
	}

	[Fact]
	public void RandomizeRowKeepsSpecialItemsAndTheLevelsColours()
	{
		LevelConfig level = NewLevel();
		level.GetCell(0, 1).startItem = ItemKind.Bomb;
		level.GetCell(1, 1).startItem = ItemKind.None;
		EditorGui.ShiftUp();
		// After ShiftUp and RandomizeRow(0, 4), the red cell stays in row 0 and the bomb sits in
		// row 1. Row 1's 15 cells after the first, including the one set to None, become normal
		// balls coloured from Green0 to Violet3.
		EditorGui.RandomizeRow(0, 4);
		Assert.Equal(ColorKind.Red1, level.rows[0].cells[0].startColor);
		Assert.Equal(ItemKind.Bomb, level.rows[1].cells[0].startItem);
		foreach (CellConfig cell in level.rows[1].cells.GetRange(1, 15))
		{
			Assert.Equal(ItemKind.Normal, cell.startItem);
			Assert.InRange(cell.startColor, ColorKind.Green0, ColorKind.Violet3);
		}
	}
}
