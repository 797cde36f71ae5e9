/*
 * A trigger hit resets InputGame with 0.82, marks the wall jump as failed on Prota.prota, plays
 * the hit clip and plays vallacae_anim on each child Animation.
 */
using UnityEngine;

public class RaceWall : MonoBehaviour {

	public AudioClip wallCollisionClip;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnTriggerEnter(Collider collider) {
		InputGame.GetInstance().Reset(0.82f);
		Prota.prota.SetJumpingWallFailed();

		SoundManager.Instance.Play2DSound(wallCollisionClip);

		Animation[] animations = GetComponentsInChildren<Animation>();
		for (int i = 0; i < animations.Length; i++) {
			animations[i].Play("vallacae_anim");
		}

	}

}
