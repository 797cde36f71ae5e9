using UnityEngine;

//-------------------------------------------------------------------------------------------------
/// <summary>Base class for the Blackboard, it contains the essential systems needed to run the other Managers.</summary>
//-------------------------------------------------------------------------------------------------
public abstract class BlackboardBase : MonoBehaviour
{
    public bool debug                       = false;
    public bool openConsole                 = false;
    public bool loadingSceneShowResourcesBetweenScenes;
    public Logger.LogLevel logLevel;

    public bool enableOnline = true;
    /// <summary>
    /// Unity does not serialize readonly fields, so this name can't be changed from the inspector.
    /// </summary>
    public readonly string gameStateFileName = "GemWarsGameState";

    /// <summary>
    /// Still serialized, only hidden from the inspector.
    /// </summary>
    [HideInInspector]
    public string mainSaveFileName;
    public string parseFileName;


    // --------------------------------------------------------------------
    /// <summary>Bootstrap the Blackboard and register all missing system manager singletons.</summary>
    // --------------------------------------------------------------------
    public virtual void BootStrap()
    {
        // Children are destroyed with their parent, so the input handler shares the blackboard's
        // lifetime. Overrides should call this base method.
        InputHandler.Instance.transform.parent = this.transform;
    }

}
