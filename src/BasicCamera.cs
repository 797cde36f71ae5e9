using UnityEngine;


public class BasicCamera : MonoBehaviour
{
    //=============================
    // Varible Declarations
    //=============================
    public float transSensivility = 0.001f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 position = Vector3.zero;
        if (InputHandler.TouchCount > 0)
        {
            // Only the first touch pans. The negative factor moves the camera against the drag, so
            // the scene follows the finger.
            position = InputHandler.Touches[0].deltaPosition * -transSensivility;
        }

        // Zoom is applied as a z translation every frame, even with no touch.
        transform.Translate(new Vector3(position.x, position.y, InputHandler.GetZoom()));
    }
}
