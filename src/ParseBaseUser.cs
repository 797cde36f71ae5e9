/// <summary>
/// User record with credentials; a user counts as logged in when the session token, which is kept
/// out of JSON, is non-empty.
/// </summary>
public class ParseBaseUser: ParseBaseModel{
	
	public string username;
	public string password;
	
	[JsonFx.Json.JsonIgnore]
	public string sessionToken;

	public bool IsUserLogged(){

		return !string.IsNullOrEmpty(sessionToken);
	}
		
}
