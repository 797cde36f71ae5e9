using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// The "where" of a Parse query: every constraint must hold.
/// </summary>
public class QueryConstraints
{
	public enum ComparativeOperations
	{
		LessThan, LessThanOrEqualTo, GreaterThan, GreaterThanOrEqualTo, NotEqualTo
	}

	static readonly string[] operators = {"$lt", "$lte", "$gt", "$gte", "$ne"};

	Dictionary<string, object> where = new Dictionary<string, object>();

	public QueryConstraints()
	{
	}

	/// <summary>
	/// key must equal value. A null value matches objects without the field: on PostgreSQL, Parse
	/// finds nothing for {"key":null} while no object has ever held the field.
	/// </summary>
	public void AddEqualConstraint(string key, object value)
	{
		if(value == null)
			AddOperation(key, "$exists", false);
		else
			where[key] = value;
	}

	public void AddComparerOperation(string key, ComparativeOperations operation, object value)
	{
		AddOperation(key, operators[(int) operation], value);
	}

	/// <summary>
	/// The constraints as Parse's JSON "where" object.
	/// </summary>
	public string ToJson()
	{
		return JsonWriter.Serialize(where);
	}

	private void AddOperation(string key, string op, object value)
	{
		Dictionary<string, object> operations = where.ContainsKey(key) ? where[key] as Dictionary<string, object> : null;
		if(operations == null)
		{
			operations = new Dictionary<string, object>();
			where[key] = operations;
		}
		operations[op] = value;
	}
}
