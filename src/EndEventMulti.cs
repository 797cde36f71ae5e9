/*
 * Runs the end-of-event results screen for a sport event. Launch activates the screen, sets up the
 * medals and starts LaunchCoroutine. That coroutine fills in the event name, the retry price, the
 * personal record, the user-versus-opponent marks, points and totals, the world record and the
 * medal. While enabled, the screen listens to the game's world record events and to the user's
 * coin changes, so those labels update as answers arrive. Exit and retry both call Unsuscribe
 * before leaving, which banks leftover "Coin" objects into the user's balance. mySportType is
 * shared state: LaunchCoroutine sets it, and the world record handlers and the retry path read it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndEventMulti : MonoBehaviour
{

    /// <summary>
    /// Played once in LaunchCoroutine when the user has a pending new personal record.
    /// </summary>
    public AudioClip newPersonalRecordSound;
    /// <summary>
    /// Played by OnWorldRecordBeat each time the game raises that event while this screen is
    /// subscribed.
    /// </summary>
    public AudioClip newWorldRecordSound;
    /// <summary>
    /// In championship modes this shows the retry price as "x" followed by the count; in other
    /// modes its parent object is hidden.
    /// </summary>
    public exSpriteFont retryCoinsText;
    public MedalsInSportEvents medals;
    /// <summary>
    /// Shows the user's coin balance. CoinsAdded rewrites it, and RetryEventCoroutine flashes it
    /// red when the balance is too low to retry.
    /// </summary>
    public exSpriteFont coinsText;
    public MeshButton exitButton;
    public MeshButton retryButton;
    /// <summary>
    /// Used by ExitEvent and the championship retry path. LaunchCoroutine looks up its own
    /// SportEvent into a local of the same name, which hides this field inside that method.
    /// </summary>
    public SportEvent sportEvent;

    /// <summary>
    /// Sport of the last launch. It holds the enum's default value until LaunchCoroutine sets it,
    /// so a world record event arriving before then looks up that default.
    /// </summary>
    Game.SportType mySportType;

    void Awake()
    {

    }

    /// <summary>
    /// Each subscription made here is removed in OnDisable, and the world record ones are also
    /// removed in Unsuscribe. Removing a delegate that is not attached does nothing in C#, so both
    /// removals can run without harm.
    /// </summary>
    void OnEnable()
    {
        App.Instance.game.OnWorldRecordBeat += OnWorldRecordBeat;
        App.Instance.game.OnWorldRecordsUpdate += OnWorldRecordUpdated;

        retryButton.onTouch += RetryEvent;
        exitButton.onTouch += ExitEvent;

        // World record fetch starts on enable; its answer may come before Launch has set
        // mySportType, so LaunchCoroutine also shows the record already held.
        StartCoroutine(App.Instance.game.InitializeWorldRecords());

    }

    /// <summary>
    /// The coin handler is removed only when a user exists, matching LaunchCoroutine, which adds it
    /// only in that case.
    /// </summary>
    void OnDisable()
    {
        exitButton.onTouch -= ExitEvent;
        retryButton.onTouch -= RetryEvent;
        App.Instance.game.OnWorldRecordBeat -= OnWorldRecordBeat;
        App.Instance.game.OnWorldRecordsUpdate -= OnWorldRecordUpdated;
        if (App.Instance.GetUser() != null)
        {
            App.Instance.GetUser().OnCoinsAdded -= CoinsAdded;
        }
    }

    /// <summary>
    /// Unity will not start a coroutine on an inactive object, so the screen is activated before
    /// StartCoroutine is called.
    /// </summary>
    public void Launch(ChallengeData _challenge, Game.SportType _sportType, float _newScore)
    {
        gameObject.SetActiveRecursively(true);
        medals.Initialize(_sportType);
        StartCoroutine(LaunchCoroutine(_challenge, _sportType, _newScore));
    }

    /// <summary>
    /// Fills the labels top to bottom. It yields only once, for 0.5 s before revealing a pending
    /// personal record, so when a record is pending everything after that section appears after the
    /// delay. With no user, only the event name, the retry price and a "--" personal record are
    /// set; the opponent, totals, world record and medal are left as they were.
    /// </summary>
    public IEnumerator LaunchCoroutine(ChallengeData _challenge, Game.SportType _sportType, float _newOwnerScore)
    {
        mySportType = _sportType;
        // Both stars start hidden, and only the new record animations further down show them
        // again.
        transform.FindChild("PersonalRecordStar").gameObject.SetActiveRecursively(false);
        transform.FindChild("WorldRecordStar").gameObject.SetActiveRecursively(false);


        RetroOlimpicUser user = App.Instance.GetUser();

        if (user != null)
        {
            // Removed again in Unsuscribe or when the screen goes; a second launch does not add it
            // twice.
            user.OnCoinsAdded -= CoinsAdded;
            user.OnCoinsAdded += CoinsAdded;
            coinsText.text = user.coins.ToString();
        }
        // Outside a challenge the opponent stays null, and every later opponent branch then shows
        // "--".
        RetroOlimpicUser opponent = null;
        if (_challenge != null)
        {
            opponent = _challenge.GetOpponent();
        }

        // SECTION EVENT NAME -----------------------------------

        transform.FindChild("EventName").GetComponent<LocalizableFixedText>().setKey(_sportType.ToString());

        // SECTION EVENT RETRY COINS -----------------------------------

        if (App.Instance.game.gameMode == Game.GameType.CHAMPIONSHIP || App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP)
        {
            // The price depends on the sport; for example, a cost of 3 shows "x3".
            retryCoinsText.text = "x" + App.Instance.game.GetCoinsToRetry(_sportType);
        }
        else
        {
            // The parent is hidden rather than just the text, so the whole price group disappears.
            retryCoinsText.transform.parent.gameObject.SetActiveRecursively(false);
        }

        // SECTION PERSONAL RECORD -------------------------------------

        float bestRecord = 0f;

        if (user != null)
        {
            // While a record is pending, the label first shows the previous record, or the new one
            // if there was no previous record, and animates to the new value after the delay. For
            // example, with an old record of 10.5 and a new one of 10.3, it shows the 10.5 mark
            // first and the 10.3 mark after 0.5 s.
            if (user.IsNewRecord())
            {
                if (user.NewRecordTray.oldSportData == null)
                {
                    bestRecord = user.NewRecordTray.newSportData.record;
                }
                else
                {
                    bestRecord = user.NewRecordTray.oldSportData.record;
                }
            }
            else
            {
                bestRecord = user.GetBestRecord(_sportType);
            }

            transform.FindChild("PersonalRecordScore").GetComponent<exSpriteFont>().text = Game.FormatMark(bestRecord, _sportType);

            if (user.IsNewRecord())
            {
                yield return new WaitForSeconds(0.5f);

                GameObject personalRecordText = transform.FindChild("PersonalRecordScore").gameObject;
                personalRecordText.GetComponent<exSpriteFont>().text = Game.FormatMark(user.NewRecordTray.newSportData.record, _sportType);
                // Two tweens make a 1 s pulse. The first grows the label to double size over 0.5
                // s. The second starts after 0.5 s and shrinks it back to the scale captured here.
                iTween.ScaleTo(personalRecordText, personalRecordText.transform.localScale * 2f, 0.5f);
                iTween.ScaleTo(personalRecordText, iTween.Hash("scale", personalRecordText.transform.localScale, "time", 0.5f, "delay", 0.5f));


                GameObject star = transform.FindChild("PersonalRecordStar").gameObject;
                star.SetActiveRecursively(true);
                iTween.ScaleTo(star, star.transform.localScale * 2f, 0.5f);
                iTween.ScaleTo(star, iTween.Hash("scale", star.transform.localScale, "time", 0.5f, "delay", 0.5f));

                SoundManager.Instance.Play2DSound(newPersonalRecordSound);

                // Clears the pending record once it has been revealed.
                user.ResetNewRecordTray();
            }

        }
        else
        {
            transform.FindChild("PersonalRecordScore").GetComponent<exSpriteFont>().text = "--";
        }


        // SECTION LEFT SIDE TEXTS -------------------------------------
        if (user != null)
        {
            // The challenged friend's name is written through FixedSpriteFont. If the challenge
            // opponent has a name, that name is then written to the same TableOponent object
            // through its FixedText component.
            if (App.Instance.game.GetChallengedFriend() != null && !string.IsNullOrEmpty(App.Instance.game.GetChallengedFriend().name))
            {
                transform.FindChild("TableOponent").GetComponent<FixedSpriteFont>().setText(App.Instance.game.GetChallengedFriend().name);
            }
            float newOpponentScore = 0f;

            if (opponent != null)
            {
                // The opponent's mark for this run comes from the challenge, not from the
                // opponent's best record used just below.
                newOpponentScore = _challenge.GetRecord(opponent, _sportType);
                if (!string.IsNullOrEmpty(opponent.name))
                {
                    transform.FindChild("TableOponent").GetComponent<FixedText>().setText(opponent.name);
                }
            }
            if (opponent != null)
            {
                // bestRecord is reused here to hold the opponent's best, and a value of 0 is shown
                // as "--".
                bestRecord = opponent.GetBestRecord(_sportType);
                if (bestRecord != 0f)
                {
                    transform.FindChild("OponentRecordScore").GetComponent<exSpriteFont>().text = Game.FormatMark(bestRecord, _sportType);
                }
                else
                {
                    transform.FindChild("OponentRecordScore").GetComponent<exSpriteFont>().text = "--";
                }
            }
            else
            {
                transform.FindChild("OponentRecordScore").GetComponent<exSpriteFont>().text = "--";
            }

            // Label colors come from SportEvent comparing the own and opponent values. The last
            // argument is false for raw marks and true for points and totals.
            SportEvent sportEvent = FindObjectOfType(typeof(SportEvent)) as SportEvent;

            exSpriteFont txtCurrentEventRunYouScore = transform.FindChild("CurrentEventRunYouScore").GetComponent<exSpriteFont>();
            txtCurrentEventRunYouScore.topColor = sportEvent.GetMarkOwnColor(_newOwnerScore, newOpponentScore, opponent, false);
            txtCurrentEventRunYouScore.botColor = sportEvent.GetMarkOwnColor(_newOwnerScore, newOpponentScore, opponent, false);
            txtCurrentEventRunYouScore.text = Game.FormatMark(_newOwnerScore, _sportType);

            exSpriteFont txtCurrentEventRunOponentScore = transform.FindChild("CurrentEventRunOponentScore").GetComponent<exSpriteFont>();
            txtCurrentEventRunOponentScore.topColor = sportEvent.GetMarkOpponentColor(_newOwnerScore, newOpponentScore, opponent, false);
            txtCurrentEventRunOponentScore.botColor = sportEvent.GetMarkOpponentColor(_newOwnerScore, newOpponentScore, opponent, false);

            if (opponent != null)
            {
                txtCurrentEventRunOponentScore.text = Game.FormatMark(newOpponentScore, _sportType);
            }
            else
            {
                txtCurrentEventRunOponentScore.text = "--";
            }

            // Points for this run are computed from the raw mark. The opponent scores 0 points
            // when there is no opponent.
            int ownerSportPoints = App.Instance.game.GetSportPoints(_sportType, _newOwnerScore);
            exSpriteFont txtCurrentEventScoreYOUScore = transform.FindChild("CurrentEventScoreYOUScore").GetComponent<exSpriteFont>();
            txtCurrentEventScoreYOUScore.GetComponent<exSpriteFont>().text = ownerSportPoints.ToString();


            int opponentSportPoints = 0;
            if (opponent != null)
            {
                opponentSportPoints = App.Instance.game.GetSportPoints(_sportType, newOpponentScore);
            }
            txtCurrentEventScoreYOUScore.topColor = sportEvent.GetMarkOwnColor(ownerSportPoints, opponentSportPoints, opponent, true);
            txtCurrentEventScoreYOUScore.botColor = sportEvent.GetMarkOwnColor(ownerSportPoints, opponentSportPoints, opponent, true);

            exSpriteFont txtCurrentEventScoreOponentScore = transform.FindChild("CurrentEventScoreOponentScore").GetComponent<exSpriteFont>();
            txtCurrentEventScoreOponentScore.topColor = sportEvent.GetMarkOpponentColor(ownerSportPoints, opponentSportPoints, opponent, true);
            txtCurrentEventScoreOponentScore.botColor = sportEvent.GetMarkOpponentColor(ownerSportPoints, opponentSportPoints, opponent, true);

            if (opponent != null)
            {
                txtCurrentEventScoreOponentScore.text = opponentSportPoints.ToString();
            }
            else
            {
                txtCurrentEventScoreOponentScore.text = "--";
            }

            // Total = this run's points plus the user's accumulated challenge score. For example,
            // 800 points now plus 2400 accumulated gives 3200. Without a challenge the total is
            // just this run's points.
            float ownAccumulatedScore = ownerSportPoints;
            if (_challenge != null)
            {
                ownAccumulatedScore += _challenge.GetAccumulatedScore(user);
            }

            float opponentAccumulatedScore = 0f;


            // The opponent's total is only their accumulated challenge score; no points for this
            // run are added to it.
            if (_challenge != null && opponent != null)
            {
                opponentAccumulatedScore += _challenge.GetAccumulatedScore(opponent);
            }

            exSpriteFont txtTotalScoreScoreYou = transform.FindChild("TotalScoreScoreYou").GetComponent<exSpriteFont>();
            txtTotalScoreScoreYou.topColor = sportEvent.GetMarkOwnColor(ownAccumulatedScore, opponentAccumulatedScore, opponent, true);
            txtTotalScoreScoreYou.botColor = sportEvent.GetMarkOwnColor(ownAccumulatedScore, opponentAccumulatedScore, opponent, true);
            // The cast truncates, so a total of 3200.7 shows as 3200.
            txtTotalScoreScoreYou.text = string.Empty + (int)ownAccumulatedScore;


            exSpriteFont txtTotalScoreScoreOponent = transform.FindChild("TotalScoreScoreOponent").GetComponent<exSpriteFont>();
            if (_challenge != null && opponent != null)
            {
                txtTotalScoreScoreOponent.topColor = sportEvent.GetMarkOpponentColor(ownAccumulatedScore, opponentAccumulatedScore, opponent, true);
                txtTotalScoreScoreOponent.botColor = sportEvent.GetMarkOpponentColor(ownAccumulatedScore, opponentAccumulatedScore, opponent, true);
                txtTotalScoreScoreOponent.text = string.Empty + (int)opponentAccumulatedScore;
            }
            else
            {
                txtTotalScoreScoreOponent.text = "--";
            }

            // SECTION WORLD RECORD ------------------------------
            transform.FindChild("WorldRecordScore").GetComponent<exSpriteFont>().text = "--";
            // If the game has no world record entry for this sport, the "--" set just above stays
            // until one of the world record events fires.
            OnWorldRecordUpdated(App.Instance.game.worldRecords);

            // The medal is chosen from this run's mark, not from the best record.
            medals.SetMedal(App.Instance.game.GetSportMedal(_newOwnerScore, _sportType));
        }

    }

    /// <summary>
    /// Updates the label only for mySportType. Entries for other sports are ignored, and a missing
    /// key leaves the label unchanged.
    /// </summary>
    void OnWorldRecordUpdated(Dictionary<Game.SportType, WorldRecordsData> _worldRecords)
    {
        Debug.Log("WORLD RECORD UPDATED");
        if (_worldRecords.ContainsKey(mySportType))
        {
            transform.FindChild("WorldRecordScore").GetComponent<exSpriteFont>().text = Game.FormatMark(_worldRecords[mySportType].record, mySportType);
        }
    }

    /// <summary>
    /// Plays the world record sound, then pulses the label and the star with the same 1 s
    /// double-and-back tween used for the personal record.
    /// </summary>
    void OnWorldRecordBeat(WorldRecordsData _newWorldRecord)
    {
        Debug.Log("WORLD RECORD BEATTEN");

        SoundManager.Instance.Play2DSound(newWorldRecordSound);

        GameObject worldRecordText = transform.FindChild("WorldRecordScore").gameObject;
        worldRecordText.GetComponent<exSpriteFont>().text = Game.FormatMark(_newWorldRecord.record, mySportType);
        iTween.ScaleTo(worldRecordText, worldRecordText.transform.localScale * 2f, 0.5f);
        iTween.ScaleTo(worldRecordText, iTween.Hash("scale", worldRecordText.transform.localScale, "time", 0.5f, "delay", 0.5f));

        GameObject star = transform.FindChild("WorldRecordStar").gameObject;
        star.SetActiveRecursively(true);
        iTween.ScaleTo(star, star.transform.localScale * 2f, 0.5f);
        iTween.ScaleTo(star, iTween.Hash("scale", star.transform.localScale, "time", 0.5f, "delay", 0.5f));

    }

    /// <summary>
    /// Unsuscribe runs first, so leftover coins are banked and the world record handlers are
    /// removed before SportEvent.Exit. The exit button is then hidden.
    /// </summary>
    void ExitEvent(DeviceInput _input, MeshButton _sender)
    {
        Unsuscribe();
        exitButton.gameObject.SetActiveRecursively(false);
        sportEvent.Exit(true);
    }

    /// <summary>
    /// Runs as a coroutine because the championship path waits 0.3 s before loading, and the
    /// not-enough-coins path flashes the balance for 0.7 s.
    /// </summary>
    void RetryEvent(DeviceInput _input, MeshButton _sender)
    {
        StartCoroutine(RetryEventCoroutine());
    }

    IEnumerator RetryEventCoroutine()
    {
        RetroOlimpicUser user = App.Instance.GetUser();

        if (user != null)
        {
            // Championship retries cost coins. With too few coins, the balance flashes red for 0.7
            // s and nothing else happens. Otherwise the retry button is hidden, the price is
            // deducted, and after 0.3 s the challenge is retried and the sport's scene reloaded.
            // For example, a price of 3 with 2 coins only flashes, while with 5 coins it leaves 2.
            if (App.Instance.game.gameMode == Game.GameType.CHAMPIONSHIP || App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP)
            {
                int coinsToRetry = App.Instance.game.GetCoinsToRetry(mySportType);
                if (coinsToRetry > user.coins)
                {
                    coinsText.botColor = Color.red;
                    coinsText.topColor = Color.red;
                    yield return new WaitForSeconds(0.7f);
                    coinsText.botColor = Color.white;
                    coinsText.topColor = Color.white;
                }
                else
                {
                    retryButton.gameObject.SetActiveRecursively(false);
                    user.AddCoins(-coinsToRetry);
                    yield return new WaitForSeconds(0.3f);
                    Unsuscribe();
                    sportEvent.challengesManager.RetryChallenge(App.Instance.game.GetCurrentChallenge());
                    // The scene to load is named by the sport enum's ToString, so scene names have
                    // to match the enum names.
                    Application.LoadLevel(mySportType.ToString());
                }
            }
            else
            {
                // Outside the championships the retry is free.
                Unsuscribe();
                Application.LoadLevel(mySportType.ToString());
            }
        }
        else
        {
            // With no user, the retry is free and no coins are checked.
            Unsuscribe();
            Application.LoadLevel(mySportType.ToString());
        }

    }

    /// <summary>
    /// Called before leaving the screen. CoinsAdded is removed first, so banking coins here does
    /// not animate the label. Every object tagged "Coin" still in the scene adds one coin (4 left
    /// gives +4), then UpdateOnlyLocal is called. The button handlers are left for OnDisable to
    /// remove.
    /// </summary>
    void Unsuscribe()
    {
        RetroOlimpicUser user = App.Instance.GetUser();
        if (user != null)
        {
            user.OnCoinsAdded -= CoinsAdded;
            if (GameObject.FindGameObjectsWithTag("Coin").Length > 0)
            {
                user.AddCoins(GameObject.FindGameObjectsWithTag("Coin").Length);
            }

            App.Instance.GetUser().UpdateOnlyLocal();
        }
        App.Instance.game.OnWorldRecordBeat -= OnWorldRecordBeat;
        App.Instance.game.OnWorldRecordsUpdate -= OnWorldRecordUpdated;
    }

    /// <summary>
    /// The argument is the new balance. The pulse to 1.2x size and back over 0.4 s starts only when
    /// the parent has no iTween component. This keeps a second add during a pulse from capturing a
    /// mid-pulse scale as its base.
    /// </summary>
    void CoinsAdded(int _currentAmmount)
    {
        coinsText.text = _currentAmmount.ToString();
        if (!coinsText.transform.parent.gameObject.GetComponent<iTween>())
        {
            iTween.ScaleTo(coinsText.transform.parent.gameObject, iTween.Hash("scale", coinsText.transform.parent.localScale * 1.2f, "time", 0.2f));
            iTween.ScaleTo(coinsText.transform.parent.gameObject, iTween.Hash("scale", coinsText.transform.parent.localScale * 1f, "time", 0.2f, "delay", 0.2f));
        }
    }
}
