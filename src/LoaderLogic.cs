using UnityEngine;

/// <summary>
/// The loader scene's start: sets the project config, then goes on to the world map. A
/// XiaomiLoader keeps it disabled until its login arrives, and Start waits for that.
/// </summary>
public class LoaderLogic : MonoBehaviour
{
	void Start()
	{
		Debug.Log("LoaderLogic: start");
		GlobalSetup.SetProjectConfig(null);
		ScenesLogic.LoadMap();
	}
}
