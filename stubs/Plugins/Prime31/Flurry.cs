// Plain stand-in for the Prime31 Flurry analytics plugin bindings (Android and iOS): nothing is sent;
// each call is logged.
using UnityEngine;

public class FlurryAndroid
{
    public static void onStartSession(string apiKey) { Debug.Log("FlurryAndroid.onStartSession"); }
    public static void onEndSession() { Debug.Log("FlurryAndroid.onEndSession"); }
}

public class FlurryBinding
{
    public static void logEvent(string eventName, bool isTimed) { Debug.Log("FlurryBinding.logEvent(" + eventName + ", " + isTimed + ")"); }
}
