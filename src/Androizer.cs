/*
 * Trims the scene to the device's screen height at startup. Awake ranks the screen as Low, Medium
 * or High, then, for lower ranks, destroys listed objects, matching children of trMain and a
 * random share of supporter animations. It also switches listed materials to basicShader. Update
 * quits on Escape.
 */
using UnityEngine;

public class Androizer : MonoBehaviour {
	public Transform trMain ;
	public string[]	tagsOutLow ;
	public string[]	tagsOutMedium ;
	public bool supportersBest ;
	public string tagsSupporters ;
	public Transform[] fixedLow ;
	public Transform[] fixedMedium ;
	public exSpriteFont[] fontsToLow ;
	public Material[] materialsToBasicShader;

	public Shader basicShader ;
	public Shader basicShaderIphone ;

	public enum Quality {
		Low,
		Medium,
		High
	}
	private Quality quality = Quality.Low;

	/// <summary>
	/// Rows are indexed by quality, plus one when supportersBest is set. A draw at or below column
	/// 0 destroys the supporter's whole GameObject; a draw at or below column 1 destroys only its
	/// animation component. Row 0 removes every supporter, because Random.Range(0f, 1f) never
	/// exceeds 1.0.
	/// </summary>
	public static float[,] PERCENT_DISCARD = new float[,] {
         { 1.0f, 1.0f },
         { 0.6f, 0.9f },
         { 0.0f, 0.7f },
		 { 0.0f, 0.8f },
     };

	void Awake(){

		basicShaderIphone = Shader.Find("Bravo/Mobile Unlit Supports Lightmaps");

		if(Screen.height <= 320){
			quality = Quality.Low;
		}else if(Screen.height <= 640){
			quality = Quality.Medium;
		}else{
			quality = Quality.High;
		}
		// Borramos los GameObject que no corresponden con el device
		int nChildren = trMain.GetChildCount();
		int i = 0;

		// The enum is ordered Low < Medium < High, so this branch runs for both Low and Medium.
		if(Quality.Medium >= quality){
			for(i=0; i<fixedMedium.Length; i++) {
				if(fixedMedium[i] != null) {
					GameObject.Destroy(fixedMedium[i].gameObject);
				}
			}
		}
		if(Quality.Low >= quality){
			if(fontsToLow != null){
				foreach (exSpriteFont font in fontsToLow) {
					font.useOutline = false;
					font.useShadow = false;
				}
			}
			
			for(i=0; i < fixedLow.Length; i++) {
				if(fixedLow[i] != null) {
					GameObject.Destroy(fixedLow[i].gameObject);
				}
			}
		}
		// asignamos el quality como posicion
		int selectQual =(int) quality;
		if(supportersBest) selectQual +=1;
		for(i=0; i<nChildren; ++i) {
			Transform c = trMain.GetChild(i);
			if(c.name == tagsSupporters) {
				exSpriteAnimation[] supporters = c.GetComponentsInChildren<exSpriteAnimation>();
				if(supportersBest){
					// A fixed seed makes the same supporters drop on every run.
					Random.seed = 45; // siempre el mismo
				}
				for(int j=0; j<supporters.Length; ++j) {
					// For example, Medium with supportersBest uses row 2: a draw of 0.5 is above
					// 0.0 but within 0.7, so only the animation component is removed.
					float percent = Random.Range(0f, 1f);
					if(percent <= PERCENT_DISCARD[selectQual ,0]) {
						GameObject.Destroy(supporters[j].gameObject);
					}
					else
					if(percent <= PERCENT_DISCARD[selectQual, 1]) {
						GameObject.Destroy(supporters[j]);
					}
				}
			}
		}
		if(Quality.Medium >= quality){
			foreach (string t in tagsOutMedium) {
				if( t != null && t.Length >0){
					// Destroy takes effect at the end of the frame, so the child count and indices
					// stay stable during this loop.
					nChildren = trMain.GetChildCount();
					for(i=0; i<nChildren; ++i) {
						Transform c = trMain.GetChild(i);
						if(c.name == t) {
							GameObject.Destroy(c.gameObject);
						}
					}
				}
			}
		}
		if(Quality.Low >= quality){
			foreach (string t in tagsOutLow) {
				if( t != null && t.Length >0){
					nChildren = trMain.GetChildCount();
					for(i=0; i<nChildren; ++i) {
						Transform c = trMain.GetChild(i);
						if(c.name == t) {
							GameObject.Destroy(c.gameObject);
						}
					}
				}
			}
			
		}
		// Applied at every quality level; a material named Cielo keeps its shader.
		foreach (Material m in materialsToBasicShader) {
			if(m != null && m.name !="Cielo"){
				m.shader =basicShader;
			}
		}
		
	}	
	// Update is called once per frame
	void Update () {
		    if( Input.GetKeyDown( KeyCode.Escape ) )        // FOR Android
        {
            Application.Quit( );
        }
	}
}
