/*
 * Shows a 0..1 amount as a bar. Start records the plane's full scale and position, and Update
 * shrinks the plane along grow while shifting it so one end stays put.
 */
using UnityEngine;

public class Bar : MonoBehaviour {
    public Transform plane;
    public Vector3 grow = Vector3.right;

    private float amount;
    private Vector3 scaleMin;
    private Vector3 scaleMax;
    private Vector3 pos;
    /// <summary>
    /// This starts true so the first Update draws the bar, which is empty if no amount was set.
    /// </summary>
    private bool change = true;


    public void SetAmount (float _val) {
        if (amount != _val) {
            change = true;
        }
        amount = _val;
    }

	
    void Start()
    {
        grow.Normalize();
        pos = plane.position;
        scaleMax = plane.localScale;
        scaleMin = scaleMax;
        
        // Only one axis is zeroed, with x checked before y and y before z.
        if (grow.x != 0)
        {
            scaleMin.x = 0;
        }
        else
        {
            if (grow.y != 0)
            {
                scaleMin.y = 0;
            }
            else
            {
                scaleMin.z = 0;
            }
        }        
        Vector3 bounceSize = plane.GetComponentInChildren<MeshRenderer>().bounds.size;
        bounceSize.Scale(grow);
        // grow becomes the unit direction times half the mesh's extent along it, which is the
        // shift the bar needs when it is empty.
        grow = grow * bounceSize.magnitude * 0.5f;
    }

    void Update()
    {
        if (change)
        {
            change = false;
            float percentage = 1.0f - amount;

            //localScale
            plane.localScale = Vector3.Lerp(scaleMax, scaleMin, percentage);
            // For example, an amount of 0.25 gives a percentage of 0.75, so the bar is at 25%
            // scale and moves back three quarters of its half-length.
            plane.position = pos - grow * percentage;

        }
    }


}
