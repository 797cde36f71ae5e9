/*
 * Cycles banner textures on this object's renderer at a fixed interval, and opens the URL paired
 * with the current banner when tapped; the object survives scene loads until DisableBanner
 * destroys it.
 */
using UnityEngine;

public class InternalBanner : MonoBehaviour {
	public int timeToBannerChangeInSeconds = 45;
	public Texture2D[] banners;
	public string[] urls;
	
	private int lastUsedBanner;
	private MeshButton button;
	private Renderer bannerRenderer;
 	
	void Awake () {
		DontDestroyOnLoad(this);
		button = this.gameObject.GetComponent<MeshButton>();
		button.onTouch+=BannerClick;
		
		// The first change comes after one full interval; lastUsedBanner starts at 0, so the first
		// change shows banners[1].
		InvokeRepeating("ChangeBanner",timeToBannerChangeInSeconds,timeToBannerChangeInSeconds);
		
		bannerRenderer = this.renderer;
		
		//For ipad
		if (Screen.width > 960){
			Camera camera = this.gameObject.GetComponentInChildren<Camera>();
			camera.orthographicSize = 132;
			camera.transform.Translate(Vector3.up*-32);
		}
		
	}
	
	void Update () {

	}
			
	void BannerClick (DeviceInput input, MeshButton _sender)
	{
		// urls is indexed with the banner index, so it needs at least as many entries as banners.
		Application.OpenURL(urls[lastUsedBanner]);
	}
	
	
	void ChangeBanner ()
	{
		// Wraps to 0 past the last banner: with 3 banners the order is 1, 2, 0, 1, ...
		lastUsedBanner ++;
		if (lastUsedBanner >= banners.Length)
		{
			lastUsedBanner = 0;
		}
		
		bannerRenderer.material.mainTexture  = banners[ lastUsedBanner];
		
	}
	
	public void DisableBanner(){
		button.onTouch-=BannerClick;
		StopAllCoroutines();
		Destroy (this.gameObject);
	}

}
