using System.IO;
using UnityEngine;

/// <summary>
/// Starts a test from a clean engine, a fresh save folder and the host's prefabs and scenes. Offline,
/// the backend address is a closed loopback port, so the network probe fails and nothing goes online.
/// </summary>
static class GameHost
{
    public const string Offline = "http://127.0.0.1:9/";

    /// <summary>dataPath: the save folder of an earlier start, to start again on its saves.</summary>
    public static void Start(string parseUrl = Offline, string dataPath = null)
    {
        Engine.Reset();
        Application.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "athletics-tests", Path.GetRandomFileName());
        Host.ParseUrl = parseUrl;
        Host.Setup();
    }

    /// <summary>Starts offline on the main menu, with the local player loaded.</summary>
    public static RetroOlimpicUser MainMenu()
    {
        Start();
        Engine.LoadScene("MainMenu");
        Engine.RunUntil(() => App.Instance.GetUser() != null, 120);
        return App.Instance.GetUser();
    }

    /// <summary>The text of the named active object.</summary>
    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<exSpriteFont>().text;
    }
}
