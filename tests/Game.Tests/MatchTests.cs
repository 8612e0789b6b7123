/*
 * Builds small levels in code and plays them in the Game scene of this process. Level turns row
 * strings into a LevelConfig, and Play loads the scene with it and clicks OkButton. The tests then
 * shoot by tapping or land balls directly through GameLogic.LandCandy. Results are checked on the
 * cell grid, the score, the scene dump or the log that GameRun collects, which Play clears for
 * each match.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// A match through the Game scene, on small levels made here.
public class MatchTests
{
	/// One string a row: '.' empty, g r y a normal ball of that colour, G R Y a lock, 1-9 a green
	/// bomb with that timer, # an obstacle. Only the first row's colours make the shots' colours.
	internal static LevelConfig Level(WinCondition win, int moves, int time, int target, params string[] rows)
	{
		LevelConfig level = new GameObject("TestLevel").AddComponent<LevelConfig>();
		// The level object survives scene loads, so the Game scene loaded by Play still finds it.
		Object.DontDestroyOnLoad(level.gameObject);
		level.rows = new List<Row>();
		for (int r = 0; r < rows.Length; r++)
		{
			// Every row gets MaxColumnCount cells, and positions past the end of the string become
			// '.'.
			Row row = new Row(r, LevelConfig.MaxColumnCount);
			for (int c = 0; c < row.cells.Count; c++)
			{
				char ch = c < rows[r].Length ? rows[r][c] : '.';
				CellConfig cell = row.cells[c];
				// '.', '#', digits and uppercase letters pick their items; any other character
				// becomes a normal ball.
				cell.startItem = ch == '.' ? ItemKind.None : ch == '#' ? ItemKind.Obstacle : char.IsDigit(ch) ? ItemKind.Bomb : char.IsUpper(ch) ? ItemKind.Lock : ItemKind.Normal;
				// The colour is the lowered character's index in gry plus one: g or G gives 1, r 2
				// and y 3, and any other character, such as '.', '#' or a digit, gives -1 + 1 = 0.
				cell.startColor = (ColorKind)("gry".IndexOf(char.ToLower(ch)) + 1);
				// A digit's value becomes the bomb's timer; for example, '2' gives param 2.
				cell.param = char.IsDigit(ch) ? ch - '0' : 0;
			}
			level.rows.Add(row);
		}
		level.Campaign = Campaign.FirstCampaign;
		level.Index = 1;
		level.WinCondition = win;
		level.MoveLimit = moves;
		level.TimeLimit = time;
		level.TargetScore = target;
		// One target fills both the score target and the empty-cells target, so the same helper
		// serves either win condition.
		level.TargetEmptyCells = target;
		level.numberOfColours = 1;
		return level;
	}

	internal static GameLogic Play(LevelConfig level)
	{
		// Clearing the log here lets Logged see only this match's lines.
		GameRun.Log.Clear();
		The.level = level;
		The.gameKind = GameKind.Campaign;
		Engine.LoadScene("Game");
		GameRun.Frames(0.1f);
		HostProgram.Run("click OkButton");
		return The.gameLogic;
	}

	static bool Logged(string text)
	{
		return GameRun.Log.Exists(delegate(string line) { return line.Contains(text); });
	}

	/// Lands a ball of that colour by what it hit, from just beside the cell at column, row.
	static bool Land(ColorKind color, GameObject hit, int column, int row)
	{
		// Places the ball 0.1 right of and 8.1 above that cell's target position, moving up, as if
		// it had just struck the given object.
		Vector2 position = GameLogic.GetTargetPosition(column, row) + new Vector3(0.1f, 8.1f, 0);
		return The.gameLogic.LandCandy(position, color, ItemKind.Normal, hit, Vector2.up);
	}

	[Fact]
	public void ALevelIsWonByItsScoreAfterThePinballAndLostByItsMoves()
	{
		GameRun.Start("Nopay");
		// One move and a target of 250: the tap's shot ends in the pinball, whose +250 wins.
		// Raising the target to 100000 makes the same shot lose on moves.
		LevelConfig level = Level(WinCondition.Scores, 1, 0, 250, "gg", "#");
		Play(level);
		HostProgram.Run("tap -6 8");
		GameRun.Frames(8f);
		Assert.True(Logged("+250 for Random at Collector0Small"));
		Assert.True(Logged("Pinball: 1 balls"));
		Assert.True(Logged("Level won: FirstCampaign01, score"));
		Assert.True(ProgressLogic.IsLevelCompleted(level));
		// Two OK clicks close the win popups, and the game returns to the world map.
		HostProgram.Run("click OkButton");
		HostProgram.Run("click OkButton");
		GameRun.Frames(3f);
		Assert.Equal("WorldMap", Application.loadedLevelName);

		level.TargetScore = 100000;
		Play(level);
		HostProgram.Run("tap -6 8");
		GameRun.Frames(8f);
		Assert.True(Logged("You are out of moves!"));
		// The loss is counted once as a failure of level 1.
		Assert.Equal(1, ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 1).TimesFailed);
		Assert.Equal("WorldMap", Application.loadedLevelName);
	}

	[Fact]
	public void ShotsLandNextToWhatTheyHitBurnGroupsOfThreeAndDropWhatNoLongerHangs()
	{
		GameRun.Start("Nopay");
		GameLogic logic = Play(Level(WinCondition.Scores, 9, 0, 100000, "gg.r", "r.r"));
		Cell[][] cells = logic.cells;
		CandyObject hanging = cells[1][0].candy;
		// A hit on the left wall does not land. A hit on the green at (0, 1) lands at column 2 of
		// row 0, which burns three greens for a score of 30 and drops the red at (1, 0).
		Assert.False(Land(ColorKind.Green0, HostProgram.Find("LeftWall"), 2, 0));
		Assert.True(Land(ColorKind.Green0, cells[0][1].candy.gameObject, 2, 0));
		Assert.True(cells[0][0].IsEmpty() && cells[0][1].IsEmpty() && cells[0][2].IsEmpty() && cells[1][0].IsEmpty());
		Assert.False(cells[1][2].IsEmpty());
		Assert.Equal(30, logic.score);
		// The dropped ball moves to the Drop layer, and its body is no longer kinematic.
		Assert.Equal(LayerMask.NameToLayer("Drop"), hanging.gameObject.layer);
		Assert.False(hanging.rigidbody2D.isKinematic);
		// A ball that hits the ceiling lands in the top row at the given column, 8 here.
		Assert.True(Land(ColorKind.Green0, HostProgram.Find("Ceiling"), 8, 0));
		Assert.Equal(ColorKind.Green0, cells[0][8].candy.GetColor());

		Vector2 position = new Vector2(7.8f, 0);
		// From x 7.8 with an x step of 0.4, the move reflects and x stays 7.8 to three places; the
		// leftward move does not reflect.
		Assert.True(logic.MoveAndReflect(ref position, new Vector3(0.4f, 1, 0)));
		Assert.Equal(7.8, position.x, 3);
		Assert.False(logic.MoveAndReflect(ref position, new Vector3(-0.4f, 1, 0)));
		GameGui.instance.ShowObjectives();
		Assert.NotNull(HostProgram.Find("MissionPopup"));
		// Under the Nopay partner, the mission popup has no leaderboard button.
		Assert.Null(HostProgram.Find("LeaderboardButton"));
	}

	/// Where the partner has leaderboards (Facebook), the mission popup's button shows the level's board.
	[Fact]
	public void OnFacebookTheMissionPopupsLeaderboardButtonShowsTheLevelsBoard()
	{
		GameRun.Start("Nopay");
		AbstractPaymentService original = The.paymentService;
		GameRun.Use(PartnerKind.Facebook);
		Play(Level(WinCondition.Scores, 9, 0, 100000, "gg"));
		GameGui.instance.ShowObjectives();
		HostProgram.Run("click LeaderboardButton");
		// The service and partner are restored before the assert, so a failed assert does not
		// leave Facebook in place.
		Object.Destroy(The.paymentService);
		The.paymentService = original;
		PartnerSetup.SetPartner(PartnerKind.Nopay);
		Assert.True(Logged("showing eleaderboard for:FirstCampaign 1"));
	}

	[Fact]
	public void ALockHoldsItsRowAndTheRowsAboveUntilItBurnsAndABombCountsDownToALoss()
	{
		GameRun.Start("Nopay");
		GameLogic logic = Play(Level(WinCondition.Scores, 9, 0, 100000, "yyrr", "yY.g"));
		Cell[][] cells = logic.cells;
		// The lock Y at (1, 1) keeps (0, 0) and (1, 0) from burning, while the lock itself can
		// burn.
		Assert.False(cells[0][0].candy.CanBurn());
		Assert.False(cells[1][0].candy.CanBurn());
		Assert.True(cells[1][1].candy.CanBurn());
		// A yellow landed on the lock leaves a normal ball in (1, 1) and frees (0, 0), (1, 0) and
		// (1, 3).
		Assert.True(Land(ColorKind.Yellow2, cells[1][1].candy.gameObject, 1, 2));
		Assert.IsType<NormalCandy>(cells[1][1].candy);
		Assert.True(cells[0][0].candy.CanBurn() && cells[1][0].candy.CanBurn() && cells[1][3].candy.CanBurn());

		// A bomb with timer 2 shows 1 after one shot and goes off after the second.
		logic = Play(Level(WinCondition.Scores, 9, 0, 100000, "gg2"));
		Land(ColorKind.Red1, HostProgram.Find("Ceiling"), 10, 0);
		Assert.Equal("1", logic.cells[0][2].candy.GetComponentInChildren<TextMesh>().text);
		Assert.False(Logged("A bomb went off!"));
		Land(ColorKind.Red1, HostProgram.Find("Ceiling"), 14, 0);
		Assert.True(Logged("A bomb went off!"));
	}

	[Fact]
	public void EmptyingTheTopRowWinsAtOnceAndTimeRunningOutLoses()
	{
		GameRun.Start("Nopay");
		// Two cells to empty on row gg: a green at column 2 burns the three and leaves 0. A red at
		// column 0 raises it to 1, and reds at columns 1 and 2 burn and bring it back to 0.
		GameLogic logic = Play(Level(WinCondition.EmptyCells, 9, 0, 2, "gg"));
		Assert.Equal(2, logic.GetLeftEmptyCells());
		Land(ColorKind.Green0, HostProgram.Find("Ceiling"), 2, 0);
		Assert.Equal(0, logic.GetLeftEmptyCells());
		Land(ColorKind.Red1, HostProgram.Find("Ceiling"), 0, 0);
		Assert.Equal(1, logic.GetLeftEmptyCells());
		Land(ColorKind.Red1, HostProgram.Find("Ceiling"), 1, 0);
		Land(ColorKind.Red1, HostProgram.Find("Ceiling"), 2, 0);
		Assert.Equal(0, logic.GetLeftEmptyCells());
		GameRun.Frames(0.5f);
		Assert.True(Logged("Level won"));

		// A 1-second limit with no moves runs out within the 2-second wait.
		Play(Level(WinCondition.Scores, 0, 1, 10, "gr"));
		GameRun.Frames(2f);
		Assert.True(Logged("Time is up!"));
	}

	/// The scene helpers in the dump: a blocked bomb hides its countdown, the time limit counts
	/// down, the shine stays upright on the turned ball, the water reflects and waves, the slots fill
	/// as the top row empties, and a side bumper plays "Hit" in the pinball.
	[Fact]
	public void TheSceneHelpersShowInTheDump()
	{
		GameRun.Start("Nopay");
		GameLogic logic = Play(Level(WinCondition.EmptyCells, 0, 90, 1, "g..............g2", "grrrrrrrrrrr...r", ".rrrrrrrrrrr", "rrrrrrrrrrrr"));
		HostProgram.Run("mouse -6 8");
		string dump = HostProgram.Dump("");
		string water = HostProgram.Dump("WaterTile");
		Assert.DoesNotContain("Timer (", dump);
		// The 90-second limit shows as 1:29 once the countdown has begun.
		Assert.Contains("CountDown (0, 0) [text \"1:29\"]", dump);
		Assert.Matches("turned 22.5 \\[sprite Bullet\\w+\\] \\[Bullet\\] \\[DontRotate\\]\n  Shine \\(0, -6.5\\) \\[sprite shine\\]\n", dump);
		Assert.Contains("Water (0, -27) [PlanarReflection of WaterTile for Camera] [WaterBase of WaterTile for Camera]", dump);
		// A green landed on (1, 0) makes three greens with (0, 0) and empties a top-row cell, so a
		// star slot shows full.
		Land(ColorKind.Green0, logic.cells[1][0].candy.gameObject, 0, 2);
		GameRun.Frames(0.1f);
		// The water dump taken at the start must differ a tenth of a second later.
		Assert.NotEqual(water, HostProgram.Dump("WaterTile"));
		Assert.Contains("StarSlot(Clone) (0, 0.42) [sprite full-slot]", HostProgram.Dump("StarIcons"));
		// Checks the pinball dump once a second for up to 20 seconds until it shows the Hit
		// animation.
		for (int second = 0; second < 20 && !HostProgram.Dump("Pinball").Contains("[animator Hit]"); second++) GameRun.Frames(1f);
		Assert.Contains("[animator Hit]", HostProgram.Dump("Pinball"));
	}
}
