/*
 * Looks up a user by facebookId on the backend and keeps the first match in lastSearchedFriend,
 * which callers read after the coroutine finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendsManager : MonoBehaviour {

	/// <summary>
	/// This field is not cleared when a search fails, so it can still hold an earlier result.
	/// </summary>
	public RetroOlimpicUser lastSearchedFriend;

	// Search if a friend by id exists
	public System.Collections.IEnumerator SearchFriend(string _facebookId) {

		if(App.Instance.GetUser().IsUserLogged()) {

			// Search if a friend by Id exists
			ParseQuery<RetroOlimpicUser> facebookIdQuery = new ParseQuery<RetroOlimpicUser>();

			QueryConstraints constraints = new QueryConstraints();
			constraints.AddEqualConstraint("facebookId", _facebookId);
			yield return StartCoroutine(facebookIdQuery.GetAll(null, constraints));

			if(facebookIdQuery.ParseObjectsContainer != null && facebookIdQuery.ParseObjectsContainer.Count > 0) {
				lastSearchedFriend = facebookIdQuery.ParseObjectsContainer[0];

				// Extra matches are only logged; the first match is still kept.
				if(facebookIdQuery.ParseObjectsContainer.Count >  1) {
					Debug.LogError("Two or more player found with the same facebook id: " + _facebookId);
				}
			} else {
				Debug.LogError("User with facebookl id: " + _facebookId + " not found");
			}
		} else {
			Debug.LogError("User must be logged to retrieve friends");
		}
	}
}
