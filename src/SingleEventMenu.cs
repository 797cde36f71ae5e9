/*
 * Runs the single-sport event selection menu. Awake wires each event slate's button, hides the
 * Game Center buttons, sets the game mode to SINGLE_SPORT and starts the menu music. Start fills
 * each slate's personal and world record as soon as a user exists, either immediately or when App
 * raises its player-initialized event. Start also launches a world record fetch whose update event
 * refreshes the world record column. Choosing an event or going back loads another scene and calls
 * Unsiscribe.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleEventMenu : MonoBehaviour
{
    public GameObject events;
    public SpriteButton back;
    public SelectEventSlate[] sportEvents;
    public MeshButton[] gamecenterButons;

    /// <summary>
    /// Set in Start when a user already exists at that point.
    /// </summary>
    private bool loggin = false;

    private static Dictionary<string, int> ee;

    void Awake()
    {

        foreach (SelectEventSlate sp in sportEvents)
        {
            sp.GetComponent<MeshButton>().onTouch += EventButtonPressed;
        }
        // The Game Center buttons start hidden.
        foreach (MeshButton mb in gamecenterButons)
        {
            mb.gameObject.SetActiveRecursively(false);
        }

        back.onTouch += ButtonBack;

        //Set apropiate game mode
        App.Instance.game.gameMode = Game.GameType.SINGLE_SPORT;

        App.Instance.game.PlayMusic(0, false);
        App.Instance.game.MusicLoop(true);
    }

    void OnEnable()
    {
        App.Instance.game.OnWorldRecordsUpdate += WorldsRecordsUpdated;
    }

    /// <summary>
    /// Removes the slate, world record and player-initialized handlers; removing a handler that was
    /// never added does nothing. The back button handler is removed in OnDestroy instead.
    /// </summary>
    void Unsiscribe()
    {
        foreach (SelectEventSlate sp in sportEvents)
        {
            sp.GetComponent<MeshButton>().onTouch -= EventButtonPressed;
        }

        App.Instance.game.OnWorldRecordsUpdate -= WorldsRecordsUpdated;
        App.Instance.OnPlayerInitializedEvent -= PlayerInitialized;
    }

    /// <summary>
    /// Any current challenge is cleared, so events launched from this menu run without one.
    /// </summary>
    void Start()
    {
        if (App.Instance.GetUser() != null)
        {
            loggin = true;
            PlayerInitialized(App.Instance.GetUser());
        }
        else
        {
            App.Instance.OnPlayerInitializedEvent += PlayerInitialized;
        }

        StartCoroutine(App.Instance.game.InitializeWorldRecords());

        if (App.Instance.game.GetCurrentChallenge() != null)
        {
            App.Instance.game.SetCurrentChallenge(null);
        }
    }

    /// <summary>
    /// Logs the chosen sport through CustomFlurryManager, then loads the scene named after that
    /// sport.
    /// </summary>
    private void EventButtonPressed(DeviceInput input, MeshButton _sender)
    {
        App.Instance.game.OnWorldRecordsUpdate -= WorldsRecordsUpdated;
        CustomFlurryManager.SaveEvent(_sender.GetComponent<SelectEventSlate>().sportType);
        Application.LoadLevel(_sender.GetComponent<SelectEventSlate>().sportType.ToString());
        Unsiscribe();
    }

    private void ButtonBack(DeviceInput input, GameObject _sender)
    {
        foreach (SelectEventSlate sp in sportEvents)
        {
            sp.GetComponent<MeshButton>().onTouch -= EventButtonPressed;
        }
        Application.LoadLevel("MainMenu");
        Unsiscribe();

    }

    /// <summary>
    /// Chooses the free or full leaderboard ID list, then maps the button's object name to an index
    /// from 0 to 5. A name not in the switch shows nothing.
    /// </summary>
    private void GameCenterButtonPressed(DeviceInput input, MeshButton _sender)
    {
        string[] IDs;
        if (Blackboard.Instance.freeVersion)
            IDs = CustomGameCenterManager.leaderBoardsIDFree;
        else
            IDs = CustomGameCenterManager.leaderBoardsID;

        switch (_sender.name)
        {
            case "LeaderBoard_100m":

                GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.AllTime, IDs[0]);
                break;

            case "LeaderBoard_longJump":
                GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.AllTime, IDs[1]);
                break;

            case "LeaderBoard_110mHurdles":
                GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.AllTime, IDs[2]);

                break;

            case "LeaderBoard_javelineThrow":
                GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.AllTime, IDs[3]);
                break;

            case "LeaderBoard_50mswim":
                GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.AllTime, IDs[4]);
                break;

            case "LeaderBoard_weightlifting":
                GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.AllTime, IDs[5]);
                break;
        }


    }

    /***************************************************************/
    /*******     GAME CENTER     ***********************************/
    /***************************************************************/

    private void PlayerInitialized(RetroOlimpicUser user)
    {
        // For each slate, shows the user's best record and the stored world record. When the game
        // has no world record for that sport, null is passed instead.
        foreach (SelectEventSlate sp in sportEvents)
        {
            sp.SetPersonalRecord(user.GetBestRecord(sp.sportType));
            if (App.Instance.game.worldRecords.ContainsKey(sp.sportType))
            {
                sp.SetWorldRecord(App.Instance.game.worldRecords[sp.sportType]);
            }
            else
            {
                sp.SetWorldRecord(null);
            }
        }
    }

    void OnDestroy()
    {
        back.onTouch -= ButtonBack;
    }

    /// <summary>
    /// Same world record refresh as PlayerInitialized, driven by the fetch started in Start.
    /// </summary>
    void WorldsRecordsUpdated(Dictionary<Game.SportType, WorldRecordsData> _worldRecords)
    {
        foreach (SelectEventSlate sp in sportEvents)
        {
            if (_worldRecords.ContainsKey(sp.sportType))
            {
                sp.SetWorldRecord(_worldRecords[sp.sportType]);
            }
            else
            {
                sp.SetWorldRecord(null);
            }
        }
    }
}
