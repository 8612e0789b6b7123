using System.Collections.Generic;

/// <summary>
/// Ruby rewards for winning a campaign level, by campaign and then by level index. They are paid
/// only where real-money purchases are disabled (see GlobalLogic.ApplyReward).
/// </summary>
public static class GoldSetup
{
	/// <summary>
	/// Paid on every win of a level.
	/// </summary>
	public static DictionaryFixed<Campaign, qfloat> RubyRewardForMissionEveryWin = new DictionaryFixed<Campaign, qfloat>
	{
		{
			Campaign.FirstCampaign,
			new qfloat(0f, 0f, new List<Curve>
			{
				new Curve(0, 25, 1f, 0f)
			})
		}
	};

	/// <summary>
	/// Paid on top of the every-win reward the first time a level is completed.
	/// </summary>
	public static DictionaryFixed<Campaign, qfloat> RubyRewardForMissionOnce = new DictionaryFixed<Campaign, qfloat>
	{
		{
			Campaign.FirstCampaign,
			new qfloat(0f, 0f, new List<Curve>
			{
				new Curve(0, 25, 3f, 0f)
			})
		}
	};
}
