// Plain stand-in for the Prime31 Facebook plugin (FacebookBinding, Facebook, FacebookManager, HTTPVerb)
// and its demo helper ResultLogger: there is no Facebook session and a login never succeeds, so the
// manager's events never fire; a graph request answers at once with the error "Facebook is not
// available". Each call is logged.
using System;
using UnityEngine;

namespace Prime31
{
    public enum HTTPVerb { GET = 0 }

    public class FacebookBinding
    {
        public static void init(string appId) { Debug.Log("FacebookBinding.init(" + appId + ")"); }
        public static bool isSessionValid() { return false; }
        public static void loginWithRequestedPermissions(string[] permissions)
        {
            Debug.Log("FacebookBinding.loginWithRequestedPermissions(" + string.Join(", ", permissions) + "): Facebook is not available");
        }
        public static void logout() { Debug.Log("FacebookBinding.logout"); }
    }

    public class Facebook
    {
        const string NotAvailable = "Facebook is not available";
        static readonly Facebook m_Instance = new Facebook();

        public static Facebook instance { get { return m_Instance; } }

        public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
        {
            Debug.Log("Facebook.graphRequest(" + path + ", " + verb + "): " + NotAvailable);
            completionHandler(NotAvailable, null);
        }

        public void getFriends(Action<string, object> completionHandler)
        {
            Debug.Log("Facebook.getFriends: " + NotAvailable);
            completionHandler(NotAvailable, null);
        }
    }

#pragma warning disable 67 // no session, so the events are never raised
    public class FacebookManager : MonoBehaviour
    {
        public static event Action loginSucceededEvent;
        public static event Action sessionInvalidatedEvent;
        public static event Action<object> customRequestReceivedEvent;
    }
#pragma warning restore 67

    public static class ResultLogger
    {
        public static void logObject(object result) { Debug.Log(result); }
    }
}
