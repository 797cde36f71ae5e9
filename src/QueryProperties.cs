/// <summary>
/// Options of a Parse query, sent as URL parameters.
/// </summary>
public class QueryProperties
{
	string limit = string.Empty;

	public QueryProperties()
	{
	}

	/// <summary>
	/// Most objects the query answers.
	/// </summary>
	public void SetLimit(int _limit)
	{
		limit = "limit=" + _limit;
	}

	/// <summary>
	/// The URL parameters, without '?'; "" when none is set.
	/// </summary>
	public string ToQueryString()
	{
		return limit;
	}
}
