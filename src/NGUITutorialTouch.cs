using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// NGUITutorialTouch.cs
/// 튜토리얼에서 화면을 클릭하라는 팝업창입니다. 
/// </summary>
public class NGUITutorialTouch : MonoBehaviour
{
	public UITexture touchBGTexture;
	public UILabel touchLabel;
	public UILabel obtainGoldLabel;
	
	bool isTouch = false;
	int touchGold = 30;
	
	/// <summary>
	/// Set once the player taps and never reset, so callers can poll it to see whether the prompt
	/// was answered.
	/// </summary>
	public bool IsTouch
	{
		get { return isTouch; }
	}
	
	// Use this for initialization
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		
		touchBGTexture.color = new Color(1f, 1f, 1f, 0.7f);
		obtainGoldLabel.color = new Color(1f, 1f, 1f, 0f);
	}
	
	// Use this for initialization
	void Start()
	{
		// PingPong makes the background pulse between 0.7 and 1 alpha until it is tapped.
		UITweener tweener = TweenAlpha.Begin(touchBGTexture.gameObject, 1f, 1f);
		tweener.style = UITweener.Style.PingPong;
		tweener.method = UITweener.Method.EaseOut;
	}
	
	public void SetInfo(string text, int touchGold)
	{
		touchLabel.text = text;
		this.touchGold = touchGold;
		obtainGoldLabel.text = "+ " + touchGold.ToString() + DataManager.TEXT("Gold");
	}
	
	// Use this for input button click
	public void OnClickTouch(GameObject obj)
	{
		isTouch = true;
		
		UITweener tweener = TweenAlpha.Begin(touchBGTexture.gameObject, 0.5f, 0f);
		tweener.style = UITweener.Style.Once;
		tweener.method = UITweener.Method.Linear;
		
		Vector3 endPos = obtainGoldLabel.transform.localPosition;
		endPos.y += 50f;
		
		tweener = TweenPosition.Begin(obtainGoldLabel.gameObject, 1f, endPos);
		tweener.style = UITweener.Style.Once;
		tweener.method = UITweener.Method.Linear;
		
		tweener = TweenAlpha.Begin(obtainGoldLabel.gameObject, 0.5f, 1f);
		tweener.style = UITweener.Style.OncePingPoing;
		tweener.method = UITweener.Method.Linear;
		
		// The gold added here is the touchGold value shown by SetInfo (30 if SetInfo was not called).
		DataManager.Goodsinfo.gold += touchGold;
		
		SendMessageUpwards("RefreshTopContainer");
	}
}
