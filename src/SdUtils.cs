using UnityEngine;

public static class SdUtils
{
	/// <summary>
	/// "Player" and four digits taken from the device id, so a device always gets the same name,
	/// e.g. "Player0427".
	/// </summary>
	public static string GenerateMyName()
	{
		string deviceId = SystemInfo.deviceUniqueIdentifier ?? string.Empty;
		int hash = 0;
		foreach (char c in deviceId)
		{
			hash = unchecked(hash * 31 + c);
		}
		return "Player" + ((hash & 0x7fffffff) % 10000).ToString("0000");
	}
}
