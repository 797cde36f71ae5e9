/*
 * Polls a test URL in a loop to track whether the network is reachable, and raises
 * coroutine-returning events when that state changes. Start launches ConnectivityTestLoop, which
 * runs ConnectivityStateCheck and then waits timeBetweenEachCheck seconds. The check waits for
 * TestConnection, which sets networkState from the request's error. It then compares HasConnection
 * with the last reported value held in previousFullyConnected. The singleton is created on demand
 * and kept across scene loads.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Network status.
/// </summary>
public class NetworkStatus : MonoBehaviour {
    public delegate IEnumerator connectionLost();
    public event connectionLost connectionLostEvent;
    public delegate IEnumerator connectionRecovered();
    public event connectionRecovered connectionRecoveredEvent;
    public float timeBetweenEachCheck = 5.0f;
    public bool simulateLostConnection = false;
    /// <summary>
    /// Any request that completes without an error counts as connected.
    /// </summary>
    public static string TestUrl = "http://www.google.com";

    private bool IsFullyConnected { get { return HasConnection; } }

    /// <summary>
    /// Checks if the device has connection.
    /// </summary>
    /// <value>
    /// <c>true</c> if this device has connection; otherwise, <c>false</c>.
    /// </value>
    public bool HasConnection { get {
            // While simulateLostConnection is set, checks see no connection, so the next check
            // fires the lost event.
            if(simulateLostConnection == true) {
                return false;
            }
            return networkState;
        }
    }
    public bool HasGameCenter { get {
            return true;
        }
    }

    /// <summary>
    /// Starts false, so a first successful test fires connectionRecoveredEvent, while a first
    /// failure fires nothing.
    /// </summary>
    private bool previousFullyConnected = false;
    private bool networkState = false;

    private bool firstTime = false;

    private static NetworkStatus instance = null;
    private static bool notInstance = false;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>
    /// The instance.
    /// </value>
    public static NetworkStatus Instance {
        get {
            // Creates a GameObject named after the type on first access and adds this component to
            // it.
            if(instance == null && !notInstance) {
                GameObject networkStatus = new GameObject(typeof(NetworkStatus).ToString());
                instance = networkStatus.AddComponent<NetworkStatus>();
            }
            return instance;
        }
    }

    public void OnApplicationQuit() {
        // Cleared on quit, so a later Instance access creates a new object.
        instance = null;
    }

    public void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    public void Start() {
        StartCoroutine(ConnectivityTestLoop());
    }

    public void Update() {
        if (Application.isEditor) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                // In the editor the state flips each time Escape is pressed. The next
                // connectivity test overwrites it again.
                networkState = !networkState;
            }
        }
    }

    public IEnumerator ConnectivityTestLoop()
    {
        while(true)
        {
            yield return StartCoroutine(ConnectivityStateCheck());
            // The wait starts only after the test finishes, so the period is the request time plus
            // timeBetweenEachCheck, e.g. 1 s + 5 s = 6 s.
            yield return new WaitForSeconds(timeBetweenEachCheck);
        }
    }

    public IEnumerator ConnectivityStateCheck()
    {
        yield return StartCoroutine(TestConnection());
        if (networkState && !HasGameCenter) {
            if (!firstTime) {
                firstTime = true;
            }
        }
        // Events fire only when the state changes, not on every check.
        if (previousFullyConnected != IsFullyConnected)
        {
            previousFullyConnected = IsFullyConnected;
            if (previousFullyConnected)
            {
                connectionRecoveryMethod();
            }
            else
            {
                connectionLostMethod();
            }
        }
    }

    public IEnumerator TestConnection() {
        WWW request = new WWW(TestUrl);
        Debug.Log("Created request");
        // Yielding the WWW suspends until the request completes.
        yield return request;
        if (request.error != null) {
            networkState = false;
        } else {
            networkState = true;
        }
    }
    
    private void connectionLostMethod()
    {
        if (connectionLostEvent != null)
        {
            // Each handler's coroutine is started, not only the last one's.
            foreach (connectionLost handler in connectionLostEvent.GetInvocationList())
            {
                StartCoroutine(handler());
            }
        }
    }
    
    
    private void connectionRecoveryMethod()
    {
        if (connectionRecoveredEvent != null)
        {
            // Each handler's coroutine is started, not only the last one's.
            foreach (connectionRecovered handler in connectionRecoveredEvent.GetInvocationList())
            {
                StartCoroutine(handler());
            }
        }
    }
}
