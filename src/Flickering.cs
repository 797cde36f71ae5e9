/*
 * Blinks this object's renderer by toggling it on for timeOn seconds and off for timeOff seconds,
 * starting in the state given by startVisible. EnableFlickering pauses or resumes the cycle and
 * leaves the renderer as it is.
 */
using UnityEngine;

public class Flickering : MonoBehaviour {
	public float timeOn;
	public float timeOff;
	public bool startVisible = true;

	private float lastTimeToCheck;
	private Renderer myRenderer;

	private bool flickeringEnabled = true;

	void Awake()
	{
		myRenderer = renderer;

	}
	
	void Start () {
		if(startVisible)
		{
			lastTimeToCheck = Time.time + timeOn;
			myRenderer.enabled = true;
		} else
		{
			lastTimeToCheck = Time.time + timeOff;
			myRenderer.enabled = false;
		}
	}
	
	void Update () {
		if(flickeringEnabled)
		{
			if(myRenderer.enabled && Time.time > lastTimeToCheck)
			{
				myRenderer.enabled = false;
				lastTimeToCheck = Time.time + timeOff;
			}
			// After the first branch flips the renderer, it also moves the deadline to the current
			// time plus a non-negative delay, so this check cannot also fire in the same frame.
			if(!myRenderer.enabled && Time.time > lastTimeToCheck	)
			{
				myRenderer.enabled = true;
				lastTimeToCheck = Time.time + timeOn;
			}
		}
	}

	public void EnableFlickering(bool _option)
	{
		flickeringEnabled = _option;
	}
}
