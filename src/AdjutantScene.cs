/*
 * Adjutant selection screen: on Start it fades in, adds the selection prefab under the placeholder
 * widget, shifts it down and fills it from the global adjutant list. SetInfo stores the stage
 * number used on close. SetWayToGet has to run before Start, because _wayToGet is only read there
 * to raise the list panels' depths. Closing, by button or Escape, returns to the parent's previous
 * scene or else opens the stage info scene, then fades the container out.
 */
using UnityEngine;


public class AdjutantScene : UIController
{
	public UIListBoxItemAdjutant SelectedAdjutantVO = null;

	[System.Serializable]
	public class NGUIWidget
	{
		public GameObject 	selectAdjutantPrefab;
		public UIWidget		selectAdjutantPlace;
		public UIWidget 	uiContainer;
		public Camera 		uiCamera;
		public UIPanel 		uiPanel;
	}
	public NGUIWidget 		UGUI;
	protected NGUISelectAdjutant	_selectAdjutant;

	protected bool			_wayToGet = false;
	protected int _getStageNumber = -1;

	public override void Awake( )
	{
		DataManager.DebugLog("AdjutantScene Awake");
		m_eSceneType = E_SCENE.eSCENE_SELECT_ADJUTANT;
		InitLocalize();
	}

	void Start()
	{
		// Setting alpha to 0 at once before the 0.25 s tween makes the fade start from fully
		// transparent.
		TweenAlpha.Begin(gameObject, 0f, 0f);
		TweenAlpha.Begin(gameObject, 0.25f, 1f);

		_selectAdjutant = NGUITools.AddChild(UGUI.selectAdjutantPlace.gameObject, UGUI.selectAdjutantPrefab).GetComponent<NGUISelectAdjutant>();

		Vector3 	curPosition 	= _selectAdjutant.transform.localPosition;
		_selectAdjutant.transform.localPosition 	= new Vector3( curPosition.x, curPosition.y -27.0f , curPosition.z );
		_selectAdjutant.MakeList (DataManager.Instance.AdjutantList , true );
		
		if ( _wayToGet ) {
			// Depths 33 and 34 sit above the 32 that SetWayToGet gives this scene's own panel, so
			// the list draws on top of it.
			_selectAdjutant.nguiWidget.uiPanel.depth = 33;
			_selectAdjutant.nguiWidget.uiScrollViewPanel.depth = 34;
		}
		
		PlayStartTween();
	}

	///////////////////////////////////////
	// PLAY TWEEN
	///////////////////////////////////////
	void PlayStartTween()
	{
		TweenAlpha tweenAlpha = TweenAlpha.Begin(UGUI.uiContainer.gameObject, 0f, 0f);
		tweenAlpha = TweenAlpha.Begin(UGUI.uiContainer.gameObject, 0.25f, 1f);
		tweenAlpha.method = UITweener.Method.Linear;
	}

	void PlayEndTween()
	{
		TweenAlpha tweenAlpha = TweenAlpha.Begin(UGUI.uiContainer.gameObject, 0.25f, 0f);
		tweenAlpha.method = UITweener.Method.Linear;
		
		EventDelegate e = new EventDelegate(this, "OnFinisheEndScene");
		e.oneShot = true;
		
		tweenAlpha.AddOnFinished(e);
	}

	void OnFinisheEndScene()
	{
		
	}

	public void Update() {
		// Escape is ignored while the wait screen is shown.
		if(NGUIWaitScreen.IsWait()){
			return;
		}
		if(Input.GetKeyDown(KeyCode.Escape)) {
			OnClickClose(null);
		}
	}

	public override void SetInfo(int setId) {
		_getStageNumber = setId;
	}

	public void SetWayToGet(  ) {
		UGUI.uiPanel.depth = 32;
		UGUI.uiCamera.gameObject.SetActive ( false );
		_wayToGet = true;	
	}
	
	public void OnClickClose(GameObject argBtnObj) {
		// Falls back to the stage info scene when there is no parent or the parent cannot go back;
		// the stage number is -1 if SetInfo was never called.
		if ( parentController == null || !parentController.ReturnPrevScene() )
			NextScene(E_SCENE.eSCENE_STAGE_INFO, _getStageNumber);
		
		PlayEndTween ();
	}

	void OnAdjutantInfoEnterTheBattle()	{OnClickClose(null);}
}
