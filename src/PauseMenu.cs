/*
 * Pause popup that freezes game time while enabled and restores it when disabled, resetting input
 * both times. The sound and music toggles start from the saved volumes, with state index 1 meaning
 * muted. Retry reloads the current scene and is hidden outside single-sport and no-mode games, and
 * exit is handed to the sport event.
 */
using UnityEngine;

public class PauseMenu : PopUp
{
	public MeshButton continueButton;
	public MeshButton retry;
	public MeshButton exit;
    public ToggleSpriteButton fx;
    public ToggleSpriteButton music;
    public SportEvent sportEvent;

    protected override void Awake()
    {
        // State 0 when the volume is above zero and 1 when it is zero, matching FxButton, which
        // reads index 1 as muted.
        fx.setState(Blackboard.Instance.gameState.soundVolume > 0 ? 0 : 1);
        music.setState(Blackboard.Instance.gameState.musicVolume > 0 ? 0 : 1);
        SoundManager.Instance.setVolume(Blackboard.Instance.gameState.soundVolume);

        base.Awake();
    }

    protected override void OnEnable()
	{
        base.OnEnable();

		continueButton.onTouch += Continue;
		retry.onTouch += Retry;
		exit.onTouch += Exit;
        fx.onTouch += FxButton;
        music.onTouch += MusicButton;

        if(App.Instance.game.gameMode != Game.GameType.SINGLE_SPORT && App.Instance.game.gameMode != Game.GameType.NONE)
        {
            retry.gameObject.SetActiveRecursively(false);
        }

		// A time scale of 0 halts time-scaled updates while the menu is shown; OnDisable sets it
		// back to 1.
		Time.timeScale = 0;
        InputGame.GetInstance().Reset(0);

	}
	protected override void OnDisable()
	{
        base.OnDisable();
        
        continueButton.onTouch -= Continue;
        retry.onTouch -= Retry;
        exit.onTouch -= Exit;
        fx.onTouch -= FxButton;
        music.onTouch -= MusicButton;

        Time.timeScale = 1;
        InputGame.GetInstance().Reset(0);
    }
    
    public override void Open(PopUp parent)
    {
        base.Open(parent);
        gameObject.SetActiveRecursively(true);
    }

    public override void Close()
	{
		base.Close();
		gameObject.SetActiveRecursively(false);
	}
	
	private void Continue(DeviceInput _input, MeshButton _sender)
	{
        Close();
	}
    
    private void Retry(DeviceInput _input, MeshButton _sender)
	{
        Application.LoadLevel(Application.loadedLevel);
	}
    
    private void FxButton(DeviceInput _input, GameObject _sender)
    {
        // The toggle switches the sound volume between 0 and the default SOUND_VOLUME and applies
        // it straight away.
        Blackboard.Instance.gameState.soundVolume = fx.currentStateIndex == 1 ? 0 : GameState.SOUND_VOLUME;
        SoundManager.Instance.setVolume(Blackboard.Instance.gameState.soundVolume);
    }
    
    private void MusicButton(DeviceInput _input, GameObject _sender)
    {
        App.Instance.game.ToggleMusic();
    }

    private void Exit(DeviceInput _input, MeshButton _sender)
	{
        sportEvent.Exit(false);
    }
}
