/// <summary>
/// A straight piece of a per-level value: from level index From to To (both included) it is
/// Value at From and grows by PerLevel for each level after it.
/// </summary>
public class Curve
{
	public int From;
	public int To;
	public float Value;
	public float PerLevel;

	public Curve(int from, int to, float value, float perLevel)
	{
		From = from;
		To = to;
		Value = value;
		PerLevel = perLevel;
	}

	public bool Contains(int index)
	{
		return index >= From && index <= To;
	}

	public float GetValue(int index)
	{
		return Value + PerLevel * (index - From);
	}
}
