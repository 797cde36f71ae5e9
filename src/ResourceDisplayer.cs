using UnityEngine;

/// <summary>
/// Debug overlay with the managed memory in use and the number of active game objects.
/// </summary>
public class ResourceDisplayer : MonoBehaviour
{
	public void OnGUI()
	{
		string text = string.Format("{0} KB {1} GO", System.GC.GetTotalMemory(false) / 1024, FindSceneObjectsOfType(typeof(GameObject)).Length);
		GUI.Label(new Rect(Screen.width - 140, 30, 140, 30), text);
	}
}
