/*
 * Keeps a fixed set of AudioSources created up front and hands them out in least-recently-used
 * order. getAudioSource moves each source it returns to the tail of the list, so the head is
 * always the one handed out longest ago.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioSourcePool {

	private System.Collections.Generic.LinkedList<AudioSource> audioSources;
	public float volume = 1.0f;
	
	public AudioSourcePool(int _maxsounds, GameObject _parent, bool createAsSeparateGameObjects) {
		
		audioSources = new LinkedList<AudioSource>();
		
		for (int i = 0; i < _maxsounds; ++i) {
			GameObject targetForComponent;
			if (createAsSeparateGameObjects) {
				targetForComponent = new GameObject("AudioSource"+i);
				targetForComponent.transform.parent = _parent.transform;
			} else {
				targetForComponent = _parent;
			}
			
			AudioSource toPool = targetForComponent.AddComponent(typeof(AudioSource)) as AudioSource;
			audioSources.AddLast(toPool);
		}
	}
	
	
	
	// gets only the AudioSources which are not playing.
	public AudioSource getAudioSource () {
		AudioSource ret = null;
		foreach (AudioSource item in audioSources) {
			if (!item.isPlaying && !item.loop) {
				ret = item;
				break;
			}
		}
		
		// If no available elements...
		if (ret == null) {
			// With no idle, non-looping source, the head (the one handed out longest ago) is
			// reused even while it is playing.
			ret = audioSources.First.Value;
		}
		
		// Moving the returned source to the tail keeps the list ordered by last hand-out.
		audioSources.Remove(ret);
		audioSources.AddLast(ret);
		return ret;
	}
	
	public void setVolume(float _newVolume) {
		// The field keeps the new value even when Validators.validRange rejects it, and then the
		// sources keep their old volume.
		volume = _newVolume;
		if (Validators.validRange(0f,1f, _newVolume)) {
			foreach(AudioSource item in audioSources) {
				item.volume = _newVolume;
			}
		}
	}

	public void FreeResources() {
		// Remove the audioClip from all the audiosources
		foreach(AudioSource item in audioSources) {
			item.clip = null;
		}
	}
}
