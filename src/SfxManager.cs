/*
 * The sound-effect twin of MusicManager: one persistent set of effects, each found by SfxAudioId
 * through a dictionary filled in Awake. Calls for an id that is not in the list do nothing. Mute
 * state is stored in PlayerPrefs under "SfxMuted", applied to every effect's audioSource, and
 * applied again in Awake. The jump sound belongs to the active bunny (its BunnyAudio).
 */
using System.Collections.Generic;
using UnityEngine;

public class SfxManager : MonoBehaviour {
	// All the sound effects available in game.
	public enum SfxAudioId {
		NONE, LAND, REVIVE, SQUASH, SMACK, GAMEOVER, HEADSTART, SPLASH, CARROT, BOUNCEBACK, CAGEBREAK,
		BUNNYUNLOCKED, BIGCARROT, TENSMALLCARROTS, BINGO1, BINGO2, BINGO3, BINGOREWARD, STAMP,
		GACHAPONMACHINE, GACHAPONPRIZE, PURCHASENEW
	}

	[Header("References")]
	// List of sound effects.
	public SfxAudio[] sfxList = null;

	// A dictionary containing sound effect indices for quick access.
	private Dictionary<SfxAudioId, int> sfxIndices = new Dictionary<SfxAudioId, int>();

	private static SfxManager _instance;

	// Returns true if sound effects are muted.
	public bool IsMuted {
		get { return PlayerPrefs.GetInt("SfxMuted") > 0; }
	}

	// Instance of the SfxManager.
	public static SfxManager Instance {
		get {
			if (_instance == null) {
				GameObject obj = GameObject.Find(typeof(SfxManager).Name);

				if (obj != null) {
					_instance = obj.GetComponent<SfxManager>();
				}
			}

			return _instance;
		}
		private set { _instance = value; }
	}

	private void Awake() {
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(this);

		for (int i = 0; i < sfxList.Length; i++) {
			sfxIndices.Add(sfxList[i].id, i);
		}

		if (IsMuted) {
			MuteSfx();
		}
	}

	// Plays the sound effect with the given id.
	public void PlaySfx(SfxAudioId id, float delay = 0.0f) {
		SfxAudio targetSfx = GetSfxAudio(id);
		if (targetSfx == null) {
			return;
		}

		targetSfx.Play(delay);
	}

	// Stops the sound effect with the given id.
	public void StopSfx(SfxAudioId id) {
		SfxAudio targetSfx = GetSfxAudio(id);
		if (targetSfx == null) {
			return;
		}

		targetSfx.Stop();
	}

	// Sets the pitch of the given sound effect.
	public void SetSfxPitch(SfxAudioId id, float pitch) {
		SfxAudio targetSfx = GetSfxAudio(id);
		if (targetSfx == null) {
			return;
		}

		targetSfx.SetPitch(pitch);
	}

	// Plays the active bunny's jump sound, muted along with the other effects.
	public void PlayJumpSfx() {
		Bunny bunny = BunniesManager.Instance.ActiveBunny;
		if (bunny == null || bunny.jumpAudio == null) {
			return;
		}

		bunny.jumpAudio.audioSource.mute = IsMuted;
		bunny.jumpAudio.Play();
	}

	#region SFX MUTING

	// Mutes the sound effects.
	public void MuteSfx() {
		for (int i = 0; i < sfxList.Length; i++) {
			sfxList[i].audioSource.mute = true;
		}

		PlayerPrefs.SetInt("SfxMuted", 1);
		PlayerPrefs.Save();
	}

	// Unmutes the sound effects.
	public void UnMuteSfx() {
		for (int i = 0; i < sfxList.Length; i++) {
			sfxList[i].audioSource.mute = false;
		}

		PlayerPrefs.SetInt("SfxMuted", 0);
		PlayerPrefs.Save();
	}

	#endregion

	// Gets the SfxAudio from the stored list based on the given id.
	private SfxAudio GetSfxAudio(SfxAudioId id) {
		int index;
		if (!sfxIndices.TryGetValue(id, out index)) {
			return null;
		}

		return sfxList[index];
	}
}
