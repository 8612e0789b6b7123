/*
 * Shared level settings on a Unity component: identity, author data, win condition, and the time,
 * move and score limits. CheckAndFix clamps these into range, and the derived properties read the
 * limits to tell which lose condition applies.
 */
using UnityEngine;

/// <summary>
/// Abstract part of LevelConfig.
/// </summary>
public class LevelConfigAbstract : MonoBehaviour
{
	/// <summary>
	/// Length caps that CheckAndFix applies to the author, email and description.
	/// </summary>
	public const int AuthorMaxLength = 40;

	public const int AuthorEmailMaxLength = 50;

	public const int DescriptionMaxLength = 200;

	public Campaign Campaign;

	public int Index;

	public string author;

	public string authorEmail;

	public string id;

	public string description;

	public WinCondition WinCondition;

	public int TimeLimit;

	public int TargetScore = 100000;

	public int MoveLimit = 50;

	public virtual string Name
	{
		get
		{
			// For example, codename "c", Index 7 and description "x" give "c07 (x)"; an empty
			// description gives "c07".
			return string.Format("{0}{1:00}{2}", The.config.codename, Index, (description.Length <= 0) ? string.Empty : (" (" + description + ")"));
		}
	}

	/// <summary>
	/// Limits become non-negative and the target score at least 1. A level with neither a time nor
	/// a move limit gets one move, so some lose condition always exists.
	/// </summary>
	public virtual void CheckAndFix()
	{
		MoveLimit = Mathf.Max(0, MoveLimit);
		TimeLimit = Mathf.Max(0, TimeLimit);
		TargetScore = Mathf.Max(1, TargetScore);
		author = Utils.LimitLength(author, AuthorMaxLength);
		authorEmail = Utils.LimitLength(authorEmail, AuthorEmailMaxLength);
		description = Utils.LimitLength(description, DescriptionMaxLength);
		if (WinCondition == WinCondition.None)
		{
			WinCondition = WinCondition.Scores;
		}
		if (!IsTimeLimit && !IsMoveLimit)
		{
			MoveLimit = 1;
		}
	}

	public string GetLevelName()
	{
		return Name;
	}

	public string GetTargetText()
	{
		string text = string.Format(Localization.Get("TargetScore"), TargetScore);
		return text.Trim();
	}

	public bool IsTimeLimit
	{
		get
		{
			return TimeLimit > 0;
		}
	}

	public bool IsMoveLimit
	{
		get
		{
			return MoveLimit > 0;
		}
	}

	public LoseConditionForLevelArrange LoseConditionForLevelArrange
	{
		get
		{
			// Moves take precedence over time when both limits are set.
			return (!IsMoveLimit) ? (IsTimeLimit ? LoseConditionForLevelArrange.Time : LoseConditionForLevelArrange.None) : LoseConditionForLevelArrange.Moves;
		}
	}

	public int IndexTotal
	{
		get
		{
			return CampaignLevelIndex.GetLevelNumber(Campaign, Index);
		}
	}

	/// <summary>
	/// Builds a 32-character hex id from 16 random bytes, each padded to two digits.
	/// </summary>
	public void AssignRandomUid()
	{
		string text = string.Empty;
		byte[] array = new byte[16];
		for (int i = 0; i < 16; i++)
		{
			array[i] = (byte)Random.Range(0, 255);
			text += array[i].ToString("x").PadLeft(2, '0');
		}
		id = text;
	}

	public Race GetRace()
	{
		return CampaignConfig.GetCampaign(Campaign).Race;
	}
}
