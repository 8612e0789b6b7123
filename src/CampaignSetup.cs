/*
 * Holds the table of campaign configurations, keyed by campaign. On first use of the class, it
 * stamps every level with the key of the campaign that owns it. GetUnlockedByDefaultCampaigns then
 * filters that table using each config's own unlock check.
 */
using System.Collections.Generic;

public static class CampaignSetup
{
    public static int maxLevelsPerCampaign = 25;

    public static DictionaryFixed<Campaign, CampaignConfig> Campaigns = new DictionaryFixed<Campaign, CampaignConfig>
    {
        {
            Campaign.FirstCampaign,
            new CampaignConfig
            {
                Campaign = Campaign.FirstCampaign,
                MusicTrack = new List<MusicTrackKind>
                {
                    MusicTrackKind.InGame
                },
                Requirements = new List<Campaign>(),
                OutroScene = "HumanFinishComix",
                Levels = new List<LevelConfig>
                {
                },

                DynamicDifficultyFailInterval = new qfloat(0f, 0f, new List<Curve>
                {
                    new Curve(0, 25, 2f, 0f)
                }),
                DynamicDifficultyBonus = new qfloat(0f, 0f, new List<Curve>
                {
                    new Curve(0, 25, 0.1f, 0f)
                }),
            }
        }
    };

    static CampaignSetup()
    {
        // Runs after the field initializers, so Campaigns is already filled. FirstCampaign's empty
        // but non-null list gives no iterations and no warning.
        foreach (var campaign in Campaigns)
        {
            if (campaign.Value.Levels != null)
            {
                foreach (var level in campaign.Value.Levels)
                {
                    level.Campaign = campaign.Key;
                }
            }
            else
            {
                // A null Levels list is only logged and left null.
                UnityEngine.Debug.LogWarning("No levels in campaign: " + campaign.Key);
            }
        }
    }

    public static List<CampaignConfig> GetUnlockedByDefaultCampaigns()
    {
        // The order follows the dictionary's Values enumeration, and an empty list, not null,
        // comes back when no config qualifies.
        var res = new List<CampaignConfig>();

        foreach (var c in Campaigns.Values)
        {
            if (c.IsUnlockedByDefault())
            {
                res.Add(c);
            }
        }

        return res;
    }
}
