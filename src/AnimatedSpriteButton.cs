using UnityEngine;

[RequireComponent(typeof(exSpriteAnimation))]
[AddComponentMenu("Bravo/GUI/AnimatedSpriteButton")]
public class AnimatedSpriteButton : UIControl 
{
	public enum ButtonState
	{
		normal	= 0,
		hover	= 1,
		click	= 2
	}
	
	exSpriteAnimation cachedAnimation;
	
	// The name of the button's animation when it's a default state
	public string buttonNormalName = string.Empty;
	// The name of the button's animation when it's receiving focus
	public string buttonHoverName = string.Empty;
	// The name of the button's animation when it's clicked
	public string buttonClickName = string.Empty;
	
	public AudioClip buttonClickSound;
	
	private ButtonState currentState = ButtonState.normal;
	
	public delegate void TouchHandler(DeviceInput _touchInfo);
	
	public event TouchHandler onTouch;
	
	// Use this for initialization
	void Start () 
	{
		currentState = ButtonState.normal;
		// setState plays through this cached component, so it needs Start to have run first.
		cachedAnimation = gameObject.GetComponent<exSpriteAnimation>();
	}
	
	// Sets the Button state
	public void setState( ButtonState _state ) 
	{
		string _stateToShow = string.Empty;
		switch (_state) 
		{
			case ButtonState.normal:
				_stateToShow = buttonNormalName;
				break;
			case ButtonState.hover:
				_stateToShow = buttonHoverName;
				break;
			case ButtonState.click:
				_stateToShow = buttonClickName;
				break;
		}
		
		// An empty animation name means that state is not set up, so nothing plays and
		// currentState keeps its previous value.
		if ( _stateToShow != string.Empty ) 
		{
			cachedAnimation.Play(_stateToShow);
			currentState = _state;
		}
		else 
		{
			Logger.Log("AnimatedSpriteButton.setState(" + _state + "): not defined State.");
		}
	}
	
	public ButtonState getState () 
	{
		return currentState;
	}
	
	public void OnActivate () 
	{
		// Start from the beginning
		setState(ButtonState.normal);
	}
	
	public void OnDeactivate () 
	{
		cachedAnimation.Stop();
	}
	
	public override void OnTouchDown ( DeviceInput _touchInfo, GameObject _sender ) 
	{
		setState(ButtonState.click);
	}
	
	public override void OnTouchUp ( DeviceInput _touchInfo, GameObject _sender ) 
	{
		// onTouch fires only on touch up, after the button returns to normal. A cancelled touch
		// resets the look without firing it.
		setState(ButtonState.normal);
		if (onTouch != null) 
		{
			onTouch(_touchInfo);
		}
	}
	
	public override void OnTouchCancelled ( DeviceInput _touchInfo ) 
	{
		setState(ButtonState.normal);
	}
}
