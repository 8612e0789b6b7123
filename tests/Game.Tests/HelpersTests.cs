using UnityEngine;
using Xunit;

/// Pause during a match.
public class HelpersTests
{
	/// The page's share window opened during a match stops time and the match clock until it closes.
	[Fact]
	public void TheShareWindowStopsARunningMatchUntilItCloses()
	{
		GameRun.Start("Nopay");
		GameLogic logic = MatchTests.Play(MatchTests.Level(WinCondition.Scores, 5, 0, 1000, "gg"));
		try
		{
			WaitingForSharePopup.ShowPopup();
			float passed = logic.passedTime;
			GameRun.Frames(1f);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(passed, logic.passedTime);
			WaitingForSharePopup.CloseShareInfoPopup();
			GameRun.Frames(1f);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(logic.passedTime > passed);
		}
		finally
		{
			GlobalLogic.ResetPause();
		}
	}
}
