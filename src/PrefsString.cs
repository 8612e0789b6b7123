using UnityEngine;

/// <summary>
/// A string kept in PlayerPrefs under a key; reading gives defaultValue until one is set. Converts
/// to string implicitly.
/// </summary>
public class PrefsString
{
	private string key;
	private string defaultValue;

	public PrefsString(string key, string defaultValue = "")
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public string Value
	{
		get { return PlayerPrefs.GetString(key, defaultValue); }
		set
		{
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}
	}

	public static implicit operator string(PrefsString prefsString)
	{
		return prefsString == null ? null : prefsString.Value;
	}

	public override string ToString()
	{
		return Value;
	}
}
