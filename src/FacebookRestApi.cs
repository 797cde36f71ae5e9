/*
 * Scene singleton that reports a login through the OnLogin event. Login contacts no service: it
 * succeeds at once with a fixed session token, raises the event, then yields. Instance is set in
 * Awake, and reading it before then logs an error.
 */
using System.Collections;

using UnityEngine;

public class FacebookRestApi : MonoBehaviour
{
	public delegate void Logged(string sessionToken);

	public event Logged OnLogin;

	static FacebookRestApi instance;


	public void Awake()
	{
		instance = gameObject.GetComponent<FacebookRestApi>();
	}

	public static FacebookRestApi Instance
	{
		get
		{
			if(instance != null)
				return instance;
			else
				Debug.LogError("FacebookApi script does not exist. Add this script to the scene and check script execution order so ParseAPI run first.");

			return instance;
		}
	}

	public IEnumerator Login(string _userName, string _password) 
	{
		bool success = false;
		string sessionToken = string.Empty;

		success = true;
		sessionToken = "AAABBBCCC";

		if(success && this.OnLogin != null)
		{
			OnLogin(sessionToken);
		}

		yield return new WaitForSeconds(0);
	}    
}
