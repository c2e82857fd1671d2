/*
 * Implements the scout growth package screen on top of the shared purchase flow. It selects its
 * shop row through tab index 33. Start requests account info, and the reply fills m_myInfo, after
 * which SetData builds reward rows from DataManager.dicScoutPackage. After a purchase,
 * OnFinishPurchase marks the scout track open and requests account info again. Claiming a row
 * sends its index to the server; OnCompletedReceive then updates rubies, marks the package
 * received, rebuilds the list and refreshes mail and alarms. nSelectID carries the claimed index
 * from the request to its reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using SimpleJSON;

public class NGUIGrowthPakageScout : NGUIGrowthPakageBase
{
    #region Variables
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

    public NGUIWidget mWidget;
    #endregion

    #region MonoBehaviour function
    protected override int GetTabIndex()
    {
        // The base class matches this value against shop-row groups in GetShopIndex.
        return 33;
    }

    protected override void SetPackageImage()
    {
        // Skips loading when no package texture is assigned in the inspector.
        if (mWidget.packageTexture == null) return;
        mWidget.packageTexture.mainTexture = MainController.dataMgr.LoadPackageImages("UI_Scout_Packge");
    }

    protected override void Awake()
	{
		base.Awake();
        // The count label stays hidden until SetData knows whether the track is open.
        NGUITools.SetActive(mWidget.countLabel.gameObject, false);
	}
	protected override void Start()
	{
		base.Start();
        mWidget.TitleDesLabel.text = DataManager.TEXT("Scout Title");
        mWidget.DesLabel.text = DataManager.TEXT("be Below Account Level 10");
        NGUIWaitScreen.Begin();
        // The wait screen begun here is ended by AccountInfoCallback.
        MainController.dataMgr.SCV_ReqAccountInfo(AccountInfoCallback);
    }

    public void SetData()
    {
        // While isOpen is 0, the screen offers the Buy button. Once it is open, it shows the total
        // score instead and hides visibleTexture.
        if(DataManager.instance.m_ScoutTotalReward.isOpen == 0)
        {
            NGUITools.SetActive(mWidget.BuyButton.gameObject,true);
            NGUITools.SetActive(mWidget.countLabel.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(mWidget.BuyButton.gameObject, false);
            NGUITools.SetActive(mWidget.countLabel.gameObject, true);
            mWidget.countLabel.text = string.Format(DataManager.TEXT("Scout Total Score"), DataManager.instance.m_ScoutTotalReward.totalScore.ToString());
            NGUITools.SetActive(mWidget.visibleTexture.gameObject, false);
        }


        NGUIGrowthPakageItemData InsertItem;
        List<object> listData = new List<object>();
        foreach (ScoutPackage pakage in DataManager.dicScoutPackage.Values)
        {
            InsertItem                  = new NGUIGrowthPakageItemData();
            InsertItem.m_Index          = pakage.index;
            // Every scout row uses kind 2, so each item checks m_ScoutTotalReward for its open
            // state and score.
            InsertItem.m_ReceiveKind    = 2;
            InsertItem.m_strRewardKind  = pakage.rewardKind;
            InsertItem.m_ShopValue      = pakage.needScore;
            InsertItem.m_ExteraValue    = pakage.value;
            InsertItem.m_nMailIndex     = pakage.receivedMailIndex;
            InsertItem.m_ReceiveCount   = pakage.maxValue;
            InsertItem.m_OnClick        = OnClickItemReceive;
            // Only non-JEWEL rewards need a shop index, which the item uses to load the reward's
            // icon and name.
            if(InsertItem.m_strRewardKind != "JEWEL")
            {
                InsertItem.m_ShopIndex = pakage.shopIndex;
            }

            // Packages with a value of 0 are left out of the list.
            if (InsertItem.m_ExteraValue == 0)
            {
            }
            else
            {
                listData.Add(InsertItem);
            }
        }

        mWidget.scrollViewContent.setData(listData);
    }



    protected override void OnFinishPurchase()
	{
		// Marks the track open locally before the fresh account info arrives, so a SetData run in
		// between already shows the score view.
		DataManager.instance.m_ScoutTotalReward.isOpen = 1;
        MainController.dataMgr.SCV_ReqAccountInfo(AccountInfoCallback);

		stShopData data;
		if(DataManager.GetShopData(m_ShopTableIdx, out data))
		{
            string strTitle = DataManager.TEXT("Notice_title");
            string strText  = string.Format(DataManager.TEXT("{1}Jewel paid for purchasing grow package"), data.dPrice.ToString());
			
            NGUIMessageBox.CreateMessageBox(strTitle, strText, 
				NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
	}


    public void AccountInfoCallback(WWWProxy a_Proxy)
    {
        NGUIWaitScreen.End();

        if (a_Proxy.error != null)
        {
            DataManager.DebugLog("<color=red>AccountInfoCallback : Cannot Get Account Info from Server</color>");
        }
        else
        {
            if (a_Proxy.isDone)
            {
                DataManager.DebugLog("AccountInfoCallback : " + a_Proxy.text);
                // strJson, with leading and trailing newlines removed, is what ParseSCV receives
                // once the result code is SUCCESS.
                var strJson = a_Proxy.text.Trim(new[] { '\n' });
                JSONNode jsonNode = JSON.Parse(a_Proxy.text);

                int nValue = int.Parse(jsonNode[JsonLabel.result.ToString()]);

                E_ERROR_TYPE eValue = (E_ERROR_TYPE)nValue;
                DataManager.DebugLog("nValue : " + eValue);

                if (eValue == E_ERROR_TYPE.SUCCESS)
                {
                    DataManager.instance.m_myInfo.ParseSCV(strJson);
                    // Rebuilds the list only after m_myInfo holds the new data, because the rows
                    // read it.
                    SetData();
                }
                else
                {
                    NGUIWaitScreen.End();
                }
            }
        }
    }
    #endregion

    #region ScrollViewCombine item receive
    int nSelectID;

    protected override void OnClickItemReceive(NGUIGrowthPakageItem a_Item)
    {
        // The reply is matched to whatever nSelectID holds when it arrives.
        nSelectID = a_Item.DataItem.m_Index;
        
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_RequestScoutGrowupReward(OnCompletedReceive, nSelectID);
    }

    void OnCompletedReceive(WWWProxy a_Proxy)
    {
        NGUIWaitScreen.End();

        if (a_Proxy.error != null)
        {
            DataManager.DebugLog("<color=red>OnCompletedReceive : Cannot Connect to Server</color>");
        }
        else
        {
            if (a_Proxy.isDone)
            {
                DataManager.DebugLog("OnCompletedReceive : " + a_Proxy.text);
                JSONNode jsonNode = JSON.Parse(a_Proxy.text);

                int nValue = int.Parse(jsonNode[JsonLabel.result.ToString()]);
                DataManager.DebugLog("nValue : " + nValue);

                E_ERROR_TYPE eValue = (E_ERROR_TYPE)nValue;
                if (eValue == E_ERROR_TYPE.SUCCESS)
                {
                    JSONNode data = jsonNode[JsonLabel.data.ToString()];
                    // curRuby is the new total and replaces the local ruby balance. It is applied
                    // only when present.
                    if (data[JsonLabel.curRuby.ToString()] != null)
                    {
                        DataManager.instance.m_myInfo.ruby = data[JsonLabel.curRuby.ToString()].AsInt;
                    }

                    if (NGUITopContainer.ms_cInstance != null)
                    {
                        NGUITopContainer.ms_cInstance.Refresh();
                    }

                    if (DataManager.dicScoutPackage.ContainsKey(nSelectID))
                    {
                        // Marks the package as received before SetData, so the rebuilt row maps to
                        // a non-zero m_nMailIndex and is drawn as completed.
                        DataManager.dicScoutPackage[nSelectID].receivedMailIndex = 1;
                        SetData();

                        // A JEWEL reward shows its amount. Any other reward shows the mail notice,
                        // but only if its shop row exists.
                        if (DataManager.dicScoutPackage[nSelectID].rewardKind == "JEWEL")
                        {
                            string strTitle = DataManager.TEXT("Notice_title");
                            string strText = string.Format(DataManager.TEXT("Growup Jewel {0}"), DataManager.dicScoutPackage[nSelectID].value.ToString());

                            NGUIMessageBox.CreateMessageBox(strTitle, strText,
                                NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
                        }
                        else
                        {
                            ///상점 추가형 
                            stShopData shopData;
                            if (DataManager.GetShopData(DataManager.dicScoutPackage[nSelectID].shopIndex, out shopData))
                            {
                                string strTitle = DataManager.TEXT("Notice_title");
                                string strText = DataManager.TEXT("AdjutantBook_Reward_Mail");

                                NGUIMessageBox.CreateMessageBox(strTitle, strText,
                                    NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
                            }

                        }

                        LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
                        if (lobbyScene != null)
                        {
                            lobbyScene.ReqMailList();
                        }

                        // Notifies parents to recheck package alarms, and also calls
                        // CheckPackageAlarm directly when m_Package is set.
                        SendMessageUpwards("PackageAlarmCheck");
                        if(m_Package != null)
                        {
                            m_Package.CheckPackageAlarm();
                        }
                    }
                }
                else
                {
                    NGUIMessageBox.CreateMessageBoxForNetworkError(eValue);
                }

            }
        }
    }
    #endregion
}
