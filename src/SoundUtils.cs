using UnityEngine;

/// <summary>
/// Plays sound effects (the clips of SoundFxManager) as one-shots through a shared AudioSource on
/// a hidden object that survives scene loads, made on first use. A missing clip plays nothing.
/// </summary>
public static class SoundUtils
{
	static AudioSource source;

	public static void PlaySound(AudioClip clip, float volume)
	{
		if (clip == null)
		{
			return;
		}
		if (source == null)
		{
			GameObject go = new GameObject("SoundUtils");
			Object.DontDestroyOnLoad(go);
			source = go.AddComponent<AudioSource>();
		}
		source.PlayOneShot(clip, volume);
	}
}
