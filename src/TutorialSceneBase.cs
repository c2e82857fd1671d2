using UnityEngine;

public class TutorialSceneBase : MonoBehaviour 
{
	public enum EUIState
	{
		NONE,							//아무 상태 변경 없음
		HIDE_UI_AT_START_AND_SHOW_UI_AT_END,	//시작 UI를 끄고 끝나면 UI를 킴
		HIDE_UI_AT_START,				//시작 UI를 끔
		HIDE_UI_AT_END,					//종료 후 UI를 끔
		SHOW_UI_AT_START,				//시작 UI를 킴
		SHOW_UI_AT_END,					//종료 UI를 킴
	}

	public enum EState
	{
		NONE,
		START,
		PROGRESS,
		FINISHED,
		CHECK,
		NEXT,
	}
	
	public string nextTutorialSceneName;						// SendMessageUpwards 하여서 다음 씬 이름으로 넘어간다.
	public TutorialSceneBase.EUIState uiState = EUIState.NONE;

	private EState state;
	public TutorialSceneBase.EState State
	{
		get { return state; }
		// Side effects run only on an actual change; setting the same state again sends no
		// messages.
		set
		{
			if (state != value)
			{
				state = value;
				ApplyChangeState();
				DataManager.DebugLog("[" + this.GetType().ToString() + "] " + state.ToString());
			}
		}
	}
	
	protected GamePlayScene gamePlayScene;

	// The names the tutorial scenes use: the state (changes go through State) and the play scene.
	public EState _state { get { return State; } set { State = value; } }
	protected GamePlayScene _gamePlayScene { get { return gamePlayScene; } set { gamePlayScene = value; } }
	
	protected virtual void Awake()
	{
		state = EState.NONE;
	}
	
	// 핸들러 없이 NGUITools 로 destroy 해줄 때 OnDisable 이 콜 되면서 message Start~Finish 가 발생하기 때문에 넣은 것.
	protected virtual void OnDisable()
	{

	}
	
	protected virtual void Update()
	{	
	}
	
	private void ApplyChangeState()
	{
		// START and FINISHED apply uiState and notify parents; other states only log.
		if(state == EState.START)
		{
			if(uiState == EUIState.HIDE_UI_AT_START_AND_SHOW_UI_AT_END || uiState == EUIState.HIDE_UI_AT_START)
			{
				gamePlayScene.HideControlUI();
			}
			else if(uiState == EUIState.SHOW_UI_AT_START)
			{
				gamePlayScene.ShowControlUI();
			}

			SendMessageUpwards("OnTutorialSceneStart", this, SendMessageOptions.DontRequireReceiver);
		}
		else if(state == EState.FINISHED)
		{
			if(uiState == EUIState.HIDE_UI_AT_START_AND_SHOW_UI_AT_END || uiState == EUIState.SHOW_UI_AT_END)
			{
				gamePlayScene.ShowControlUI();
			}
			else if(uiState == EUIState.HIDE_UI_AT_END)
			{
				gamePlayScene.HideControlUI();
			}

			SendMessageUpwards("OnTutorialSceneFinished", this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual void SetInfo(GamePlayScene aOther)		// 대화의 상관 객체
	{
		gamePlayScene = aOther;
	}
}
