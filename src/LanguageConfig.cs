/// <summary>
/// The language the game's texts are shown in; LanguageUtils.TrySetLanguage keeps it in step with
/// NGUI's Localization.language.
/// </summary>
public static class LanguageConfig
{
	public static Language CurrentLanguage = Language.English;
}
