/*
 * Builds modal message boxes from a prefab under the NGUI root and tracks each one in a static
 * list, system or user. CreateMessageBox instantiates the prefab and finds the caption,
 * description and button children by path. It then shows the buttons that fit the box type and
 * wires every button to Close, and callers can add their own handlers afterwards with
 * registerEvent. Close fades the box out, and the tween's finish calls Terminate, which runs the
 * after-close callback, removes registered handlers, destroys the object and drops the box from
 * its list. A shared static counter gives each new panel a higher depth, and system boxes sit 1000
 * above user boxes.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIMessageBox : MonoBehaviour
{
	public enum EMessageBoxType
	{
		eMBT_YESNO,
		eMBT_CONFIRM,
		eMBT_NONE
	}

	public enum EButtonType
	{
		eBT_YES,
		eBT_NO,
		eBT_CLOSE,
		eBT_CONFIRM
	}

	//---------------------------------------------------------
	// Public Static Members
	//---------------------------------------------------------

	public static List<NGUIMessageBox> _kMsgBoxSystem = new List<NGUIMessageBox>();
	/// <summary>
	/// Boxes are appended in creation order and removed by Terminate; CloseCurrentMessageBox acts
	/// on index 0 and checks the system list first, so the oldest open system box is closed before
	/// any user box.
	/// </summary>
	public static List<NGUIMessageBox> _kMsgBoxUser = new List<NGUIMessageBox>();

	//---------------------------------------------------------
	// Private Static Members
	//---------------------------------------------------------

	private static int _nPanelDepth = 1000;		// the first message box

	//---------------------------------------------------------
	// Member Variables
	//---------------------------------------------------------

	private bool		_bSystemMessageBox;
	/// <summary>
	/// Set by CreateMessageBox and nulled by Terminate; Update, Close and Activated treat null as a
	/// box that is already gone.
	/// </summary>
	private GameObject	_objMessageBox = null;
	private UIPanel		_uiPanelMB = null;

	private Transform 	_tfMessageBox;
	private UILabel 	_lblCaption;
	private UILabel		_lblDesc;

	public UIButton buttonYes;
	public UIButton buttonNo;
	private UIButton buttonConfirm;
	private UIButton buttonClose;
	
	private UILabel lblYes;
	private UILabel lblNo;
	private UILabel lblConfirm;

	/// <summary>
	/// Handlers from registerEvent are kept so UnregisterEvent can remove exactly these delegates
	/// from the buttons; the built-in Close delegate is not stored here.
	/// </summary>
	private EventDelegate _deYes;
	private EventDelegate _deNo;
	private EventDelegate _deConfirm;
	private EventDelegate _deClose;

	/// <summary>
	/// _deAfterClose is set by Close and run by Terminate before the handlers are removed; a
	/// non-null _closeTween marks a fade in progress, which Update checks so a timed close does not
	/// start a second fade.
	/// </summary>
	private EventDelegate _deAfterClose;
	private UITweener _closeTween;
	private EventDelegate _closeTweenEvent;

	// A box given a wait time closes by itself once that many milliseconds have passed since the
	// time was set; 0 waits for a button.
	private int _nWaitTimeMS = 0;
	/// <summary>
	/// Kept in realtime seconds, so the countdown is not affected by Time.timeScale.
	/// </summary>
	private float _fWaitStart = 0f;

	//-------------------  Unity Function  ------------------

	void Awake()
	{
		// Lets child components that handle OnLocalize refresh their text as soon as the prefab is
		// instantiated; DontRequireReceiver avoids an error when no child handles it.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	void Start() 
	{
		if (_uiPanelMB)
		{
			// The counter is pre-incremented, so the first box gets depth 1001 and the next gets
			// 1002. A system box adds 1000, so a first box that is a system box gets 2001 and
			// stays above user boxes.
			_uiPanelMB.depth = ++_nPanelDepth;
			if (_bSystemMessageBox)
			{
				_uiPanelMB.depth += 1000;
			}
		}
	}
	//---------------------------------------------------------

	void Update()
	{
		// Checked every frame. For example, with 3000 set at realtime 10.0 s, the box closes on
		// the first frame at or after 13.0 s; the wait time is zeroed before Close so the timer
		// fires only once.
		if (_nWaitTimeMS > 0 && _objMessageBox != null && _closeTween == null
			&& (Time.realtimeSinceStartup - _fWaitStart) * 1000f >= _nWaitTimeMS)
		{
			_nWaitTimeMS = 0;
			Close();
		}
	}
	//---------------------------------------------------------

	void OnDestroy()
	{
		// Gives back the depth step taken in Start, so the shared counter moves back toward 1000
		// as boxes go away.
		--_nPanelDepth;
		if (_bSystemMessageBox)
		{
			_uiPanelMB.depth -= 1000;
		}
		_deAfterClose = null;

		// Terminate also runs here, so a box destroyed without Close still leaves its list and
		// drops its handlers; because _deAfterClose was cleared first, no after-close callback
		// runs on this path.
		Terminate();
		if (MainController.Instance != null)
		{
			MainController.soundMgr.PlaySoundInApp("FX/UI/Window_Popup_Close");	// 팝업창 닫힘
		}
	}



	//---------------------------------------------------------

	public static NGUIMessageBox CreateMessageBox(string strCaption, string strDesc, EMessageBoxType eMBT = EMessageBoxType.eMBT_CONFIRM, bool isSystemMessageBox = false, GameObject _objRoot = null)
	{
		if (isSystemMessageBox)
			Debug.Log("<color=yellow>caption="+strCaption+", isSystemMessageBox = true</color>");

		// The parent is chosen in order: the given object, a scene object named UIRoot, then UI
		// Root. With none found, the call logs and returns null, and a NameCamera object, if
		// present, replaces whichever was chosen.
		GameObject objRoot = null;
		if (_objRoot != null)
		{
			objRoot = _objRoot.gameObject;
		}

		if (objRoot == null)
		{
			objRoot = GameObject.Find("UIRoot");
		}
		if (objRoot == null)
		{
			objRoot = GameObject.Find("UI Root");
		}
		if (objRoot == null)
		{
			DataManager.DebugLogError("UIRoot not found. Please check the NGUI Scene.");
			return null;
		}

		GameObject obj_camera = GameObject.Find ("NameCamera");
		if (obj_camera != null)
			objRoot = obj_camera;
		
		GameObject obj = NGUITools.AddChild(objRoot, Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_MessageBox"));

		if (obj == null)
			return null;
				
		NGUIMessageBox _script = obj.transform.GetComponent<NGUIMessageBox>();
		_script._objMessageBox = obj;
		_script._uiPanelMB = obj.GetComponent<UIPanel>();

		// The prefab must contain TextureMessageBox with these labels and all four buttons at
		// these paths, since each lookup result is used without a check.
		_script._tfMessageBox = obj.transform.FindChild("TextureMessageBox");
		_script._lblCaption = _script._tfMessageBox.FindChild("LabelCaption").GetComponent<UILabel>();
		_script._lblDesc = _script._tfMessageBox.FindChild("LabelDesc").GetComponent<UILabel>();
		
		_script.buttonYes = _script._tfMessageBox.FindChild("ButtonYes").GetComponent<UIButton>();
		_script.buttonNo = _script._tfMessageBox.FindChild("ButtonNo").GetComponent<UIButton>();
		_script.buttonConfirm = _script._tfMessageBox.FindChild("ButtonConfirm").GetComponent<UIButton>();
		_script.buttonClose = _script._tfMessageBox.FindChild("ButtonClose").GetComponent<UIButton>();
		
		_script.lblYes = _script._tfMessageBox.FindChild("ButtonYes/LabelYes").GetComponent<UILabel>();
		_script.lblNo = _script._tfMessageBox.FindChild("ButtonNo/LabelNo").GetComponent<UILabel>();
		_script.lblConfirm = _script._tfMessageBox.FindChild("ButtonConfirm/LabelConfirm").GetComponent<UILabel>();
		

		_script._lblCaption.text = strCaption;
		_script._lblDesc.text = strDesc;

		// eMBT_CONFIRM shows only Confirm, eMBT_NONE shows no answer button, and any other type
		// shows Yes and No; the close button keeps its prefab state.
		if (eMBT == NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM)
		{
			_script.buttonYes.gameObject.SetActive(false);
			_script.buttonNo.gameObject.SetActive(false);
			_script.buttonConfirm.gameObject.SetActive(true);
		}
		else if (eMBT == NGUIMessageBox.EMessageBoxType.eMBT_NONE)
		{
			_script.buttonYes.gameObject.SetActive(false);
			_script.buttonNo.gameObject.SetActive(false);
			_script.buttonConfirm.gameObject.SetActive(false);
		}
		else
		{
			_script.buttonYes.gameObject.SetActive(true);
			_script.buttonNo.gameObject.SetActive(true);
			_script.buttonConfirm.gameObject.SetActive(false);
		}
			
		_script._bSystemMessageBox = isSystemMessageBox;

		// One Close delegate is shared by all four buttons, so any click starts the fade; handlers
		// added later by registerEvent follow it in each onClick list.
		EventDelegate _eventClose = new EventDelegate(_script, "Close");	//register event
		// Close's single EventDelegate parameter is set to null, so a click passes no after-close
		// callback.
		_eventClose.parameters[0].obj = null;
		
		EventDelegate.Add(_script.buttonYes.onClick, _eventClose);
		EventDelegate.Add(_script.buttonNo.onClick, _eventClose);
		EventDelegate.Add(_script.buttonConfirm.onClick, _eventClose);
		EventDelegate.Add(_script.buttonClose.onClick, _eventClose);


		if (MainController.Instance != null)
		{
			MainController.soundMgr.PlaySoundInApp("FX/UI/Window_Popup_open");	// 팝업창 열림
		}

		// The list chosen here must match _bSystemMessageBox, because Terminate uses that flag to
		// decide which list to remove the box from.
		if (isSystemMessageBox)
		{
			_kMsgBoxSystem.Add(_script);
		}
		else
		{
			_kMsgBoxUser.Add(_script);
		}
		return _script;
	}

	/// <summary>
	/// Caption defaults to the localized Error text. Without a message, the text is looked up under
	/// ERRORCODE_ plus the numeric code; if that fails, code 42 gives the generic server error text
	/// followed by (42). The result is always a system box with only Confirm shown.
	/// </summary>
	public static NGUIMessageBox CreateMessageBoxForNetworkError(E_ERROR_TYPE errorType, string caption = null, string network_err_msg = null, GameObject _objRoot = null)
	{
		if (caption == null)
		{
			caption = DataManager.TEXT("Error");
		}

		if (string.IsNullOrEmpty(network_err_msg))
		{
			network_err_msg = string.Empty;

			string key = "ERRORCODE_"+((int)errorType).ToString();
			if (DataManager.ERROR_TEXT(key, out network_err_msg) == false)
			{
				network_err_msg = DataManager.TEXT("COMMON_SERVER_ERROR_CODE");
				network_err_msg += string.Format("({0})", (int)errorType);
			}
		}

		NGUIMessageBox nguiMB = NGUIMessageBox.CreateMessageBox(caption, network_err_msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, true, _objRoot);
		return nguiMB;
	}

	/// <summary>
	/// Uses the same text lookup but the default parent search. A non-null callback is registered
	/// for Yes, No and Confirm, and since no close handler is passed, registerEvent also attaches
	/// it to the close button.
	/// </summary>
	public static NGUIMessageBox CreateMessageBoxForNetworkError(E_ERROR_TYPE errorType, EventDelegate callback)
	{
		string caption = DataManager.TEXT("Error");

		string network_err_msg = string.Empty;

		if (string.IsNullOrEmpty(network_err_msg))
		{
			network_err_msg = string.Empty;
			
			string key = "ERRORCODE_"+((int)errorType).ToString();
			if (DataManager.ERROR_TEXT(key, out network_err_msg) == false)
			{
				network_err_msg = DataManager.TEXT("COMMON_SERVER_ERROR_CODE");
				network_err_msg += string.Format("({0})", (int)errorType);
			}
		}

		NGUIMessageBox nguiMB = NGUIMessageBox.CreateMessageBox(caption, network_err_msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, true);
		
		if (callback != null)
		{
			nguiMB.registerEvent(callback, callback, callback);
		}

		return nguiMB;
	}
	//---------------------------------------------------------

	public void registerEvent(	EventDelegate eventYes, EventDelegate eventNo = null, EventDelegate eventConfirm = null, EventDelegate eventClose = null)
	{
		// Stored so UnregisterEvent can later remove these same delegates; a null means there is
		// nothing to remove for that button.
		_deYes = eventYes;
		_deNo = eventNo;
		_deConfirm = eventConfirm;
		_deClose = eventClose;

		if (eventYes != null)
		{	EventDelegate.Add(buttonYes.onClick, eventYes);	}

		if (eventNo != null)
		{	EventDelegate.Add(buttonNo.onClick, eventNo);	
			// With no close handler given, the No handler also answers the close button, so
			// dismissing the box counts as No; UnregisterEvent removes it from both buttons.
			if (eventClose == null)
			{	EventDelegate.Add(buttonClose.onClick, eventNo);	};
		}

		if (eventConfirm != null)
		{	EventDelegate.Add(buttonConfirm.onClick, eventConfirm);	}

		if (eventClose != null)
		{	EventDelegate.Add(buttonClose.onClick, eventClose);	}
	}

	public void SetText(string strDesc)
	{
		_lblDesc.text = strDesc;
	}

	public void EnableCloseButton(bool bEnableClose)
	{
		// A hidden close button leaves the box closable only by its other buttons, the timer, or
		// CloseCurrentMessageBox, which runs the onClick list directly.
		NGUITools.SetActive(buttonClose.gameObject, bEnableClose);
	}

	private void UnregisterEvent()
	{
		if (_deYes != null)
		{	EventDelegate.Remove(buttonYes.onClick, _deYes);	}

		if (_deNo != null)
		{	EventDelegate.Remove(buttonNo.onClick, _deNo);		
			EventDelegate.Remove(buttonClose.onClick, _deNo);
		}
		
		if (_deConfirm != null)
		{	EventDelegate.Remove(buttonConfirm.onClick, _deConfirm);	}

		if (_deClose != null)
		{	EventDelegate.Remove(buttonClose.onClick, _deClose); }

		_deYes = null;
		_deNo = null;
		_deConfirm = null;
		_deClose = null;
		// Clearing the after-close callback here is harmless, because Terminate has already run it
		// by this point.
		_deAfterClose = null;
	}

	//-------------------  Input Event  ------------------

	public void Close(EventDelegate callback = null)
	{
		_deAfterClose = callback;

		// If the object is already gone, no fade starts and the stored callback is not run by this
		// call.
		if (_objMessageBox != null)
		{
			// Buttons are disabled so that clicks during the 0.25-second fade cannot start another
			// Close.
			if (buttonYes != null) buttonYes.enabled = false;
			if (buttonNo != null) buttonNo.enabled = false;
			if (buttonConfirm != null) buttonConfirm.enabled = false;
			if (buttonClose != null) buttonClose.enabled = false;


			// Fades the whole box to alpha 0 over 0.25 s; the one-shot finish event calls
			// Terminate, which does the actual teardown.
			_closeTween = TweenAlpha.Begin(_objMessageBox, 0.25f, 0.0f);
			_closeTweenEvent = new EventDelegate(this, "Terminate");
			_closeTweenEvent.oneShot = true;
			_closeTween.AddOnFinished(_closeTweenEvent);
		}
	}
	

	//---------------------------------------------------------

	public void Terminate()
	{
		// The finish handler is detached first so the tween cannot call Terminate a second time.
		if (_closeTween != null)
		{
			_closeTween.RemoveOnFinished(_closeTweenEvent);
			_closeTween = null;
			_closeTweenEvent = null;
		}

		// The after-close callback runs before the handlers are removed and the object is
		// destroyed, so it can still read the box.
		if (_deAfterClose != null)
		{
			_deAfterClose.Execute();
		}
		
		UnregisterEvent();

		if (_objMessageBox != null)
		{
			// Destroying the box later triggers OnDestroy, which calls Terminate again; by then
			// the nulled fields leave only a list removal of an entry already removed.
			NGUITools.Destroy(_objMessageBox);
			_objMessageBox = null;
		}

		if (_bSystemMessageBox == true)
		{
			_kMsgBoxSystem.Remove(this);
		}
		else
		{	
			_kMsgBoxUser.Remove(this);
		}
	}


	//---------------------------------------------------------
	public int _PanelDepth 	{	get { return _nPanelDepth; } set { _nPanelDepth = value; }	}

	/// <summary>
	/// These three return the same box object, which is null once Terminate has run.
	/// </summary>
	public GameObject _Object 	{ get { return _objMessageBox; } }
	public GameObject objOwner 	{ get { return _objMessageBox; } }
	public GameObject GetButtonLayer() { return _objMessageBox; }
	// the box is up and showing
	public bool Activated 	{ get { return _objMessageBox != null && _objMessageBox.activeSelf; } }

	/// <summary>
	/// These setters write the button labels directly and rely on CreateMessageBox having found the
	/// labels.
	/// </summary>
	public string _ButtonConfirmText 	{ set { lblConfirm.text = value; } }
	
	public string _ButtonYesText 	{ set { lblYes.text = value; } }
	public string _ButtonNoText 	{ set { lblNo.text = value; } }

	public UILabel label 	{ get { return _lblDesc; } }

	public int waitTimeByMilliseconds
	{
		get { return _nWaitTimeMS; }
		// Setting a value restarts the countdown from now; 0 or less turns the timed close off,
		// since Update needs a positive value.
		set { _nWaitTimeMS = value; _fWaitStart = Time.realtimeSinceStartup; }
	}

	/// <summary>
	/// True while either list holds a box, including one mid-fade, because removal happens only in
	/// Terminate.
	/// </summary>
	internal static bool IsShowMessageBox()
	{
		if (_kMsgBoxSystem.Count > 0)
			return true;
		if (_kMsgBoxUser.Count > 0)
			return true;
		return false;
	}



	/// <summary>
	/// Closes one box by running its close button's onClick list as if it were clicked, so Close
	/// and any close or No handler from registerEvent all run. System boxes go first, and with no
	/// boxes open nothing happens.
	/// </summary>
	internal static void CloseCurrentMessageBox()
	{
		if (_kMsgBoxSystem.Count > 0)
		{
			EventDelegate.Execute(_kMsgBoxSystem[0].buttonClose.onClick);
			return;
		}

		if (_kMsgBoxUser.Count > 0)
		{
			EventDelegate.Execute(_kMsgBoxUser[0].buttonClose.onClick);
			return;
		}
	}
}
