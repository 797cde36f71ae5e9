/*
 * Swaps the image of the exSprite on the same object among normal, hover, click and disabled
 * sprites as the control is touched or enabled. Touch-down shows the click image. Touch-up
 * restores the normal image, plays the optional sound and raises onTouch, while a cancelled touch
 * only restores it. Each image is a SpriteInfo naming either an exAtlas element or a single
 * texture, and setSpriteInfo applies both kinds.
 */
using UnityEngine;

[AddComponentMenu("Bravo/GUI/SpriteButton")]
[RequireComponent (typeof (exSprite))]
public class SpriteButton : UIControl 
{
	public delegate void TouchHandler(DeviceInput _touchInfo, GameObject _sender);
	public event TouchHandler onTouch;
	
	public enum ButtonState
	{
		Normal,
		Hover,
		Click
	}
	
	// SPRITES DEFINITIONS
	public SpriteInfo buttonNormal;
	public SpriteInfo buttonHover;
	public SpriteInfo buttonClick;
	public SpriteInfo buttonDisable;
	
	public AudioClip buttonClickSound;

	/// <summary>
	/// Changes only when setState succeeds in applying a sprite.
	/// </summary>
	private ButtonState currentState;
	private exSprite cachedSprite;	
	
	public override bool Enable 
	{
		set
		{
			base.Enable = value;
			// If the disabled image has no name, toggling Enable leaves the sprite untouched.
			if (buttonDisable != null && buttonDisable.name != string.Empty) 
			{
				if (Enable)
				{
					this.setState(ButtonState.Normal);
				}
				else 
				{
					// If the atlas lacks the name, the index is -1 and the sprite is left as it
					// is.
					int index = buttonDisable.atlas != null ? buttonDisable.atlas.GetIndexByName(buttonDisable.name) : -1;
					if( index != -1 && cachedSprite) 
					{
						cachedSprite.SetSprite(buttonDisable.atlas, index);
					}
					else if (buttonDisable.atlas == null && cachedSprite)
					{
						// A single texture with no atlas is set as setState sets it.
						setSpriteInfo(buttonDisable);
					}
				}
			}
		}
	}
	
	public override void OnTouchDown (DeviceInput _touchInfo, GameObject _sender) 
	{
		// All three touch handlers do nothing while _controlEnable is false.
		if (_controlEnable) this.setState(ButtonState.Click);
	}
	
	public override void OnTouchUp (DeviceInput _touchInfo, GameObject _sender) 
	{
		if (_controlEnable) 
		{
			this.setState(ButtonState.Normal);
			
			if (buttonClickSound != null) SoundManager.Instance.Play2DSound(buttonClickSound);
			
			// onTouch fires only on touch-up, after the sprite change and the sound.
			if (onTouch != null) onTouch(_touchInfo, _sender);
		}
	}
	
	public override void OnTouchCancelled (DeviceInput _touchInfo)
	{
		if (_controlEnable) this.setState(ButtonState.Normal);
	}

	// Builds dinamically the spriteInfo of the Idle state for not assigned sprites.
	void Awake() 
	{
		this.currentState = ButtonState.Normal;
		cachedSprite = this.gameObject.GetComponent<exSprite>();

		// buttonNormal is always rebuilt here from the sprite shown at start, replacing any value
		// set on the component.
		buttonNormal = new SpriteInfo();
		if(cachedSprite.useAtlas) 
		{
			// The name is read from the atlas element at the sprite's current index, so
			// GetIndexByName can find it again later.
			buttonNormal.name = cachedSprite.atlas.elements[cachedSprite.index].name;
			buttonNormal.textureGUID = cachedSprite.textureGUID;
			buttonNormal.atlas = cachedSprite.atlas;
			buttonNormal.singleTexture = null;
		}
		else
		{
			buttonNormal.singleTexture = cachedSprite.renderer.material.mainTexture;
			if(buttonNormal.singleTexture != null) 
			{
				buttonNormal.name = buttonNormal.singleTexture.name;
				buttonNormal.textureGUID = cachedSprite.textureGUID;
				buttonNormal.atlas = null;				
			}
			else
			{
				// With neither an atlas nor a texture there is no normal image, so later
				// setState(Normal) calls log a warning.
				buttonNormal = null;
			}
		}
	}

	public void setState(ButtonState _state)
	{
		if(cachedSprite == null) 
		{
			cachedSprite = this.gameObject.GetComponent<exSprite>();
		}
		bool stateAssigned = false;
		
		switch(_state) 
		{
			case ButtonState.Hover:
				stateAssigned = setSpriteInfo(buttonHover);
				break;
			case ButtonState.Click:
				stateAssigned = setSpriteInfo(buttonClick);
				break;
			// Normal and any other value use buttonNormal.
			default:
				stateAssigned = setSpriteInfo(buttonNormal);
				break;
		}
		
		if(stateAssigned)
		{
			this.currentState = _state;
		} 
		else 
		{
			Debug.LogWarning("Not defined index for state: "+_state);
		}
	}
	
	private bool setSpriteInfo(SpriteInfo _sprite)
	{
		if (_sprite != null)
		{
			// An atlas takes priority: if the name is not in it, the method returns false without
			// trying singleTexture.
			if (_sprite.atlas != null)
			{
				int index = _sprite.atlas.GetIndexByName(_sprite.name);
				if(index != -1) 
				{
					cachedSprite.SetSprite(_sprite.atlas, index);
					return true;
				}
			}
			else if(_sprite.singleTexture != null)
			{
				cachedSprite.renderer.material.mainTexture = _sprite.singleTexture;
				// The sprite is resized to the texture's pixel size.
				cachedSprite.width = _sprite.singleTexture.width;
				cachedSprite.height = _sprite.singleTexture.height;
				return true;
			}		
		}
		return false;
	}
	
	public ButtonState getState()
	{
		return this.currentState;
	}
}
