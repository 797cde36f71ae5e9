/*
 * Builds the end-of-championship results screen when the scene wakes. Awake reads the current
 * challenge and the static gameOver and reviewingResults flags. For an online championship it
 * fills both the winner and loser panels, marking the local player's side as win or lose; in other
 * modes it shows the local user as winner, or a game-over panel. SetResutls clones a template row
 * for each sport, colours records that beat the other player's, and counts medals for
 * MedalsInSportEvents. The victory animation loops in a coroutine, coin gains pulse the counter,
 * and Exit banks coins still in the scene before loading the menu for the current mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChampionshipFinish : MonoBehaviour {

    public GameObject winnerHeadTitle;
    public GameObject looserHeadTitle;
    public GameObject gameOverHeadTitle;
    /// <summary>
    /// Static, so it can be set before this scene loads. GameOver clears it once the game-over
    /// panel is built.
    /// </summary>
    public static bool gameOver;
    public BravoTextEx2D winnerName;
    public exSpriteFont winnerScore;
    public BravoTextEx2D looserName;
    public exSpriteFont looserScore;
    public exSpriteFont caloriesLost;
    public exSpriteFont coinsText;
    public exSpriteAnimation winner;
    public exSpriteAnimation looser;
    public ParticleSystem confetti;
    public GameObject winnerEventResultExample;
    public GameObject looserEventResultExample;
    public MedalsInSportEvents medals;
    public SpriteButton exitButton;

    /// <summary>
    /// Holds the other side's per-sport data while one panel is filled. SetResutls compares each
    /// row's record against the entry with the same key.
    /// </summary>
    private Dictionary<string, GenericSportData> otherPlayerSports = new Dictionary<string, GenericSportData>();

    /// <summary>
    /// Set by ChallengeSlate.ViewResultsEvent before this scene loads. Awake clears it after both
    /// panels have been built.
    /// </summary>
    public static bool reviewingResults;

    private void Awake() {
        ChallengeData currentChallenge = App.Instance.game.GetCurrentChallenge();
        if(App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP) {
            if(gameOver) {
                medals.gameObject.SetActiveRecursively(false);
                GameOver(App.Instance.GetUser());
            } else {
                // The loser's objectId decides whether the local user is on the losing side of the
                // challenge.
                if(currentChallenge.GetLooser().objectId == App.Instance.GetUser().objectId) {
                    Debug.Log("YOU LOOSE");
                    // otherPlayerSports is swapped before each panel, so the loser's rows are
                    // compared with the winner's sports and the winner's rows with the loser's.
                    otherPlayerSports = currentChallenge.GetSportsFrom(currentChallenge.GetWinner());
                    YouLoose(currentChallenge.GetLooser(), currentChallenge);
                    otherPlayerSports = currentChallenge.GetSportsFrom(currentChallenge.GetLooser());
                    OtherWin(currentChallenge.GetWinner(), currentChallenge);
                } else {
                    Debug.Log("YOU WIN");
                    otherPlayerSports = currentChallenge.GetSportsFrom(currentChallenge.GetLooser());
                    YouWin(currentChallenge.GetWinner(), currentChallenge);
                    otherPlayerSports = currentChallenge.GetSportsFrom(currentChallenge.GetWinner());
                    OtherLoose(currentChallenge.GetLooser(), currentChallenge);
                }
            }
        } else {
            Debug.Log("MODE : " + App.Instance.game.gameMode);
            if(gameOver) {
                medals.gameObject.SetActiveRecursively(false);
                GameOver(App.Instance.GetUser());
            } else {
                YouWin(App.Instance.GetUser(), currentChallenge);
                // In modes other than online championship, only the winner panel is shown and the
                // loser panel stays hidden.
                EnableLooser(false);
            }
            if(App.Instance.GetUser() != null) {
                caloriesLost.text = App.Instance.GetUser().calories.ToString();

                if(currentChallenge != null) {
                    // The game's current challenge is cleared once its results have been drawn.
                    App.Instance.game.SetCurrentChallenge(null);
                }
            }
        }

        if(App.Instance.GetUser() != null) {
            coinsText.text = App.Instance.GetUser().coins.ToString();
            caloriesLost.text = App.Instance.GetUser().calories.ToString();
        }

        // This flag is reset only after every SetResutls call in Awake has read it.
        if(reviewingResults) {
            reviewingResults = false;
        }
        // TitlesCoreography starts a fresh copy of itself every 3 seconds, so the victory
        // animation replays for as long as this behaviour runs coroutines.
        StartCoroutine(TitlesCoreography());
        App.Instance.game.PlayMusic(2);
        App.Instance.game.MusicLoop(true);
    }

    void OnEnable() {
        // The coin handler is removed in Exit, not in OnDisable.
        App.Instance.GetUser().OnCoinsAdded += CoinsAnimationEvent;
        exitButton.onTouch += Exit;
    }

    void OnDisable() {
        exitButton.onTouch -= Exit;
    }

    void CoinsAnimationEvent(int _coins) {
        coinsText.text = _coins.ToString();

        // iTween adds a component to the object it animates. While one is present, a new coin
        // event only updates the text, so pulses do not stack.
        if(!coinsText.transform.parent.gameObject.GetComponent<iTween>()) {
            // Both calls read the same localScale, so the parent grows to 1.2 times its size over
            // 0.2 s and returns to its starting scale after a 0.2 s delay.
            iTween.ScaleTo(coinsText.transform.parent.gameObject, iTween.Hash("scale", coinsText.transform.parent.localScale * 1.2f, "time", 0.2f));
            iTween.ScaleTo(coinsText.transform.parent.gameObject, iTween.Hash("scale", coinsText.transform.parent.localScale * 1.0f, "time", 0.2f, "delay", 0.2f));
        }
    }

    void EnableWinner(bool _enable) {
        winner.gameObject.active = _enable;
        winnerName.gameObject.active = _enable;
        winnerHeadTitle.gameObject.active = _enable;
        winnerScore.gameObject.active = _enable;
        winnerEventResultExample.SetActiveRecursively(_enable);
    }

    void EnableLooser(bool _enable) {
        looser.gameObject.active = _enable;
        looserName.gameObject.active = _enable;
        looserHeadTitle.gameObject.active = _enable;
        looserScore.gameObject.active = _enable;
        looserEventResultExample.SetActiveRecursively(_enable);
    }

    IEnumerator TitlesCoreography() {
        winner.Play("atlete_victory");
        yield return new WaitForSeconds(3.0f);
        StartCoroutine(TitlesCoreography());
    }

    void YouWin(RetroOlimpicUser _winner, ChallengeData _challenge) {
        winnerHeadTitle.SetActiveRecursively(true);
        // Only the local player's panel calls InitializeForEnd: true for a win, false for a loss.
        medals.InitializeForEnd(true);
        Win(_winner, _challenge, true);
    }

    void OtherWin(RetroOlimpicUser _winner, ChallengeData _challenge) {
        Win(_winner, _challenge, false);
    }

    /// <summary>
    /// An empty name falls back to the localized YOU text. A null winner skips the name and score,
    /// but rows are still laid out from the sports returned for it.
    /// </summary>
    void Win(RetroOlimpicUser _winner, ChallengeData _challenge, bool _youWin) {
        Dictionary<string, GenericSportData> winnerScores = _challenge.GetSportsFrom(_winner);
        if(_winner != null) {
            if(!string.IsNullOrEmpty(_winner.name)) {
                winnerName.SetText(_winner.name);
            } else {
                winnerName.SetText(LocalizationManager.getInstance().GetText("YOU"));
            }
            winnerScore.text = _challenge.GetAccumulatedScore(_winner).ToString();
        }
        // _youWin becomes SetResutls' _winner flag; with the winner template it awards the final
        // medal only when true.
        SetResutls(winnerScores, winnerEventResultExample, _youWin);
    }

    void YouLoose(RetroOlimpicUser _looser, ChallengeData _challenge) {
        looserHeadTitle.SetActiveRecursively(true);
        medals.InitializeForEnd(false);
        confetti.gameObject.SetActiveRecursively(false);
        Loose(_looser, _challenge, true);
    }

    void OtherLoose(RetroOlimpicUser _looser, ChallengeData _challenge) {
        Loose(_looser, _challenge, false);
    }

    void Loose(RetroOlimpicUser _looser, ChallengeData _challenge, bool _youLose) {
        Dictionary<string, GenericSportData> looserScores = _challenge.GetSportsFrom(_looser);
        if(_looser != null) {
            if(!string.IsNullOrEmpty(_looser.name)) {
                looserName.SetText(_looser.name);
            } else {
                looserName.SetText(LocalizationManager.getInstance().GetText("YOU"));
            }
            looserScore.text = _challenge.GetAccumulatedScore(_looser).ToString();
        }
        // Passes !_youLose, so the local player's losing panel gets false and the opponent's gets
        // true. With the loser template, only false matches, so only the local player's rows set
        // the final medal.
        SetResutls(looserScores, looserEventResultExample, !_youLose);
    }

    void OpponentWin(RetroOlimpicUser _looser) {
        looserHeadTitle.SetActiveRecursively(true);
    }

    /// <summary>
    /// Builds the game-over panel for the local user from their accumulated score and per-sport
    /// rows. With no challenge or no user, the score shows 0 and the row template is hidden.
    /// </summary>
    void GameOver(RetroOlimpicUser _looser) {
        gameOver = false;
        EnableWinner(false);
        looser.PlayDefault();
        gameOverHeadTitle.active = true;
        if(_looser != null && !string.IsNullOrEmpty(_looser.name)) {
            looserName.SetText(_looser.name);
        } else {
            looserName.SetText(LocalizationManager.getInstance().GetText("YOU"));
        }

        ChallengeData currentChallenge = App.Instance.game.GetCurrentChallenge();
        if(currentChallenge != null && _looser != null) {
            looserScore.text = currentChallenge.GetAccumulatedScore(_looser).ToString();
            Dictionary<string, GenericSportData> looserScores = currentChallenge.GetSportsFrom(_looser);
            if(looserScores.Count > 0) {
                SetResutls(currentChallenge.GetSportsFrom(_looser), looserEventResultExample, false);
            } else {
                looserEventResultExample.SetActiveRecursively(false);
            }
        } else {
            looserScore.text = 0 + string.Empty;
            looserEventResultExample.SetActiveRecursively(false);
        }
        // Every exSpriteAnimation named publicoA is hidden, and the confetti below is hidden too.
        foreach(Object sceneAnimation in GameObject.FindSceneObjectsOfType(typeof(exSpriteAnimation))) {
            if(sceneAnimation.name == "publicoA") {
                (sceneAnimation as exSpriteAnimation).gameObject.active = false;
            }
        }
        confetti.gameObject.active = false;
    }

    /// <summary>
    /// Each entry of _events becomes a copy of the template row, placed 16 units lower per earlier
    /// row; the third row sits 32 units below the template. The icon and name come from the sport
    /// type, the mark from Game.FormatMark, and the medal sprite and counters from GetSportMedal. A
    /// sport with no medal keeps the template's medal sprite. The template is hidden at the end,
    /// leaving only the copies.
    /// </summary>
    void SetResutls(Dictionary<string, GenericSportData> _events, GameObject _exampleResults, bool _winner) {
        int counter = 0;
        int bronzeMedalsCounter = 0;
        int silverMedalsCounter = 0;
        int goldMedalsCounter = 0;

        foreach(KeyValuePair<string, GenericSportData> _byEvent in _events) {
            GameObject singleEventObject = (GameObject) Instantiate(_exampleResults, _exampleResults.transform.position, Quaternion.identity);
            singleEventObject.transform.position += Vector3.down * 16 * counter;

            exSprite eventIcon = singleEventObject.transform.FindChild("EventIcon").GetComponent<exSprite>();
            eventIcon.SetSprite(eventIcon.atlas, eventIcon.atlas.GetIndexByName(_byEvent.Value.sportType.ToString()), false);
            singleEventObject.transform.FindChild("EventName").GetComponent<BravoText>().SetKey(_byEvent.Value.sportType.ToString());
            singleEventObject.transform.FindChild("EventResult").GetComponent<exSpriteFont>().text = Game.FormatMark(_byEvent.Value.record, _byEvent.Value.sportType);
            // When otherPlayerSports is not empty it has to hold every key of _events. A record
            // that beats the other side's for the same key is drawn green.
            if(otherPlayerSports != null && otherPlayerSports.Count > 0) {
                if(App.Instance.game.IsBestRecord(_byEvent.Value.sportType, otherPlayerSports[_byEvent.Key].record, _byEvent.Value.record, false)) {
                    singleEventObject.transform.FindChild("EventResult").GetComponent<exSpriteFont>().topColor = Color.green;
                    singleEventObject.transform.FindChild("EventResult").GetComponent<exSpriteFont>().botColor = Color.green;
                }
            }
            singleEventObject.transform.FindChild("EventUnit").GetComponent<exSpriteFont>().text = App.Instance.game.GetUnitForSport(_byEvent.Value.sportType);
            exSprite medalIcon = singleEventObject.transform.FindChild("EventMedal").GetComponent<exSprite>();
            switch(App.Instance.game.GetSportMedal(_byEvent.Value.record, _byEvent.Value.sportType)) {
                case Game.Medals.BRONZE:
                    bronzeMedalsCounter++;
                    medalIcon.SetSprite(medalIcon.atlas, medalIcon.atlas.GetIndexByName("medalla_bro_01"), false);
                    break;
                case Game.Medals.SILVER:
                    silverMedalsCounter++;
                    medalIcon.SetSprite(medalIcon.atlas, medalIcon.atlas.GetIndexByName("medalla_pla_01"), false);
                    break;
                case Game.Medals.GOLD:
                    goldMedalsCounter++;
                    medalIcon.SetSprite(medalIcon.atlas, medalIcon.atlas.GetIndexByName("medalla_oro_01"), false);
                    break;
            }
            counter++;
        }
        // Only the local player's rows give the final medal: they are the winner's when the local
        // player won and the loser's when not. The last argument turns off the medal reward when
        // only reviewing old results.
        if(medals.gameObject.active && (_exampleResults == winnerEventResultExample) == _winner) {
            medals.SetFinalMedal(bronzeMedalsCounter, silverMedalsCounter, goldMedalsCounter, _winner, !reviewingResults);
        }
        _exampleResults.SetActiveRecursively(false);
    }

    public void Exit(DeviceInput _input, GameObject _sender) {
        // Each object still tagged Coin in the scene adds one coin to the user before the scene
        // changes.
        if(GameObject.FindGameObjectsWithTag("Coin").Length > 0) {
            App.Instance.GetUser().AddCoins(GameObject.FindGameObjectsWithTag("Coin").Length);
        }

        App.Instance.GetUser().OnCoinsAdded -= CoinsAnimationEvent;
        if(App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP) {
            Application.LoadLevel("Multiplayer");
        } else {
            Application.LoadLevel("MainMenu");
        }
    }
}
