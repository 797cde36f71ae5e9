using UnityEngine;

/// <summary>
/// Base of the touchable GUI controls. InputHandler finds a control by the collider under the
/// finger and calls these methods; a control does not register itself, so subclasses are free to
/// declare their own Awake, OnEnable and OnDisable.
/// </summary>
public abstract class UIControl : MonoBehaviour
{
	/// <summary>
	/// Read by the controls that ignore touches while disabled.
	/// </summary>
	protected bool _controlEnable = true;

	public virtual bool Enable
	{
		get { return _controlEnable; }
		set { _controlEnable = value; }
	}

	public virtual void OnTouchDown(DeviceInput _touchInfo, GameObject _sender)
	{
	}

	public virtual void OnTouchUp(DeviceInput _touchInfo, GameObject _sender)
	{
	}

	public virtual void OnTouchCancelled(DeviceInput _touchInfo)
	{
	}

	/// <summary>
	/// _newPosition is the finger's position in world space, seen by the camera that found this
	/// control.
	/// </summary>
	public virtual void OnTouchMoved(DeviceInput _touchInfo, Vector3 _newPosition)
	{
	}
}
