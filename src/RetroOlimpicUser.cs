/*
 * Holds a player's profile: country, names, coins, calories, per-sport records, challenges and the
 * last weight used. Fields marked JsonIgnore stay out of the JSON data. AddNewRecord keeps the
 * best record per sport and leaves a pending new-record entry that IsNewRecord reports until
 * ResetNewRecordTray clears it. AddCoins notifies listeners through OnCoinsAdded. Update saves the
 * user and friends locally through DataStore coroutines hosted on ParseRestApi.Instance, then
 * uploads the user if logged in. UpdateOnlyLocal does the local saves only.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using JsonFx.Json;

public class RetroOlimpicUser : ParseBaseUser
{

    /// <summary>
    /// For a first record of a sport, oldSportData stays null and only newSportData is set.
    /// </summary>
    public class NewRecordHelper
    {
        public GenericSportData oldSportData;
        public GenericSportData newSportData;
    }

    public delegate void CoinsAddedHandler(int _currentCoins);
    public event CoinsAddedHandler OnCoinsAdded;

    [JsonIgnore]
    private NewRecordHelper newRecordTray;

    public FlagTextureChanger.COUNTRY_CODES country = FlagTextureChanger.COUNTRY_CODES.UNKNOW;
    public string name;
    public string facebookUserName;
    public string facebookId;
    public int coins;
    public int calories;
    public Dictionary<string, GenericSportData> userSports = new Dictionary<string, GenericSportData>();
    /// <summary>
    /// Keyed by challenge objectId.
    /// </summary>
    public Dictionary<string, Pointer> availibleChallenges = new Dictionary<string, Pointer>();

    [JsonIgnore]
    public RetroOlimpicFriends friends;

    public int lastUsedWeight;
    private bool isUser;

    [JsonIgnore]
    public NewRecordHelper NewRecordTray
    {
        get { return newRecordTray; }
        private set { newRecordTray = value; }
    }

    [JsonIgnore]
    public bool IsUser
    {
        get { return isUser; }
        set { isUser = value; }
    }

    public bool HasFacebookAccount()
    {
        return !String.IsNullOrEmpty(facebookUserName);
    }

    public void AddChallenge(ChallengeData _newChallenge)
    {
        // Dictionary.Add throws when a challenge with the same objectId is already stored.
        availibleChallenges.Add(_newChallenge.objectId, _newChallenge.GetPoiner());
    }

    /// <summary>
    /// Keeps one record per sport, keyed by the sport ID string. Returns true for a first record or
    /// a better one, and then fills NewRecordTray. A mark of 0 (all faults) is no record.
    /// </summary>
    public bool AddNewRecord(GenericSportData _newSportData)
    {
        // Negative marks are rejected too.
        if (_newSportData.record <= 0) return false;
        bool isBest = false;
        GenericSportData oldSportData = null;

        // Add if is new
        if (!userSports.ContainsKey(_newSportData.GetSportID().ToString()))
        {
            isBest = true;
            userSports.Add(_newSportData.GetSportID().ToString(), _newSportData);
        }
        else // Replace if is best record
        {
            oldSportData = userSports[_newSportData.GetSportID().ToString()];
            // Whether the new mark beats the stored one is decided by game.IsBestRecord for that
            // sport type, so the direction of "better" is set there. A mark that is not better
            // leaves the stored record in place.
            if (App.Instance.game.IsBestRecord(_newSportData.sportType, oldSportData.record, _newSportData.record, false))
            {
                isBest = true;
                userSports[_newSportData.GetSportID().ToString()] = _newSportData;
            }
        }

        // Every valid mark is offered to the game-wide best, whether or not it beat the player's
        // own record.
        App.Instance.game.AddIfBestRecord(_newSportData.record, _newSportData.sportType);

        if (isBest)
        {
            NewRecordHelper newRecord = new NewRecordHelper();
            newRecord.oldSportData = oldSportData;
            newRecord.newSportData = _newSportData;

            // The tray keeps this record until ResetNewRecordTray runs. A later best replaces it.
            NewRecordTray = newRecord;
        }

        return isBest;
    }

    public float GetBestRecord(Game.SportType _sportId)
    {
        // A sport with no stored record reports 0.
        float bestScore = 0;
        if (userSports.ContainsKey(_sportId.ToString())) {
            bestScore = userSports[_sportId.ToString()].record;
        }

        return bestScore;
    }

    public float GetWorldRecord(Game.SportType _sportId)
    {
        return 0f;
    }

    public bool IsNewRecord()
    {
        return newRecordTray != null;
    }

    public void ResetNewRecordTray()
    {
        newRecordTray = null;
    }

    public void AddCoins(int _quantity)
    {
        coins += _quantity;

        // The null check covers the case where nothing has subscribed.
        if (OnCoinsAdded != null)
        {
            OnCoinsAdded(coins);
        }
    }

	public void Update(){
		ParseRestApi.Instance.StartCoroutine (updateCoroutine ());
	}
	
	public void UpdateOnlyLocal(){
		ParseRestApi.Instance.StartCoroutine (UpdateOnlylocalCoroutine ());
	}
	
	private IEnumerator UpdateOnlylocalCoroutine() {
		DataStore<RetroOlimpicUser> storableUser = new DataStore<RetroOlimpicUser>();
		DataStore<RetroOlimpicFriends> storableFriends = new DataStore<RetroOlimpicFriends> ();
		
		string fileName = Blackboard.Instance.parseFileName;
		// The friends save starts in parallel and is not waited on.
		ParseRestApi.Instance.StartCoroutine(storableFriends.Update(friends, false, "RetroOlimpicFriends"));
		
		ParseRestApi.Instance.StartCoroutine(storableUser.Update(this, false, fileName));
		
		yield return new WaitForSeconds (0);
	}
	
	private IEnumerator updateCoroutine() {
		DataStore<RetroOlimpicUser> storableUser = new DataStore<RetroOlimpicUser>();
		DataStore<RetroOlimpicFriends> storableFriends = new DataStore<RetroOlimpicFriends> ();
		
		string fileName = Blackboard.Instance.parseFileName;
		ParseRestApi.Instance.StartCoroutine(storableFriends.Update(friends, false, "RetroOlimpicFriends"));
		// The local user save is awaited, so the server upload below only starts after it has
		// finished.
		yield return ParseRestApi.Instance.StartCoroutine(storableUser.Update(this, false, fileName));
		
		if (IsUserLogged()) {
			ParseObject<RetroOlimpicUser> parseUser = new ParseObject<RetroOlimpicUser>();
			
			// Uses objectId and sessionToken from the base class. This upload is not awaited.
			ParseRestApi.Instance.StartCoroutine(parseUser.UpdateUser(this, objectId, sessionToken));	
		}
		yield return new WaitForSeconds (0);
	}
}
