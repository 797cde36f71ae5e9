using UnityEngine;

public class DefaultSceneTransition : SceneTransition
{
    public GameObject[] transitionObjects;

    /// <summary>
    /// Completes at once, so the enter events fire inside Enter() while input is still disabled.
    /// </summary>
    protected override void OnEnter()
    {
        OnEnterCallback();
    }

    void OnEnterCallback()
    {
        // Call a method in the next scene
        OnEnterFinished();
    }

    /// <summary>
    /// Completes at once and re-enables input through OnExitFinished.
    /// </summary>
    public override void Exit()
    {
        OnExitCallback();
    }

    void OnExitCallback()
    {
        // Call a method in the next scene
        OnExitFinished();
    }

    public void fitButtonsToScreen()
    {
    }
}
