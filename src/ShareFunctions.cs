/// <summary>
/// Builds the share objects that do not need the game's state, and knows where the share images
/// are.
/// </summary>
public static class ShareFunctions
{
	/// <summary>
	/// The share images are on the game's site, in one folder per kind ("Win/", "Bonus/").
	/// </summary>
	public static string ImageFolder = "http://game.example/share/";

	public static string GetImageFolder()
	{
		return ImageFolder;
	}

	/// <summary>
	/// Named values: amount, reward (the localized "Reward" + reward type with the amount), day
	/// (counted from 1, as the daily popup shows it) and username.
	/// </summary>
	public static ShareObject GetShareObjectBonus(BonusResponse bonus)
	{
		ShareActionTypes type = GetBonusShareType(bonus.bonusType);
		DictionaryFixed<string, string> values = new DictionaryFixed<string, string>();
		values.Add("amount", bonus.amount.ToString());
		values.Add("reward", string.Format(Localization.Get("Reward" + bonus.rewardType), bonus.amount));
		values.Add("day", (bonus.day + 1).ToString());
		FriendInfo myInfo = Friends.GetMyInfo();
		if (myInfo != null)
		{
			values.Add("username", myInfo.name);
		}
		else
		{
			values.Add("username", Localization.Get("Username"));
		}
		string imagePath = GetImageFolder() + "Bonus/" + type + ".png";
		return new ShareObject(type, imagePath, values);
	}

	static ShareActionTypes GetBonusShareType(BonusType bonusType)
	{
		switch (bonusType)
		{
		case BonusType.PER_DAY:
			return ShareActionTypes.BonusPerDay;
		case BonusType.PER_DAY_CHAINED:
			return ShareActionTypes.BonusDaily;
		case BonusType.ONE_TIME:
			return ShareActionTypes.BonusOneTime;
		case BonusType.REFERRAL:
			return ShareActionTypes.BonusReferral;
		case BonusType.VIP:
			return ShareActionTypes.BonusVip;
		default:
			return ShareActionTypes.BonusOneTime;
		}
	}
}
