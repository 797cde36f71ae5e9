// Plain stand-in for the ex2D sprite plugin's exSpriteFont: keeps its text (the host prints it) and
// measures it in a blank fixed-size font (glyphs 16 x 32 units), so that text layout has numbers to use.
using System;
using UnityEngine;

public class exSpriteFont : exSpriteBase
{
    const float GlyphWidth = 16f, LineHeight = 32f;

    [SerializeField] string text_ = "";
    [SerializeField] Color topColor_ = Color.white;
    [SerializeField] Color botColor_ = Color.white;
    [SerializeField] bool useMultiline_;
    [SerializeField] bool useOutline_;
    [SerializeField] bool useShadow_;

    public string text { get { return text_; } set { text_ = value ?? ""; } }
    public Color topColor { get { return topColor_; } set { topColor_ = value; } }
    public Color botColor { get { return botColor_; } set { botColor_ = value; } }
    public bool useMultiline { get { return useMultiline_; } set { useMultiline_ = value; } }
    public bool useOutline { get { return useOutline_; } set { useOutline_ = value; } }
    public bool useShadow { get { return useShadow_; } set { useShadow_ = value; } }

    /// <summary>Per line its width and kerning (none); half the scaled size of the text's box; and
    /// the offset of the box's centre from the anchor.</summary>
    public void CalculateSize(out float[] _lineWidths, out float[] _kernings, out float _halfWidthScaled,
                              out float _halfHeightScaled, out float _offsetX, out float _offsetY)
    {
        string[] lines = useMultiline_ ? text_.Split('\n') : new string[] { text_.Replace("\n", "") };
        _lineWidths = new float[lines.Length];
        _kernings = new float[lines.Length];
        float width = 0f;
        for (int i = 0; i < lines.Length; i++)
        {
            _lineWidths[i] = lines[i].Length * GlyphWidth;
            width = Math.Max(width, _lineWidths[i]);
        }
        _halfWidthScaled = width * 0.5f * scale.x;
        _halfHeightScaled = lines.Length * LineHeight * 0.5f * scale.y;
        int column = (int)anchor % 3, row = (int)anchor / 3;
        _offsetX = column == 0 ? _halfWidthScaled : column == 2 ? -_halfWidthScaled : 0f;
        _offsetY = row == 0 ? -_halfHeightScaled : row == 2 ? _halfHeightScaled : 0f;
    }

    public void ForceUpdateMesh(Mesh _mesh) { }
    public void UpdateMesh(Mesh _mesh) { }
}
