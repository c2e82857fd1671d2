/*
 * Keeps at most one wait overlay under the NGUI root through the static mInst. Begin returns the
 * current overlay if there is one, otherwise it creates one from a prefab and records the start
 * time. The overlay removes itself after MAX_IDLETIME seconds. IsWait also checks this timeout, so
 * an overlay created inactive, whose Update never runs, still expires.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// NGUIWaitScreen.cs
/// 서버에서 통신할 때 나오는 창입니다. 
/// </summary>
public class NGUIWaitScreen : MonoBehaviour
{
	private const float MAX_IDLETIME = 20f;

	public Collider		bgCollder;
	public UITexture	bgTexture;
	public TweenAlpha	tweenAlpha;

	/// <summary>
	/// Zero means no wait has been started yet. End does not clear this value, and IsWait checks
	/// mInst first.
	/// </summary>
	protected static float beginWaitTime = 0;

	protected void Run()
	{
	}

	protected void Finish()
	{
	}

	// This variable is saving WaitScreen instance for Global
	static NGUIWaitScreen mInst = null;
	public static NGUIWaitScreen Begin(bool immediately = true)
	{
		if (IsWait())
			return mInst;
	
		GameObject go = GameObject.Find("UIRoot");
		if (go == null)
			go = GameObject.Find("UI Root");
		if (go == null)
		{
			DataManager.DebugLogError("UIRoot not found. Please check the NGUI Scene.");
			return null;
		}

		GameObject attachedGO = NGUITools.AddChild(go, MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_WaitScreen"));
		if (attachedGO == null)
		{
			return null;
		}

		mInst = attachedGO.transform.GetComponent<NGUIWaitScreen>();
		if(mInst == null)
		{
			return null;
		}

		// With immediately false, the overlay exists but stays hidden, and Begin still counts it
		// as the active wait.
		mInst.gameObject.SetActive(immediately);
		mInst.Run();
		
		beginWaitTime = MainController.realTimeSinceStartup;
        return mInst;
    }

	void Update() 
	{
		if (NGUIWaitScreen.beginWaitTime == 0)
			return;

		if ((MainController.realTimeSinceStartup - NGUIWaitScreen.beginWaitTime) > MAX_IDLETIME)
			End();
	}

	public static void End()
	{
		if (mInst != null)
		{
			mInst.Finish();
			NGUITools.DestroyImmediate(mInst.gameObject);
			mInst = null;
		}
	}

	public static bool IsWait()
	{
		// An overlay older than MAX_IDLETIME is destroyed here, so a caller asking after 20
		// seconds gets false and can create a new one.
		if (mInst != null && NGUIWaitScreen.beginWaitTime != 0
			&& (MainController.realTimeSinceStartup - NGUIWaitScreen.beginWaitTime) > MAX_IDLETIME)
			End();
		return (mInst != null);
	}
}
