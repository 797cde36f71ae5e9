using System;

/// <summary>
/// Reference to a stored object, in Parse's pointer shape.
/// </summary>
public class Pointer
{
	public string __type = "Pointer";
	public string className;
	public string objectId;

	public Pointer()
	{
	}

	public Pointer(Type type, string objectId)
	{
		this.className = type.Name;
		this.objectId = objectId;
	}
}
