using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts a test from a clean engine, a fresh save folder and the host's prefabs and scenes. Offline,
/// the backend address is a closed loopback port, so the network probe fails and nothing goes online.
/// </summary>
static class GameHost
{
    public const string Offline = "http://127.0.0.1:9/";

    /// <summary>The backend's address from the host's settings, read before any Start replaces it.</summary>
    public static readonly string Online = Host.ParseUrl;

    static GameHost() { }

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

    /// <summary>A user name of its own for a test, as the backend is shared.</summary>
    public static string NewName() { return "t" + Path.GetRandomFileName().Replace(".", ""); }

    /// <summary>Whether the named object is active.</summary>
    public static bool Shown(string name) { return GameObject.Find(name) != null; }

    /// <summary>The text of the named active object.</summary>
    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<exSpriteFont>().text;
    }

    /// <summary>Runs a coroutine on the given script (the App by default) and frames until it ends.</summary>
    public static void Run(IEnumerator routine, MonoBehaviour on = null)
    {
        bool done = false;
        (on ?? App.Instance).StartCoroutine(Then(routine, () => done = true));
        Assert.True(Engine.RunUntil(() => done, 3000), "the coroutine did not end");
    }

    static IEnumerator Then(IEnumerator routine, Action end)
    {
        yield return routine;
        end();
    }
}
