// Plain stand-in for the ex2D sprite plugin's exSprite: a blank sprite holding its size and atlas entry;
// spanim is the sprite animation on the same object.
using UnityEngine;

public class exSprite : exSpriteBase
{
    public string textureGUID = "";
    [SerializeField] exAtlas atlas_;
    [SerializeField] int index_ = -1;
    [SerializeField] float width_ = 64f;
    [SerializeField] float height_ = 64f;

    public exAtlas atlas { get { return atlas_; } }
    public int index { get { return index_; } }
    public bool useAtlas { get { return atlas_ != null && index_ >= 0; } }
    public float width { get { return width_; } set { width_ = value; } }
    public float height { get { return height_; } set { height_ = value; } }

    /// <summary>The exSpriteAnimation on this object, or null.</summary>
    public exSpriteAnimation spanim { get { return GetComponent<exSpriteAnimation>(); } }

    public void SetSprite(exAtlas _atlas, int _index) { SetSprite(_atlas, _index, false); }
    public void SetSprite(exAtlas _atlas, int _index, bool _changeDefaultAnimSprite)
    {
        atlas_ = _atlas;
        index_ = _index;
    }

    public void ForceUpdateMesh(Mesh _mesh) { }
}
