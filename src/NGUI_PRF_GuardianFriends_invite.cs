/*
 * Lists game friends who can be invited to a guardian battle and sends single or bulk invites.
 * SetFriendList stores the friends already in the battle and requests the friend list. The
 * response rebuilds the shared DataManager friend list, skipping friends below the level found in
 * Start. UIsetting wraps each friend as item data, marked active when already present. SetItemList
 * pushes those items to the list and updates the count label and invite-all button. A successful
 * invite marks items active, tells the battle-friends screen through InviteReFresh, and redraws
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class NGUI_PRF_GuardianFriends_invite : UIController
{
	public UILabel		m_InviteCount;
	public UIButton		m_BtnInviteAll;
	public AdvenceListContent advenceListContent;

	/// <summary>
	/// Number of active items, recounted by each SetItemList call.
	/// </summary>
	int m_InviteAcceptCount = 0;
	int m_nTotalInviteFriend = 0;

	/// <summary>
	/// Screen notified through InviteReFresh after each successful invite.
	/// </summary>
	NGUIGuardianBattleFriends m_NGUIBattleFriends;

	/// <summary>
	/// Copy of the friends already in the guardian battle, used to mark items active.
	/// </summary>
	List<stFriendData> m_friendList = new List<stFriendData>();
	List<NGUIGuardianFriendInviteItemData> m_InviteItemDataList = new List<NGUIGuardianFriendInviteItemData>();
	NGUIGuardianFriendsItemData m_FriendData;
	NGUIGuardianFriendInviteItem m_SelectedItem;
	string m_strInviteFriend = string.Empty;

	/// <summary>
	/// Level threshold read from battle mode data; friends below it are left out of the list.
	/// </summary>
	int m_laterLevel;

	public override void Awake() {
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	void Start () {

		foreach(stBattleModeInfoData i in DataManager.m_dicBattleModeData.Values)
		{
			// If several type 5 entries exist, the last one enumerated sets the threshold.
			if(i.nType == 5)
			{
				m_laterLevel = i.nLvCondition;
			}
		}

	}

	public void SetFriendList(NGUIGuardianFriendsItemData fData,NGUIGuardianBattleFriends BattleFreinds)
	{
		m_NGUIBattleFriends = BattleFreinds;
		m_friendList.Clear ();
		m_FriendData = fData;

		// Elements are copied into a cleared local list, so later changes to fData's list do not
		// alter the active marks.
		for(int i=0; i<fData.m_listFriend.Count;++i)
		{
			m_friendList.Add(fData.m_listFriend[i]);
		}
		LoadFriendList ();
	}
	void LoadFriendList()
	{
		NGUIWaitScreen.Begin (true);
		MainController.dataMgr.SCV_GameFriendList(OnLoadCompletedFriendList);
	}
	/// <summary>
	/// UIsetting runs after every response, error or not. On failure or a non-success result, the
	/// list is rebuilt from whatever DataManager.Instance.m_friends already held.
	/// </summary>
	void OnLoadCompletedFriendList(WWWProxy proxy)
	{

		NGUIWaitScreen.End ();
		if (null != proxy.error)
		{
			NGUIWaitScreen.End ();
			DataManager.DebugLog ("<color=red>OnLoadCompletedFriendList : Cannot Connect to Server</color>");
		}
		else if(true == proxy.isDone) //Network 성공
		{
			DataManager.DebugLog ("OnLoadCompletedFriendList : "+proxy.text);
			
			JSONNode root = JSON.Parse(proxy.text);

			//접속 성공
			int nValue = int.Parse(root["result"]);
			
			DataManager.DebugLog ("nValue : "+nValue);
		
			
			E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;
			
			if(eType == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode data = root["data"];
				if (data != null) {
					JSONArray array = (JSONArray)data;

					// The shared friend list is cleared only when data is present, then refilled
					// with friends at or above m_laterLevel.
					DataManager.Instance.m_friends.Clear();

					for (int i = 0 ; i < array.Count; ++i) {


						JSONNode node = array[i];
						int levelM = node["level"].AsInt;

						if(levelM < m_laterLevel)
						{
							continue;
						}

						stFriendData row = new stFriendData ();
						row.userid = (string)node ["id"];
						row.m_Level = node ["level"].AsInt;
						row.profileURL = string.Empty;
						row.m_Name = (string)node ["nickname"];
						row.lastLogin = node ["lastLogin"].AsULong;
						row.previousReceivedDate = node ["sendPointDate"].AsULong;
						DataManager.Instance.m_friends.Add (row);

					}
				}
				

			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError (eType);
			}
			
			
		}
		UIsetting ();
	}

	/// <summary>
	/// Rebuilds the item data from the shared friend list. Each item's click is routed to
	/// OnClickInvite, and an item is active when its user id appears in m_friendList.
	/// </summary>
	void UIsetting()
	{
		m_InviteItemDataList.Clear();
		for(int i =0; i <DataManager.Instance.m_friends.Count ; i++)
		{
			NGUIGuardianFriendInviteItemData temp = new NGUIGuardianFriendInviteItemData();

			stFriendData temp2 = (stFriendData)DataManager.Instance.m_friends[i];
			temp.OnClick = new NGUIGuardianFriendInviteItemData.OnInviteClick(OnClickInvite);

			temp.userId = temp2.userid;

			temp.userNickName = temp2.m_Name;

			temp.m_Active = 0;
			// Comparison is by user id against every battle friend, so each friend costs one pass
			// over m_friendList.
			for(int j = 0; j< m_friendList.Count;j++)
			{
				if(m_friendList[j].userid == temp2.userid)
				{
					temp.m_Active = 1;
				}
			}
			temp.userNickName = temp2.m_Name;
			m_InviteItemDataList.Add(temp);
		}
		SetItemList();
	}
	/// <summary>
	/// Recounts active items and shows them against the total. For example, 2 active out of 5 items
	/// formats the label with 2 and 5.
	/// </summary>
	public void SetItemList()
	{
		m_InviteAcceptCount =0;
		List<object> m_friends = new List<object>();
		for(int i = 0; i < m_InviteItemDataList.Count; i++)
		{
			if(m_InviteItemDataList[i].m_Active == 1)
			{
				m_InviteAcceptCount++;
			}
			m_friends.Add (m_InviteItemDataList[i]);
		}
		advenceListContent.setData (m_friends, false, true);
		m_nTotalInviteFriend = m_friends.Count;
		m_InviteCount.text = string.Format (DataManager.TEXT ("GuardianBattleFreind_InviteCount"), m_InviteAcceptCount, m_nTotalInviteFriend);
		InviteAllBtnActive ();
	}
	/// <summary>
	/// The clicked item is kept in m_SelectedItem because the callback reads its id and nickname
	/// after the response.
	/// </summary>
	void OnClickInvite(NGUIGuardianFriendInviteItem item)
	{
		m_SelectedItem = item;
		OnProcessInvite ();
	}
	void OnProcessInvite()
	{
		NGUIWaitScreen.Begin (true);
		// The guardian index comes from the data given to SetFriendList, so that call must come
		// first.
		MainController.dataMgr.SCV_GuardianFriendInvite (GuardianFriendInviteCallback, m_FriendData.m_Guardian.nGuardianLaterIdx, m_SelectedItem.m_InviteItemData.userId);

	}
	void GuardianFriendInviteCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End ();
		if (null != proxy.error)
		{
			DataManager.DebugLog ("<color=red>GuardianIntroInfoCallback : Cannot Connect to Server</color>");
			return;
		}
		
		if(true == proxy.isDone) //Network 성공
		{
			DataManager.DebugLog ("GuardianFriendInviteCallback : "+proxy.text);
			
			JSONNode root = JSON.Parse(proxy.text);
			
			//접속 성공
			int nValue = int.Parse(root["result"]);
			
			DataManager.DebugLog ("nValue : "+nValue);	
			
			E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;
			
			if(eType == E_ERROR_TYPE.SUCCESS)
			{
				string title = DataManager.TEXT ("Notice_title");
				string desc = m_SelectedItem.m_InviteItemData.userNickName + DataManager.TEXT ("GuardianBattleFreind_Invite");
				m_InviteAcceptCount ++;

				// Matching is by nickname, so every item sharing the selected nickname is marked
				// active.
				foreach(NGUIGuardianFriendInviteItemData data in m_InviteItemDataList )
				{

					if(data.userNickName == m_SelectedItem.m_InviteItemData.userNickName)
					{
						data.m_Active = 1;
					}
				}
				NGUIMessageBox.CreateMessageBox (title, desc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);

				m_strInviteFriend = m_SelectedItem.m_InviteItemData.userId;
				// The invited user id is passed on so the battle-friends screen can refresh.
				m_NGUIBattleFriends.InviteReFresh(m_strInviteFriend);

				OnClickReFresh();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError (eType);
			}
		}
	}

	//전체 초대 버튼 활성화 유무
	public void InviteAllBtnActive()
	{
		int active = 0;
		for(int i =0; i < m_InviteItemDataList.Count; i++)
		{
			if(m_InviteItemDataList[i].m_Active == 0)
			{
				active++;
			}

		}
		if(active > 0)
		{
			m_BtnInviteAll.isEnabled = true;
		}else{
			m_BtnInviteAll.isEnabled=false;
		}
	}
	/// <summary>
	/// Joins the ids of inactive items with ", ". For example, ids a, b and c with b active send
	/// "a, c", and no inactive items send an empty string.
	/// </summary>
	public void OnProcessInviteTotal()
	{
		string Senduser = string.Empty;
		int count = 0;
		for(int i = 0; i < m_InviteItemDataList.Count ; i++)
		{
			if(m_InviteItemDataList[i].m_Active == 1)
			{
				continue;
			}
			if(count == 0)
			{
				Senduser = m_InviteItemDataList[i].userId;
			}else{
				Senduser = Senduser +", "+ m_InviteItemDataList[i].userId;
			}
		
			count ++;
		}

		NGUIWaitScreen.Begin (true);
		MainController.dataMgr.SCV_GuardianFriendTotalInvite (GuardianFriendInviteTotalCallback, m_FriendData.m_Guardian.nGuardianLaterIdx, Senduser);

	}
	void GuardianFriendInviteTotalCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End ();
		if (null != proxy.error)
		{
			DataManager.DebugLog ("<color=red>GuardianIntroInfoCallback : Cannot Connect to Server</color>");
			return;
		}
		
		if(true == proxy.isDone) //Network 성공
		{
			DataManager.DebugLog ("GuardianFriendInviteCallback : "+proxy.text);
			
			JSONNode root = JSON.Parse(proxy.text);
			
			//접속 성공
			int nValue = int.Parse(root["result"]);
			
			DataManager.DebugLog ("nValue : "+nValue);	
			
			E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;
			
			if(eType == E_ERROR_TYPE.SUCCESS)
			{
				string title = DataManager.TEXT ("Notice_title");
				string desc = DataManager.TEXT ("GuardianBattleFreind_Invite_All");
				m_InviteAcceptCount ++;
				
				// Every item is marked active after a bulk invite, whatever ids were sent.
				foreach(NGUIGuardianFriendInviteItemData data in m_InviteItemDataList )
				{
					
					data.m_Active  =1;
					
				}
				NGUIMessageBox.CreateMessageBox (title, desc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
				
				// "TOTAL" is passed in place of a single user id to signal the bulk invite.
				m_strInviteFriend = "TOTAL";
				m_NGUIBattleFriends.InviteReFresh(m_strInviteFriend);
					
				OnClickReFresh();
				
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError (eType);
			}
		}
	}
	// 새로고침
	public void OnClickReFresh()
	{
		SetItemList();
	}
	/// <summary>
	/// Falls back to the lobby when there is no parent controller or it cannot return to the
	/// previous scene.
	/// </summary>
	public void OnClickBack()
	{
		if (null == parentController || !parentController.ReturnPrevScene())
		{
			NextScene (E_SCENE.eSCENE_LOBBY, 0);
		}
		
	}

}
