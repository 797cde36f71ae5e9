/*
 * Shows an on-screen frames-per-second label computed from a smoothed frame time, and requests 60
 * fps.
 */
using UnityEngine;

public class FpsCounter2 : MonoBehaviour
{
    float frameTime;
	
	void Start()
	{
		frameTime = Time.deltaTime;
		Application.targetFrameRate = 60;
	}
	
	void Update()
	{
		const float SMOOTH = 0.1f;
		// Each frame keeps 90% of the old average and adds 10% of the new delta: an average of
		// 0.02 and a 0.03 frame give 0.021.
		frameTime = frameTime * (1 - SMOOTH) + Time.deltaTime * SMOOTH;
	}
	
	public void OnGUI()
	{
		float fps = 1.0f / frameTime;
		string text = string.Format("{0:F2} FPS", fps);
		GUI.Label(new Rect(Screen.width - 70, 0, 70, 30), text);
	}
}
