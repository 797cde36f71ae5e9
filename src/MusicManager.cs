using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Single persistent music player. When a clip ends it picks another from the playlist.
/// </summary>
public class MusicManager : MonoBehaviour {

	private AudioSource audioSource;
	private AudioClip actualSong;
	public List<AudioClip> playList;

	private float volume = 1.0f;

	private static MusicManager instance;
	
	public static MusicManager Instance {
		get {
			if(instance == null) {
				GameObject musicManager = new GameObject("MusicManager");
				instance = musicManager.AddComponent<MusicManager>();
			}
			return instance;
		}
	}
	
	public void OnApplicationQuit() {
		instance = null;
	}


	public void Awake () {

		playList = new List<AudioClip>();

		// This sets instance to this component, so an existing instance is overwritten by
		// whichever object woke last.
		instance = GetComponent<MusicManager>();
		GameObject go = new GameObject("MusicAudioSource");
		go.transform.parent = this.transform;
		audioSource = go.AddComponent(typeof(AudioSource)) as AudioSource;
		// The source ignores the listener volume, so only setVolume and fades change its loudness.
		audioSource.ignoreListenerVolume = true;

		DontDestroyOnLoad(gameObject);
	}

	private void Update() {
		// End of clip is detected by playback time reaching the clip length, or by the source
		// having stopped, as its time goes back to 0 at the end; checked each frame.
		if (audioSource.clip != null && (audioSource.time >= audioSource.clip.length || !audioSource.isPlaying)) {
			AudioClip newClip = null;
			if (playList.Count > 1) {
				// The picking loop retries until the clip differs from the current one. With at
				// least two entries of different clips it ends. If every entry is the current
				// clip, it never does.
				while(true) {
					newClip = playList[UnityEngine.Random.Range(0,playList.Count)];
					if (newClip != audioSource.clip) {
						break;
					}
				}
			} else if (playList.Count == 1) {
				newClip = playList[0];
			}
			if (newClip != null) {
				playMusic(newClip, true);
			}
		}
	}

	/// <summary>
	/// Sets the volume.
	/// </summary>
	/// <param name='newVolume'>
	/// New volume.
	/// </param>
	public void setVolume(float newVolume) {
		if (Validators.validRange(0f,1f, newVolume)) {
			audioSource.volume = newVolume;
			volume = newVolume;
		}
	}

	/// <summary>
	/// Gets the current music.
	/// </summary>
	/// <returns>
	/// The current music.
	/// </returns>
	public AudioClip getCurrentMusic() {
		return audioSource.clip;
	}

	/// <summary>
	/// Determines whether this instance contains playlist the specified _playlist.
	/// </summary>
	/// <returns>
	/// <c>true</c> if _playlist is in this playlist; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='_playlist'>
	/// If set to <c>true</c> _playlist.
	/// </param>
	public bool containsPlaylist(AudioClip[] _playlist) {
		foreach(AudioClip _song in _playlist) {
			if (playList.Contains(_song)) {
				return true;
			}
		}
		return false;
	}
	
	public void playMusic(bool stopCurrent) {
		if (playList.Count > 0) {
			int selectedSong = UnityEngine.Random.Range(0,playList.Count);
			playMusic(playList[selectedSong], stopCurrent);
		} else {
			Debug.LogWarning("You are triying yo play a random song, but no songs are added to scene Play List");
		}
	}

	public void playMusic(AudioClip music, bool stopCurrent) {
		playMusic(music,stopCurrent, 0.0f);
	}

	public void playMusic(AudioClip music, bool stopCurrent, float fadeTime) {
		// Coroutines cannot start on an inactive object, so the request is dropped when inactive.
		if (gameObject.active) {
			StartCoroutine(playSongCoroutine(music, stopCurrent, fadeTime));
		}
	}

	private IEnumerator playSongCoroutine(AudioClip music, bool stopCurrent, float fadeTime) {
		// Don't play a new song if there is one already
		// Play a brand new song when first launching, or when stopCurrent is true, at the stored
		// volume, which a stopMusic fade leaves at 0
		if (audioSource.clip == null) {
			audioSource.clip = music;
			audioSource.volume = volume;
			audioSource.Play();
		} else if (stopCurrent) {
			audioSource.clip = music;
			audioSource.volume = volume;
			audioSource.Play();
		}
		yield return new WaitForSeconds(0.0f);
	}

	public void stopMusic(float fadeTime) {
		// The tween goes from the current source volume to 0. updateVolume scales each step by the
		// stored volume, so a fade with a stored volume below 1 starts lower than the current
		// level.
		iTween.ValueTo(gameObject, iTween.Hash("from",audioSource.volume, "to", 0f, "time", fadeTime, "onupdatetarget", gameObject, "onupdate", "updateVolume"));
	}

	public void updateVolume(float volume) {
		// The factor runs from 1 to 0 during a fade. For example, a stored volume of 0.8 at factor
		// 0.5 gives 0.4.
		audioSource.volume = this.volume * volume;
	}

	public void FreeResources() {
		playList.Clear();
	}
}
