/*
 * Runs the online championship lobby: a vertical list of challenge slates cloned from a hidden
 * template, with the play-new-event button kept as the last entry, plus Facebook login and logout
 * buttons. Start picks the Facebook button state, and once a user object exists PlayerInitialized
 * subscribes to the challenges manager and, when the user is logged in, runs a coroutine that
 * lists available and then new challenges, each arriving through AddAvailibleChallenge or
 * AddNewChallenge. challengeSlates, availibleChallenges and the play button's position are shared
 * state that Refresh and LogoutButtonEvent both rebuild to a single-button list. Back, a lost
 * connection or Exit remove subscriptions before the main menu is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;



public class MultiplayerChallengeMenu : SceneWithHud
{
	public SpriteButton refreshButton;

    public ScrollList scrollList;
    public ChallengeSlate exampleEvent;
    /// <summary>
    /// Challenges that received a slate, in display order; its Count sets how far below the
    /// template each new slate is placed.
    /// </summary>
    private List<ChallengeData> availibleChallenges = new List<ChallengeData>();

	public MeshButton playNewEventButton;
    public PlayNewEventPopUp playNewEventPopUp;

    public ChallengesManager challengesManager;

    private SpriteButton backButton;

    /// <summary>
    /// Entries handed to the scroll list, ending with the play-new-event button; every other entry
    /// is destroyed on refresh and logout.
    /// </summary>
    private List<GameObject> challengeSlates = new List<GameObject>();
    /// <summary>
    /// Captured in Awake before any slate pushes the button down, and restored whenever the list is
    /// emptied.
    /// </summary>
    private Vector3 playButtonEventOriginalPosition;

	public MeshButton logginInFacebook;
	public MeshButton logoutFacebook;
	public GameObject backgroundSlate;
    public DeleteChallengePopUp deleteChallengePopUp;
    [HideInInspector] public bool lookingFacebookFriends = false;
    [HideInInspector] public bool lookingAGame = false;
    private string realName = "";
    /// <summary>
    /// Connection state from the previous frame, so Update reacts to a change rather than to the
    /// state itself.
    /// </summary>
    private bool lastNetworkConnection;
    private bool loggin = false;

    private void Awake()
	{
        // Read before any slates exist, so this is the button's top position.
        playButtonEventOriginalPosition = playNewEventButton.transform.localPosition;

        backButton = GameObject.Find("Buttonback").GetComponent<SpriteButton>();
        backButton.onTouch += ButtonBackPressed;
        playNewEventButton.onTouch += PlayNewEventButtonEvent;

        refreshButton.onTouch += delegate(DeviceInput _touchInfo, GameObject _sender)
        {
            StartCoroutine(Refresh());
        };



        // Refresh starts hidden and is shown by PlayerInitialized, so it can only be used once a
        // user exists.
        playNewEventPopUp.gameObject.SetActiveRecursively(false);
		refreshButton.gameObject.SetActiveRecursively(false);
        exampleEvent.gameObject.SetActiveRecursively(false);

        logoutFacebook.gameObject.SetActiveRecursively(false);

        // The list starts with the play button as its only item, and scrolling stays off until
        // more than four entries exist.
        challengeSlates.Add(playNewEventButton.gameObject);        
        scrollList.InitializeScrollList(challengeSlates);
        scrollList.enabled = false;

        App.Instance.game.gameMode = Game.GameType.ONLINE_CHAMPIONSHIP;
        
        base.Awake();

	}
	
	private void Start()
	{		
		base.Start();

        // Clears any challenge and friend left from an earlier visit, so the lobby opens with no
        // opponent selected.
        if(App.Instance.game.GetCurrentChallenge()!=null)
        {
            App.Instance.game.SetCurrentChallenge(null);
        }
        App.Instance.game.SetChallengedFriend(null);

		// A login already recorded on the blackboard only swaps the buttons; a session the SDK
		// still holds runs the full success handler to fetch the profile; otherwise the login
		// button is shown.
		if(Blackboard.Instance.FacebookLoginSucceed)
		{				
			EnableLogoutFacebook();
		}
		else if (FacebookBinding.isSessionValid())
		{
			LoginInFacebookSucceeded();
		}
		else
		{
			EnableLoginFacebook();
		}
        
        // A user that exists, logged in or not, goes straight to PlayerInitialized; with no user
        // yet, the menu waits for App's initialization event and hides the play button until then.
        if(App.Instance.GetUser() != null && App.Instance.GetUser().IsUserLogged())
		{
            Debug.Log("1");
            loggin = true;
            this.PlayerInitialized(App.Instance.GetUser());
		}
        else if(App.Instance.GetUser() == null)
        {
            Debug.Log("2");
            App.Instance.OnPlayerInitializedEvent += PlayerInitialized;
            playNewEventButton.gameObject.SetActiveRecursively(false);
        }        
        else if(App.Instance.GetUser() != null && !App.Instance.GetUser().IsUserLogged())
        {
            Debug.Log("3");
            loggin = true;
            this.PlayerInitialized(App.Instance.GetUser());
        }
        FacebookManager.customRequestReceivedEvent += (result) =>
        {
            ResultLogger.logObject(result);
        };

	}

    /// <summary>
    /// Facebook events follow enable and disable, while the challenge-manager handlers are added in
    /// PlayerInitialized and removed in OnDisable or on logout.
    /// </summary>
    private void OnEnable()
	{
        FacebookManager.loginSucceededEvent += LoginInFacebookSucceeded;
        FacebookManager.sessionInvalidatedEvent += SessionLostEvent;
	}

	private void OnDisable()
	{
        FacebookManager.loginSucceededEvent -= LoginInFacebookSucceeded;
        FacebookManager.sessionInvalidatedEvent -= SessionLostEvent;

        challengesManager.OnAvailibleChallengeReceived -= AddAvailibleChallenge;
        challengesManager.OnNewChallengeReceived -= AddNewChallenge;
	}

    private void Update()
    {
        base.Update();

        // Only a change from connected to disconnected leaves the menu; lastNetworkConnection
        // starts false, so a connection on the first frame is just recorded.
        if (lastNetworkConnection != NetworkStatus.Instance.HasConnection)
        {
            if (!NetworkStatus.Instance.HasConnection)
            {
                StartCoroutine(ConnectionLost());
            }
        }

        lastNetworkConnection = NetworkStatus.Instance.HasConnection;
    }

    /// <summary>
    /// Unsubscribes first because it is reached both from App's event and by direct calls. In the
    /// editor a user who is not logged in is logged in here and listing waits for OnPlayerLogin;
    /// outside the editor, LoginInFacebookSucceeded is the path here that starts that login.
    /// </summary>
    private void PlayerInitialized(RetroOlimpicUser user)
	{
        App.Instance.OnPlayerInitializedEvent -= PlayerInitialized;

		if(!playNewEventButton.gameObject.active)
		{
            playNewEventButton.gameObject.SetActiveRecursively(true);
		}
		
		if(!refreshButton.gameObject.active)
		{
		   refreshButton.gameObject.SetActiveRecursively(true);
		}

        challengesManager.OnAvailibleChallengeReceived += AddAvailibleChallenge;
        challengesManager.OnNewChallengeReceived += AddNewChallenge;
		
		if(Application.isEditor && !App.Instance.GetUser().IsUserLogged())
        {
            App.Instance.OnPlayerLogin += OnPlayerLoggedEvent;
            StartCoroutine(App.Instance.UserLogin(App.Instance.GetUser()));
        }
        else if(App.Instance.GetUser().IsUserLogged())
        {
            this.OnPlayerLoggedEvent(user);
        }

	}

    private void OnPlayerLoggedEvent(RetroOlimpicUser _user)
    {
        App.Instance.OnPlayerLogin -= OnPlayerLoggedEvent;
        // Started by name so that LogoutButtonEvent can stop it with StopCoroutine and the same
        // string.
        StartCoroutine("PlayerInitializedCoroutine");
        
    }


    private IEnumerator PlayerInitializedCoroutine()
    {
        // Available challenges are listed completely before new ones, so new challenges are
        // appended after them and marked as new.
        yield return StartCoroutine(challengesManager.ListAvailibleChallenge());
        yield return StartCoroutine(challengesManager.ListNewChallenges());
    }

    /// <summary>
    /// Hides the refresh button while running so a second tap cannot start a parallel rebuild.
    /// Every slate except the play button is destroyed, the button returns to its top position, and
    /// the list is rebuilt with it alone before only available challenges are requested again.
    /// </summary>
    private IEnumerator Refresh()
    {
        if (deleteChallengePopUp.IsOpen)
        {
            deleteChallengePopUp.Close();
        }
		refreshButton.gameObject.SetActiveRecursively(false);
        scrollList.Reset();
        availibleChallenges.Clear();

        foreach (GameObject slate in challengeSlates)
        {
            if (slate != playNewEventButton.gameObject)
            {
                Destroy(slate);
            }
        }

        playNewEventButton.transform.localPosition = playButtonEventOriginalPosition;
        
        challengeSlates.Clear();
        challengeSlates.Add(playNewEventButton.gameObject);

        scrollList.InitializeScrollList(challengeSlates);
        scrollList.enabled = false;
        
        yield return StartCoroutine(challengesManager.ListAvailibleChallenge());
		
		refreshButton.gameObject.SetActiveRecursively(true);
    }



    /// <summary>
    /// A null slate means the challenge was filtered out, so there is nothing to mark as new.
    /// </summary>
    public void AddNewChallenge(ChallengeData _challenge)
    {
        var slate = AddAvailibleChallenge(_challenge);
			
		if(slate != null)
		{
			slate.SetAsNew();
		}
	}

	
    /// <summary>
    /// The loop body runs at most once: a shown challenge returns its slate on the first pass and a
    /// filtered one falls through to null. A challenge is shown unless it was cancelled by the
    /// current user.
    /// </summary>
    public ChallengeSlate AddAvailibleChallenge(ChallengeData _challenge)
    {

        for (int i = 0; i < 1; i++)
		{

	        if(!_challenge.IsChallengeCancelled() || (_challenge.IsChallengeCancelled() && _challenge.userCancelled != App.Instance.GetUser().objectId))
	        {

                availibleChallenges.Add(_challenge);

                // The clone starts at the template's position and is then shifted down below the
                // slates already shown.
                var challengeSlate = Instantiate(exampleEvent, exampleEvent.transform.position, Quaternion.identity) as ChallengeSlate;
                challengeSlate.gameObject.SetActiveRecursively(true);
	            challengeSlate.name = "Challenge" + challengeSlates.Count;
                
                // With template height h, the third shown challenge has Count 3 and is placed 2h
                // below the template, while the play button moves down h on every add, so after
                // three adds it sits 3h below its start.
                float distance = (exampleEvent.renderer.bounds.max.y - exampleEvent.renderer.bounds.min.y) * (availibleChallenges.Count - 1);
                challengeSlate.transform.localPosition += Vector3.down * distance;
                playNewEventButton.transform.localPosition += Vector3.down * (exampleEvent.renderer.bounds.max.y - exampleEvent.renderer.bounds.min.y);
                
                challengeSlate.UpdateChallengeInfo(_challenge, this);

	            // Removing and re-adding the button keeps it as the last entry, below the newest
	            // slate.
	            challengeSlates.Remove(playNewEventButton.gameObject);
                challengeSlates.Add(challengeSlate.gameObject);
                challengeSlates.Add(playNewEventButton.gameObject);

	            // The scroll list is reset and rebuilt after every add so it measures the full
	            // list again.
	            scrollList.Reset();
	            scrollList.InitializeScrollList(challengeSlates);

	            // Count includes the play button, so scrolling turns on with four challenges plus
	            // the button.
	            if(challengeSlates.Count > 4)
	            {
	                scrollList.enabled = true;
	            }
	            else
	            {
	                scrollList.enabled = false;
	            }
                
				return challengeSlate;
	        }

		}

        return null;
    }
	
    /// <summary>
    /// Back closes the innermost layer first: the friends window, by stopping a friend search in
    /// progress or else clearing and closing the popup; then the event popup, stopping any
    /// quick-match search; only when nothing is open does it call Exit and load the main menu.
    /// </summary>
    private void ButtonBackPressed(DeviceInput input, GameObject _sender)
	{
        if (deleteChallengePopUp.IsOpen)
        {
            deleteChallengePopUp.Close();
        }

		if(playNewEventPopUp.facebookFriendsWindow.active)
		{
			playNewEventPopUp.lookingForFriendsPopUp.gameObject.SetActiveRecursively(false);
			
            if(lookingFacebookFriends)
            {
                Debug.Log("STOOPING LOOKING FRIENDS COROUTINE");
                lookingFacebookFriends = false;
                playNewEventPopUp.StopAllCoroutines();
                playNewEventPopUp.ForceFacebookFriendsEnd();
            }
            else
            {
                refreshButton.gameObject.SetActiveRecursively(true);
                playNewEventPopUp.scrollListForFriends.Clear();
                playNewEventPopUp.facebookFriendsWindow.gameObject.SetActiveRecursively(false);
                exampleEvent.gameObject.SetActiveRecursively(false);
                playNewEventPopUp.EnableBackgroundSlate(true);
                
                playNewEventPopUp.Close();
            }
		}
        else if(playNewEventPopUp.IsOpen)
        {
            if(lookingAGame)
            {
                lookingAGame = false;
                playNewEventPopUp.noRandonMatchFoundPopUp.SetActiveRecursively(false);
                playNewEventPopUp.randonMatchFoundPopUp.SetActiveRecursively(false);
                playNewEventPopUp.lookingAGamePopUp.SetActiveRecursively(false);
                playNewEventPopUp.StopCoroutine("StartQuickmatchCoroutine");
            }

            playNewEventPopUp.Close();
        }
		else
		{
			Exit();
			UnityEngine.Application.LoadLevel("MainMenu");
		}
	}
	
	public void PlayNewEventButtonEvent(DeviceInput _input, MeshButton _sender)
	{
        // Opens only when not already open, closing the delete popup first so the two are never
        // shown together.
        if(!playNewEventPopUp.IsOpen)
        {
            if (deleteChallengePopUp.IsOpen)
            {
                deleteChallengePopUp.Close();
            }
			playNewEventPopUp.Open(null, this);

        }

	}
    
    public IEnumerator AddChallengeResults(ChallengeData challenge, GenericSportData sportData)
    {
        // Passes the current user to the manager so callers can yield on this from the menu.
        yield return StartCoroutine(challengesManager.AddChallengeResults(App.Instance.GetUser(), challenge, sportData));
    }
    
	/// <summary>
	/// In the editor skips the SDK and goes straight to the success path; on a device it creates a
	/// user if none exists, then initializes Facebook and asks for the two permissions, with the
	/// result arriving through loginSucceededEvent.
	/// </summary>
	private void LoginInFacebook()
	{
		if(!Application.isEditor)
		{
			if(App.Instance.GetUser() == null)
			{
				App.Instance.StartCoroutine(App.Instance.StartAsyncInitializations(System.Environment.UserName, "caca"));
			}

		    FacebookBinding.init(Blackboard.Instance.FacebookApplicationId);
		    string[] permissions = {"publish_actions", "user_games_activity"};
		    FacebookBinding.loginWithRequestedPermissions(permissions);

		}
		else
		{
            LoginInFacebookSucceeded();
		}
	}

	/// <summary>
	/// Records success on the blackboard, then on a device fetches the "me" profile. A first_name X
	/// and last_name Y give the name "X Y", and the id fills facebookId, facebookUserName and
	/// username. If that user is not logged in, login starts and challenge listing follows through
	/// OnPlayerLoggedEvent.
	/// </summary>
	private void LoginInFacebookSucceeded()
	{
		FacebookBinding.init(Blackboard.Instance.FacebookApplicationId);
        
        Blackboard.Instance.FacebookLoginSucceed = true;
		
		if(!Application.isEditor)
		{
		    Facebook.instance.graphRequest("me", HTTPVerb.GET, delegate(string error, object result) 
			{  
			  
				if(error != null) 
				{  
					Debug.LogError("ERROR: " + error.ToString()); 
				} 
				else 
				{  
					Hashtable dict = result as Hashtable;  
					if (dict.ContainsKey("first_name"))
					{
						realName = dict["first_name"].ToString();
					}
					if (dict.ContainsKey("last_name"))
					{
						realName = realName + " " + dict["last_name"].ToString();
					}

					EnableLogoutFacebook();
                    Debug.Log("SET FACEBOOK NAME: "+realName);
                    App.Instance.GetUser().name = realName;
                    App.Instance.GetUser().facebookId = dict["id"].ToString();
                    App.Instance.GetUser().facebookUserName = dict["id"].ToString();
                    App.Instance.GetUser().username = dict["id"].ToString();

                    if(!App.Instance.GetUser().IsUserLogged())
                    {
                        App.Instance.OnPlayerLogin += OnPlayerLoggedEvent;
                        StartCoroutine(App.Instance.UserLogin(App.Instance.GetUser()));
                    }
				}  
			});
		}
		else
		{
			EnableLogoutFacebook();
		}
	}
    
    /// <summary>
    /// A lost Facebook session is handled exactly like pressing logout.
    /// </summary>
    void SessionLostEvent()
    {
        Debug.Log("SESSION WITCH FACEBOOK LOST!!");
        LogoutButtonEvent(null, null);
    }

	/// <summary>
	/// Removing the handler only while the button is active matches EnableLogoutFacebook, which
	/// shows the button and attaches the handler together.
	/// </summary>
	private void EnableLoginFacebook()
	{
		if(logoutFacebook.gameObject.active)
		{
			logoutFacebook.onTouch -= LogoutButtonEvent;
		}
		logoutFacebook.gameObject.SetActiveRecursively(false);
		
		logginInFacebook.gameObject.SetActiveRecursively(true);
		logginInFacebook.onTouch += LogginButtonEvent;

	}
	
	void EnableLogoutFacebook()
	{
		logoutFacebook.gameObject.SetActiveRecursively(true);
		
		if(logginInFacebook.gameObject.active)
		{
			logginInFacebook.onTouch -= LogginButtonEvent;
		}
		logginInFacebook.gameObject.SetActiveRecursively(false);
		
		logoutFacebook.onTouch += LogoutButtonEvent;
	}

    private void LogginButtonEvent(DeviceInput _input, MeshButton _sender)
    {
    	LoginInFacebook();
    }

    /// <summary>
    /// Stops challenge listing, drops the session token and the user, clears Facebook state and
    /// listens again for App's initialization, so a new user restarts the flow through
    /// PlayerInitialized. The list is rebuilt to the same single-button state as Refresh, but the
    /// play button stays hidden until PlayerInitialized and the challenge-manager handlers are
    /// detached.
    /// </summary>
    void LogoutButtonEvent(DeviceInput _input, MeshButton _sender)
    {
        StopCoroutine("PlayerInitializedCoroutine");

        App.Instance.GetUser().sessionToken = null;
        App.Instance.RemoveUser();
        loggin = false;

        FacebookBinding.logout();
        Blackboard.Instance.FacebookLoginSucceed = false;

        App.Instance.OnPlayerInitializedEvent += PlayerInitialized;

        if(deleteChallengePopUp.IsOpen)
        {
            deleteChallengePopUp.Close();
        }
        
        scrollList.Reset();
        availibleChallenges.Clear();
        playNewEventButton.transform.localPosition = playButtonEventOriginalPosition;

        foreach(GameObject slate in challengeSlates)
        {
            if(slate != playNewEventButton.gameObject)
            {
                Destroy(slate);
            }
        }

        scrollList.enabled = false;

        challengeSlates.Clear();
        playNewEventButton.gameObject.SetActiveRecursively(false);

        playNewEventPopUp.Close();
        EnableLoginFacebook();

        challengeSlates.Add(playNewEventButton.gameObject);
        scrollList.InitializeScrollList(challengeSlates);
        scrollList.enabled = false;

        challengesManager.OnAvailibleChallengeReceived -= AddAvailibleChallenge;
        challengesManager.OnNewChallengeReceived -= AddNewChallenge;
    }
    
    IEnumerator ConnectionLost()
    {
        // Waits one frame before leaving the scene.
        yield return null;

        Exit();
        UnityEngine.Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Removes this menu's handlers from the buttons and from App, then destroys the
    /// FacebookManager object found in the scene.
    /// </summary>
    public void Exit()
    {
        backButton.onTouch -= ButtonBackPressed;
        playNewEventButton.onTouch -= PlayNewEventButtonEvent;
        App.Instance.OnPlayerInitializedEvent -= PlayerInitialized;
        App.Instance.OnPlayerLogin -= OnPlayerLoggedEvent;

        if(FindObjectOfType(typeof(FacebookManager)) != null)
        {
            FacebookManager manager = FindObjectOfType(typeof(FacebookManager)) as FacebookManager;
            Destroy(manager.gameObject);
        }
    }

}
