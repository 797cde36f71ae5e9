using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Facebook friends who play the game, saved on the device as "RetroOlimpicFriends".
/// </summary>
public class RetroOlimpicFriends : ParseBaseModel
{
	/// <summary>
	/// Key is the friend's Facebook id; value is the friend's Facebook data (first_name, last_name,
	/// locale, username ...).
	/// </summary>
	public Dictionary<string, Hashtable> friends = new Dictionary<string, Hashtable>();

	public RetroOlimpicFriends()
	{
	}
}
