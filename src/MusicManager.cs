/*
 * Keeps one persistent set of music tracks and finds each one by MusicAudioId through a
 * dictionary. Awake fills that dictionary once from musicList. Play, stop, pause and pitch calls
 * all resolve their track through GetMusicAudio, and they quietly do nothing for an id that is not
 * in the list. Mute state is stored in PlayerPrefs under "MusicMuted", applied to every track's
 * audioSource, and applied again in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour {
	// All the music available in game.
	public enum MusicAudioId { NONE, AMBIENCE, GAMEMUSIC, MENUMUSIC }

	[Header("References")]
	// List of music.
	public MusicAudio[] musicList = null;

	// A dictionary containing music indices for quick access.
	private Dictionary<MusicAudioId, int> musicIndices = new Dictionary<MusicAudioId, int>();

	private static MusicManager _instance;

	// Returns true if music is muted.
	public bool IsMuted {
		// Any stored value above zero counts as muted. A missing key reads as 0, so music starts
		// unmuted.
		get { return PlayerPrefs.GetInt("MusicMuted") > 0; }
	}

	// Instance of the MusicManager.
	public static MusicManager Instance {
		get {
			if (_instance == null) {
				// Looks for a scene object named exactly "MusicManager" and returns null when no
				// object has that name or it has no MusicManager component.
				GameObject obj = GameObject.Find(typeof(MusicManager).Name);

				if (obj != null) {
					_instance = obj.GetComponent<MusicManager>();
				}
			}

			return _instance;
		}
		private set { _instance = value; }
	}

	private void Awake() {
		// Configure this script to be singleton.
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(this);

		// Load the Music List to the dictionary.
		LoadMusicList();

		// Mute music according to music muted status.
		if (IsMuted) {
			MuteMusic();
		}
	}

	// Plays music with given MusicId.
	public void PlayMusic(MusicAudioId id, float delay = 0.0f, bool force = false) {
		// Get allocated music audio component based on ID, return if null.
		MusicAudio targetMusic = GetMusicAudio(id);
		if (targetMusic == null) {
			return;
		}

		// Play music based on delay.
		if (!targetMusic.isPlaying || force) {
			targetMusic.Play(delay);
		}
	}

	// Pauses all the music.
	public void StopMusic() {
		// Pauses every track in musicList, whether or not it is playing.
		for (int i = 0; i < musicList.Length; i++) {
			musicList[i].Pause();
		}
	}

	// Stops music based on ID.
	public void StopMusic(MusicAudioId id) {
		MusicAudio targetMusicAudio = GetMusicAudio(id);
		if (targetMusicAudio == null) {
			return;
		}

		targetMusicAudio.Stop();
	}

	// Pauses music with given MusicId.
	public void PauseMusic(MusicAudioId id) {
		MusicAudio targetMusic = GetMusicAudio(id);
		if (targetMusic == null) {
			return;
		}

		// Pause music if it is playing.
		if (targetMusic.isPlaying) {
			targetMusic.Pause();
		}
	}

	#region MUSIC MUTING

	// Mutes the music.
	public void MuteMusic() {
		for (int i = 0; i < musicList.Length; i++) {
			musicList[i].audioSource.mute = true;
		}

		// Saved at once, so the setting survives a restart and is restored in Awake.
		PlayerPrefs.SetInt("MusicMuted", 1);
		PlayerPrefs.Save();
	}

	// Unmutes the music.
	public void UnMuteMusic() {
		for (int i = 0; i < musicList.Length; i++) {
			musicList[i].audioSource.mute = false;
		}

		PlayerPrefs.SetInt("MusicMuted", 0);
		PlayerPrefs.Save();
	}

	#endregion

	// Sets the pitch of the given music.
	public void SetMusicPitch(MusicAudioId id, float pitch) {
		MusicAudio targetMusic = GetMusicAudio(id);
		if (targetMusic == null) {
			return;
		}

		targetMusic.SetPitch(pitch);
	}

	#region HELPER METHODS

	// Gets the MusicAudio from the stored music list based on the given Id.
	private MusicAudio GetMusicAudio(MusicAudioId id) {
		bool containsIndex = musicIndices.TryGetValue(id, out int index);
		if (!containsIndex) {
			return null;
		}

		MusicAudio targetMusic = musicList[index];
		return targetMusic;
	}

	// Loads the Music List to the dictionary for quick access.
	private void LoadMusicList() {
		for (int i = 0; i < musicList.Length; i++) {
			MusicAudio music = musicList[i];
			// Dictionary.Add throws on a duplicate key, so every track in musicList needs a
			// distinct id.
			musicIndices.Add(music.id, i);
		}
	}

	#endregion
}
