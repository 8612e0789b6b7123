/*
 * Static enum helpers that map campaigns to numbers and to neighbouring campaigns, and color kinds
 * to Unity colors.
 */
using UnityEngine;

public static class EnumHelper {
  public static DictionaryFixed<Race, MonsterKind> RaceMonsterKinds = new DictionaryFixed<Race, MonsterKind>();

  /// <summary>
  /// Returns 1 for FirstCampaign and 0 for every other campaign, including None and Update.
  /// </summary>
  public static int CampaignToInt(Campaign c)
  {
    Campaign curCampaign = c;
    if (curCampaign == Campaign.FirstCampaign)
    {
      return 1;
    }
    return 0;
  }

  /// <summary>
  /// Returns None for any input, and so does GetNextCampaign below.
  /// </summary>
  public static Campaign GetPrevCampaign(Campaign campaign)
  {
    return Campaign.None;
  }

  public static Campaign GetNextCampaign(Campaign campaign)
  {
    return Campaign.None;     
  }

  /// <summary>
  /// Only four color kinds have RGB values here; any other kind gets white.
  /// </summary>
  public static Color GetColor(ColorKind color)
  {
    switch (color)
    {
      case ColorKind.Green0:
        return new Color(0.765f, 1.0f, 0.0f);
      case ColorKind.Red1:
        return new Color(1.0f, 0.678f, 0.208f);
      case ColorKind.Yellow2:
        return new Color(1.0f, 0.922f, 0.016f);
      case ColorKind.Violet3:
        return new Color(0.588f, 0.761f, 1.0f);
    }
    return Color.white;
  }
}
