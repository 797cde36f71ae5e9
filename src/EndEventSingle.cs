using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// End-of-event panel outside online mode: shows this run's mark, the medal and its coins, the
/// personal record and the world record. In the championship the next button moves on to the next
/// event; the exit button leaves the event with its results.
/// </summary>
public class EndEventSingle : MonoBehaviour
{

    public AudioClip newPersonalRecordSound;
    public AudioClip newWorldRecordSound;
    public MedalsInSportEvents medals;
    public exSpriteFont coinsText;
    public MeshButton exitButton;
    public MeshButton nextButton;
    public SportEvent sportEvent;

    Game.SportType mySportType;
    float myScore;

    void OnEnable()
    {
        App.Instance.game.OnWorldRecordBeat += OnWorldRecordBeat;
        App.Instance.game.OnWorldRecordsUpdate += OnWorldRecordUpdated;

        exitButton.onTouch += ExitEvent;
        nextButton.onTouch += NextEvent;

        StartCoroutine(App.Instance.game.InitializeWorldRecords());
    }

    void OnDisable()
    {
        exitButton.onTouch -= ExitEvent;
        nextButton.onTouch -= NextEvent;
    }

    public void Launch(Game.SportType _sportType, ChallengeData _challenge, float _newScore)
    {
        // Activation comes first so OnEnable subscribes the handlers and StartCoroutine can run.
        gameObject.SetActiveRecursively(true);
        medals.Initialize(_sportType);
        StartCoroutine(LaunchCoroutine(_sportType, _challenge, _newScore));
    }

    public IEnumerator LaunchCoroutine(Game.SportType _sportType, ChallengeData _challenge, float _newScore)
    {
        mySportType = _sportType;
        myScore = _newScore;
        transform.FindChild("PersonalRecordStar").gameObject.SetActiveRecursively(false);
        transform.FindChild("WorldRecordStar").gameObject.SetActiveRecursively(false);

        // The championship moves on only while the mark reaches the qualify mark; a lost run
        // leaves through the exit button to the championship results.
        nextButton.gameObject.SetActiveRecursively(App.Instance.game.gameMode == Game.GameType.CHAMPIONSHIP && !sportEvent.GameOver(_newScore));

        RetroOlimpicUser user = App.Instance.GetUser();
        if (user != null)
        {
            // Removed again in Unsuscribe.
            user.OnCoinsAdded += CoinsAdded;
            coinsText.text = user.coins.ToString();
        }

        // SECTION EVENT NAME AND MARK -----------------------------------

        transform.FindChild("EventName").GetComponent<LocalizableFixedText>().setKey(_sportType.ToString());
        transform.FindChild("EventScore").GetComponent<exSpriteFont>().text = Game.FormatMark(_newScore, _sportType);

        // SECTION MEDAL -----------------------------------

        medals.SetMedal(App.Instance.game.GetSportMedal(_newScore, _sportType));

        // SECTION PERSONAL RECORD -------------------------------------

        exSpriteFont personalRecordScore = transform.FindChild("PersonalRecordScore").GetComponent<exSpriteFont>();
        if (user == null)
        {
            personalRecordScore.text = "--";
        }
        else if (user.IsNewRecord())
        {
            // The old best shows first (the new mark when there was none), then after 0.5 s the new
            // mark pops in with the star.
            GenericSportData oldRecord = user.NewRecordTray.oldSportData != null ? user.NewRecordTray.oldSportData : user.NewRecordTray.newSportData;
            personalRecordScore.text = Game.FormatMark(oldRecord.record, _sportType);
            yield return new WaitForSeconds(0.5f);

            personalRecordScore.text = Game.FormatMark(user.NewRecordTray.newSportData.record, _sportType);
            Pop(personalRecordScore.gameObject);
            GameObject star = transform.FindChild("PersonalRecordStar").gameObject;
            star.SetActiveRecursively(true);
            Pop(star);
            SoundManager.Instance.Play2DSound(newPersonalRecordSound);
            user.ResetNewRecordTray();
        }
        else
        {
            float bestRecord = user.GetBestRecord(_sportType);
            personalRecordScore.text = bestRecord != 0f ? Game.FormatMark(bestRecord, _sportType) : "--";
        }

        // SECTION WORLD RECORD ------------------------------

        if (App.Instance.game.worldRecords.ContainsKey(_sportType))
        {
            OnWorldRecordUpdated(App.Instance.game.worldRecords);
        }
        else
        {
            transform.FindChild("WorldRecordScore").GetComponent<exSpriteFont>().text = "--";
        }
    }

    void OnWorldRecordUpdated(Dictionary<Game.SportType, WorldRecordsData> _worldRecords)
    {
        if (_worldRecords.ContainsKey(mySportType))
        {
            transform.FindChild("WorldRecordScore").GetComponent<exSpriteFont>().text = Game.FormatMark(_worldRecords[mySportType].record, mySportType);
        }
    }

    void OnWorldRecordBeat(WorldRecordsData _newWorldRecord)
    {
        SoundManager.Instance.Play2DSound(newWorldRecordSound);

        GameObject worldRecordText = transform.FindChild("WorldRecordScore").gameObject;
        worldRecordText.GetComponent<exSpriteFont>().text = Game.FormatMark(_newWorldRecord.record, mySportType);
        Pop(worldRecordText);

        GameObject star = transform.FindChild("WorldRecordStar").gameObject;
        star.SetActiveRecursively(true);
        Pop(star);
    }

    /// <summary>
    /// Doubles the scale over 0.5 s and returns over the next 0.5 s.
    /// </summary>
    void Pop(GameObject _target)
    {
        iTween.ScaleTo(_target, _target.transform.localScale * 2f, 0.5f);
        iTween.ScaleTo(_target, iTween.Hash("scale", _target.transform.localScale, "time", 0.5f, "delay", 0.5f));
    }

    void ExitEvent(DeviceInput _input, MeshButton _sender)
    {
        Unsuscribe();
        exitButton.gameObject.SetActiveRecursively(false);
        sportEvent.Exit(true);
    }

    void NextEvent(DeviceInput _input, MeshButton _sender)
    {
        Unsuscribe();
        nextButton.gameObject.SetActiveRecursively(false);
        sportEvent.Next(myScore, mySportType);
    }

    void Unsuscribe()
    {
        RetroOlimpicUser user = App.Instance.GetUser();
        if (user != null)
        {
            user.OnCoinsAdded -= CoinsAdded;
            // Each coin still on screen counts as one coin, credited when leaving.
            user.AddCoins(GameObject.FindGameObjectsWithTag("Coin").Length);
            user.UpdateOnlyLocal();
        }
        App.Instance.game.OnWorldRecordBeat -= OnWorldRecordBeat;
        App.Instance.game.OnWorldRecordsUpdate -= OnWorldRecordUpdated;
    }

    void CoinsAdded(int _currentAmmount)
    {
        coinsText.text = _currentAmmount.ToString();
    }
}
