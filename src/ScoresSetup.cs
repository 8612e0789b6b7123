/*
 * Constant score values, and lookups that turn a pinball target or a collector size into points.
 * Both lookups switch over every member of their enum. A value with no case, such as one cast from
 * an out-of-range integer, throws ArgumentOutOfRangeException instead of returning zero.
 */
using System;

public static class ScoresSetup
{
  public const int CandyBaseScore = 10;
  public const int SucessefullComboMult = 5;
  public const int DoubleScoreModeStart = 5;

  // new pinball
  public const int pulkisScore = 5;
  public const int sideBumpScore = 15;
  public const int middleBoxScore = 100;
  public const int blueArrowBottomScore = 50;
  public const int bottomBorderScore = 25;
  public const int sideHoleScore = 100;
  public const int blueLEDScore = 5;

  /// <summary>
  /// Collector scores double from tier to tier: 250, 500, 1000.
  /// </summary>
  public const int smallCollectorScore = 250;
  public const int mediumCollectorScore = 500;
  public const int bigCollectorScore = 1000;

  /// <summary>
  /// Example: SideBump gives 15 points, while MiddleBox and SideHole share the top value of 100.
  /// </summary>
  public static int GetPinballScores(PinballScoresType type)
  {
    switch (type)
    {
      case PinballScoresType.Pulkis:
        return pulkisScore;
      case PinballScoresType.SideBump:
        return sideBumpScore;
      case PinballScoresType.MiddleBox:
        return middleBoxScore;
      case PinballScoresType.BlueArrowBottom:
        return blueArrowBottomScore;
      case PinballScoresType.BottomBorder:
        return bottomBorderScore;
      case PinballScoresType.SideHole:
        return sideHoleScore;
      case PinballScoresType.BlueLED:
        return blueLEDScore;
    }
    // Reached only for values outside the declared members, since each named member returns above.
    throw new ArgumentOutOfRangeException("Unknown pinball scores type: " + type);
  }

  public static int GetCollectorScores(CollectorType type)
  {
    switch (type)
    {
      case CollectorType.Small:
        return smallCollectorScore;
      case CollectorType.Medium:
        return mediumCollectorScore;
      case CollectorType.Big:
        return bigCollectorScore;
    }
    // Reached only when the collector value matches none of Small, Medium or Big.
    throw new ArgumentOutOfRangeException("Unknown collector type: " + type);
  }
}
