using UnityEngine;

/// <summary>
/// Single persistent player of the 2D sound effects, on a pool of AudioSources. Each play returns
/// the source it plays on, so a looping sound can be stopped later.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private const int MAX_SOUNDS = 8;

	private static SoundManager instance;

	private AudioSourcePool audioSourcePool;

	public static SoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject soundManager = new GameObject("SoundManager");
				instance = soundManager.AddComponent<SoundManager>();
			}
			return instance;
		}
	}

	public void OnApplicationQuit()
	{
		instance = null;
	}

	public void Awake()
	{
		instance = this;
		audioSourcePool = new AudioSourcePool(MAX_SOUNDS, gameObject, true);
		DontDestroyOnLoad(gameObject);
	}

	public AudioSource Play2DSound(AudioClip clip)
	{
		return Play2DSound(clip, false);
	}

	/// <summary>
	/// A looping source stays out of the pool's free sources until another play takes it over.
	/// </summary>
	public AudioSource Play2DSound(AudioClip clip, bool loop)
	{
		return Play(clip, loop, 1f, 1f);
	}

	/// <summary>
	/// Plays once at volume times the sound volume, with a random pitch between pitchMin and
	/// pitchMax so repeated sounds vary.
	/// </summary>
	public AudioSource Play2DSound(AudioClip clip, float volume, float pitchMin, float pitchMax)
	{
		return Play(clip, false, volume, Random.Range(pitchMin, pitchMax));
	}

	/// <summary>
	/// Sets the sound volume, 0 to 1, of every source, playing ones included.
	/// </summary>
	public void setVolume(float newVolume)
	{
		audioSourcePool.setVolume(newVolume);
	}

	private AudioSource Play(AudioClip clip, bool loop, float volume, float pitch)
	{
		AudioSource source = audioSourcePool.getAudioSource();
		source.clip = clip;
		source.loop = loop;
		source.volume = volume * audioSourcePool.volume;
		source.pitch = pitch;
		source.Play();
		return source;
	}
}
