/*
 * Button that, while _controlEnable is set, plays its click sound on both press and release when
 * one is assigned. Press raises onTouchDown with the GameObject; release raises onTouch with this
 * MeshButton. Nothing is raised or played while control is disabled.
 */
using UnityEngine;

[AddComponentMenu("Bravo/GUI/MeshButton")]
[RequireComponent(typeof (BoxCollider))]
public class MeshButton : UIControl
{
	public delegate void TouchHandler (DeviceInput _touchInfo, MeshButton button);
	public delegate void TouchDownHandler (DeviceInput _touchInfo, GameObject button);
	
	public enum ButtonState
	{
		normal	= 0,
		hover	= 1,
		click	= 2
	}
	
	public AudioClip buttonClickSound;
	
	/// <summary>
	/// Handlers receive the button component on release but its GameObject on press.
	/// </summary>
	public event TouchHandler onTouch;
	public event TouchDownHandler onTouchDown;
	
	public override void OnTouchUp (DeviceInput touchInfo, GameObject _sender)
	{
		if(_controlEnable)
		{
			if (buttonClickSound != null){
				SoundManager.Instance.Play2DSound(buttonClickSound);
			}	
			
			if(onTouch!=null){
				onTouch (touchInfo, this);
			}
		}
	}
	
	public override void OnTouchDown (DeviceInput _touchInfo, GameObject _sender)
	{
		if(_controlEnable)
		{		
			if(buttonClickSound != null){
				SoundManager.Instance.Play2DSound(buttonClickSound);
			}
			
			if(onTouchDown != null){
				onTouchDown(_touchInfo, gameObject);
			}
		}
	}
}
