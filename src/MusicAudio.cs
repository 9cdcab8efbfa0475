/*
 * Music track component whose id lets MusicManager look it up.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicAudio : GameAudio {
	[Header("Music ID")]
	// ID of the music.
	public MusicManager.MusicAudioId id;
}
