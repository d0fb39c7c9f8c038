using System;
using UnityEngine;

/**
 * 
 * FPS meter
 * 
 */

public class HelperFPS : MonoBehaviour {


	//====================================
	// Members
	//====================================

	Rect rect;

	float updateInterval = 0.5F;
	float X,Y,width,height;
	float fps;
	private float accum = 0; 

	private int  frames = 0; 
	private float timeleft;
	string fpsText;

	public GUIStyle fpsLabelStyle;

	public static IFpsListener iFpsListener = null;

	// Use this for initialization
	void Start () {

		timeleft = updateInterval;
		
		X = Screen.width * 0.025f;
		Y = Screen.height * 0.5f;
		width = Screen.width * 0.35f;
		height = Screen.height * 0.15f;
		rect = new Rect(X, Y, width, height);


	}



	void OnGUI()
	{
		// fpsText stays null until the first interval ends, so the label is empty for about half a
		// second.
		GUI.Label(rect, fpsText, fpsLabelStyle);
	}
	
	// Update is called once per frame
	void Update () {
		// Add the current frame's framerate to 
		// the total: 
        timeleft -= Time.deltaTime; 
        // Adds the frame rate of this frame scaled by timeScale. For example, at deltaTime 0.02
        // and timeScale 1 it adds 50, and while paused with timeScale 0 it adds 0.
        accum += Time.deltaTime > 0 ? Time.timeScale/Time.deltaTime : 0; 
		++frames;

		// Interval ended - update GUI text and start new interval 
		if( timeleft <= 0.0 ) { 
			// Average of the per-frame rates over the interval, e.g. 25 frames adding up to 1250
			// give 50 FPS.
			fps = accum/frames;
			fpsText = System.String.Format("{0:F2} FPS",fps);
			if(iFpsListener != null)
			{
				// Bands: below 10 is low, 10 up to 30 is medium, and 30 or more is full. The
				// listener is called once per interval.
				if(fps < 10)
				{
					iFpsListener.onLowFramerate();
				}
				else if(fps < 30)
				{
					iFpsListener.onMediumFramerate();
				}
				else
				{
					iFpsListener.onFullFramerate();
				}
			}
			timeleft = updateInterval; 
			accum = 0.0F; 
			frames = 0; 
		} 
	}

	/// <summary>
	/// Set through the static iFpsListener to react to the measured frame rate band.
	/// </summary>
	public interface IFpsListener
	{
		void onLowFramerate();
		void onMediumFramerate();
		void onFullFramerate();
	}

}
