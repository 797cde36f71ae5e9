using UnityEngine;

public class GameLogic : MonoBehaviour
{

    public GUIText counter;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Empty; the ChallengeFinish message is received and does nothing.
    /// </summary>
    public void ChallengeFinish()
    {
    }
}
