/*
 * Wraps a WebViewObject component. Init stores a target GameObject and creates or reuses the view;
 * the setters forward only while a view exists. JSCallback relays each JavaScript message to the
 * target's OnCallbackWebView, and Term shuts the view down and destroys its GameObject.
 */
using UnityEngine;

public class T3WebView
{
	#region --Class Member Variable---------------------------------------------

	// 개인정보 이용 약관 - 강제동의 url
	public const string CLAUSE_MANDATORY_URL = "obsanor://AppClauseAgree?ClauseAgreeInfo=217";

	public const string CALLBACK_CLICK_ALERT_RESULT = "OnClickAlertDialogResult"; 
	public const string CALLBACK_CLICK_CLOSE_BUTTON = "OnClickCloseButton"; 
	public const string CALLBACK_PAGE_FINISHED = "OnPageFinished"; 
	public const string CALLBACK_CHECKED_HIDE_TODAY = "OnCheckedHideToday"; 
	public const string CALLBACK_UNCHECKED_HIDE_TODAY = "OnUncheckedHideToday"; 

	protected WebViewObject m_WebView;
	protected GameObject m_GameObject;
	protected Rect m_margin;
	
	#endregion

	#region --Public Functions--------------------------------------------------

	private void JSCallback(string jsCallback)
	{
		Debug.Log(string.Format("CallFromJS [{0}]", jsCallback));

		if(m_GameObject != null)
		{
			// SendMessage without options requires a receiver, so a target lacking
			// OnCallbackWebView logs an error.
			m_GameObject.SendMessage("OnCallbackWebView", jsCallback);
		}
	}
	
	public void Init(GameObject targetObject)
	{	
		DataManager.DebugLog("[T3WebView Init] " + targetObject.name);
		m_GameObject = targetObject;
	
		CreateWebView(false);
	}
	
	public void EnableCloseButton(bool enable)
	{	
		if(m_WebView != null){
			m_WebView.EnableCloseButton(enable); 
		}
	}

	public void SetTitle(string title)
	{	
		DataManager.DebugLog ("[T3WebView SetTitle] " + title);
		if(m_WebView != null){
			m_WebView.SetTitle(title); 
		}
	}

	public void SetHideTodayMessage(string message)
	{
		if(m_WebView != null){
			m_WebView.SetHideTodayMessage(message); 
		}
	}

	public void EnableHideTodayCheckBox(bool enable)
	{
		if(m_WebView != null){
			m_WebView.EnableHideTodayCheckBox(enable); 
		}
	}

	public void CheckHideToday(bool enable)
	{
		if(m_WebView != null){
			m_WebView.CheckHideToday(enable);  
		}
	}

	public void SetMargin(Rect margin)
	{	
		DataManager.DebugLog ("[T3WebView SetMargin] " + margin);
		// Stored even when no view exists; the Rect fields are passed in x, y, width, height order
		// as ints, with fractions truncated.
		m_margin = margin;
	
		if(m_WebView != null){
			m_WebView.SetMargins((int)margin.x, (int)margin.y, (int)margin.width, (int)margin.height);
		}
	}
	
	/// <summary>
	/// With isPreVisble false, a scene object named WebViewObject is reused and initialised. If
	/// m_WebView is still null afterwards, a new one is created and made visible. A reused view
	/// keeps whatever visibility it had.
	/// </summary>
	public void CreateWebView(bool isPreVisble)
	{
		DataManager.DebugLog("[T3WebView CreateWebView] " + isPreVisble);
	
		if(!isPreVisble)
		{
			GameObject webObj = GameObject.Find("WebViewObject");
			if(webObj != null)
			{
				m_WebView = webObj.GetComponent<WebViewObject>();
				m_WebView.Init(JSCallback);
			}
		}
		
		if(m_WebView == null)
		{
			m_WebView = new GameObject("WebViewObject").AddComponent<WebViewObject>();
			// A reused object takes this instance's JSCallback hook above; a new one takes it here.
			m_WebView.Init(JSCallback);
			m_WebView.SetVisibility(true);
		}
	}
	
	/// <summary>
	/// After Term the setters do nothing until CreateWebView runs again.
	/// </summary>
	public void Term()
	{
		DataManager.DebugLog("[T3WebView Term]");
	
		if(m_WebView != null)
		{
			m_WebView.Term();
			GameObject.DestroyImmediate(m_WebView.gameObject);
			m_WebView = null;
		}
	}

	public void LoadURL(string url, string post)
	{
		DataManager.DebugLog("[T3WebView LoadURL] url = " + url + ", post = " + post);

		// Only iOS, the macOS editor and player, and Android load the page, each through
		// LoadURLWithPost; on any other platform the call does nothing.
		switch(Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
			if(m_WebView != null){
				m_WebView.LoadURLWithPost(url, post); }
			break;

		// Mobile
		case RuntimePlatform.Android:
			if(m_WebView != null){
				m_WebView.LoadURLWithPost(url, post); }
			break;
		}
	}

	public void SetVisibility(bool visible)
	{	
		DataManager.DebugLog("[T3WebView SetVisibility]" + visible);
	
		if(m_WebView != null){
			m_WebView.SetVisibility(visible); }
	}
	
	#endregion
}
