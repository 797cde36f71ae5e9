/*
 * Confirmation pop-up for removing one challenge row from the multiplayer menu. Open records the
 * challenge, menu and slate and shows the pop-up. OnEnable and OnDisable attach and detach the yes
 * and no handlers as it is shown and hidden. Yes removes the challenge from the user's list and
 * the Parse backend, deletes the slate from the scroll list and closes; no only closes.
 */
using UnityEngine;

public class DeleteChallengePopUp : PopUp {

    public SpriteButton yesButton;
    public SpriteButton noButton;

    private ChallengeData targetChallenge;

    private ChallengeSlate challengeSlate;

    private MultiplayerChallengeMenu parentMenu;

    public void Open(PopUp parent, ChallengeData _targetChallenge, MultiplayerChallengeMenu _parentMenu, ChallengeSlate _challengeSlate) {
        base.Open(parent);

        targetChallenge = _targetChallenge;
        parentMenu = _parentMenu;
        challengeSlate = _challengeSlate;

        gameObject.SetActiveRecursively(true);
    }

    public override void Close() {
        base.Close();
        gameObject.SetActiveRecursively(false);
    }

    protected override void OnEnable() {
        base.OnEnable();
        yesButton.onTouch += YesButtonPressed;
        noButton.onTouch += NoButtonPressed;
    }

    protected override void OnDisable() {
        base.OnDisable();
        yesButton.onTouch -= YesButtonPressed;
        noButton.onTouch -= NoButtonPressed;
    }

    void YesButtonPressed(DeviceInput _input, GameObject _sender) {
        ChallengeData currentChallenge = targetChallenge;

        // Without an objectId nothing is sent and the user's list stays unchanged, but the row is
        // still removed from the menu.
        if(!string.IsNullOrEmpty(currentChallenge.objectId)) {
            App.Instance.GetUser().availibleChallenges.Remove(currentChallenge.objectId);
            // A cancelled challenge, or one with no challenged player, is deleted outright.
            // Otherwise it is kept and updated with this user's objectId in userCancelled.
            if(currentChallenge.IsChallengeCancelled() || currentChallenge.challengedPlayer == null) {
                ParseObject<ChallengeData> deleter = new ParseObject<ChallengeData>();
                // Runs on App.Instance, so the request keeps going after Close deactivates this
                // pop-up and stops its own coroutines.
                App.Instance.StartCoroutine(deleter.Delete(currentChallenge.objectId));
            } else {
                currentChallenge.userCancelled = App.Instance.GetUser().objectId;
                ParseObject<ChallengeData> challengeUpdater = new ParseObject<ChallengeData>();
                App.Instance.StartCoroutine(challengeUpdater.Update(currentChallenge, currentChallenge.objectId));
            }
        }

        parentMenu.scrollList.Delete(challengeSlate.gameObject);

        // When 4 or fewer rows are left, the list is scrolled back to its start and scrolling is
        // turned off.
        if(parentMenu.scrollList.scrollableElements.Length <= 4) {
            parentMenu.scrollList.ResetPosition();
            parentMenu.scrollList.enabled = false;
        }

        App.Instance.GetUser().Update();

        Close();
    }

    void NoButtonPressed(DeviceInput _input, GameObject _sender) {
        Close();
    }
}
