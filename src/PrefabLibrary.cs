using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The named prefabs of the scenes, kept across scene loads. Adding a name again replaces its
/// prefab, so each map visit registers its list anew.
/// </summary>
public static class PrefabLibrary
{
	static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	public static void Add(List<PrefabConfig> configs)
	{
		if (configs == null)
		{
			Debug.LogWarning("PrefabLibrary: no prefab list to add");
			return;
		}
		foreach (PrefabConfig config in configs)
		{
			if (config == null || string.IsNullOrEmpty(config.name) || config.prefab == null)
			{
				Debug.LogError("PrefabLibrary: skipped a prefab entry without name or prefab");
				continue;
			}
			prefabs[config.name] = config.prefab;
		}
	}

	/// <summary>
	/// Null when no prefab of that name was added, or when it has been destroyed since.
	/// </summary>
	public static GameObject Get(string name)
	{
		GameObject prefab;
		if (name != null && prefabs.TryGetValue(name, out prefab) && prefab != null)
		{
			return prefab;
		}
		return null;
	}
}
