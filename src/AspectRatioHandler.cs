/*
 * Adjusts the scene to the screen's shape at startup. Screens close to 4:3 get a wider camera view
 * and have four named HUD objects lowered, and screens wider than 3:2 push two buttons apart.
 * MoveObject lets other code shift a transform on 4:3 screens only. Objects are found by name in
 * the scene, and any that are missing are skipped.
 */
using UnityEngine;


public class AspectRatioHandler : MonoBehaviour
{
    public enum ASPECTRATIO_MOVE_DIRECTION { Up, Down};


    // Use this for initialization
    void Awake()
    {
        float screenAspect = ((float)Screen.width )/ (float)Screen.height;      

            // This matches any ratio within 0.1 of 1.333, so a 5:4 screen (1.25, off by 0.083)
            // counts as 4:3 too.
            if (Mathf.Abs(screenAspect - (4.0f / 3.0f)) < 0.1f)
            {
                if (camera.isOrthoGraphic)
                {
                    // Growing the orthographic size by 12% shows more of the world vertically, and
                    // the four objects below then drop 12 units each.
                    camera.orthographicSize = camera.orthographicSize * 1.12f;
                    GameObject obj2Move = GameObject.Find("ButtonA");
                    if (obj2Move != null)
                    {
                        obj2Move.transform.position = obj2Move.transform.position + new Vector3(0, -12, 0);
                    }

                    obj2Move = GameObject.Find("ButtonB");
                    if (obj2Move != null)
                    {
                        obj2Move.transform.position = obj2Move.transform.position + new Vector3(0, -12, 0);
                    }

                    obj2Move = GameObject.Find("ButtonC");
                    if (obj2Move != null)
                    {
                        obj2Move.transform.position = obj2Move.transform.position + new Vector3(0, -12, 0);
                    }

                    obj2Move = GameObject.Find("ScoreBoard");
                    if (obj2Move != null)
                    {
                        obj2Move.transform.position = obj2Move.transform.position + new Vector3(0, -12, 0);
                    }


                }
                else
                {
                    camera.fieldOfView = camera.fieldOfView * 1.12f;
                }
            }

            float MAX = 300;
            // The ratio is clamped to 1.5..2 and scaled by 60, so 3:2 or narrower gives 0 and the
            // spread peaks at 30 units. For example, 16:9 (1.778) gives 0.278 × 60 ≈ 16.7 units.
            float percentage = (Mathf.Clamp((float)Screen.width / (float)Screen.height, 1.5f, 2) - 1.5f) * (MAX / 5);

            GameObject buttonA = GameObject.Find("ButtonA");
            if (buttonA != null)
            {
                buttonA.transform.position = buttonA.transform.position + Vector3.left * (percentage);
            }

            GameObject buttonB = GameObject.Find("ButtonB");
            if (buttonB != null)
            {
                buttonB.transform.position = buttonB.transform.position + Vector3.right * (percentage);
            }

            return;
    }

    public void MoveObject(Transform _target, ASPECTRATIO_MOVE_DIRECTION _where)
    {
        float screenAspect = ((float)Screen.width) / (float)Screen.height;
        if (Mathf.Abs(screenAspect - (4.0f / 3.0f)) < 0.1f)
        {
            int sign;
            if (_where == ASPECTRATIO_MOVE_DIRECTION.Up)
            {
                sign = 1;
            }
            else
            {
                sign = -1;
            }
            // Translate uses the target's local axes by default, so the 24-unit step follows the
            // target's rotation.
            _target.Translate(Vector3.up * sign * 24f);
        }
    }
}
