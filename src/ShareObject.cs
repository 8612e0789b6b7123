using System.Collections.Generic;

/// <summary>
/// What a share posts: title and message are the localized texts "Share" + type + "Title" and
/// "Share" + type + "Message" with each {name} replaced by its named value; the image links to the
/// game's page, and so does the action ("ShareActionText").
/// </summary>
public class ShareObject
{
	public ShareActionTypes type;
	public string title;
	public string message;
	public string imageUrl;
	public string imageHref;
	public string actionText;
	public string actionHref;

	public int CurrentLevelIndex;

	public ShareObject(ShareActionTypes type, string imageUrl, DictionaryFixed<string, string> values)
	{
		this.type = type;
		this.imageUrl = imageUrl;
		title = FillValues(Localization.Get("Share" + type + "Title"), values);
		message = FillValues(Localization.Get("Share" + type + "Message"), values);
		string gameUrl = GetGameUrl();
		imageHref = gameUrl;
		actionText = Localization.Get("ShareActionText");
		actionHref = gameUrl;
	}

	static string FillValues(string text, DictionaryFixed<string, string> values)
	{
		if (text == null || values == null)
		{
			return text;
		}
		foreach (KeyValuePair<string, string> pair in values)
		{
			text = text.Replace("{" + pair.Key + "}", pair.Value == null ? string.Empty : pair.Value);
		}
		return text;
	}

	/// <summary>
	/// The game's page at the partner; empty while there is no payment service or project config.
	/// </summary>
	static string GetGameUrl()
	{
		if (The.paymentService == null || GlobalSetup.projectConfig == null)
		{
			return string.Empty;
		}
		return The.paymentService.GetPartnerUrl();
	}

	public override string ToString()
	{
		return string.Format("ShareObject: {0}, Title: {1}, Message: {2}, Image: {3}", type, title, message, imageUrl);
	}
}
