/*
 * Manages online challenges stored through the Parse wrappers: each coroutine yields on a
 * ParseObject or ParseQuery call and reads its container only after that yield. The create and
 * accept paths build or fill a ChallengeData, attach it to the users and then hand off to
 * AddChallengeResults, which passes the turn, records the sport result and saves the challenge.
 * The listing coroutines resolve each challenge's owner through the static owner cache and report
 * every challenge through events. The coroutines must be started with StartCoroutine on this
 * MonoBehaviour, because they start their own nested coroutines the same way.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ChallengesManager : MonoBehaviour {
	// Map to store records. Key is objectId
	public static Dictionary<string, RetroOlimpicUser> alreadyDownloadedUses = new Dictionary<string, RetroOlimpicUser>();

	/// <summary>
	/// ListAvailibleChallenge ignores the ChallengeSlate that a handler returns.
	/// </summary>
	public delegate ChallengeSlate ReceiveAvailibleChallenge(ChallengeData _challenge);
	public event ReceiveAvailibleChallenge OnAvailibleChallengeReceived;

	public delegate void ReceiveRandomChallenge(ChallengeData _challenge);
	public event ReceiveRandomChallenge OnRandomChallengeReceived;

	public delegate void ReceiveNewChallenge(ChallengeData _challenge);
	public event ReceiveNewChallenge OnNewChallengeReceived;

	#region INIT_CHALLENGE

	/// <summary>
	/// Creates a new challenge and adds it to user
	/// </summary>
	/// <returns>The new challenge.</returns>
	/// <param name="_user">User.</param>
	/// <param name="_sportData">Sport data.</param>
	public System.Collections.IEnumerator CreateNewChallenge(RetroOlimpicUser _user, GenericSportData _sportData) {

		// Only the owner is set here, so challengedPlayer stays null and reservedUserId stays
		// empty; that is the open state GetRandomChallenge matches for other users.
		ChallengeData challenge = new ChallengeData();
		challenge.ownerId = _user.objectId;
		challenge.currentSport = App.Instance.game.GetFirstSport();

		ParseObject<ChallengeData> parseChallenge = new ParseObject<ChallengeData>();
		// The create must finish before AddChallengeResults runs, because that method's Update
		// addresses the challenge by its objectId.
		yield return StartCoroutine(parseChallenge.Create(challenge));

		_user.AddChallenge(challenge);
		// If _user is the logged-in owner, AddChallengeResults passes the turn by setting
		// CHALLENGED_PLAYER_PLAYS.
		yield return StartCoroutine(AddChallengeResults(_user, challenge, _sportData));
	}

	/// <summary>
	/// Creates a new challenge and adds it to user and a particular person.
	/// </summary>
	/// <returns>The new challenge.</returns>
	/// <param name="_user">Challenger</param>
	/// <param name="_sportData">Sport data.</param>
	/// <param name="_challengedPlayer">Challenged player</param>
	public System.Collections.IEnumerator CreateNewChallenge(RetroOlimpicUser _user, RetroOlimpicUser _challengedPlayer, GenericSportData _sportData) {

		ChallengeData challenge = new ChallengeData();
		challenge.ownerId = _user.objectId;
		// With opponentId set at creation, the opponent's ListNewChallenges query, which filters
		// on opponentId, finds this challenge.
		challenge.opponentId = _challengedPlayer.objectId;
		challenge.currentSport = App.Instance.game.GetFirstSport();
		challenge.challengedPlayer = _challengedPlayer;

		ParseObject<ChallengeData> parseChallenge = new ParseObject<ChallengeData>();
		yield return StartCoroutine(parseChallenge.Create(challenge));

		_user.AddChallenge(challenge);
		// Both users hold the challenge before the first result is saved.
		_challengedPlayer.AddChallenge(challenge);
		yield return StartCoroutine(AddChallengeResults(_user, challenge, _sportData));
	}

	/// <summary>
	/// Initilizes the challenge.
	/// </summary>
	/// <returns>The challenge.</returns>
	/// <param name="_challengedUser">Challenge user.</param>
	/// <param name="_challenge">Challenge.</param>
	/// <param name="_firsSportData">First sport data.</param>
	public System.Collections.IEnumerator InitilizeChallenge(RetroOlimpicUser _challengedUser, ChallengeData _challenge, GenericSportData _firsSportData) {

		// Accepting an open challenge sets challengedPlayer and opponentId, which makes
		// IsChallengeAccepted and HasOpponent return true. The reservation is then cleared on the
		// challenge and on the blackboard.
		_challenge.challengedPlayer = _challengedUser;
		_challenge.opponentId = _challengedUser.objectId;
		_challenge.SetReserved(String.Empty);
		Blackboard.Instance.gameState.reservedChallengeId = String.Empty;

		_challengedUser.AddChallenge(_challenge);
		// When the accepting user is the logged-in non-owner, the turn goes back to the owner
		// (OWNER_PLAYS).
		yield return StartCoroutine(AddChallengeResults(_challengedUser, _challenge, _firsSportData));
	}

	#endregion

	#region LIST_CHALLENGES

	public System.Collections.IEnumerator ListNewChallenges() {
		// List all 
		if(App.Instance.GetUser() != null) {
			ParseQuery<ChallengeData> query = new ParseQuery<ChallengeData>();

			QueryConstraints constraints = new QueryConstraints();
			// The query matches every challenge that names the current user as opponent.
			// Challenges already in availibleChallenges are filtered out below.
			constraints.AddEqualConstraint("opponentId", App.Instance.GetUser().objectId);

			yield return StartCoroutine(query.GetAll(null, constraints));
			if(query.ParseObjectsContainer.Count > 0) {
				Debug.Log("NEW EVENTS: " + query.ParseObjectsContainer.Count);
				// Go through the list and add all new events to current user
				foreach(ChallengeData challenge in query.ParseObjectsContainer) {
					// The user is checked again inside the loop because the owner download below
					// yields, and the logged-in user can change while it runs.
					if(App.Instance.GetUser() != null && !App.Instance.GetUser().availibleChallenges.ContainsKey(challenge.objectId)) {

						RetroOlimpicUser owner = null;
						if(!alreadyDownloadedUses.ContainsKey(challenge.ownerId)) {
							// Store owner to new user
							ParseObject<RetroOlimpicUser> ownerUser = new ParseObject<RetroOlimpicUser>();
							// The owner is downloaded only on a cache miss. A later challenge from
							// the same owner reuses the cached object.
							yield return StartCoroutine(ownerUser.GetUser(challenge.ownerId));
							Debug.Log("OWNER: " + ownerUser.ParseObjectContainer.username);
							owner = ownerUser.ParseObjectContainer;
							alreadyDownloadedUses.Add(challenge.ownerId, owner);
						} else {
							owner = alreadyDownloadedUses[challenge.ownerId];
						}

						challenge.owner = owner;

						// The repeated ContainsKey check after the yield keeps Dictionary.Add from
						// throwing if the key appeared in the meantime.
						if(App.Instance.GetUser() != null && !App.Instance.GetUser().availibleChallenges.ContainsKey(challenge.objectId)) {
							// Only a pointer is stored. ListAvailibleChallenge later downloads a
							// fresh copy of each challenge by that pointer's objectId.
							App.Instance.GetUser().availibleChallenges.Add(challenge.objectId, challenge.GetPoiner());
						}

						if(OnNewChallengeReceived != null) {
							OnNewChallengeReceived(challenge);
						}

					}
				}
			}
		}
	}

	public System.Collections.IEnumerator ListAvailibleChallenge() {
		// List all own challenges
		if(App.Instance.GetUser() != null) {
			// List of IDs that were already downloaded
			List<string> challengesToDelete = new List<string>();
			Debug.Log("3: LIST AVAILIBLE CHALLENGES: " + App.Instance.GetUser().availibleChallenges.Count);
			// Go through all challenges, listing and updating
			foreach(KeyValuePair<string, Pointer> pair in App.Instance.GetUser().availibleChallenges) {
				Pointer challengePointer = pair.Value;
				// Get an updated version of ChallengeData
				ParseObject<ChallengeData> onlineChallenge = new ParseObject<ChallengeData>();
				yield return StartCoroutine(onlineChallenge.Get(challengePointer.objectId));

				// A fetched challenge with an empty ownerId counts as deleted, and its key is
				// queued for removal.
				if(String.IsNullOrEmpty(onlineChallenge.ParseObjectContainer.ownerId)) {
					// The challenge has been deleted for some reason. Challenge come from user added to self events without being their challenge. Added by ListNewChallenges
					challengesToDelete.Add(pair.Key);
				} else {
					// Add user to challenge
					if(App.Instance.GetUser() != null && onlineChallenge.ParseObjectContainer.ownerId != App.Instance.GetUser().objectId && !String.IsNullOrEmpty(onlineChallenge.ParseObjectContainer.ownerId)) {

						// A challenge owned by someone else gets its owner from the cache or a
						// download. The user's own challenges take the current user as owner in
						// the else branch.
						RetroOlimpicUser owner = null;
						if(!alreadyDownloadedUses.ContainsKey(onlineChallenge.ParseObjectContainer.ownerId)) {
							// Store owner to new user
							ParseObject<RetroOlimpicUser> ownerUser = new ParseObject<RetroOlimpicUser>();

							yield return StartCoroutine(ownerUser.GetUser(onlineChallenge.ParseObjectContainer.ownerId));
							Debug.Log("OWNER: " + ownerUser.ParseObjectContainer.username);
							owner = ownerUser.ParseObjectContainer;
							alreadyDownloadedUses.Add(onlineChallenge.ParseObjectContainer.ownerId, ownerUser.ParseObjectContainer);
						} else {
							owner = alreadyDownloadedUses[onlineChallenge.ParseObjectContainer.ownerId];
						}

						onlineChallenge.ParseObjectContainer.owner = owner;
					} else {
						// This branch also runs when no user is logged in, and owner then becomes
						// null.
						onlineChallenge.ParseObjectContainer.owner = App.Instance.GetUser();
					}

					if(OnAvailibleChallengeReceived != null) {
						OnAvailibleChallengeReceived(onlineChallenge.ParseObjectContainer);
					}
				}
			}

			// Delete all not needed users
			if(challengesToDelete.Count > 0) {
				foreach(string challengeId in challengesToDelete) {
					App.Instance.GetUser().availibleChallenges.Remove(challengeId);
				}
				// The user is saved only when at least one stale challenge was removed.
				App.Instance.GetUser().Update();
			}
		}
	}

	#endregion

	#region RANDOM_CHALLENGE

	public System.Collections.IEnumerator GetRandomChallenge() {
		ParseQuery<ChallengeData> online = new ParseQuery<ChallengeData>();
		// List all open challenges
		QueryConstraints constraint = new QueryConstraints();
		// Open challenges have no challengedPlayer, no reservation and an owner other than the
		// current user.
		constraint.AddEqualConstraint("challengedPlayer", null);
		constraint.AddEqualConstraint("reservedUserId", String.Empty);
		constraint.AddComparerOperation("ownerId", QueryConstraints.ComparativeOperations.NotEqualTo, App.Instance.GetUser().objectId);

		QueryProperties limit = new QueryProperties();
		// The query keeps at most one match, whichever the backend returns first.
		limit.SetLimit(1);

		yield return StartCoroutine(online.GetAll(limit, constraint));

		// With no subscriber, the query still runs, but no owner is fetched and nothing is
		// reported.
		if(OnRandomChallengeReceived != null) {
			if(online.ParseObjectsContainer.Count == 0) {
				// A null challenge tells the subscriber that no open challenge matched.
				OnRandomChallengeReceived(null);
			} else {

				// Get owner
				if(online.ParseObjectsContainer[0].ownerId != App.Instance.GetUser().objectId) {
					// This owner lookup does not use the alreadyDownloadedUses cache.
					ParseObject<RetroOlimpicUser> ownerUser = new ParseObject<RetroOlimpicUser>();
					yield return StartCoroutine(ownerUser.GetUser(online.ParseObjectsContainer[0].ownerId));
					online.ParseObjectsContainer[0].owner = ownerUser.ParseObjectContainer;
				}

				if(online.ParseObjectsContainer != null)
					OnRandomChallengeReceived(online.ParseObjectsContainer[0]);
			}
		}
	}

	#endregion

	#region RESERVED_CHALLENGE


	public System.Collections.IEnumerator ReserveChallenge(RetroOlimpicUser _user, ChallengeData _challenge) {
		// Reserving sets challengedPlayer rather than reservedUserId. Because GetRandomChallenge
		// requires challengedPlayer to be null, the challenge stops matching there.
		_challenge.challengedPlayer = _user;

		ParseObject<ChallengeData> parseChallenge = new ParseObject<ChallengeData>();
		yield return StartCoroutine(parseChallenge.Update(_challenge,_challenge.objectId));
	}

	public System.Collections.IEnumerator CancelReserveChallenge(ChallengeData _challenge) {
		// Clearing challengedPlayer makes the challenge open again for GetRandomChallenge once it
		// is saved.
		_challenge.challengedPlayer = null;

		ParseObject<ChallengeData> parseChallenge = new ParseObject<ChallengeData>();
		yield return StartCoroutine(parseChallenge.Update(_challenge, _challenge.objectId));
	}

	#endregion

	#region SENDING/RECEIVING_CHALLENGE

	/// <summary>
	/// The turn goes to whichever side the logged-in user is not on. For example, if the owner
	/// plays, the state becomes CHALLENGED_PLAYER_PLAYS. The state is set before the result so that
	/// the Update saves both together.
	/// </summary>
	public System.Collections.IEnumerator AddChallengeResults(RetroOlimpicUser _user, ChallengeData _challenge, GenericSportData _sportResults) {

		// After this function the chellange is ready to be sent
		if(App.Instance.GetUser().objectId == _challenge.ownerId) {
			_challenge.challengeState = Game.ChallengeState.CHALLENGED_PLAYER_PLAYS;
		} else {
			_challenge.challengeState = Game.ChallengeState.OWNER_PLAYS;
		}

		// The record is stored under the sport type's name. Recording the same sport twice for one
		// side throws, because AddSportResults uses Dictionary.Add.
		_challenge.AddSportResults(_user.objectId, _sportResults.sportType, _sportResults.record);

		ParseObject<ChallengeData> parseChallenge = new ParseObject<ChallengeData>();
		yield return StartCoroutine(parseChallenge.Update(_challenge, _challenge.objectId));
		// The user is saved only after the challenge update has finished.
		_user.Update();
	}

	public void AddOfflineChampionshipChallengeResults(RetroOlimpicUser _user, ChallengeData _challenge, GenericSportData _sportResults) {
		// Offline results are not saved to the backend, and the state is always OWNER_PLAYS
		// whoever played.
		_challenge.challengeState = Game.ChallengeState.OWNER_PLAYS;
		_challenge.AddSportResults(_user.objectId, _sportResults.sportType, _sportResults.record);
	}

	#endregion


	// Retry specific challenge.
	public void RetryChallenge(ChallengeData _challenge) {

		// The method only logs when the challenge is null; a non-null challenge does nothing.
		if(_challenge == null) {
			Debug.LogError("You can not retry a challenge that does not exist. Be sure GetCurrentChallenge returns something before use RetryChallenge");
		}

	}


}
