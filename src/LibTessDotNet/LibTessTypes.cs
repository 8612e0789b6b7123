/*
 * Tessellation options and vertex types: winding rules, output element kinds, contour orientation,
 * and a callback that builds vertex data.
 */
namespace LibTessDotNet
{
  /// <summary>
  /// Receives a position, the data objects of the contributing vertices and their float weights,
  /// and returns a single data object.
  /// </summary>
  public delegate object CombineCallback(Vec3 position, object[] data, float[] weights);

  public enum ContourOrientation
  {
    Original,
    Clockwise,
    CounterClockwise,
  }

  public struct ContourVertex
  {
    public Vec3 Position;
    public object Data;
  }

  public enum ElementType
  {
    Polygons,
    ConnectedPolygons,
    BoundaryContours,
  }

  public enum WindingRule
  {
    EvenOdd,
    NonZero,
    Positive,
    Negative,
    AbsGeqTwo,
  }
}
