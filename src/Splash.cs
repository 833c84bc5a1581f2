/*
 * Drives the splash scene: Start launches a coroutine that warms shaders, shows one logo plane,
 * then downloads the map and vehicle asset bundles one after the other before loading the Garage
 * scene. Update mirrors both downloads' progress into two labels until each reaches 100. Each
 * download tries one mirror from a fixed list, retries once on another, and hands whatever bundle
 * it ends with to CGame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Splash : MonoBehaviour {
	public static Splash instance;
	
	public Camera camera;
	public float fadeLength = 0.5f, garvivioTime = 2, timeBetweenLogos = 0.5f;
	public Renderer garvivioPlane,zenneZaPlane;
	public float zennezaTime = 0.0f;
	bool isReadyToFadeout;
	public SpriteText lbl_d_v;
	public SpriteText lbl_d_m;
	int d_v = 0, d_m = 0;
	
	public void ReadyToFadeOut(){
		isReadyToFadeout = true;
	}
	
	void Awake()
	{
		Debug.Log("SplashScene loaded");
	}
	
	// Use this for initialization
	void Start () {
		instance = this;
		StartCoroutine(Matinee());
	}
	
	// Update is called once per frame
	void Update()
	{
		// Once both counters reach 100, the labels stop being rewritten.
		if( d_v >= 100 && d_m >= 100)
			return;

		if( www_vehicle != null )
			d_v = (int) (www_vehicle.progress * 100.0f);
		
		lbl_d_v.Text = "Downloading vehicles: " + d_v + "%";

		if( www_map != null )
			d_m = (int) (www_map.progress * 100.0f);

		lbl_d_m.Text = "Downloading maps: " + d_m + "%";
	}

	void ResizeScreen()
	{
		// Skipped on one specific graphics device, matched by name.
		if( SystemInfo.graphicsDeviceName.Contains("Tegra") &&
		    SystemInfo.graphicsDeviceName.Contains("K1") ) return;
				
		float scale = 1.0f;
		
		// Wider screens render at a reduced resolution, and the second check overrides the first,
		// so 1920x1080 becomes 1267x712 while 1280x720 becomes 960x540.
		if( Screen.width > 1200 )
			scale = 0.75f;
		
		if( Screen.width > 1900 )
			scale = 0.66f;
		
		Screen.SetResolution( (int)(Screen.width * scale), (int)(Screen.height * scale), true);
	}

	private static string[] linksForMapAssets = new string[]{ 
		"http://cdn1.example/assets/Map_Pack_13.unity3d",
		"http://cdn2.example/RouteZ/Kong/Asset/Map_Pack_13.unity3d",
		"http://cdn3.example/RouteZ/Kong/Asset/Map_Pack_13.unity3d",
		"http://cdn4.example/RouteZ/Kong/Asset/Map_Pack_13.unity3d",
		"http://cdn4.example/RouteZ/Kong/Asset/Map_Pack_13.unity3d" };
	
	private static string[] linksForVehicleAssets = new string[]{ 
		"http://cdn1.example/assets/Vehicles9.unity3d",
		"http://cdn2.example/RouteZ/Kong/Asset/Vehicles9.unity3d",
		"http://cdn3.example/RouteZ/Kong/Asset/Vehicles9.unity3d",
		"http://cdn4.example/RouteZ/Kong/Asset/Vehicles9.unity3d",
		"http://cdn4.example/RouteZ/Kong/Asset/Vehicles9.unity3d" };

	WWW www_vehicle, www_map;

	IEnumerator importVehicles()
	{
		int idx = Random.Range(0,linksForVehicleAssets.Length);
		string url = linksForVehicleAssets[idx];
		
		// Version 1 lets a bundle already cached for this URL load without downloading it again.
		www_vehicle = WWW.LoadFromCacheOrDownload(url,1);
		yield return www_vehicle;
		
		if( !www_vehicle.isDone || !string.IsNullOrEmpty(www_vehicle.error) )
		{
			// Fallback mirror: a failure at index 0 retries the last entry and any other index
			// retries index 0, so a failed 3 retries 0.
			idx = Mathf.Max(0, (idx==0) ? linksForVehicleAssets.Length - 1 : 0);
			url = linksForVehicleAssets[idx];
			
			www_vehicle.Dispose();
			www_vehicle = WWW.LoadFromCacheOrDownload(url,1);
			yield return www_vehicle;
		}
		
		if( www_vehicle.isDone && string.IsNullOrEmpty(www_vehicle.error) )
		{
			PlayerPrefs.SetString("RZ_VEH_URL", url);
			PlayerPrefs.Save();

			Debug.Log("Download vehicles is done!");
		}
		
		CGame.ab_vehicles = www_vehicle.assetBundle;
	}
	
	IEnumerator importMaps()
	{
		int idx = Random.Range(0,linksForMapAssets.Length);

		// A previously successful map URL takes precedence over the random pick, but idx still
		// comes from the random pick, so the fallback mirror is chosen from it.
		string url = PlayerPrefs.GetString("RZ_MAPS_URL", linksForMapAssets[idx]);
		
		www_map = WWW.LoadFromCacheOrDownload(url,1);
		yield return www_map;

		if( !www_map.isDone || !string.IsNullOrEmpty(www_map.error) )
		{
			idx = Mathf.Max(0, (idx==0) ? linksForMapAssets.Length - 1 : 0);

			url = linksForMapAssets[idx];
			
			www_map.Dispose();
			www_map = WWW.LoadFromCacheOrDownload(url,1);
			yield return www_map;
		}
		
		if( www_map.isDone && string.IsNullOrEmpty(www_map.error) )
		{
			PlayerPrefs.SetString("RZ_MAPS_URL", url);
			PlayerPrefs.Save();
		}
		
		// Assigned whether or not the retry succeeded.
		CGame.ab_maps = www_map.assetBundle;
	}
	
	IEnumerator Matinee()
	{
		Shader.WarmupAllShaders();

		zenneZaPlane.gameObject.SetActive(true);
		garvivioPlane.gameObject.SetActive(false);

		// Waits one frame so the plane swap is drawn before the downloads begin.
		yield return 0;
		
		yield return StartCoroutine(importMaps());
		yield return StartCoroutine(importVehicles());

		Application.LoadLevel("Garage");
	}
	
	IEnumerator FadeOut(Renderer target)
	{
		float dt = 0f;
		Color32 oCamColor = camera.backgroundColor;
		while(dt < fadeLength)
		{
			// Material brightness falls linearly from 0.5 to 0 over fadeLength; with fadeLength
			// 0.5 and dt 0.25 it is 0.25, while the background lerps halfway to black.
			float col = 0.5f - dt/fadeLength/2;
			target.material.color = new Color(col,col,col,1);
			camera.backgroundColor = Color32.Lerp(oCamColor, Color.black, dt/fadeLength);
			yield return(0);
			dt += Time.deltaTime;
		}
		target.material.color = new Color(0,0,0,1);
		camera.backgroundColor = new Color(0,0,0,1);
	}

	IEnumerator FadeIn(Renderer target, Color cameraBgColor)
	{
		float dt = 0f;
		while(dt < fadeLength)
		{
			// Mirrors FadeOut: brightness rises from 0 to 0.5 and the background scales up from
			// black to cameraBgColor.
			float col = dt/fadeLength/2;
			target.material.color = new Color(col,col,col,1);
			float col2 = dt/fadeLength;
			camera.backgroundColor = new Color(col2*cameraBgColor.r, col2*cameraBgColor.g, col2*cameraBgColor.b, 1);
			yield return(0);
			dt += Time.deltaTime;
		}
		target.material.color = new Color(0.5f,0.5f,0.5f,1);
		camera.backgroundColor = cameraBgColor;
	}
}
