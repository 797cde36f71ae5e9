/*
 * Counts arrow-key taps that must alternate between left and right, and counts a repeat of the
 * same key as a wrong tap. Once per second it shows both counts, turns them into a penalised tap
 * rate that GetTapPerSecond returns, and starts counting again.
 */
using UnityEngine;

public class InputSpeed : MonoBehaviour {

    public GUIText guitext;
    int tapCount = 0;

	private int lastClick = -1; // 0 - left // 1 - right; none before the first tap

	private float nextTime;
    int tapsPerSecond = 0;
	
	int wrongTaps = 0;
	private float extraPenaltyForWrongTap = 0.5f;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
			print("left");
			// lastClick starts at -1, so the first tap of either key counts.
			if (lastClick != 0) {
				tapCount++;
				print(tapCount);
			} else {
				print("wrong");
				wrongTaps++;
			}
			
			lastClick = 0;
			
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
			print("right");
			if (lastClick != 1) {
				tapCount++;
				print(tapCount);
			} else {
				wrongTaps++;
				print("wrong");
			}
			lastClick = 1;
        }

        
		if (Time.time > nextTime) {
			nextTime = Time.time + 1;
			
			guitext.text = "Taps Per second:" + tapCount.ToString() +
				" Number of wrong taps:" + wrongTaps;
			
			
			// Each wrong tap costs half a tap, so 8 taps and 4 wrong taps give 8 - 0.5*4 = 6. The
			// rate is truncated to an int and is never below 1, even in a second with no taps.
			tapsPerSecond = (int) Mathf.Max(1, tapCount - extraPenaltyForWrongTap*wrongTaps);
			
			tapCount = 0;
			wrongTaps = 0;
		} 
		
	}
	
	public int GetTapPerSecond () {
		return tapsPerSecond;
	}
}
