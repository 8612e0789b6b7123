/// <summary>
/// Random comes first, so a colour's value is its number plus CellConfig.ColorOffset (Green0 is 1).
/// The editor draws colours from 1 to the level's numberOfColours, and ColorHelper treats every
/// member up to _6 as available; prefab arrays in GamePrefabs are indexed by these values.
/// </summary>
public enum ColorKind
{
  Random,
  Green0,
  Red1,
  Yellow2,
  Violet3,
  _4,
  _5,
  _6,
}
