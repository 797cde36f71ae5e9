/*
 * Drives a touch-scrolled list: a root transform holding the element objects moves along one axis
 * while dragged, keeps sliding on release with decaying inertia, springs back when taken past the
 * upper or lower limit, and can settle on the element nearest a snap point. Touch callbacks from
 * the UIControl base feed OnTouchMoved, which moves the root and collects drag force. OnTouchUp
 * and OnTouchCancelled call Stop, which turns that force into inertia. Update then runs a state
 * machine that eases the root each frame. UpdateBounds must run after elements are assigned,
 * because the spring-back targets come from their positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ScrollList : UIControl
{
    public Camera inputCamera;

    public exSoftClip softClip;

    public Transform scrollableRoot;

    public GameObject[] scrollableElements;

    [HideInInspector]
    public Vector3 scrollListAxis;

    public ScrollType scrollType;

    public Transform upperLimit;

    public Transform lowerLimit;

    public bool snapping;

    public bool snapInDirection;

    public Transform snapPosition;

    /// <summary>
    /// Holds the full element size until the first UpdateBounds with two or more elements, which
    /// halves it once; later bound calculations use the half.
    /// </summary>
    public float elementWidth;

    public float fixingPositionEaseVelocity = 7f;

    public float decelerationEaseVelocity = 3f;

    public float hardDecelerationEaseVelocity = 5f;

    public float snappingEaseVelocity = 7f;

    public float inputForceMultiplier = 0.01f;

    /// <summary>
    /// Overshoot distance at which the root stops following the finger and inertia is cut at once;
    /// it is also the divisor of the rubber-band drag factor.
    /// </summary>
    public float maxDistanceFromLimit = 50f;

    private ScrollStates scrollState = ScrollStates.STOPPED;

    private BoxCollider mainCollider;

    private Vector3 currentAcceleration = Vector3.zero;

    /// <summary>
    /// Root local position restored after overshooting the upper limit. It is captured once, at the
    /// first UpdateBounds that sees two or more elements, and Reset and ResetPosition also return
    /// the root to it.
    /// </summary>
    private Vector3 scrollPositionUpperReminder;

    /// <summary>
    /// Root local position the spring-back eases to past the lower limit; UpdateBounds recalculates
    /// it and Delete shifts it when elements close a gap.
    /// </summary>
    private Vector3 scrollPositionLowerReminder;

    /// <summary>
    /// Stop only adds inertia while the current acceleration is below this magnitude.
    /// </summary>
    private float maxAcceleration = 30f;

    /// <summary>
    /// A release whose accumulated drag force is below this counts as a tap: it is forwarded to the
    /// control under the finger and leaves no inertia.
    /// </summary>
    private float dragUmbral = 2f;

    private Vector3 lastScrollListPosition = Vector3.zero;

    private Vector3 accumulatedDragForce = Vector3.zero;

    private Vector3 oldTouchPosition = Vector3.zero;

    private Vector3 snappedPosition = Vector3.zero;

    private int indexToSnap;

    /// <summary>
    /// Frames spent in MOVING, counted by Update; Stop divides the accumulated drag force by it to
    /// get an average per frame.
    /// </summary>
    private int nFrames;

    /// <summary>
    /// True when the root last moved exactly along scrollListAxis; it picks which limit is tested
    /// and which neighbour direction-snapping goes to.
    /// </summary>
    private bool forwardDirection;

    private bool upperLimitExceeded;

    private bool lowerLimitExceeded;

    private bool firstTime = true;

    private float currentDistance;

    private void Awake()
    {
        mainCollider = GetComponent<BoxCollider>();
        if (mainCollider == null)
        {
            Debug.LogError("ERROR: ScrollList root node must have a boxcollider attached");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iPhone the force gained per touch delta is a hundred times larger and the tap
            // threshold doubles from 2 to 4.
            inputForceMultiplier *= 100f;
            dragUmbral = 4f;
        }
        if (scrollType == ScrollType.VERTICAL)
        {
            scrollListAxis = Vector3.down;
        }
        else if (scrollType == ScrollType.HORIZONTAL)
        {
            scrollListAxis = Vector3.right;
        }
        UpdateBounds();
    }

    /// <summary>
    /// Clears motion state so a re-enabled list starts STOPPED with no inertia; the direction
    /// baseline is taken from the root's current position.
    /// </summary>
    public void OnEnable()
    {
        lastScrollListPosition = scrollableRoot.transform.position;
        currentAcceleration = Vector3.zero;
        indexToSnap = 0;
        forwardDirection = false;
        nFrames = 0;
        scrollState = ScrollStates.STOPPED;
    }

    /// <summary>
    /// Computes the spring-back targets; with fewer than two elements nothing changes and both
    /// targets keep their old values. The lower target places the root so the last element ends
    /// elementWidth beyond the lower limit along the axis. For a horizontal list with the limit at
    /// local x 10, the last element at x 30 and elementWidth 4, the root goes to x = 10 - 30 - 4 =
    /// -24.
    /// </summary>
    private void UpdateBounds()
    {
        if (scrollableElements.Length >= 2)
        {
            Vector3 localPosition = scrollableElements[scrollableElements.Length - 1].transform.localPosition;
            if (scrollType == ScrollType.VERTICAL)
            {
                if (localPosition.y < lowerLimit.position.y)
                {
                    // The vertical case takes the absolute difference, so this target y is never
                    // negative.
                    float y = Mathf.Abs(localPosition.y - scrollableRoot.InverseTransformPoint(lowerLimit.position).y - elementWidth);
                    scrollPositionLowerReminder = new Vector3(scrollableRoot.transform.localPosition.x, y, scrollableRoot.transform.localPosition.z);
                }
                else
                {
                    scrollPositionLowerReminder = scrollableRoot.transform.localPosition;
                }
            }
            else if (localPosition.x > lowerLimit.position.x)
            {
                float x = scrollableRoot.InverseTransformPoint(lowerLimit.position).x - localPosition.x - elementWidth;
                scrollPositionLowerReminder = new Vector3(x, scrollableRoot.transform.localPosition.y, scrollableRoot.transform.localPosition.z);
            }
            else
            {
                scrollPositionLowerReminder = scrollableRoot.transform.localPosition;
            }
            // The upper target and the halving of elementWidth happen only once, so the first
            // lower target uses the full width and later ones use the half.
            if (firstTime)
            {
                scrollPositionUpperReminder = scrollableRoot.transform.localPosition;
                firstTime = false;
                elementWidth /= 2f;
            }
        }
    }

    /// <summary>
    /// The state blocks run in sequence within one frame, so a state set by an earlier block is
    /// handled by a later one in that same frame. A STOPPING list that reaches zero and snaps
    /// starts easing at once, and one that becomes STOPPED has its acceleration cleared.
    /// </summary>
    private void Update()
    {
        float deltaTime = Time.deltaTime;
        if (scrollState == ScrollStates.FIXING_POSITION)
        {
            if (upperLimitExceeded)
            {
                // Lerp with a factor of speed times deltaTime covers a fixed fraction of the
                // remaining gap each frame, so it approaches the target without landing on it;
                // hence the 0.1 closeness cutoff.
                scrollableRoot.transform.localPosition = Vector3.Lerp(scrollableRoot.transform.localPosition, scrollPositionUpperReminder, fixingPositionEaseVelocity * deltaTime);
                if (Vector3.Distance(scrollableRoot.transform.localPosition, scrollPositionUpperReminder) < 0.1f)
                {
                    upperLimitExceeded = false;
                    scrollState = ScrollStates.STOPPED;
                }
            }
            if (lowerLimitExceeded)
            {
                scrollableRoot.transform.localPosition = Vector3.Lerp(scrollableRoot.transform.localPosition, scrollPositionLowerReminder, fixingPositionEaseVelocity * deltaTime);
                if (Vector3.Distance(scrollableRoot.transform.localPosition, scrollPositionLowerReminder) < 0.1f)
                {
                    lowerLimitExceeded = false;
                    scrollState = ScrollStates.STOPPED;
                }
            }
        }
        if (scrollState == ScrollStates.STOPPING)
        {
            // Inside the limits inertia decays at decelerationEaseVelocity, and past a limit at
            // the harder rate. With a rate of 3 and deltaTime 0.02, each frame keeps 94% of the
            // acceleration.
            float decelerationRate = decelerationEaseVelocity;
            float distancePastLimit = 0f;
            if (UpperLimitReatched())
            {
                UpperLimitExceeded();
                distancePastLimit = Vector3.Distance(scrollableElements[0].transform.position, upperLimit.transform.position);
                decelerationRate = hardDecelerationEaseVelocity;
            }
            if (LowerLimitReatched())
            {
                LowerLimitExceeded();
                decelerationRate = hardDecelerationEaseVelocity;
                distancePastLimit = Vector3.Distance(scrollableElements[scrollableElements.Length - 1].transform.position, lowerLimit.transform.position);
            }
            // Overshoot beyond maxDistanceFromLimit drops inertia immediately instead of letting
            // it decay.
            if (distancePastLimit > maxDistanceFromLimit)
            {
                currentAcceleration = Vector3.zero;
            }
            currentAcceleration = Vector3.Lerp(currentAcceleration, Vector3.zero, decelerationRate * deltaTime);
            if (currentAcceleration.magnitude <= 0.05f)
            {
                currentAcceleration = Vector3.zero;
            }
            // Once inertia is gone, the list springs back, snaps, or just stops, in that order of
            // priority.
            if (currentAcceleration == Vector3.zero)
            {
                if (upperLimitExceeded || lowerLimitExceeded)
                {
                    scrollState = ScrollStates.FIXING_POSITION;
                }
                else if (snapping)
                {
                    SnapCloserElement();
                }
                else
                {
                    scrollState = ScrollStates.STOPPED;
                }
            }
            // Inertia is added to the world position, while the spring-back and snap targets are
            // local positions.
            scrollableRoot.position += currentAcceleration;
        }
        if (scrollState == ScrollStates.SNAPPING)
        {
            // Snapping eases like FIXING_POSITION, then sets the exact target so the element lands
            // on the snap point.
            scrollableRoot.localPosition = Vector3.Lerp(scrollableRoot.localPosition, snappedPosition, snappingEaseVelocity * deltaTime);
            if (Vector3.Distance(scrollableRoot.localPosition, snappedPosition) < 0.1f)
            {
                scrollableRoot.localPosition = snappedPosition;
                scrollState = ScrollStates.STOPPED;
            }
        }
        if (scrollState == ScrollStates.STOPPED)
        {
            currentAcceleration = Vector3.zero;
        }
        if (scrollState == ScrollStates.MOVING)
        {
            nFrames++;
        }
    }

    public override void OnTouchDown(DeviceInput _touchInfo, GameObject _sender)
    {
        if (base.enabled)
        {
            base.OnTouchDown(_touchInfo, _sender);
            // Resetting the force at each touch start makes tap detection and inertia reflect only
            // the current gesture.
            accumulatedDragForce = Vector3.zero;
        }
    }

    public override void OnTouchUp(DeviceInput _touchInfo, GameObject _sender)
    {
        base.OnTouchUp(_touchInfo, _sender);
        // A short release is forwarded as a touch-up to the first UIControl hit by a ray from the
        // touch point that is not a ScrollList. RaycastAll does not sort its hits by distance, so
        // this is the first in array order, not necessarily the nearest.
        if (accumulatedDragForce.magnitude < dragUmbral && scrollableElements != null && scrollableElements.Length > 0)
        {
            Vector3 origin = new Vector3(_touchInfo.position.x, _touchInfo.position.y, 0f);
            Ray ray = inputCamera.ScreenPointToRay(origin);
            foreach (RaycastHit hit in Physics.RaycastAll(ray))
            {
                UIControl control = hit.transform.GetComponent<UIControl>();
                if (control != null && control.GetComponent<ScrollList>() == null)
                {
                    control.OnTouchUp(_touchInfo, control.gameObject);
                    break;
                }
            }
        }
        // Stop runs after taps too; with little drag force it clears acceleration and enters
        // STOPPING.
        Stop();
    }

    public override void OnTouchCancelled(DeviceInput _touchInfo)
    {
        if (base.enabled)
        {
            base.OnTouchCancelled(_touchInfo);
            Stop();
        }
    }

    public override void OnTouchMoved(DeviceInput _touchInfo, Vector3 _newPosition)
    {
        if (base.enabled && scrollableElements.Length > 1)
        {
            base.OnTouchMoved(_touchInfo, _newPosition);
            // A zero value marks a new gesture, so the first move event yields a zero delta
            // instead of a jump from the previous gesture's last point; Stop sets it back to zero.
            if (oldTouchPosition == Vector3.zero)
            {
                oldTouchPosition = _newPosition;
            }
            Vector3 delta = _newPosition - oldTouchPosition;
            oldTouchPosition = _newPosition;
            // Masking drops the off-axis part of the finger movement: for a vertical list the mask
            // (0,1,0) turns a delta of (5,8,0) into (0,8,0).
            Vector3 axisMask = new Vector3(Mathf.Abs(scrollListAxis.x), Mathf.Abs(scrollListAxis.y), Mathf.Abs(scrollListAxis.z));
            delta.Scale(axisMask);
            float dragFactor = 1f;
            float distancePastLimit = 0f;
            // The overshoot flags are recomputed on every move, so a flag only lasts while the
            // list is still beyond its limit, whichever way it moves.
            upperLimitExceeded = upperLimitExceeded && LimitReatched(scrollableElements[0].transform.position, upperLimit.position, true);
            lowerLimitExceeded = lowerLimitExceeded && LimitReatched(scrollableElements[scrollableElements.Length - 1].transform.position, lowerLimit.position, false);
            // Each limit check depends on forwardDirection, so at most one of these two can pass
            // on a given move; reaching a limit also cancels any remaining inertia.
            if (UpperLimitReatched())
            {
                UpperLimitExceeded();
                distancePastLimit = Vector3.Distance(scrollableElements[0].transform.position, upperLimit.transform.position);
                currentAcceleration = Vector3.zero;
            }
            if (LowerLimitReatched())
            {
                LowerLimitExceeded();
                distancePastLimit = Vector3.Distance(scrollableElements[scrollableElements.Length - 1].transform.position, lowerLimit.transform.position);
                currentAcceleration = Vector3.zero;
            }
            // Rubber band: the farther past a limit, the less the root follows the finger. At 25
            // units past with maxDistanceFromLimit 50 the factor is 0.5; at 50 or more, the last
            // branch below no longer moves the root.
            dragFactor *= 1f - distancePastLimit / maxDistanceFromLimit;
            // The finger direction comes from InputHandler's raw touch delta rather than from the
            // event position. It is masked to the axis and reduced to a unit vector so it can be
            // compared with scrollListAxis.
            Vector3 fingerDirection = new Vector3(InputHandler.Touches[0].deltaPosition.normalized.x, InputHandler.Touches[0].deltaPosition.normalized.y, 0f);
            fingerDirection.Scale(axisMask);
            // Dragging back toward the inside moves at full speed; the flag stays while the list is
            // still past the limit, so a release there springs it back.
            if (upperLimitExceeded && fingerDirection.normalized == scrollListAxis * -1f)
            {
                scrollableRoot.transform.localPosition += delta;
                upperLimitExceeded = LimitReatched(scrollableElements[0].transform.position, upperLimit.position, true);
            }
            else if (lowerLimitExceeded && fingerDirection.normalized == scrollListAxis)
            {
                scrollableRoot.transform.localPosition += delta;
                lowerLimitExceeded = LimitReatched(scrollableElements[scrollableElements.Length - 1].transform.position, lowerLimit.position, false);
            }
            else if (distancePastLimit < maxDistanceFromLimit)
            {
                scrollableRoot.transform.localPosition += delta * dragFactor;
            }
            scrollState = ScrollStates.MOVING;
            accumulatedDragForce += GetNormalizedInputForce();
            UpdateDirectionStatus();
            // Storing the position after UpdateDirectionStatus makes the next move measure only
            // its own displacement.
            lastScrollListPosition = scrollableRoot.position;
        }
    }

    /// <summary>
    /// Turns the drag into inertia by dividing the accumulated force by the MOVING frame count and
    /// adding that average push to the acceleration. The push is discarded when it is NaN (zero
    /// force over zero frames), when it is below dragUmbral, or when the list is past a limit.
    /// Those releases go straight to deceleration and spring-back.
    /// </summary>
    private void Stop()
    {
        if (base.enabled)
        {
            scrollState = ScrollStates.STOPPING;
            Vector3 averageForce = accumulatedDragForce * (1f / nFrames);
            oldTouchPosition = Vector3.zero;
            if (!upperLimitExceeded && !lowerLimitExceeded && currentAcceleration.magnitude < maxAcceleration)
            {
                currentAcceleration += averageForce;
            }
            if (float.IsNaN(averageForce.x) || averageForce.magnitude < dragUmbral || upperLimitExceeded || lowerLimitExceeded)
            {
                currentAcceleration = Vector3.zero;
            }
            // With snapInDirection the frame count is kept so SnapCloserElement can compute the
            // same average; SnapCloserElement then resets it itself.
            if (!snapInDirection)
            {
                nFrames = 0;
            }
        }
    }

    /// <summary>
    /// Finds the element nearest the snap point by world distance; on a tie the lower index wins.
    /// With snapInDirection and an average drag force above 2, it targets a neighbour instead: the
    /// previous element when moving forward, the next when moving backward. If that neighbour does
    /// not exist, nothing snaps this frame and the state stays STOPPING. The next frame then calls
    /// this again with nFrames at 0, which snaps to the nearest element.
    /// </summary>
    private void SnapCloserElement()
    {
        float closestDistance = float.MaxValue;
        int index = 0;
        foreach (GameObject element in scrollableElements)
        {
            float distance = Vector3.Distance(element.transform.position, snapPosition.position);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                indexToSnap = index;
            }
            index++;
        }
        if (snapInDirection)
        {
            float averageForce = 0f;
            if (nFrames != 0)
            {
                averageForce = accumulatedDragForce.magnitude * (1f / nFrames);
            }
            if (averageForce > 2f)
            {
                if (forwardDirection && indexToSnap > 0)
                {
                    MovePrevious(indexToSnap);
                }
                else if (!forwardDirection && indexToSnap < scrollableElements.Length - 1)
                {
                    MoveNext(indexToSnap);
                }
            }
            else
            {
                Snap(indexToSnap);
            }
            nFrames = 0;
        }
        else
        {
            Snap(indexToSnap);
        }
    }

    /// <summary>
    /// Only the scroll-axis part of the gap between the element and the snap point is applied, so
    /// the root does not drift sideways. Update eases the root to the resulting local target.
    /// </summary>
    private void Snap(int _elementIndex)
    {
        GameObject element = scrollableElements[_elementIndex];
        scrollState = ScrollStates.SNAPPING;
        Vector3 offset = snapPosition.position - element.transform.position;
        offset.Scale(new Vector3(Mathf.Abs(scrollListAxis.x), Mathf.Abs(scrollListAxis.y), Mathf.Abs(scrollListAxis.z)));
        snappedPosition = scrollableRoot.localPosition + offset;
    }

    /// <summary>
    /// Returns the current touch's delta along the scroll axis times inputForceMultiplier, or zero
    /// when no touch is in the Moved phase.
    /// </summary>
    private Vector3 GetNormalizedInputForce()
    {
        Vector3 force = Vector3.zero;
        if (InputHandler.TouchCount >= 1 && InputHandler.Touches[0].phase == DeviceInput.Phase.Moved)
        {
            Vector3 delta = new Vector3(InputHandler.Touches[0].deltaPosition.x, InputHandler.Touches[0].deltaPosition.y);
            Vector3 axisMask = new Vector3(Mathf.Abs(scrollListAxis.x), Mathf.Abs(scrollListAxis.y), Mathf.Abs(scrollListAxis.z));
            delta.Scale(axisMask);
            force = delta * inputForceMultiplier;
        }
        return force;
    }

    /// <summary>
    /// Compares the root with the position stored at the end of the previous move. Movement exactly
    /// along scrollListAxis sets forwardDirection and lowers currentDistance, and any other nonzero
    /// movement counts as backward. With no movement, both are left unchanged.
    /// </summary>
    private void UpdateDirectionStatus()
    {
        float magnitude = (scrollableRoot.transform.position - lastScrollListPosition).magnitude;
        Vector3 normalized = (scrollableRoot.transform.position - lastScrollListPosition).normalized;
        if (normalized != Vector3.zero)
        {
            if (normalized == scrollListAxis)
            {
                currentDistance -= magnitude;
                forwardDirection = true;
            }
            else
            {
                currentDistance += magnitude;
                forwardDirection = false;
            }
        }
    }

    private bool LowerLimitReatched()
    {
        bool result = false;
        if (scrollState != ScrollStates.STOPPED && !forwardDirection)
        {
            result = LimitReatched(scrollableElements[scrollableElements.Length - 1].transform.position, lowerLimit.position, false);
        }
        return result;
    }

    private bool UpperLimitReatched()
    {
        bool result = false;
        if (scrollState != ScrollStates.STOPPED && forwardDirection)
        {
            result = LimitReatched(scrollableElements[0].transform.position, upperLimit.position, true);
        }
        return result;
    }

    /// <summary>
    /// Takes the sign of BravoMaths.AngleDir on the element's offset from the limit, using
    /// Vector3.right for vertical lists and Vector3.up for horizontal ones. The upper test flips
    /// that sign first, and a negative result counts as reached.
    /// </summary>
    private bool LimitReatched(Vector3 _elementPosition, Vector3 _scrollLimit, bool _upper)
    {
        bool result;
        Vector3 offset = _elementPosition - _scrollLimit;
        float side = 0f;
        if (scrollType == ScrollType.VERTICAL)
        {
            side = BravoMaths.AngleDir(offset, Vector3.right, Vector3.forward);
        }
        if (scrollType == ScrollType.HORIZONTAL)
        {
            side = BravoMaths.AngleDir(offset, Vector3.up, Vector3.forward);
        }
        if (_upper)
        {
            side *= -1f;
        }
        if (side < 0f)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    private void UpperLimitExceeded()
    {
        if (!upperLimitExceeded)
        {
            upperLimitExceeded = true;
        }
    }

    private void LowerLimitExceeded()
    {
        if (!lowerLimitExceeded)
        {
            lowerLimitExceeded = true;
        }
    }

    /// <summary>
    /// The overloads convert their input to a GameObject array and funnel into the array version.
    /// </summary>
    public void InitializeScrollList(List<MonoBehaviour> _scrollableElements)
    {
        InitializeScrollList(Array.ConvertAll(_scrollableElements.ToArray(), (MonoBehaviour item) => item.gameObject));
    }

    public void InitializeScrollList(MonoBehaviour[] _scrollableElements)
    {
        InitializeScrollList(Array.ConvertAll(_scrollableElements, (MonoBehaviour item) => item.gameObject));
    }

    public void InitializeScrollList(List<GameObject> _scrollableElements)
    {
        InitializeScrollList(_scrollableElements.ToArray());
    }

    /// <summary>
    /// Enables both the component and its UIControl Enable flag, then parents every element under
    /// scrollableRoot so that moving the root moves them. It then refreshes softClip and
    /// recalculates the bounds from the new elements.
    /// </summary>
    public void InitializeScrollList(GameObject[] _scrollableElements)
    {
        base.enabled = true;
        Enable = true;
        scrollableElements = _scrollableElements;
        foreach (GameObject element in scrollableElements)
        {
            element.transform.parent = scrollableRoot;
        }
        softClip.UpdateClipList();
        UpdateBounds();
    }

    /// <summary>
    /// Returns the root to its first recorded position and drops the element list without
    /// destroying the objects. The array is null afterwards until InitializeScrollList supplies a
    /// new one.
    /// </summary>
    public void Reset()
    {
        currentAcceleration = Vector3.zero;
        if (scrollableElements != null)
        {
            scrollableRoot.transform.localPosition = scrollPositionUpperReminder;
        }
        scrollableElements = null;
        softClip.UpdateClipList();
    }

    /// <summary>
    /// Destroys every element object but leaves the array holding the destroyed references.
    /// </summary>
    public void Clear()
    {
        foreach (GameObject element in scrollableElements)
        {
            UnityEngine.Object.Destroy(element);
        }
    }

    public void ResetPosition()
    {
        scrollableRoot.transform.localPosition = scrollPositionUpperReminder;
    }

    /// <summary>
    /// Valid indices run from 0 to Length-2, since the target is the following element.
    /// </summary>
    public void MoveNext(int _indexElement)
    {
        if (_indexElement > scrollableElements.Length - 2)
        {
            Debug.LogError("Max index to move is: " + (scrollableElements.Length - 2));
        }
        else
        {
            Snap(_indexElement + 1);
        }
    }

    public void MovePrevious(int _indexElement)
    {
        if (_indexElement < 1)
        {
            Debug.LogError("Min index to move is: " + 1);
        }
        else
        {
            Snap(_indexElement - 1);
        }
    }

    /// <summary>
    /// Finds the element by reference and deletes it by index; an object that is not in the list is
    /// only logged.
    /// </summary>
    public void Delete(GameObject _elementToDelete)
    {
        int index = 0;
        bool found = false;
        foreach (GameObject element in scrollableElements)
        {
            if (element == _elementToDelete)
            {
                found = true;
                break;
            }
            index++;
        }
        if (!found)
        {
            Debug.LogError(_elementToDelete.name + " not finded in scrollableElements");
        }
        else
        {
            Delete(index);
        }
    }

    /// <summary>
    /// Closes the gap: each later element moves by the spacing to its neighbour, toward the deleted
    /// element's position. With the deleted element at local y 0 and the next at y -10, the
    /// direction is (0,1,0) and the spacing 10, so each later element moves up 10. The lower
    /// spring-back target moves the opposite way by the same amount. Deleting the last element
    /// shifts nothing.
    /// </summary>
    public void Delete(int _indexToDelete)
    {
        Vector3 localPosition = scrollableElements[_indexToDelete].transform.localPosition;
        if (_indexToDelete < scrollableElements.Length - 1)
        {
            Vector3 normalized = (localPosition - scrollableElements[_indexToDelete + 1].transform.localPosition).normalized;
            float spacing = Vector3.Distance(localPosition, scrollableElements[_indexToDelete + 1].transform.localPosition);
            for (int i = _indexToDelete + 1; i < scrollableElements.Length; i++)
            {
                scrollableElements[i].transform.localPosition += spacing * normalized;
            }
            scrollPositionLowerReminder -= normalized * spacing;
        }
        UnityEngine.Object.Destroy(scrollableElements[_indexToDelete]);
        scrollableElements = RemoveIndices(scrollableElements, _indexToDelete);
    }

    /// <summary>
    /// Builds a copy one entry shorter that keeps every element except RemoveAt, in order.
    /// </summary>
    private GameObject[] RemoveIndices(GameObject[] IndicesArray, int RemoveAt)
    {
        GameObject[] result = new GameObject[IndicesArray.Length - 1];
        int readIndex = 0;
        int writeIndex = 0;
        while (readIndex < IndicesArray.Length)
        {
            if (readIndex != RemoveAt)
            {
                result[writeIndex] = IndicesArray[readIndex];
                writeIndex++;
            }
            readIndex++;
        }
        return result;
    }

    private enum ScrollStates
    {
        MOVING,

        FREE,

        STOPPING,

        STOPPED,

        FIXING_POSITION,

        SNAPPING
    }

    public enum ScrollType
    {
        VERTICAL,

        HORIZONTAL
    }
}
