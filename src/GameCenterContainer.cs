/*
 * Keeps its game object alive across later scene loads.
 */
using UnityEngine;

public class GameCenterContainer : MonoBehaviour {
		
					
		void Awake () {
			DontDestroyOnLoad(this.gameObject);
			
		}
				
}
