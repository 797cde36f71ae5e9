// The host: plays the Unity editor's part. Unity loads scenes and prefabs made in its editor; here they
// are built in code, with blank placeholder art and the few values a scene holds.
using System;
using UnityEngine;

public static partial class Host
{
	// Settings: environment variables with loopback defaults matching stubs/parse-server.
	public static string ParseUrl = Setting("PARSE_URL", "http://127.0.0.1:1337/parse/");
	public static string ParseAppId = Setting("PARSE_APP_ID", "athletics-app");
	public static string ParseRestKey = Setting("PARSE_REST_KEY", "athletics-rest");

	static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	/// <summary>
	/// Points the network probe at the backend and hands the engine the prefabs the code loads by name
	/// and the scenes it loads: one call per scene group (each group in its own file of this class).
	/// </summary>
	public static void Setup()
	{
		NetworkStatus.TestUrl = ParseUrl + "health";
		ParseRestApi parseRestApi = Engine.BuildPrefab(() =>
		{
			ParseRestApi api = new GameObject("ParseRestApi").AddComponent<ParseRestApi>();
			api.baseUrl = ParseUrl;
			api.applicationId = ParseAppId;
			api.restApiKey = ParseRestKey;
			return api.gameObject;
		}).GetComponent<ParseRestApi>();
		Engine.RegisterPrefab("Blackboard", Engine.BuildPrefab(() =>
		{
			Blackboard blackboard = new GameObject("Blackboard").AddComponent<Blackboard>();
			blackboard.parseRestApi = parseRestApi;
			blackboard.parseFileName = "localUser";
			return blackboard.gameObject;
		}));
		Menus();
		SportEvents();
		Multiplayer();
	}
}
