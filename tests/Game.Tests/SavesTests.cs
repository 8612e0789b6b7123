/*
 * Checks the save pipeline against PlayerPrefs and a local test server. It covers local saves read
 * back with their hash, the choice between the server's save and the local one, older-format keys
 * moved to the Save_ keys, and uploads chained on the hash the server last stored. Levels builds a
 * save with a given count of completed first-campaign levels.
 */
using UnityEngine;
using Xunit;

/// Saves: the local save, the server's save, choosing between them and the upload chain.
public class SavesTests
{
	static Progress Levels(int count, int scores)
	{
		Progress progress = Progress.CreateDefaultSave();
		for (int i = 1; i <= count; i++)
		{
			// Levels are keyed from 1, so a count of 2 fills levels 1 and 2, each with the same
			// score.
			progress.GetCampaignProgress(Campaign.FirstCampaign).levelProgress[i] = new LevelProgress(scores);
		}
		return progress;
	}

	static string Hash(Progress progress)
	{
		string hash;
		Saves.GetSaveTextAndHash(progress, out hash);
		return hash;
	}

	[Fact]
	public void SaveRoundTripsThroughPlayerPrefs()
	{
		GameRun.Start("Nopay");
		Progress progress = Levels(2, 1500);
		Saves.SaveProgress(progress, false);
		The.progress = null;
		Assert.Equal(progress.Serialize(), Saves.LoadSave(true).Serialize());
		Assert.Equal(Hash(progress), PlayerPrefs.GetString("Save_Hash"));
	}

	[Theory]
	[InlineData(2, true)]
	[InlineData(1, false)]
	public void ServerSaveIsTakenOnlyWhenBetter(int serverLevels, bool serverTaken)
	{
		GameServer server;
		Progress local = Levels(1, 100);
		Progress remote = Levels(serverLevels, 200);
		ServerState state = GameRun.Online(out server);
		The.progress = local;
		// The server holds a save for player p. With 2 levels against the local 1 it is taken;
		// with 1 level at score 200 against the local 1 at 100 it is not.
		state.saveTexts["p"] = remote.Serialize();
		OnlineSaves.Init();
		GameRun.Frames(0.1f);
		server.Stop();
		Assert.Equal((serverTaken ? remote : local).Serialize(), The.progress.Serialize());
		Assert.Equal((serverTaken ? remote : local).Serialize(), PlayerPrefs.GetString("Save_Data", local.Serialize()));
		// When the local save is kept, its own hash is recorded as the remote save hash in the
		// saveInfo prefs.
		if (!serverTaken) Assert.Equal(Hash(local), IntegrationUtils.ReadPrefs("saveInfo", SaveProgressState.Deserialize).remoteSaveHash);
	}

	[Fact]
	public void OldFormatSaveMovesToTheDefaultKeys()
	{
		GameRun.Start("Nopay");
		string old = "Savecd9e459ea708a948d5c2f5a6ca8838cf_";
		Saves.SaveToPrefsRaw("new", Levels(1, 100).Serialize(), "h1", "");
		PlayerPrefs.SetString(old + "Data", Levels(2, 100).Serialize());
		PlayerPrefs.SetString(old + "Hash", "h2");
		// The old-format save wins over the one already under the default keys, and its old Data
		// key is removed.
		Saves.MergeSaveFormats();
		Assert.Equal(Levels(2, 100).Serialize(), PlayerPrefs.GetString("Save_Data"));
		Assert.Equal("h2", PlayerPrefs.GetString("Save_Hash"));
		Assert.False(PlayerPrefs.HasKey(old + "Data"));
	}

	[Fact]
	public void UploadsChainOnTheServerSaveAndRetryOnlyOnTheirOwn()
	{
		GameServer server;
		ServerState state = GameRun.Online(out server);
		The.progress = Levels(1, 100);
		OnlineSaves.Init();
		Saves.SaveProgressToServer();
		GameRun.Frames(0.1f);
		Assert.Equal(Hash(The.progress), state.saveInfos["p"].GetString("saveHash"));
		The.progress = Levels(2, 100);
		Saves.SaveProgressToServer();
		GameRun.Frames(0.1f);
		Assert.Equal(Hash(The.progress), state.saveInfos["p"].GetString("saveHash"));
		Assert.Equal(Levels(2, 100).Serialize(), state.saveTexts["p"]);

		// A better local save kept at start is taken as the server's: its upload is refused, and
		// retried once the server's save is found among this device's own uploads.
		The.progress = Levels(3, 100);
		OnlineSaves.Init();
		GameRun.Frames(0.1f);
		string hash;
		string text = Saves.GetSaveTextAndHash(The.progress, out hash);
		OnlineSaves.instance.SaveProgress(text, "d", hash, false, 1);
		GameRun.Frames(0.1f);
		Assert.Equal(hash, state.saveInfos["p"].GetString("saveHash"));
		Assert.StartsWith("saved:", SaveInfo.entries[SaveInfo.entries.Count - 1]);

		// Overwriting the stored hash makes the server's save one this device did not upload, so
		// no retry is made and the log records cannot_remember.
		state.saveInfos["p"].Add("saveHash", "foreign");
		OnlineSaves.instance.SaveProgress(text, "d", hash, false, 1);
		GameRun.Frames(0.1f);
		server.Stop();
		Assert.Equal("foreign", state.saveInfos["p"].GetString("saveHash"));
		Assert.StartsWith("cannot_remember:", SaveInfo.entries[SaveInfo.entries.Count - 1]);
	}

	[Fact]
	public void BrokenSaveThrowsInvalidSaveExceptionOrGivesADefaultSave()
	{
		GameRun.Start("Nopay");
		PlayerPrefs.SetString("Save_Data", "not a save");
		The.progress = null;
		// LoadSave(true) throws on an unreadable save, while LoadSave(false) falls back to the
		// default save.
		Assert.Equal("CorruptedSaveFile", Assert.Throws<InvalidSaveException>(delegate { Saves.LoadSave(true); }).error);
		Assert.Equal(Progress.CreateDefaultSave().Serialize(), Saves.LoadSave(false).Serialize());
	}
}
