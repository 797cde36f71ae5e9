/*
 * A multiplayer pop-up with two paths. The quick match path shows a waiting panel, asks the
 * challenges manager for a random challenge and then tries to reserve that challenge through
 * Parse. The friends path fetches the Facebook friend list, checks each friend against the game's
 * users and builds a scrolling list of slates. The button and challenge handlers are attached only
 * while the object is enabled. Open must run before either button is touched, because both paths
 * use the menu that Open stores.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections;
using Prime31;

public class PlayNewEventPopUp : PopUp
{
	public ChallengesManager challengesManager;
	public SpriteButton playWithFriendsButton;
	public SpriteButton quickMatchButton;
	public FacebookFriendSlate exampleFriendSlate;
	public GameObject facebookFriendsWindow;
	public ScrollList scrollListForFriends;
	public GameObject backgroundSlate;
	public GameObject randonMatchFoundPopUp;
	public GameObject noRandonMatchFoundPopUp;
	public GameObject lookingForFriendsPopUp;
	public GameObject lookingAGamePopUp;

	/// <summary>
	/// friendsCounter counts the friends examined. validFriendsCounter counts the slates placed and
	/// sets each new slate's vertical offset. Both are reset on enable and whenever the friends
	/// path starts.
	/// </summary>
	private int friendsCounter = 0;
	private int validFriendsCounter = 0;
	/// <summary>
	/// Holds the slates built in the current friends pass. FriendLoopCoroutine replaces it with a
	/// new list, and ForceFacebookFriendsEnd hands it to the scroll list.
	/// </summary>
	private List<FacebookFriendSlate> createdSlates = new List<FacebookFriendSlate>();
	private MultiplayerChallengeMenu multiMenu;
	/// <summary>
	/// The raw friends response, kept between the callback and the coroutine. The coroutine reads
	/// it as a Hashtable holding a "data" ArrayList.
	/// </summary>
	private object facebookGetFriendsResult;
	/// <summary>
	/// Set when at least one friend who plays is found. At the end of the loop it decides whether
	/// the no-friends panel is shown.
	/// </summary>
	private bool friendFinded;
	/// <summary>
	/// Captured in Awake so that EnableBackgroundSlate(true) can return the slate after it has been
	/// moved away.
	/// </summary>
	private Vector3 originalBackgroundSlatePosition;

	protected override void Awake()
	{
		base.Awake();
		originalBackgroundSlatePosition = backgroundSlate.transform.position;
	}

	protected override void OnEnable() {
		base.OnEnable();
		playWithFriendsButton.onTouch += PlayWithFriendsButtonEvent;
		quickMatchButton.onTouch += QuickMatchButtonEvent;
		// Because the subscription is removed in OnDisable, a hidden pop-up does not react to a
		// random challenge arriving.
		challengesManager.OnRandomChallengeReceived += QuickmatchFoundEvent;
		friendsCounter = 0;
		validFriendsCounter = 0;
		lookingForFriendsPopUp.SetActiveRecursively(false);
		lookingAGamePopUp.SetActiveRecursively(false);
	}

	protected override void OnDisable() {
		base.OnDisable();
		playWithFriendsButton.onTouch -= PlayWithFriendsButtonEvent;
		quickMatchButton.onTouch -= QuickMatchButtonEvent;
		challengesManager.OnRandomChallengeReceived -= QuickmatchFoundEvent;
	}


	/// <summary>
	/// Stores the menu, shows the choice buttons and title, and hides the menu's logout button
	/// while the pop-up is open. Close shows the logout button again.
	/// </summary>
	public void Open(PopUp parent, MultiplayerChallengeMenu _multiMenu) {
		base.Open(parent);
		multiMenu = _multiMenu;
		gameObject.SetActiveRecursively(true);
		renderer.enabled = true;
		quickMatchButton.gameObject.SetActiveRecursively(true);
		playWithFriendsButton.gameObject.SetActiveRecursively(true);
		transform.FindChild("TextTitleMultiplayer").renderer.enabled = true;
		multiMenu.logoutFacebook.gameObject.SetActiveRecursively(false);
	}

	public override void Close ()
	{
		base.Close();
		// Close can run before Open has stored a menu, so the logout button is restored only when
		// one exists.
		if(multiMenu != null)
			multiMenu.logoutFacebook.gameObject.SetActiveRecursively(true);
		gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// The request runs on the App instance rather than this object, and its result comes back
	/// through QuickmatchFoundEvent. The choice buttons and title are hidden while the waiting
	/// panel is up.
	/// </summary>
	public void QuickMatchButtonEvent(DeviceInput _input, GameObject _sender) {

		lookingAGamePopUp.gameObject.SetActiveRecursively(true);
		App.Instance.StartCoroutine(challengesManager.GetRandomChallenge());
		multiMenu.lookingAGame = true;
		renderer.enabled = false;
		quickMatchButton.gameObject.SetActiveRecursively(false);
		playWithFriendsButton.gameObject.SetActiveRecursively(false);
		transform.FindChild("TextTitleMultiplayer").renderer.enabled = false;
	}
	
	/// <summary>
	/// In the editor, ten test slates are placed 30 units apart (0, -30, … -270) without calling
	/// Facebook. On a device, the scroll list stays disabled and the waiting panel stays up until
	/// FriendsReceivedHandler answers.
	/// </summary>
	public void PlayWithFriendsButtonEvent(DeviceInput _input, GameObject _sender) {
		friendsCounter = 0;
		validFriendsCounter = 0;
		
		if(Application.isEditor)
		{
			var testSlates = new FacebookFriendSlate[10];
			
			for(int i = 0; i < 10; ++i)
			{
				var testSlate = Instantiate(exampleFriendSlate, exampleFriendSlate.transform.position, Quaternion.identity) as FacebookFriendSlate;
				testSlate.transform.parent = exampleFriendSlate.transform.parent;
				testSlate.transform.localPosition += Vector3.down * 30f * i;
				testSlate.Initialize("Test", App.Instance.GetUser().username, "es_ESs");
				testSlates[i] = testSlate;
			}
			
			scrollListForFriends.Reset();
			scrollListForFriends.InitializeScrollList(testSlates);
		}
		else 
		{		
			scrollListForFriends.enabled = false;
			lookingForFriendsPopUp.SetActiveRecursively(true);
			Facebook.instance.getFriends(FriendsReceivedHandler);
		}
		
		renderer.enabled = false;
		quickMatchButton.gameObject.SetActiveRecursively(false);
		playWithFriendsButton.gameObject.SetActiveRecursively(false);
		transform.FindChild("TextTitleMultiplayer").renderer.enabled = false;
		facebookFriendsWindow.SetActiveRecursively(true);
		exampleFriendSlate.gameObject.SetActiveRecursively(false);
		// Moves the background slate far upward instead of deactivating it.
		EnableBackgroundSlate(false);
		multiMenu.refreshButton.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// On an error the waiting panel is hidden and no list is built. On success the result is
	/// stored and the loop is started by name.
	/// </summary>
	private void FriendsReceivedHandler(string error, object result) {
		if(error != null) {
			Debug.LogError(error);
			lookingForFriendsPopUp.SetActiveRecursively(false);
		}
		else {
			facebookGetFriendsResult = result;
			StartCoroutine("FriendLoopCoroutine");
			exampleFriendSlate.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Friends already cached on the user get slates first. Then each Facebook friend is checked
	/// one at a time, and the panel shows the name of the friend being checked. Afterwards the loop
	/// decides on the no-friends panel, hides the waiting panel and builds the list.
	/// </summary>
	private IEnumerator FriendLoopCoroutine()
	{
		var friends = (facebookGetFriendsResult as Hashtable)["data"] as ArrayList;
		createdSlates = new List<FacebookFriendSlate>();
		
		if(App.Instance.GetUser().friends != null)
		{
			foreach (KeyValuePair<string, Hashtable> existingFriend in App.Instance.GetUser().friends.friends)
			{
				Debug.Log("CURRENT FRIEND: " + existingFriend.Key);
				friendFinded = true;
				multiMenu.lookingFacebookFriends = true;
				friendsCounter++;
				
				CreateFriendSlate(existingFriend.Value, createdSlates, existingFriend.Key, friends.Count);
			}
		}
		
		foreach(Hashtable friend in friends) 
		{
			lookingForFriendsPopUp.transform.FindChild("UserName").GetComponent<FixedText>().setText(friend["name"].ToString());
			// The yield waits until this friend's check finishes before moving to the next one.
			yield return ParseRestApi.Instance.StartCoroutine(FriendCoroutine(friend["id"].ToString(), createdSlates, friends.Count));
		}
		
		Debug.Log("FRIENDS STATE: " + friendFinded);
		
		if(!friendFinded) {
			facebookFriendsWindow.GetComponent<FacebookFriendsWindow>().noFriends.SetActiveRecursively(true);
		}

		// A hidden waiting panel marks the loop as finished, and FriendCoroutine's callbacks test
		// this to decide whether to rebuild the list themselves.
		lookingForFriendsPopUp.SetActiveRecursively(false);
		
		Debug.Log("SCROLL LIST: " + scrollListForFriends.enabled);
		
		ForceFacebookFriendsEnd();
		multiMenu.lookingFacebookFriends = false;
	}
	
	/// <summary>
	/// Checks whether a Facebook friend who is not yet known plays the game.
	/// If so, it requests the friend's Facebook data and creates a slate for the friends list.
	/// </summary>
	private IEnumerator FriendCoroutine(string _friendFacebookId, List<FacebookFriendSlate> _createdSlates, int total) {
		
		var friendsWithGame = App.Instance.GetUser().friends;
		if(friendsWithGame == null) {
			// The cache is created on first use so the lookup and insert below have somewhere to
			// go.
			friendsWithGame = App.Instance.GetUser().friends = new RetroOlimpicFriends();
		}
		
		// Cached friends already received slates in the loop, so they are skipped here.
		if(!friendsWithGame.friends.ContainsKey(_friendFacebookId))
		{
			ParseQuery<RetroOlimpicUser> userExistQuery = new ParseQuery<RetroOlimpicUser>();
			// Finding any user whose username equals the Facebook id means this friend plays.
			yield return ParseRestApi.Instance.StartCoroutine(userExistQuery.GetUsersByUserName(_friendFacebookId));
			friendsCounter++;
			if(userExistQuery.ParseObjectsContainer.Count > 0) {
				Debug.Log("FRIEND WITH GAME FINDED: " + _friendFacebookId);
				friendFinded = true;

				// The graph answer arrives later, possibly after the friend loop has already
				// ended.
				Facebook.instance.graphRequest(_friendFacebookId, HTTPVerb.GET, (error, facebookFriend) =>
				                               {
					if(error != null) {
						Debug.LogError("ERROR: " + error.ToString());
					}
					else {
						friendsWithGame.friends.Add(_friendFacebookId, facebookFriend as Hashtable);
						multiMenu.lookingFacebookFriends = true;
						CreateFriendSlate(facebookFriend as Hashtable, _createdSlates, _friendFacebookId, total);
						// An answer after the friend loop has ended puts the list together again.
						if(!lookingForFriendsPopUp.active) {
							ForceFacebookFriendsEnd();
						}
					}
				});
			}
		}
	}
	
	/// <summary>
	/// Clones the example slate under the same parent and offsets it by 30 times
	/// validFriendsCounter, so the third slate lands at -60. Its play button stays disabled until
	/// ForceFacebookFriendsEnd enables it.
	/// </summary>
	private void CreateFriendSlate(Hashtable _friendData, List<FacebookFriendSlate> _createdSlates, string _friendFacebookId, int _total) {
		var newFriendSlate = Instantiate(exampleFriendSlate, exampleFriendSlate.transform.position, Quaternion.identity) as FacebookFriendSlate;
		newFriendSlate.playWithFriendButton.Enable = false;
		newFriendSlate.transform.parent = exampleFriendSlate.transform.parent;
		newFriendSlate.transform.localPosition += Vector3.down * 30f * validFriendsCounter;
		validFriendsCounter++;
		
		if(_friendData.ContainsKey("username") && _friendData["username"].ToString() == "sample.player") {
			// For this username the photo is flipped vertically with a y scale of -1.
			newFriendSlate.playerPhoto.transform.localScale = new Vector3(1f, -1f, 1f);
		}

		string _facebook_locale  = _friendData["locale"].ToString();
		// Only the part after the underscore is kept, so "en_US" gives "US".
		_facebook_locale = _facebook_locale.Split('_')[1];

		newFriendSlate.Initialize(_friendData["first_name"].ToString() + " " + _friendData["last_name"].ToString(), _friendFacebookId, _facebook_locale);
		_createdSlates.Add(newFriendSlate);
		
		Debug.Log("COUNTER: " + friendsCounter + " TOTAL: " + _total);
		
		// Refreshes clipping so the new slate is cut to the list area.
		scrollListForFriends.softClip.UpdateClipList();
	}
	
	/// <summary>
	/// A null challenge is replaced by an empty ChallengeData, which gives the coroutine an object
	/// to inspect. The coroutine takes the no-match path whenever ownerId is null or empty.
	/// </summary>
	public void QuickmatchFoundEvent(ChallengeData _randomChallenge) 
	{
		if(_randomChallenge != null)
		{
			StartCoroutine("StartQuickmatchCoroutine", _randomChallenge);
		}
		else
		{
			StartCoroutine("StartQuickmatchCoroutine", new ChallengeData());
		}
	}
	
	/// <summary>
	/// The challenge is written back reserved under this user's name and read back after a random
	/// wait of 1 to 4 seconds. A later write naming another user replaces the name, so the reread
	/// decides who plays. If the reread finds nothing or no reservation, nothing is shown.
	/// </summary>
	public IEnumerator StartQuickmatchCoroutine(ChallengeData _randomChallenge) 
	{
		if(!String.IsNullOrEmpty(_randomChallenge.ownerId))
		{
			DebugConsole.Log("ChallengeFinded!: " + _randomChallenge.ownerId + "--" + _randomChallenge.currentSport + "--" + _randomChallenge.createdAt);
			
			var currentChallenge = new ParseObject<ChallengeData>();

			_randomChallenge.SetReserved(App.Instance.GetUser().username);
			Debug.Log("RESERVE CHALLENGE: " + _randomChallenge.objectId);
			yield return App.Instance.StartCoroutine( currentChallenge.Update(_randomChallenge, _randomChallenge.objectId) );
			yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 4f));
			
			yield return App.Instance.StartCoroutine(currentChallenge.Get(_randomChallenge.objectId));
			if(currentChallenge.ParseObjectContainer != null && currentChallenge.ParseObjectContainer.IsReserved())
			{
				if(currentChallenge.ParseObjectContainer.reservedUserId == App.Instance.GetUser().username)
				{
					randonMatchFoundPopUp.SetActiveRecursively(true);

					var oponentName = GameObject.Find("opponentname");

					if(oponentName != null && !String.IsNullOrEmpty(_randomChallenge.GetOpponent().name)) {
						oponentName.GetComponent<exSpriteFont>().text = _randomChallenge.GetOpponent().name;
					}

					yield return new WaitForSeconds(2f);
				
					// The reserved challenge id is saved before the level loads.
					App.Instance.game.SetCurrentChallenge(_randomChallenge);
					Blackboard.Instance.gameState.reservedChallengeId = _randomChallenge.objectId;
					DataSerializer.Save(Blackboard.Instance.gameState);
					multiMenu.Exit();
					Application.LoadLevel(_randomChallenge.currentSport.ToString());
				}
				else
				{
					// Another user holds the reservation, so only the waiting panel is hidden.
					lookingAGamePopUp.gameObject.SetActiveRecursively(false);
				}
			}
		}
		else
		{
			// With no challenge found, this panel shows for 2 seconds, then the menu is exited and
			// the first sport loads.
			noRandonMatchFoundPopUp.SetActiveRecursively(true);
			yield return new WaitForSeconds(2f);
			noRandonMatchFoundPopUp.SetActiveRecursively(false);
			multiMenu.Exit();
			Application.LoadLevel(App.Instance.game.GetFirstSport().ToString());
		}
		multiMenu.lookingAGame = false;
	}
	
	/// <summary>
	/// Close runs first so the logout button comes back. The chosen friend is then recorded and the
	/// first sport loads.
	/// </summary>
	public void StartChallengeWithFriend(RetroOlimpicUser _challengedFriend) 
	{
		Close();
		App.Instance.game.SetChallengedFriend(_challengedFriend);
		multiMenu.Exit();
		Application.LoadLevel(App.Instance.game.GetFirstSport().ToString());
	}

	/// <summary>
	/// Rebuilds the scroll list from every slate and enables their play buttons, then calls Update
	/// on the user. Scrolling is allowed only above six slates. It runs at the end of the loop and
	/// again for each late graph answer.
	/// </summary>
	public void ForceFacebookFriendsEnd()
	{
		Debug.Log("FIN DE LISTAR AMIGOS: " + createdSlates.Count);


		scrollListForFriends.Reset();
		scrollListForFriends.InitializeScrollList(createdSlates.ToArray());

		foreach(var slate in createdSlates) {
			slate.playWithFriendButton.Enable = true;
		}

		App.Instance.GetUser().Update();

		if(createdSlates.Count > 6)
		{
			scrollListForFriends.enabled = true;
		}
		else
		{
			scrollListForFriends.enabled = false;
		}
	}

	public void EnableBackgroundSlate(bool _enable)
	{
		if(_enable)
		{
			backgroundSlate.transform.position = originalBackgroundSlatePosition;
		}
		else
		{
			backgroundSlate.transform.position += Vector3.up * 200000f;
		}
	}
}
