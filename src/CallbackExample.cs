using UnityEngine;

public class CallbackExample : MonoBehaviour {
	
	
	//We call a method after the perfored event is finished.
	//this can be used to recieve feedback, cool effects or sound.
	void PlaySound(string volume){
		Debug.Log("called back");
		//play sound if the event is success
		GetComponent<AudioSource>().volume = float.Parse(volume);
		GetComponent<AudioSource>().Play();
	}
	//We can run methods multiple time with WhileEvent. this can help us giving feedback
	//when the event is being filled.
	void ChangeToYellow(){
		renderer.material.color = Color.yellow;
	}
}
