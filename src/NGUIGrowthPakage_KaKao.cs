/*
 * Shows the level-based growth package and lets the player claim its level rewards. SetData builds
 * the list from listGrowupPackage and shows the buy button only while the first entry is unclaimed
 * and the account level is within the limit. It also records the first unclaimed entry, which the
 * list scrolls to once built. A claim sends the item's level; the reply sets the ruby count, marks
 * entries of that level claimed and shows a notice. Start also requests the product list, and
 * OnPurchaseComplete handles a finished in-app charge.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class NGUIGrowthPakage_KaKao : NGUIGrowthPakageBase
{
	public NGUIGrowthPakage_KaKao.NGUIWidget widget;
	/// <summary>
	/// Stays -1 until an unclaimed entry is seen, and is never reset. For example, with states
	/// 1,1,0,0 it becomes 2 and keeps that value on later rebuilds.
	/// </summary>
	private int firstUnclaimedIndex = -1;
	private int requestedLevel;
	protected override int GetTabIndex()
	{
		return 31;
	}
	protected override string GetPakageName()
	{
		return DataManager.TEXT("growth package title");
	}

	protected override void SetPackageImage()
	{
		if (this.widget.packageTexture == null)
		{
			return;
		}
		this.widget.packageTexture.mainTexture = MainController.dataMgr.LoadPackageImages("UI_Growth_Package");
	}

	protected override void Start()
	{
		base.Start();
		this.widget.TitleDesLabel.text = DataManager.TEXT("Growup_Description");
		this.widget.DesLabel.text = DataManager.TEXT("be Below Account Level 10");
		this.SetData();
		MainController.dataMgr.WEB_GetProductList(new Action<bool, string>(this.OnPurchaseComplete));
	}

	public void SetData()
	{
		// The first entry's state doubles as the package's bought flag; OnFinishPurchase sets it
		// to 1.
		GrowupPakage_KAKAO growupPakage_KAKAO = DataManager.AccountInfo.listGrowupPackage[0];
		// For example, with a limit of 10, level 10 shows the button and level 11 hides it.
		if (growupPakage_KAKAO.state == 0 && DataManager.AccountInfo.accountLevel <= DataManager.GetETC("Account", "GrowupPackageLevelLimit"))
		{
			NGUITools.SetActive(this.widget.BuyButton.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(this.widget.BuyButton.gameObject, false);
			NGUITools.SetActive(this.widget.visibleTexture.gameObject, false);
		}
		List<object> list = new List<object>();
		for (int i = 0; i < DataManager.AccountInfo.listGrowupPackage.Count; i++)
		{
			NGUIGrowthPakageItemData nguigrowthPakageItemData = new NGUIGrowthPakageItemData();
			nguigrowthPakageItemData.packageTxType = DataManager.AccountInfo.listGrowupPackage[i].rewardType;
			// The level is stored as the item's score, and OnClickItemReceive reads it back as the
			// claim key.
			nguigrowthPakageItemData.packageTxCorrectedScore = DataManager.AccountInfo.listGrowupPackage[i].level;
			nguigrowthPakageItemData.packageTxValue = DataManager.AccountInfo.listGrowupPackage[i].reward;
			nguigrowthPakageItemData.OnClick = new NGUIGrowthPakageItemData.OnReceiveClick(this.OnClickItemReceive);
			nguigrowthPakageItemData.packageTxState = DataManager.AccountInfo.listGrowupPackage[i].state;
			// A zero reward ends the build at once, before the list view is refreshed.
			if (nguigrowthPakageItemData.packageTxValue == 0)
			{
				return;
			}
			list.Add(nguigrowthPakageItemData);
			if (DataManager.AccountInfo.listGrowupPackage[i].state == 0 && this.firstUnclaimedIndex == -1)
			{
				this.firstUnclaimedIndex = i;
			}
		}
		this.widget.scrollViewContent.setData(list, false, true);
		// The handler is set after the list data, and the focus is applied when the list finishes
		// building.
		this.widget.scrollViewContent.onFinishedMakeList = new AdvenceListContent.OnFinishedMakeList(this.OnFinishedMakeList);
	}
	private void OnFinishedMakeList()
	{
		// Passes -1 when no entry was unclaimed.
		this.widget.scrollViewContent.focusIndex = this.firstUnclaimedIndex;
	}
	
	protected override void OnFinishPurchase()
	{
		// Marked bought locally and rebuilt without asking the server.
		DataManager.AccountInfo.listGrowupPackage[0].state = 1;
		this.SetData();
		stShopData stShopData;
		if (DataManager.GetShopData(this.m_productKey, out stShopData))
		{
			string title = DataManager.TEXT("Notice_title");
			// Any exception from formatting or showing the notice is swallowed, so the bought
			// state above stays set.
			try
			{
				string msg = string.Format(DataManager.TEXT("{1}Jewel paid for purchasing grow package"), stShopData.m_ruby.ToString());
				NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			}
			catch
			{
			}
		}
	}

	protected override void OnClickItemReceive(NGUIGrowthPakageItem item)
	{
		// The level shown on the clicked item is what the server is asked to pay for.
		this.requestedLevel = item._Data.packageTxCorrectedScore;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_RequestGrowupReward(new DataManager.HttpCallback(this.OnCompletedReceive), this.requestedLevel);
	}

	private void OnCompletedReceive(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>OnCompletedReceive : Cannot Connect to Server</color>");
			return;
		}
		if (!proxy.isDone)
		{
			return;
		}
		DataManager.DebugLog("OnCompletedReceive : " + proxy.text);
		JSONNode jsonnode = JSON.Parse(proxy.text);
		int num = int.Parse(jsonnode["result"]);
		DataManager.DebugLog("nValue : " + num);
		E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
		if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
		{
			// The reply's data is an array whose first element is taken as the new ruby count; it
			// falls back to 0 when that element reads as null.
			JSONArray jsonarray = (JSONArray)jsonnode["data"];
			int ruby = 0;
			if (jsonarray[0] != null)
			{
				ruby = jsonarray[0].AsInt;
			}
			DataManager.AccountInfo.ruby = ruby;
			if (NGUITopContainer.ms_cInstance != null)
			{
				NGUITopContainer.ms_cInstance.Refresh();
			}
			for (int i = 0; i < DataManager.AccountInfo.listGrowupPackage.Count; i++)
			{
				// Every entry at the requested level is marked claimed. The notice needs a shop
				// row for the package's product key and names the level and the entry's reward.
				if (DataManager.AccountInfo.listGrowupPackage[i].level == this.requestedLevel)
				{
					DataManager.AccountInfo.listGrowupPackage[i].state = 1;
					this.SetData();
					stShopData stShopData;
					if (DataManager.GetShopData(this.m_productKey, out stShopData))
					{
						string title = DataManager.TEXT("Notice_title");
						string msg = string.Format(DataManager.TEXT("Account Level attained {0} paid {1} Jewel"), this.requestedLevel.ToString(), DataManager.AccountInfo.listGrowupPackage[i].reward.ToString());
						NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					}
					base.SendMessageUpwards("PackageAlarmCheck");
					if (this.m_Owner != null)
					{
						this.m_Owner.CheckPackageAlarm();
					}
				}
			}
			return;
		}
		NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
	}

	private void OnPurchaseComplete(bool success, string a)
	{
		// Closed whether the charge succeeded or not.
		NGUIWaitScreen.End();
		if (success)
		{
			// Success without a charge result is only logged.
			if (IAP.ObsanorChargeResult != null)
			{
				base.ProcessBuyItem(IAP.ObsanorChargeResult);
				if (!string.IsNullOrEmpty(IAP.m_curIapCode))
				{
					// Adds the first product whose in-app id matches the current code, skipping id
					// "0" and products already listed.
					foreach (stShopData stShopData in DataManager.shopDataDic.Values)
					{
						if (stShopData.strInAppID == IAP.m_curIapCode && stShopData.strInAppID != "0" && !DataManager.AccountInfo.buyProductList.Contains(stShopData.nID))
						{
							DataManager.AccountInfo.buyProductList.Add(stShopData.nID);
							break;
						}
					}
				}
				LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
				if (lobbyScene != null)
				{
					lobbyScene.ReqMailList();
				}
				IgaworksUnityPluginAOS.Adbrix.buy(IAP.m_curIapCode, "EventPopup");
				// Cleared after reporting, so a later charge starts with an empty code.
				IAP.m_curIapCode = string.Empty;
				DataManager.DebugLog("[ShopScene] Billing succeeded. = " + a);
				return;
			}
			DataManager.DebugLog("[ShopScene] Billing failed. IAP.ObsanorChargeResult == null : " + a);
			return;
		}
		else
		{
			DataManager.DebugLog("[ShopScene] Billing failed. = " + a);
		}
	}

	/// <summary>
	/// Inspector-assigned references to this screen's labels, button, list view and textures.
	/// </summary>
	[Serializable]
	public class NGUIWidget
	{
		public UILabel TitleDesLabel;
		public UILabel DesLabel;
		public AdvenceListContent scrollViewContent;
		public UIButton BuyButton;
		public UITexture visibleTexture;
		public UITexture packageTexture;
	}
}
