using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;

public class Converter<T> {

	/// <summary>
	/// A null or empty string returns default(T) without calling the parser.
	/// </summary>
	public static T GetObjectFromJson(string jsonString){
		
		if (!String.IsNullOrEmpty(jsonString))
		{
			T parseObject = JsonReader.Deserialize<T>(jsonString);
			
			return parseObject;
		}
		
		return default(T);
	}

	public static List<T> GetObjectsFromJson(string jsonString){
		if (!String.IsNullOrEmpty(jsonString))
		{
			List<T> parseObjects = JsonReader.Deserialize<List<T>>(jsonString);
			
			return parseObjects;
		}
		
		return null;
	}
	
	public static string GetJsonFromObject(object obj){
		
		return JsonWriter.Serialize(obj);
	
	}

	/// <summary>
	/// Takes the first comma-separated field whose name contains key and strips braces and quotes:
	/// {"a":1,"sessionToken":"r:xyz"} with key sessionToken gives r:xyz. Returns an empty
	/// string when no field matches.
	/// </summary>
	public static string getValue(string key, string json){
		string valuestring = string.Empty;
		string[] values = json.Split(',');
		foreach (string v in values)
		{
			string[] p = v.Split(':');
			if(p[0].Contains(key))
			{
				string value = string.Empty;
				for(int i=1; i < p.Length; i++){
					value = value+":"+p[i];
				}
				
				valuestring =value.TrimStart(':');
				break;
			}
		}
		
		valuestring = valuestring.Replace("{", string.Empty);
		valuestring = valuestring.Replace("\"", string.Empty);
		valuestring = valuestring.Replace("}", string.Empty);
		
		return valuestring;	
	}


}
