using JsonFx.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeData : ParseBaseModel {

	public string ownerId;
	public string opponentId;
	[JsonIgnore]
	public RetroOlimpicUser owner;
	public RetroOlimpicUser challengedPlayer;		// Person challenged in a certain challenge

	public Game.SportType currentSport;
	public Game.ChallengeState challengeState;
	public string userCancelled;

	public Dictionary<string, GenericSportData> ownerSports = new Dictionary<string, GenericSportData>();
	public Dictionary<string, GenericSportData> challengedPlayerSports = new Dictionary<string, GenericSportData>();

	// If some thing is saved here. The Challenge will be considered reserved. Has nothing to do with current user being the owner of the challenge.
	public string reservedUserId = String.Empty;

	public ChallengeData() {
	}

	/// <summary>
	/// Determines whether this instance is reserved.
	/// </summary>
	/// <returns><c>true</c> if this instance is reserved; otherwise, <c>false</c>.</returns>
	public bool IsReserved() {
		if(String.IsNullOrEmpty(reservedUserId))
			return false;
		else
			return true;
	}

	public void SetReserved(string _reserved) {
		reservedUserId = _reserved;
	}

	/// <summary>
	/// Determines whether this instance is challenge accepted.
	/// </summary>
	/// <returns><c>true</c> if this instance is challenge accepted; otherwise, <c>false</c>.</returns>
	public bool IsChallengeAccepted() {
		if(challengedPlayer == null) {
			return false;
		} else {
			return true;
		}
	}

	public bool IsChallengeCancelled() {
		if(String.IsNullOrEmpty(userCancelled)) {
			return false;
		} else {
			return true;
		}
	}

	public void AddSportResults(string _sportsmanId, Game.SportType _sportType, float _record) {
		GenericSportData sportData = new GenericSportData();
		sportData.sportType = _sportType;
		sportData.record = _record;

		// Each sport can be recorded once per player: a second result for the same sport makes
		// Dictionary.Add throw.
		if(_sportsmanId == ownerId) {
			ownerSports.Add(_sportType.ToString(), sportData);
		} else if(_sportsmanId == challengedPlayer.objectId) {
			challengedPlayerSports.Add(_sportType.ToString(), sportData);
		} else {
			Debug.LogError("User: " + _sportsmanId + " is not a valid user. Sport not added");
		}

		// Set challenge to null so current user can play more sports
		if(App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP && App.Instance.game.GetCurrentChallenge() != null)
			App.Instance.game.SetCurrentChallenge(null);
	}

	#region CHALLENGE_STATUS
	/// <summary>
	/// Determines if the current play is the on to play.
	/// </summary>
	/// <returns><c>true</c> if the current user is the one to play; otherwise, <c>false</c>.</returns>
	public bool UserPlays() {
		return (ownerId == App.Instance.GetUser().objectId && challengeState == Game.ChallengeState.OWNER_PLAYS)
			|| (challengedPlayer != null && challengedPlayer.objectId == App.Instance.GetUser().objectId && challengeState == Game.ChallengeState.CHALLENGED_PLAYER_PLAYS);
	}

	/// <summary>
	/// Determines if the round is finished.
	/// </summary>
	/// <returns><c>true</c> if the round of the specified sport is finished; otherwise, <c>false</c>.</returns>
	/// <param name="_sportType">Sport type.</param>
	public bool IsRoundFinished(Game.SportType _sportType) {

		// Outside online championship every round counts as finished immediately.
		if(App.Instance.game.gameMode != Game.GameType.ONLINE_CHAMPIONSHIP) {
			return true;
		} else {
			// A round ends only when both players have a result for that sport.
			return (challengedPlayerSports.ContainsKey(_sportType.ToString()) && ownerSports.ContainsKey(_sportType.ToString()));
		}
	}

	/// <summary>
	/// Nexts the sport to play. If round has not finished use IsRoundFinished before calling this function.
	/// </summary>
	/// <returns>The sport.</returns>
	public Game.SportType NextSport() {
		if(IsRoundFinished(currentSport)) {
			currentSport = App.Instance.game.GetNextSport(currentSport);
		} else {
			Debug.LogError("You are triying to change challenge sport when current round of sport: " + currentSport + " has not finished yet");
		}
		return currentSport;
	}

	/// <summary>
	/// Gets a reference to the opponent.
	/// </summary>
	/// <returns>The opponent.</returns>
	public RetroOlimpicUser GetOpponent() {
		RetroOlimpicUser opponent = null;
		// If the user is not the owner of the challenge then the owner is the opponent.
		if(App.Instance.GetUser() != null) {
			string myId = App.Instance.GetUser().objectId;

			if(myId == ownerId)
				opponent = challengedPlayer;
			else
				opponent = owner;
		}

		return opponent;
	}

	#endregion

	/// <summary>
	/// Gets the record.
	/// </summary>
	/// <returns>The record.</returns>
	/// <param name="_user">Person to retreive result</param>
	/// <param name="_sportType">Sport type.</param>
	public float GetRecord(RetroOlimpicUser _user, Game.SportType _sportType) {
		// A missing result reads as 0, not as an error.
		float record = 0f;
		if(_user.objectId == ownerId) {
			if(ownerSports.ContainsKey(_sportType.ToString()))
				record = ownerSports[_sportType.ToString()].record;
		} else {
			if(challengedPlayerSports.ContainsKey(_sportType.ToString()))
				record = challengedPlayerSports[_sportType.ToString()].record;
		}

		return record;
	}

	public float GetAccumulatedScore(RetroOlimpicUser _user) {
		float score = 0f;
		if(_user.objectId == ownerId) {
			score = GetOwnerAccumulatedScore();
		} else {

			// A user who is neither owner nor opponent scores 0.
			if(HasOpponent() && opponentId == _user.objectId) {
				score = GetOpponentAccumulatedScore();
			}
		}
		return score;
	}

	private float GetOwnerAccumulatedScore() {
		float score = 0f;
		foreach(KeyValuePair<string, GenericSportData> sport in ownerSports) {
			score += App.Instance.game.GetSportPoints(sport.Value.sportType, sport.Value.record);
		}
		return score;
	}

	private float GetOpponentAccumulatedScore() {
		float score = 0f;
		if(HasOpponent()) {
			foreach(KeyValuePair<string, GenericSportData> sport in challengedPlayerSports) {
				score += App.Instance.game.GetSportPoints(sport.Value.sportType, sport.Value.record);
			}
		}
		return score;
	}

	public Dictionary<string, GenericSportData> GetSportsFrom(RetroOlimpicUser _user) {
		if(_user.objectId == ownerId) {
			return ownerSports;
		} else {
			if(HasOpponent() && opponentId == _user.objectId)
				return challengedPlayerSports;
		}

		return null;
	}

	#region WINNER/LOOSER

	public bool HasOpponent() {
		bool _hasOpponent = false;
		if(!String.IsNullOrEmpty(opponentId)) {
			_hasOpponent = true;
		} else if(challengedPlayer != null && challengedPlayerSports.Count > 0) {
			_hasOpponent = true;
		}

		return _hasOpponent;
	}

	public RetroOlimpicUser GetWinner() {
		if(currentSport == Game.SportType.ChampionshipFinish) {
			// Ties go to the owner; GetLooser uses the opposite comparison so the two never return
			// the same player.
			if(GetOwnerAccumulatedScore() >= GetOpponentAccumulatedScore()) {
				return owner;
			} else {
				return challengedPlayer;
			}
		} else {
			Debug.LogError("You can not retrieve a winner if challenge is not finished");
			return null;
		}
	}

	public RetroOlimpicUser GetLooser() {
		if(currentSport == Game.SportType.ChampionshipFinish) {
			if(GetOwnerAccumulatedScore() < GetOpponentAccumulatedScore()) {
				return owner;
			} else {
				return challengedPlayer;
			}
		} else {
			Debug.LogError("You can not retrieve a winner if challenge is not finished");
			return null;
		}
	}
	#endregion
}

/// <summary>
/// Generic sport data used by round to save records
/// </summary>
public class GenericSportData {
	public Game.SportType sportType;
	public float record;	// Mixed results from wonderful sports man

	public GenericSportData() {
	}

	public Game.SportType GetSportID() {
		return sportType;
	}
}
