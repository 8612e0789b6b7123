using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State shared by the pint values while a save is serialized or read: the path of the member
/// being handled (for error messages) and the save's settings.
/// </summary>
public static class PintHelper
{
	/// <summary>
	/// Set while a stored save is read: a pint that cannot be read then fails the whole load.
	/// </summary>
	public static bool CheckSave;

	/// <summary>
	/// The save's random salt, reset to 0 before each save so the same progress gives the same text
	/// and hash. The plain form salts nothing with it.
	/// </summary>
	public static int SaveRandom;

	private static List<string> memberNames = new List<string>();

	/// <summary>
	/// The member names pushed so far, joined by '.', e.g. "Boosters.AddBall".
	/// </summary>
	public static string MemberPath
	{
		get { return string.Join(".", memberNames.ToArray()); }
	}

	public static void PushMemberName(string name)
	{
		memberNames.Add(name);
	}

	public static void PopMemberName()
	{
		if (memberNames.Count == 0)
		{
			Debug.LogWarning("PintHelper.PopMemberName without a pushed name");
			return;
		}
		memberNames.RemoveAt(memberNames.Count - 1);
	}

	public static void ClearPath()
	{
		memberNames.Clear();
	}
}
