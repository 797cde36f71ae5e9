using UnityEngine;

public class Blackboard: BlackboardBase
{
	private static Blackboard	instance;
	
	private const string	flurryKey = "YOUR_FLURRY_API_KEY";
	private const string	flurryKeyFree = "YOUR_FLURRY_API_KEY_FREE";
	private const string	flurryKeyFreeAndroid = "YOUR_FLURRY_API_KEY_FREE_ANDROID";
	
    private     App         game;
    
    public ParseRestApi parseRestApi;
    public GameState gameState;
	
	public bool						freeVersion = true;
	
	public string					defaultIosUserPassword;
	
	public string					FacebookApplicationId;
	
	public bool						FacebookLoginSucceed;
	
	public App Game{ get{ return game; } }
	
	public static Blackboard Instance
	{
		get
		{
			if( instance == null )
			{
				// Loads the Blackboard prefab from Resources on first access. It persists across
				// scene loads and boots the shared managers.
				instance = (Instantiate( Resources.Load( "Blackboard" ) ) as GameObject).GetComponent< Blackboard >();
				instance.BootStrap();
				DontDestroyOnLoad(instance.gameObject);
			}
			
			// Reached only if the prefab has no Blackboard component. The instantiate line would
			// already have failed on a null resource.
			if (instance == null) 
			{
				Logger.LogError("You must create a GameObject with Blackboard script attached to the scene");
			}
			
			return instance;
		}
	}
	
	public override void BootStrap()
	{
		base.BootStrap();

		Application.targetFrameRate = 60;
		
		//Cargo desde disco los datos guardados del juego
		gameState = DataSerializer.Load< GameState >();
        
		//Si no existe la instancia de GameState, se crea una nueva
        if(gameState == null)
        {
            gameState = new GameState();
        }
		
		//Si es el juego completo habilitar el flag.
		if( !freeVersion )
		{
			// The purchased flag is only ever set here, never cleared, so a full build marks the
			// saved state permanently.
			gameState.hasPurchasedTheApp = true;
		}
		
		MusicManager.Instance.setVolume(gameState.musicVolume);
		MusicManager.Instance.transform.parent = this.transform; 
		
		SoundManager.Instance.setVolume(gameState.soundVolume);
		SoundManager.Instance.transform.parent = this.transform; 
		
		// The coroutine result is not awaited here. Only the synchronous part of the check runs.
		NetworkStatus.Instance.ConnectivityStateCheck();
		NetworkStatus.Instance.transform.parent = this.transform; 
		
		FlurryAndroid.onStartSession(flurryKeyFreeAndroid);
		
		//Default language = English
		LocalizationManager.getInstance ().LoadLanguage ("en");
		
		// Instantiate parseApi to used with singlenton pattern
        if(parseRestApi != null)
        {
			(Instantiate(parseRestApi) as ParseRestApi).transform.parent = this.transform; // Instantiate instance of parseApi, this instance was attached to this blackboard
        }
		else
		{
			Logger.LogError("ERROR: You must assign a configured ParserestApi prefab to Blackboard to complete initialization");
		}

		// Creating App here, after the managers, parents it to the persistent Blackboard so it
		// survives scene changes too.
		game =  App.Instance;
		game.transform.parent = this.transform; // Attach game to blackboard
    
		if (debug)
        {
            gameObject.AddComponent<ResourceDisplayer>();
            gameObject.AddComponent<FpsCounter2>();
        }
	}

	/// <summary>
	/// Called for both pause and resume. The Flurry session is ended either way and is restarted
	/// only in BootStrap.
	/// </summary>
	void	OnApplicationPause()
	{
		FlurryAndroid.onEndSession();
	}
}
