using UnityEngine;

public class Test : MonoBehaviour
{


	// Use this for initialization
	void Start ()
	{
		GetComponent<exSpriteFont>().text = "Ojete";
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
