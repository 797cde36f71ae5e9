using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds championship order, balance tables, medal and coin rules, world-record sync and music
/// access. It is read through App.Instance.game.
/// </summary>
public class Game {

    // Define an event handler type for when the
    // world records can be retreived.
    public delegate void WorldRecordsInitializedHandler(Dictionary<Game.SportType, WorldRecordsData> _worldRecords);

    // The event for handlind when the world records are initialized.
    public event WorldRecordsInitializedHandler OnWorldRecordsUpdate;

    // Define a handler for when the worlds records get beaten
    public delegate void PlayerBeatsWorldRecordHandler(WorldRecordsData _newWorldRecord);

    // The event for handling when the world records get beaten.
    public event PlayerBeatsWorldRecordHandler OnWorldRecordBeat;

    /// <summary>
    /// The game type currently being played.
    /// </summary>
    public GameType gameMode = GameType.NONE;

    /// <summary>
    /// A listing of all the world records indexed that 
    /// were retrieved from the three on the server.
    /// </summary>
    public Dictionary<SportType, WorldRecordsData> worldRecords = new Dictionary<SportType, WorldRecordsData>();

    /// <summary>
    /// The extra coins collected by the user if he or she wins.
    /// </summary>
    public int extraCoinsForWinner = 15;

    /// <summary>
    /// The challenge that is currently in play.
    /// </summary>
    private ChallengeData currentChallenge;

    /// <summary>
    /// The friend currently being challanged in the WinLoseControlChallenge.cs class
    /// </summary>
    private RetroOlimpicUser challengedFriend;

    /// <summary>
    /// The sport data that comes from the last finished game
    /// </summary>
    private GenericSportData lastSportData;


    private MusicPlayer musicSource = null;

    #region SPORT MANIPULATION

    //Stores all the sports of the championship
    private List<SportType> sports = new List<SportType>();


    /// <summary>
    /// This list fixes the order of championship events. GetNextSport, GetPreviousSport and
    /// GetSportAt all depend on it.
    /// </summary>
    public Game () {
        sports.Add(SportType.event100meterRace);
        sports.Add(SportType.eventLongJump);
        sports.Add(SportType.event110meterHurdles);
        sports.Add(SportType.eventJavelinThrow);
        sports.Add(SportType.event100meterSwim);
        sports.Add(SportType.eventWeightLifting);


    }

    /// <summary>
    /// Converts floats to string in the proper way for weight lifting and other sport types.
    /// </summary>
    /// <param name="_mark"></param>
    /// <param name="_sportType"></param>
    /// <returns></returns>
    public static string FormatMark(float _mark, SportType _sportType)
    {
        // Only weight lifting is shown as a whole number, cut toward zero (e.g. 812.9 shows as
        // 812); every other event shows two decimals (9.8 shows as 9.80).
        if (_sportType != SportType.eventWeightLifting)
        {
            return string.Format("{0:0.00}", _mark);
        }
        else
        {
            return string.Empty + (int)_mark;
        }
    }

    /// <summary>
    /// Returns the first element from the events list
    /// on a championship
    /// </summary>
    /// <returns></returns>
    public SportType GetFirstSport () {

        return sports[0];

    }

    /// <summary>
    /// Try to know the next game on a championship
    /// </summary>
    /// <param name="_currentSport"></param>
    /// <returns>The next game if the _currentSport didn't be
    /// the last one</returns>
    public SportType GetNextSport (SportType _currentSport) {

        // An unknown sport gives IndexOf -1, which is below Count-1, so it returns sports[0]
        // rather than ChampionshipFinish.
        SportType returnValue = SportType.ChampionshipFinish;

        int indexOfCurrentSport = sports.IndexOf(_currentSport);
        // For the last event the answer falls through to ChampionshipFinish.
        if (indexOfCurrentSport < (sports.Count - 1)) {
            returnValue = sports[indexOfCurrentSport + 1];
        }

        return returnValue;
    }

     /// <summary>
    /// Try to know the previous game on a championship
    /// </summary>
    /// <param name="_currentSport"></param>
    /// <returns>The previous game if the _currentSport isn't
    /// the first one</returns>
    public SportType GetPreviousSport(SportType _currentSport){

        // Both the first event and any sport not in the list give the first event back, never a
        // marker value.
        SportType returnValue = GetFirstSport();

        int indexOfCurrentSport = sports.IndexOf(_currentSport);
        if (indexOfCurrentSport > 0)
        {
            returnValue = sports[indexOfCurrentSport - 1];
        }

        return returnValue;

    }

    /// <summary>
    /// Returns the SportType from an index. If the index is out of bound, it returns <see cref="SportType.ChampionshipFinish"/>.
    /// If you want to return the first element when out of bound, try <see cref="Game.GetPreviousSport"/>
    /// </summary>
    /// <param name="_index">the position to be found.</param>
    /// <returns>sport type or SportType.ChampionshipFinish</returns>
    public SportType GetSportAt(int _index)
    {
        SportType returnValue = SportType.ChampionshipFinish;
        // A negative index is not caught here and throws from the list indexer.
        if (_index < sports.Count)
        {
            returnValue = sports[_index];
        }
        else
        {
            Debug.LogError("_index out of bound exception, max: " + (sports.Count -1) + " current: " + _index);
        }

        return returnValue;
    }

    /// <summary>
    /// Sets the challenge that will be considered the currently on play.
    /// </summary>
    /// <param name="_current">The challenge in play.</param>
    /// Calling this method with null resets the challenged friend associated to the last challenge.
    /// <seealso cref="Game.SetChallengedFriend"/>
    public void SetCurrentChallenge(ChallengeData _current) {
        currentChallenge = _current;

        // Clearing the challenge also clears the friend, so a stale opponent never outlives its
        // challenge.
        if (_current == null) {
            SetChallengedFriend(null);
        }
    }

    /// <summary>
    /// Gets the challenege currently in play.
    /// </summary>
    /// <returns>The challenge currently in play.</returns>
    public ChallengeData GetCurrentChallenge() {
        return currentChallenge;
    }

    /// <summary>
    /// Sets the friend that will be challenged on the WinLoseControlChallenge.cs class
    /// </summary>
    /// <param name="_current">The friend's user account that will be challenged.</param>
    public void SetChallengedFriend(RetroOlimpicUser _current) {
        challengedFriend = _current;
    }

    public RetroOlimpicUser GetChallengedFriend() {
        return challengedFriend;
    }

    public void SetLastSportData(GenericSportData _newSportData) {
        lastSportData = _newSportData;
    }

    public GenericSportData GetLastSportData() {
        return lastSportData;
    }
    #endregion

    #region Getters event100meterRace
    //Game Balance: Example codes
    public float GetQualifyMarks(SportType _sportType)
    {
        // The qualify mark also acts as the bronze threshold through GetTimeForBronze.
        float returnValue = 0;
        switch (_sportType)
        {
            case SportType.event100meterRace:
                returnValue = 14.50F;
                break;

            case SportType.eventLongJump:
                returnValue = 6.00F;
                break;

            case SportType.eventJavelinThrow:
                returnValue = 65.00F;
                break;

            case SportType.event110meterHurdles:
                returnValue = 17.50F;
                break;

            case SportType.event100meterSwim:
                returnValue = 27.50F;
                break;

            case SportType.eventWeightLifting:
                returnValue = 480.00F;
                break;

            case SportType.ChampionshipFinish:
                returnValue = 0;
                break;

            default:
                Debug.LogError("Unknow sport type to get time : " + _sportType.ToString());
                break;

        }
        return returnValue;
    }

    public int GetSportPoints(SportType _sportType, float _eventRun)
    {
        // A zero or negative result earns no points, and it also guards the divisions below
        // against a divide by zero.
        if (_eventRun <= 0)
        {
            return 0;
        }

        switch(_sportType)
        {
            // Timed events score as gold/result and distance or weight events as result/gold.
            // Either way, matching gold gives 1000. E.g. a 100 m run of 12.0 s gives 1000*9.85/12
            // = 820, and a 7.0 m long jump gives 1000*7/8.5 = 823.
            case SportType.event100meterRace:
                return (int)(1000 * App.Instance.game.GetTimeForGold(_sportType) / _eventRun);
            case SportType.eventLongJump:
                return (int)(1000 * _eventRun / App.Instance.game.GetTimeForGold(_sportType));
            case SportType.event110meterHurdles:
                return (int)(1000 * App.Instance.game.GetTimeForGold(_sportType) / _eventRun);
            case SportType.eventJavelinThrow:
                return (int)(1000 * _eventRun / App.Instance.game.GetTimeForGold(_sportType));
            case SportType.event100meterSwim:
                return (int)(1000 * App.Instance.game.GetTimeForGold(_sportType) / _eventRun);
            case SportType.eventWeightLifting:
                return (int)(1000 * _eventRun / App.Instance.game.GetTimeForGold(_sportType));
            default:
                return 0;
        }
    }

    /// <summary>
    /// Gets the maximum points that the user has to preform without error or getting the best score in a sport.
    /// </summary>
    /// <param name="_sportType"> The <see cref="Game.SportType"/> to refer.</param>
    /// <returns></returns>
    public float GetMaxRecord(SportType _sportType)
    {
        // Upper bounds per event. Sports missing from the switch, ChampionshipFinish among them,
        // log an error and return 0.
        float returnValue = 0;
        switch (_sportType)
        {
            case SportType.event100meterRace:
                returnValue = 8;
                break;

            case SportType.eventLongJump:
                returnValue = 12;
                break;

            case SportType.eventJavelinThrow:
                returnValue = 120;
                break;

            case SportType.event110meterHurdles:
                returnValue = 10;
                break;

            case SportType.event100meterSwim:
                returnValue = 18;
                break;

            case SportType.eventWeightLifting:
                returnValue = 900;
                break;

            default:
                Debug.LogError("There is not event run to game points conversions for the sport of type: " + _sportType.ToString());
                break;

        }
        return returnValue;
    }

    /// <summary>
    /// Checks a Game.Medals award by the users score after they finish a game.
    /// </summary>
    /// <param name="_record"> Their score.</param>
    /// <param name="_sportType"> The sport type to base the award on.</param>
    /// <returns></returns>
    /// check if new record is best record
    /// check if new record is best silver record
    /// check if new record is best bronze record
    public Medals GetSportMedal(float _record, SportType _sportType) {

        Medals medal = Medals.NONE;

		// A zero or negative result never wins a medal, which is how an unfinished or failed run
		// is kept out.
		if(_record > 0) {

			// Thresholds are tried from gold down, and equal counts as meeting one. E.g. a 100 m
			// run of 10.5 s misses gold (9.85) and gets silver.
			if (IsBestRecord(_sportType, GetTimeForGold(_sportType), _record, true)) {
				medal = Medals.GOLD;
			}
			else if (IsBestRecord(_sportType, GetTimeForSilver(_sportType), _record, true)) {
				medal = Medals.SILVER;
			}
			else if (IsBestRecord(_sportType, GetTimeForBronze(_sportType), _record, true)) {
				medal = Medals.BRONZE;
			}
		}

        return medal;
    }

    public int GetSportCoins(SportType _sportType, Medals _medal) {
        int coins = 0;

        // Single events and the NONE mode use a flat 1/2/3. The championship modes go through the
        // per-sport tables, and only those have a ChampionshipFinish entry (10/15/20).
        if( (App.Instance.game.gameMode == GameType.SINGLE_SPORT) || (App.Instance.game.gameMode == GameType.NONE) ) {
            // Medals.NONE matches no case and earns 0 coins.
            switch (_medal) {
                case Medals.BRONZE: coins =  1; break;
                case Medals.SILVER: coins =  2; break;
                case Medals.GOLD: coins =  3; break;
            }
        }
        else {
            switch (_medal) {
                case Medals.BRONZE: coins = GetCoinsForBronze(_sportType); break;
                case Medals.SILVER: coins = GetCoinsForSilver(_sportType); break;
                case Medals.GOLD: coins = GetCoinsForGold(_sportType); break;
            }
        }

        return coins;
    }

    private int GetCoinsForBronze(SportType _sportType) {
        int returnValue = 0;
        switch (_sportType) {
            case SportType.event100meterRace:
                returnValue = 1;
                break;

            case SportType.eventLongJump:
                returnValue = 1;
                break;

            case SportType.eventJavelinThrow:
                returnValue = 1;
                break;

            case SportType.event110meterHurdles:
                returnValue = 1;
                break;

            case SportType.event100meterSwim:
                returnValue = 1;
                break;

            case SportType.eventWeightLifting:
                returnValue = 1;
                break;

            case SportType.ChampionshipFinish:
                returnValue = 10;                
                break;

            default:
                Debug.LogError("Unknow sport type to give coins : " + _sportType.ToString());
                break;
        }
        return returnValue;
    }

    private int GetCoinsForSilver(SportType _sportType) {
        int returnValue = 0;
        switch (_sportType) {
            case SportType.event100meterRace:
                returnValue = 2;
                break;

            case SportType.eventLongJump:
                returnValue = 2;
                break;

            case SportType.eventJavelinThrow:
                returnValue = 2;
                break;

            case SportType.event110meterHurdles:
                returnValue = 2;
                break;

            case SportType.event100meterSwim:
                returnValue = 2;
                break;

            case SportType.eventWeightLifting:
                returnValue = 2;
                break;

            case SportType.ChampionshipFinish:
                returnValue = 15;
                break;

            default:
                Debug.LogError("Unknow sport type to give coins: " + _sportType.ToString());
                break;
        }
        return returnValue;
    }

    private int GetCoinsForGold(SportType _sportType) {
        int returnValue = 0;
        switch (_sportType) {
            case SportType.event100meterRace:
                returnValue = 3;
                break;

            case SportType.eventLongJump:
                returnValue = 3;
                break;

            case SportType.eventJavelinThrow:
                returnValue = 3;
                break;

            case SportType.event110meterHurdles:
                returnValue = 3;
                break;

            case SportType.event100meterSwim:
                returnValue = 3;
                break;

            case SportType.eventWeightLifting:
                returnValue = 3;
                break;

            case SportType.ChampionshipFinish:
                returnValue = 20;
                break;

            default:
                Debug.LogError("Unknow sport type to give coins: " + _sportType.ToString());
                break;
        }
        return returnValue;
    }

    /// <summary>
    /// Game Balance: Returns the benchmark for wining a bronze medal, which is the qualify mark
    /// of the sport (14.5 in the 100m race).
    /// </summary>
    /// <param name="_sportType"></param>
    /// <returns>the score to base the BRONZE medal for this game off of.</returns>
    public float GetTimeForBronze(SportType _sportType)
    {        
        // Bronze has no table of its own; changing a qualify mark changes bronze too.
        float returnValue = GetQualifyMarks(_sportType);
        
        return returnValue;
    }

    /// <summary>
    /// Game Balance: Returns he benchmark for wining a silver medal will clear a 10.5 benchmark
    /// in the 100m race.
    /// </summary>
    /// <param name="_sportType"></param>
    /// <returns>the score to base the SILVER medal for this game off of.</returns>
    public float GetTimeForSilver(SportType _sportType)
    {
        float returnValue = 0;
        switch (_sportType)
        {
            case SportType.event100meterRace:
                returnValue = 10.5f;
                break;

            case SportType.eventLongJump:
                returnValue = 7.75f;
                break;

            case SportType.eventJavelinThrow:
                returnValue = 80;
                break;

            case SportType.event110meterHurdles:
                returnValue = 14;
                break;

            case SportType.event100meterSwim:
                returnValue = 24.5f;
                break;

            case SportType.eventWeightLifting:
                returnValue = 700;
                break;

            case SportType.ChampionshipFinish:
                returnValue = 0;
                break;

            default:
                Debug.LogError("Unknow sport type to get time : " + _sportType.ToString());
                break;

        }
        return returnValue;
    }

    /// <summary>
    /// Game Balance: Returns he benchmark for wining a gold medal will clear a 9.85 benchmark
    /// in the 100m race.
    /// </summary>
    /// <param name="_sportType"></param>
    /// <returns>the score to base the GOLD medal for this game off of.</returns>
    public float GetTimeForGold(SportType _sportType)
    {
        // Gold values are also the divisor in GetSportPoints, so a 0 here for an event would
        // divide by zero there.
        float returnValue = 0;
        switch (_sportType)
        {
            case SportType.event100meterRace:
                returnValue = 9.85f;
                break;

            case SportType.eventLongJump:
                returnValue = 8.50f;
                break;

            case SportType.eventJavelinThrow:
                returnValue = 90f;
                break;

            case SportType.event110meterHurdles:
                returnValue = 12.5f;
                break;

            case SportType.event100meterSwim:
                returnValue = 22.15f;
                break;

            case SportType.eventWeightLifting:
                returnValue = 810;
                break;
           
            case SportType.ChampionshipFinish:
                returnValue = 0;
                break;

            default:
                Debug.LogError("Unknow sport type to get time : " + _sportType.ToString());
                break;

        }
        return returnValue;
    }

    public string GetUnitForSport(SportType _sportType)
    {
        // Keys are localisation ids, not text shown on screen. Unknown sports give an empty
        // string.
        string returnValue = string.Empty;
        switch (_sportType)
        {
            case SportType.event100meterRace:
                returnValue = LocalizationManager.getInstance().GetText("s");
                break;

            case SportType.eventLongJump:
                returnValue = LocalizationManager.getInstance().GetText("m");
                break;

            case SportType.eventJavelinThrow:
                returnValue = LocalizationManager.getInstance().GetText("m");
                break;

            case SportType.event110meterHurdles:
                returnValue = LocalizationManager.getInstance().GetText("s");
                break;

            case SportType.event100meterSwim:
                returnValue = LocalizationManager.getInstance().GetText("s");
                break;

            case SportType.eventWeightLifting:
                returnValue = LocalizationManager.getInstance().GetText("kg");
                break;

            default:
                Debug.LogError("Unknow sport type to get units: " + _sportType.ToString());
                break;

        }
        return returnValue;
    }

    public int GetCoinsToRetry(SportType _sportType)
    {
        // The cost grows by 5 for each event in the championship order, from 5 up to 30.
        int returnValue = 0;
        switch (_sportType)
        {
            case SportType.event100meterRace:
                returnValue = 5;
                break;

            case SportType.eventLongJump:
                returnValue = 10;
                break;

            case SportType.eventJavelinThrow:
                returnValue = 15;
                break;

            case SportType.event110meterHurdles:
                returnValue = 20;
                break;

            case SportType.event100meterSwim:
                returnValue = 25;
                break;

            case SportType.eventWeightLifting:
                returnValue = 30;
                break;

            default:
                Debug.LogError("Unknow sport type to get coins to retry : " + _sportType.ToString());
                break;

        }
        return returnValue;
    }

    /// <summary>
    /// Returns true if the values is of a type that would be bigger if the user were to preform better
    /// and false if the value is of a type that is smaller to here they preform better.
    /// </summary>
    /// <param name="_sportType">The sport to reference.</param>
    /// <param name="_oldValue">The record benchmark to refrence.</param>
    /// <param name="_newValue">The record score taken from the user after they finish the game.</param>
    /// <param name="equal">Consider the situation when the new record is equal to the old one.</param>
    /// <returns>True if the user got a better score then the reference.</returns>
    public bool IsBestRecord(SportType _sportType, float _oldValue, float _newValue, bool equal = false)
    {
        // Timed events (the races and swim) are better when lower; long jump, javelin and weight
        // lifting are better when higher. The order of the arguments matters.
        bool isBestRecord = false;
        switch (_sportType)
        {
            case SportType.event100meterRace:
                if (equal)
                {
                    // equal=true lets a result that matches the threshold count; medal checks use
                    // it, while world records need a strict win.
                    isBestRecord =  _newValue <= _oldValue;
                }
                else
                {
                    isBestRecord =  _newValue < _oldValue;
                }
                break;

            case SportType.eventLongJump:
                if (equal)
                {
                    isBestRecord = _newValue >= _oldValue;
                }
                else
                {
                    isBestRecord =  _newValue > _oldValue;
                }
                break;

            case SportType.eventJavelinThrow:
                if (equal)
                {
                    isBestRecord = _newValue >= _oldValue;
                }
                else
                {
                    isBestRecord = _newValue > _oldValue;
                }
                break;

            case SportType.event110meterHurdles:
                if (equal)
                {
                    isBestRecord = _newValue <= _oldValue;
                }
                else
                {
                    isBestRecord = _newValue < _oldValue;
                }
                break;

            case SportType.event100meterSwim:
                if (equal)
                {
                    isBestRecord = _newValue <= _oldValue;
                }
                else
                {
                    isBestRecord = _newValue < _oldValue;
                }
                break;

            case SportType.eventWeightLifting:
                if (equal)
                {
                    isBestRecord = _newValue >= _oldValue;
                }
                else
                {
                    isBestRecord = _newValue > _oldValue;
                }
                break;

            default:
                Debug.LogError("There is not event run to game points conversions for the sport of type: " + _sportType.ToString());
                break;

        }
        return isBestRecord;
    }

    /// <summary>
    /// Gets the initial value that the sport type has. For example, the initial value of a race 
    /// is a very large number because the lesser the time it has the better.
    /// </summary>
    /// <param name="_sportType">The sport type to reverence</param>
    /// <returns>The intial value that the sport would have if IsBestRecord would consider it a bad score, for example,
    /// javelin's initial value is the smallest imaginable number for IsBestRecord.</returns>
    public float InitialSportValue(SportType _sportType) {
        // A starting value that any real result beats under IsBestRecord. Sports not listed give 0
        // and log an error.
        float returnValue = 0;
        switch (_sportType)
        {
            case SportType.event100meterRace:
                returnValue = float.MaxValue;
                break;

            case SportType.eventLongJump:
                returnValue = float.MinValue;
                break;

            case SportType.eventJavelinThrow:
                returnValue = float.MinValue;
                break;

            case SportType.event110meterHurdles:
                returnValue = float.MaxValue;
                break;

            case SportType.event100meterSwim:
                returnValue = float.MaxValue;
                break;

            case SportType.eventWeightLifting:
                returnValue = float.MinValue;
                break;

            default:
                Debug.LogError("There is not initial value for this type of sport: " + _sportType.ToString());
                break;

        }
        return returnValue;
    }
    #endregion

    /// <summary>
    /// Grabs the current world records from the server for any game of sport. These records are used
    /// to submit new records they the user achieves.
    /// 
    /// Invokes <see cref="Game.OnWorldRecordsUpdate"/> when the records have been updated from the server.
    /// </summary>
    /// <returns>A pausable enumeration.</returns>
    public IEnumerator InitializeWorldRecords() {
        // Without a connection nothing is fetched and the event does not fire, so listeners keep
        // whatever records they had.
        yield return App.Instance.StartCoroutine(NetworkStatus.Instance.ConnectivityStateCheck());
        if (NetworkStatus.Instance.HasConnection) {
            ParseQuery<WorldRecordsData> query = new ParseQuery<WorldRecordsData>();
            yield return App.Instance.StartCoroutine(query.GetAll());

            // An empty server result also leaves the cached records alone and fires no update.
            if (query.ParseObjectsContainer.Count > 0) {
                foreach (WorldRecordsData worldRecord in query.ParseObjectsContainer) {
                    // Records are keyed by sport; a later server row for the same sport overwrites
                    // an earlier one.
                    if (!worldRecords.ContainsKey(worldRecord.sportType)) {
                        worldRecords.Add(worldRecord.sportType, worldRecord);
                    }
                    else {
                        worldRecords[worldRecord.sportType] = worldRecord;
                    }
                }
                
                if (OnWorldRecordsUpdate != null) {
                    OnWorldRecordsUpdate(worldRecords);
                }
            }
            
        }
    }

    /// <summary>
    /// Checks the new value of a sport type against the one previous to see if the new value
    /// would be considered a world record. If this value is considered a world record for that
    /// sport type, the method begins the proceess that submits the new reocrd to the server.
    /// </summary>
    /// <param name="_newRecord">The new value to evaluate on.</param>
    /// <param name="_sportType">The sport type to evaluate on.</param>
    /// <returns></returns>
    public void AddIfBestRecord(float _newRecord, SportType _sportType) {
        // A zero result is never sent as a record.
        if (_newRecord != 0) {
            // Checked first against the local cache, or against the starting value if there is
            // none. WorldRecordTest checks again against the server before writing.
            float newReverenceRecord = InitialSportValue(_sportType);
            if (worldRecords.ContainsKey(_sportType)) {
                newReverenceRecord = worldRecords[_sportType].record;
            }

            // A strict comparison, so matching the current world record does not replace it.
            if (App.Instance.game.IsBestRecord(_sportType, newReverenceRecord, _newRecord)) {

                // Assumes a local user is loaded; GetUser returns null when none is.
                RetroOlimpicUser user = App.Instance.GetUser();
                WorldRecordsData newRecord = new WorldRecordsData() {
                    sportType = _sportType,
                    record = _newRecord,
                    userCountry = user.country,
                    userName = user.username
                };

                App.Instance.StartCoroutine(WorldRecordTest(newRecord));
            }
        }
    }


    /// <summary>
    /// Intakes and checks if the world record provided in the parameter is indeed the best world record for a given sport.
    /// This method is called when ever the user preforms a sport better then they have before.
    /// </summary>
    /// <param name="_newWorldRecord">The record to eveluate</param>
    /// <returns></returns>
    private IEnumerator WorldRecordTest(WorldRecordsData _newWorldRecord) {
        yield return App.Instance.StartCoroutine(NetworkStatus.Instance.ConnectivityStateCheck());
        if (NetworkStatus.Instance.HasConnection) {
            // Fetching again first narrows the window in which another player's newer record gets
            // overwritten.
            yield return App.Instance.StartCoroutine(App.Instance.game.InitializeWorldRecords());

            ParseObject<WorldRecordsData> parseWorldRecord = new ParseObject<WorldRecordsData>();
            bool beatten = false;


            // A sport that the fresh query held is checked against the server's record; a sport
            // with no record on the server gets this one created.
            if(worldRecords.ContainsKey(_newWorldRecord.sportType)) {
                yield return ParseRestApi.Instance.StartCoroutine(parseWorldRecord.Get(worldRecords[_newWorldRecord.sportType].objectId));

                if (parseWorldRecord.ParseObjectContainer != null) {          
                    if(App.Instance.game.IsBestRecord(_newWorldRecord.sportType, parseWorldRecord.ParseObjectContainer.record, _newWorldRecord.record)) {
                        Debug.Log("WORLD RECORD UPDATED: ");
                        yield return App.Instance.StartCoroutine(parseWorldRecord.Update(_newWorldRecord, parseWorldRecord.ParseObjectContainer.objectId));
                        beatten = true;
                    }
                }
                else if (parseWorldRecord.ParseObjectContainer == null && !parseWorldRecord.result.Error) {
                    Debug.Log("WORLD RECORD ADDED");
                    yield return App.Instance.StartCoroutine(parseWorldRecord.Create(_newWorldRecord));
                    beatten = true;
                }
            } else {
                Debug.Log("WORLD RECORD ADDED");
                yield return App.Instance.StartCoroutine(parseWorldRecord.Create(_newWorldRecord));
                beatten = true;
            }

            // The local cache takes the new value only when it was written to the server.
            if(beatten && worldRecords.ContainsKey(_newWorldRecord.sportType)) {
                worldRecords[_newWorldRecord.sportType] = _newWorldRecord;
            }
            else if(beatten) {
                worldRecords.Add(_newWorldRecord.sportType, _newWorldRecord);
            }

            // The event fires only after a successful server update or create.
            if(beatten) {
                Debug.Log("BEATTEN:" + _newWorldRecord.record);
                if (OnWorldRecordBeat != null) {
                    OnWorldRecordBeat(_newWorldRecord);
                }
            }
        }
    }

    /// <summary>
    /// Enumeration representing the world records for a given game.
    /// </summary>
    public enum SportType {
        /// <summary>
        /// The list order and the values here are separate: championship order comes from the
        /// constructor, not from this enum.
        /// </summary>
        event100meterRace, eventLongJump, event110meterHurdles, eventJavelinThrow, event100meterSwim, eventWeightLifting, ChampionshipFinish, None
    }

    /// <summary>
    /// Enumeration representing the current ranking medals that a user has earned.
    /// </summary>
    public enum Medals {
        BRONZE, SILVER, GOLD, NONE
    }

    /// <summary>
    /// Enumeration representing the state that a given challenge is currently in. Loosely refrences Challenge.cs
    /// </summary>
    public enum ChallengeState {
        OWNER_PLAYS, CHALLENGED_PLAYER_PLAYS, CANCELLED
    }

    /// <summary>
    /// Enumeration representing the game modes that the game can be played.
    /// </summary>
    public enum GameType {
        CHAMPIONSHIP, SINGLE_SPORT, ONLINE_CHAMPIONSHIP, NONE
    }

    #region SoundManager
    /// <summary>
    /// Performs the music player's Play method.
    /// </summary>
    /// <param name="_option">The index of the audio clip to play.</param>
    public void PlayMusic(int _option)
    {
        // The player is looked up lazily by the name MusicContainer and cached; a missing player
        // only logs.
        if(musicSource == null)
        {
            GameObject musicContainer = GameObject.Find("MusicContainer");
            if(musicContainer!=null)
            {
                musicSource = musicContainer.GetComponent<MusicPlayer>();
            }
        }

        if(musicSource !=null)
        {
            musicSource.Play(_option);
        }
        else
        {
            Debug.Log("MusicPlayerNotFound");
        }
    }


    /// <summary>
    /// Performs the music player's Play method.
    /// </summary>
    /// <param name="_option">The index of the audio clip to play.</param>
    public void PlayMusic(int _option, bool _playIfAlreadyPlaying)
    {
        if (musicSource == null)
        {
            GameObject musicContainer = GameObject.Find("MusicContainer");
            if (musicContainer != null)
            {
                musicSource = musicContainer.GetComponent<MusicPlayer>();
            }
        }

        if (musicSource != null)
        {
            musicSource.Play(_option, _playIfAlreadyPlaying);
        }
        else
        {
            Debug.Log("MusicPlayerNotFound");
        }
    }

    /// <summary>
    /// Performs the music player's Toggle volume method.
    /// </summary>
    public void ToggleMusic()
    {
        // The player is looked up on the first call, as in MusicOff and MusicLoop.
        if(musicSource == null)
        {
            FindMusicObject();
        }
        if(musicSource != null)
        {
            musicSource.ToggleVolume();
        }
    }

    /// <summary>
    /// Performs the music player's MusicOff method.
    /// </summary>
    public void MusicOff()
    {
        if (musicSource == null)
        {
            FindMusicObject();
        }
        if (musicSource != null)
        {
            musicSource.MusicOff();
        }
    }

    /// <summary>
    /// Performs the music player's ConfigureLooping method.
    /// </summary>
    /// <param name="_option">The looping configutarion.</param>
    public void MusicLoop(bool _option)
    {
        if (musicSource == null)
        {
            FindMusicObject();
        }
        if (musicSource != null)
        {
            musicSource.ConfigureLooping(_option);
        }
    }

    /// <summary>
    /// Obtains the music player.
    /// </summary>
    private void FindMusicObject()
    {
        GameObject musicContainer = GameObject.Find("MusicContainer");
        if (musicContainer != null)
        {
            musicSource = musicContainer.GetComponent<MusicPlayer>();
        }
    }
    #endregion
}
