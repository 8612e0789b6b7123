using UnityEngine;

/// <summary>
/// The menu scene's script; GlobalLogic pauses it with the match and the map.
/// </summary>
public class MainMenuLogic : MonoBehaviour
{
	public static void Pause() {
	}

	public static void Unpause() {
	}
}
