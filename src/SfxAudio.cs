/*
 * Sound effect component whose id lets SfxManager look it up.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SfxAudio : GameAudio {
	[Header("Sfx ID")]
	// ID of the sound effect.
	public SfxManager.SfxAudioId id;
}
