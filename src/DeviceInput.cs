/*
 * Holds one touch-style input: phase, finger id, position and movement; new instances start
 * Inactive.
 */
using UnityEngine;

public class DeviceInput
{
    public enum Phase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
        Inactive
    } 
    public DeviceInput.Phase phase = DeviceInput.Phase.Inactive;
    public int fingerId;
    public Vector2 position;
    public Vector2 deltaPosition;
}
