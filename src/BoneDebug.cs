/*
 * Each frame, in edit mode as well as play mode, recursively draws every descendant transform as a
 * bone line from its parent plus red, green and blue rotated axis ticks.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BoneDebug : MonoBehaviour {
	
	void drawbone (Transform t){
		foreach (Transform child in t){  
			float dim = 0.05f; //dim of the axis crosses
			Vector3 axis_x = new Vector3(dim,0,0);
			Vector3 axis_y = new Vector3(0,dim,0);
			Vector3 axis_z = new Vector3(0,0,dim);

			axis_x = child.rotation*axis_x;
			axis_y = child.rotation*axis_y;
			axis_z = child.rotation*axis_z;


			// Covers only the middle 80% of the parent-child gap, so each joint end stays visible.
			Debug.DrawLine(t.position*0.1f+child.position*0.9f, t.position*0.9f+child.position*0.1f, Color.white);
			Debug.DrawLine(child.position, child.position+axis_x, Color.red);
			Debug.DrawLine(child.position, child.position+axis_y, Color.green);
			Debug.DrawLine(child.position, child.position+axis_z, Color.blue);

			drawbone(child);
		}	
	}
	
	void Update(){
		drawbone(transform);
	}
}
