/// <summary>
/// Extension that treats a color as available when its enum value is at or below ColorKind._6.
/// </summary>
public static class ColorHelper
{
  static ColorKind lastAvailableColor = ColorKind._6;

  public static bool Available(this ColorKind color)
  {
    return color <= lastAvailableColor;
  }
}
