/*
 * Friends list window: while it is enabled, the quick-match button activates the new-event popup
 * and starts a quick match through it. The no-friends notice is hidden every time the window
 * opens.
 */
using UnityEngine;

public class FacebookFriendsWindow : MonoBehaviour
{

public GameObject backgroundSlate;

public ScrollList friendsScrollList;  
public GameObject noFriends;
public SpriteButton playQuickMatch;
public PlayNewEventPopUp playNewEvent;

void OnEnable(){
	playQuickMatch.onTouch += HandlePlayQuickMatchonTouch;
	noFriends.SetActiveRecursively(false);
}

void OnDisable(){
	playQuickMatch.onTouch -= HandlePlayQuickMatchonTouch;
}

	void HandlePlayQuickMatchonTouch (DeviceInput _touchInfo, GameObject _sender)
	{
		playNewEvent.gameObject.SetActiveRecursively(true);
		playNewEvent.QuickMatchButtonEvent(null,null);
	}
}
