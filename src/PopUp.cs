using UnityEngine;

/// <summary>
/// Base of the popups. Open and Close only keep the open state: each subclass shows and hides its
/// own GameObject.
/// </summary>
public class PopUp : MonoBehaviour
{
	public bool IsOpen { get; private set; }

	/// <summary>
	/// parent is the popup this one opens over; every caller opens over none.
	/// </summary>
	public virtual void Open(PopUp parent)
	{
		IsOpen = true;
	}

	public virtual void Close()
	{
		IsOpen = false;
	}

	protected virtual void Awake()
	{
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}
}
