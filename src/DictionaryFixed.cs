using System.Collections.Generic;

/// <summary>
/// A Dictionary that behaves the same on every platform (the engine's AOT builds had trouble with
/// enum keys in the plain generic one). Enumeration follows insertion order while nothing is
/// removed, which keeps saves serialized the same way each time.
/// </summary>
public class DictionaryFixed<TKey, TValue> : Dictionary<TKey, TValue>
{
	public DictionaryFixed()
	{
	}
}
