/*
 * Reports a sport score to a Game Center leaderboard through GameCenterBinding.
 * Blackboard.Instance.freeVersion chooses between the full and the free set of leaderboard IDs.
 * Both arrays are read by position, so each index from 0 to 5 has to name the same sport in both.
 */
using UnityEngine;

public class CustomGameCenterManager {

    public static string[] leaderBoardsID = { "100_metres", "longJump", "110_hurdles", "javelineThrow","50_freestyle", "weightlifting"};
    public static string[] leaderBoardsIDFree = { "100_metresFree", "longJumpFree", "110_hurdlesFree", "javelineThrowFree",
                                                   "50_freestyleFree", "weightliftingFree"};

    public static void SubmitScoresToGameCenter(Game.SportType _event, float _score) {
        Debug.Log("Starting uploading to Gamecenter. Leadeboard:" + _event.ToString());
        string[] leaderBoardsIDToUse;

        if(Blackboard.Instance.freeVersion) {
            leaderBoardsIDToUse = leaderBoardsIDFree;
        } else {
            leaderBoardsIDToUse = leaderBoardsID;
        }
        // Timed and distance sports are reported in thousandths through
        // LeaderboardsFloatDataConversor. Weightlifting is the float truncated to an int, and any
        // other sport type reports nothing.
        switch(_event) {
            case Game.SportType.event100meterRace:
                Debug.Log("GameCenter Upload Score: " + LeaderboardsFloatDataConversor(_score));
                GameCenterBinding.reportScore(LeaderboardsFloatDataConversor(_score), leaderBoardsIDToUse[0]);
                break;
            case Game.SportType.event100meterSwim:
                Debug.Log("GameCenter Upload Score: " + LeaderboardsFloatDataConversor(_score));
                GameCenterBinding.reportScore(LeaderboardsFloatDataConversor(_score), leaderBoardsIDToUse[4]);
                break;
            case Game.SportType.event110meterHurdles:
                Debug.Log("GameCenter Upload Score: " + LeaderboardsFloatDataConversor(_score));
                GameCenterBinding.reportScore(LeaderboardsFloatDataConversor(_score), leaderBoardsIDToUse[2]);
                break;
            case Game.SportType.eventJavelinThrow:
                Debug.Log("GameCenter Upload Score: " + LeaderboardsFloatDataConversor(_score));
                GameCenterBinding.reportScore(LeaderboardsFloatDataConversor(_score), leaderBoardsIDToUse[3]);
                break;
            case Game.SportType.eventLongJump:
                Debug.Log("GameCenter Upload Score: " + LeaderboardsFloatDataConversor(_score));
                GameCenterBinding.reportScore(LeaderboardsFloatDataConversor(_score), leaderBoardsIDToUse[1]);
                break;
            case Game.SportType.eventWeightLifting:
                Debug.Log("GameCenter Upload Score: " + _score);
                GameCenterBinding.reportScore((int) _score, leaderBoardsIDToUse[5]);
                break;
        }
    }

    /// <summary>
    /// Scales by 1000 and truncates toward zero: 10.25 gives 10250, and 12.3456 gives about
    /// 12345.6, which becomes 12345.
    /// </summary>
    private static int LeaderboardsFloatDataConversor(float _scoreToConvert) {
        _scoreToConvert *= 1000;
        return (int) _scoreToConvert;
    }
}
