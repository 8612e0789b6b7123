/*
 * Candy-shape helpers and a Section view onto the editor's current level. CandyHelper gives every
 * item kind a 1x1 size, so IsMultiCellCandy is always false, and only Normal items have a color.
 * Section stores nothing itself: each property reads or writes EditorGui.level, except the column
 * count, which comes from EditorGui.MaxNumberOfColumns.
 */
using System.Collections.Generic;

using UnityEngine;

internal class CandyHelper
{
  public static bool HasColor(ItemKind itemKind)
  {
    return itemKind == ItemKind.Normal;
  }

  public static void GetCandyDimensions(ItemKind itemKind, out int width, out int height)
  {
    width = 1;
    height = 1;
  }

  public static bool IsMultiCellCandy(ItemKind itemKind)
  {
    int width, height;
    GetCandyDimensions(itemKind, out width, out height);
    return width > 1 || height > 1;
  }

  public static string GetItemCountDescription(ItemCount item)
  {
    return string.Empty;
  }
}

public class Section
{
  /// <summary>
  /// Setters write straight into the shared EditorGui.level, so every other reader of that level
  /// sees the change at once.
  /// </summary>
  public int offsetX
  {
    get { return EditorGui.level.offsetX; }
    set { EditorGui.level.offsetX = value; }
  }

  public int offsetY
  {
    get { return EditorGui.level.offsetY; }
    set { EditorGui.level.offsetY = value; }
  }
  /// <summary>
  /// Returns number of columns.
  /// </summary>
  public int numberOfColumns
  {
    get { return EditorGui.MaxNumberOfColumns; }
  }

  /// <summary>
  /// Returns number of rows.
  /// </summary>
  public int numberOfRows
  {
    get { return EditorGui.level.numberOfRows; }
  }

  /// <summary>
  /// Represents array of rows.
  /// </summary>
  public List<Row> rows
  {
    get { return EditorGui.level.rows; }
  }
}
