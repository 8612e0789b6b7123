using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A balance value that depends on the level index: Base + PerLevel * index, plus the value of the
/// first curve whose range holds the index (nothing is added outside every curve). For example
/// new qfloat(0f, 0f, { new Curve(0, 25, 2f, 0f) }) is 2 on levels 0 to 25.
/// </summary>
public class qfloat
{
	public float Base;
	public float PerLevel;
	public List<Curve> Curves;

	public qfloat(float baseValue, float perLevel, List<Curve> curves)
	{
		Base = baseValue;
		PerLevel = perLevel;
		Curves = curves ?? new List<Curve>();
	}

	public float GetValue(int index)
	{
		float result = Base + PerLevel * index;
		foreach (Curve curve in Curves)
		{
			if (curve.Contains(index))
			{
				result += curve.GetValue(index);
				break;
			}
		}
		return result;
	}

	public int GetIntValue(int index)
	{
		return Mathf.RoundToInt(GetValue(index));
	}
}
