/// <summary>
/// A player's scores in every campaign, as carried in FriendInfoResponse.campaigns.
/// </summary>
public class LevelsStatus
{
	public DictionaryFixed<Campaign, CampaignInfo> levels;

	public LevelsStatus()
	{
	}
}
