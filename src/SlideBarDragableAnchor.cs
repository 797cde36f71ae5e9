/*
 * Relays this control's drags and releases to subscribers, and reports a cancelled touch the same
 * way as a release.
 */
using UnityEngine;

[AddComponentMenu("Bravo/GUI/SlideBar/Anchor")]
public class SlideBarDragableAnchor : UIControl
{
    public delegate void MoveHandler(DeviceInput _touchInfo, Vector3 _newPosition);

    public delegate void TouchUpHandler(DeviceInput _touchInfo);

    public event MoveHandler onMove;

    public event TouchUpHandler onTouchUp;

    public override void OnTouchMoved(DeviceInput _touchInfo, Vector3 _newPosition)
    {
        base.OnTouchMoved(_touchInfo, _newPosition);
        if (onMove != null)
        {
            onMove(_touchInfo, _newPosition);
        }
    }

    public override void OnTouchUp(DeviceInput _touchInfo, GameObject _sender)
    {
        base.OnTouchUp(_touchInfo, _sender);
        if (onTouchUp != null)
        {
            onTouchUp(_touchInfo);
        }
    }

    /// <summary>
    /// Reporting a cancel as a release lets listeners such as SlideBar clear their drag baseline.
    /// </summary>
    public override void OnTouchCancelled(DeviceInput _touchInfo)
    {
        base.OnTouchCancelled(_touchInfo);
        if (onTouchUp != null)
        {
            onTouchUp(_touchInfo);
        }
    }
}
