using System;
using UnityEngine;

/// <summary>
/// An item (artifact) bonus: shows the reward, and closing the popup collects amount artifacts of
/// the kind that bonus.name names. GlobalLogic leaves such a bonus queued (its
/// OnCollectBonusResponse never removes it), so it is taken off the queue here as the popup opens,
/// or a recheck while it is open would show it again. Prefab "BonusPopupArtifact": UILabel "Text",
/// buttons "OkButton" and optionally "CloseButton".
/// </summary>
public class BonusPopupArtifact : IngamePopup
{
	public static void ShowPopup(BonusResponse bonus, Action onClose)
	{
		if (Auth.loginData != null)
		{
			Auth.loginData.bonuses.Remove(bonus);
		}
		BonusPopupArtifact popup = Show<BonusPopupArtifact>(delegate
		{
			Collect(bonus);
			if (onClose != null)
			{
				onClose();
			}
		});
		if (popup == null)
		{
			return;
		}
		SetLabel(popup.transform, "Text", string.Format(Localization.Get("Reward" + bonus.rewardType), bonus.amount));
		SetClick(popup.transform, "OkButton", popup.Close);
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
