/*
 * A popup for one dominion capital land. SetGuildCapitalInfo fills the labels and decides which
 * buttons are usable and which countdown balloons show. That choice depends on whether the local
 * account is the guild master and on the current phase. The method stores countdown targets and
 * flags for later. UpdateTime then redraws the active countdowns as hours and minutes against
 * DataManager's OP_Time. The button handlers forward to the delegates passed into
 * SetGuildCapitalInfo.
 */
using UnityEngine;
using System;

public class NGUIGuildDominionCapital : TKPopup
{
	[System.Serializable]
	public class NGUIWidget
	{
		public UILabel caption;
		public UILabel captainName;
		public UILabel guildMasterName;
		public UILabel buffExplain;
		public UITexture RemainGuildWarTimeBalloon;
		public UILabel RemainGuildWarTime;
		public UITexture BuffCooltimeBalloon;
		public UILabel BuffCooltime;
		public UIGrid buttonGrid;
		public UIButton signUpGuildWarButton;
		public UIButton invokeBuffButton;
	}

	public delegate void OnClickInvokeBuffDelegate();
	public delegate void OnClickSignUpGuildWarDelegate();
	
	public NGUIWidget uiWidget;
	public OnClickSignUpGuildWarDelegate signUpGuildWarCallback;
	public OnClickInvokeBuffDelegate invokeBuffCallback;

	/// <summary>
	/// Target time of the sign-up countdown, read by UpdateRemainGuildWarTime.
	/// </summary>
	DateTime RemainGuildWarTime;
	/// <summary>
	/// Target time of the buff countdown, read by UpdateBuffCoolTime.
	/// </summary>
	DateTime BuffCoolTime;
	DateTime RemainBuffCoolTime;
	/// <summary>
	/// Both flags are reset on each SetGuildCapitalInfo call and turn on the matching countdown in
	/// UpdateTime.
	/// </summary>
	public bool UsingRemainGuildWarTime = false;
	public bool UsingBuffCoolTime = false;

	#region UNITY_EVENT
	
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	// Use this for initialization
	override protected void Start()
	{
	}

	#endregion

	public void SetGuildCapitalInfo(GuildDominionScene3D.EMode currentPhase,stGuildDominion guildProperty, stGuildWarLand stGuildWarLand_Data,
	                                OnClickSignUpGuildWarDelegate signUpGuildWarAction, OnClickInvokeBuffDelegate invokeBuffAction)
	{

		// Land index 0 is rejected before anything is shown; callbacks are then not stored either.
		if(stGuildWarLand_Data.landIndex == 0) 
		{
			DataManager.DebugLogError("Invalid land index");
			return;
		}
		stGuildMemberData memberData;
		// The local account must appear in the guild's member list, or the popup is left unfilled.
		if(DataManager.Instance.GuildInfo.members.TryGetValue(DataManager.Instance.MyUserAccount, out memberData) == false)
		{
			DataManager.DebugLogError("[NGUIGuardianBattle] not guild memeber");	
			return;
		}

		stDominionLandData DominionLandData;
		if(uiWidget.caption != null && DataManager.GetDominionLandData(stGuildWarLand_Data.landIndex, out DominionLandData))
		{
			uiWidget.caption.text = string.Format("{0}",DataManager.TEXT(DominionLandData.landName));
		}

		if(uiWidget.captainName != null)
		{
			uiWidget.captainName.text = stGuildWarLand_Data.landCaptain.nickname;
		}
		
		if(uiWidget.guildMasterName != null)
		{
			uiWidget.guildMasterName.text = string.Format(DataManager.TEXT("GuildDominion_Master:{0}"),DataManager.Instance.GuildInfo.masterName);
		}

		if(uiWidget.buffExplain != null && DataManager.Instance.DominionLandBuffData.ContainsKey(stGuildWarLand_Data.landIndex) == true)
		{
			uiWidget.buffExplain.text = DataManager.TEXT(DataManager.Instance.DominionLandBuffData[stGuildWarLand_Data.landIndex].buffExplain);
		}
		
		// The master is recognised by comparing the local account id with the guild's masterId.
		bool IsMaster = DataManager.Instance.MyUserAccount.Equals(DataManager.Instance.GuildInfo.masterId);
		UsingRemainGuildWarTime = false;
		UsingBuffCoolTime = false;

		if(IsMaster == true)
		{
			// Sign-up is allowed before and during the sign-up ready phase. Only
			// GUILD_SIGNUP_COMPLETE starts the sign-up countdown.
			if(currentPhase == GuildDominionScene3D.EMode.GUILD_SIGNUP_CLOSE)
			{
				uiWidget.signUpGuildWarButton.isEnabled = true;
				
				if(uiWidget.RemainGuildWarTimeBalloon != null)
				{
					NGUITools.SetActive(uiWidget.RemainGuildWarTimeBalloon.gameObject, false);
				}
			}
			else if(currentPhase == GuildDominionScene3D.EMode.GUILD_SIGNUP_READY)
			{
				uiWidget.signUpGuildWarButton.isEnabled = true;

				if(uiWidget.RemainGuildWarTimeBalloon != null)
				{
					NGUITools.SetActive(uiWidget.RemainGuildWarTimeBalloon.gameObject, false);
				}
			}
			else if(currentPhase == GuildDominionScene3D.EMode.GUILD_SIGNUP_COMPLETE)
			{
				uiWidget.signUpGuildWarButton.isEnabled = false;

				RemainGuildWarTime = guildProperty.nextSignUpPeriod;
				RemainBuffCoolTime = guildProperty.deployBuffPeriod;

				UsingRemainGuildWarTime = true;

				if(uiWidget.RemainGuildWarTimeBalloon != null)
				{
					NGUITools.SetActive(uiWidget.RemainGuildWarTimeBalloon.gameObject, true);
				}
			}
			else if(currentPhase == GuildDominionScene3D.EMode.SELECT_BATTLE ||
			        currentPhase == GuildDominionScene3D.EMode.BATTLE)
			{
				uiWidget.signUpGuildWarButton.isEnabled = false;
				
				if(uiWidget.RemainGuildWarTimeBalloon != null)
				{
					NGUITools.SetActive(uiWidget.RemainGuildWarTimeBalloon.gameObject, false);
				}
			}
			
			// True when the buff was last deployed on the same calendar day as OP_Time.
			bool IsDeployBuffToday = (	   stGuildWarLand_Data.lastDeployBuffTime.Year == DataManager.Instance.OP_Time.Year
			                           &&  stGuildWarLand_Data.lastDeployBuffTime.Month == DataManager.Instance.OP_Time.Month
			                           &&  stGuildWarLand_Data.lastDeployBuffTime.Day == DataManager.Instance.OP_Time.Day);
			
			// The buff can be invoked only when its cooldown has passed and it was not already
			// used today.
			if(stGuildWarLand_Data.buffCoolTime < DataManager.Instance.OP_Time && IsDeployBuffToday == false)
			{
				uiWidget.invokeBuffButton.isEnabled = true;
				
				if(uiWidget.BuffCooltimeBalloon != null)
				{
					NGUITools.SetActive(uiWidget.BuffCooltimeBalloon.gameObject, false);
				}
			}
			else
			{   
				UsingBuffCoolTime = true;

				if(IsDeployBuffToday == true)
				{
					// When used today, the wait lasts until midnight of the next day or the cooldown end,
					// whichever is later. Example:
					// used at 14:30 gives a target of 00:00 the next day.
					BuffCoolTime = new DateTime(stGuildWarLand_Data.lastDeployBuffTime.Year, stGuildWarLand_Data.lastDeployBuffTime.Month,stGuildWarLand_Data.lastDeployBuffTime.Day);
					BuffCoolTime = BuffCoolTime.AddDays(1);
					if(stGuildWarLand_Data.buffCoolTime > BuffCoolTime)
					{
						BuffCoolTime = stGuildWarLand_Data.buffCoolTime;
					}
				}
				else
				{
					// Not used today but still cooling down: the countdown runs to the cooldown
					// end.
					BuffCoolTime = stGuildWarLand_Data.buffCoolTime;
				}

				uiWidget.invokeBuffButton.isEnabled = false;
				
				if(uiWidget.BuffCooltimeBalloon != null)
				{
					NGUITools.SetActive(uiWidget.BuffCooltimeBalloon.gameObject, true);
				}
			}
		}
		else
		{
			// Non-masters cannot sign up, and the invoke button is hidden; the buff countdown flag
			// stays off for them.
			if(uiWidget.signUpGuildWarButton != null)
			{
				uiWidget.signUpGuildWarButton.isEnabled = false;
			}
			
			if(uiWidget.invokeBuffButton != null)
			{
				NGUITools.SetActive(uiWidget.invokeBuffButton.gameObject, false);
			}

			if(currentPhase == GuildDominionScene3D.EMode.GUILD_SIGNUP_COMPLETE)
			{
				RemainGuildWarTime = guildProperty.nextSignUpPeriod;
				RemainBuffCoolTime = guildProperty.deployBuffPeriod;
				
				UsingRemainGuildWarTime = true;

				if(uiWidget.RemainGuildWarTimeBalloon != null)
				{
					NGUITools.SetActive(uiWidget.RemainGuildWarTimeBalloon.gameObject, true);
				}
			}
			else
			{
				if(uiWidget.RemainGuildWarTimeBalloon != null)
				{
					NGUITools.SetActive(uiWidget.RemainGuildWarTimeBalloon.gameObject, false);
				}
			}
		}

		if(uiWidget.buttonGrid != null)
		{
			// Repositions after buttons may have been hidden, so the remaining ones close the gap.
			uiWidget.buttonGrid.Reposition();
		}

		// Callbacks are stored last, so an early return above keeps any earlier callbacks.
		signUpGuildWarCallback = signUpGuildWarAction;
		invokeBuffCallback = invokeBuffAction;
	}

	void LateUpdate()
	{
		// Runs every frame, so countdowns follow OP_Time without extra timers.
		UpdateTime();
	}

	public void UpdateTime()
	{
		if(UsingRemainGuildWarTime == true)
		{
			UpdateRemainGuildWarTime();
		}
		
		if(UsingBuffCoolTime == true)
		{
			UpdateBuffCoolTime();
        }
	}

	public void TacticsMove()
	{
		// Sends the message to this object and its parents; this popup does nothing else with it.
		SendMessageUpwards("SingUpFail_TacticsMove");
	}
	
	public void OnClickSignUpGuildWarButton()
	{ 
        if(signUpGuildWarCallback != null)
        {
			signUpGuildWarCallback();
        }
    }
	
	public void OnClickInvokeBuffButton()
	{ 
        if(invokeBuffCallback != null)
        {
			invokeBuffCallback();
        }
    }

	void UpdateRemainGuildWarTime()
	{
		if(uiWidget.RemainGuildWarTime == null) 
		{
			return;
		}
		// TotalMinutes is truncated. Example: 95 minutes left shows "01:35". With 59 seconds left
		// the value is 0 and the balloon hides.
		TimeSpan timeDiff = RemainGuildWarTime.Subtract(DataManager.Instance.OP_Time);
		int totalMin = (int)timeDiff.TotalMinutes;
		
		if(totalMin > 0)
		{
			// D2 only pads; 1500 minutes shows "25:00" rather than wrapping to days.
			uiWidget.RemainGuildWarTime.text = string.Format("{0:D2}:{1:D2}", totalMin/60, totalMin%60);
		}
		else
		{
			if(uiWidget.RemainGuildWarTimeBalloon != null)
			{
				NGUITools.SetActive(uiWidget.RemainGuildWarTimeBalloon.gameObject, false);
			}
		}
	}

	void UpdateBuffCoolTime()
	{
		if(uiWidget.BuffCooltime == null) 
		{
			return;
		}
		TimeSpan timeDiff = BuffCoolTime.Subtract(DataManager.Instance.OP_Time);
		int totalMin = (int)timeDiff.TotalMinutes;
		
		if(totalMin > 0)
		{
			// Same formatting as the sign-up countdown; example: 61 minutes shows "01:01".
			uiWidget.BuffCooltime.text = string.Format("{0:D2}:{1:D2}", totalMin/60, totalMin%60);
		}
		else
		{
			// Once the cooldown ends the button is enabled and the balloon hidden. The flag stays
			// set, so this repeats every frame.
			uiWidget.invokeBuffButton.isEnabled = true;
			
			if(uiWidget.BuffCooltimeBalloon != null)
			{
				NGUITools.SetActive(uiWidget.BuffCooltimeBalloon.gameObject, false);
			}
		}
    }

	//툴팁.
	public void OnClickHelp()
	{
		GameObject TextPopupPrefab = (GameObject)MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
		NGUITextPopup popup = NGUITools.AddChild(gameObject, TextPopupPrefab).GetComponent<NGUITextPopup>();
		
		popup.SetText(DataManager.TEXT("CorpsCapital tooltip"));
	}
	
	public void OnClickClose()
	{
		// Closes through the base popup's close handling.
		OnTkPopupCloseButton();
    }
	
}
