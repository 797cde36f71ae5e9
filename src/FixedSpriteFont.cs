/*
 * Adapts an exSpriteFont component to the FixedText base, which does all measuring, scaling and
 * wrapping. It translates the font's anchor into the shared ANCHOR enum and pushes strings into
 * the font. The font component is cached in Awake and fetched again by either override if the
 * cache is still null when it is called.
 */
using UnityEngine;

[RequireComponent(typeof(exSpriteFont))]
public class FixedSpriteFont : FixedText {

	private exSpriteFont cachedText = null;
	
	private void Awake ()
	{
		cachedText = (exSpriteFont)GetComponent(typeof(exSpriteFont));
	}
	
	protected override ANCHOR getAnchor ()
	{
		if ( cachedText == null ) 
		{
			cachedText = (exSpriteFont)GetComponent(typeof(exSpriteFont));
		}
		
		switch (cachedText.anchor)
		{
			case exPlane.Anchor.TopLeft:
				return ANCHOR.UPPER_LEFT;
			case exPlane.Anchor.TopCenter:
				return ANCHOR.UPPER_CENTER;
			case exPlane.Anchor.TopRight:
				return ANCHOR.UPPER_RIGHT;
			case exPlane.Anchor.MidLeft:
				return ANCHOR.MIDDLE_LEFT;
			case exPlane.Anchor.MidCenter:
				return ANCHOR.MIDDLE_CENTER;
			case exPlane.Anchor.MidRight:
				return ANCHOR.MIDDLE_RIGHT;
			case exPlane.Anchor.BotLeft:
				return ANCHOR.LOWER_LEFT;
			case exPlane.Anchor.BotCenter:
				return ANCHOR.LOWER_CENTER;
			// BotRight, and any anchor value not listed above, maps to LOWER_RIGHT.
			default:
				return ANCHOR.LOWER_RIGHT;
		}
	}
	
	protected override void setInternalText ( string text ) 
	{
		if ( cachedText == null ) 
		{
			cachedText = (exSpriteFont)GetComponent(typeof(exSpriteFont));
		}
		cachedText.text = text;
		// The mesh is rebuilt at once so that the renderer bounds FixedText reads right after this
		// call, in getLocalBounding, come from the new string rather than the previous one.
		cachedText.ForceUpdateMesh(cachedText.meshFilter.sharedMesh);
	}
}
