/*
 * Shows a paged guild ranking popup. Start requests page 0, and each momentum move of the scroll
 * view may request the next page, up to FLAG_LIST_MAX pages. Every reply appends guild rows to
 * m_GuildRanking, binds that list to the scroll view on the first reply and refreshes it
 * afterward, and fills the player's own guild row when they belong to a guild. SetGuildRankingInfo
 * must supply the scene before a reply arrives, because each row's click handler is taken from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class NGUIGuildRanking : TKPopup {
	[Serializable]
	public class NGUIWidget
	{
		// Widget
		public AdvenceListContent guildScrollView;
		public UIScrollView guildUIScroll;
		// Reward Start
		public UIButton rewardButton;
		public NGUIGuildGuildListItem myGuildItem;
		public GameObject rankRewardPrefab;
	}
	//// NGUI Section End

	/// <summary>
	/// DataType, Const value
	/// </summary>
	#region userType, Const value
	private const int FLAG_REQUEST_COUNT		= 20;
	private const int FLAG_LIST_MAX				= 10;
	#endregion

	public NGUIWidget widget;

	/// <summary>
	/// The index of the next page to request. It increases when a request is sent, not when its
	/// reply arrives, so a failed reply still moves on to the next page.
	/// </summary>
	private int 						m_nCurrLoadIndex = 0;
	private List<object> 				m_GuildRanking = new List<object>();
	private GuildScene					m_pScene = null;
	#region NativeFunction
	// Use this for initialization
	void Awake() 
	{
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	protected override void Start ()
	{
		m_GuildRanking.Clear();
		m_nCurrLoadIndex = 0;
		
		if(widget.guildUIScroll != null)
		{
			widget.guildUIScroll.onMomentumMove = UpdateGuildList;
		}

		if(widget.rewardButton != null)
		{
			NGUITools.SetActive(widget.rewardButton.gameObject, true);
		}

		NGUIWaitScreen.Begin(true);
		// The post-increment sends page 0 and leaves the index at 1.
		MainController.dataMgr.SCV_GuildList(m_nCurrLoadIndex++, RequestGuildListCallback);
		DataManager.DebugLog("NGUIGuildRanking:Start -> RequestGuildListCallback");
	}


	public void SetGuildRankingInfo(GuildScene a_Scene)
	{
		m_pScene = a_Scene;
	}

	private void UpdateGuildList()
	{
		int cnt = widget.guildScrollView.GetContentItemCount();
		// Waits until the rows seen reach the loaded total, with each loaded page counted as
		// FLAG_REQUEST_COUNT rows. For example, with index 1 the threshold is 20: 8 visible rows
		// plus a top index of 10 gives 18 and returns, while a top index of 12 reaches 20 and
		// requests page 1.
		if( cnt + widget.guildScrollView.m_nOldTopIndex < FLAG_REQUEST_COUNT * m_nCurrLoadIndex)
			return;

		// Pages 0 through 9 can be requested; after that, scrolling loads nothing more.
		if(FLAG_LIST_MAX <= m_nCurrLoadIndex)
			return;

		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_GuildList(m_nCurrLoadIndex++, RequestGuildListCallback);
	}

	// Guild Ranking랭킹정보
	public void OnClickRankingReward() 
	{

		if(widget.rankRewardPrefab != null)
		{
			GameObject obj = NGUITools.AddChild(NGUITools.GetUIRoot(transform).gameObject, widget.rankRewardPrefab);

			NGUIRankingReward rankReward = obj.GetComponent<NGUIRankingReward>();
			rankReward.SetModeType(3);	// 3 is Guild Ranking
        }

	}
	#endregion

	#region DataChange
	private void RequestGuildListCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();

		if(proxy.has_error == true)
		{  
			DataManager.DebugLog("<color=red>RequestGuildListCallback : Cannot Connect to Server</color>");
		}
		else
		{
			if(proxy.isDone)
			{
				DataManager.DebugLog("RequestGuildListCallback : " + proxy.text);

				JSONNode jsonNode = JSON.Parse(proxy.text);
				int nValue = int.Parse(jsonNode["result"]);
				DataManager.DebugLog("nValue : " + nValue);
				E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;

				if(eType == E_ERROR_TYPE.SUCCESS)
				{
					JSONNode jsonNodeData = jsonNode["data"];

					if(jsonNodeData != null)
					{
						JSONArray jsonNodeDataArray = jsonNodeData.AsArray;

						if(jsonNodeDataArray != null)
						{
							if(jsonNodeDataArray.Count > 0)
							{
								for(int i = 0; i < jsonNodeDataArray.Count; ++i)
								{
									JSONNode node = jsonNodeDataArray[i];
									NGUIGuildDetailInfoData data = new NGUIGuildDetailInfoData();
									
									data.sInfo.ParseSCV(node, false);
									
									data.onClickButton = new NGUIGuildDetailInfoData.OnClickDetailButton(m_pScene.onGuildDetailInfo);
									
									m_GuildRanking.Add(data);
								}
							}
						}

						// The own-guild row uses DataManager.g_GuildData rather than the reply. It
						// is drawn only when the player has joined a guild and the reply has a
						// data node.
						if(DataManager.PlayerData.bCorpsJoin == true)
						{
							NGUIGuildDetailInfoData data = new NGUIGuildDetailInfoData();
							data.sInfo = DataManager.g_GuildData;
							data.onClickButton = new NGUIGuildDetailInfoData.OnClickDetailButton(m_pScene.onGuildDetailInfo);

							if(widget.myGuildItem != null)
							{
								widget.myGuildItem.OnSetItemData(0, data);
							}
						}

						// The first reply binds m_GuildRanking. Later replies append to that same
						// list object, so a Refresh is enough to show the new rows.
						if(widget.guildScrollView.GetDataList() == null)
						{
							widget.guildScrollView.setData(m_GuildRanking, false, true);

						}
						else
						{
						 	widget.guildScrollView.Refresh();
						}
					} 
				}
				else
				{
					if(eType != E_ERROR_TYPE.NO_CORPS_LIST)
					{
						NGUIMessageBox.CreateMessageBoxForNetworkError(eType);
					}
				}
			}
		}
	}
	#endregion
}
