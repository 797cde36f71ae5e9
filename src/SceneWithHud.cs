/*
 * Base for scenes with a HUD. Awake adds the scene's playlist to MusicManager, starts the music
 * and registers the scene as the current one. Start launches the app's async initialisation as a
 * coroutine. Game state is saved on quit, and on pause outside the editor.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class SceneWithHud : MonoBehaviour {

	public AudioClip[] playList;
	public GameObject hud;
	public Camera gameCamera;
	private bool IsPaused { get; set;}

	protected virtual void Awake()
	{
		MusicManager.Instance.playList.AddRange(playList);
		MusicManager.Instance.playMusic(false);

		Blackboard.Instance.Game.SetCurrentScene(this);
		
		// A missing HUD only logs a warning and does not stop the scene.
		if (hud == null) {
			Logger.LogWarning("This scene have not a Hud");
		}
	}

	protected virtual void Start() 
	{
		StartCoroutine( App.Instance.StartAsyncInitializations(System.Environment.UserName,"caca") );
	}

	protected virtual void Update()
	{
	
	}
    
	protected virtual void OnApplicationPause(bool paused)
    {
		// Saves on pause, as the system may end the app in the background, and never in the editor.
		if(paused && !Application.isEditor) {
			DataSerializer.Save(Blackboard.Instance.gameState);
		}
    }
    
    protected virtual void OnApplicationQuit()
    {
		// Unlike the pause save, this one also runs in the editor.
		DataSerializer.Save(Blackboard.Instance.gameState);
    }

}
