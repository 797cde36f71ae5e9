/// <summary>
/// This class represent the game custom state that will be able to be serialized to a file.
/// </summary>
public class GameState {

	/// <summary>
	/// Starting sound volume, shared so soundVolume and any reset use the same value.
	/// </summary>
	public const float SOUND_VOLUME = 0.23f;
    public bool hasPurchasedTheApp;
    public string reservedChallengeId;
    public float musicVolume = 0.4f;
    /// <summary>
    /// Held apart from musicVolume so a toggled or muted volume has a value to go back to.
    /// </summary>
    public float originalMusicVolume = 0.4f;
    public float soundVolume = SOUND_VOLUME;
    public int fullScreenCounter;
    public bool localCoinsRestored = false;
    public bool onlineCoinsRestored = false;

}
