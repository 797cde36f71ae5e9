/*
 * Holds a game's players and runs player set-up. StartAsyncInitializations waits for the
 * subclass's InitializePlayerProfile coroutine and then raises OnPlayerInitializedEvent with the
 * local user. RemoveUser clears PlayerInitialized so a later initialization can raise the event
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




public abstract class GameBase :MonoBehaviour {


 
    private List<RetroOlimpicUser> players = new List<RetroOlimpicUser>();

   


    public SceneWithHud CurrentScene { get; private set; }

    

    public bool PlayerInitialized { get; protected set; }


	public event PlayerInitializedHandeler OnPlayerInitializedEvent;


	protected GameBase() {

	}

    protected void Awake() {


	}


	public IEnumerator StartAsyncInitializations(string userName, string password) {
		yield return StartCoroutine(InitializePlayerProfile(userName, password));

		// PlayerInitialized is set only when a handler is subscribed. With no handler it stays
		// false, so a later run can still fire the event.
		if(OnPlayerInitializedEvent != null && ! PlayerInitialized) {
			PlayerInitialized = true;
			OnPlayerInitializedEvent(GetUser());
		}

		yield return new WaitForSeconds(0);
	}

    public void OnEnable() {
        
    }

    public void OnDisable() {
       
    }
   
    protected void Start() {

    }


	/// <summary>
	/// Raised after the player is loaded.
	/// </summary>
	/// <param name="initializedUser"></param>
	public delegate void PlayerInitializedHandeler(RetroOlimpicUser initializedUser);


	public void SetCurrentScene(SceneWithHud scene) {

		CurrentScene = scene;
	}



	public void addPlayer(RetroOlimpicUser newPlayer) {
		players.Add(newPlayer);
	}

	public RetroOlimpicUser GetUser() {
		RetroOlimpicUser toReturn = null;

		// Returns the first player whose IsUser is set, or null if there is none.
		foreach(RetroOlimpicUser user in players) {
			if(user.IsUser) {
				toReturn = user;
				break;
			}
		}
		return toReturn;
	}

	public void RemoveUser() {
		if(GetUser() != null)
			if(players.Contains(GetUser())) {
				players.Remove(GetUser());
			}
		// This is reset even when no user was found, which re-arms the event in
		// StartAsyncInitializations.
		PlayerInitialized = false;
	}

	public int GetNumberOfPlayers() {
		return players.Count;
	}

    public abstract IEnumerator InitializePlayerProfile(string userName, string password);


}
