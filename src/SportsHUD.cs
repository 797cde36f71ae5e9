/*
 * Keeps the last awakened SportsHUD in a static field, so sport code can reach it through
 * GetInstance to show or hide one main message label.
 */
using UnityEngine;

public class SportsHUD : MonoBehaviour {
	
	private static SportsHUD hud;
	public exSpriteFont mainMessage;
	
	public static SportsHUD GetInstance () {
		return hud;
	}
	
	void Awake () {
		hud = this;
	}
	
	public void SetMainMessage (string _msg) {
		mainMessage.enabled = true;
		mainMessage.text = _msg;
	}
	
	public void HideMainMessage () {
		mainMessage.enabled = false;
	}
	
	void Start () {
	
	}

	void Update () {
	
	}
}
