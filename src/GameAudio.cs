/*
 * Wraps one AudioSource to play from a pool of clips, cycling in order or picking at random, with
 * an optional random pitch spread. Play resumes a paused clip instead of starting a new one.
 * Pause, UnPause and Stop keep isPaused in step with the source.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameAudio : MonoBehaviour
{
	[Header("References")]
	public AudioSource audioSource;

	[Header("Parameters")]
	public AudioClip[] audioClips;
	public bool randomizeOrder = false;
	[Range(0.0f, 1.0f)]
	public float pitchRandomness = 0.0f;

	public bool isPlaying { get => audioSource.isPlaying; }
	[HideInInspector]
	public bool isPaused = false;
	int clipIndex = 0;
	
	public void Play(float delay = 0.0f)
	{
		if (audioSource == null)
		{
			return;
		}

		if (audioClips == null || audioClips.Length < 1)
		{
			return;
		}

		if (isPaused)
		{
			UnPause();
			return;
		}

		AudioClip clip;
		if (audioClips.Length > 1)
		{
			if (randomizeOrder)
			{
				// The integer Random.Range excludes its upper bound, so any index from 0 to
				// Length-1 can come up, including the one just played.
				int randomIndex = Random.Range(0, audioClips.Length);
				clip = audioClips[randomIndex];
			}
			else
			{
				clip = audioClips[clipIndex];
				// Wraps the index, so with three clips the order runs 0, 1, 2, 0.
				clipIndex = (clipIndex + 1) % audioClips.Length;
			}
		}
		else
		{
			clip = audioClips[0];
		}

		audioSource.clip = clip;

		if (pitchRandomness > 0.0f)
		{
			// With pitchRandomness 0.2 the pitch lands between 0.8 and 1.2; at 0 the last pitch
			// set is kept.
			audioSource.pitch = Random.Range(1.0f - pitchRandomness, 1.0f + pitchRandomness);
		}

		if (isPaused)
		{
			audioSource.UnPause();
		}
		else if (delay > 0.0f)
		{
			audioSource.PlayDelayed(delay);
		}
		else
		{
			audioSource.Play();
		}

		isPaused = false;
	}

	public void Pause()
	{
		if (audioSource == null)
		{
			return;
		}

		audioSource.Pause();
		isPaused = true;
	}

	public void UnPause()
	{
		if (audioSource == null)
		{
			return;
		}

		audioSource.UnPause();
		isPaused = false;
	}

	public void Stop()
	{
		if (audioSource == null)
		{
			return;
		}

		audioSource.Stop();
		isPaused = false;
	}

	public void Mute()
	{
		audioSource.mute = true;
	}

	public void UnMute()
	{
		audioSource.mute = false;
	}

	public void SetPitch(float pitch)
	{
		if (audioSource == null)
		{
			return;
		}

		audioSource.pitch = pitch;
	}
}
