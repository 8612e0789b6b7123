using UnityEngine;

/// <summary>
/// The menu scene's script: its Play button goes back to the map; GlobalLogic pauses it with the
/// match and the map.
/// </summary>
public class MainMenuLogic : MonoBehaviour
{
	public static void Pause() {
	}

	public static void Unpause() {
	}

	public void Play() {
		ScenesLogic.LoadMap();
	}
}
