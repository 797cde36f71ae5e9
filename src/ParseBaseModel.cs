/*
 * Base class for stored records. It holds timestamps, the server objectId and a locally made
 * localId, and tells from which of these is set whether a record is stored online or locally.
 * GetId prefers objectId, then localId, and otherwise creates a random localId.
 */
using System;

using System.Text;

using JsonFx.Json;

public class ParseBaseModel{

	/// <summary>
	/// Shared by all instances and seeded from the clock.
	/// </summary>
	private static System.Random random = new System.Random((int) System.DateTime.Now.Ticks);
	
	public string createdAt;
	public string updatedAt;
	
	public string objectId;
	
	public string localId;
	
	public int dataVersion;
	
	/// <summary>
	/// Kept out of serialized JSON.
	/// </summary>
	[JsonIgnore]
	public bool Modified {get;set;}
	
	
	public Pointer GetPoiner(){
		
		Pointer p = null;
		if(String.IsNullOrEmpty(this.objectId)){
			
			UnityEngine.Debug.LogError("You can not get a pointer of a ParseObject with null ObjectId");
		}else{
			
			return new Pointer(this.GetType(), this.objectId);
		}
		
		return p;
	}
	
	/// <summary>
	/// Has a side effect: when neither id is set, it assigns a new 10-letter localId, after which
	/// the record counts as stored locally.
	/// </summary>
	public string GetId(){
		
		string id = string.Empty;
		if(this.objectId != null){
			id = objectId;
		}else if(this.localId != null){
			
			id = localId;
		}else{
			
			localId = RandomString(10);
			id = localId;
		}
		
		return id;
	}
	
	public bool IsStoredOnline(){
		
		// Tests for null only, so an empty objectId still counts as stored online.
		return (objectId != null);
	}
	
	public bool IsStoredLocally (){
		
		return (localId != null);
	}
	
	private string RandomString(int size){
	    StringBuilder builder = new StringBuilder();
	    char ch;
	    for (int i=0; i < size; i++){
	        // 26 times a value in [0,1) plus 65, floored, gives 65 to 90, the uppercase letters A
	        // to Z.
	        ch = Convert.ToChar(Convert.ToInt32(
		         Math.Floor(26 * random.NextDouble() + 65)));
		       builder.Append(ch);
	    }
	    return builder.ToString();
	}
}
