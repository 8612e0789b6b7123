using System;
using UnityEngine;

/// <summary>
/// Language choice and localized counts. Unit words come from the localization: the key itself
/// holds the plural ("Moves" = "moves") and key + "1" the singular ("Moves1" = "move"); a missing
/// form falls back to the key itself.
/// </summary>
public static class LanguageUtils
{
	/// <summary>
	/// Sets the language from a locale such as "en_US" or "ru_RU" when it is one of the game's
	/// languages and the localization has it, and returns true. Otherwise sets defaultLanguage and
	/// returns false.
	/// </summary>
	public static bool TrySetLanguage(string locale, Language defaultLanguage)
	{
		Language language = GetLanguageByLocale(locale);
		if (language != Language.None && SetLanguage(language))
		{
			Debug.Log("Language set from locale " + locale + ": " + language);
			return true;
		}
		Debug.Log("Locale " + locale + " gives no language the localization has, using " + defaultLanguage);
		if (defaultLanguage != Language.None && defaultLanguage != Language.All)
		{
			SetLanguage(defaultLanguage);
		}
		return false;
	}

	static bool SetLanguage(Language language)
	{
		string name = language.ToString();
		Localization.language = name;
		if (Localization.language != name)
		{
			return false;
		}
		LanguageConfig.CurrentLanguage = language;
		return true;
	}

	static Language GetLanguageByLocale(string locale)
	{
		if (string.IsNullOrEmpty(locale) || locale.Length < 2)
		{
			return Language.None;
		}
		switch (locale.Substring(0, 2).ToLowerInvariant())
		{
		case "en":
			return Language.English;
		case "ru":
			return Language.Russian;
		case "zh":
			return Language.Chinese;
		case "lv":
			return Language.Latvian;
		case "es":
			return Language.Spanish;
		case "ja":
			return Language.Japanese;
		case "ko":
			return Language.Korean;
		case "nl":
			return Language.Dutch;
		case "fr":
			return Language.French;
		case "de":
			return Language.German;
		default:
			return Language.None;
		}
	}

	/// <summary>
	/// The count and its localized unit word put into format, e.g. (5, "Moves", "{0} {1}") gives
	/// "5 moves".
	/// </summary>
	public static string GetUnits(int count, string unitKey, string format)
	{
		string formKey = unitKey + GetPluralSuffix(count);
		string word = Localization.Get(formKey);
		if (string.IsNullOrEmpty(word) || word == formKey)
		{
			word = Localization.Get(unitKey);
		}
		return string.Format(format, count, word);
	}

	static string GetPluralSuffix(int count)
	{
		return Math.Abs(count) == 1 ? "1" : string.Empty;
	}

	/// <summary>
	/// A time in seconds in words, e.g. 90 gives "1 minute 30 seconds" (keys "Hours", "Minutes",
	/// "Seconds"); parts that are zero are left out, and 0 gives "0 seconds".
	/// </summary>
	public static string ToFullStringTime(int seconds)
	{
		int hours = seconds / 3600;
		int minutes = seconds % 3600 / 60;
		int secs = seconds % 60;
		string result = string.Empty;
		if (hours > 0)
		{
			result += GetUnits(hours, "Hours", "{0} {1}") + " ";
		}
		if (minutes > 0)
		{
			result += GetUnits(minutes, "Minutes", "{0} {1}") + " ";
		}
		if (secs > 0 || result.Length == 0)
		{
			result += GetUnits(secs, "Seconds", "{0} {1}");
		}
		return result.Trim();
	}
}
