/// <summary>
/// A place on the campaign map: a campaign and a level index inside it (levels count from 1).
/// </summary>
public class CampaignLevelIndex
{
	public Campaign campaign;
	public int levelIndex;

	public CampaignLevelIndex(Campaign campaign, int levelIndex)
	{
		this.campaign = campaign;
		this.levelIndex = levelIndex;
	}

	public override string ToString()
	{
		return string.Format("{0}#{1}", campaign, levelIndex);
	}

	public static int GetLevelNumber(LevelConfig level)
	{
		return GetLevelNumber(level.Campaign, level.Index);
	}

	/// <summary>
	/// The number shown to the player: the index inside the campaign plus the level counts of the
	/// campaigns before it, in EnumHelper's campaign order. For example level 3 of a campaign that
	/// follows one of 25 levels is number 28.
	/// </summary>
	public static int GetLevelNumber(Campaign campaign, int levelIndex)
	{
		int number = levelIndex;
		Campaign prevCampaign = EnumHelper.GetPrevCampaign(campaign);
		while (prevCampaign != Campaign.None)
		{
			CampaignConfig prevConfig = CampaignConfig.GetCampaign(prevCampaign);
			if (prevConfig != null)
			{
				number += prevConfig.GetLevelCount();
			}
			prevCampaign = EnumHelper.GetPrevCampaign(prevCampaign);
		}
		return number;
	}
}
