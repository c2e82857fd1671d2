/*
 * Long-press tooltip for a button. Start builds the tooltip under the button, sizes it to its
 * localized text and hooks press and release events. Update shows it after the press lasts over
 * 0.7 seconds, and release hides it again.
 */
using UnityEngine;

public class NGUI_ToolTip : MonoBehaviour {
	public GameObject	tooltipUI;
	public int			posX;
	public int			posY;
	public GameObject	tooltipObj;
	public UIButton		ClkTarget;
	public int 			iTipIdx;
	float _OnPressedOverTime = 0;
	bool _bPressed = false;
	public bool			bActive = false;
	public float		SizeX = 1;
	public float		SizeY = 1;
	public float		rotationZ =1;

	// Use this for initialization
	void Start () {
		// The tooltip is parented to the click target, so posX and posY are local to the button.
		tooltipObj = NGUITools.AddChild (ClkTarget.gameObject, tooltipUI).gameObject;
		tooltipObj.transform.localPosition = new Vector3(posX,posY,0);
		tooltipObj.transform.localScale = new Vector3(SizeX,SizeY,1);
		if(rotationZ == 0)
		{
			tooltipObj.transform.rotation = Quaternion.Euler(0,0,rotationZ); 
		}
		UILabel Label = tooltipObj.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
		// Text is looked up by the key "MainToolTip_" plus iTipIdx, and the window is sized 20
		// units larger than the label in each direction.
		Label.text = DataManager.TEXT("MainToolTip_"+iTipIdx.ToString());
		Label.AssumeNaturalSize();
		UITexture ToolTipWindow = tooltipObj.transform.FindChild("Label").gameObject.GetComponent<UITexture>();
		ToolTipWindow.width = Label.width+20;
		ToolTipWindow.height = Label.height+20;

		EventDelegate pressEvent = new EventDelegate(this, "OnClickPress");
		
		NGUI_ToolTip.AddOnPressEvent(ClkTarget, pressEvent);
		
		EventDelegate releaseEvent = new EventDelegate(this, "OnClickRelease");
		
		NGUI_ToolTip.AddOnReleaseEvent(ClkTarget, releaseEvent);
		
		NGUITools.SetActive(tooltipObj.gameObject, false);

	}
	
	/// <summary>
	/// Reuses the button's existing event trigger or adds one. Events are appended, so repeated
	/// calls register duplicates.
	/// </summary>
	public static void AddOnPressEvent(UIButton btn, params EventDelegate[] events)
	{
		UIEventTrigger evt = btn.gameObject.GetComponent<UIEventTrigger>();
		if(null == evt)
		{
			evt = btn.gameObject.AddComponent<UIEventTrigger>();
		}
		evt.onPress.AddRange(events);
	}
	
	public static void AddOnReleaseEvent(UIButton btn, params EventDelegate[] events)
	{
		UIEventTrigger evt = btn.gameObject.GetComponent<UIEventTrigger>();
		if(null == evt)
		{
			evt = btn.gameObject.AddComponent<UIEventTrigger>();
		}
		evt.onRelease.AddRange (events);
	}
	public void OnClickPress()
	{
		// Presses are ignored during a tutorial, so the tooltip never appears then.
		if(Singleton<TutorialUIManager>.Instance.IsTutorial() == true )
		{
			return;
		}


		_bPressed = true;
	}
	void Update()
	{
		if(false == _bPressed)
			return;
		
		// Time accumulates only while pressed. At 60 frames per second the tooltip appears after
		// about 43 frames.
		_OnPressedOverTime += Time.deltaTime;
		
		if(_OnPressedOverTime > 0.7f ) 
		{
			// bActive stays true after release; only SetUnActive clears it.
			bActive = true;
			NGUITools.SetActive(tooltipObj.gameObject, true);
		}
	}
	/// <summary>
	/// Resets the timer so the next press starts counting from zero.
	/// </summary>
	void OnClickRelease()
	{
		_bPressed = false;
		_OnPressedOverTime = 0;
		
		NGUITools.SetActive(tooltipObj.gameObject, false);
	}
	public void SetUnActive()
	{
		bActive = false;
	}
	void OnRelease()
	{
		NGUITools.SetActive(tooltipObj.gameObject, false);
	}
}
