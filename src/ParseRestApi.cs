using System;
using System.Collections;
using System.Text;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Client of the Parse REST API. One instance lives on the prefab that the Blackboard instantiates;
/// every request is a coroutine that fills the ParseResult it is given, on failure too.
/// WWW sends only GET and POST, so PUT and DELETE go as POST with "_method" in the JSON body.
/// </summary>
public class ParseRestApi : MonoBehaviour
{
	public enum ParseService
	{
		CLASSES, USERS, LOGIN
	}

	/// <summary>
	/// Address of the Parse API, ending in '/', e.g. the server's mount path.
	/// </summary>
	public string baseUrl;
	public string applicationId;
	public string restApiKey;

	public bool debug;

	/// <summary>
	/// Parse dates: ISO 8601 in UTC with milliseconds, used as DateTime.UtcNow.ToString(dateFormat).
	/// </summary>
	public string dateFormat = "yyyy-MM-dd'T'HH':'mm':'ss.fff'Z'";

	static ParseRestApi instance;

	public void Awake()
	{
		instance = gameObject.GetComponent<ParseRestApi>();
	}

	public static ParseRestApi Instance
	{
		get
		{
			if(instance == null)
				Debug.LogError("ParseRestApi script does not exist. Assign a configured ParseRestApi prefab to the Blackboard.");

			return instance;
		}
	}

	/// <summary>
	/// False while online play is off, the device is offline or the backend is not configured.
	/// </summary>
	public bool ServiceAvailible
	{
		get
		{
			if(String.IsNullOrEmpty(baseUrl) || String.IsNullOrEmpty(applicationId) || String.IsNullOrEmpty(restApiKey))
				return false;

			return Blackboard.Instance.enableOnline && NetworkStatus.Instance.HasConnection;
		}
	}

	public IEnumerator CreateObject(Type type, string json, ParseResult result, ParseService service)
	{
		return Send(GetPath(type, service), json, null, result);
	}

	public IEnumerator UpdateObject(Type type, string objectId, string json, ParseResult result, ParseService service)
	{
		return Send(GetPath(type, service) + "/" + objectId, WithMethod("PUT", json), null, result);
	}

	public IEnumerator UpdateUser(Type type, string objectId, string json, ParseResult result, ParseService service, string sessionToken)
	{
		return Send(GetPath(type, service) + "/" + objectId, WithMethod("PUT", json), sessionToken, result);
	}

	public IEnumerator GetObject(Type type, string objectId, ParseResult result, ParseService service)
	{
		return Send(GetPath(type, service) + "/" + objectId, null, null, result);
	}

	public IEnumerator GetUser(string userId, ParseResult result)
	{
		return Send("users/" + userId, null, null, result);
	}

	/// <summary>
	/// Answers the user with its sessionToken, or 404 code 101 for a wrong name or password.
	/// </summary>
	public IEnumerator LogInUser(string username, string password, ParseResult result, ParseService service)
	{
		return Send(GetPath(null, service) + "?username=" + Uri.EscapeDataString(username ?? "") + "&password=" + Uri.EscapeDataString(password ?? ""), null, null, result);
	}

	public IEnumerator DeleteObject(Type type, string objectId, ParseResult result)
	{
		return Send(GetPath(type, ParseService.CLASSES) + "/" + objectId, WithMethod("DELETE", null), null, result);
	}

	public IEnumerator DeleteUser(string objectId, string sessionToken, ParseResult result)
	{
		return Send("users/" + objectId, WithMethod("DELETE", null), sessionToken, result);
	}

	/// <summary>
	/// Without a session token Parse refuses to delete a user.
	/// </summary>
	public IEnumerator DeleteUser(string objectId, ParseResult result)
	{
		return Send("users/" + objectId, WithMethod("DELETE", null), null, result);
	}

	/// <summary>
	/// Answers {"results":[...]}. Null properties and constraints ask for every object of the type;
	/// users are queried at "users", where Parse keeps them.
	/// </summary>
	public IEnumerator GetObjects(Type type, ParseResult result, QueryProperties properties, QueryConstraints constraints)
	{
		string query = string.Empty;
		if(constraints != null)
			query = "where=" + Uri.EscapeDataString(constraints.ToJson());
		if(properties != null && properties.ToQueryString() != string.Empty)
			query += (query == string.Empty ? "" : "&") + properties.ToQueryString();

		ParseService service = typeof(ParseBaseUser).IsAssignableFrom(type) ? ParseService.USERS : ParseService.CLASSES;
		return Send(GetPath(type, service) + (query == string.Empty ? "" : "?" + query), null, null, result);
	}

	public IEnumerator GetUsersByUserName(string userName, ParseResult result)
	{
		QueryConstraints constraints = new QueryConstraints();
		constraints.AddEqualConstraint("username", userName);
		return GetObjects(typeof(ParseBaseUser), result, null, constraints);
	}

	public IEnumerator GetUsersByFacebookUserName(string facebookUserName, ParseResult result)
	{
		QueryConstraints constraints = new QueryConstraints();
		constraints.AddEqualConstraint("facebookUserName", facebookUserName);
		return GetObjects(typeof(ParseBaseUser), result, null, constraints);
	}

	private string GetPath(Type type, ParseService service)
	{
		switch(service)
		{
			case ParseService.USERS:
				return "users";
			case ParseService.LOGIN:
				return "login";
			default:
				return "classes/" + type.Name;
		}
	}

	/// <summary>
	/// A JSON object body with Parse's method override, without the fields that are null: those are
	/// not sent, as the server refuses an update that sets a field it has never stored, or the
	/// objectId, to null.
	/// </summary>
	private static string WithMethod(string method, string json)
	{
		Hashtable body = new Hashtable();
		if(!String.IsNullOrEmpty(json))
		{
			foreach(DictionaryEntry field in JsonReader.Deserialize<Hashtable>(json))
			{
				if(field.Value != null)
					body[field.Key] = field.Value;
			}
		}
		body["_method"] = method;
		return JsonWriter.Serialize(body);
	}

	/// <summary>
	/// GET when body is null, else POST; the response body and error go to result.
	/// </summary>
	private IEnumerator Send(string path, string body, string sessionToken, ParseResult result)
	{
		if(String.IsNullOrEmpty(baseUrl))
		{
			result.Set(null, "ParseRestApi has no baseUrl");
			yield break;
		}

		Hashtable headers = new Hashtable();
		headers["X-Parse-Application-Id"] = applicationId;
		headers["X-Parse-REST-API-Key"] = restApiKey;
		headers["Content-Type"] = "application/json";
		if(!String.IsNullOrEmpty(sessionToken))
			headers["X-Parse-Session-Token"] = sessionToken;

		WWW www = new WWW(baseUrl + path, body == null ? null : Encoding.UTF8.GetBytes(body), headers);
		yield return www;

		result.Set(www.text, www.error);

		if(debug)
			Debug.Log("Parse " + (body == null ? "GET " : "POST ") + path + " " + body + " -> " + (www.error ?? "") + " " + result.GetJsonResult());
	}
}
