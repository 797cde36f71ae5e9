/*
 * Each frame, turns this object to face a point 20 units up and 20 right of Prota, when Prota
 * exists.
 */
using UnityEngine;

public class LookAtProta : MonoBehaviour 
{
	private Transform tr;
	
	void Start () 
	{
		tr = transform;
	}
	
	void Update () 
	{
		if(Prota.prota != null)
		{
			tr.LookAt(Prota.prota.tr.position + Vector3.up*20 + Vector3.right*20);
		}
	}
}
