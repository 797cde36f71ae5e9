/*
 * Shows one sport event's qualifying mark, world record, personal record and three attempt
 * results, and opens or closes a pause menu from a button. Awake positions the board, and
 * Initialize must then be called with the sport, because it stores the sport used for all later
 * formatting and subscribes to world-record updates. SetTry fills the attempt slots as attempts
 * finish, and GameOver turns the qualifying mark red and pulses it. OnDestroy removes the
 * world-record subscription.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scoreboard : MonoBehaviour
{
	public exSpriteFont qualify;
	public exSpriteFont worldRecord;
	public exSpriteFont personalRecord;
	public exSpriteFont trie1;
	public exSpriteFont trie2;
	public exSpriteFont trie3;
	public DataBoard dataBoard;
	public MeshButton pauseButton;
	public AudioClip gameOverSound;
	public PopUp pauseMenu;
	
	private Game.SportType mySportType;

	private void Awake()
	{
		// The board moves up 25 units in every case except a signed-in user who has not purchased
		// the app.
		var retroOlimpicUser = App.Instance.GetUser();
		if(retroOlimpicUser != null)
		{
		    if(Blackboard.Instance.gameState.hasPurchasedTheApp)
		    {
			    transform.Translate (Vector3.up * 25);
		    }
		}
		else
		{
		    transform.Translate (Vector3.up * 25);
		}

		var aspectRatioController = GameObject.Find("HUD_event").GetComponent<AspectRatioHandler>();
	    aspectRatioController.MoveObject(transform, AspectRatioHandler.ASPECTRATIO_MOVE_DIRECTION.Up);		
		
        // Stays "--" until Initialize or a world-record update finds an entry for this sport.
        worldRecord.text = "--";
	}

	/// <summary>
	/// Subscribing on enable and unsubscribing on disable keeps a disabled board from reacting to
	/// the pause button.
	/// </summary>
	private void OnEnable() {
		pauseButton.onTouch += PauseButtonEvent;
    }
    
    private void OnDisable() {
		pauseButton.onTouch -= PauseButtonEvent;
    }

    public void PauseButtonEvent(DeviceInput _input, MeshButton _sender) {
    	if(pauseMenu.IsOpen) {
    		pauseMenu.Close();
    	}
    	else {
    		pauseMenu.Open(null);
    	}
    }

	public void Initialize(Game.SportType _sportType)
	{
		mySportType = _sportType;
		trie1.text = "--";
		trie2.text = "--";
		trie3.text = "--";
		qualify.text = App.Instance.game.GetQualifyMarks(_sportType).ToString();
		var retroOlimpicUser = App.Instance.GetUser();
		if(retroOlimpicUser != null)
		{
			var personalScore = retroOlimpicUser.GetBestRecord(_sportType);
			
			// A best record of zero is treated as having no record.
			if(personalScore != 0)
			{
				personalRecord.text = Game.FormatMark(personalScore, _sportType);
			}
			else
			{
				personalRecord.text = "--";
			}
		}

        if(App.Instance.game.worldRecords.ContainsKey(mySportType))
        {
	        worldRecord.text = Game.FormatMark(App.Instance.game.worldRecords[mySportType].record, _sportType);	
        }

		App.Instance.game.OnWorldRecordsUpdate += WorldRecordsUpdated;
	}

	private void OnDestroy()
	{
		App.Instance.game.OnWorldRecordsUpdate -= WorldRecordsUpdated;
	}

	private void WorldRecordsUpdated(Dictionary<Game.SportType, WorldRecordsData> _worldRecords)
	{
		if(_worldRecords.ContainsKey(mySportType)) {
			worldRecord.text = Game.FormatMark(_worldRecords[mySportType].record, mySportType);
		}
	}
	
	/// <summary>
	/// Attempt numbers 0, 1 and 2 map to trie1, trie2 and trie3, and any other number is ignored.
	/// </summary>
	public void SetTry(float _score, int _tryNumber)
	{
		switch(_tryNumber)
		{
		case 0:
			SetTrieText(trie1, _score);
			break;
			
		case 1:
			SetTrieText(trie2, _score);
			break;
			
		case 2:
			SetTrieText(trie3, _score);
			break;
		}
	}
	
	private void SetTrieText(exSpriteFont _font, float _score)
	{
		// A score of exactly zero marks a failed attempt and shows the localized "FAULT" text
		// instead of a mark.
		if(_score == 0)
		{
			_font.text = LocalizationManager.getInstance().GetText("FAULT");
		}
		else
		{
			_font.text = Game.FormatMark(_score, mySportType);
		}
	}
	
	public void GameOver()
	{
		qualify.topColor = Color.red;
		qualify.botColor = Color.red;
		SoundManager.Instance.Play2DSound(gameOverSound);
		
		// The second tween is delayed by 0.2 s, the length of the first, so the mark grows to 1.2
		// times its size and then shrinks back to 1, giving a 0.4 s pulse.
		iTween.ScaleTo(qualify.gameObject, iTween.Hash("scale", Vector3.one * 1.2f, "time", 0.2f));
		iTween.ScaleTo(qualify.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "delay", 0.2f));
	}
}
