// Plain stand-in for the Prime31 Game Center plugin binding: Game Center is not available here and no
// player signs in; each call is logged.
using UnityEngine;

public enum GameCenterLeaderboardTimeScope { AllTime = 2 }

public class GameCenterBinding
{
    public static bool isGameCenterAvailable() { return false; }
    public static bool isPlayerAuthenticated() { return false; }

    public static void authenticateLocalPlayer() { Debug.Log("GameCenterBinding.authenticateLocalPlayer: Game Center is not available"); }

    public static void reportScore(long score, string leaderboardId)
    {
        Debug.Log("GameCenterBinding.reportScore(" + score + ", " + leaderboardId + ")");
    }

    public static void showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope timeScope, string leaderboardId)
    {
        Debug.Log("GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(" + timeScope + ", " + leaderboardId + ")");
    }
}
