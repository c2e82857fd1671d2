/*
 * A reward box popup. Init places the reward item inside the opened box texture, hides its name
 * and turns off the close area. An open click plays a sound, swaps the closed box for the opened
 * one, tweens the item upward, adds any named effects and hides the button. One second later the
 * name and close area appear. Init must run before OnClickOpen, since StartOpenMotion uses
 * rewardItem.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel; // Collection


public class NGUICouponShopItemReward : MonoBehaviour
{
	[System.Serializable]
	public class NGUIWidget
	{
		public UIButton openButton;
		public UITexture boxTexture;
		public UITexture boxOpenTexture;
		public GameObject CloseTouch;
		public GameObject rewardItemPrefab;
	}
	public NGUIWidget nguiWidget;
	public string openEffectName;
	public string rewardEffectName;
	public string addEffectName;

	NGUIPackagePopupItem rewardItem;
	
	public void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	void Start ()
	{
	}

	public void Init(string inRewardType, int inRewardIndex, int inRewardCount)
	{
		rewardItem = NGUITools.AddChild(nguiWidget.boxOpenTexture.gameObject, nguiWidget.rewardItemPrefab).GetComponent<NGUIPackagePopupItem>();
		// Depths of +10, +11 and +12 draw the item background, its picture, then its name above
		// the open box.
		rewardItem.GetComponent<UITexture>().depth = nguiWidget.boxOpenTexture.depth + 10;
		rewardItem.ItemTexture.depth = nguiWidget.boxOpenTexture.depth + 11;
		rewardItem.itemName.depth = nguiWidget.boxOpenTexture.depth + 12;

		rewardItem.Init(inRewardType, inRewardIndex, inRewardCount);
		
		NGUITools.SetActive(rewardItem.itemName.gameObject, false);

		if(nguiWidget.CloseTouch != null)
			NGUITools.SetActive(nguiWidget.CloseTouch.gameObject, false);
	}

	public void OnClickOpen()
	{
		StartOpenMotion();
	}

	public void OnClose()
	{
		Destroy(gameObject);
	}
	
	private void StartOpenMotion()
	{
		if(MainController.soundMgr != null)
			MainController.soundMgr.PlaySoundInResource("FX/UI/Box_Get", 1f);
		
		nguiWidget.boxTexture.gameObject.SetActive(false);
		nguiWidget.boxOpenTexture.gameObject.SetActive(true);

		rewardItem.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		rewardItem.gameObject.GetComponent<UITexture>().alpha = 1.0f;

		// Alpha goes to 1 over one second, scale jumps to 1.5 with zero duration, and position
		// rises 175 units from the origin with z nudged forward, easing out.
		TweenAlpha.Begin(rewardItem.gameObject, 1, 1);
		TweenScale.Begin(rewardItem.gameObject, 0, new Vector3(1.5f, 1.5f, 1.5f) );
		Vector3 UpPoistion = rewardItem.gameObject.transform.localPosition;
		UITweener tweener = TweenPosition.Begin(rewardItem.gameObject, 1, new Vector3(UpPoistion.x, UpPoistion.y+175, UpPoistion.z-0.01f));
		tweener.method = UITweener.Method.easeOutSine;

		if(!string.IsNullOrEmpty(openEffectName))
		{
			// This effect is created under the popup, then reparented to the open box and placed
			// half the box height above its centre.
			GameObject fxObj = NGUITools.AddChild(gameObject, MainController.dataMgr.LoadFXObj(openEffectName));
			fxObj.transform.parent = nguiWidget.boxOpenTexture.transform;
			fxObj.transform.localPosition = new Vector3(0.0f, nguiWidget.boxOpenTexture.height*0.5f, 0.0f);
			// FRONT and BACK set the effect's render order in front of or behind the target
			// widget. Each effect is skipped when its name is empty.
			NGUIRenderQueueModifier priority = fxObj.AddComponent<NGUIRenderQueueModifier>();
			priority.m_target = nguiWidget.boxOpenTexture;
			priority.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
		}
		if(!string.IsNullOrEmpty(rewardEffectName))
		{
			GameObject fxObj = NGUITools.AddChild(rewardItem.gameObject, MainController.dataMgr.LoadFXObj(rewardEffectName));
			fxObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

			NGUIRenderQueueModifier priority = fxObj.AddComponent<NGUIRenderQueueModifier>();
			priority.m_target = rewardItem.ItemTexture;
			priority.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
		}
		if(!string.IsNullOrEmpty(addEffectName))
		{
			GameObject fxObj = NGUITools.AddChild(gameObject, MainController.dataMgr.LoadFXObj(addEffectName));
			fxObj.transform.parent = nguiWidget.boxOpenTexture.transform;

			
			NGUIRenderQueueModifier priority = fxObj.AddComponent<NGUIRenderQueueModifier>();
			priority.m_target = nguiWidget.boxOpenTexture;
			priority.m_type = NGUIRenderQueueModifier.RenderType.BACK;
		}
		
		if(nguiWidget.openButton != null)
			NGUITools.SetActive(nguiWidget.openButton.gameObject, false);

		// Invoke calls by method name, so renaming EnableCloseTouch stops the close area from ever
		// appearing; one second matches the tween durations.
		Invoke("EnableCloseTouch", 1.0f);
	}

	public void EnableCloseTouch()
	{
		NGUITools.SetActive(rewardItem.itemName.gameObject, true);
		if(nguiWidget.CloseTouch != null)
			NGUITools.SetActive(nguiWidget.CloseTouch.gameObject, true);
	}
}
