// Plain stand-in for the ex2D sprite plugin's exPlane, exSpriteBase and the empty namespace Ex2D.Detail:
// ex2D is a renderer, and nothing is drawn here; the planes hold their values.
using UnityEngine;

namespace Ex2D.Detail { static class Empty { } }

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class exPlane : MonoBehaviour
{
    public enum Anchor { TopLeft = 0, TopCenter = 1, TopRight = 2, MidLeft = 3, MidCenter = 4, MidRight = 5, BotLeft = 6, BotCenter = 7 }

    [SerializeField] Anchor anchor_ = Anchor.MidCenter;

    public Anchor anchor { get { return anchor_; } set { anchor_ = value; } }
    public MeshFilter meshFilter { get { return GetComponent<MeshFilter>(); } }
}

public class exSpriteBase : exPlane
{
    [SerializeField] Vector2 scale_ = Vector2.one;

    public Vector2 scale { get { return scale_; } set { scale_ = value; } }
}
