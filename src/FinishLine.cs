/*
 * Any collider entering this trigger sends ChallengeFinish to the main camera.
 */
using UnityEngine;

public class FinishLine : MonoBehaviour {

	void OnTriggerEnter(){
		Camera.main.SendMessage("ChallengeFinish");
	}

}
