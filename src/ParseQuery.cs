/*
 * Fetches lists of records of type T through ParseRestApi and unwraps the reply's results array
 * into ParseObjectsContainer, which callers should read only after the coroutine ends. GetAll
 * accepts optional properties and constraints; the two user lookups search by user name or by
 * Facebook user name. Each call makes its own ParseResult, and a reply that does not parse leaves
 * the list null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class ParseQuery<T>{
	
	private List<T> parseObjects;
	
	bool finished;
	
	public List<T> ParseObjectsContainer
	{
		get
		{
			// Only logs; the list is returned either way and may be null.
			if(parseObjects == null && !finished)
				UnityEngine.Debug.LogError("You must wait until connection ends before read ParseObject, use coroutines to wait");
			else if(finished && parseObjects == null)
				UnityEngine.Debug.LogError("Something was wrong, ParseObject is null");
			
			return this.parseObjects; 
		}
		
		private set
		{
			parseObjects = value;
		}
	}
	
	public IEnumerator GetAll() {
		
		// Runs the filtered overload with neither properties nor constraints.
		yield return ParseRestApi.Instance.StartCoroutine(GetAll(null, null));
	}
	
	public IEnumerator GetAll(QueryProperties queryProperties, QueryConstraints constraints) {
		
		ParseResult result = new ParseResult();
		
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.GetObjects(typeof(T), result, queryProperties, constraints));
			
		// The reply is an object whose results array holds the records, so it is parsed into the
		// private Results wrapper rather than straight into List<T>.
		Results queryResults = Converter<Results>.GetObjectFromJson(result.GetJsonResult());
			
		ParseObjectsContainer = queryResults != null ? queryResults.results : null;
		
		// A failed fetch leaves finished false, so the getter keeps logging that the connection
		// has not ended.
		if(ParseObjectsContainer == null){
			
			UnityEngine.Debug.LogError("Something was wrong getting the object from Parse. Connection problems or serialization problems");
			
		}else{
			
			finished = true;
			
			if( ParseRestApi.Instance.debug )
				DebugConsole.Log("Retrieved: "+ParseObjectsContainer.Count+" "+typeof(T).ToString()+" objects");
			
		}
	}
	
	public IEnumerator GetUsersByUserName(string userName){
		 
		ParseResult result = new ParseResult();
		
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.GetUsersByUserName(userName, result));
		
		Results queryResults = Converter<Results>.GetObjectFromJson(result.GetJsonResult());
			
		ParseObjectsContainer = queryResults != null ? queryResults.results : null;
		
		// Unlike GetAll, finished is set even when parsing fails.
		finished = true;
		
		// A match means the name is already taken; this is logged as an error only in debug mode.
		if(ParseObjectsContainer != null && ParseObjectsContainer.Count > 0 && ParseRestApi.Instance.debug)
			DebugConsole.LogError("An user with username: "+userName+" already exist! Choose a diferent user name");
	}

	public IEnumerator GetUsersByFacebookUserName(string _facebookUserName){
		
		ParseResult result = new ParseResult();
		
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.GetUsersByFacebookUserName(_facebookUserName, result));
		
		Results queryResults = Converter<Results>.GetObjectFromJson(result.GetJsonResult());
			
		ParseObjectsContainer = queryResults != null ? queryResults.results : null;
		
		finished = true;
		
		// An empty list means no user has that Facebook name; a null list from a failed parse is
		// not logged.
		if(parseObjects != null && parseObjects.Count == 0 && ParseRestApi.Instance.debug)
			DebugConsole.LogError("No user with facebook user name: "+ _facebookUserName+" found");
	}
	
	//Auxiliary class, NOT MODIFY
	private class Results{
		
		/// <summary>
		/// The field name must match the reply's results key for the JSON reader to fill it.
		/// </summary>
		public List<T> results;
	}
}
