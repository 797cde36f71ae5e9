/*
 * Moves this object forward at a speed that eases toward the tap rate of the InputSpeed on the
 * main camera, and shows that speed.
 */
using UnityEngine;

public class Runner : MonoBehaviour {
   
    public GUIText metersPersecond;

    InputSpeed inputSpeed;
    Transform myTransform;

    float lastTapCount = 0;

    float difficultyMultiplier = 0.9f;

    // Use this for initialization
    void Start()
    {
        inputSpeed = (InputSpeed)Camera.main.GetComponent(typeof(InputSpeed));
        myTransform = transform;
		
    }

    // Update is called once per frame
    void Update()
    {
        // Lerp by deltaTime closes that fraction of the gap each frame. At 60 fps, going from 0
        // toward 6, the first step is 6/60 = 0.1.
        lastTapCount = Mathf.Lerp(lastTapCount, inputSpeed.GetTapPerSecond(), Time.deltaTime);

		print(inputSpeed.GetTapPerSecond());
        // Speed in units per second is the eased rate times 0.9.
        myTransform.Translate(Vector3.forward * Time.deltaTime * lastTapCount * difficultyMultiplier);
        metersPersecond.text = (lastTapCount * difficultyMultiplier).ToString();
    }
}
