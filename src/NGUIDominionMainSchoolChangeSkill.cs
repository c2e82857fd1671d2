/*
 * Runs a two-slot panel where the player places an adjutant in a school slot to swap its skill
 * over a timed period. Starting a change costs gold, while finishing early or unlocking a slot
 * costs ruby. SetSchoolInfo copies the dominion's slot records and resolves each slot's adjutant
 * and data, then binds buttons in SetupWidget and draws each frame through RefreshAdjutantFrame,
 * which picks a frame state from the slot's uid and remaining time. Each button handler stores the
 * slot index in a field, confirms through a message box and sends a server request. The matching
 * callback reads that index back, updates the local arrays and myDominion's slot list, and redraws
 * the frame. Update ticks every slot's countdown and keeps an open finish-now dialog's price
 * current.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class NGUIDominionMainSchoolChangeSkill : MonoBehaviour {
	/// <summary>
	/// Widget references for one slot, filled by child-name lookups in SetupWidget;
	/// adjSchoolWidgetArr holds one per slot index.
	/// </summary>
	private struct stAdjutantSchoolWidget {
		public UIWidget			adjutantSchoolWidget;
		public UIWidget			adjutantCardPlaceWidget;
		public UIPanel			cardOverlayPanel;
		public UILabel			overlayLabel;
		public UIButton			emptyCardBtn;
		public UITexture		lockTexture;
		public UIProgressBar	progressChangeSkill;
		public UITexture		progressBgTexture;
		public UILabel			remainTimeLabel;
		public UITexture		rubyPriceTexture;
		public UILabel			rubyPriceLabel;
		public UITexture		goldPriceTexture;
		public UILabel			goldPriceLabel;
		public UIButton			completeImmeidateBtn;
		public UIButton			cancelButton;
		public UIButton			buyButton;
		public UIButton			changeSkillCompleteBtn;
		public UIButton			releaseBtn;
	}

	/// <summary>
	/// RefreshAdjutantFrame picks one of these per slot. SELECT_ADJUTANT shows the clickable empty
	/// card, BUY_SLOT shows the lock and ruby price, and CHANGESKILL shows the adjutant card with
	/// progress, finish or release controls.
	/// </summary>
	enum EAdjutantFrameState { SELECT_ADJUTANT, BUY_SLOT, CHANGESKILL, };

	/// <summary>
	/// Sizes every per-slot array here, and most loops run to this count.
	/// </summary>
	private const int MAX_ADJUTANT_SCHOOL_SKILL_COUNT = 2;

	/// <summary>
	/// Set in the inspector. SetupWidget finds children by fixed names under each entry, so each
	/// container must carry that hierarchy.
	/// </summary>
	public UIWidget[] adjutantSchoolContainer = new UIWidget[MAX_ADJUTANT_SCHOOL_SKILL_COUNT];
	public GameObject adjutantCardPrefab = null;
	public GameObject selectAdjutantPrefab = null;

	/// <summary>
	/// Set by SetSchoolInfo. RefreshAdjutantFrame reads its AdjutantSchool list to tell a slot the
	/// server holds from one picked only locally, and callbacks write confirmed results into it.
	/// </summary>
	stDominion							myDominion;
	stDominionData						myDominionData;

	/// <summary>
	/// Local slot records. OnClickAdjutantItem writes a uid here before any server call, so an
	/// entry can differ from myDominion.AdjutantSchool until the start request succeeds.
	/// </summary>
	stAdjutantSchool[]					adjutantSchool = new stAdjutantSchool[MAX_ADJUTANT_SCHOOL_SKILL_COUNT];

	stAdjutantSchoolWidget[]			adjSchoolWidgetArr = new stAdjutantSchoolWidget[MAX_ADJUTANT_SCHOOL_SKILL_COUNT];
	/// <summary>
	/// Filled in SetSchoolInfo and reset to empty after each completed server action, then copied
	/// into the slot's uid so the slot redraws as selectable.
	/// </summary>
	string[]							prevAdjutantUID = new string[MAX_ADJUTANT_SCHOOL_SKILL_COUNT];

	/// <summary>
	/// Adjutant shown in each slot, whether picked locally or resolved from the server's uid;
	/// equipAdjData holds its definition, which supplies the time and price group.
	/// </summary>
	stAdjutant[]						equipAdj = new stAdjutant[MAX_ADJUTANT_SCHOOL_SKILL_COUNT];
	stAdjutantData[]					equipAdjData = new stAdjutantData[MAX_ADJUTANT_SCHOOL_SKILL_COUNT];
	/// <summary>
	/// Card instance per slot, created and replaced only in RefreshAdjutantFrame's CHANGESKILL
	/// branch.
	/// </summary>
	NGUIAdjutantCard[]					selectAdjutantCard = new NGUIAdjutantCard[MAX_ADJUTANT_SCHOOL_SKILL_COUNT];

	NGUIDominionMainSchoolChangeSkillSelectAdjutant		selectAdjutant;
	NGUIMessageBox										completeImmediatlyMsgBox;

	/// <summary>
	/// Adjutant parsed from a finish or instant-finish response, consumed by AdjutantChangeSkill.
	/// </summary>
	stAdjutant											recvAdjutant;
	/// <summary>
	/// Ruby amount AdjutantChangeSkill deducts. The finish-now OK handler sets it; the normal
	/// finish path sets it to 0 so no ruby is spent.
	/// </summary>
	int													gem = 0;
	/// <summary>
	/// Slot being filled through the selection popup, or -1 when none. It must stay set from the
	/// empty-card click until the start callback has used it.
	/// </summary>
	int													ChangeSkillIndex = -1;

	// ----[Cancel]
	int cancelChangeIndex = -1;

	// ----[OpenSlot]
	int addSlotIndex = -1;

	// ----[ImmediatlyComplete]
	int immediatlyCompleteIndex = -1;

	// ----[Cancel]
	int cancelProcessIndex = -1;

	// ---- Input
	void Awake()
	{
		// Children that handle OnLocalize set their text once when the panel wakes;
		// DontRequireReceiver avoids errors when none do.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		// Each frame every slot's label and progress bar are rewritten from the clock.
		for(int i = 0; i < MAX_ADJUTANT_SCHOOL_SKILL_COUNT; i++)
		{
			UpdateChangeSkillTime(i);
		}

		// While the finish-now dialog is open, its price is recomputed each frame, so the shown
		// ruby cost falls as time passes.
		if(immediatlyCompleteIndex >= 0 && completeImmediatlyMsgBox != null)
		{
			// This span uses timeComplete without the 30-second margin that UpdateChangeSkillTime
			// adds.
			TimeSpan changeSkillLimitTime = adjutantSchool[immediatlyCompleteIndex].timeComplete.ToLocalTime()
				- DataManager.dtNow;
			// 방어
			if(changeSkillLimitTime.TotalSeconds <= 0)
			{
				// The dialog closes and the index clears when the change has already ended, so a
				// stale price can't be confirmed.
				OnClickCompleteImmeidatlyCancel();
				return;
			}

			int gem = GetChangeSkillImmediatlyPrice(changeSkillLimitTime);
			string contentMsg = string.Format(DataManager.TEXT("Surely want to change ability at once to use crystal or ruby?"), gem);
			completeImmediatlyMsgBox.SetText(contentMsg);
		}
	}
	// ---- Input

	public void SetSchoolInfo(stDominion myDominion, stDominionData myDominionData, stAdjutantSchool[] adjschool)
	{
		// adjschool must have at least MAX_ADJUTANT_SCHOOL_SKILL_COUNT entries, because the copy
		// loop below reads that many.
		this.myDominion = myDominion;
		this.myDominionData = myDominionData;

		DataManager.DebugLog("[SetSchoolInfo] myDominion = " + this.myDominion._id);
		DataManager.DebugLog("[SetSchoolInfo] myDominionData = " + this.myDominionData.m_Id);

		for(int i = 0; i < adjschool.Length; i++)
		{
			if(i < prevAdjutantUID.Length)
			{
				// Slot 0 always starts with an empty previous uid; later slots keep the server's
				// uid, which may be null for a locked slot.
				if (i==0)
				{
					prevAdjutantUID[i] = string.Empty;
				}
				else
				{
					prevAdjutantUID[i] = adjschool[i].uid;
				}
			}
		}

		for(int i = 0; i < adjutantSchool.Length; i++)
		{
			adjutantSchool[i] = adjschool[i];
		}

		// A slot with no uid, or whose adjutant isn't found, keeps whatever equipAdj and
		// equipAdjData entries it already had.
		for(int i = 0; i < adjutantSchool.Length; i++)
		{
			if(string.IsNullOrEmpty(adjutantSchool[i].uid))
				continue;
			if(!DataManager.GetAdjutant(adjutantSchool[i].uid, out equipAdj[i]))
				continue;
			DataManager.GetAdjutantData(equipAdj[i].strDefaultKey, out equipAdjData[i]);
		}

		// Widget references must exist before any frame is drawn, so SetupWidget runs before the
		// refresh loop.
		SetupWidget();

		for(int i = 0; i < MAX_ADJUTANT_SCHOOL_SKILL_COUNT; i++)
		{
			RefreshAdjutantFrame(i);
		}
	}

	void UpdateChangeSkillTime(int changeSkillIndex)
	{
		// 방어
		if(changeSkillIndex >= adjutantSchool.Length)
			return;

		// Only occupied slots tick. An empty uid or the literal text "null" marks an empty slot
		// here, the same as in RefreshAdjutantFrame.
		if(!string.IsNullOrEmpty (adjutantSchool[changeSkillIndex].uid) && adjutantSchool[changeSkillIndex].uid != "null")
		{
				// The change counts as ended 30 seconds after timeComplete in local time.
				// RefreshAdjutantFrame uses the same margin, so the two agree on when to show the
				// finish button.
				System.DateTime changeSkillCompleteTime = adjutantSchool[changeSkillIndex].timeComplete.ToLocalTime().AddSeconds(30);
				TimeSpan changeSkillLimitTime = changeSkillCompleteTime.Subtract(DataManager.dtNow);

				if (changeSkillLimitTime.TotalSeconds < 0)
				{
					changeSkillLimitTime = TimeSpan.Zero;
					// A change still drawn as running (its cancel button shown) has just ended: the
					// frame is drawn again once, so its finish button shows.
					if (adjSchoolWidgetArr[changeSkillIndex].cancelButton.gameObject.activeSelf)
						RefreshAdjutantFrame(changeSkillIndex);
				}
				
				// Shows hours, minutes and seconds of the clamped span. For example, 1 h 5 min 9 s
				// left prints as 01:05:09, and an ended change prints 00:00:00.
				string remainTimeStr = string.Format("{0:00}:{1:00}:{2:00}", Mathf.Abs(changeSkillLimitTime.Hours), Mathf.Abs(changeSkillLimitTime.Minutes), Mathf.Abs(changeSkillLimitTime.Seconds));
				int changeSkillTime = GetAdjutantChangeSkillTime(changeSkillIndex);

				// Fraction elapsed. With a 60-minute change time and 15 minutes left the bar reads
				// 1 - 15/60 = 0.75. When the time lookup returns int.MaxValue, the quotient is
				// near zero and the bar reads almost full.
				adjSchoolWidgetArr[changeSkillIndex].progressChangeSkill.value = 1f - (float)changeSkillLimitTime.TotalMinutes / changeSkillTime;
				adjSchoolWidgetArr[changeSkillIndex].remainTimeLabel.text = DataManager.TEXT("Remain Time") + " [ff6224]" + remainTimeStr + "[-]";
		}
	}

	/// <summary>
	/// The adjutant's requiredAbilityChangeTime is used as a 1-based group index into the
	/// configured time list.
	/// </summary>
	int GetAdjutantChangeSkillTime(int changeSkillIndex)
	{
		return GetAdjutantChangeSkillTimeFromETC((int)equipAdjData[changeSkillIndex].requiredAbilityChangeTime);
	}

	/// <summary>
	/// Returns the configured minutes for a 1-based group. With a list [30, 60, 120], group 2 gives
	/// 60. A group of zero or less, or one past the list's end, gives int.MaxValue.
	/// </summary>
	public static int GetAdjutantChangeSkillTimeFromETC(int groupID)
	{
		if(groupID <= 0)
			return int.MaxValue;
		List<int> timeList = DataManager.GetETC<int>("Dominion", "AbilityChangeRequireTime");
		if(groupID > timeList.Count)
			return int.MaxValue;
		return timeList[groupID - 1];
	}

	/// <summary>
	/// Same lookup on the cost list. The int.MaxValue fallback makes the gold check in
	/// OnClickChangeSkillOK fail for any smaller balance.
	/// </summary>
	public static int GetChangeSkillPriceFromETC(int groupID)
	{
		if(groupID <= 0)
			return int.MaxValue;
		List<int> moneyList = DataManager.GetETC<int>("Dominion", "AbilityChangeRequireCost");
		if(groupID > moneyList.Count)
			return int.MaxValue;
		return moneyList[groupID - 1];
	}

	/// <summary>
	/// Rounds up whole remaining minutes divided by the configured minutes per gem. With 95 min 40
	/// s left and 30 minutes per gem: 95 / 30 = 3.17, giving 4. Small negative spans give 0, and
	/// only a result below zero is forced to 1.
	/// </summary>
	public static int GetChangeSkillImmediatlyPrice(TimeSpan timeSpan)
	{
		int minute = (int)timeSpan.TotalMinutes;
		int needMinute = DataManager.GetETC("Dominion", "AbilityChangeRequireJewelCost");
		int gem = Mathf.CeilToInt((float)minute / (float)needMinute);
		if(gem < 0)
			gem = 1;
		return gem;
	}

	/// <summary>
	/// Each slot's widgets are looked up by child name, so a renamed child throws here. Every
	/// button's click handler receives that button's GameObject, which the handlers compare against
	/// each slot's button to find the index. EventDelegate.Set replaces existing handlers, so
	/// repeated calls don't stack them.
	/// </summary>
	public void SetupWidget()
	{
		for(int i = 0; i < MAX_ADJUTANT_SCHOOL_SKILL_COUNT; i++)
		{
			adjSchoolWidgetArr[i].adjutantSchoolWidget 			= adjutantSchoolContainer[i];
			adjSchoolWidgetArr[i].adjutantCardPlaceWidget 		= adjSchoolWidgetArr[i].adjutantSchoolWidget.transform.FindChild("UIAdjutantCardPlace").GetComponent<UIWidget>();

			adjSchoolWidgetArr[i].cardOverlayPanel 				= adjSchoolWidgetArr[i].adjutantSchoolWidget.transform.FindChild("PanelCardOverlay").GetComponent<UIPanel>();
			adjSchoolWidgetArr[i].overlayLabel 					= adjSchoolWidgetArr[i].cardOverlayPanel.transform.FindChild("LabelCardOverlay").GetComponent<UILabel>();
			adjSchoolWidgetArr[i].emptyCardBtn 					= adjSchoolWidgetArr[i].cardOverlayPanel.transform.FindChild("ButtonEmptyCard").GetComponent<UIButton>();
			adjSchoolWidgetArr[i].lockTexture 					= adjSchoolWidgetArr[i].cardOverlayPanel.transform.FindChild("TextureEmptyCardLock").GetComponent<UITexture>();

			adjSchoolWidgetArr[i].progressChangeSkill 			= adjSchoolWidgetArr[i].cardOverlayPanel.transform.FindChild("ProgressChangeSkill").GetComponent<UIProgressBar>();
			adjSchoolWidgetArr[i].progressBgTexture 			= adjSchoolWidgetArr[i].progressChangeSkill.transform.FindChild("TextureProgressBG").FindChild("TextureThumb").GetComponent<UITexture>();
			adjSchoolWidgetArr[i].releaseBtn =  adjSchoolWidgetArr[i].cardOverlayPanel.transform.FindChild("ButtonCardRelease").GetComponent<UIButton>();

			adjSchoolWidgetArr[i].remainTimeLabel 				= adjSchoolWidgetArr[i].progressChangeSkill.transform.FindChild("TextureProgressBG").FindChild("LabelProgress").GetComponent<UILabel>();
			adjSchoolWidgetArr[i].remainTimeLabel.text 			= string.Empty;

			adjSchoolWidgetArr[i].rubyPriceTexture 				= adjSchoolWidgetArr[i].adjutantSchoolWidget.transform.FindChild("TextureRubyPrice").GetComponent<UITexture>();
			adjSchoolWidgetArr[i].rubyPriceLabel 				= adjSchoolWidgetArr[i].rubyPriceTexture.transform.FindChild("LabelRubyPrice").GetComponent<UILabel>();
			adjSchoolWidgetArr[i].goldPriceTexture 				= adjSchoolWidgetArr[i].adjutantSchoolWidget.transform.FindChild("TextureGoldPrice").GetComponent<UITexture>();
			adjSchoolWidgetArr[i].goldPriceLabel 				= adjSchoolWidgetArr[i].goldPriceTexture.transform.FindChild("LabelGoldPrice").GetComponent<UILabel>();

			adjSchoolWidgetArr[i].completeImmeidateBtn 			= adjSchoolWidgetArr[i].adjutantSchoolWidget.transform.FindChild("ButtonCompleteImmeidate").GetComponent<UIButton>();
			adjSchoolWidgetArr[i].cancelButton 					= adjSchoolWidgetArr[i].adjutantSchoolWidget.transform.FindChild("ButtonCancel").GetComponent<UIButton>();
			adjSchoolWidgetArr[i].buyButton						= adjSchoolWidgetArr[i].adjutantSchoolWidget.transform.FindChild("BuyPanel").FindChild("ButtonBuy").GetComponent<UIButton>();
			adjSchoolWidgetArr[i].changeSkillCompleteBtn 		= adjSchoolWidgetArr[i].adjutantSchoolWidget.transform.FindChild("ButtonChangeSkillComplete").GetComponent<UIButton>();

			EventDelegate emptyCardEvent = new EventDelegate(this, "OnClickEmptyCard");
			// The handler's single GameObject parameter is bound to the clicked button itself.
			emptyCardEvent.parameters[0].obj = adjSchoolWidgetArr[i].emptyCardBtn.gameObject;
			EventDelegate.Set(adjSchoolWidgetArr[i].emptyCardBtn.onClick, emptyCardEvent);

			EventDelegate cardReleaseEvent = new EventDelegate(this, "OnClickCardRelease");
			cardReleaseEvent.parameters[0].obj = adjSchoolWidgetArr[i].releaseBtn.gameObject;
			EventDelegate.Set(adjSchoolWidgetArr[i].releaseBtn.onClick, cardReleaseEvent);

			EventDelegate completeImmeidateEvent = new EventDelegate(this, "OnClickCompleteImmediatly");
			completeImmeidateEvent.parameters[0].obj = adjSchoolWidgetArr[i].completeImmeidateBtn.gameObject;
			EventDelegate.Set(adjSchoolWidgetArr[i].completeImmeidateBtn.onClick, completeImmeidateEvent);

			EventDelegate cancelEvent = new EventDelegate(this, "OnClickCancel");
			cancelEvent.parameters[0].obj = adjSchoolWidgetArr[i].cancelButton.gameObject;
			EventDelegate.Set(adjSchoolWidgetArr[i].cancelButton.onClick, cancelEvent);

			EventDelegate buyEvent = new EventDelegate(this, "OnClickBuy");
			buyEvent.parameters[0].obj = adjSchoolWidgetArr[i].buyButton.gameObject;
			EventDelegate.Set(adjSchoolWidgetArr[i].buyButton.onClick, buyEvent);

			EventDelegate changeSkillCompleteEvent = new EventDelegate(this, "OnClickChangeSkillComplete");
			changeSkillCompleteEvent.parameters[0].obj = adjSchoolWidgetArr[i].changeSkillCompleteBtn.gameObject;
			EventDelegate.Set(adjSchoolWidgetArr[i].changeSkillCompleteBtn.onClick, changeSkillCompleteEvent);

			// Starts visible; RefreshAdjutantFrame then hides or shows it per state.
			adjSchoolWidgetArr[i].progressBgTexture.gameObject.SetActive(true);
		}
	}

	#region ACTION

	void OnClickEmptyCard(GameObject emptyBtnObj)
	{
		// The clicked button's slot index becomes ChangeSkillIndex, which the rest of the
		// selection flow and the start request read.
		if(emptyBtnObj == adjSchoolWidgetArr[0].emptyCardBtn.gameObject)
		{
			
			ChangeSkillIndex = 0;
			
		}
		else if(emptyBtnObj == adjSchoolWidgetArr[1].emptyCardBtn.gameObject)
		
		{	
			ChangeSkillIndex = 1;
		}
		else if(emptyBtnObj == adjSchoolWidgetArr[2].emptyCardBtn.gameObject)
		{
			ChangeSkillIndex = 2;
		}
		
		// The popup is created once and reused until OnCloseSelectAdjutant destroys it and clears
		// the field.
		if (selectAdjutant == null)
			selectAdjutant = NGUITools.AddChild(this.gameObject, selectAdjutantPrefab.gameObject).GetComponent<NGUIDominionMainSchoolChangeSkillSelectAdjutant>();
		// [info] 스킬변경 가능 조건 : 스택0, 보호가없는 캐릭터
		selectAdjutant.gameObject.SetActive(true);
		// Candidates must pass the state check with result 0, not be in custody, not be equipped,
		// and have a change skill. They also must not have school set to 1, which the start
		// callback sets, so an adjutant already changing is left out.
		ArrayList possibleChangeSkillAdj = new ArrayList();
		for(int i = 0; i < DataManager.myDominion.items.Count; i++)
		{
			stAdjutant adj = (stAdjutant)DataManager.myDominion.items[i];
			
			stAdjutantData adjData;
			if(!DataManager.GetAdjutantData(adj.strDefaultKey, out adjData))
				continue;
			
			
			if(DataManager.CheckAdjutantState(adj.strID, false) == 0 && adj.custody != 1 && DataManager.IsEquipedAdjutant(adj.strID) == false && adjData.changeSkillID != 0 && adj.school != 1)
			{
				possibleChangeSkillAdj.Add(adj);
			}
		}
		// The popup calls back into this panel: picking an item, pressing change, and closing.
		selectAdjutant.SetSelectAdjutantInfo(possibleChangeSkillAdj, OnClickAdjutantItem, OnClickChangeSkill, OnClickSelectAdjutantClose);
		if(possibleChangeSkillAdj.Count == 0)
			selectAdjutant.SetEmptyLabel(DataManager.TEXT("There is no possible adjutant to change ability"));
	}

	void OnCloseSelectAdjutant()
	{
		if(selectAdjutant != null)
		{
			// Clearing the field lets the next empty-card click build a fresh popup.
			NGUITools.DestroyImmediate(selectAdjutant.gameObject);
			selectAdjutant = null;
		}
	}

	void OnClickCompleteImmediatly(GameObject obj)
	{
		// Reset first so a click on an unmatched button can't reuse a previous slot index.
		immediatlyCompleteIndex = -1;
		if(obj == adjSchoolWidgetArr[0].completeImmeidateBtn.gameObject)
		{
			
			immediatlyCompleteIndex = 0;
			
		}
		else if(obj == adjSchoolWidgetArr[1].completeImmeidateBtn.gameObject)
		{
			
			immediatlyCompleteIndex = 1;
		}
		else if(obj == adjSchoolWidgetArr[2].completeImmeidateBtn.gameObject)
		{
			
			immediatlyCompleteIndex = 2;
		}
		
		if (immediatlyCompleteIndex < 0)
			return;
		// The price here uses timeComplete with no 30-second margin, the same as the live update
		// in Update.
		TimeSpan changeSkillLimitTime = adjutantSchool[immediatlyCompleteIndex].timeComplete.ToLocalTime()
			- DataManager.dtNow;
		int gem = GetChangeSkillImmediatlyPrice(changeSkillLimitTime);
		string titleStr = DataManager.TEXT("School");
		string contentStr = string.Format(DataManager.TEXT("Surely want to change ability at once to use crystal or ruby?"), gem);
		// Kept in a field so Update can rewrite its text each frame and the cancel handler can
		// close it.
		completeImmediatlyMsgBox = NGUIMessageBox.CreateMessageBox(titleStr, contentStr, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
		EventDelegate okEvent = new EventDelegate(this, "OnClickCompleteImmeidatlyOK");
		EventDelegate cancelEvent = new EventDelegate(this, "OnClickCompleteImmeidatlyCancel");
		// The cancel handler is registered in both the second and fourth event positions.
		completeImmediatlyMsgBox.registerEvent(okEvent, cancelEvent, null, cancelEvent);
	}

	void OnClickCompleteImmeidatlyOK()
	{
		TimeSpan changeSkillLimitTime = adjutantSchool[immediatlyCompleteIndex].timeComplete.ToLocalTime()
			- DataManager.dtNow;
		// The price is recomputed at confirm time and stored in gem, which AdjutantChangeSkill
		// deducts after the server succeeds.
		gem = GetChangeSkillImmediatlyPrice(changeSkillLimitTime);
		// Only the local ruby balance is checked before the request.
		if(!DataManager.myDominion.CheckRuby(gem))
		{
			string titleStr = DataManager.TEXT("School");
			string contentStr = string.Format(DataManager.TEXT("Not enough ruby."));
			NGUIMessageBox.CreateMessageBox(titleStr, contentStr, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			return;
		}

		NGUIWaitScreen.Begin();
		// The callback reads immediatlyCompleteIndex, so that field must not change while the
		// request is pending.
		MainController.dataMgr.SCV_ReqAdjutantSkillChangeInstantly(immediatlyCompleteIndex, ReqAdjutantChangeSkillInstantlyCallback);
	}

	void OnClickCompleteImmeidatlyCancel()
	{
		// Update also calls this when time runs out, which clears the index and stops the
		// per-frame price rewrite.
		completeImmediatlyMsgBox.Close();
		completeImmediatlyMsgBox = null;
		immediatlyCompleteIndex = -1;
	}

	void OnClickCancel(GameObject obj)
	{
		// The slot index is stored for OnClickCancelOK, since the confirm handler takes no
		// parameter.
		cancelChangeIndex = -1;
		if(obj == adjSchoolWidgetArr[0].cancelButton.gameObject)
		{
			
			cancelChangeIndex = 0;
			
		}
		else if(obj == adjSchoolWidgetArr[1].cancelButton.gameObject)
		{
			
			cancelChangeIndex = 1;
		}
		else if(obj == adjSchoolWidgetArr[2].cancelButton.gameObject)
		{
			
			cancelChangeIndex = 2;
		}
		
		if (cancelChangeIndex < 0)
			return;
		string titleStr = DataManager.TEXT("School");
		string contentMsg = DataManager.TEXT("Do you want to cancel ability change ?");
		// Only an OK handler is registered; declining leaves cancelChangeIndex set but sends
		// nothing.
		NGUIMessageBox discardMsgBox = NGUIMessageBox.CreateMessageBox(titleStr, contentMsg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
		EventDelegate okEvent = new EventDelegate(this, "OnClickCancelOK");
		discardMsgBox.registerEvent(okEvent, null, null, null);
	}

	void OnClickCancelOK()
	{
		// cancelProcessIndex receives this value and the cancel callback reads it.
		OnProcessAdjutantCancelChangeSkill(cancelChangeIndex);
	}

	void OnClickBuy(GameObject obj)
	{
		// addSlotIndex stays set until the open-slot callback succeeds and clears it.
		addSlotIndex = -1;
		if(obj == adjSchoolWidgetArr[0].buyButton.gameObject)
		{
			
			addSlotIndex = 0;
			
		}
		else if(obj == adjSchoolWidgetArr[1].buyButton.gameObject)
		{
			
			addSlotIndex = 1;
		}
		else if(obj == adjSchoolWidgetArr[2].buyButton.gameObject)
		{
			
			addSlotIndex = 2;
		}
		
		if (addSlotIndex < 0)
			return;
		
		// [info] 슬롯 구입
		string titleStr = DataManager.TEXT("School");
		string contentMsg = DataManager.TEXT("Do you want to buy added slot to use crystal or ruby?");
		NGUIMessageBox addSlotMsgBox = NGUIMessageBox.CreateMessageBox(titleStr, contentMsg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
		EventDelegate okEvent = new EventDelegate(this, "OnClickBuyOK");
		addSlotMsgBox.registerEvent(okEvent, null, null, null);
	}

	void OnClickBuyOK()
	{
		// The configured slot price is checked against the local ruby balance; the ruby is
		// deducted only in the callback after success.
		if(!DataManager.myDominion.CheckRuby(GetSchoolAdjutantBuyPrice()))
		{
			string titleStr = DataManager.TEXT("School");
			string contentStr = string.Format(DataManager.TEXT("Not enough ruby."));
			NGUIMessageBox.CreateMessageBox(titleStr, contentStr, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			return;
		}
		
		NGUIWaitScreen.Begin();
		MainController.dataMgr.SCV_OpenSlotDominionSchoolSkill(addSlotIndex, OpenSlotDominionSchoolSkillCallback);
	}

	void OnClickChangeSkill()
	{
		// [info] 스킬 변경
		string titleStr = string.Empty;
		string contentMsg = string.Empty;
		
		// Runs from the popup's change button for the slot in ChangeSkillIndex.
		if(!NGUIGameUtils.CheckAdjutantStateMessageBox(equipAdj[ChangeSkillIndex], DataManager.TEXT("School"), false))
			return ;
		// [info] 스킬 변경 조건 검토 완료
		if(ChangeSkillIndex < 0)
			return;
		// [info] 들어온 금액으로 구함
		int needMoney = GetChangeSkillPriceFromETC((int)equipAdjData[ChangeSkillIndex].requiredAbilityChangeTime);
		// The shown gold cost comes from the adjutant's group in the cost list.
		titleStr = DataManager.TEXT("School");
		contentMsg = string.Format(DataManager.TEXT("Changing cost is {0} gold, are you want to change?"), needMoney);
		NGUIMessageBox changeSkillBind = NGUIMessageBox.CreateMessageBox(titleStr, contentMsg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
		EventDelegate okEvent = new EventDelegate(this, "OnClickChangeSkillOK");
		changeSkillBind.registerEvent(okEvent, null, null, null);
	}

	void OnClickChangeSkillOK()
	{
		// The price is recomputed rather than carried over from the first dialog.
		int needMoney = GetChangeSkillPriceFromETC((int)equipAdjData[ChangeSkillIndex].requiredAbilityChangeTime);

		if(DataManager.myDominion.gold < needMoney)
		{
			string titleStr = DataManager.TEXT("School");
			string contentMsg = DataManager.TEXT("Not enough gold.");
			NGUIMessageBox.CreateMessageBox(titleStr, contentMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			return;
		}
		
		// [info] 바인드 메시지 띄움
		NGUIGameUtils.CreateBindsAdjutantMessageBox(equipAdj[ChangeSkillIndex].strID, new EventDelegate(new EventDelegate.Callback(OnProcessAdjutantStartChangeSkill)), DataManager.TEXT("The Adjutant wiil bound if change ability. Do you want to continue?"));
	}

	void OnClickSelectAdjutantClose()
	{
		// The popup's close path drops the local pick, so the slot redraws as selectable.
		equipAdj[ChangeSkillIndex].strID = string.Empty;
		adjutantSchool[ChangeSkillIndex].uid = string.Empty;
		RefreshAdjutantFrame(ChangeSkillIndex);
		ChangeSkillIndex = -1;
	}

	void OnClickChangeSkillComplete(GameObject obj)
	{
		// This button shows only once a server-held change has ended; finishing then costs no
		// ruby.
		int completeIndex = -1;
		if(obj == adjSchoolWidgetArr[0].changeSkillCompleteBtn.gameObject)
		{
			
			completeIndex = 0;
			
		}
		else if(obj == adjSchoolWidgetArr[1].changeSkillCompleteBtn.gameObject)
		{
			
			completeIndex = 1;
		}
		else if(obj == adjSchoolWidgetArr[2].changeSkillCompleteBtn.gameObject)
		{
			
			completeIndex = 2;
		}
		
		if (completeIndex < 0)
			return;
		
		OnProcessAdjutantFinishChangeSkill(completeIndex);
	}

	public void OnClickCardRelease(GameObject obj)
	{
		// Clears a pick that has not been started, without any server request.
		// RefreshAdjutantFrame shows the release button only for a slot with no server record.
		int releaseIndex = -1;
		
		if(obj == adjSchoolWidgetArr[0].releaseBtn.gameObject)
		{
			
			releaseIndex = 0;
			
		}
		else if(obj == adjSchoolWidgetArr[1].releaseBtn.gameObject)
		{
			
			releaseIndex = 1;
		}
		else if(obj == adjSchoolWidgetArr[2].releaseBtn.gameObject)
		{
			
			releaseIndex = 2;
		}
		
		if (releaseIndex < 0)
			return;
		
		equipAdj[releaseIndex].strID = string.Empty;
		adjutantSchool[releaseIndex].uid = string.Empty;
		RefreshAdjutantFrame(releaseIndex);
	}

	void OnClickAdjutantItem(NGUISelectAdjutantItem item)
	{
		// ToggleCheckOne reports whether the item is now the checked one. When it is, that
		// adjutant becomes the slot's pick.
		if(item.ToggleCheckOne(selectAdjutant.GetSelectAdjutantPanel()) && ChangeSkillIndex >= 0)
		{
			equipAdj[ChangeSkillIndex] = item.GetAdjutant();
			if(!DataManager.GetAdjutantData(equipAdj[ChangeSkillIndex].strDefaultKey, out equipAdjData[ChangeSkillIndex]))
				return;
			
			stSkillData skillData1;
			DataManager.GetSkillData((int)equipAdjData[ChangeSkillIndex].skillID, out skillData1);
			stSkillData skillData2;
            DataManager.GetSkillData((int)equipAdjData[ChangeSkillIndex].changeSkillID, out skillData2);
			
			// When schoolSkill is 0 the adjutant still has skillID and changes to changeSkillID.
			// Otherwise the two are swapped. Skill IDs of 0 are not shown.
			if(equipAdj[ChangeSkillIndex].schoolSkill == 0)
			{
				if(skillData1.nID != 0)
					selectAdjutant.SetCurrentSkillInfo(skillData1);
				if(skillData2.nID != 0)
					selectAdjutant.SetChangeSkillInfo(skillData2);
			}
			else
			{
				if(skillData2.nID != 0)
					selectAdjutant.SetCurrentSkillInfo(skillData2);
				if(skillData1.nID != 0)
					selectAdjutant.SetChangeSkillInfo(skillData1);
			}
			// Giving the slot a uid makes its next RefreshAdjutantFrame draw the CHANGESKILL
			// state, even though nothing has been sent to the server yet.
			adjutantSchool[ChangeSkillIndex].uid = equipAdj[ChangeSkillIndex].strID;
            selectAdjutant.SetChangeSkillButton( true, GetChangeSkillPriceFromETC((int)equipAdjData[ChangeSkillIndex].requiredAbilityChangeTime));
		}
		else
		{
			// Unchecking clears the slot's adjutant and the popup's skill panels.
			equipAdj[ChangeSkillIndex] = new stAdjutant();
			selectAdjutant.ClearSkillData();
		}
	}

	/// <summary>
	/// Closes one layer per call: the selection popup first, then any open card info, and only then
	/// the whole panel.
	/// </summary>
	public void OnClickClose(GameObject obj)
	{
		if(selectAdjutant != null)
		{
			OnCloseSelectAdjutant();
			return;
		}
		
		for(int i = 0; i < selectAdjutantCard.Length; i++)
		{
			if(selectAdjutantCard[i] == null)
			{
				continue;
			}
			if(selectAdjutantCard[i].GetActiveAdjutantInfo())
			{
				selectAdjutantCard[i].CloseStageAdjutantInfo();
				return;
			}
		}
		
		NGUITools.DestroyImmediate(this.gameObject);
	}
	#endregion

	/// <summary>
	/// Expects the list to hold the slot record then the slot index; a null list is ignored. The
	/// casts throw if the types differ.
	/// </summary>
	void StartAdjutantChangeSkill(List<object> param)
	{
		if(param == null)
			return;
		

		stAdjutantSchool refAS;
		refAS = (stAdjutantSchool)param[0];
		int i = (int)param[1];
		adjutantSchool[i] = refAS;
		RefreshAdjutantFrame(i);
	}

	/// <summary>
	/// Chooses the state from the slot's uid. Slot 0 without a uid gets SELECT_ADJUTANT. Slot 1
	/// with an empty string also gets SELECT_ADJUTANT, while a null uid or the text "null" gets
	/// BUY_SLOT. Any real uid gets CHANGESKILL. Indexes out of range are ignored.
	/// </summary>
	void RefreshAdjutantFrame(int refreshIndex)
	{
		if(refreshIndex < 0)
			return;
		if(refreshIndex >= adjutantSchool.Length)
			return;
		
		EAdjutantFrameState state = EAdjutantFrameState.CHANGESKILL;
		
		if(string.IsNullOrEmpty(adjutantSchool[refreshIndex].uid) || adjutantSchool[refreshIndex].uid == "null")
		{
			if (refreshIndex == 0)
			{
				state = EAdjutantFrameState.SELECT_ADJUTANT;
			}
			else if (refreshIndex == 1)
			{
				if (adjutantSchool[refreshIndex].uid != null && adjutantSchool[refreshIndex].uid == string.Empty)
				{
					state = EAdjutantFrameState.SELECT_ADJUTANT;
				}
				else
				{
					state = EAdjutantFrameState.BUY_SLOT;
				}
			}

		}
		
		if(state == EAdjutantFrameState.SELECT_ADJUTANT)
		{
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].adjutantCardPlaceWidget.gameObject, false);
			
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].emptyCardBtn.gameObject, true);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].lockTexture.gameObject, false);
			
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].progressChangeSkill.gameObject, true);
			adjSchoolWidgetArr[refreshIndex].progressChangeSkill.value = 0f;
			
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].rubyPriceTexture.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].goldPriceTexture.gameObject, false);

			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].completeImmeidateBtn.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].cancelButton.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].buyButton.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].changeSkillCompleteBtn.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].releaseBtn.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].progressBgTexture.gameObject, false);

			// The empty card's collider is enabled so the card takes clicks here; BUY_SLOT
			// disables it so only the buy button responds.
			Collider emptyCardCollider = adjSchoolWidgetArr[refreshIndex].emptyCardBtn.GetComponent<Collider>();
			if(emptyCardCollider != null)
			{
				emptyCardCollider.enabled = true;
			}
			
			adjSchoolWidgetArr[refreshIndex].remainTimeLabel.text = string.Empty;
			adjSchoolWidgetArr[refreshIndex].overlayLabel.text = DataManager.TEXT("Select the adjutant to change ability");
			adjSchoolWidgetArr[refreshIndex].rubyPriceLabel.text = string.Empty;
			adjSchoolWidgetArr[refreshIndex].goldPriceLabel.text = string.Empty;
		}
		else if(state == EAdjutantFrameState.BUY_SLOT)
		{
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].adjutantCardPlaceWidget.gameObject, false);
			
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].emptyCardBtn.gameObject, true);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].lockTexture.gameObject, true);
			
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].progressChangeSkill.gameObject, true);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].progressBgTexture.gameObject, false);
			
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].rubyPriceTexture.gameObject, true);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].goldPriceTexture.gameObject, false);
			
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].completeImmeidateBtn.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].cancelButton.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].buyButton.gameObject, true);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].changeSkillCompleteBtn.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].releaseBtn.gameObject, false);

			Collider emptyCardCollider = adjSchoolWidgetArr[refreshIndex].emptyCardBtn.GetComponent<Collider>();
			if(emptyCardCollider != null)
			{
				emptyCardCollider.enabled = false;
			}

			adjSchoolWidgetArr[refreshIndex].remainTimeLabel.text = string.Empty;
			adjSchoolWidgetArr[refreshIndex].overlayLabel.text = string.Empty;
			// Formatted with group separators, for example 1500 shows as "1,500" under an English
			// culture.
			adjSchoolWidgetArr[refreshIndex].rubyPriceLabel.text = string.Format("{0:n0}", GetSchoolAdjutantBuyPrice());
			adjSchoolWidgetArr[refreshIndex].goldPriceLabel.text = string.Empty;
		}
		else if(state == EAdjutantFrameState.CHANGESKILL)
		{
			// The card is rebuilt on every refresh, and the old one is destroyed first so each
			// slot holds at most one.
			if(selectAdjutantCard[refreshIndex] != null)
			{
				NGUITools.DestroyImmediate(selectAdjutantCard[refreshIndex].gameObject);
				selectAdjutantCard[refreshIndex] = null;
			}
			
			selectAdjutantCard[refreshIndex] = NGUITools.AddChild(adjSchoolWidgetArr[refreshIndex].adjutantCardPlaceWidget.gameObject, adjutantCardPrefab.gameObject).GetComponent<NGUIAdjutantCard>();
			selectAdjutantCard[refreshIndex].SetInfo(equipAdj[refreshIndex], true, false);
			selectAdjutantCard[refreshIndex].SetDepth(10);

			// The same 30-second margin as UpdateChangeSkillTime, so the running and ended states
			// switch together.
			System.DateTime changeSkillCompleteTime = adjutantSchool[refreshIndex].timeComplete.ToLocalTime().AddSeconds(30);
			TimeSpan changeSkillLimitTime = changeSkillCompleteTime.Subtract(DataManager.dtNow);
			// True while the change is still running. It turns false once the remaining time goes
			// negative.
			bool timeOver = true;// 진행중인 simgt활성화용 true
			if(changeSkillLimitTime.TotalSeconds < 0)
				timeOver = false;
			
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].progressBgTexture.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].adjutantCardPlaceWidget.gameObject, true);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].emptyCardBtn.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].lockTexture.gameObject, false);
			
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].progressChangeSkill.gameObject, true);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].progressBgTexture.gameObject, false);
			
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].rubyPriceTexture.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].goldPriceTexture.gameObject, false);
			
			// Finish-now and cancel are offered only while the change is running.
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].completeImmeidateBtn.gameObject, timeOver && true);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].cancelButton.gameObject, timeOver && true);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].buyButton.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].changeSkillCompleteBtn.gameObject, false);
			NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].releaseBtn.gameObject, false);
			
			// Tells a server-held change from a local pick. An ended server change gets the finish
			// button. A local pick with no server record and a past timeComplete gets the release
			// button and the gold price to start.
			bool bExistAdjSchool = (!string.IsNullOrEmpty(myDominion.AdjutantSchool[refreshIndex].uid) && myDominion.AdjutantSchool[refreshIndex].uid != "null");
			if(bExistAdjSchool && !timeOver)
			{
				NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].changeSkillCompleteBtn.gameObject, true);
			}
			else if(!bExistAdjSchool && !timeOver)
			{
				NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].changeSkillCompleteBtn.gameObject, false);
				NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].progressBgTexture.gameObject, false);
				NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].releaseBtn.gameObject, true);
				NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].goldPriceTexture.gameObject, true);
				
				int price = GetChangeSkillPriceFromETC((int)equipAdjData[refreshIndex].requiredAbilityChangeTime);
				adjSchoolWidgetArr[refreshIndex].goldPriceLabel.text = string.Format("{0:n0}", price);
			}

			adjSchoolWidgetArr[refreshIndex].remainTimeLabel.text = string.Empty;
			adjSchoolWidgetArr[refreshIndex].overlayLabel.text = string.Empty;
			adjSchoolWidgetArr[refreshIndex].rubyPriceLabel.text = string.Empty;
			// The running state shows the progress bar and ticks once now, so the label isn't
			// blank until the next Update.
			if(timeOver)
			{
				adjSchoolWidgetArr[refreshIndex].overlayLabel.text = DataManager.TEXT("Changing Ability...");
				adjSchoolWidgetArr[refreshIndex].rubyPriceLabel.text = string.Empty;
				NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].progressChangeSkill.gameObject, true);
				NGUITools.SetActive(adjSchoolWidgetArr[refreshIndex].progressBgTexture.gameObject, true);
				UpdateChangeSkillTime(refreshIndex);
			}
		}
	}

	public int GetSchoolAdjutantBuyPrice()
	{
		// Configured ruby price for unlocking a slot, used for both the label and the balance
		// check.
		int price = DataManager.GetETC("Dominion", "SchoolCashSlot");
		return price;
	}

	#region NETWORK
	void OnProcessAdjutantFinishChangeSkill(int idx)
	{
		// Reuses immediatlyCompleteIndex, which AdjutantChangeSkill reads. gem is set to 0 so the
		// shared success path deducts no ruby.
		immediatlyCompleteIndex = idx;
		gem = 0;
		NGUIWaitScreen.Begin();
		MainController.dataMgr.SCV_ReqAdjutantFinishSkillChange(immediatlyCompleteIndex, AdjutantFinishChangeSkillCallback);
	}

	/// <summary>
	/// Ends the wait screen before checking anything, so every outcome releases the UI. On a
	/// connection error it only logs. int.Parse throws if "result" is missing or not numeric, and
	/// the preset 1 is always overwritten.
	/// </summary>
	void AdjutantFinishChangeSkillCallback(WWWProxy conn)
	{
		NGUIWaitScreen.End();

		if(conn.error != null)
		{
			DataManager.DebugLog("<color=red>AdjutantFinishChangeSkillCallback : Cannot Connect to Server</color>");
			return;
		}
		
		if(conn.isDone)
		{
			DataManager.DebugLog("AdjutantFinishChangeSkillCallback : " + conn.text);
			
			JSONNode jsonNode = JSON.Parse(conn.text);
			int nValue	= 1;// fail
			
			nValue = int.Parse((string)jsonNode["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode data = jsonNode["data"];
				
				recvAdjutant = new stAdjutant();
				recvAdjutant.ParseSCV(data);					
				recvAdjutant.isAttribute = true;
				// The bar is reset before AdjutantChangeSkill clears and redraws the slot.
				adjSchoolWidgetArr[immediatlyCompleteIndex].progressChangeSkill.value = 0f;
				adjSchoolWidgetArr[immediatlyCompleteIndex].progressBgTexture.gameObject.SetActive(false);
				AdjutantChangeSkill();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
			}
		}
	}
	
	void OnProcessAdjutantCancelChangeSkill(int idx)
	{
		// Stored for the callback, which clears the slot at this index.
		cancelProcessIndex = idx;
		NGUIWaitScreen.Begin();
		MainController.dataMgr.SCV_ReqAdjutantCancelSkillChange(cancelProcessIndex, AdjutantCancelChangeSkillCallback);
	}
	
	/// <summary>
	/// On success, the adjutant named in "data" gets school set to 0, so it passes the selection
	/// filter again. Both slot copies are then cleared.
	/// </summary>
	void AdjutantCancelChangeSkillCallback(WWWProxy conn)
	{
		NGUIWaitScreen.End();
		
		if(conn.error != null)
		{
			DataManager.DebugLog("<color=red>AdjutantCancelChangeSkillCallback : Cannot Connect to Server</color>");
			return;
		}
		
		if(conn.isDone)
		{
			DataManager.DebugLog("AdjutantCancelChangeSkillCallback : " + conn.text);
			
			JSONNode jsonNode = JSON.Parse(conn.text);
			int nValue	= 1;// fail
			
			nValue = int.Parse((string)jsonNode["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode data = jsonNode["data"];
				if(data != null)
				{
					string adjUID = (string)data["_id"];
					stAdjutant refAdj;
					if(DataManager.GetAdjutant(adjUID, out refAdj))
					{
						refAdj.school = 0;
						DataManager.SetAdjutant(refAdj.strID, refAdj);
					}
				}

				// A new record has a null uid, which would draw slot 1 as BUY_SLOT. Setting the
				// uid to the empty prevAdjutantUID makes the slot draw as SELECT_ADJUTANT.
				myDominion.AdjutantSchool[cancelProcessIndex] = new stAdjutantSchool();
				adjutantSchool[cancelProcessIndex] = new stAdjutantSchool();
				equipAdj[cancelProcessIndex] = new stAdjutant();
				prevAdjutantUID[cancelProcessIndex] = string.Empty;
				adjutantSchool[cancelProcessIndex].uid = prevAdjutantUID[cancelProcessIndex];
				RefreshAdjutantFrame(cancelProcessIndex);

				// Progress is reset after the redraw, because the redraw may have turned the
				// background on.
				adjSchoolWidgetArr[cancelProcessIndex].progressChangeSkill.value = 0f;
				adjSchoolWidgetArr[cancelProcessIndex].progressBgTexture.gameObject.SetActive(false);
				cancelProcessIndex = -1;
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
			}
				
		}
	}
	
	/// <summary>
	/// On success the slot's uid becomes an empty string in both copies, so RefreshAdjutantFrame
	/// draws it as selectable instead of locked.
	/// </summary>
	void OpenSlotDominionSchoolSkillCallback(WWWProxy conn)
	{
		NGUIWaitScreen.End();
		
		if(conn.error != null)
		{
			DataManager.DebugLog("<color=red>OpenSlotDominionSchoolSkillCallback : Cannot Connect to Server</color>");
			return;
		}
		
		if(conn.isDone)
		{
			DataManager.DebugLog("OpenSlotDominionSchoolSkillCallback : " + conn.text);
			
			JSONNode jsonNode = JSON.Parse(conn.text);
			int nValue	= 1;// fail
			
			nValue = int.Parse((string)jsonNode["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				myDominion.AdjutantSchool[addSlotIndex] = new stAdjutantSchool();
				myDominion.AdjutantSchool[addSlotIndex].uid = string.Empty;
				adjutantSchool[addSlotIndex] = new stAdjutantSchool();
				adjutantSchool[addSlotIndex].uid = string.Empty;
				equipAdj[addSlotIndex] = new stAdjutant();
				prevAdjutantUID[addSlotIndex] = string.Empty;
				adjutantSchool[addSlotIndex].uid = prevAdjutantUID[addSlotIndex];
				RefreshAdjutantFrame(addSlotIndex);
				addSlotIndex = -1;
				
				// Ruby is deducted locally only after the server confirms, then the top bar and
				// the money shown are refreshed.
				DataManager.myDominion.UseRuby(GetSchoolAdjutantBuyPrice());
				if(NGUITopContainer.ms_cInstance != null)
				{
					NGUITopContainer.ms_cInstance.Refresh();
				}
				MainController.dataMgr.RefreshUserMoney();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
			}
		}
	}
	
	/// <summary>
	/// The same success path as the normal finish, with gem holding the ruby price set at confirm
	/// time; the user's money is refreshed afterwards.
	/// </summary>
	void ReqAdjutantChangeSkillInstantlyCallback(WWWProxy conn)
	{
		NGUIWaitScreen.End();
		
		if(conn.error != null)
		{
			DataManager.DebugLog("<color=red>ReqAdjutantChangeSkillInstantlyCallback : Cannot Connect to Server</color>");
			return;
		}
		
		if(conn.isDone)
		{
			DataManager.DebugLog("ReqAdjutantChangeSkillInstantlyCallback : " + conn.text);
			
			JSONNode jsonNode = JSON.Parse(conn.text);
			int nValue	= 1;// fail
			
			nValue = int.Parse((string)jsonNode["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode data = jsonNode["data"];

				recvAdjutant = new stAdjutant();
				recvAdjutant.ParseSCV(data);					
				recvAdjutant.isAttribute = true;
				
				adjSchoolWidgetArr[immediatlyCompleteIndex].progressChangeSkill.value = 0f;
				adjSchoolWidgetArr[immediatlyCompleteIndex].progressBgTexture.gameObject.SetActive(false);
				AdjutantChangeSkill();
				MainController.dataMgr.RefreshUserMoney();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
			}
		}
	}
	
	/// <summary>
	/// Shared by the normal and instant finish. It needs recvAdjutant and immediatlyCompleteIndex
	/// set, and clears both index and gem at the end.
	/// </summary>
	void AdjutantChangeSkill()
	{
		DataManager.SetAdjutant(recvAdjutant.strID, recvAdjutant);
		string titleStr = DataManager.TEXT("School");
		string contentStr = DataManager.TEXT("Change Succeed");
		NGUIMessageBox.CreateMessageBox(titleStr, contentStr, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
		// 스킬 교체완료. 내가 가진 딱지 스킬 변경
		myDominion.AdjutantSchool[immediatlyCompleteIndex] = new stAdjutantSchool();
		adjutantSchool[immediatlyCompleteIndex] = new stAdjutantSchool();
		equipAdj[immediatlyCompleteIndex] = new stAdjutant();
		prevAdjutantUID[immediatlyCompleteIndex] = string.Empty;
		// The empty uid makes the redraw show SELECT_ADJUTANT, the same as the cancel callback.
		adjutantSchool[immediatlyCompleteIndex].uid = prevAdjutantUID[immediatlyCompleteIndex];
		RefreshAdjutantFrame(immediatlyCompleteIndex);
		stAdjutant activeAdj;
		// The stored adjutant is read back so its school flag returns to 0 and it can be selected
		// again.
		if(DataManager.GetAdjutant(recvAdjutant.strID, out activeAdj))
		{
			activeAdj.school = 0;
			activeAdj.isAttribute = true;
			DataManager.SetAdjutant(activeAdj.strID, activeAdj);
		}
		// Deducts the instant-finish price; gem is 0 on the normal finish path.
		DataManager.myDominion.UseRuby(gem);
		SendMessageUpwards("RefreshTopContainer");

		adjSchoolWidgetArr[immediatlyCompleteIndex].progressChangeSkill.value = 0f;
		adjSchoolWidgetArr[immediatlyCompleteIndex].progressBgTexture.gameObject.SetActive(false);
		immediatlyCompleteIndex = -1;
		gem = 0;
	}

	void OnProcessAdjutantStartChangeSkill()
	{
		NGUIWaitScreen.Begin();
		// Sends the picked adjutant's id with the slot index; the callback still reads
		// ChangeSkillIndex.
		MainController.dataMgr.SCV_ReqAdjutantStartSkillChange(equipAdj[ChangeSkillIndex].strID, ChangeSkillIndex, AdjutantStartChangeSkillCallback);
	}

	/// <summary>
	/// On success the slot record is built from the server data, and the adjutant is marked with
	/// school 1 so the selection list leaves it out. Gold is reduced and the slot starts its
	/// countdown, then ChangeSkillIndex is cleared and the popup closed.
	/// </summary>
	void AdjutantStartChangeSkillCallback(WWWProxy conn)
	{
		NGUIWaitScreen.End();

		if(conn.error != null)
		{
			DataManager.DebugLog("<color=red>AdjutantStartChangeSkillCallback : Cannot Connect to Server</color>");
			return;
		}
		
		if(conn.isDone)
		{
			DataManager.DebugLog("AdjutantStartChangeSkillCallback : " + conn.text);
			
			JSONNode jsonNode = JSON.Parse(conn.text);
			int nValue	= 1;// fail
			
			nValue = int.Parse((string)jsonNode["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode data = jsonNode["data"];
				stAdjutantSchool refAS;
				refAS = new stAdjutantSchool();
				refAS.uid = data["adjutantUID"].Value;
				refAS.iPrice = data["Price"].AsInt;
				// DateTime.Parse throws on an unreadable value. A string without an offset parses
				// as unspecified kind, which ToLocalTime later treats as UTC.
				refAS.timeComplete = System.DateTime.Parse((string)data["timeComplete"]);
				
				stAdjutant recv;
				if(DataManager.GetAdjutant(refAS.uid, out recv))
				{
					recv.school = 1;
					recv.isAttribute = true;
					DataManager.SetAdjutant(recv.strID, recv);
				}
				
				// Deducts the price the server reports, not the configured price shown in the
				// dialog.
				DataManager.myDominion.gold -= refAS.iPrice;
				SendMessageUpwards("RefreshTopContainer");
				
				List<object> refAS_param = new List<object>();
				refAS_param.Add(refAS);
				refAS_param.Add(ChangeSkillIndex);
				StartAdjutantChangeSkill(refAS_param); // 스킬변경 시작
				// Once myDominion holds the record, RefreshAdjutantFrame treats the slot as
				// server-held and draws the running state.
				myDominion.AdjutantSchool[ChangeSkillIndex] = refAS;
				adjSchoolWidgetArr[ChangeSkillIndex].progressBgTexture.gameObject.SetActive(true);
				RefreshAdjutantFrame(ChangeSkillIndex);
				ChangeSkillIndex = -1;
				
				OnCloseSelectAdjutant();
				
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
			}
		}
	}
	#endregion

	#region HELP
	public void OnClickHelpBtn()
	{
		// The parent's help handler receives the text "CHANGESKILL" to pick the help page.
		SendMessageUpwards("OnClickDominionHelpBtn", "CHANGESKILL");
	}
	#endregion
}
