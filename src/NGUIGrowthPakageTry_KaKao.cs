/*
 * Shows a score-based reward package and lets the player claim its rewards. Start asks the server
 * for account info, and AccountInfoCallback parses the reply into DataManager.AccountInfo, then
 * calls SetData to rebuild the screen. SetData shows either the buy button or the total-score
 * label, depending on the bought flag. It then fills the scroll view by joining each received-list
 * entry with the reward-table row of the same id. A claim sends the clicked entry's idx, which
 * requestedPackageIdx carries until OnCompletedReceive marks that entry received and shows a
 * notice.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class NGUIGrowthPakageTry_KaKao : NGUIGrowthPakageBase
{
	/// <summary>
	/// Inspector-assigned references to this screen's labels, button, textures and list view.
	/// </summary>
	public NGUIGrowthPakageTry_KaKao.NGUIWidget fxh;

	private int requestedPackageIdx;

	protected override int GetTabIndex()
	{
		return 32;
	}

	protected override void SetPackageImage()
	{
		// The package texture is optional; without it the method does nothing.
		if (this.fxh.packageTexture == null)
		{
			return;
		}
		this.fxh.packageTexture.mainTexture = MainController.dataMgr.LoadPackageImages("UI_Nojang_Package");
	}

	protected override void Awake()
	{
		base.Awake();
		// Hidden from the start so the count label appears only once SetData finds the package
		// bought.
		NGUITools.SetActive(this.fxh.countLabel.gameObject, false);
	}

	protected override void Start()
	{
		base.Start();
		this.fxh.TitleDesLabel.text = DataManager.TEXT("Nojang Title");
		this.fxh.DesLabel.text = DataManager.TEXT("be Below Account Level 10");
		// AccountInfoCallback closes this wait screen as its first step.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqAccountInfo(new DataManager.HttpCallback(this.AccountInfoCallback));
	}

	public void SetData()
	{
		// Zero means not bought; OnFinishPurchase sets it to 1.
		if (DataManager.AccountInfo.nojangInfo.buyNojang == 0)
		{
			NGUITools.SetActive(this.fxh.BuyButton.gameObject, true);
			NGUITools.SetActive(this.fxh.countLabel.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(this.fxh.BuyButton.gameObject, false);
			NGUITools.SetActive(this.fxh.countLabel.gameObject, true);
			this.fxh.countLabel.text = string.Format(DataManager.TEXT("Nojang Total Score"), DataManager.AccountInfo.nojangInfo.tPoint.ToString());
			NGUITools.SetActive(this.fxh.visibleTexture.gameObject, false);
		}
		List<object> list = new List<object>();
		// Each received entry is matched against every table row, so a row added per equal iD. For
		// example, if entry idx 3 matches one row with iD 3, that gives one item, with its score
		// taken from the entry and its reward from the row.
		for (int i = 0; i < DataManager.AccountInfo.nojangInfo.rcvlist.Count; i++)
		{
			NGUIGrowthPakageItemData nguigrowthPakageItemData = new NGUIGrowthPakageItemData();
			for (int j = 0; j < DataManager.m_alnojangList.Count; j++)
			{
				if (DataManager.m_alnojangList[j].iD == DataManager.AccountInfo.nojangInfo.rcvlist[i].idx)
				{
					nguigrowthPakageItemData.packageTxIdx = DataManager.AccountInfo.nojangInfo.rcvlist[i].idx;
					nguigrowthPakageItemData.packageTxCategory = 1;
					nguigrowthPakageItemData.packageTxType = DataManager.m_alnojangList[j].rewardType;
					nguigrowthPakageItemData.packageTxCorrectedScore = DataManager.AccountInfo.nojangInfo.rcvlist[i].point;
					nguigrowthPakageItemData.packageTxValue = DataManager.m_alnojangList[j].param;
					nguigrowthPakageItemData.packageTxState = DataManager.AccountInfo.nojangInfo.rcvlist[i].rcv;
					nguigrowthPakageItemData.packageTxValueNameKey = DataManager.m_alnojangList[j].paramName;
					nguigrowthPakageItemData.OnClick = new NGUIGrowthPakageItemData.OnReceiveClick(this.OnClickItemReceive);
					// Sets the state again from the same matched entry i.
					nguigrowthPakageItemData.packageTxState = DataManager.AccountInfo.nojangInfo.rcvlist[i].rcv;
					// Only non-jewel rewards carry a shop product key.
					if (nguigrowthPakageItemData.packageTxType != "JEWEL")
					{
						nguigrowthPakageItemData.packageTxProductKey = DataManager.m_alnojangList[j].key;
					}
					// A zero reward value ends the method at once, so the scroll view keeps its
					// previous contents.
					if (nguigrowthPakageItemData.packageTxValue == 0)
					{
						return;
					}
					list.Add(nguigrowthPakageItemData);
				}
			}
		}
		this.fxh.scrollViewContent.setData(list, false, true);
	}

	protected override void OnFinishPurchase()
	{
		// The bought flag is set locally right away; the account info request then reloads the
		// state and calls SetData again.
		DataManager.AccountInfo.nojangInfo.buyNojang = 1;
		MainController.dataMgr.SCV_ReqAccountInfo(new DataManager.HttpCallback(this.AccountInfoCallback));
		stShopData stShopData;
		// The notice appears only if the shop has a row for the bought product key.
		if (DataManager.GetShopData(this.m_productKey, out stShopData))
		{
			string title = DataManager.TEXT("Notice_title");
			string msg = string.Format(DataManager.TEXT("{1}Jewel paid for purchasing grow package"), stShopData.m_ruby.ToString());
			NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
	}

	public void AccountInfoCallback(WWWProxy proxy)
	{
		// The wait screen is closed before any check, so errors and unfinished replies also close
		// it.
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>AccountInfoCallback : Cannot Get Account Info from Server</color>");
			return;
		}
		if (proxy.isDone)
		{
			DataManager.DebugLog("AccountInfoCallback : " + proxy.text);
			string sCVResult = proxy.text.Trim(new char[]
			{
				'\n'
			});
			JSONNode jsonnode = JSON.Parse(proxy.text);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + e_ERROR_TYPE);
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				// The newline-trimmed text is what gets parsed into the account state.
				DataManager.AccountInfo.ParseSCV(sCVResult);
				this.SetData();
				return;
			}
			NGUIWaitScreen.End();
		}
	}

	protected override void OnClickItemReceive(NGUIGrowthPakageItem item)
	{
		// Kept so that OnCompletedReceive can find the same entry once the reply arrives.
		this.requestedPackageIdx = item._Data.packageTxIdx;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_RequestAchiveGrowupReward(new DataManager.HttpCallback(this.OnCompletedReceive), this.requestedPackageIdx);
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
			JSONNode jsonnode2 = jsonnode["data"];
			// The ruby count changes only when the reply carries curRuby.
			if (jsonnode2["curRuby"] != null)
			{
				DataManager.AccountInfo.ruby = jsonnode2["curRuby"].AsInt;
			}
			if (NGUITopContainer.ms_cInstance != null)
			{
				NGUITopContainer.ms_cInstance.Refresh();
			}
			// Every entry with the requested idx is marked received, and each match rebuilds the
			// list and shows a notice.
			for (int i = 0; i < DataManager.AccountInfo.nojangInfo.rcvlist.Count; i++)
			{
				if (DataManager.AccountInfo.nojangInfo.rcvlist[i].idx == this.requestedPackageIdx)
				{
					DataManager.AccountInfo.nojangInfo.rcvlist[i].rcv = 1;
					this.SetData();
					// The notice text comes from the table row with the claimed entry's ID.
					NojangRewardData reward = DataManager.m_alnojangList.Find(r => r.iD == this.requestedPackageIdx);
					// Jewel rewards name their amount in the notice. Other rewards show a mail
					// notice, but only when param resolves to a shop row.
					if (reward.rewardType == "JEWEL")
					{
						string title = DataManager.TEXT("Notice_title");
						string msg = string.Format(DataManager.TEXT("Growup Jewel {0}"), reward.param.ToString());
						NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					}
					else
					{
						stShopData stShopData;
						if (DataManager.GetShopData(reward.param, out stShopData))
						{
							string title2 = DataManager.TEXT("Notice_title");
							string msg2 = DataManager.TEXT("AdjutantBook_Reward_Mail");
							NGUIMessageBox.CreateMessageBox(title2, msg2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
						}
					}
					// Both the parent objects and the owner are told to recheck the package alarm.
					base.SendMessageUpwards("PackageAlarmCheck");
					if (this.m_Owner != null)
					{
						this.m_Owner.CheckPackageAlarm();
					}
				}
			}
			return;
		}
		// Any result other than success goes to the shared network-error box.
		NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
	}

	[Serializable]
	public class NGUIWidget
	{
        public UILabel TitleDesLabel;

        public UILabel DesLabel;

        public AdvenceListContent scrollViewContent;

        public UIButton BuyButton;

        public UITexture visibleTexture;

        public UILabel countLabel;

        public UITexture packageTexture;
	}
}
