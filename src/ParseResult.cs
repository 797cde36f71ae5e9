/// <summary>
/// What one ParseRestApi request answered. The body is kept as it came, so each response type is
/// parsed from it on demand.
/// </summary>
public class ParseResult
{
	string json = string.Empty;

	bool failed = true;

	/// <summary>
	/// True for a transport failure or a Parse error other than 101 "object not found".
	/// </summary>
	public bool Error {get; private set;}

	/// <summary>
	/// Keeps a response: its body (null when none arrived) and the transport's error (null on success).
	/// </summary>
	public void Set(string body, string error)
	{
		json = body ?? string.Empty;
		failed = error != null || json == string.Empty;
		Error = failed && Converter<string>.getValue("code", json) != "101";
	}

	/// <summary>
	/// The body whenever one arrived, error bodies too; "" when none did.
	/// </summary>
	public string GetJsonResult()
	{
		return json;
	}

	public CreatedResponse GetCreatedResponse()
	{
		return Parse<CreatedResponse>();
	}

	public UpdatedResponse GetUpdatedResponse()
	{
		return Parse<UpdatedResponse>();
	}

	public UserCreatedResponse GetUserCreatedResponse()
	{
		return Parse<UserCreatedResponse>();
	}

	/// <summary>
	/// Null when the request failed.
	/// </summary>
	private T Parse<T>() where T : class
	{
		return failed ? null : Converter<T>.GetObjectFromJson(json);
	}
}

/// <summary>
/// Parse's answer to a created object.
/// </summary>
public class CreatedResponse
{
	public string createdAt;
	public string objectId;
}

/// <summary>
/// Parse's answer to an updated object.
/// </summary>
public class UpdatedResponse
{
	public string updatedAt;
}

/// <summary>
/// Parse's answer to a signed-up user, which is logged in with this session token.
/// </summary>
public class UserCreatedResponse : CreatedResponse
{
	public string sessionToken;
}
