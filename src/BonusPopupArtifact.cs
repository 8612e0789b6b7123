using System;
using UnityEngine;

/// <summary>
/// An item (artifact) bonus: closing the popup collects amount artifacts of the kind that
/// bonus.name names. Prefab "BonusPopupArtifact": UILabel "Text", buttons "OkButton", "ShareButton", "FacebookShareButton" and optionally "CloseButton".
/// </summary>
public class BonusPopupArtifact : IngamePopup
{
	public static void ShowPopup(BonusResponse bonus, Action onClose)
	{
		ShowReward<BonusPopupArtifact>(bonus, delegate { Collect(bonus); }, onClose);
	}

	static void Collect(BonusResponse bonus)
	{
		ArtifactKind kind;
		try
		{
			kind = (ArtifactKind)Enum.Parse(typeof(ArtifactKind), bonus.name);
		}
		catch (Exception ex)
		{
			Debug.LogError("Item bonus of an unknown artifact " + bonus.name + ": " + ex.Message);
			return;
		}
		for (int i = 0; i < bonus.amount; i++)
		{
			Artifact artifact = new Artifact();
			artifact.Kind = kind;
			int id = 0;
			while (The.progress.Artifacts.ContainsKey(id))
			{
				id++;
			}
			The.progress.Artifacts.Add(id, artifact);
		}
		Saves.SaveProgressToServer();
	}
}
