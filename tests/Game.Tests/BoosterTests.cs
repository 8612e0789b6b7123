/*
 * Drives boosters through a game started with a fresh prefs file. The first test buys and casts
 * boosters through the match buttons and checks rubies, booster counts, moves and cleared cells.
 * The second checks how temporary boosters stack on the saved count. The third checks when a spell
 * is offered.
 */
using UnityEngine;
using Xunit;

/// Boosters in a running match: buying, using, counting and when a spell is available.
public class BoosterTests
{
	[Fact]
	public void ABoosterIsBoughtWithRubiesThenUsedInARunningLevel()
	{
		GameRun.Start("Nopay");
		// The add-moves booster starts out locked (see the third test), so a level is unlocked
		// before the match begins.
		The.progress.GetCampaignProgress(Campaign.FirstCampaign).UnlockLevel(2);
		GameLogic logic = MatchTests.Play(MatchTests.Level(WinCondition.Scores, 9, 0, 100000, "gry"));
		// 20 rubies pay for exactly two buys at 10 each: 20 goes to 10, then the second buy takes
		// it to 0, so the third BuyButton click opens BuyScreenNew.
		Wealth.Set(WealthType.RUBIES, 20);
		HostProgram.Run("click 105BoosterAddMoves");
		HostProgram.Run("click BuyButton");
		Assert.Equal(10, Wealth.Get(WealthType.RUBIES));
		Assert.Equal("1", HostProgram.Find("Count").GetComponent<UILabel>().text);
		HostProgram.Run("click 105BoosterAddMoves");
		HostProgram.Run("click UseButton");
		// The level starts with 9 moves, and each use adds 5: 9 becomes 14 here and 19 after the
		// second use below.
		Assert.Equal(14, logic.MovesLeft);
		Assert.Equal(0, The.progress.GetBoosterCount(SpellKind.AddMoves));
		HostProgram.Run("click 105BoosterAddMoves");
		HostProgram.Run("click BuyButton");
		HostProgram.Run("click 105BoosterAddMoves");
		HostProgram.Run("click UseButton");
		HostProgram.Run("click 105BoosterAddMoves");
		HostProgram.Run("click BuyButton");
		// With no rubies left, the shop screen opens, and the count and the moves stay as they
		// were.
		Assert.NotNull(HostProgram.Find("BuyScreenNew"));
		Assert.Equal(0, Wealth.Get(WealthType.RUBIES));
		Assert.Equal(0, The.progress.GetBoosterCount(SpellKind.AddMoves));
		Assert.Equal(19, logic.MovesLeft);
		HostProgram.Run("click CloseButton");

		// The explosive ball is bought and cast without the buttons, then shot by the tap; one
		// second later, cells 2 and 3 of the top row are empty and cell 1 is not.
		GlobalLogic.BuyBooster(SpellKind.ExplosiveBall, 1);
		Assert.True(The.progress.CastBooster(SpellKind.ExplosiveBall));
		HostProgram.Run("tap -5 8");
		GameRun.Frames(1f);
		Assert.True(logic.cells[0][2].IsEmpty() && logic.cells[0][3].IsEmpty());
		Assert.False(logic.cells[0][1].IsEmpty());
	}

	[Fact]
	public void TemporaryBoostersAreSpentFirstAndKeptApartFromTheSave()
	{
		GameRun.Start("Nopay");
		// Temporary boosters are cleared before and after the test, so no other test sees them.
		GlobalLogic.ClearTempBoosters();
		GlobalLogic.AddBoosterCount(SpellKind.SuperAim, 1);
		GlobalLogic.AddTempBooster(SpellKind.SuperAim, 2);
		Assert.Equal(3, GlobalLogic.GetBoosterCount(SpellKind.SuperAim));
		// With 1 saved and 2 temporary boosters, spending 1 takes a temporary one: the total drops
		// from 3 to 2 and the saved count stays 1.
		GlobalLogic.AddBoosterCount(SpellKind.SuperAim, -1);
		Assert.Equal(2, GlobalLogic.GetBoosterCount(SpellKind.SuperAim));
		Assert.Equal(1, (int)The.progress.Boosters[SpellKind.SuperAim]);
		// Spending 2 more uses the last temporary booster and then the saved one, leaving 0.
		GlobalLogic.AddBoosterCount(SpellKind.SuperAim, -2);
		Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.SuperAim));
		GlobalLogic.ClearTempBoosters();
	}

	[Fact]
	public void ASpellIsAvailableFromItsLevelOnAndOnlyWithTheLimitItAddsTo()
	{
		GameRun.Start("Nopay");
		MatchTests.Play(MatchTests.Level(WinCondition.Scores, 9, 0, 100000, "gry"));
		// Right after the start, add-moves is not offered and its button shows the BoosterLocked
		// sprite.
		Assert.False(GlobalLogic.IsSpellAvailable(SpellKind.AddMoves));
		Assert.Equal("BoosterLocked", HostProgram.Find("105BoosterAddMoves").GetComponent<UISprite>().spriteName);
		// With level 3 unlocked, the move-limited match offers add-moves and additional ball but
		// not add-time or super aim.
		The.progress.GetCampaignProgress(Campaign.FirstCampaign).UnlockLevel(3);
		Assert.True(GlobalLogic.IsSpellAvailable(SpellKind.AddMoves));
		Assert.True(GlobalLogic.IsSpellAvailable(SpellKind.AdditionalBall));
		Assert.False(GlobalLogic.IsSpellAvailable(SpellKind.AddTime));
		Assert.False(GlobalLogic.IsSpellAvailable(SpellKind.SuperAim));

		// A level with 0 moves and a 60-second limit offers none of add-time, add-moves or
		// additional ball at this progress.
		MatchTests.Play(MatchTests.Level(WinCondition.Scores, 0, 60, 100000, "gry"));
		Assert.False(The.progress.IsSpellAvailable(SpellKind.AddTime));
		Assert.False(The.progress.IsSpellAvailable(SpellKind.AddMoves));
		Assert.False(The.progress.IsSpellAvailable(SpellKind.AdditionalBall));
	}
}
