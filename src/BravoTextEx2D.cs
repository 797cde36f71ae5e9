/*
 * Implements the BravoText hooks over an ex2D exSpriteFont on the same object. The base class's
 * translation, word wrapping and fit-to-dimensions logic therefore drive this font's text, scale
 * and multiline flag. Both size and offset come from the font's CalculateSize.
 */
using UnityEngine;

[RequireComponent (typeof (exSpriteFont))]
[AddComponentMenu("Bravo/Text/BravoText For ex2D")]
public class BravoTextEx2D : BravoText 
{
	exSpriteFont ex2dTextComponent;
	
	protected override void SetTextWithoutUpdateScale(string _newText)
	{ 
		GetTextComponent().text = _newText;
		// Force Recalculate the text component's mesh
		GetTextComponent().ForceUpdateMesh(GetTextComponent().meshFilter.sharedMesh);		
	}
	
	public override string GetText()
	{
		return GetTextComponent().text;
	}
	
	protected override Vector2 GetSize()
	{
		float rectWidth, rectHeight, offsetX, offsetY;
		float[] lineHeights, lineWidths;
		
		GetTextComponent().CalculateSize(out lineHeights, out lineWidths, out rectWidth, out rectHeight, out offsetX, out offsetY);
		
		// The size is twice the rect width and height from CalculateSize, times the world scale.
		// For example, rectWidth 50 with lossyScale.x 0.5 gives 50, which UpdateScale then
		// compares with dimensions.
		Vector2 vSize = new Vector2(rectWidth*2*transform.lossyScale.x,rectHeight*2*transform.lossyScale.y);
		return vSize;
	}
	
	protected override Vector2 GetOffset()
	{
		float rectWidth, rectHeight, offsetX, offsetY;
		float[] lineHeights, lineWidths;
		
		GetTextComponent().CalculateSize(out lineHeights, out lineWidths, out rectWidth, out rectHeight, out offsetX, out offsetY);
		
		// Unlike GetSize, the offset is returned unscaled.
		Vector2 offset = new Vector2(offsetX, offsetY);
		return offset;	
	}
	
	protected override void SetScale(float _xscale, float _yscale)
	{
		GetTextComponent().scale = new Vector2(_xscale, _yscale);
	}
	
	public override Vector2 GetScale()
	{
		return GetTextComponent().scale;
	}
	
	protected override void ResetScale()
	{
		GetTextComponent().scale = Vector2.one;
	}
	
	public override void SetMultiLine(bool _isMultiline)
	{
		// The base field is set too, because UpdateScale chooses its wrapping or scaling branch
		// from it.
		multiline = _isMultiline;
		GetTextComponent().useMultiline = _isMultiline;
	}
	
	public exSpriteFont GetTextComponent()
	{
		// The lookup is lazy so it still works when the base Awake calls GetText before anything
		// else has run.
		if (ex2dTextComponent == null)
		{
			ex2dTextComponent = this.GetComponent<exSpriteFont>();
		}
		return ex2dTextComponent;
	}
}
