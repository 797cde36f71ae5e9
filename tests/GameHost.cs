using System.IO;
using UnityEngine;

/// <summary>
/// Starts a test from a clean engine, a fresh save folder and the host's prefabs and scenes. Offline,
/// the backend address is a closed loopback port, so the network probe fails and nothing goes online.
/// </summary>
static class GameHost
{
    public const string Offline = "http://127.0.0.1:9/";

    public static void Start(string parseUrl = Offline)
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "athletics-tests", Path.GetRandomFileName());
        Host.ParseUrl = parseUrl;
        Host.Setup();
    }
}
