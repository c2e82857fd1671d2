using UnityEngine;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// NGUIWebView.cs
/// WebViewObject를 이용한 배너 클래스입니다. (NGUI 버젼)
/// </summary>
public class NGUIWebView : MonoBehaviour
{
	public UITexture textureBG;
	public UIButton closeButton;

	protected T3WebView webView;
	protected GameObject callbackGameObject;
	protected stWebViewData currentWebViewData;
	protected System.Collections.Generic.List<stWebViewData> webViewDataList = new System.Collections.Generic.List<stWebViewData>();

	// Use this for initialization
	void Start()
	{
	}

	/// <summary>
	/// Tears down the native web view together with this object.
	/// </summary>
	void OnDestroy()
	{
		End();
	}

	// Update is called once per frame
	void Update()
	{

	}

	// 초기화
	public void Init(GameObject callback)
	{
		// Re-initialising drops any web view still open, but keeps the queued banners.
		if (webView != null)
		{
			webView.Term();
			webView = null;
		}

		callbackGameObject = callback;
	}

	// 리스트에 웹뷰할 정보를 추가합니다.
	public void Add(string url, string post, Rect margin, bool isCloseButton, string title, bool isHideToday)
	{
		DataManager.DebugLog("[NGUIWebView Add] url = " + url + ", post = " + post);

		stWebViewData data;
		data = new stWebViewData();
		data.url = url;
		data.post = post;
		data.margin = margin;
		data.isCloseButton = isCloseButton;
		data.title = title;
		data.isHideToday = isHideToday;

		webViewDataList.Add(data);
	}
	
	// 리스트에서 정보를 가져와서 표시합니다.
	public bool Begin()
	{
		DataManager.DebugLog("[NGUIWebView Begin] webViewDataList = " + webViewDataList.Count);

		if (webViewDataList.Count > 0)
		{
			currentWebViewData = webViewDataList[0];
		
			// One web view is reused for every banner in the queue and is only recreated after
			// End.
			if (webView == null)
			{
				webView = new T3WebView();
				webView.Init(this.gameObject);
			}
	
			webView.SetTitle(currentWebViewData.title);
			webView.SetMargin(currentWebViewData.margin);
			webView.EnableCloseButton(currentWebViewData.isCloseButton);
			webView.LoadURL(currentWebViewData.url, currentWebViewData.post);
			webView.EnableHideTodayCheckBox(currentWebViewData.isHideToday);

			if (currentWebViewData.isHideToday)
				webView.SetHideTodayMessage(DataManager.TEXT("Hide Today"));

			webView.CheckHideToday(false);
	
			NGUITools.SetActive(closeButton.gameObject, currentWebViewData.isCloseButton);

			// 이미 리스트에서 가져왔기 때문에 제거합니다.
			webViewDataList.RemoveAt(0);

			return true;
		}
		else
		{
			End();

			return false;
		}
	}
	
	// 만약 리스트에 배너 출력을 대기하고 있는 웹뷰 데이터가 있는 경우 활성화 합니다.
	public bool Next()
	{
		return Begin();
	}
	
	// 배너를 강제 종료합니다.
	public void End()
	{
		DataManager.DebugLog("[NGUIWebView End]");

		if (webView != null)
		{
			webView.Term();
			webView = null;
		}
		
		// Clears the current banner so no stale entry stays after closing.
		currentWebViewData = new stWebViewData();
	}
	
	// 배너를 닫을 때 사용합니다.
	// 사용자가 Close버튼을 클릭했을 때 WebView 클래스에서 자동으로 OnCallbackWebView를 보내 줍니다.
	public void OnClickClose(GameObject obj)
	{
		DataManager.DebugLog("[NGUIWebView] OnClickClose");

		if (callbackGameObject != null)
		{
			callbackGameObject.SendMessage("OnClickWebViewClose");
		}
	}
	
	// WebViewObject를 이용한 하이브리드 앱/게임 배너의 경우 배너에 닫기/링크이동/버튼 이벤트 콜백으로 해당 함수로 옵니다.
	// 상황에 따라서 배너 닫기/링크이동/버튼 동작이 일어나도록 합니다.
	private void OnCallbackWebView(string msg)
	{
		DataManager.DebugLog("[NGUIWebView] OnCallbackWebView msg = " + msg);

        if (callbackGameObject != null)
        {
			callbackGameObject.SendMessage("OnCallbackWebView", msg);
        }
	}

	public struct stWebViewData
	{
		public string url;
		public string post;
		public Rect margin;
		public bool isCloseButton;
		public string title;
		public bool isHideToday;
	}
}
