/*
 * Loads the player's saved profile, then logs that profile into an online service.
 * InitializePlayerProfile builds a user from the given name and password. It loads or creates the
 * local user and friends files, restores coins once, and registers the user. It also keeps the
 * user's DataStore in myUserSaved, and UserLogin reuses it later, so InitializePlayerProfile has
 * to finish first. UserLogin checks connectivity, logs in or creates the online user, releases any
 * reserved challenge, restores coins once more and raises OnPlayerLogin. Both coin restores go
 * through RestoreOldCoins, which can only raise the coin count.
 */
using System.Collections;
using UnityEngine;

public class App : GameBase
{
	public Game		game;	
	public delegate void	PlayerLoginHandler( RetroOlimpicUser	initializedUser );
	
	public event PlayerLoginHandler OnPlayerLogin;
	
	private static App instance;
	
	private DataStore< RetroOlimpicUser > myUserSaved;
	
	/// <summary>
	/// Lazily builds a new GameObject named "App" with an App component when nothing is registered
	/// yet. Awake also registers an App that was placed in a scene.
	/// </summary>
	public static App Instance
	{
		get
		{
			if( instance == null)
			{
				instance = new GameObject("App").AddComponent<App>();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Called when the application quits.
	/// </summary>
	public void OnApplicationQuit()
	{

		// Dropping the static reference means a later Instance access builds a new App object.
		instance = null;
		
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		base.Awake();
		
		// Keeps the first registered App, so a second App's Awake leaves instance pointing at the
		// first one.
		if( instance == null)
		{
			instance = GetComponent<App>();
		}
		
		game = new Game();
	}
	
	
	
	/// <summary>
	/// Called at first frame.
	/// </summary>
	void Start()
	{
		base.Start();
	}
	
	public override IEnumerator InitializePlayerProfile(string userName, string password)
	{
		// Runs only while Instance.GetUser() returns null, so a second call after a user is
		// registered does nothing.
		if (Instance.GetUser () == null)
		{
			RetroOlimpicUser user = new RetroOlimpicUser ();
			user.facebookUserName = userName;
			// The one user name fills facebookUserName, facebookId and username alike.
			user.facebookId = user.facebookUserName;
			user.username = user.facebookUserName;
			user.password = password;
			string fileName = Blackboard.Instance.parseFileName;
			DataStore< RetroOlimpicUser > userSaved = new DataStore< RetroOlimpicUser >();
			//Retrieve file on client side
			yield return StartCoroutine( userSaved.Retrieve( fileName ) );
			//If user file is null because its just created
			if( userSaved.ObjectTray == null )
			{
				// A null ObjectTray after Retrieve means no saved profile exists, so the freshly
				// built user is stored under parseFileName.
				Logger.Log("FIRST TIME, CREATING LOCAL FILE");
				//Create file with facebook user name
				yield return StartCoroutine( userSaved.Store( user, false, fileName ) );
			}
			else
			{
				//Assign user from file if exist
				user = userSaved.ObjectTray;
			}
			// The friends list lives in its own file named "RetroOlimpicFriends". When that file
			// is absent, an empty list is stored and attached to the user.
			DataStore< RetroOlimpicFriends > friendsFile = new DataStore< RetroOlimpicFriends >();
			yield return StartCoroutine( friendsFile.Retrieve( "RetroOlimpicFriends" ) );
			if( friendsFile.ObjectTray == null )
			{
				Logger.Log("FIRST TIME, CREATING LOCAL FILE");
				yield return StartCoroutine( friendsFile.Store( new RetroOlimpicFriends(), false, "RetroOlimpicFriends" ) );
				user.friends = new RetroOlimpicFriends();
			}
			else
			{
				user.friends = friendsFile.ObjectTray;
			}
			// Kept for UserLogin, which writes an online-created user back through this same
			// DataStore.
			myUserSaved = userSaved;
			// The persisted localCoinsRestored flag makes this restore run once. The file it reads
			// is named after userName, and gameState is saved before user.Update().
			if( !Blackboard.Instance.gameState.localCoinsRestored )
			{
				yield return StartCoroutine( RestoreOldCoins( userName, user ) );
				Blackboard.Instance.gameState.localCoinsRestored = true;
				DataSerializer.Save(Blackboard.Instance.gameState);
				user.Update();
			}
			yield return new WaitForSeconds( 0.0f );
			user.IsUser = true;
		    addPlayer(user);
		}
	}
	
	/// <summary>
	/// Needs myUserSaved from InitializePlayerProfile. Without a connection it ends without raising
	/// OnPlayerLogin.
	/// </summary>
	public IEnumerator UserLogin( RetroOlimpicUser	user )
	{
		DataStore< RetroOlimpicUser > userSaved = myUserSaved;
		int localCoins = user.coins;
		
		yield return StartCoroutine ( NetworkStatus.Instance.ConnectivityStateCheck() );
		if( NetworkStatus.Instance.HasConnection )
		{
			ParseObject< RetroOlimpicUser > userParseLogin = new ParseObject< RetroOlimpicUser > ();
			//Login
			yield return StartCoroutine ( userParseLogin.Login ( user.username, user.password ) );
			//If user is not logged yet, meaning if is a new user, create it
			if (!userParseLogin.ParseObjectContainer.IsUserLogged ()) 
			{
				// Server ids and timestamps are cleared before CreateUser, and the user is then
				// saved back to the local file.
				Logger.Log("FIRST TIME, CREATING USER IN ONLINE SERVICE");
				user.createdAt = null;
				user.updatedAt = null;
				user.objectId = null;
				yield return StartCoroutine ( userParseLogin.CreateUser (user) );
				yield return StartCoroutine( userSaved.Update ( user, false, Blackboard.Instance.parseFileName ) );
				//Failed creating user, there must be a network issue
				if ( userParseLogin.ParseObjectContainer == null )
				{
					Logger.LogWarning ( "Problem creating user in online service." );
				}
			}
			else
			{
				// After a successful login, the session token and objectId are copied from the
				// server. Missing challenges become an empty dictionary, and the name is replaced
				// only when the server's name is non-empty.
				user.sessionToken = userParseLogin.ParseObjectContainer.sessionToken;
				user.objectId = userParseLogin.ParseObjectContainer.objectId;
				if( userParseLogin.ParseObjectContainer.availibleChallenges != null )
				{
					user.availibleChallenges = userParseLogin.ParseObjectContainer.availibleChallenges;
				}
				else
				{
					user.availibleChallenges = new System.Collections.Generic.Dictionary<string, Pointer>();
				}
				if( !string.IsNullOrEmpty( userParseLogin.ParseObjectContainer.name ) )
				{
					user.name = userParseLogin.ParseObjectContainer.name;
				}
			}
			//Liberar reto reservado, si estaba reservado
			if( !string.IsNullOrEmpty( Blackboard.Instance.gameState.reservedChallengeId ) )
			{
				// A challenge id left in gameState is fetched and its reservation cleared online.
				// The local id is emptied even when the fetch returned nothing.
				string challengeId	= Blackboard.Instance.gameState.reservedChallengeId;
				ParseObject< ChallengeData > parseChallenge = new ParseObject<ChallengeData> ();
				yield return StartCoroutine ( parseChallenge.Get ( challengeId ) );
				if( parseChallenge.ParseObjectContainer != null )
				{
					parseChallenge.ParseObjectContainer.SetReserved ( string.Empty );
					yield return StartCoroutine ( parseChallenge.Update ( parseChallenge.ParseObjectContainer, challengeId ) );
				}
				Blackboard.Instance.gameState.reservedChallengeId = string.Empty;
			}
			if( !Blackboard.Instance.gameState.onlineCoinsRestored )
			{
				// A second one-off restore, keyed by user.username and guarded by
				// onlineCoinsRestored.
				yield return StartCoroutine( RestoreOldCoins( user.username, user ) );
				Blackboard.Instance.gameState.onlineCoinsRestored = true;
				DataSerializer.Save(Blackboard.Instance.gameState);
				user.Update();
			}
			if( OnPlayerLogin != null )
			{
				OnPlayerLogin( user );
			}
		}
	}
	
	/// <summary>
	/// Reads a RetroOlimpicUser from _oldFileName and adopts its coins only if they are higher. For
	/// example, saved 120 against current 80 gives 120, while saved 50 leaves 80. A missing file
	/// changes nothing.
	/// </summary>
	private IEnumerator RestoreOldCoins( string _oldFileName, RetroOlimpicUser	_user )
	{
		DataStore< RetroOlimpicUser > dataStore = new DataStore< RetroOlimpicUser >();
		yield return StartCoroutine( dataStore.Retrieve( _oldFileName ) );
		if( dataStore.ObjectTray != null && dataStore.ObjectTray.coins > _user.coins )
		{
			_user.coins = dataStore.ObjectTray.coins;
		}
	}
}
