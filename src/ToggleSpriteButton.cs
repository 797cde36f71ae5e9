/*
 * Cycles the exSprite on the same object through the buttonStates images, one step per touch-up,
 * wrapping from the last back to the first. setState picks an image by index or by name.
 * currentStateIndex changes only when that image is applied. Each touch-up also plays the optional
 * sound and raises onTouch.
 */
using UnityEngine;

[AddComponentMenu("Bravo/GUI/ToggleSpriteButton")]
[RequireComponent (typeof (exSprite))]
public class ToggleSpriteButton : UIControl 
{
	public delegate void TouchHandler(DeviceInput _touchInfo, GameObject _sender);
	public event TouchHandler onTouch;
	
	/// <summary>
	/// After Awake this is -1 when buttonStates is empty and 0 otherwise. Awake does not apply that
	/// sprite.
	/// </summary>
	public int currentStateIndex { get; private set;}
	
	public SpriteInfo[] buttonStates;

	public int buttonStatesEditorSize;
	
	public AudioClip buttonClickSound;

	private exSprite cachedSprite;
	
	// Use this for initialization
	void Awake ()
	{
		cachedSprite = this.gameObject.GetComponent<exSprite>();

		if (buttonStates.Length >0)
		{
			currentStateIndex = 0;
		}
		else
		{
			currentStateIndex=-1;
		}
	}
	
	void OnEnable() 
	{
	}

	void OnDisable() 
	{
	}
	
	public void setState(string _state)
	{
		for (int i=0; i< buttonStates.Length; i++)
		{
			// The first state with a matching name wins; if none matches, nothing changes and
			// nothing is logged.
			if (buttonStates[i].name == _state)
			{
				setState(i);
				break;
			}
		}
	}
	
	public void setState(int _stateIndex)
	{
		// Out-of-range indexes, including -1, only log a warning.
		if (_stateIndex < buttonStates.Length && _stateIndex >= 0)
		{
			if (setSpriteInfo(buttonStates[_stateIndex]))
			{
				currentStateIndex= _stateIndex;
			}
			else 
			{
				Debug.LogWarning( "ToggleButton.setState(" + _stateIndex + "): not defined index for sprite name " + buttonStates[_stateIndex].name+"."  ) ;
			}
		}
		else 
		{
			Debug.LogWarning( "ToggleButton.setState(" + _stateIndex + "): out of defined States."  ) ;
		}
	}
	
	public string getCurrentState()
	{
		return buttonStates[currentStateIndex].name;
	}
	
	private bool setSpriteInfo(SpriteInfo _sprite)
	{
		if (_sprite != null)
		{
			// An atlas takes priority: a name missing from it returns false without trying
			// singleTexture.
			if (_sprite.atlas != null)
			{
				int index = _sprite.atlas.GetIndexByName(_sprite.name);
				if(index != -1) 
				{
					if (cachedSprite == null) cachedSprite = this.gameObject.GetComponent<exSprite>();
					cachedSprite.SetSprite(_sprite.atlas, index);
					return true;
				}
			}
			else if(_sprite.singleTexture != null)
			{
				cachedSprite.renderer.material.mainTexture = _sprite.singleTexture;
				cachedSprite.width = _sprite.singleTexture.width;
				cachedSprite.height = _sprite.singleTexture.height;
				return true;
			}		
		}
		return false;
	}
	
	public override void OnTouchUp (DeviceInput _touchInfo, GameObject _sender) 
	{
		// The index advances before setState, so it stays advanced even if that image cannot be
		// applied. With three states, index 2 wraps to 0.
		this.currentStateIndex++;
		if (this.currentStateIndex >= buttonStates.Length )
		{
			this.currentStateIndex = 0;
		}
		
		setState(this.currentStateIndex);
		
		if ( buttonClickSound != null ) SoundManager.Instance.Play2DSound(buttonClickSound);

		if (onTouch != null) onTouch(_touchInfo, _sender);
	}
}
