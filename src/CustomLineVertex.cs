/*
 * Plain data for one line vertex: position, color (white by default) and width (1 by default).
 */
using UnityEngine;

public class CustomLineVertex
{
    public Vector3 position = Vector3.zero;
    public Color color = Color.white;
    public float width = 1f;
}
