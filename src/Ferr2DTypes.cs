/*
 * Terrain fill modes, edge directions, path loop modes, a JSON type tag and an interface for
 * rebuilding a path.
 */
using System;

public enum Ferr2DT_FillMode
{
  Closed,
  Skirt,
  None,
  InvertedClosed,
  FillOnlyClosed,
  FillOnlySkirt,
}

/// <summary>
/// Top to Bottom are 0 to 3, while None is 100 and so lies outside that range.
/// </summary>
public enum Ferr2DT_TerrainDirection
{
  Top = 0,
  Left = 1,
  Right = 2,
  Bottom = 3,
  None = 100,
}

public interface Ferr2D_IPath
{
  void RecreatePath(bool aFullRebuild);
}

public enum Ferr2D_LoopMode
{
  Stop,
  Loop,
  Next,
}

public enum Ferr_JSONType
{
  String,
  Number,
  Object,
  Array,
  Bool,
}
