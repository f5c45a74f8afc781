/*
 * Camera-side visual effects: grayscale and CRT full-screen post passes, a fading shake, and a
 * fitter that sizes an orthographic view to a fixed native width. PerfectPixelCamera recomputes
 * the main camera's size and position when screen size, zoom or native width changes, then copies
 * the position into CameraEffects.startPosition, so shakes jitter around the freshly fitted spot.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BWEffect : MonoBehaviour {
	public float intensity;
	private Material material;
 
	// Creates a private material used to the effect
	void Awake ()
	{
		material = new Material(Shader.Find("Custom/BWDiffuse"));
	}
 
	// Postprocess the image
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		// Zero intensity skips the shader and copies the frame unchanged; any other value is
		// passed as _bwBlend.
		if (intensity == 0)
		{
			Graphics.Blit (source, destination);
			return;
		}
 
		material.SetFloat("_bwBlend", intensity);
		Graphics.Blit (source, destination, material);
	}
}
[ExecuteInEditMode]
public class CRTEffect : MonoBehaviour {
	public Material material;
 
	// Creates the material used for the effect
	void Awake ()
	{
		// Any material assigned in the Inspector is replaced here, since Awake overwrites the
		// public field.
		material = new Material(Shader.Find("Custom/CRTDiffuse"));
	}
 
	// Postprocess the image
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit (source, destination, material);
	}
}
public class CameraEffects : MonoBehaviour {

	public Vector3 startPosition;
	
	void Start(){
		startPosition = gameObject.transform.position;
	}
	private float shakeTime;
	private float shakeTimeStart;
	private float shakeAmp;
	
	public void Shake(float time, float amplitude){
		// Overlapping shakes merge: the longer time wins and restarts the fade reference, and the
		// larger amplitude wins, so a weak short call never cuts a strong long shake.
		if(time > shakeTime){
			shakeTime = time;
			shakeTimeStart = time;
		}
		if(amplitude > shakeAmp){
			shakeAmp = amplitude;
		}
	}
	
	void Update(){
		if(shakeTime > 0){
			shakeTime -= Time.deltaTime;
			gameObject.transform.position = startPosition;
			Vector2 newPos = Random.insideUnitCircle * shakeAmp;
			gameObject.transform.Translate(newPos.x, newPos.y, 0);
			
			gameObject.transform.rotation = Quaternion.Euler(0f,0f,0f);
			// Tilt fades with the remaining fraction: amplitude 4 at half time gives at most 0.5
			// degrees either way, while the translation keeps full amplitude until the end.
			gameObject.transform.Rotate(0f, 0f, (Random.value-0.5f) * 0.5f * shakeAmp * (shakeTime/shakeTimeStart));
			
			if(shakeTime <=0){
				gameObject.transform.position = startPosition;
				shakeAmp = 0;
				gameObject.transform.rotation = Quaternion.Euler(0f,0f,0f);
			}
		}
	}
}
[ExecuteInEditMode]
public class PerfectPixelCamera : MonoBehaviour {

	public static PerfectPixelCamera instance;
	public Vector2 nativeResolution = new Vector2(1360, 768);

    public void SetCameraWidth(int camWidth)
    {
        nativeResolution.x = camWidth;
    }
	void Awake(){
		instance = this;
		cam = gameObject.GetComponent<Camera>();
		cameraEffect = gameObject.GetComponent<CameraEffects>();
		
		Vector2 fixedResolution = new Vector2(nativeResolution.x, nativeResolution.y);
		
	   var nativeRatio = fixedResolution.x / fixedResolution.y;
	   var screenRatio = (float)Screen.width / (float)Screen.height;
	   // h equals Screen.width, so the half-height is nativeResolution.x * height / width / 2: at
	   // 1360 on 1920x1080 that is 382.5, making the visible width exactly 1360 units.
	   float h = Screen.width / 1;
	   var w = 1f;
	   var x = 0;
	   
		oldZoomRatio = zoomRatio;
		// zoomRatio is a percentage taken off the size, and y drops by the same amount, keeping
		// the view's bottom at y 0: zoom 20 gives size and y 306.
		float mod = fixedResolution.x * Screen.height /  h * 0.5f * (zoomRatio/100);
		Camera.main.orthographicSize = fixedResolution.x * Screen.height /  h * 0.5f - mod;
		float y = (fixedResolution.x * Screen.height /  h * 0.5f ) - mod;

		float centerX = (fixedResolution.x / 2);
		Camera.main.transform.position = new Vector3(centerX, y ,-200);

		lastWidth = Screen.width;
		lastHeight = Screen.height;
		Camera.main.rect = new Rect(x, 0, w, 1);
	
		if(cameraEffect != null){
			cameraEffect.startPosition = Camera.main.transform.position;
		}
	}
	float oldZoomRatio = -1;
	public float zoomRatio;
	float lastWidth;
	float lastHeight;
	/// <summary>
	/// Starts at -1 and Awake never sets it, so the first Update reruns the fit.
	/// </summary>
	float oldScreenWidth = -1;
	
	void Update(){
		if (cam.orthographic)
		{
			 // Recomputes only when the screen size, zoomRatio or nativeResolution.x changed;
			 // SetCameraWidth takes effect on the next frame.
			 if (lastWidth != Screen.width || lastHeight != Screen.height || oldZoomRatio != zoomRatio || nativeResolution.x != oldScreenWidth)
					  {
						oldScreenWidth = nativeResolution.x;
						Vector2 fixedResolution = new Vector2(nativeResolution.x, nativeResolution.y);
						
					   var nativeRatio = fixedResolution.x / fixedResolution.y;
					   var screenRatio = (float)Screen.width / (float)Screen.height;
						float h = Screen.width / 1;
					   var w = 1f;
					   var x = 0;
					   
						oldZoomRatio = zoomRatio;
						float mod = fixedResolution.x * Screen.height /  h * 0.5f * (zoomRatio/100);
						Camera.main.orthographicSize = fixedResolution.x * Screen.height /  h * 0.5f - mod;
						
						float y = (fixedResolution.x * Screen.height /  h * 0.5f ) - mod;
						
						float centerX = (fixedResolution.x / 2);
						Camera.main.transform.position = new Vector3(centerX, y ,-200);
						
						lastWidth = Screen.width;
						lastHeight = Screen.height;
						Camera.main.rect = new Rect(x, 0, w, 1);
						
						if(cameraEffect != null){
							cameraEffect.startPosition = Camera.main.transform.position;
						}
					  }
		}
	}
	
	CameraEffects cameraEffect;
	Camera cam;
	public Transform ZoomTarget;
}
