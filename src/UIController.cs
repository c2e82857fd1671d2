/*
 * Base class for screen controllers, built on a list of UI elements and a pair of parent/child
 * controller links. InitID hands each element its array index and this controller, so element
 * events come back through OnUIMessage with that index as nID. Scene changes don't happen here:
 * NextScene, PushScene and PopScene post a message to MainController.Instance. The many alias
 * properties add no state of their own. Each one reads and writes childController,
 * parentController or m_eSceneType. The virtual hooks have empty or false defaults for subclasses
 * to override.
 */
using UnityEngine;

public class UIController : MonoBehaviour { 
    /// <summary>
    /// Backing field for every E_SCENE alias below, so assigning through any alias changes
    /// GetSceneType, SceneType and all the others at once.
    /// </summary>
    protected E_SCENE m_eSceneType;

    public UIScript[] uiObjects;
    protected bool   m_bVisible =true;
    public float fOldPosX=0;
    public float fOldPosY=0;

    //--
    public const float DELAY_LONG = 0.5f;
    public const float DELAY_SHORT = 0.2f;
    // Delay before the boss gold sound (GamePlayScene.DropCoin), so it follows the coin effect; no code changes it.
    public static float m_fBossGoldSoundDelay = DELAY_LONG;
    public UIController childController;              //UIController를 쌓아서 쓰기 위하여
    public UIController parentController;             //상위 UIController의 포인트 
    // What a pushed VisitScene gets in SetInfo: the scene it was opened from, for its back button.
    public enum BACK_TYPE
    {
        E_CHANGE_COMMON = (int)E_SCENE.eSCENE_FRIEND,
        EC_SELECTSTAGE = (int)E_SCENE.eSCENE_SELECT_DOMINION,
        E_CHANGE_GUILD = (int)E_SCENE.eSCENE_GUILD,
        eBT_ADJUTANT_PVP = (int)E_SCENE.eSCENE_ADJUTENT_PVP,
    }
    // Other names the screens use for the same links and the same scene type.
    public UIController uiChildScene { get { return childController; } set { childController = value; } }
    public UIController prevSceneController { get { return parentController; } set { parentController = value; } }
    public UIController m_ParenetScene { get { return parentController; } set { parentController = value; } }
    public UIController firstSceneObject { get { return parentController; } set { parentController = value; } }
    /// <summary>
    /// nextScene reads and writes parentController, the same field as prevSceneController, not
    /// childController.
    /// </summary>
    public UIController nextScene { get { return parentController; } set { parentController = value; } }
    public UIController m_CallController { get { return parentController; } set { parentController = value; } }
    protected UIController activeController { get { return childController; } set { childController = value; } }
    protected UIController m_OverlapScene { get { return childController; } set { childController = value; } }
    protected UIController overlap_scene { get { return childController; } set { childController = value; } }
    protected UIController m_Overlap { get { return childController; } set { childController = value; } }
    protected UIController childScene { get { return childController; } set { childController = value; } }
    public E_SCENE m_eScene { get { return m_eSceneType; } set { m_eSceneType = value; } }
    public E_SCENE e_SCENE { get { return m_eSceneType; } set { m_eSceneType = value; } }
    protected E_SCENE eScene { get { return m_eSceneType; } set { m_eSceneType = value; } }
    protected E_SCENE scenekind { get { return m_eSceneType; } set { m_eSceneType = value; } }
    protected E_SCENE CurrentScene { get { return m_eSceneType; } set { m_eSceneType = value; } }
    protected E_SCENE SetSceneType { get { return m_eSceneType; } set { m_eSceneType = value; } }
    protected E_SCENE ePopReturnScene { get { return m_eSceneType; } set { m_eSceneType = value; } }
    // the controller that opened this one as an overlay (its back action returns there)
    protected UIController scenePrev { get { return parentController; } set { parentController = value; } }
    protected UIController pop { get { return parentController; } set { parentController = value; } }
	
	public E_SCENE GetSceneType() {
        return m_eSceneType;
	}
	public E_SCENE SceneType
	{
		get
		{
			return m_eSceneType;
		}
	}

    public virtual void Awake() {

        DataManager.DebugLog("UIController Awake");
    }

    private void Update()
    {

    }
    public void InitID()
    {
        // Index i becomes the element's ID. A null slot is skipped but keeps its index, so IDs
        // always match array positions: for uiObjects [a, null, b], a gets 0 and b gets 2.
        for (int i = 0; i < uiObjects.Length; i++)
        {
			if( uiObjects[i] != null )
			{
            	uiObjects[i].SetID(i, this);
			}
        }
    }

	public void InitLocalize()
	{
		//--- Localize 강제 체크..
		UIRoot.Broadcast("OnLocalize");
	}

    public virtual void SetInfo(int id) { 
	}

	/// <summary>
	/// Each element's GameObject is destroyed before this controller's own. DestroyImmediate
	/// removes them at once, so nothing should use this controller after the call.
	/// </summary>
	public virtual void ClearObjects() {
		for( int i = 0; i < uiObjects.Length; ++i ) {
			if( uiObjects[i] != null ) {
				DestroyImmediate(uiObjects[i].gameObject);
			}
		}

		DestroyImmediate(gameObject);
	}
	public virtual void SetVisible(bool bVisible) {
        m_bVisible = bVisible;
        // Only this component's enabled flag changes, which stops Unity calling its Update; the
        // elements in uiObjects are not touched here.
        enabled = m_bVisible;
	}

	/// <summary>
	/// The default false means the button check is not handled here.
	/// </summary>
	public virtual bool CheckModal(int button) {
		return false;
	}

	protected virtual bool GetMouseInput() {
		return false;
	}

	protected virtual void GetInput() {
	}

    public void NextScene(E_SCENE eSceneType, int taskCode = 0)
    {
        // The scene type goes as the first message parameter and taskCode as the second; PopScene
        // sends zeros for both.
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)eSceneType, taskCode);
    }

    protected void PushScene(E_SCENE eSceneType, int taskCode = 0)
    {
        MainController.Instance.OnMessage(eMESSAGE.eMSG_PUSH_SCENE, (int)eSceneType, taskCode);
    }

    protected void PopScene()
    {
        MainController.Instance.OnMessage(eMESSAGE.eMSG_POP_SCENE, 0, 0);
    }	

	/// <summary>
	/// Elements report here with the nID set by InitID and a button message code; the base version
	/// ignores every message.
	/// </summary>
	public virtual void OnUIMessage( int nID, int nParam, int nButton) {
	}


    /// <summary>
    /// The default false means this controller has no back action of its own.
    /// </summary>
    public virtual bool ReturnPrevScene()
    {
        return false;
    }
}
