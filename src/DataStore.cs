using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using System.IO;
using UnityEngine;


/// <summary>
/// *** Class to manage data recovery ***
/// Class to manage Data operations with local file system and with Parse BaaS, for example you can get all user weapons without connection
/// and finally when we get a connection data is updated with Parse BaaS
/// </summary>
public class DataStore<T>{

	/// <summary>
	/// Every object is a flat file in persistentDataPath, named by its id plus ".json".
	/// </summary>
	string currentFilePath = Application.persistentDataPath+"/";
	string extension = ".json";
	
	/// <summary>
	/// Set in Retrieve, from the local file or from the backend.
	/// </summary>
	public T ObjectTray  {get; private set;}

	/// <summary>
	/// A null file name makes Store use the object's id.
	/// </summary>
	public IEnumerator Store(T objectToStore, bool storeOnlineToo){
		
		yield return ParseRestApi.Instance.StartCoroutine(Store(objectToStore, storeOnlineToo, null));
	}
	
	/// <summary>
	/// Store a DataObject of type<T>
	/// </summary>
	/// <returns>The store.</returns>
	/// <param name="objectToStore">Data Object that will be stored.</param>
	/// <param name="fileName">File name; the object identifier is used when empty.</param>
	public IEnumerator Store(T objectToStore, bool storeOnlineToo, string fileName){ 
		
		// T is not constrained, so the ParseBaseModel requirement is checked here at run time.
		ParseBaseModel baseModel = objectToStore as ParseBaseModel;
		
		if(baseModel == null){
			
			Debug.LogError("You only can store objects that inherits from ParseBaseModel");
			yield break;
		}
		
		//This case ocurr when this object have been deleted and we want to store it again
		if(!baseModel.IsStoredOnline() && baseModel.IsStoredLocally() && storeOnlineToo){
			
			// The object has a local id but no online id, so its local file is removed before the
			// online copy is created; passing false keeps Delete off the network.
			yield return Delete(baseModel.GetId(), false);
			
		}else if(!baseModel.IsStoredOnline() && baseModel.IsStoredLocally() && !storeOnlineToo){
			
			Debug.LogError("You can not store an object locally that is already saved, you can store objects online that you did not store online previously (storeOnlineToo = true) , in other case use Update Method insetad Store method");
			
		}
		
		// An online create fills objectId and createdAt; offline, timestamps are stamped only when
		// both are empty, so an existing createdAt is kept.
		if(ParseRestApi.Instance.ServiceAvailible && storeOnlineToo){

			ParseObject<T> parseObject = new ParseObject<T>();
			yield return ParseRestApi.Instance.StartCoroutine(parseObject.Create(objectToStore));
			
		}else if(String.IsNullOrEmpty(baseModel.createdAt) && String.IsNullOrEmpty(baseModel.updatedAt)){
			string date = DateTime.UtcNow.ToString(ParseRestApi.Instance.dateFormat);
			baseModel.createdAt = date;
			baseModel.updatedAt = date;
		}
		
		string name;
		
		// GetId runs after the online create so the new objectId names the file; with no ids at
		// all it assigns a random localId.
		if(!String.IsNullOrEmpty(fileName))
			name = fileName;
		else
			name = baseModel.GetId();
		
		string path = GetPath(name);
		
		// CreateText overwrites any file already under this name.
		using (var writer = File.CreateText(path)) {
            writer.Write(JsonWriter.Serialize(objectToStore));
        }
		
	}

	/// <summary>
	/// Retrieve a Data Object giving objectId, if connection is avaliable and the local copy is missing or older gets the online object and keeps it locally too
	/// </summary>
	/// <returns>The retrieve.</returns>
	/// <param name="objectId">Object identifier.</param>
	/// <param name="actualDataVersion">Actual data version, used when you want to retrieve object but maybe is not updated</param>
	public IEnumerator Retrieve(string objectId, int actualDataVersion = 0){
		
		// The local file is read first; the backend is asked only when no object was read or its
		// dataVersion is below actualDataVersion, and the service is available.
		string path = GetPath(objectId);
		ObjectTray = default(T);
		
		FileInfo info = new FileInfo(path);
		
		if(info.Exists){
			using (var reader = new StreamReader(path)) {
				
				ObjectTray = JsonReader.Deserialize<T>(reader.ReadToEnd());
				
			}
		}
		
		bool readOnline = false;
		
		if(ObjectTray != null){
			
			ParseBaseModel baseModel = ObjectTray as ParseBaseModel;
			
			// T must derive from ParseBaseModel here.
			if(baseModel.dataVersion < actualDataVersion){
				
				readOnline = true;
			}
			
		}else{
			
			 readOnline = true;
		}

		if(ParseRestApi.Instance.ServiceAvailible && readOnline){
			
			ParseObject<T> parseObject = new ParseObject<T>();
			
			yield return ParseRestApi.Instance.StartCoroutine(parseObject.Get(objectId));
			
			// A missing object still parses, into one without objectId; only a stored one is kept.
			ParseBaseModel onlineModel = parseObject.ParseObjectContainer as ParseBaseModel;
			if(onlineModel != null && onlineModel.IsStoredOnline()){
				
				ObjectTray = parseObject.ParseObjectContainer;
				yield return ParseRestApi.Instance.StartCoroutine(Store(ObjectTray, false, objectId));
			}
		}
		
		if(ObjectTray == null){
			
			Debug.LogError("You are triying yo retrieve an object of type: "+typeof(T)+" with id: "+objectId+" but this object does not exist locally neither online");
		}
		
	}
	
	public IEnumerator Update(T objectToUpdate, bool updateOnlineToo){
		
		yield return ParseRestApi.Instance.StartCoroutine(Update(objectToUpdate, updateOnlineToo, null));
	}
	
	/// <summary>
	/// Update the specified objectToUpdate.
	/// </summary>
	/// <returns>The update.</returns>
	/// <param name="objectToUpdate">Object to update.</param>
	/// <param name="fileName">File name; the object identifier is used when empty.</param>
	public IEnumerator Update(T objectToUpdate, bool updateOnlineToo, string fileName){ 
		
		ParseBaseModel baseModel = objectToUpdate as ParseBaseModel;
		
		if(baseModel == null){
			
			Debug.LogError("You only can store objects that inherits from ParseBaseModel: "+objectToUpdate.GetType().ToString());
			yield break;
			
		}
		
		// Online, an object without objectId is created, otherwise updated by id; offline only
		// updatedAt is stamped locally.
		if(ParseRestApi.Instance.ServiceAvailible && updateOnlineToo){
			
			ParseObject<T> parseObject = new ParseObject<T>();
			
			if(!baseModel.IsStoredOnline()){
				
				yield return ParseRestApi.Instance.StartCoroutine(parseObject.Create(objectToUpdate));
				 
			}else{
				yield return ParseRestApi.Instance.StartCoroutine(parseObject.Update(objectToUpdate, baseModel.GetId()));
				
			}

		}else{

			string date = DateTime.UtcNow.ToString(ParseRestApi.Instance.dateFormat);
			baseModel.updatedAt = date;
		}

		// The old file is removed before the closing Store call writes the object again with
		// storeOnlineToo false, so that call never touches the backend.
		if(baseModel.IsStoredLocally()){
			
			
			if(baseModel.localId != baseModel.objectId && !String.IsNullOrEmpty(baseModel.objectId) && String.IsNullOrEmpty(fileName)){
				
				yield return ParseRestApi.Instance.StartCoroutine(Delete(baseModel.localId, false));
				baseModel.localId = baseModel.objectId;
				
			}else{
				
				//Normal update, only delete old file, but not online object
				string name = string.Empty;
				
				// The old file is named by the object's id unless an explicit file name was given.
				if(String.IsNullOrEmpty(fileName))
					name = baseModel.GetId();
				else
					name = fileName;
				
				yield return ParseRestApi.Instance.StartCoroutine(Delete(name, false));
			}
		}
		
		//Store locally at least saved onlice, deleted when new object
		yield return ParseRestApi.Instance.StartCoroutine(Store(objectToUpdate, false, fileName));
	}
	
	/// <summary>
	/// Delete the specified objectNameToDelete.
	/// </summary>
	/// <returns>The delete.</returns>
	/// <param name="objectNameToDelete">Object name to delete.</param>
	public IEnumerator Delete(string objectNameToDelete, bool deleteOnlineToo){
		
		// Online deletion runs first when asked and available; the local file is then removed, and
		// a missing file only logs an error.
		if(ParseRestApi.Instance.ServiceAvailible && deleteOnlineToo){
			
			ParseObject<T> parseObject = new ParseObject<T>();
			 
			yield return ParseRestApi.Instance.StartCoroutine(parseObject.Delete(objectNameToDelete));
			
		}
		
		string path = GetPath(objectNameToDelete);
		
		FileInfo info = new FileInfo(path);
		
		if(info.Exists){
			
			info.Delete();
			
		}else{
			
			Debug.LogError("You can not delete a object of type: "+typeof(T)+" with id: "+objectNameToDelete+" because it does not exist");
			
		}
		
	}
	
	private string GetPath(string objectId){
		
		string returnString = currentFilePath+objectId+extension;
		
		// Creating the directory here lets callers write to the returned path straight away.
		DirectoryInfo directory = new DirectoryInfo(currentFilePath);
		
		if(!directory.Exists)
			directory.Create();

		return returnString;
	}
}
