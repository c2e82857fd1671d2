/*
 * Shows one dominion land's name, captain, master and buff text, and decides which of the
 * appoint-captain and invoke-buff buttons the current account sees and can use. SetGuildLandInfo
 * must be called to fill the popup and store the callbacks; the buttons only forward to those
 * callbacks. While the buff is cooling down, LateUpdate redraws the remaining time each frame from
 * m_RetryTime and enables the button once that time has passed.
 */
using System;
using UnityEngine;

public class NGUIGuildDominionLand : TKPopup
{
	[Serializable]
	public class NGUIWidget
	{
		public UILabel caption;
		public UILabel captainName;
		public UILabel guildMasterName;
		public UILabel buffExplain;
		public UITexture BuffCooltimeBalloon;
		public UILabel BuffCooltime;
		public UIGrid buttonGrid;

		public UIButton captainButton;
		public UIButton invokeBuffButton;
	}

	public delegate void OnClickAppointCaptainDelegate(stGuildWarLand landInfo);
	public NGUIWidget widget;
	public OnClickAppointCaptainDelegate appointCaptainDelegate = null;

	public delegate void OnClickInvokeBuffDelegate();
	public OnClickInvokeBuffDelegate invokeBuffDelegate = null;
	/// <summary>
	/// The moment the buff may be invoked again. SetGuildLandInfo sets it, and the countdown
	/// compares it with DataManager.m_CurrentDate.
	/// </summary>
	DateTime m_RetryTime;
	/// <summary>
	/// True while the countdown should run; when it is false, LateUpdate does nothing.
	/// </summary>
	public bool m_isInvokingBuff = false;

	stGuildWarLand m_GuildLand;

	void Awake()
	{
		this.BroadcastMessage ("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	protected override void Start ()
	{
	}

	public void SetGuildLandInfo(GuildDominionScene3D.EMode mode, stGuildWarLand a_guildLandData, bool bMaster, OnClickAppointCaptainDelegate a_appointCaptainDel, OnClickInvokeBuffDelegate a_invokeBuffDel)
	{
		// Index 0 counts as no land and leaves the popup unchanged.
		if (a_guildLandData.dominionLandIndex == 0)
		{
			DataManager.DebugLogError("Invalid land index");
			return;
		}

		stGuildMemberData selectData;
		if (false == DataManager.Instance.m_GuildDicMemberData.TryGetValue(DataManager.m_AccountData.strAccountID, out selectData))
		{
			DataManager.DebugLogError("[NGUIGuardianBattle] not guild memeber");
			return;
		}

		// 선택한 땅의 정보를 표기
		stDominionLandData dominionlandData;
		if (null != widget.caption && DataManager.GetDominionLandData (a_guildLandData.dominionLandIndex, out dominionlandData))
		{
			widget.caption.text = String.Format("{0}", DataManager.TEXT(dominionlandData.landName));
		}

		m_GuildLand = a_guildLandData;
		// The account counts as the land owner when its id equals m_CorpsLandOwner, and as captain
		// when its id equals this land's corpsOwner.
		bool isMasterGuild = DataManager.m_AccountData.strAccountID.Equals(DataManager.Instance.m_CorpsLandOwner);
		bool isCaptain = (false == String.IsNullOrEmpty(a_guildLandData.corpsOwner) && DataManager.m_AccountData.strAccountID.Equals(a_guildLandData.corpsOwner));

		// 대사 지명
		if(null != widget.captainButton) {
			// Both buttons are hidden first and are shown below only when their conditions hold.
			NGUITools.SetActive(widget.captainButton.gameObject, false);
		}
		// 버프 발동
		if(null != widget.invokeBuffButton) {
			NGUITools.SetActive(widget.invokeBuffButton.gameObject, false);
		}

		// 대사
		if (String.IsNullOrEmpty(a_guildLandData.corpsOwner) || a_guildLandData.corpsOwner.Equals("null")) {
			if(null != widget.captainName) {
				widget.captainName.text = DataManager.TEXT("GuildDominion_None");
			}

			if(null != widget.guildMasterName) {
				widget.guildMasterName.text = string.Empty;
			}
			// The appoint button appears only when the captain slot is empty, bMaster is set and
			// the account is the land owner.
			if(bMaster && isMasterGuild && null != widget.captainButton) {
				NGUITools.SetActive(widget.captainButton.gameObject, true);
			}
		} else {
			if(null != widget.captainName) {
				widget.captainName.text = a_guildLandData.corpsOwnerData.userNickname;
			}
		}

		// 맹주
		if(bMaster) {
			if(null != widget.guildMasterName) {
				// When bMaster is false, the master label keeps its earlier text unless the
				// empty-captain branch has cleared it.
				widget.guildMasterName.text = String.Format(DataManager.TEXT("GuildDominion_Master:{0}"), DataManager.Instance.m_CorpsMasterName);
			}
		}

		// 버프
		if(null != widget.buffExplain) {
			if(DataManager.DicDominionStatusBonus.ContainsKey (a_guildLandData.dominionLandIndex)) {
				widget.buffExplain.text = DataManager.TEXT(DataManager.DicDominionStatusBonus[a_guildLandData.dominionLandIndex].statusBonusExplanation);
			}
		}

		m_isInvokingBuff = false;
		// 버프 발동
		if(isCaptain) {
			if (null != widget.invokeBuffButton) {
				NGUITools.SetActive(widget.invokeBuffButton.gameObject, true);
			}

			// 지금이 오늘인가
			bool isToday = ((a_guildLandData.dominionLandInvokeBuff.Year == DataManager.m_CurrentDate.Year) && 
			                (a_guildLandData.dominionLandInvokeBuff.Month == DataManager.m_CurrentDate.Month) && 
			                (a_guildLandData.dominionLandInvokeBuff.Day == DataManager.m_CurrentDate.Day));
			// The buff is ready only when the server retry time has passed and the last use was
			// not on the current calendar day, so a use at any hour blocks it for the rest of that
			// day.
			if(a_guildLandData.dominionLandInvokeBuffRetryTime < DataManager.m_CurrentDate && false == isToday) {
				// 쿨타임 없거나 
				widget.invokeBuffButton.isEnabled = true;
				if(null != widget.BuffCooltimeBalloon) {
					NGUITools.SetActive(widget.BuffCooltimeBalloon.gameObject, false);
				}
			} else {
				m_isInvokingBuff = true;
				if(isToday) {
					// For a use today, the wait ends at midnight: a use at 14:30 gives a retry
					// time of 00:00 the next day. Otherwise the server's retry time is used.
					m_RetryTime = new DateTime(
						a_guildLandData.dominionLandInvokeBuff.Year,
						a_guildLandData.dominionLandInvokeBuff.Month,
						a_guildLandData.dominionLandInvokeBuff.Day );
					m_RetryTime = m_RetryTime.AddDays(1);
				} else {
					m_RetryTime = a_guildLandData.dominionLandInvokeBuffRetryTime;
				}

				// 쿨타임이 남은 상태
				widget.invokeBuffButton.isEnabled = false;
				if(null != widget.BuffCooltimeBalloon) {
					NGUITools.SetActive(widget.BuffCooltimeBalloon.gameObject, true);
				}
			}
		} else {
			// 대장이 아니면 못한다.
			widget.invokeBuffButton.isEnabled = false;
			if(null != widget.BuffCooltimeBalloon) {
				NGUITools.SetActive(widget.BuffCooltimeBalloon.gameObject, false);
			}
		}

		if (null != widget.buttonGrid)
		{
			widget.buttonGrid.Reposition();
		}

		appointCaptainDelegate = a_appointCaptainDel;
		invokeBuffDelegate = a_invokeBuffDel;
	}

	void LateUpdate()
	{
		UpdateTime ();
	}

	public void UpdateTime()
	{
		if(m_isInvokingBuff) 
		{
			UpdateBuffCoolTime ();
		}
	}

	public void OnClickAppointCaptainButton()
	{
		if(null != appointCaptainDelegate) {
			appointCaptainDelegate (m_GuildLand);
		}
	}

	public void OnClickInvokeBuffButton()
	{
		if(null != invokeBuffDelegate) {
			invokeBuffDelegate ();
		}
	}

	public void OnClickHelp()
	{
		UnityEngine.GameObject popupPrefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
		NGUITextPopup popup = NGUITools.AddChild(this.gameObject, popupPrefab).GetComponent<NGUITextPopup>();
		popup.SetText(DataManager.TEXT("CorpsLand tooltip"));
	}

	void UpdateBuffCoolTime()
	{
		if(null == widget.BuffCooltime) {
			return;
		}

		TimeSpan timeDifference = m_RetryTime.Subtract (DataManager.m_CurrentDate);
		// The cast truncates, so 125.7 minutes left shows "02:05". Less than one full minute
		// counts as zero, which enables the button and hides the balloon.
		int totalMinutes = (int)timeDifference.TotalMinutes;

		if (totalMinutes > 0) {
			widget.BuffCooltime.text = String.Format ("{0:D2}:{1:D2}", totalMinutes / 60, totalMinutes % 60);
		}
		else {
			// m_isInvokingBuff stays true, so this branch runs again on every frame.
			widget.invokeBuffButton.isEnabled = true;
			if(null != widget.BuffCooltimeBalloon) {
				NGUITools.SetActive(widget.BuffCooltimeBalloon.gameObject, false);
			}
		}
	}
}
