/*
 * Fills one friend row: it sets the name, shows the country flag when the atlas has it, downloads
 * the friend's Facebook profile picture, and wires the play button. Pressing the button briefly
 * shows the pressed look. It then looks up a Parse user whose username equals the Facebook id, and
 * starts a challenge with the first match through the new-event popup. Each Initialize call adds
 * another touch handler, so it is meant to run once per slate.
 */
using UnityEngine;
using System.Collections;

public class FacebookFriendSlate : MonoBehaviour {
public FixedText playerName;
public exSprite playerCountry;

public GameObject playerPhoto;
public SpriteButton playWithFriendButton;
public PlayNewEventPopUp playNewEvent;

public void Initialize(string _playerName, string _playerFacebookId, string _country){
	playerName.setText(_playerName);
	
	// A country missing from the atlas (index -1) hides the flag.
	if (playerCountry.atlas.GetIndexByName(_country) >= 0)
	{
		playerCountry.SetSprite(  playerCountry.atlas, playerCountry.atlas.GetIndexByName(_country), false);
	}else{
		playerCountry.gameObject.active = false;
	}
	
	// The anonymous handler captures the id, so the row keeps the friend it was built for without
	// storing it in a field.
	playWithFriendButton.onTouch += delegate(DeviceInput _touchInfo, GameObject _sender)
	{
		StartCoroutine(PlayWithFriendCoroutine(_playerFacebookId,playWithFriendButton));
	};
	
	StartCoroutine(FacebookPhotoCoroutine(_playerFacebookId));
}


IEnumerator PlayWithFriendCoroutine(string _playerFacebookId,SpriteButton _button)
{
	
	//forceing state 
	_button.OnTouchDown(null,null);
	// The 0.1 s pause lets the pressed sprite show for a few frames before the state is forced
	// back to Normal.
	yield return new WaitForSeconds(0.1f);
	_button.setState( SpriteButton.ButtonState.Normal );
	Debug.Log("PLAY WITH FRIEND");
 	PlayWithFriendButtonEvent(_playerFacebookId);
}

void PlayWithFriendButtonEvent(string _playerFacebookId)
{
	StartCoroutine(PlayWithFriendButtonEventCoroutine(_playerFacebookId));
}

IEnumerator PlayWithFriendButtonEventCoroutine(string _playerFacebookId)
{
	
	ParseQuery<RetroOlimpicUser> userExistQuery = new ParseQuery<RetroOlimpicUser>();
	
	// Runs the query on the ParseRestApi instance and waits for it to finish, so
	// ParseObjectsContainer is filled before it is read below.
	yield return ParseRestApi.Instance.StartCoroutine(userExistQuery.GetUsersByUserName(_playerFacebookId));
	
	if (userExistQuery.ParseObjectsContainer.Count > 0)
	{
		Debug.Log ("STAR CHALLENGE WITH: " + userExistQuery.ParseObjectsContainer[0].username);
		playNewEvent.StartChallengeWithFriend(userExistQuery.ParseObjectsContainer[0]);
	}else{
		Debug.LogError ("You are initializing a challenge with a friend that does not exist in parse: "+_playerFacebookId );
	}	
}

IEnumerator FacebookPhotoCoroutine(string _userName)
{
	string  onlinePhotoUrl = "https://graph.facebook.com/"+_userName+"/picture";
	
	
	WWW onlinePhoto = new WWW(onlinePhotoUrl);
	yield return onlinePhoto;
    // Assigned only after the request completes; the texture replaces the photo material's main
    // texture.
    playerPhoto.renderer.material.mainTexture = onlinePhoto.texture;	
	
    
   
}



}
