/*
 * Removes itself in Awake, so it adds nothing to its object.
 */
using UnityEngine;

public class SupportersAnimationOptimizer : MonoBehaviour {

	void Awake () {
		Destroy(this);
	}
	
}
