/*
 * Two-pass screen effect: a separable blur material draws the frame into a half-resolution
 * texture, then a vignette material blends the frame with that blurred copy using the fish-eye,
 * contrast, intensity and blur settings. Textures and materials are made in OnEnable and destroyed
 * in OnDisable. Shockwave spikes the fish-eye strength, which eases back toward the value captured
 * at enable.
 */
using UnityEngine;

/// <summary>
/// Vignette doing a very fast separable blur then scattering it towards the screen corners when drawing to the screen again.
/// Both effects are being blended => faster than using two effects (since we blit to a half rez target).
/// </summary>


public class MobileVignetting : MonoBehaviour
{
	public Shader vignetteShader;
	private Material vignetteMaterial;
	
	public Shader separableBlurShader;
	private Material separableBlurMaterial;
	
	private RenderTexture halfRezColor;

	public float intensity = 0.375f;
	public float blur = 0.1f;
	public float blurSpread = 1.5f;	
	public float contrast = 1.0f;
	
	public float strengthX = 0.2f;
	public float strengthY = 0.2f;
	
	/// <summary>
	/// Captured from strengthX and strengthY in OnEnable, so edits to those fields apply on the
	/// next enable.
	/// </summary>
	private Vector2 intialFishEyeStrength;
	private Vector2 fishEyeStrength;

	void OnEnable ()
	{
		if (halfRezColor == null)
		{
			halfRezColor = new RenderTexture(Screen.width/2,Screen.height/2,0);
		}
		if (!vignetteMaterial)
			vignetteMaterial = new Material(vignetteShader);
		if (!separableBlurMaterial)
			separableBlurMaterial = new Material(separableBlurShader);
		
		fishEyeStrength = new Vector2(strengthX, strengthY);
		intialFishEyeStrength = fishEyeStrength;
	}
	
	void OnDisable ()
	{
		if (halfRezColor != null)
		{
			DestroyImmediate(halfRezColor);
			halfRezColor = null;
		}
		if (vignetteMaterial)
		{
			DestroyImmediate(vignetteMaterial);
			vignetteMaterial = null;
		}
		if (separableBlurMaterial)
		{
			DestroyImmediate(separableBlurMaterial);
			separableBlurMaterial = null;
		}
	}
	
	void OnRenderImage ( RenderTexture source , RenderTexture destination   )
	{	
		
		// Closes a fraction deltaTime × 5 of the gap each frame, about 8% at 60 FPS, so a
		// Shockwave mostly fades within a second.
		fishEyeStrength = Vector3.Lerp(fishEyeStrength, intialFishEyeStrength, Time.deltaTime * 5f );
		
		float oneOverBaseSize = 1f / 512f;
		float ar = ((float)source.width * 1.0f) / ((float)source.height * 1.0f);
		
		// Only a horizontal offset is set, scaled to a 512-pixel base and divided by the aspect
		// ratio; the fish-eye x value below is multiplied by it instead.
		separableBlurMaterial.SetVector ("offsets", new Vector4 (blurSpread * oneOverBaseSize / ar, 0f, 0f, 0f));
		Graphics.Blit (source, halfRezColor, separableBlurMaterial);	
		
		vignetteMaterial.SetVector("_FishEyeIntensity",new Vector2(fishEyeStrength.x * ar * oneOverBaseSize, fishEyeStrength.y * oneOverBaseSize));
		vignetteMaterial.SetFloat("_Contrast", contrast);
		vignetteMaterial.SetFloat("_Intensity", intensity);
		vignetteMaterial.SetFloat("_Blur", blur);
		vignetteMaterial.SetTexture ("_VignetteTex", halfRezColor);
		Graphics.Blit (source, destination,vignetteMaterial);	
	}


	public void Shockwave()
	{
		fishEyeStrength = new Vector2(100f, 100f);
	}


}
