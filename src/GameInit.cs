using UnityEngine;

/// <summary>
/// Start-of-session reports.
/// </summary>
public static class GameInit
{
	/// <summary>
	/// Records in the log that a signed-in session starts, with the save hashes known before the
	/// local and server saves are compared, the ruby balance and the partner. OnlineSaves goes on
	/// to choose the save itself.
	/// </summary>
	public static void PlayerAuthorized(AuthData auth, SaveProgressState saveState, int rubies, string partnerName)
	{
		string localSaveHash = string.Empty;
		string remoteSaveHash = string.Empty;
		if (saveState != null)
		{
			localSaveHash = saveState.localSaveHash;
			remoteSaveHash = saveState.remoteSaveHash;
		}
		Debug.Log(string.Format(
			"Player authorized: partner {0}, rubies {1}, local save hash {2}, remote save hash {3}, logged in {4}",
			partnerName,
			rubies,
			localSaveHash,
			remoteSaveHash,
			auth != null));
	}
}
