/*
 * Fills one row of the multiplayer challenge list from a ChallengeData. UpdateChallengeInfo sets
 * the opponent name and photo, picks the sport to show next, and sets up the state button and
 * cancel button with a label, a visual state and touch handlers for playing, viewing results or
 * cancelling. Opponent photos are downloaded by a coroutine and cached in a dictionary that every
 * slate shares. Playing or viewing results hands the challenge to the game, exits the parent menu
 * and loads a scene. Cancelling opens the delete pop-up for this slate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChallengeSlate : MonoBehaviour
{
    public exSpriteFont playerName;

    public LocalizableFixedText nextTrialText;
    public LocalizableFixedText stateText;

    public ToggleSpriteButton stateButton;

    public SpriteButton cancelChallenge;

    public exSprite isNew;

    public exSprite opponentPhoto;

    public DeleteChallengePopUp deleteChallengePopUp;

    private ChallengeData challenge;

    private MultiplayerChallengeMenu parentMenu;

    private int currentStateIndex;

    /// <summary>
    /// Set by SetAsNew so that a later OnEnable does not hide the new marker again once it has been
    /// turned on.
    /// </summary>
    private bool isNewSetted;

    /// <summary>
    /// Static, so a photo fetched for one slate is reused by every other slate showing the same
    /// opponent username.
    /// </summary>
    private static Dictionary<string, Texture> photos = new Dictionary<string, Texture>();

    private void Awake() {
        if(isNew != null) {
            isNew.gameObject.SetActiveRecursively(false);
        }
    }

    private void OnEnable() {
        if(!isNewSetted && isNew != null) {
            isNew.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Stores the challenge and menu that the play, results and cancel handlers later read, so it
    /// has to run before any of those buttons is touched.
    /// </summary>
    public void UpdateChallengeInfo(ChallengeData _challenge, MultiplayerChallengeMenu _parentMenu) {
        challenge = _challenge;
        parentMenu = _parentMenu;
        
        // Added before the handlers below, so on touch the button is first put back to the state
        // recorded at the end of this method.
        stateButton.onTouch += HandleStateButtononTouch;

        if(_challenge.HasOpponent() && _challenge.GetOpponent() != null) {
            if(!string.IsNullOrEmpty(_challenge.GetOpponent().name)) {
                playerName.text = _challenge.GetOpponent().name;
            }

            StartCoroutine(FacebookPhotoCoroutine(_challenge.GetOpponent().username));
        }
        else {
            playerName.text = LocalizationManager.getInstance().GetText("LOOKING_PLAYER");
        }

        // When the current sport's round is finished, the label and the finished check use the
        // sport returned by NextSport instead.
        Game.SportType nextSport = _challenge.currentSport;

        if(_challenge.IsRoundFinished(_challenge.currentSport)) {
            nextSport = _challenge.NextSport();
        }

        // A next sport of ChampionshipFinish means no rounds remain, so the slate offers results
        // instead of play or waiting.
        if(nextSport != Game.SportType.ChampionshipFinish) {
            if(challenge.IsChallengeCancelled()) {
                stateText.setKey("CANCELLED");
                stateButton.setState("ButtonCancelled");
                if(cancelChallenge != null) {
                    cancelChallenge.onTouch += CancelChallenge;
                }
                nextTrialText.gameObject.SetActiveRecursively(false);
                stateButton.onTouch += CancelChallenge;

            } else {
                if(cancelChallenge != null) {
                    cancelChallenge.onTouch += CancelChallenge;
                }

                nextTrialText.setKey(nextSport.ToString());

                if(_challenge.UserPlays()) {
                    stateText.setKey("YOU_PLAY");
                    stateButton.setState("ButtonReady");
                    // The delegate captures _challenge, so this button always plays the challenge
                    // it was set up with.
                    stateButton.onTouch += delegate(DeviceInput _input, GameObject _sender) { PlayChallengeEvent(_challenge); };
                } else {
                    // With the collider off, touches never reach the button, so none of its
                    // handlers fire while the slate is waiting.
                    stateButton.collider.enabled = false;
                    if(_challenge.HasOpponent()) {
                        stateText.setKey("FRIEND_PLAY");
                    } else {
                        stateText.setKey("LOOKING_PLAYER");
                    }
                    stateButton.setState("ButtonWaiting");
                }
            }
        } else {
            // In the finished state the cancel button's first child label is switched to the CLEAR
            // key.
            cancelChallenge.transform.GetChild(0).GetComponent<LocalizableFixedText>().setKey("CLEAR");
            if(cancelChallenge != null) {
                cancelChallenge.onTouch += CancelChallenge;
            }

            stateText.setKey("FINISHED");
            stateButton.setState("ButtonResults");

            stateButton.onTouch += delegate(DeviceInput _input, GameObject _sender) {
                ViewResultsEvent(_challenge);
            };
        }

        // Read after setState so HandleStateButtononTouch can restore exactly this visual state on
        // each touch.
        currentStateIndex = stateButton.currentStateIndex;
    }

    void HandleStateButtononTouch(DeviceInput _touchInfo, GameObject _sender) {
        _sender.GetComponent<ToggleSpriteButton>().setState(currentStateIndex);
    }

    /// <summary>
    /// A cached texture is applied at once. Otherwise the coroutine waits for the WWW request for
    /// the username's public picture and then applies whatever texture came back.
    /// </summary>
    IEnumerator FacebookPhotoCoroutine(string _userName) {
        Texture currentPhoto = null;

        if(photos.ContainsKey(_userName)) {
            currentPhoto = photos[_userName];
        } else {
            WWW onlinePhoto = new WWW("https://graph.facebook.com/" + _userName + "/picture");
            yield return onlinePhoto;
            currentPhoto = onlinePhoto.texture;

            // Checked again after the yield because another slate may have cached the same user
            // during the download.
            // A failed download is not kept, so the next slate asks again.
            if(onlinePhoto.error == null && !photos.ContainsKey(_userName)) {
                photos.Add(_userName, currentPhoto);
            }
        }
        opponentPhoto.renderer.material.mainTexture = currentPhoto;
    }

    public void PlayChallengeEvent(ChallengeData _challengeToPlay) {
        DebugConsole.Log("Playing: " + _challengeToPlay.objectId);

        // An open delete pop-up is closed first so it is not left over the menu while the sport
        // scene loads.
        if(deleteChallengePopUp.IsOpen) {
            deleteChallengePopUp.Close();
        }

        PlayChallenge(_challengeToPlay);
    }

    void PlayChallenge(ChallengeData _challengeToPlay) {
        // Moves the challenge on to its next sport when the current round is done, before
        // currentSport is read for the scene name.
        if(_challengeToPlay.IsRoundFinished(_challengeToPlay.currentSport)) {
            _challengeToPlay.NextSport();
        }

        // SetCurrentChallenge runs before LoadLevel, so the challenge is already current when the
        // next scene starts.
        App.Instance.game.SetCurrentChallenge(_challengeToPlay);
        parentMenu.Exit();

        Application.LoadLevel(_challengeToPlay.currentSport.ToString());
    }

    public void ViewResultsEvent(ChallengeData _challengeToPlay) {

        App.Instance.game.SetCurrentChallenge(_challengeToPlay);

        // Static flag read in the next scene by ChampionshipFinish. There it stops the medal
        // reward and is cleared again.
        ChampionshipFinish.reviewingResults = true;
        parentMenu.Exit();
        Application.LoadLevel("ChampionshipFinish");
    }


    void CancelChallenge(DeviceInput _input, GameObject _sender) {

        if(deleteChallengePopUp.IsOpen) {
            deleteChallengePopUp.Close();
        }

        // The slate is passed along so that, on confirm, the pop-up can delete this row from the
        // menu's scroll list.
        deleteChallengePopUp.Open(null, challenge, parentMenu, this);
    }


    public void SetAsNew() {
        if(isNew != null) {
            isNew.gameObject.SetActiveRecursively(true);
        }

        isNewSetted = true;
    }
}
