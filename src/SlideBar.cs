/*
 * Turns a dragged anchor into a value: the anchor stays on a segment from its starting position
 * out to maxDistance along movementAxis, and its fraction of that distance maps linearly onto
 * minValue to maxValue. While enabled, it listens to the anchor's move and touch-up events. Each
 * move either follows the finger, clamped to the segment, or with snap on jumps by one whole-value
 * step. It then resizes an optional masked bar to the same fraction and raises
 * OnSlideBarValueChangeEvent. SetValue and SetPercentage place the anchor directly without raising
 * it.
 */
using System;
using UnityEngine;

[AddComponentMenu("Bravo/GUI/SlideBar/Bar")]
public class SlideBar : MonoBehaviour
{
    public delegate void OnSlideBarValueChange(SlideBar _targetSlideBar);

    public SlideBarDragableAnchor dragableAnchor;

    public float minValue;

    public float maxValue;

    public float maxDistance;

    public Vector3 movementAxis;

    public Vector3 farthestAnchorPosition;

    public Vector3 originalAnchorPosition;

    public bool snap;

    public float snapUmbral;

    public exSoftClip maskedBar;

    public bool hasMaskedBar;

    public Vector3 minimumHandle;

    public Vector3 maximumHandle;

    /// <summary>
    /// Event position from the previous move; zero means there is no baseline, so the next move
    /// event only records its position.
    /// </summary>
    private Vector3 previousFrameAnchorPosition = Vector3.zero;

    private float originalBarClipWidth;

    private float originalBarClipHeigth;

    private Transform myAnchorTransform;

    /// <summary>
    /// Number of whole-value steps, truncated to an int: a range of 0 to 10 gives 10.
    /// </summary>
    private int minMaxDifference;

    private int currentPosition;

    private float previousDistanceFromOrigin;

    public event OnSlideBarValueChange OnSlideBarValueChangeEvent;

    private void Awake()
    {
        // Scaling must come before Normalize, because the scale is read along the raw axis:
        // maxDistance 100 with localScale (2,1,1) and axis (1,0,0) becomes 200.
        maxDistance *= Vector3.Scale(base.transform.localScale, movementAxis).magnitude;
        movementAxis.Normalize();
        myAnchorTransform = dragableAnchor.transform;
        originalAnchorPosition = myAnchorTransform.transform.position;
        farthestAnchorPosition = myAnchorTransform.position + movementAxis * maxDistance;
        minMaxDifference = (int)(maxValue - minValue);
        currentPosition = 0;
        maximumHandle = myAnchorTransform.position + movementAxis * maxDistance;
        minimumHandle = myAnchorTransform.position;
        if (maskedBar != null)
        {
            originalBarClipWidth = maskedBar.width;
            originalBarClipHeigth = maskedBar.height;
        }
        if (movementAxis == Vector3.zero)
        {
            Debug.LogWarning("MovementAxis must be different to 0 so scrollbar can works");
        }
    }

    private void OnEnable()
    {
        dragableAnchor.onMove += DragableAnchorMovedEvent;
        dragableAnchor.onTouchUp += OnTouchUpEvent;
    }

    private void OnDisable()
    {
        dragableAnchor.onTouchUp -= OnTouchUpEvent;
        dragableAnchor.onMove -= DragableAnchorMovedEvent;
    }

    public void DragableAnchorMovedEvent(DeviceInput _input, Vector3 _newPosition)
    {
        bool snapped = false;
        bool forward = true;
        bool unmoved = false;
        if (previousFrameAnchorPosition != Vector3.zero)
        {
            Vector3 delta = _newPosition - previousFrameAnchorPosition;
            Vector3 draggedPosition = myAnchorTransform.position + Vector3.Scale(delta, new Vector3(Mathf.Abs(movementAxis.x), Mathf.Abs(movementAxis.y), Mathf.Abs(movementAxis.z)));
            if (snap)
            {
                if (delta.magnitude > snapUmbral)
                {
                    float distanceFromOrigin = Vector3.Distance(draggedPosition, originalAnchorPosition);
                    forward = IsForward(delta);
                    unmoved = (distanceFromOrigin == previousDistanceFromOrigin);
                    previousDistanceFromOrigin = distanceFromOrigin;
                }
                else
                {
                    unmoved = true;
                }
                // Snap stepping: with maxDistance 200 and values 0 to 10, stepLength is 20. An
                // anchor 55 from the origin is at step round(2.75) = 3, so a forward move puts it
                // at 80 and a backward one at 40.
                float stepLength = maxDistance / (float)minMaxDifference;
                currentPosition = Mathf.RoundToInt(GetCurrentPercentage() * maxDistance / stepLength);
                float nextStepDistance = stepLength * (float)(currentPosition + 1);
                nextStepDistance = Mathf.Clamp(nextStepDistance, stepLength, maxDistance);
                float previousStepDistance = stepLength * (float)(currentPosition - 1);
                previousStepDistance = Mathf.Clamp(previousStepDistance, 0f, stepLength * (float)minMaxDifference);
                if (nextStepDistance <= maxDistance && forward && !unmoved)
                {
                    myAnchorTransform.position = originalAnchorPosition + movementAxis * nextStepDistance;
                    snapped = true;
                }
                else if (previousStepDistance >= 0f && !forward && !unmoved)
                {
                    myAnchorTransform.position = originalAnchorPosition + movementAxis * previousStepDistance;
                    snapped = true;
                }
                else
                {
                    // An unmoved snap also counts as snapped, so the baseline is cleared and the
                    // next event only records a position; each snapped step therefore needs two
                    // move events.
                    snapped = true;
                }
            }
            else
            {
                // Free drag adds only the axis components of the finger delta. The distances are
                // unsigned: beyond maxDistance from the origin pins the anchor to the far end, and
                // beyond maxDistance from the far end pins it to the origin.
                myAnchorTransform.position = draggedPosition;
                if (IsMinimumReached())
                {
                    myAnchorTransform.position = originalAnchorPosition + movementAxis * maxDistance;
                }
                if (IsMaximumReached())
                {
                    myAnchorTransform.position = originalAnchorPosition;
                }
            }
            if (maskedBar != null)
            {
                // Only an axis exactly up, down, left or right resizes the bar; any other axis
                // leaves it unchanged.
                if (movementAxis == Vector3.up || movementAxis == Vector3.down)
                {
                    maskedBar.height = originalBarClipHeigth * GetCurrentPercentage();
                }
                else if (movementAxis == Vector3.left || movementAxis == Vector3.right)
                {
                    maskedBar.width = originalBarClipWidth * GetCurrentPercentage();
                }
            }
            if (OnSlideBarValueChangeEvent != null)
            {
                OnSlideBarValueChangeEvent(this);
            }
        }
        if (!snapped)
        {
            previousFrameAnchorPosition = _newPosition;
        }
        else
        {
            previousFrameAnchorPosition = Vector3.zero;
        }
    }

    private bool IsMinimumReached()
    {
        return Vector3.Distance(myAnchorTransform.position, originalAnchorPosition) >= maxDistance;
    }

    private bool IsMaximumReached()
    {
        return Vector3.Distance(myAnchorTransform.position, farthestAnchorPosition) >= maxDistance;
    }

    /// <summary>
    /// Forward means the larger-magnitude component of the delta is positive, regardless of
    /// movementAxis.
    /// </summary>
    private bool IsForward(Vector3 direction)
    {
        if (Mathf.Abs(direction.y) > Mathf.Abs(direction.x))
        {
            if (direction.y > 0f)
            {
                return true;
            }
            return false;
        }
        else
        {
            if (direction.x > 0f)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// For example, a fraction of 0.25 over a range of 0 to 10 gives 2.5.
    /// </summary>
    public float GetCurrentValue()
    {
        return Mathf.Clamp(GetCurrentPercentage() * (maxValue - minValue) + minValue, minValue, maxValue);
    }

    public int GetRoundedCurrentValue()
    {
        return Mathf.RoundToInt(GetCurrentValue());
    }

    /// <summary>
    /// Unsigned distance from the origin over maxDistance: 0 at the origin and 1 at the far end.
    /// </summary>
    public float GetCurrentPercentage()
    {
        return Vector3.Distance(myAnchorTransform.position, originalAnchorPosition) / maxDistance;
    }

    public float GetCurrentDistance()
    {
        return (1f - GetCurrentPercentage()) * maxDistance;
    }

    /// <summary>
    /// Clearing the baseline on release keeps the next drag from measuring its delta from this
    /// drag's last point.
    /// </summary>
    public void OnTouchUpEvent(DeviceInput _input)
    {
        previousFrameAnchorPosition = Vector3.zero;
    }

    /// <summary>
    /// Out-of-range values are logged but still clamped and applied; with a range of 10 to 20, a
    /// value of 15 gives a fraction of 0.5.
    /// </summary>
    public void SetValue(float _value)
    {
        if (_value < minValue || _value > maxValue)
        {
            Debug.LogError("You must assign a valid value for SlideBar between: " + minValue + " " + maxValue);
        }
        _value = Mathf.Clamp(_value, minValue, maxValue);
        float range = maxValue - minValue;
        float offset = _value - minValue;
        SetPercentage(offset / range);
    }

    /// <summary>
    /// Places the anchor and resizes the bar without raising the value-change event.
    /// </summary>
    public void SetPercentage(float _newPercentage)
    {
        _newPercentage = Mathf.Clamp(_newPercentage, 0f, 1f);
        myAnchorTransform.position = originalAnchorPosition + movementAxis * maxDistance * _newPercentage;
        if (maskedBar != null)
        {
            if (movementAxis == Vector3.up || movementAxis == Vector3.down)
            {
                maskedBar.height = originalBarClipHeigth * GetCurrentPercentage();
            }
            else if (movementAxis == Vector3.left || movementAxis == Vector3.right)
            {
                maskedBar.width = originalBarClipWidth * GetCurrentPercentage();
            }
        }
    }
}
