/// <summary>
/// A player's scores in one campaign as friends see them: the best score by level index and the
/// highest level index with a score.
/// </summary>
public class CampaignInfo
{
	public int lastLevel;
	public DictionaryFixed<int, int> levelScores;

	public CampaignInfo()
	{
	}
}
