/*
 * Fits a string into a fixed zone, either by scaling the object down or by word-wrapping it.
 * Subclasses supply only the anchor and the way text reaches the renderer. setText stores the
 * string, pushes it, then calls updateScale, which measures by pushing trial strings through
 * setInternalText and reading renderer bounds with the transform briefly reset. The last string
 * pushed is what shows, so updateScale always finishes by pushing the final text.
 */
using UnityEngine;

public abstract class FixedText : MonoBehaviour 
{
	public enum ANCHOR 
	{
		UPPER_LEFT	= 0,
		UPPER_CENTER	= 1,
		UPPER_RIGHT	= 2,
		MIDDLE_LEFT	= 3,
		MIDDLE_CENTER	= 4,
		MIDDLE_RIGHT	= 5,
		LOWER_LEFT	= 6,
		LOWER_CENTER	= 7,
		LOWER_RIGHT	= 8
	}
	
	public bool resizeTextWidth = false;
	public bool resizeTextHeight = false;
	public bool keepAspectRatio = true;
	/// <summary>
	/// Both values are in local units; a zero y leaves height unchecked when scaling.
	/// </summary>
	public Vector2 drawableZone = Vector2.zero; // zero means not limited
	
	public string text;
	
	protected abstract ANCHOR getAnchor();
	
	protected abstract void setInternalText ( string text );
	
	public void setText ( string _text ) 
	{
		text = _text;
		setInternalText(_text);
		updateScale();
	}
	
	protected float getWordLenghtInPixels ( string text ) 
	{
		setInternalText(text);
		return getLocalBounding().x;
	}

	/// <summary>
	/// Reads renderer.bounds, a world-space box, as an unscaled and unrotated local size by
	/// detaching from the parent and resetting the transform first, then restores parent, rotation,
	/// position and scale in that order.
	/// </summary>
	protected Vector3 getLocalBounding () 
	{
		// Restore the position and rotation afterwards
		// Just to bypass a bug, we force it to have no rotation and position
		Quaternion rot = transform.localRotation;
		Vector3 pos = transform.localPosition;
		Vector3 scale = transform.localScale;
		Transform parent = transform.parent;
		transform.parent = null;
		transform.rotation = Quaternion.identity;
		transform.position = Vector3.zero;
		transform.localScale = Vector3.one;
		
		Vector3 localBound = renderer.bounds.size;
		
		transform.parent = parent;
		transform.localRotation = rot;
		transform.localPosition = pos;
		transform.localScale = scale;
		
		return localBound;
	}
	
	void OnDrawGizmosSelected() 
	{
		if ( drawableZone.x != 0 ) 
		{
			Vector3 size = new Vector3 ( drawableZone.x, drawableZone.y, 0 );
			Vector3 offset = Vector3.zero;
			switch ( getAnchor() ) 
			{
				case ANCHOR.UPPER_RIGHT:
				case ANCHOR.MIDDLE_RIGHT:
				case ANCHOR.LOWER_RIGHT:
					// The box is shifted by half its width so its edge sits on the anchor; e.g. a
					// right anchor with a 200-wide zone centers the box at x = -100.
					offset.x = -0.5f;
					break;
				case ANCHOR.UPPER_LEFT:
				case ANCHOR.MIDDLE_LEFT:
				case ANCHOR.LOWER_LEFT:
					offset.x = 0.5f;
					break;
			}
			switch ( getAnchor() ) 
			{
				case ANCHOR.UPPER_RIGHT:
				case ANCHOR.UPPER_CENTER:
				case ANCHOR.UPPER_LEFT:
					offset.y = -0.5f;
					break;
				case ANCHOR.LOWER_RIGHT:
				case ANCHOR.LOWER_CENTER:
				case ANCHOR.LOWER_LEFT:
					offset.y += 0.5f;
					break;
			}
			if ( resizeTextWidth || resizeTextHeight ) 
			{
				transform.localScale = Vector3.one;
			}        
			else 
			{
				// Without resizing only the width wraps, so height is drawn as effectively
				// unbounded.
				size.y = 100000;
			}
			Gizmos.color = Color.red;        
			Gizmos.matrix = renderer.localToWorldMatrix;
			Gizmos.DrawWireCube(Vector3.Scale(size, offset), size);
			Gizmos.matrix = Matrix4x4.identity;
			// Selecting the object in the editor refits its text each time the gizmo is drawn.
			updateScale();
		}
	}
	
	public void updateScale() 
	{
		if ( drawableZone.x != 0 ) 
		{
			if ( resizeTextWidth || resizeTextHeight ) 
			{
				setInternalText(text);
				Vector3 localBounding = getLocalBounding();
				float newXScale = 1.0f;
				float newYScale = 1.0f;
				// Example: text 400 wide in a 200-wide zone gives an x scale of 200 / 400 = 0.5;
				// text already inside the zone keeps 1.
				if ( localBounding.x > drawableZone.x && resizeTextWidth && localBounding.x != 0 )
				{
					newXScale = drawableZone.x / localBounding.x;
				}
				if ( localBounding.y > drawableZone.y && resizeTextHeight && localBounding.y != 0 && drawableZone.y != 0 )
				{
					newYScale = drawableZone.y / localBounding.y;
				}
				if ( keepAspectRatio && newXScale != newYScale ) 
				{
					// With x at 0.5 and y at 1, both become 0.5, so the text shrinks evenly.
					newYScale = newXScale = Mathf.Min(newXScale, newYScale);
				}
				// Z scale is set to zero.
				transform.localScale = new Vector3(newXScale, newYScale, 0);
			}
			else 
			{
				// Greedy wrap: each word is measured together with the current line, and once that
				// exceeds the zone width the line is committed and the word starts a new one. A
				// word wider than the zone on its own still gets a line of its own.
				string [] words = text.Split(' ');
				string resultText = string.Empty;
				string auxText = string.Empty;
				foreach ( string word in words ) 
				{
					float length = getWordLenghtInPixels(auxText + ' ' + word);
					
					if ( length > drawableZone.x && auxText != string.Empty ) 
					{
						resultText += auxText + '\n';
						auxText = word;
					}
					else 
					{
						auxText = (auxText != string.Empty) ? auxText + ' ' + word : word;
					}
				}
				
				if ( auxText != string.Empty ) 
				{
					// Every line, the last included, ends with a newline.
					resultText += auxText + '\n';
				}
				
				setInternalText(resultText);
			}
		}
		else 
		{
			// With no zone set, the stored text is shown unchanged.
			setInternalText(text);
		}
	}
}
