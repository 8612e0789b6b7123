/*
 * Every scene is loaded through LoadScene by the name of its enum value. Loaders that start a
 * match set The.level first, and LoadEditorLevel also sets The.gameKind, while campaign play sets
 * it through SetCampaignGameType.
 */
using UnityEngine;

/// <summary>
/// Every scene change goes through here; scenes are loaded by the names of the Scenes enum.
/// </summary>
public static class ScenesLogic
{
	public static void LoadMap()
	{
		LoadScene(Scenes.WorldMap);
	}

	public static void LoadMenu()
	{
		LoadScene(Scenes.Menu);
	}

	public static void LoadNextUnlockedLevel()
	{
		LevelConfig level = ProgressLogic.GetNextUnlockedLevel();
		if (level == null)
		{
			return;
		}
		// When no life can be consumed, the life and VIP popup opens and no scene is loaded.
		if (!Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife))
		{
			GuiBase.ShowLifeAndVipPopup();
			return;
		}
		The.level = level;
		LoadScene(Scenes.Game);
	}

	public static void LoadEditorLevel(LevelConfig level)
	{
		The.gameKind = GameKind.Editor;
		The.level = level;
		LoadScene(Scenes.Game);
	}

	public static void LoadEditor()
	{
		LoadScene(Scenes.Editor);
	}

	public static void SetCampaignGameType()
	{
		The.gameKind = GameKind.Campaign;
	}

	static void LoadScene(Scenes scene)
	{
		Debug.Log("Loading scene " + scene);
		Application.LoadLevel(scene.ToString());
	}
}
