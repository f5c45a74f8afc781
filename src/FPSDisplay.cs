/*
 * Draws the frame time, frame rate and live bullet count in the top-left corner on each GUI pass,
 * with text sized at 5% of the screen height.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	public float updateInterval = -0.5F;
	private float deltaTime = 0.0F;
	private float accum = 0.0f;
	private int frames = 0;
	private float timeleft;

	void Update()
	{
		timeleft = updateInterval;
		deltaTime = Time.deltaTime;
	}

	void OnGUI()
	{
		int w = Screen.width;
		int h = Screen.height;

		GUIStyle style = new GUIStyle();
		Rect rect = new Rect(0, 0, w, h * 5 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 5 / 100;
		style.normal.textColor = new Color(1.0f, 1.0f, 0.5f, 1.0f);
		// At timeScale 1 and a deltaTime of 0.0167 s, this reads about 16.7 ms and 60 fps.
		float msec = deltaTime * Time.timeScale * 1000.0f;
		float fps = 1.0f / Time.deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)    BulletCount = {2}", msec, fps, Shellik.BulletCount);
		GUI.Label(rect, text, style);
		timeleft -= Time.deltaTime;
		accum += Time.timeScale / Time.deltaTime;
		++frames;
	}
}
