/*
 * Plain data record describing a save: levels completed, the device, and a date held as text.
 */
using System;

using UnityEngine;

public class SaveNiceDescription {
  public int LevelsCompleted;
  public string Device;
  public string DateTime;
}
