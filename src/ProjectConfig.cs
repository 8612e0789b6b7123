using UnityEngine;

/// <summary>
/// The "ProjectConfig" Resources prefab's component; GlobalSetup takes the game id from the
/// bundle id's last part.
/// </summary>
public class ProjectConfig : MonoBehaviour
{
	public string bundleID;
	public string codename;
}
