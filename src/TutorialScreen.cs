using UnityEngine;

/// <summary>
/// The tutorial screen of the Game scene. GamePrefabs only holds a reference to it; nothing in the
/// game shows tutorials yet.
/// </summary>
public class TutorialScreen : MonoBehaviour
{
}
