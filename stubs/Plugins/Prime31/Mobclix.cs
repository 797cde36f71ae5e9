// Plain stand-in for the Prime31 Mobclix ad plugin bindings (Android and iOS): no ads are shown; each
// call is logged.
using UnityEngine;

public class MobclixAndroid
{
    public static void requestAndDisplayFullScreenAd() { Debug.Log("MobclixAndroid.requestAndDisplayFullScreenAd"); }
}

public class MobclixBinding
{
    public static void hideBanner(bool hide) { Debug.Log("MobclixBinding.hideBanner(" + hide + ")"); }
}
