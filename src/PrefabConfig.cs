using System;
using UnityEngine;

/// <summary>
/// A named prefab as a scene holds it. WorldMapLogic hands its list to PrefabLibrary.Add; popups
/// are looked up under their class name.
/// </summary>
[Serializable]
public class PrefabConfig
{
	public string name;
	public GameObject prefab;
}
