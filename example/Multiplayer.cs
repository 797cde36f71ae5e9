// The host's Multiplayer scene: the online challenge list (MultiplayerChallengeMenu) with its scroll list,
// the challenge slate template, the play-new-event popup with its friends window and its small popups, the
// delete popup and ChallengesManager, with blank art. The popups sit nearer the camera (z -50) than the
// slates, and the scroll lists' own boxes behind what they hold, so a touch reaches the nearest button.
// Names are unique in the scene; the slates the menu adds are named Challenge1, Challenge2, ... (touch
// Challenge1/StateButton), and the friend slates FriendSlate(Clone).
using UnityEngine;

public static partial class Host
{
	/// <summary>A challenge slate's height: the template's scale, since its renderer's bounds give it.</summary>
	const float SlateHeight = 64f;

	static void Multiplayer()
	{
		AudioClip[] music = Build.Clips("multiplayer", 2);
		Engine.RegisterScene("Multiplayer", () =>
		{
			Transform root = Build.Node(null, "Multiplayer").transform;
			Camera camera = Build.Camera(root, "MainCamera", 0f, 0f, 160f, true);
			Build.SpriteButton(root, "Buttonback", -200f, 130f, 64f, 32f);
			SpriteButton refresh = Build.SpriteButton(root, "ButtonRefresh", 200f, 130f, 64f, 32f);
			MeshButton login = Build.MeshButton(root, "ButtonFacebookLogin", 120f, 130f, 80f, 32f);
			MeshButton logout = Build.MeshButton(root, "ButtonFacebookLogout", 120f, 130f, 80f, 32f);
			ChallengesManager manager = Build.Node<ChallengesManager>(root, "ChallengesManager");
			Build.Node<Prime31.FacebookManager>(root, "FacebookManager");

			DeleteChallengePopUp delete = Build.Sprite(root, "DeleteChallengePopUp", 0f, 0f).gameObject.AddComponent<DeleteChallengePopUp>();
			Front(delete.transform);
			Build.LocalizedText(delete.transform, "DeleteQuestion", 0f, 30f, "MULTIPLAYER_DELETE");
			delete.yesButton = Build.SpriteButton(delete.transform, "ButtonDeleteYes", -60f, -20f, 64f, 32f);
			delete.noButton = Build.SpriteButton(delete.transform, "ButtonDeleteNo", 60f, -20f, 64f, 32f);
			delete.gameObject.SetActiveRecursively(false);

			// The slates and the play button go under the list's root; its box lies behind them, above the house
			// banner.
			ScrollList list = ScrollList(root, "ChallengesList", camera, 0f, -5f, 420f, 230f);
			MeshButton play = Build.MeshButton(root, "PlayNewEventButton", 0f, 90f, 300f, 48f);
			ChallengeSlate slate = ChallengeSlate(root, delete);

			PlayNewEventPopUp popUp = Build.Sprite(root, "PlayNewEventPopUp", 0f, 0f).gameObject.AddComponent<PlayNewEventPopUp>();
			Transform p = popUp.transform;
			Front(p);
			popUp.challengesManager = manager;
			Build.LocalizedText(p, "TextTitleMultiplayer", 0f, 100f, "MULTIPLAYER_TITLE");
			popUp.quickMatchButton = Build.SpriteButton(p, "ButtonQuickMatch", 0f, 40f, 200f, 40f);
			popUp.playWithFriendsButton = Build.SpriteButton(p, "ButtonPlayWithFriends", 0f, -20f, 200f, 40f);
			popUp.backgroundSlate = Build.Sprite(p, "PopUpBackground", 0f, 0f).gameObject;
			popUp.exampleFriendSlate = FriendSlate(p, popUp);

			FacebookFriendsWindow friends = Build.Node<FacebookFriendsWindow>(root, "FacebookFriendsWindow");
			Front(friends.transform);
			friends.playNewEvent = popUp;
			friends.backgroundSlate = Build.Sprite(friends.transform, "FriendsBackground", 0f, 0f).gameObject;
			friends.noFriends = Build.LocalizedText(friends.transform, "NoFriends", 0f, 0f, "MULTIPLAYER_NO_FRIENDS").gameObject;
			friends.playQuickMatch = Build.SpriteButton(friends.transform, "ButtonFriendsQuickMatch", 0f, 130f, 120f, 32f);
			friends.friendsScrollList = ScrollList(friends.transform, "FriendsList", camera, 0f, 0f, 400f, 220f);
			popUp.facebookFriendsWindow = friends.gameObject;
			popUp.scrollListForFriends = friends.friendsScrollList;

			popUp.randonMatchFoundPopUp = SmallPopUp(root, "RandomMatchFoundPopUp", "MULTIPLAYER_MATCH_FOUND");
			Build.Text(popUp.randonMatchFoundPopUp.transform, "opponentname", 0f, -30f);
			popUp.noRandonMatchFoundPopUp = SmallPopUp(root, "NoRandomMatchFoundPopUp", "MULTIPLAYER_NO_MATCH");
			popUp.lookingForFriendsPopUp = SmallPopUp(root, "LookingForFriendsPopUp", "MULTIPLAYER_LOOKING_FRIENDS");
			Build.FixedText(popUp.lookingForFriendsPopUp.transform, "UserName", 0f, -30f);
			popUp.lookingAGamePopUp = SmallPopUp(root, "LookingAGamePopUp", "MULTIPLAYER_LOOKING_GAME");
			foreach (GameObject hidden in new GameObject[] { friends.gameObject, popUp.randonMatchFoundPopUp, popUp.noRandonMatchFoundPopUp, popUp.lookingForFriendsPopUp, popUp.lookingAGamePopUp })
			{
				hidden.SetActiveRecursively(false);
			}

			MultiplayerChallengeMenu menu = root.gameObject.AddComponent<MultiplayerChallengeMenu>();
			menu.playList = music;
			menu.refreshButton = refresh;
			menu.scrollList = list;
			menu.exampleEvent = slate;
			menu.playNewEventButton = play;
			menu.playNewEventPopUp = popUp;
			menu.challengesManager = manager;
			menu.logginInFacebook = login;
			menu.logoutFacebook = logout;
			menu.backgroundSlate = popUp.backgroundSlate;
			menu.deleteChallengePopUp = delete;
		});
	}

	static void Front(Transform popUp)
	{
		popUp.localPosition = new Vector3(popUp.localPosition.x, popUp.localPosition.y, -50f);
	}

	/// <summary>
	/// A vertical scroll list: its box behind its root, a soft clip, and the upper and lower limits at
	/// the box's edges.
	/// </summary>
	static ScrollList ScrollList(Transform parent, string name, Camera camera, float x, float y, float width, float height)
	{
		ScrollList list = Build.Node<ScrollList>(parent, name, x, y);
		Transform t = list.transform;
		Build.Box(list.gameObject, width, height).center = new Vector3(0f, 0f, 5f);
		list.inputCamera = camera;
		list.scrollType = global::ScrollList.ScrollType.VERTICAL;
		list.scrollableElements = new GameObject[0];
		list.scrollableRoot = Build.Node(t, name + "Root").transform;
		list.softClip = Build.Node<exSoftClip>(t, name + "Clip");
		list.softClip.width = width;
		list.softClip.height = height;
		list.upperLimit = Build.Node(t, name + "Top", 0f, height / 2f).transform;
		list.lowerLimit = Build.Node(t, name + "Bottom", 0f, -height / 2f).transform;
		list.elementWidth = SlateHeight;
		return list;
	}

	/// <summary>
	/// The challenge slate template, where the first slate goes (the play button's place). It is scaled
	/// to one slate height, so its parts are placed in slate heights.
	/// </summary>
	static ChallengeSlate ChallengeSlate(Transform parent, DeleteChallengePopUp delete)
	{
		Transform t = Build.Sprite(parent, "ChallengeSlate", 0f, 90f).transform;
		t.localScale = new Vector3(SlateHeight, SlateHeight, 1f);
		ChallengeSlate slate = t.gameObject.AddComponent<ChallengeSlate>();
		slate.opponentPhoto = Build.Sprite(t, "OpponentPhoto", -2.8f, 0f);
		slate.isNew = Build.Sprite(t, "IsNew", -3.2f, 0.35f);
		slate.playerName = Build.Text(t, "PlayerName", -1.6f, 0.2f);
		slate.nextTrialText = Build.LocalizedText(t, "NextTrial", -1.6f, -0.2f, "event100meterRace");
		slate.stateText = Build.LocalizedText(t, "State", 1f, 0.25f, "LOOKING_PLAYER");
		// The states ChallengeSlate sets by name: cancelled, ready, waiting and results.
		slate.stateButton = Build.ToggleButton(t, "StateButton", 1f, -0.15f, 1.4f, 0.5f, "ButtonCancelled", "ButtonReady", "ButtonWaiting", "ButtonResults");
		slate.cancelChallenge = Build.SpriteButton(t, "CancelChallenge", 2.8f, 0f, 0.6f, 0.6f);
		Build.LocalizedText(slate.cancelChallenge.transform, "CancelText", 0f, 0f, "CANCEL");
		slate.deleteChallengePopUp = delete;
		return slate;
	}

	/// <summary>
	/// The template of one friend in the friends window: name, country flag, photo and play button.
	/// </summary>
	static FacebookFriendSlate FriendSlate(Transform parent, PlayNewEventPopUp popUp)
	{
		FacebookFriendSlate slate = Build.Node<FacebookFriendSlate>(parent, "FriendSlate", 0f, 90f);
		Transform t = slate.transform;
		slate.playerPhoto = Build.Sprite(t, "FriendPhoto", -160f, 0f).gameObject;
		slate.playerCountry = Build.Sprite(t, "FriendCountry", -130f, 0f);
		slate.playerName = Build.FixedText(t, "FriendName", -40f, 0f);
		slate.playWithFriendButton = Build.SpriteButton(t, "ButtonPlayWithFriend", 140f, 0f, 80f, 24f);
		slate.playNewEvent = popUp;
		return slate;
	}

	/// <summary>
	/// A small popup showing one text of the language table.
	/// </summary>
	static GameObject SmallPopUp(Transform parent, string name, string key)
	{
		Transform t = Build.Sprite(parent, name, 0f, 0f).transform;
		Front(t);
		Build.LocalizedText(t, name + "Text", 0f, 10f, key);
		return t.gameObject;
	}
}
