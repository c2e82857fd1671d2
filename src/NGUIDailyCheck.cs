/*
 * A daily attendance board. Start reads the reward type from DataManager.mDailyCheckData, builds
 * one grid cell per day of that type's reward table, and marks updateCheckDone. A one-second delay
 * tween then runs ShowTouch. OnClose fades the background and destroys the board.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel; // Collection


public class NGUIDailyCheck : MonoBehaviour
{
	private const int MAX_CHECKBOX_COUNT = 28;
	
	public GameObject checkbox1ItemPrefeb;
	public GameObject checkbox2ItemPrefeb;
	public UIGrid mainGrid;
	public UITexture background;
	public GameObject touchContainer;

	protected int mCurUseType = 0;
	protected int currentIndex = 1;

	private bool Closing = false;

	
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	void Start ()
	{
		currentIndex = DataManager.mDailyCheckData.nItemIndex[1];
		mCurUseType = DataManager.mDailyCheckData.nRewardType;
		
		SetInfo();

		DataManager.mDailyCheckData.updateCheckDone = true;
		Closing = false;
	}
	
	public void SetInfo()
	{
		// Reward types 4 and up build no cells.
		if(mCurUseType >= 4)
			return;
		
		NGUIDailyItem[] dayItems = new NGUIDailyItem[MAX_CHECKBOX_COUNT];
		
		foreach(KeyValuePair<int, stAttendRewardBasic> iter in DataManager.mAttendRewardInfo[mCurUseType])
		{
			stAttendRewardBasic tempChconfig = iter.Value;
			GameObject go = null;
			// PACKAGE and SHOP rewards use the second, larger cell prefab; all other rewards use
			// the first.
			if(tempChconfig.rewardType.Equals(NGUIDailyItem.ERewardType.PACKAGE.ToString()) ||
				tempChconfig.rewardType.Equals(NGUIDailyItem.ERewardType.SHOP.ToString()))
			{
				go = NGUITools.AddChild(mainGrid.gameObject, checkbox2ItemPrefeb);
			}
			else
			{
				go = NGUITools.AddChild(mainGrid.gameObject, checkbox1ItemPrefeb);
			}
			
			go.transform.name = tempChconfig.day.ToString();
			// Days are 1-based, so day 1 goes to slot 0; a day outside 1 to 28 throws an index
			// error.
			dayItems[tempChconfig.day-1] = go.GetComponent<NGUIDailyItem>();
			
			dayItems[tempChconfig.day-1].SetInfo(tempChconfig);
		}
		
		mainGrid.Reposition();
		
		UITweener tweener = TweenDelay.Begin(gameObject, 1.0f);
		tweener.style = UITweener.Style.Once;
		EventDelegate del = new EventDelegate( () =>
			{
				ShowTouch();
			});
		del.oneShot = true;
		tweener.AddOnFinished(del);
	}
	
	private void ShowTouch()
	{
	}

	public void OnClose(GameObject obj)
	{
		// Closing ignores repeat taps. The passed object is hidden at once, the background fades
		// over 0.25 seconds, and then the board is destroyed.
		if(Closing)
			return;
		
		Closing = true;
		
		NGUITools.SetActive(obj, false);
		
		UITweener tweener = TweenAlpha.Begin(background.gameObject, 0.25f, 0.0f);
		tweener.style = UITweener.Style.Once;
		EventDelegate del = new EventDelegate( () =>
			{
				Destroy(gameObject);
				Closing = false;
			});
		del.oneShot = true;
		tweener.AddOnFinished(del);
	}
}
