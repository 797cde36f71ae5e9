/*
 * Adapts Unity's TextMesh to the FixedText base: its anchor is translated into the shared ANCHOR
 * enum, and strings are written straight to the TextMesh text property. The component is cached in
 * Awake and fetched again lazily if the cache is null when either override runs.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class FixedTextMesh : FixedText {

	private TextMesh cachedText = null;
	
	private void Awake ()
	{
		cachedText = (TextMesh)GetComponent(typeof(TextMesh));
	}
	
	protected override ANCHOR getAnchor ()
	{
		if ( cachedText == null ) 
		{
			cachedText = (TextMesh)GetComponent(typeof(TextMesh));
		}
		
		switch (cachedText.anchor)
		{
			case TextAnchor.UpperLeft:
				return ANCHOR.UPPER_LEFT;
			case TextAnchor.UpperCenter:
				return ANCHOR.UPPER_CENTER;
			case TextAnchor.UpperRight:
				return ANCHOR.UPPER_RIGHT;
			case TextAnchor.MiddleLeft:
				return ANCHOR.MIDDLE_LEFT;
			case TextAnchor.MiddleCenter:
				return ANCHOR.MIDDLE_CENTER;
			case TextAnchor.MiddleRight:
				return ANCHOR.MIDDLE_RIGHT;
			case TextAnchor.LowerLeft:
				return ANCHOR.LOWER_LEFT;
			case TextAnchor.LowerCenter:
				return ANCHOR.LOWER_CENTER;
			default:
				// LowerRight, and any unlisted anchor, maps to LOWER_RIGHT.
				return ANCHOR.LOWER_RIGHT;
		}
	}
	
	protected override void setInternalText ( string text ) 
	{
		if ( cachedText == null ) 
		{
			cachedText = (TextMesh)GetComponent(typeof(TextMesh));
		}
		// Only the text property is set; unlike the sprite-font version, no explicit mesh rebuild
		// is called here.
		cachedText.text = text;
	}
}
