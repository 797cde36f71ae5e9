using UnityEngine;

public abstract class SceneTransition : MonoBehaviour
{
    //=============================
    // Methods definition
    //=============================
    protected abstract void OnEnter();
    /// <summary>
    /// Implementations must eventually call OnExitFinished, the only place that re-enables input.
    /// </summary>
    public abstract void Exit();

    //=============================
    // Events definition
    //=============================
    public delegate void TransitionHandler(); // Define the type of your delegate (event)

    //---------------------------------------------
    public event TransitionHandler onEnterFinished; // Define the event here.
    /// <summary>
    /// Raised before onEnterFinished every time.
    /// </summary>
    public event TransitionHandler onPreEnterFinished; // Define the event here.
    public event TransitionHandler onExitFinished; // Define the event here.
    //---------------------------------------------

    /// <summary>
    /// Starts the scene transition.
    /// </summary>
    public void Enter()
    {
        // Input stays off through entering and the whole scene until Exit finishes.
        // OnEnterFinished does not restore it.
        InputHandler.Instance.Enable = false;
        OnEnter();
    }

    protected void OnEnterFinished()
    {
        if (onPreEnterFinished != null)
            onPreEnterFinished();

        if (onEnterFinished != null)
            onEnterFinished();
    }

    protected void OnExitFinished()
    {
        InputHandler.Instance.Enable = true;
        if (onExitFinished != null)
            onExitFinished();
    }
}
