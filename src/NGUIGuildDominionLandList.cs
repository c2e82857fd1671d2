/*
 * Lists every land of a guild dominion as scroll rows, marks the capital, and passes a row's
 * manage click to the caller's delegate with that row's land. SetDominionInfo stores the data and
 * the delegate. Start builds the list with the scroll reset, while RefreshLandList replaces the
 * data and rebuilds with reset off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NGUIGuildDominionLandList : TKPopup
{
	[Serializable]
	public class NGUIWidget
	{
		public AdvenceListContent landScrollView;
	}
	public NGUIWidget widget;

	stGuildDominion m_GuildDominion;

	public delegate void OnClickManageDelegate(stGuildWarLand landInfo);
	public OnClickManageDelegate manageDelegate = null;

	void Awake()
	{
		this.BroadcastMessage ("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	protected override void Start ()
	{
		MakeGuildLandList (true);
	}

	public void SetDominionInfo(stGuildDominion a_guildLandData, OnClickManageDelegate a_getLandDel)
	{
		m_GuildDominion = a_guildLandData;
		manageDelegate = a_getLandDel;
	}

	public void RefreshLandList(stGuildDominion a_guilddominiondata) {
		m_GuildDominion = a_guilddominiondata;
		MakeGuildLandList (false);
	}

	void MakeGuildLandList(bool resetScroll = true) 
	{
		// With no land array or no scroll view, nothing is built.
		if (null == m_GuildDominion.landInfo || null == widget.landScrollView) {
			return;
		}

		List<object> guildMemberList = new List<object> ();
		for(int i=0; i<m_GuildDominion.landInfo.Length; ++i) {
			if(null == m_GuildDominion.landInfo) {
				continue;
			}

			NGUIGuildDominionLandListData itemUpdate = new NGUIGuildDominionLandListData();
			itemUpdate.landInfo = m_GuildDominion.landInfo[i];
			// A land is the capital when its index equals corpsCapital.
			itemUpdate.isCapital = (m_GuildDominion.corpsCapital == m_GuildDominion.landInfo[i].dominionLandIndex)? true : false;
			itemUpdate.manageDelegate = OnClickManageItemButton;
			guildMemberList.Add (itemUpdate);
		}

		widget.landScrollView.setData (guildMemberList, false, resetScroll);
	}

	void OnClickManageItemButton(NGUIGuildDominionLandListData itemData)
	{
		if(null == itemData || null == manageDelegate) {
			return;
		}
		// The caller receives the row's stGuildWarLand value.
		manageDelegate(itemData.landInfo);
	}

	public void OnClickHelp()
	{
		UnityEngine.GameObject popupPrefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
		NGUITextPopup popup = NGUITools.AddChild(this.gameObject, popupPrefab).GetComponent<NGUITextPopup>();
		popup.SetText(DataManager.TEXT("CorpsLand Manage tooltip"));
	}
}
