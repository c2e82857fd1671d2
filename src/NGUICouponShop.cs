/*
 * A coupon exchange popup that works off the shared DataManager.mCouponEventData dictionary. Start
 * shows a wait screen, asks the server for the coupon event state, and also builds the item grid
 * right away with a coupon count of zero. The two server callbacks parse JSON, write the returned
 * use counts back into that dictionary, set the coupon count and rebuild the grid. Each grid item
 * reports exchange and detail clicks through delegates. An exchange is checked locally against
 * currentCouponCount before a reward request is sent, and selectIndex carries the chosen event
 * from that click to the reward reply, which opens either a reward box popup or a message box.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel; // Collection

using SimpleJSON;

public class NGUICouponShop : TKPopup
{
	[System.Serializable]
	public class NGUIWidget
	{
		public UILabel couponCountLabel;
		public UIGrid itemGrid;
		public GameObject detailPopupPrefab;
		public GameObject couponShopItemPrefab;
		public GameObject rewardPrefab;
	}
	/// <summary>
	/// Inspector references; SetCouponCount and SetCouponItems return early when the label, grid or
	/// item prefab is missing.
	/// </summary>
	public NGUIWidget mainWidget;

	/// <summary>
	/// Unity's == treats a destroyed component as null, so once the popup destroys itself these
	/// fields compare null again and a new popup can be opened.
	/// </summary>
	private NGUICouponShopItemDetailInfoPopup mDetailPopup				= null;
	private NGUICouponShopItemReward mShopItemReward					= null;

	private int selectIndex;
	private int currentCouponCount;

	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	protected override void Start()
	{
		selectIndex = 0;

		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_ReqCouponEventInfo( ReqCouponEventInfoCallback);

		SetCouponCount(0);
		SetCouponItems();
	}
	
	/// <summary>
	/// An open reward popup blocks closing entirely; an open detail popup is closed first, and only
	/// with neither open does the shop itself close.
	/// </summary>
	public override void OnTkPopupCloseButton()
	{
		if(mShopItemReward != null)
			return;
		if(mDetailPopup != null)
			mDetailPopup.OnClose();
		else
			base.OnTkPopupCloseButton ();
	}

	private void SetCouponCount(int inCouponCount)
	{
		currentCouponCount = inCouponCount;

		if(mainWidget.couponCountLabel == null)
			return;

		mainWidget.couponCountLabel.text = inCouponCount.ToString();
		mainWidget.couponCountLabel.AssumeNaturalSize();
		// The right anchor is set to the left anchor plus the width just measured by
		// AssumeNaturalSize, so the anchored box fits the text: left 10 and width 42 give right
		// 52.
		mainWidget.couponCountLabel.rightAnchor.absolute = mainWidget.couponCountLabel.leftAnchor.absolute +
			mainWidget.couponCountLabel.width;
	}
	private void SetCouponItems()
	{
		if(mainWidget.itemGrid == null || mainWidget.couponShopItemPrefab == null)
			return;

		// Old items are removed from the grid and destroyed at once rather than at frame end, so
		// Reposition below lays out only the new children.
		List<Transform> child = mainWidget.itemGrid.GetChildList();
		if(child.Count > 0)
		{
			for(int i = 0; i < child.Count; i++)
			{
				mainWidget.itemGrid.RemoveChild(child[i]);
				GameObject.DestroyImmediate(child[i].gameObject);
			}
		}

		// One prefab instance per dictionary entry, in enumeration order; an entry with m_Id of 0
		// or less still gets an instance, but its SetInfo returns without filling it.
		foreach(stCouponEventData eventItem in DataManager.mCouponEventData.Values)
		{
			GameObject couponItem = NGUITools.AddChild(mainWidget.itemGrid.gameObject, mainWidget.couponShopItemPrefab);
			NGUICouponShopItem item = couponItem.GetComponent<NGUICouponShopItem>();
			item.SetInfo(eventItem, OnExchageCouponItem, OnDetailCouponItem);
		}
		
		mainWidget.itemGrid.Reposition();
	}

	private void OnExchageCouponItem(int inExchageNO)
	{
		if(!DataManager.mCouponEventData.ContainsKey(inExchageNO))
			return;
		
		selectIndex = inExchageNO;

		stCouponEventData eventItem = DataManager.mCouponEventData[inExchageNO];

		// Local check before any server call: holding 3 coupons against a cost of 5 shows the
		// trade-fail message and sends nothing.
		if(currentCouponCount < eventItem.couponCount)
		{
			string message_title = DataManager.TEXT("Notice_title");
			string message = DataManager.TEXT("CouponEvent_TradeFail");
			NGUIMessageBox.CreateMessageBox(message_title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
		}
		else
		{
			// selectIndex was set above and is read again by ShowCouponEventReward when the reply
			// arrives.
			MainController.dataMgr.SCV_GetRewardCouponEvent(selectIndex, GetRewardCouponEventCallback);
		}
	}
	
	private void OnDetailCouponItem(int inEventNO)
	{
		if(!DataManager.mCouponEventData.ContainsKey(inEventNO))
			return;

		stCouponEventData eventResultData = DataManager.mCouponEventData[inEventNO];

		// Only SHOP entries that are random boxes with a known shop index get a detail popup, and
		// only when none is already open.
		if(eventResultData.couponIcon.Equals("SHOP"))
		{
			stShopData shopData;
			if(!DataManager.GetShopData(eventResultData.shopIndex, out shopData))
				return;

			if(eventResultData.isRandomBox == true)
			{
				if(mDetailPopup == null)
				{
					mDetailPopup = NGUITools.AddChild(NGUITools.GetUIRoot(), mainWidget.detailPopupPrefab).GetComponent<NGUICouponShopItemDetailInfoPopup>();
					mDetailPopup.Init(shopData);
				}
			}
		}
	}

	#region 코드으 감싸는 CallBack 처리
	/// <summary>
	/// 이벤트 코드 데이터 확인
	/// </summary>
	public void ReqCouponEventInfoCallback(WWWProxy response)
	{
		// The wait screen is ended first, whatever the outcome of the request.
		NGUIWaitScreen.End();

		// A connection error is only logged, so the grid stays as Start built it, with a coupon
		// count of zero.
		if(response.error != null)
		{
			DataManager.DebugLog("<color=red>ReqCouponEventInfoCallback : Cannot Connect to Server</color>");
		} 
		else if(response.isDone)
		{
			DataManager.DebugLog("ReqCouponEventInfoCallback : " + response.text);
			
			var N = JSON.Parse(response.text);
			var nValue = int.Parse(N["result"]);
			DataManager.DebugLog("nValue : " + nValue);

			// The numeric result code is mapped to E_ERROR_TYPE; anything other than SUCCESS goes
			// to the network error box.
			E_ERROR_TYPE eResult = (E_ERROR_TYPE)nValue;		
			if(eResult == E_ERROR_TYPE.SUCCESS)
			{
				UpdateCouponEventInfo(N["data"]);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eResult);
			}
		}
	}

	public void GetRewardCouponEventCallback(WWWProxy response)
	{
		NGUIWaitScreen.End();

		if(response.error != null)
		{
			DataManager.DebugLog("<color=red>GetRewardCouponEventCallback : Cannot Connect to Server</color>");
		} 
		else if(response.isDone)
		{
			DataManager.DebugLog("GetRewardCouponEventCallback : " + response.text);

			var N = JSON.Parse(response.text);
			var nValue = int.Parse(N["result"]);
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eResult = (E_ERROR_TYPE)nValue;		
			if(eResult == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode Data = N["data"];
				// Without a data node nothing is updated and no reward is shown.
				if(Data == null)
					return;

				// Counts and grid are refreshed before the reward appears, so the exchanged row
				// already shows its new use count.
				UpdateCouponEventInfo(Data["couponEventInfo"]);

				ShowCouponEventReward(Data["rewardData"]);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eResult);
			}
		}
	}

	/// <summary>
	/// Applies a server snapshot: any missing count field stays 0, so an absent myCouponCount sets
	/// the shown count to 0.
	/// </summary>
	private void UpdateCouponEventInfo(JSONNode inData)
	{
		if(inData == null)
			return;
		int nTotalCouponCount = 0;
		int nMyCouponCount = 0;
		JSONArray arrRewardUpdate = new JSONArray();
		
		if( inData["totalCount"] != null)
			nTotalCouponCount = inData["totalCount"].AsInt;
		if( inData["myCouponCount"] != null)
			nMyCouponCount = inData["myCouponCount"].AsInt;

		if(inData["myRewardList"] != null)
			arrRewardUpdate = inData["myRewardList"].AsArray;
		// Entries that are null, lack index or count, or name an index not in the dictionary are
		// skipped.
		for( int i = 0 ; i < arrRewardUpdate.Count ; ++i )
		{
			int nIndex = 0;
			int nCount = 0;
			if( arrRewardUpdate[i] == null )
				continue;
			if( arrRewardUpdate[i]["index"] == null )
				continue;
			nIndex = arrRewardUpdate[i]["index"].AsInt;
			if( arrRewardUpdate[i]["count"] == null )
				continue;
			nCount = arrRewardUpdate[i]["count"].AsInt;
			if( DataManager.mCouponEventData.ContainsKey(nIndex) == false )
				continue;
			// The entry is read out, changed and stored back under the same key; if
			// stCouponEventData is a value type, this write-back is what makes the new use count
			// stick.
			stCouponEventData stData = DataManager.mCouponEventData[nIndex];
			stData.m_UseCount = nCount;
			DataManager.mCouponEventData.Remove(nIndex);
			DataManager.mCouponEventData.Add(nIndex, stData);
		}
		// Rebuilding the grid makes the item labels show the new counts and disables exchange
		// buttons that have reached their limit.
		SetCouponCount(nMyCouponCount);
		SetCouponItems();
	}

	/// <summary>
	/// Needs rewardType, rewardIndex and rewardValue; if any one is missing, nothing is shown.
	/// </summary>
	private void ShowCouponEventReward(JSONNode inData)
	{
		if(inData == null)
			return;

		string rewardType = string.Empty;
		int rewardIndex = 0;
		int rewardCount = 0;

		if(inData["rewardType"] != null)
			rewardType = inData["rewardType"];
		else
			return;

		if(inData["rewardIndex"] != null)
			rewardIndex = inData["rewardIndex"].AsInt;
		else
			return;

		if(inData["rewardValue"] != null)
			rewardCount = inData["rewardValue"].AsInt;
		else
			return;

		// If selectIndex is not in the dictionary, the default entry with m_Id 0 stops the method
		// below.
		stCouponEventData eventData = new stCouponEventData();
		if(DataManager.mCouponEventData.ContainsKey(selectIndex))
			eventData = DataManager.mCouponEventData[selectIndex];

		if(eventData.m_Id == 0)
			return;

		DataManager.DebugLog(string.Format("---- reward info : {0}, {1}, {2}", rewardType, rewardIndex, rewardCount));

		// Random boxes get a single reward popup; any other reward gets a plain confirmation
		// message.
		if(eventData.isRandomBox == true)
		{
			if(mShopItemReward == null)
			{
				mShopItemReward = NGUITools.AddChild(NGUITools.GetUIRoot(), mainWidget.rewardPrefab).GetComponent<NGUICouponShopItemReward>();
				mShopItemReward.Init(rewardType, rewardIndex, rewardCount);
			}
		}
		else
		{
			string message_title = DataManager.TEXT("Notice_title");
			string message = DataManager.TEXT("CouponGetItem");
			NGUIMessageBox.CreateMessageBox(message_title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
		}
	}
	#endregion
}
