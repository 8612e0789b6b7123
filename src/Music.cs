using UnityEngine;

/// <summary>
/// The music track playing. The game ships no music clips, so a change of track is only
/// remembered and logged; asking for the playing track again changes nothing.
/// </summary>
public static class Music
{
	static MusicTrackKind currentTrack = MusicTrackKind.None;

	public static void Play(MusicTrackKind track)
	{
		if (track == currentTrack)
		{
			return;
		}
		currentTrack = track;
		Debug.Log("Music: " + track);
	}
}
