using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ex2D.Detail;
using System;

/// <summary>
/// Shared flow for one sport event scene. A subclass sets sportType before calling base.SetupStart,
/// supplies GetCalories, and drives its own states from Update.
/// </summary>
public abstract class SportEvent : SceneWithHud 
{
	//--------------------------
	// STATES AND VARS
	//--------------------------

	public enum Result { _0_Fault = 0, _1_Lost, _2_Win, _3_WinRecord, _4_SendAndAwait, _5_RecordSendAndAwait}
	/// <summary>
	/// Holds one of the Result values; subclasses map it to text through phraseResult, which they
	/// fill in the same order as the enum.
	/// </summary>
	protected Result result;
	[HideInInspector]
	public string[] phraseResult;
	
	/// <summary>
	/// Tries remaining in the current event. Subclasses set it to their maximum and decrement it on
	/// each fault.
	/// </summary>
	protected int tries;
	
	//--------------------------
	// OBJECTS
	//--------------------------
	
	/// <summary>
	/// The protaginist.
	/// </summary>
	public Prota prota;

	/// <summary>
	/// Optional starter.
	/// </summary>
	public Starter starter;
	
	/// <summary>
	/// A window that shows the time of the spot event that is currently being played.
	/// </summary>
	public DataBoard clock;

	/// <summary>
	/// The score board that is shown on championship mode.
	/// </summary>
	public Scoreboard scoreBoard;

	/// <summary>
	/// A bar that represents the amount of interation during the event.
	/// </summary>
	public SlideBar power;
	
	/// <summary>
	/// A reference to the screen that shows the results of a multiplayer event.
	/// </summary>
	public EndEventMulti endEventMultiScoreboard;

	/// <summary>
	/// A reference o the screen that shows the results of a single event.
	/// </summary>
	public EndEventSingle endEventSingleScoreboard;

	/// <summary>
	/// A reference to the screen that shows the start of a multiplayer event.
	/// </summary>
	public StartEventMulti startEventMultiScoreboard;

	/// <summary>
	/// A reference o the screen that shows the start of a single event.
	/// </summary>
	public StartEventSingle startEventSingleScoreboard;
	
	/// <summary>
	/// A reference to the challenges manager.
	/// </summary>
	public ChallengesManager challengesManager;
	
	/// <summary>
	/// The tutorial panel.
	/// </summary>
	public GameObject tutorial;

	/// <summary>
	/// Event timer, helper to handle time between states.
	/// </summary>
	protected EventTimer timer = new EventTimer();

	/// <summary>
	/// The calories.
	/// </summary>
	public static float calories = 0;

	//--------------------------
	// SPORT EVENT DATA
	//--------------------------

	/// <summary>
	/// World record of the sport event.
	/// </summary>
	protected float worldRecordScore = 20f;

	/// <summary>
	/// Opponent score.
	/// </summary>
	protected float oponentScore = 30f;

	/// <summary>
	/// Type of the sport event.
	/// </summary>
	protected Game.SportType sportType = Game.SportType.None;

	//--------------------------
	// AUDIO
	//--------------------------
	
	/// <summary>
	/// The AudioSource for supporters sound.
	/// </summary>
	protected AudioSource sndSupporters;

	/// <summary>
	/// The supporters audio clips.
	/// </summary>
	public AudioClip[] supportersGoodAudioClip;
	/// <summary>
	/// Both arrays are indexed by Time.frameCount modulo their length, so each must hold at least
	/// one clip or the modulo divides by zero.
	/// </summary>
	public AudioClip[] supportersBadAudioClip;

	/// <summary>
	/// The user score.
	/// </summary>
	protected float userScore;

	/// <summary>
	/// True if we compare two friends. False if we use user scores.
	/// </summary>
	protected bool oponent;

	/// <summary>
	/// The supporters audio clip.
	/// </summary>
	public AudioClip[] supportersAudioClip;

	/// <summary>
	/// Prota click tuto AudioClip helper.
	/// </summary>
	public AudioClip tutorialClickAudioClip;

	//--------------------------
	// FUNCTIONS
	//--------------------------

	/// <summary>
	/// Gets the colors for the mark the current user.
	/// </summary>
	/// <returns>The color of the mark.</returns>
	/// <param name="_scoreOwn">Score own.</param>
	/// <param name="_scoreOpponent">Score against.</param>
	/// <param name="_opponent">Oponent.</param>
	/// <param name="_points">If set to <c>true</c> _points.</param>
	public Color GetMarkOwnColor(float _scoreOwn, float _scoreOpponent, RetroOlimpicUser _opponent, bool _points = false)
	{
		if (_opponent == null)
			return Color.blue;

		// A tie is green in both the own and the opponent colour, because GetMarkOpponentColor
		// leaves green unchanged.
		if (_scoreOwn == _scoreOpponent)
			return Color.green;
		else if (_points) 
		{
			// In points mode a higher score always wins, whatever the sport.
			if (_scoreOwn > _scoreOpponent)
				return Color.yellow;
			else return Color.red;
		}
		else 
		{
			// Time-based sports win with the lower score and distance or weight sports with the
			// higher one. A sport not listed here always falls through to red.
			switch (sportType) 
			{
			case Game.SportType.event100meterRace: 		
			case Game.SportType.event110meterHurdles: 	
			case Game.SportType.event100meterSwim: 		
				if (_scoreOwn < _scoreOpponent)
					return Color.yellow;
				break;
			case Game.SportType.eventLongJump: 			
			case Game.SportType.eventJavelinThrow: 		
			case Game.SportType.eventWeightLifting: 	
				if (_scoreOwn > _scoreOpponent)
					return Color.yellow;
				break;
			}
			return Color.red;
		}
	}

	/// <summary>
	/// Gets the colors for the mark the oponent user.
	/// </summary>
	/// <returns>The color of the mark.</returns>
	/// <param name="_scoreOwn">Score own.</param>
	/// <param name="_scoreOpponent">Score against.</param>
	/// <param name="_opponent">Opponent.</param>
	/// <param name="_points">If set to <c>true</c> points.</param>
	public Color GetMarkOpponentColor(float _scoreOwn, float _scoreOpponent, RetroOlimpicUser _opponent, bool _points = false)
	{
		// The opponent colour is the own colour with yellow and red swapped, so the two marks
		// never show the same winner.
		Color color = GetMarkOwnColor(_scoreOwn, _scoreOpponent, _opponent, _points);
		if (color == Color.red)
			return Color.yellow;
		else if (color == Color.yellow)
			return Color.red;
		else 
			return color;
	}

	/// <summary>
	/// Check if _mark is a record for this event.
	/// </summary>
	/// <returns>True if the user beats the record.</returns>
	/// <param name="_mark">Score of the event.</param>
	public bool GameOver(float _mark)
	{
		// True when there is no mark (every try a fault) or it fails to beat the qualify mark for
		// this sport, which ends a championship run.
		return _mark <= 0 || (!(App.Instance.game.IsBestRecord(sportType, App.Instance.game.GetQualifyMarks(sportType), _mark, true)));
	}
	
	/// <summary>
	/// Updates the tutorial mos if finger is pressed.
	/// </summary>
	public void UpdateTutorial()
	{
		// Only a release closes the tutorial, so the same press cannot also count as an in-game
		// tap.
		if (Input.GetMouseButtonUp(0) && tutorial.active)
		{	
			SoundManager.Instance.Play2DSound(tutorialClickAudioClip);
			tutorial.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Setups the start.
	/// </summary>
	protected virtual void SetupStart()
	{
		// Notice that the scoreboard will be initialized via the virtual changing sportType in subclass
		if (scoreBoard != null)
		{
			// Initialize needs the real sport type. With None it logs an error and skips both the
			// scoreboard and the analytics event.
			if (sportType == Game.SportType.None)
				Debug.LogError("You have to call base.SetupStart() after set sportType class var to the current sport type");
			else 
			{
				CustomFlurryManager.SaveEvent(sportType);
				scoreBoard.Initialize(sportType);
			}
		}
		tutorial.SetActiveRecursively(true);
		
		// Timer
		timer.Set(5, 0);

		// The crowd loop is kept in sndSupporters so that OnDisable and a lost connection can stop
		// it.
		sndSupporters = SoundManager.Instance.Play2DSound(supportersAudioClip[Time.frameCount % supportersAudioClip.Length], true);
		
		// Game input stays hidden until the start button handler shows it again.
		InputGame.GetInstance().Hide();
	}
	
	/// <summary>
	/// Setups the trie.
	/// </summary>
	protected virtual void SetupTrie()
	{
		if (startEventMultiScoreboard != null)
			startEventMultiScoreboard.gameObject.SetActiveRecursively(false);
		
		if (startEventSingleScoreboard != null)
			startEventSingleScoreboard.gameObject.SetActiveRecursively(false);
		
		if (endEventMultiScoreboard != null)
			endEventMultiScoreboard.gameObject.SetActiveRecursively(false);
		
		if (endEventSingleScoreboard != null)
			endEventSingleScoreboard.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Initilize sport event setting the background music, logs and initializing the classes
	/// </summary>
	protected void Awake()
	{
		// CAMERAS
		base.Awake();
		
		// Play music
		App.Instance.game.PlayMusic(1);
		App.Instance.game.MusicLoop(false);

		Debug.Log("INITIALIZING: " + Blackboard.Instance.Game);
	}
	
	/// <summary>
	/// Registers on triggers.
	/// </summary>
	private void OnEnable()
	{
		// Both start buttons share one handler, and OnDisable removes both. Each scoreboard
		// reference must be set here, because there is no null check.
		startEventSingleScoreboard.startEventButton.onTouch += HandleStartEventSingleScoreboardstartEventButtononTouch;
		startEventMultiScoreboard.startEventButton.onTouch += HandleStartEventSingleScoreboardstartEventButtononTouch;
	}
	
	/// <summary>
	/// Unregister from triggers.
	/// </summary>
	public virtual void OnDisable()
	{
		startEventSingleScoreboard.startEventButton.onTouch -= HandleStartEventSingleScoreboardstartEventButtononTouch;
		startEventMultiScoreboard.startEventButton.onTouch -= HandleStartEventSingleScoreboardstartEventButtononTouch;
		
		if (sndSupporters != null)
			sndSupporters.Stop();
	}
	
	/// <summary>
	/// When all the scoreboards receive an onPress calls this function. This is supossed to start the sport event.
	/// </summary>
	/// <param name='_touchInfo'>
	/// _touch info.
	/// </param>
	/// <param name='button'>
	/// Button.
	/// </param>
	void HandleStartEventSingleScoreboardstartEventButtononTouch(DeviceInput _touchInfo, MeshButton button)
	{
		// A touch is ignored while the tutorial is showing, so closing it cannot also start the
		// event.
		if (tutorial == null || !tutorial.active)
		{
			InputGame.GetInstance().Show();
			StartEvent();
		}
	}
	
	/// <summary>
	/// To be overrided in the class that extends this one.
	/// </summary>
	public virtual void Start()
	{
		base.Start();
		// Calories is static, so it is reset for each scene or it would carry over from the
		// previous event.
		calories = 0;
		
		ChampionshipFinish.gameOver = false;

		if (scoreBoard != null)
			scoreBoard.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Update works as a state machine. Its a setActive(false) for the scoreboard.
	/// If multiplayer and connection ended it gets restarted to the main menu.
	/// </summary>
	public virtual void Update()
	{
		// An online championship cannot go on without a connection, so the game returns to the
		// menu. sndSupporters is used without a null check here.
		if ((App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP) && (!NetworkStatus.Instance.HasConnection))
		{	// Terminate music
			sndSupporters.Stop();
			// Go to
			Application.LoadLevel("MainMenu");
		}
		// Once the tutorial is closed, the start scoreboard is shown a single time, guarded by
		// scoreBoardInitialized.
		if (!tutorial.active)
			SetupScoreboardStart();
	}
	
	
	/// <summary>
	/// Endings the trie.
	/// </summary>
	/// <param name='_score'>
	/// _score.
	/// </param>
	public void EndingTrie(float _score)
	{
		// The second argument is the try index. With 3 tries left it is 0, with 1 left it is 2.
		// The constant 3 has to match the subclass maximum.
		if (scoreBoard != null)
			scoreBoard.SetTry(_score, 3 - tries);
	}
	
	/// <summary>
	/// Ending a single sport event.
	/// </summary>
	/// <returns>
	/// The enumerator.
	/// </returns>
	/// <param name='_newScore'>
	/// _new score.
	/// </param>
	protected virtual IEnumerator Ending(float _newScore)
	{
		if(App.Instance.GetUser() != null){
			GenericSportData sportData = new GenericSportData();
			sportData.record = _newScore;
			sportData.sportType = sportType;
			
			App.Instance.GetUser().AddNewRecord(sportData);
		}
		
		InputGame.GetInstance().Hide();
		
		if (scoreBoard != null)
			scoreBoard.gameObject.SetActiveRecursively(false);
		power.gameObject.SetActiveRecursively(false);
		// Exit later sends this value on to SportEventResults.
		lastScore = _newScore;
		yield return null;
	}
	
	
	protected void SetupScoreboardStart()
	{
		if (!scoreBoardInitialized)
		{
			if (App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP)
			{
				if (startEventMultiScoreboard != null && (!startEventMultiScoreboard.gameObject.active))
				{
					startEventMultiScoreboard.Launch(App.Instance.game.GetCurrentChallenge(), sportType);
				}
			}
			else
			{
				if (startEventSingleScoreboard != null && (!startEventSingleScoreboard.gameObject.active))
				{
					startEventSingleScoreboard.Launch(sportType);
				}
			}
			// The flag is set even when no scoreboard was launched, so a missing board is never
			// retried.
			scoreBoardInitialized = true;
			
		}
	}

	private bool scoreBoardInitialized = false;
	
	protected IEnumerator SetupScoreboardEnding(float _newScore)
	{
		Debug.Log("Sending score to gamecenter");
		
		// Prevent calls with no score
		if (_newScore != 0)
			CustomGameCenterManager.SubmitScoresToGameCenter(sportType, _newScore);

		// Fullscreen after five events
		Blackboard.Instance.gameState.fullScreenCounter++;
		// The counter goes up on every event end and is reset at 5, so at most one full-screen ad
		// shows per five events, and none after purchase.
		if (Blackboard.Instance.gameState.fullScreenCounter >= 5)
		{
			if (!Blackboard.Instance.gameState.hasPurchasedTheApp)
				MobclixAndroid.requestAndDisplayFullScreenAd();

			Blackboard.Instance.gameState.fullScreenCounter = 0;
		}

		Debug.Log("Score to send: " + _newScore);
		// Ending has to finish before the end screen launches so that input and HUD are hidden
		// first.
		yield return StartCoroutine(Ending(_newScore));
		if (App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP)
		{
			if (endEventMultiScoreboard != null)
			{
				endEventMultiScoreboard.Launch(App.Instance.game.GetCurrentChallenge(), sportType, _newScore);
			}
		}
		else 
		{
			if (endEventSingleScoreboard != null)
			{
				endEventSingleScoreboard.Launch(sportType, App.Instance.game.GetCurrentChallenge(), _newScore);
			}
		}
		
		
		yield return null;
	}
	
	//--------------------------
	// EVENTS
	//--------------------------
	
	/// <summary>
	/// Exits the sport event if sportEventEnded if false. at the end of the methos sportEventEnded is set to false.
	/// </summary>
	/// <param name='_sportEventEnded'>
	/// _sport event ended.
	/// </param>
	public void Exit(bool _sportEventEnded)
	{
		// An event that ended records its results before leaving. An aborted event leaves at once
		// without updating challenges.
		if (_sportEventEnded)
			StartCoroutine(ExitCoroutine(lastScore, _sportEventEnded));
		else 
			ExitSportEvent(_sportEventEnded);
	}
	
	/// <summary>
	/// Next the specified _newScore and _sportTYpe.
	/// </summary>
	/// <param name='_newScore'>
	/// _new score.
	/// </param>
	/// <param name='_sportTYpe'>
	/// _sport T ype.
	/// </param>
	public void Next(float _newScore, Game.SportType _sportTYpe)
	{
		StartCoroutine(NextCoroutine(_newScore, _sportTYpe));
	}
	
	/// <summary>
	/// Next the specified _newScore and _sportTYpe.
	/// </summary>
	/// <param name='_newScore'>
	/// _new score.
	/// </param>
	/// <param name='_sportTYpe'>
	/// _sport T ype.
	/// </param>
	IEnumerator NextCoroutine(float _newScore, Game.SportType _sportTYpe)
	{
		yield return StartCoroutine(SportEventResults(_newScore));
		
		// The next scene name is the enum name of the next sport, so scene names must match
		// SportType names exactly.
		Application.LoadLevel(App.Instance.game.GetNextSport(_sportTYpe).ToString());
	}
	
	/// <summary>
	/// Exits the sport event restoring the scores and attributes on both teams if its MULTIPLayer event gameType.
	/// if this one is the last event restores the scoreChampionship and displays the scoreBoard if gameType if SINGLE
	/// if is maintenance deactivates the object
	/// </summary>
	/// <returns>
	/// The coroutine.
	/// </returns>
	/// <param name='_newScore'>
	/// _new score.
	/// </param>
	/// <param name='_sportEventEnded'>
	/// _sport event ended.
	/// </param>
	IEnumerator ExitCoroutine(float _newScore, bool _sportEventEnded)
	{
		yield return StartCoroutine(SportEventResults(_newScore));
		ExitSportEvent(_sportEventEnded);
	}
	
	/// <summary>
	/// Sports the event results.
	/// Update the current state of the user and the challenges
	/// </summary>
	/// <returns>
	/// The event results.
	/// </returns>
	/// <param name='_newScore'>
	/// _new score.
	/// </param>
	float sportEventRecord;
	IEnumerator SportEventResults(float _newScore)
	{
		// Stored so that ExitSportEvent can check GameOver against the same score.
		sportEventRecord = _newScore;
		
		ChallengeData currentChallenge = App.Instance.game.GetCurrentChallenge();
		RetroOlimpicUser challengedFriend = App.Instance.game.GetChallengedFriend();
		GenericSportData sportData = new GenericSportData();
		sportData.record = _newScore;
		sportData.sportType = sportType;
		if(App.Instance.GetUser() != null){
			// Calories are added before the mode branches, so every mode counts them, truncated to
			// int.
			App.Instance.GetUser().calories += (int)GetCalories();
		}
		// When a championship run is lost, challenge results are never added and the game-over
		// board is shown instead.
		if (App.Instance.game.gameMode == Game.GameType.CHAMPIONSHIP && GameOver(_newScore))
		{
			ChampionshipFinish.gameOver = true;
			scoreBoard.GameOver();
			yield return new WaitForSeconds(0.2f);
		}
		else if (App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP)
		{
			// With no challenge, a new one is created: open if no friend was picked, otherwise
			// against that friend. A challenge with no challenged player is first initialised, and
			// one with both players gets the results added.
			if(currentChallenge == null){
				Debug.Log(" 1 SPORT EVENT ENDED ");
				if(challengedFriend == null){
					Debug.Log(" 2 SPORT EVENT ENDED ");
					yield return App.Instance.StartCoroutine(challengesManager.CreateNewChallenge(App.Instance.GetUser(),sportData));
				}
				else {
					Debug.Log(" 3 SPORT EVENT ENDED ");
					yield return App.Instance.StartCoroutine(challengesManager.CreateNewChallenge(App.Instance.GetUser(), challengedFriend, sportData));
				}
			}
			else if(currentChallenge != null && currentChallenge.challengedPlayer == null){
				yield return App.Instance.StartCoroutine(challengesManager.InitilizeChallenge(App.Instance.GetUser(), currentChallenge,sportData));
			}
			else if(currentChallenge != null && currentChallenge.challengedPlayer != null){
				yield return App.Instance.StartCoroutine(challengesManager.AddChallengeResults(App.Instance.GetUser(), currentChallenge,sportData));
			}
		}
		else if (App.Instance.game.gameMode == Game.GameType.CHAMPIONSHIP)
		{
			if (App.Instance.GetUser() != null)
			{
				App.Instance.GetUser().Update();
				if (currentChallenge != null)
				{
					challengesManager.AddOfflineChampionshipChallengeResults(App.Instance.GetUser(), currentChallenge, sportData);
				}
				else 
				{
					Debug.LogError("To play a championship a challenge must be created");
				}
			}
		}
		else if (App.Instance.game.gameMode == Game.GameType.SINGLE_SPORT)
		{
			if (App.Instance.GetUser() != null)
			{
				App.Instance.GetUser().Update();
			}
		}
		else if (App.Instance.game.gameMode == Game.GameType.NONE)
		{
		}
	}
	
	/// <summary>
	/// exits the sport event updating the total score on the user parse object
	/// it only allows to exit to the multiplayer scene so it restores the challenge if has not ended
	/// and loads the level Multiplayer if all the games of the championship have been played it loads de championship
	/// finish scene, if its a single sport event loads the scene SingleEventMenu, if its a championship and all the
	/// games havent been played it loads the MainMenu scene               
	/// </summary>
	private void ExitSportEvent(bool _sportEventEnded)
	{
		if (App.Instance.GetUser() != null)
		{
			App.Instance.GetUser().UpdateOnlyLocal();
		}
		if (App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP)
		{
			ChallengeData currentchallenge = App.Instance.game.GetCurrentChallenge();
			// A reserved challenge is released locally and on the server so that others can take
			// it again. The server update runs on App, because this scene is about to unload.
			if (currentchallenge != null && currentchallenge.IsReserved())
			{
				ParseObject<ChallengeData> challengeHelper = new ParseObject<ChallengeData>();
				currentchallenge.SetReserved(string.Empty);
				App.Instance.StartCoroutine(challengeHelper.Update(currentchallenge, currentchallenge.objectId));
				Blackboard.Instance.gameState.reservedChallengeId = string.Empty;
			}

			Application.LoadLevel("Multiplayer");
		}
		else if (App.Instance.game.gameMode == Game.GameType.SINGLE_SPORT)
		{
			Application.LoadLevel("SingleEventMenu");
		}
		else if (App.Instance.game.gameMode == Game.GameType.CHAMPIONSHIP)
		{
			// The championship finish scene appears only when an ended event lost the run. Every
			// other case returns to the main menu.
			if (!GameOver(sportEventRecord) || !_sportEventEnded)
			{
				Application.LoadLevel("MainMenu");
			}
			else
			{
				Application.LoadLevel("ChampionshipFinish");
			}
				
		}
		else
		{
			Application.LoadLevel("MainMenu");
		}
	}
	
	/// <summary>
	/// Gets calories given the qty of body weight performed the wait time (in seconds) and amount of reps
	/// </summary>
	/// <returns>
	/// The calories burned.
	/// </returns>
	public abstract float GetCalories();
	
	/// <summary>
	/// Raises the start event event.
	/// </summary>
	public virtual void StartEvent()
	{
		if(scoreBoard != null){
			scoreBoard.gameObject.SetActiveRecursively(true);
		}

	}
	
	private float lastScore;
}
