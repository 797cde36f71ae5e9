/*
 * Wraps one backend record of type T. Each coroutine serializes or requests through ParseRestApi,
 * keeps the raw reply in the shared result, and on success stores the record in
 * ParseObjectContainer and marks the instance finished. Callers must run a method as a coroutine
 * and wait for it before reading the container. Create and the update methods copy the server's
 * objectId and timestamps back onto the caller's own object, changing it in place. One instance
 * keeps its result and container across calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class ParseObject<T>{
	
	/// <summary>
	/// The getter reads this field directly so it can tell "not yet" from "finished but empty".
	/// </summary>
	T parseObject;
	
	/// <summary>
	/// Set true when a request path completes and never reset to false.
	/// </summary>
	bool finished;
	
	/// <summary>
	/// Public so callers can read the raw reply after a call; every request on this instance reuses
	/// it.
	/// </summary>
	public ParseResult result = new ParseResult();
	
	public T ParseObjectContainer
	{
		get
		{
			// Only logs; the value is returned either way and may be null.
			if(parseObject == null && !finished)
				UnityEngine.Debug.LogError("You must wait until connection ends before read ParseObject, use coroutines to wait");
			else if(finished && parseObject == null)
				UnityEngine.Debug.LogError("Something was wrong, ParseObject is null");
			
			return this.parseObject; 
		}
		
		private set
		{
			parseObject = value;
		}
	}
	
	
	
	public IEnumerator Create(T newObject){
		
		// Posts to the classes endpoint; CreateUser runs the same path against the users endpoint.
		yield return ParseRestApi.Instance.StartCoroutine(Create(newObject, ParseRestApi.ParseService.CLASSES));
		
		if( ParseRestApi.Instance.debug )
			DebugConsole.Log("Created: "+newObject.ToString());
		
	}
	
	public IEnumerator CreateUser(T newUser){
		
		yield return ParseRestApi.Instance.StartCoroutine(Create(newUser, ParseRestApi.ParseService.USERS));
		
		// The container is set only when Create got a response for a ParseBaseModel, or still holds
		// what an earlier request on this object left, so the response is checked too.
		ParseBaseUser user = ParseObjectContainer as ParseBaseUser;
		UserCreatedResponse response = result.GetUserCreatedResponse();
		
		if(user != null && response != null) // when the class is not a parse user, persistig object is not possible
		{
			// The session token, creation time and id from the user-create reply are written onto
			// the container, which is newUser itself when Create succeeded.
			user.sessionToken = response.sessionToken;
			user.createdAt = response.createdAt;
			user.objectId = response.objectId;
		}
		
		if( ParseRestApi.Instance.debug )
			DebugConsole.Log("Yser Created: "+newUser.ToString());
		
	}
	
	private IEnumerator Create(T newObject, ParseRestApi.ParseService serviceType){
		
		// Serializes before the request, so the JSON carries whatever ids and timestamps the
		// object already has.
		string jsonString = Converter<T>.GetJsonFromObject(newObject);
		
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.CreateObject(newObject.GetType(), jsonString, result, serviceType));
		
		CreatedResponse response = result.GetCreatedResponse();
		
		ParseBaseModel model = newObject as ParseBaseModel; // check to save only parse objects NOT users objects
		
		// If T is not a ParseBaseModel, the object is still sent but the container stays unset.
		if( response != null && model != null ) // when the class is not a parse object, persistig object is not possible
		{
			model.objectId = response.objectId;
			model.createdAt = response.createdAt;
			ParseObjectContainer = newObject;
		}
			
		
		// Set even when no response came back, so the container getter then logs "Something was
		// wrong".
		finished = true;
		
	}
	
	public IEnumerator Update(T updatedObject, string objectId){
		
		if(String.IsNullOrEmpty(objectId)){
		
			UnityEngine.Debug.LogError("You can not retrieve and object: "+typeof(T)+" from Parse with an empty\tobjectId");
			
		}else{
			
			ParseBaseModel model = updatedObject as ParseBaseModel;
			// createdAt, updatedAt and objectId are cleared only while serializing, so the JSON
			// sent does not carry their values; the id is passed to the request separately.
			string savedCreatedAt = model.createdAt;
			string savedObjectId = model.objectId;

			model.createdAt = null;
			model.updatedAt = null;
			model.objectId = null;
			
			string jsonString = Converter<T>.GetJsonFromObject(updatedObject);
			
			// Restored right after serializing, so a failed request leaves the object's ids.
			model.createdAt = savedCreatedAt;
			model.objectId = savedObjectId;
			
			// Uses the declared type T for the class, where Create uses the object's runtime type.
			yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.UpdateObject(typeof(T), objectId, jsonString, result, ParseRestApi.ParseService.CLASSES));
			
			UpdatedResponse response = result.GetUpdatedResponse();
			
			if( response != null && model != null ) // when the class is not a parse object, persistig object is not possible
			{
				// updatedAt is not restored after serializing; it takes the reply's value on
				// success and otherwise stays null.
				model.updatedAt = response.updatedAt;
				
				ParseObjectContainer = updatedObject;
			}

			
			
			finished = true;
			
		}
		
		if( ParseRestApi.Instance.debug )
			DebugConsole.Log("Updated: "+result.GetUpdatedResponse());
		
	}
	
	public IEnumerator UpdateUser(T updatedUser, string objectId, string sessionToken){
		
		if(String.IsNullOrEmpty(objectId)){
		
			UnityEngine.Debug.LogError("You can not retrieve and object: "+typeof(T)+" from Parse with an empty\tobjectId");
			
		}else{
			
			// Same clear, serialize and restore sequence as Update, with the session token passed
			// to the users endpoint.
			ParseBaseModel model = updatedUser as ParseBaseModel;
			string savedCreatedAt = model.createdAt;
			string savedObjectId = model.objectId;
			
			model.createdAt = null;
			model.updatedAt = null;
			model.objectId = null;
			
			string jsonString = Converter<T>.GetJsonFromObject(updatedUser);
			
			model.createdAt = savedCreatedAt;
			model.objectId = savedObjectId;
			
			yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.UpdateUser(typeof(T), objectId, jsonString, result, ParseRestApi.ParseService.USERS, sessionToken));
			
			UpdatedResponse response = result.GetUpdatedResponse();
			
			if( response != null && model != null ) // when the class is not a parse object, persistig object is not possible
			{
				model.updatedAt = response.updatedAt;
				ParseObjectContainer = updatedUser;
			}
			
			finished = true;
			
		}
		
		if( ParseRestApi.Instance.debug )
			DebugConsole.Log("User Updated: "+result.GetUpdatedResponse());
		
	}
	
	public IEnumerator Get(string objectId){
		
		if(String.IsNullOrEmpty(objectId)){
		
			UnityEngine.Debug.LogError("You can not retrieve and object: "+typeof(T)+" from Parse with an empty\tobjectId");
			
		}else{
			
			
			yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.GetObject(typeof(T), objectId, result, ParseRestApi.ParseService.CLASSES));
			
			// An empty reply text gives default(T) through Converter, yet finished is still set,
			// so the getter then logs an error.
			ParseObjectContainer = Converter<T>.GetObjectFromJson(result.GetJsonResult());
			
			if( ParseRestApi.Instance.debug )
				DebugConsole.Log("Retrieved: "+parseObject);
				
			
			finished = true;
			
			
		}
	}

	public IEnumerator GetUser(string userId){

			yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.GetUser(userId, result));
			
			// Unlike Get, finished is set only when a user was parsed, so after a failure the
			// getter keeps reporting that the request has not ended.
			ParseObjectContainer = Converter<T>.GetObjectFromJson(result.GetJsonResult());
			
			if(ParseObjectContainer != null)
			{
				ParseBaseUser user = ParseObjectContainer as ParseBaseUser;
				if( ParseRestApi.Instance.debug )
					DebugConsole.Log("User retrieved: "+user.username);
				
				finished = true;
				
			}
		
	}
	
	public IEnumerator Login(string username, string password){
		
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.LogInUser(username, password, result, ParseRestApi.ParseService.LOGIN));
		
		ParseObjectContainer = Converter<T>.GetObjectFromJson(result.GetJsonResult());
		
		if(ParseObjectContainer != null)
		{
			ParseBaseUser user = ParseObjectContainer as ParseBaseUser;
			// The token is read from the raw reply text with Converter.getValue because
			// sessionToken is marked JsonIgnore, so deserializing does not fill it.
			if (user != null) {user.sessionToken =Converter<T>.getValue("sessionToken", result.GetJsonResult());}
			
			if( ParseRestApi.Instance.debug )
			DebugConsole.Log("User Login: "+user.username);
				
			finished = true;
		}
	}
	
	/// <summary>
	/// This overload contacts no service; it only yields.
	/// </summary>
	public IEnumerator Login(string objectId){
		
		yield return new UnityEngine.WaitForSeconds(0);
	}
	
	public IEnumerator Delete(string objectId){
		
		if(String.IsNullOrEmpty(objectId)){
		
			UnityEngine.Debug.LogError("You can not retrieve and object: "+typeof(T)+" from Parse with an empty\tobjectId");
			
		}else{
			
			yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.DeleteObject(typeof(T), objectId, result));
			if( ParseRestApi.Instance.debug )
				DebugConsole.Log("Deleted "+typeof(T)+": "+objectId);
			
			// Cleared after the request whatever its outcome; result still holds the reply.
			ParseObjectContainer = default(T);
			
			finished = true;
			
		}
		
	}
		
	/// <summary>
	/// Of the two DeleteUser overloads, this one passes a session token and the other passes only
	/// the id.
	/// </summary>
	public IEnumerator DeleteUser(string objectId, string sessionToken){
		
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.DeleteUser(objectId, sessionToken, result));
		if( ParseRestApi.Instance.debug )
			DebugConsole.Log("User Deleted: "+objectId);
		
		ParseObjectContainer = default(T);
		
		finished = true;
	}
	
	public IEnumerator DeleteUser(string objectId){

		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.DeleteUser(objectId, result));
		if( ParseRestApi.Instance.debug )
			DebugConsole.Log("User Deleted: "+objectId);
		
		ParseObjectContainer = default(T);
		
		finished = true;
	}
}
