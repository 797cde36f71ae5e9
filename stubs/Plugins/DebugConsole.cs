// Plain stand-in for the DebugConsole script (an on-screen log console): nothing is drawn; what it is
// given is printed through Debug.
using UnityEngine;

public class DebugConsole : MonoBehaviour
{
    public static bool IsOpen { get; set; }

    public static void Log(object message) { Debug.Log(message); }
    public static void LogWarning(object message) { Debug.LogWarning(message); }
    public static void LogError(object message) { Debug.LogError(message); }
}
