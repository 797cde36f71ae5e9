// Plain stand-in for the ex2D sprite plugin's exSoftClip: a clipping rectangle of a size (nothing is
// clipped, since nothing is drawn).
using UnityEngine;

public class exSoftClip : exPlane
{
    [SerializeField] float width_ = 100f;
    [SerializeField] float height_ = 100f;

    public float width { get { return width_; } set { width_ = value; } }
    public float height { get { return height_; } set { height_ = value; } }

    public void UpdateClipList() { }
}
