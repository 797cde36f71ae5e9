using UnityEngine;

/// <summary>
/// The game's music, on the MusicContainer object that lives through scene loads. clips[0] is the
/// menus' tune, clips[1] the sport events' and clips[2] the championship finish's. It plays at the
/// saved GameState.musicVolume.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
	public AudioClip[] clips;

	private AudioSource source;

	private void Awake()
	{
		source = GetComponent<AudioSource>();
		DontDestroyOnLoad(gameObject);
	}

	public void Play(int index)
	{
		Play(index, true);
	}

	/// <summary>
	/// With playIfAlreadyPlaying false, the tune already playing goes on instead of restarting.
	/// </summary>
	public void Play(int index, bool playIfAlreadyPlaying)
	{
		if (!playIfAlreadyPlaying && source.isPlaying && source.clip == clips[index])
		{
			return;
		}
		source.clip = clips[index];
		source.volume = Blackboard.Instance.gameState.musicVolume;
		source.Play();
	}

	/// <summary>
	/// Switches the music off, or back to its original volume, and keeps the choice in the game
	/// state that the menus read.
	/// </summary>
	public void ToggleVolume()
	{
		GameState gameState = Blackboard.Instance.gameState;
		gameState.musicVolume = gameState.musicVolume > 0 ? 0 : gameState.originalMusicVolume;
		source.volume = gameState.musicVolume;
	}

	/// <summary>
	/// Silences the music without changing the saved volume.
	/// </summary>
	public void MusicOff()
	{
		source.volume = 0;
	}

	public void ConfigureLooping(bool loop)
	{
		source.loop = loop;
	}
}
