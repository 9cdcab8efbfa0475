// Stand-in for Unity's audio (plain: state is kept, nothing is played): AudioSource, AudioClip, AudioListener.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public bool mute;
		bool playing, paused;
		public bool isPlaying => playing && !paused && clip != null;
		public void Play() { playing = true; paused = false; }
		public void PlayDelayed(float delay) => Play();
		public void Stop() { playing = paused = false; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
	}
}
