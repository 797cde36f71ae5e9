/*
 * Plays a lightning effect as a coroutine. It fades a HUD overlay in and out, and for each beam it
 * activates the beam, whitens the skybox tint, plays a random thunder clip and reveals the beam's
 * children one every 0.06 seconds. It then restores the tint cached in Awake and hides the
 * children and the beams in the same stepped way.
 */
using UnityEngine;
using System.Collections;

public class Thunder : MonoBehaviour 
{
	public GameObject[] beams;
	public AudioClip[] thunderClips;

	public GameObject hudThunder;

	private Color originalSkyboxColor;
	
	public void Awake()
	{
		originalSkyboxColor = RenderSettings.skybox.GetColor("_Tint");
	}

	public void launchThunder()
	{
		StartCoroutine(launchThunderCoroutine());
	}

	private IEnumerator launchThunderCoroutine()
	{
		float time = 0.06f;
		iTween.FadeTo(hudThunder,iTween.Hash("alpha",0.5f,"time",0.2f));
		// The 0.2 second delay starts the fade-out just as the fade-in ends.
		iTween.FadeTo(hudThunder,iTween.Hash("alpha",0.0f,"time",0.2f,"delay",0.2f));
		foreach(GameObject beam in beams)
		{
			beam.active = true;
			RenderSettings.skybox.SetColor("_Tint",Color.white);
			if(thunderClips.Length > 0)
			{
				SoundManager.Instance.Play2DSound(thunderClips[Random.Range(0,thunderClips.Length)]);
			}
			for(int i = 0; i < beam.transform.GetChildCount(); i++)
			{
				// The wait comes before each child, so a beam with three children takes 0.18
				// seconds to appear fully.
				yield return new WaitForSeconds(time);
				beam.transform.GetChild(i).gameObject.active = true;
			}
		}
		RenderSettings.skybox.SetColor("_Tint",originalSkyboxColor);
		foreach(GameObject beam in beams)
		{
			for(int i = 0; i < beam.transform.GetChildCount(); i++)
			{
				yield return new WaitForSeconds(time);
				beam.transform.GetChild(i).gameObject.active = false;
			}
			yield return new WaitForSeconds(time);
			beam.active = false;
		}
	}
}
