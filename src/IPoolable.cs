/// <summary>
/// An element that a Pool can hand out again.
/// </summary>
public interface IPoolable
{
	/// <summary>
	/// True when the element is free to be handed out.
	/// </summary>
	bool IsAvailable();
}
