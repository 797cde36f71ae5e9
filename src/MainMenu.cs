/*
 * Main menu scene. Awake finds its buttons by name, subscribes their handlers and shows the root
 * panel. ChangeState swaps the MainMenu, Singleplayer and Credits panels by toggling objects on
 * and off. Start shows the user's coins either now or when the App raises its player event. It
 * clears any leftover game mode and challenge, creates the persistent ad, banner, Game Center and
 * music objects if they are absent, and restores the audio toggles from saved state. Every scene
 * change goes through Exit first, which drops the App event subscription.
 */
using UnityEngine;
using System.Collections;
 	


public class MainMenu : SceneWithHud {

public GameObject adsPrefab;
public GameObject adsPrefabAndroid;
public GameObject internalBannerPrefab;
public GameObject internalBannerPrefabAndroid;
public exSpriteFont coins;
public GameObject musicContainer;

SpriteButton singlePlayer;
SpriteButton multiPlayer;

SpriteButton creditsButton;
ToggleSpriteButton soundButton;
ToggleSpriteButton musicButton;

GameObject mainMenuButtons;

SpriteButton leaderboards;

GameObject singleplayerButtons;

SpriteButton yesButton;
SpriteButton noButton;
SpriteButton championshipButton;

SpriteButton singleEventButton;
GameObject continueText;
bool championshipStarted;

SpriteButton backButton;
SpriteButton coinsButton;

GameObject credits;
public GameObject gameCenterContanier;

bool lastNetworkConnection;
bool loggin;


protected override void Awake ()
{
    // do not forget this
    base.Awake();
		// These Find calls only locate active objects, so every named object must be active when
		// the scene loads.
		mainMenuButtons = GameObject.Find("MainMenuObjects");
		singlePlayer 	= GameObject.Find("ButtonPlaySolo").GetComponent<SpriteButton>();
		multiPlayer 	= GameObject.Find("ButtonPlayMulty").GetComponent<SpriteButton>();
		creditsButton 	= GameObject.Find("ButtonCredits").GetComponent<SpriteButton>();
		coinsButton 	= GameObject.Find("ButtonShop").GetComponent<SpriteButton>();
		soundButton 	= GameObject.Find("ButtonFx").GetComponent<ToggleSpriteButton>();
		musicButton 	= GameObject.Find("ButtonMusic").GetComponent<ToggleSpriteButton>();
		leaderboards 	= GameObject.Find("Leaderboards").GetComponent<SpriteButton>();
		singleplayerButtons = GameObject.Find("SinglePlayerButtons");
		yesButton 			= GameObject.Find("ButtonYes").GetComponent<SpriteButton>();
		noButton 			= GameObject.Find("ButtonNo").GetComponent<SpriteButton>();
		backButton 			= GameObject.Find("Buttonback").GetComponent<SpriteButton>();
		championshipButton 	= GameObject.Find("ButtonPlay-championship").GetComponent<SpriteButton>();
		singleEventButton 	= GameObject.Find("ButtonPlay-single").GetComponent<SpriteButton>();
		continueText 		= GameObject.Find("ContinueText");
		credits 			= GameObject.Find("Credits");
		
		
		singlePlayer.onTouch 	+= SinglePlayerPressed;
		multiPlayer.onTouch 	+= MultyPlayerPressed;
		coinsButton.onTouch 	+= ShopPressed;
		
		creditsButton.onTouch 	+= CreditsPlayerPressed;
		yesButton.onTouch 		+= YesButtonPressed;
		noButton.onTouch 		+= NoButtonPressed;
		soundButton.onTouch 	+= SoundButtonPressed;
		musicButton.onTouch 	+= MusicButtonPressed;
		
		championshipButton.onTouch 	+= ChampionshipButtonPressed;
		singleEventButton.onTouch 	+= SingleEventButtonPressed;
		backButton.onTouch 			+= BackButtonPressed;
		leaderboards.onTouch 		+= LeaderboardsPressed;
		
		
		// Must come after the lookups, because it deactivates objects that Find could no longer
		// reach.
		ChangeState("MainMenu");
		
		// This currently always leaves championshipStarted false, so the championship button
		// starts a new championship directly.
		CheckIfChampionshipStarted();
		
		
		//CheckNetworkConnection
		if (!NetworkStatus.Instance.HasConnection)
		{
			// Update also compares against lastNetworkConnection, which starts false. Offline at
			// load, this is the only ConnectionLost. Online at load, the first Update sees true
			// differ from false and starts ConnectionRecovered.
			StartCoroutine(ConnectionLost());
		}
}

void HandleSinglePlayeronTouch (DeviceInput _touchInfo)
{
	
}


protected override void Start ()
{
    base.Start(); // do not forget this
	
	// The user may not be loaded yet; the subscription is later removed in Exit.
	if(App.Instance.GetUser() == null)
	{
		App.Instance.OnPlayerInitializedEvent += this.PlayerInitialized; 
	}else{
		loggin = true;
		 PlayerInitialized( App.Instance.GetUser());
	}
	
	//Deleting the test one vs one challenge to avoid test battles
    App.Instance.game.gameMode = Game.GameType.NONE;
    // Clearing the challenge and mode keeps a stale challenge from a previous match out of the new
    // session.
    if (App.Instance.game.GetCurrentChallenge() != null)
    {
        App.Instance.game.SetCurrentChallenge(null);
    }
	
	// Looked up by the names given below, so returning to the menu reuses the surviving instances
	// instead of creating duplicates.
	if (!Blackboard.Instance.gameState.hasPurchasedTheApp)
	{
		GameObject mobclixContainer = GameObject.Find("MobclixAndroidAdapter");
		if (mobclixContainer == null)
		{
			mobclixContainer = Instantiate(adsPrefabAndroid) as GameObject;
			mobclixContainer.name = "MobclixAndroidAdapter";
		}
		GameObject internalBanner = GameObject.Find("InternalBannerAndroid");
		if (internalBanner == null)
		{
			internalBanner = Instantiate(internalBannerPrefabAndroid) as GameObject;
			internalBanner.name = "InternalBannerAndroid";
		}
	}
	
	
	// The same find-or-create pattern; the container's own Awake keeps it across scenes.
	GameObject gameCenterContainerObject = GameObject.Find("GameCenterContainer");
	if  (gameCenterContainerObject== null){
		gameCenterContainerObject = Instantiate(gameCenterContanier) as GameObject;
		gameCenterContainerObject.name = "GameCenterContainer";
	}		
	
	// Authentication is only requested when Game Center exists and the player is not already
	// signed in.
	if (GameCenterBinding.isGameCenterAvailable() && !GameCenterBinding.isPlayerAuthenticated()){
		GameCenterBinding.authenticateLocalPlayer();
	}
		
	
	GameObject musicObject = GameObject.Find("MusicContainer");
	if  (musicObject == null)
	{
		musicObject = Instantiate(musicContainer) as GameObject;
		musicObject.name = "MusicContainer";
	}
	// Only clears the local reference; the music object itself stays in the scene.
	musicObject = null;
	App.Instance.game.PlayMusic(0,false);
	App.Instance.game.MusicLoop(true);
	
	
	// Toggle state 1 means off and 0 means on, matching the saved volume.
	if (Blackboard.Instance.gameState.musicVolume <= 0)
	{
		App.Instance.game.MusicOff();
		musicButton.setState(1);
	}else{
		musicButton.setState(0);
	}
	
	// The same convention applies to sound: a volume of 0 or less shows state 1.
	soundButton.setState(Blackboard.Instance.gameState.soundVolume <= 0?1:0);
	SoundManager.Instance.setVolume(Blackboard.Instance.gameState.soundVolume);
	
	//Deactive buttons in change to
    coinsButton.gameObject.SetActiveRecursively(false);
	multiPlayer.gameObject.SetActiveRecursively(false);
	leaderboards.gameObject.SetActiveRecursively(false);
	
	
	
}

void OnEnable ()
{
	
}

protected override void Update(){
	base.Update();
	
	// Acts only on a change of connectivity, so each switch starts one coroutine rather than one
	// per frame.
	if (lastNetworkConnection != NetworkStatus.Instance.HasConnection)
{
		if (! NetworkStatus.Instance.HasConnection ){		
			StartCoroutine(ConnectionLost());
		}else{
			StartCoroutine(ConnectionRecovered());		
		}
		
	}
	 
	lastNetworkConnection = NetworkStatus.Instance.HasConnection;

}

/// <summary>
/// Only these three strings do anything; any other value leaves every object as it was.
/// </summary>
void ChangeState	(string _stateToChange){
	
	switch (_stateToChange){
		case "MainMenu" :
			mainMenuButtons.SetActiveRecursively(true);
			coinsButton.gameObject.SetActiveRecursively(false);
			multiPlayer.gameObject.SetActiveRecursively(false);
			leaderboards.gameObject.SetActiveRecursively(false);
			credits.SetActiveRecursively(false);
			singleplayerButtons.SetActiveRecursively(false);
			backButton.gameObject.SetActiveRecursively(false);
			// Re-enabled on its own after the panel objects are toggled, so the solo button is
			// always visible on the root panel.
			singlePlayer.gameObject.active = true;
			break;
		case "Singleplayer":
			mainMenuButtons.SetActiveRecursively(false);
			championshipButton.gameObject.SetActiveRecursively(true);
			singleEventButton.gameObject.SetActiveRecursively(true);
			backButton.gameObject.SetActiveRecursively(true);
			break;
		case "Credits":
			credits.SetActiveRecursively(true);
			mainMenuButtons.SetActiveRecursively(false);
			championshipButton.gameObject.SetActiveRecursively(false);
			singleEventButton.gameObject.SetActiveRecursively(false);
			backButton.gameObject.SetActiveRecursively(true);
			break;
	}
}

/// <summary>
/// Debug.Log and the coin text both assume a non-null user.
/// </summary>
void PlayerInitialized (RetroOlimpicUser user)
{		
	Debug.Log("---------" + user.username +" LOGGED");
	coins.text = user.coins.ToString();
	
	// exSpriteFont does not redraw on a text change by itself; the mesh is rebuilt from the new
	// text here.
	coins.UpdateMesh(coins.meshFilter.sharedMesh);
}

/// <summary>
/// Called before every level load, so the App does not keep calling PlayerInitialized on this
/// destroyed menu.
/// </summary>
public void Exit ()	
{
	App.Instance.OnPlayerInitializedEvent -= this.PlayerInitialized;
}

void SinglePlayerPressed(DeviceInput input, GameObject _sender){
	ChangeState("Singleplayer");
}

void MultyPlayerPressed(DeviceInput input, GameObject _sender){
	Exit();
	Application.LoadLevel("Multiplayer");
}

void CreditsPlayerPressed(DeviceInput input, GameObject _sender){
	ChangeState("Credits");
}

void YesButtonPressed(DeviceInput input, GameObject _sender){
	//Used to contine a Championship	
}

void NoButtonPressed(DeviceInput input, GameObject _sender){
	//Used to start a new championship	
	StartNewChampionship();
}

/// <summary>
/// With a championship in progress this shows the continue prompt, where Yes continues and No
/// starts a new one.
/// </summary>
void ChampionshipButtonPressed(DeviceInput input, GameObject _sender){
	Debug.Log(championshipStarted);
	if (championshipStarted)
	{
		noButton.gameObject.active = true;
		yesButton.gameObject.active = true;
		continueText.active = true;
		
	}else{
		StartNewChampionship();
	}
}

void SingleEventButtonPressed(DeviceInput input, GameObject _sender){
	Exit();
	Application.LoadLevel("SingleEventMenu");
}

void ShopPressed(DeviceInput input, GameObject _sender){
	Exit();
	Application.LoadLevel("Shop");
}

void SoundButtonPressed(DeviceInput input, GameObject _sender){
	// State 1 (muted) stores 0; otherwise the default GameState.SOUND_VOLUME is stored and
	// applied.
	Blackboard.Instance.gameState.soundVolume = soundButton.currentStateIndex == 1?0:GameState.SOUND_VOLUME;
	SoundManager.Instance.setVolume(Blackboard.Instance.gameState.soundVolume);
}

void MusicButtonPressed(DeviceInput input, GameObject _sender){
	
	App.Instance.game.ToggleMusic();
	
}


void BackButtonPressed(DeviceInput input, GameObject _sender){
	ChangeState("MainMenu");
}

/// <summary>
/// The free build and the full build use different leaderboard id lists; only the first id is
/// shown.
/// </summary>
void LeaderboardsPressed(DeviceInput input, GameObject _sender){
	string[]leaderBoardId;
	if (Blackboard.Instance.freeVersion)
	{
		leaderBoardId = CustomGameCenterManager.leaderBoardsIDFree;
	}else{
		leaderBoardId = CustomGameCenterManager.leaderBoardsID;
	}
	
	GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.AllTime,leaderBoardId[0]);	
	
}

void CheckIfChampionshipStarted(){
	championshipStarted = false;
}

void StartNewChampionship(){
	// Until the user is loaded the button does nothing.
	if (App.Instance.GetUser() == null) return;
	
	// With no user loaded the early return above skips all of this, including Exit and the scene
	// load.
	App.Instance.game.gameMode = Game.GameType.CHAMPIONSHIP;
    // Set a challenge as a fake one to prevent battle
    ChallengeData newChallenge = new ChallengeData();
    // The placeholder challenge is owned by the current user.
    newChallenge.ownerId = App.Instance.GetUser().objectId;
    App.Instance.game.SetCurrentChallenge(newChallenge);
	
	Exit();
	
	//Load the first level of the list of levels of the championship
	Application.LoadLevel(App.Instance.game.GetFirstSport().ToString());  
}


void GameCenterUserAuthenticated(bool _success){
	if ( _success ){
		// On success the name comes from Unity's Social local user.
		print (Social.localUser.userName + " logged in" );
	} else {
		print ("Failed to log in" );
	}
}

/// <summary>
/// Unsubscribes the handlers Awake added, so the buttons hold no delegates to this destroyed menu.
/// </summary>
void OnDestroy(){
	singlePlayer.onTouch 		-= SinglePlayerPressed;
	multiPlayer.onTouch 		-= MultyPlayerPressed;
	creditsButton.onTouch 		-= CreditsPlayerPressed;
	yesButton.onTouch 			-= YesButtonPressed;
	noButton.onTouch 			-= NoButtonPressed;
	championshipButton.onTouch 	-= ChampionshipButtonPressed;
	singleEventButton.onTouch 	-= SingleEventButtonPressed;
	soundButton.onTouch 		-= SoundButtonPressed;
	musicButton.onTouch 		-= MusicButtonPressed;
	backButton.onTouch 			-= BackButtonPressed;
	leaderboards.onTouch 		-= LeaderboardsPressed;
	
}



IEnumerator ConnectionLost(){
	// Both connection handlers only wait one frame and do nothing else.
	yield return null;
}

IEnumerator ConnectionRecovered(){
	//ConnectionRecovered
	yield return null;
}
}
