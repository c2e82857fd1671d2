/*
 * Loading screen that draws a progress bar and moves a marker along it, polling the static
 * AsyncOperation each frame once one is assigned.
 */
using UnityEngine;

public class UILoading : UIController 
{
	public const int UI_LOADING = 0;

	public const float LOADING_W = 859.0f;
	
	public static AsyncOperation nPreLoading;

	// Use this for initialization
	public override void Awake()
	{
		eScene = E_SCENE.eSCENE_LOADING;
	}
	void Start ()
	{			
		Progress(0.0f);
	}
	
	public void Progress( float fRatio )
	{		
		this.uiObjects[0].ProgressH( this.uiObjects[0].objBG[0], fRatio);	
		// Moves objBG[1] across the bar's width, centred on 0: ratio 0 puts it at x -429.5 and
		// ratio 1 at 429.5.
		this.uiObjects[0].objBG[1].transform.localPosition = new Vector3(fRatio*LOADING_W-(LOADING_W*0.5f), -580.0f, -3.0f);	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( nPreLoading != null )
		{
			Progress(nPreLoading.progress);
		}
	}
}
