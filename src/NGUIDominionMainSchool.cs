/*
 * Drives a three-slot adjutant reinforcement screen. Each slot shows a locked, buyable, empty or
 * occupied frame, and an occupied frame can start, cancel, finish or instantly finish a timed stat
 * reinforcement through server requests. SetSchoolInfo must be called first: it caches the
 * dominion, copies the slot records, resolves each slot's adjutant and data, finds the widgets
 * through SetupWidget and draws every frame with RefreshAdjutantFrame. Button handlers find their
 * slot by comparing the clicked GameObject with each frame's button, store that index in a field,
 * and open a confirmation box whose OK handler sends a request through MainController.dataMgr. The
 * JSON callbacks update the local slot arrays, the myDominion.AdjutantSchool mirror and the
 * adjutant records in DataManager, then redraw the frame, while Update ticks each slot's
 * countdown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;

/// <summary>
/// Slot indices 0 to 2 address the same position in every per-slot array below, so a slot's record,
/// adjutant, adjutant data, card and widgets must be kept in step.
/// </summary>
public class NGUIDominionMainSchool : MonoBehaviour {

	/// <summary>
	/// Number of school slots; the click handlers compare against slots 0, 1 and 2 explicitly, so
	/// changing this value also means extending those comparisons.
	/// </summary>
	const int SCHOOL_MAX_FRAME	= 3;

	public GameObject adjutantCardPrefab;
	public GameObject selectAdjutantPrefab;

	public UIWidget	uiDescContainer;
	public UIWidget	uiDecContainer;

	/// <summary>
	/// Dominion passed to SetSchoolInfo. Its AdjutantSchool entries are written on start, buy,
	/// cancel and finish, RefreshAdjutantFrame reads them to tell a reinforcement known to the
	/// server from an adjutant only placed on this screen, and its first adjutant UID decides
	/// whether slot 2 unlocks.
	/// </summary>
	stDominion		myDominion;
	stDominionData	myDominionData;

	public enum EReinforceType
	{
		NONE,
		STR,
		LDS,
		POL,
		INT,
	};

	/// <summary>
	/// Adjutant picker popup, created on the first empty-card click and reused until
	/// OnCloseSelectAdjutant destroys it.
	/// </summary>
	NGUIDominionMainAdjutant	uiSelectAdjutant = null;

	/// <summary>
	/// Slot containers assigned in the inspector; SetupWidget finds every child widget beneath them
	/// by name.
	/// </summary>
	public UIWidget[]			adjutantSchoolContainer = new UIWidget[SCHOOL_MAX_FRAME];
	/// <summary>
	/// Per-slot school record; a uid that is null, empty or the text "null" means no adjutant
	/// occupies the slot, and both RefreshAdjutantFrame and UpdateReinforceTime test for all three
	/// forms.
	/// </summary>
	stAdjutantSchool[]			adjutantSchoolInfo = new stAdjutantSchool[SCHOOL_MAX_FRAME];
	/// <summary>
	/// Widget references per slot, filled by SetupWidget; no frame can be drawn before that has
	/// run.
	/// </summary>
	stAdjutantSchoolWidget[]	adjutantSchoolWidget = new stAdjutantSchoolWidget[SCHOOL_MAX_FRAME];
	/// <summary>
	/// Slot uid source: SetSchoolInfo stores an empty string for slot 0 and the incoming uid for
	/// the others, and each reset empties the entry before copying it into adjutantSchoolInfo,
	/// which keeps slot 1 selectable instead of returning it to the buy state.
	/// </summary>
	string[]					adjutantSlot = new string[SCHOOL_MAX_FRAME];
	/// <summary>
	/// Adjutant shown in each slot, set from DataManager in SetSchoolInfo or from the picker; the
	/// reinforce paths read its stat totals to tell a first reinforcement from a repeat one.
	/// </summary>
	stAdjutant[]				adjutantForSchool = new stAdjutant[SCHOOL_MAX_FRAME];
	/// <summary>
	/// Static data for the slot's adjutant; its effectCount and grade feed the reinforce time and
	/// the gold price.
	/// </summary>
	stAdjutantData[]			adjutantDataForSchool = new stAdjutantData[SCHOOL_MAX_FRAME];
	/// <summary>
	/// Card object placed in a frame's card place; RefreshAdjutantFrame destroys and recreates it
	/// on each REINFORCE redraw.
	/// </summary>
	NGUIAdjutantCard[]			adjutantCard = new NGUIAdjutantCard[SCHOOL_MAX_FRAME];

	/// <summary>
	/// These fields carry a slot index from a click to its confirmation handler and server
	/// callback; -1 means nothing is pending.
	/// </summary>
	int selectAdjutantFrameIndex		= -1;
	int selectAdjutantFrameCancelIndex	= -1;
	int selectAdjutantFrameBuyIndex		= -1;
	/// <summary>
	/// Shared by the instant-complete and the normal finish flow; AdjutantForce,
	/// OnClickAdjutantReinforceOK and the rollback callback reset the slot it names and then set it
	/// back to -1.
	/// </summary>
	int selectAdjutantCompleteNowIndex	= -1;
	/// <summary>
	/// Slot index waiting for the cancel reply.
	/// </summary>
	int indexAdjutantReinforce			= -1;
	int selectAdjutantReinforceIndex	= -1;
	
	
	
	/// <summary>
	/// Sends OnLocalize to this object and its children so their labels translate, and hides the
	/// stat comparison panel until a repeat reinforcement finishes.
	/// </summary>
	void Awake()
	{
		BroadcastMessage ("OnLocalize", SendMessageOptions.DontRequireReceiver);
		uiReinForcePanel.gameObject.SetActive(false);
		
	}
	/// <summary>
	/// Runs every frame: refreshes each slot's countdown, then keeps an open instant-complete box
	/// in step with the remaining time.
	/// </summary>
	void Update () {
		
		for(int index = 0; index < SCHOOL_MAX_FRAME; index++)
		{
			UpdateReinforceTime (index);
		}
		
		// The index alone is not enough here: a normal finish also sets it, but only
		// OnClickCompleteImmediatly sets the box field.
		if(	selectAdjutantCompleteNowIndex >= 0 &&
			uiMessageBoxComplete != null)
		{
			// The instant price uses the raw completion time, without the 30-second margin the
			// countdown adds.
			TimeSpan interval = adjutantSchoolInfo [selectAdjutantCompleteNowIndex].timeComplete.ToLocalTime() - DataManager.serverTime;
			if (interval.TotalSeconds <= 0) 
			{
				// Once the completion time passes, the box is closed and the index cleared.
				OnClickCompleteImmeidatlyCancel();
			}
			else
			{
				// Rewritten each frame so the quoted price falls as time passes; with a setting of
				// 30 minutes per ruby, 95 minutes left shows 4 and 59 minutes left shows 2.
				int price = GetReinforceImmediatlyPrice(interval);
				string desc = string.Format (DataManager.TEXT("Are you sure want to complete the reinforcement immediately by {0} ruby?"), price);
				uiMessageBoxComplete.SetText(desc);
			}
		}
	}
	/// <summary>
	/// Loads the screen. schoolAdjutantInfo needs at least SCHOOL_MAX_FRAME entries, because the
	/// copy loop reads that many from it; extra entries are ignored.
	/// </summary>
	public void SetSchoolInfo( stDominion dominion, stDominionData dominionData,  stAdjutantSchool[] schoolAdjutantInfo)
	{
		myDominion = dominion;
		myDominionData = dominionData;

		DataManager.DebugLog ("[SetSchoolInfo] myDominion = " + myDominion._id);
		DataManager.DebugLog ("[SetSchoolInfo] myDominionData = " + myDominionData.m_Id);


		for(int i=0; i<schoolAdjutantInfo.Length; i++)
		{
			if(i < adjutantSlot.Length)
			{
				// Slot 0 takes no incoming uid into adjutantSlot; it is stored empty.
				if(i == 0)
				{
					adjutantSlot[i] = string.Empty;
				}
				else
				{
					adjutantSlot[i] = schoolAdjutantInfo[i].uid;
				}
			}
		}
		
		for(int i = 0; i < adjutantSchoolInfo.Length; i++)
		{
			adjutantSchoolInfo[i] = schoolAdjutantInfo[i];
		}

		// info
		for(int i = 0; i < adjutantSchoolInfo.Length; i++)
		{
			// An empty slot keeps whatever adjutant was cached for it before.
			if(string.IsNullOrEmpty(adjutantSchoolInfo[i].uid))
			{
				continue;
			}
			
			if(DataManager.GetAdjutant(adjutantSchoolInfo[i].uid, out adjutantForSchool[i]) == false)
			{
				continue;
			}

			// Static data is keyed by the adjutant's default key, not by its uid.
			DataManager.GetAdjutantData(adjutantForSchool[i].strDefaultKey, out adjutantDataForSchool[i]);
		}

		// desc
		RefreshDesc ();

		// setup widget
		SetupWidget();
		
		// Frames are drawn only after SetupWidget has found the widgets, since
		// RefreshAdjutantFrame writes to them.
		for(int index = 0; index < SCHOOL_MAX_FRAME; index++)
		{
			RefreshAdjutantFrame(index);
		}

	}

	// desc
	void RefreshDesc()
	{
		// Shows uiDescContainer only when no slot resolves to both an adjutant and its data, and
		// shows uiDecContainer whenever the slot array is non-empty.
		bool existAdjutant = false;
		
		if(adjutantSchoolInfo.Length == 0)
		{
			uiDecContainer.gameObject.SetActive(false);
		}
		else
		{
			uiDecContainer.gameObject.SetActive(true);
		}

		
		for(int i = 0; i < adjutantSchoolInfo.Length; i++)
		{
			if(string.IsNullOrEmpty(adjutantSchoolInfo[i].uid))
			{
				continue;
			}
			
			stAdjutant _adjutant;
			if(DataManager.GetAdjutant(adjutantSchoolInfo[i].uid, out _adjutant) == false)
			{
				continue;
			}
			
			stAdjutantData _data;
			// The data lookup uses the cached adjutantForSchool entry of the same slot, not the
			// _adjutant fetched just above.
			if(DataManager.GetAdjutantData(adjutantForSchool[i].strDefaultKey, out _data) == false)
			{
				continue;
			}

			existAdjutant = true;
		}
		
		// Example: with slots 0 and 2 empty and slot 1 holding a known adjutant, existAdjutant
		// becomes true and the description is hidden.
		NGUITools.SetActive(uiDescContainer.gameObject, existAdjutant == true ? false : true);
	}

	/// <summary>
	/// Draws one slot's countdown label and progress bar. Slots without an adjutant are left
	/// untouched, and the stored completion time is moved 30 seconds later before being compared
	/// with DataManager.serverTime.
	/// </summary>
	void UpdateReinforceTime (int SchoolSlotIndex)
	{
		if(SchoolSlotIndex >= this.adjutantSchoolInfo.Length)
		{
			return;
		}

		if(!string.IsNullOrEmpty(adjutantSchoolInfo[SchoolSlotIndex].uid) && adjutantSchoolInfo[SchoolSlotIndex].uid != "null")
		{
			System.DateTime adjutantReinforceTimeComplete = adjutantSchoolInfo[SchoolSlotIndex].timeComplete.ToLocalTime().AddSeconds(30);
			
			TimeSpan span = adjutantReinforceTimeComplete.Subtract(DataManager.serverTime);
			
			// Once the span itself has gone negative the countdown stops at zero.
			if (span.TotalSeconds < 0) 
			{
				// for Inst Complete
				span = TimeSpan.Zero;
				
				// When a running countdown reaches zero, the instant-complete and cancel buttons
				// give way to the finish button; the activeSelf check makes this swap happen once
				// rather than every frame.
				if(adjutantSchoolWidget[SchoolSlotIndex].completeImmediatelyButton.gameObject.activeSelf)
				{
					NGUITools.SetActive(adjutantSchoolWidget[SchoolSlotIndex].completeImmediatelyButton.gameObject, false);
					NGUITools.SetActive(adjutantSchoolWidget[SchoolSlotIndex].reinforceCompleteButton.gameObject, true);					
					NGUITools.SetActive(adjutantSchoolWidget[SchoolSlotIndex].cancelButton.gameObject, false);	
				}
			}
			
			// Uses the Hours, Minutes and Seconds components, so a span of a day or more shows
			// only the hours past whole days; 25 h 3 min shows 01:03:00.
			string timer = string.Format ("{0:00}:{1:00}:{2:00}", Mathf.Abs (span.Hours), Mathf.Abs (span.Minutes), Mathf.Abs (span.Seconds));	
			
			int maxReinforceTime = GetAdjutantReinforceTime (SchoolSlotIndex);
					
			// Fraction done = 1 - remaining minutes / total minutes; 80 minutes left of a
			// 320-minute reinforcement gives 0.75, and a span clamped to zero gives 1.
			adjutantSchoolWidget [SchoolSlotIndex].progressReinforce.value = 1f - (float)span.TotalMinutes / (float)(maxReinforceTime); 
			adjutantSchoolWidget [SchoolSlotIndex].progressLabel.text = (DataManager.TEXT ("Remain Time") + " [ff6224]" + timer + "[-]");
		}

	}
	
	/// <summary>
	/// Feeds the slot's effect count, grade and promotion flag into the static formula.
	/// </summary>
	int GetAdjutantReinforceTime(int index)
	{
		return GetAdjutantReinforceTime ((int)adjutantDataForSchool [index].effectCount, (int)adjutantDataForSchool [index].grade, (int)adjutantForSchool [index].isPromotion);
	}
	
	public static int GetAdjutantReinforceTime (int CountAdjutantEffect,int Rank ,int LVL)
	{
		// Minutes = effects × 120 + (rank + 1) × 20 × effects; 2 effects at rank 1 give 240 + 80 =
		// 320.
		return (int)(CountAdjutantEffect * 120 + (Rank + 1) * 20 * (CountAdjutantEffect));
	}
	
	public static int GetReinforcePrice(int CountAdjutantEffect, int Rank, int lvl)
	{
		// A rank equal to DataManager.IntMax is replaced by DataManager.intMaxRank before the time
		// is computed.
		if(Rank == DataManager.IntMax)
			Rank = DataManager.intMaxRank;
		int reinforceTime = GetAdjutantReinforceTime(CountAdjutantEffect, Rank, lvl);
		
		// Gold = reinforce minutes × the SchoolReinforcePerMinute setting; 320 minutes with a
		// setting of 10 costs 3,200.
		int costandTime = DataManager.GetETC("Dominion", "SchoolReinforcePerMinute");
		return reinforceTime * costandTime;
	}
	
	
	public static int GetReinforceImmediatlyPrice(System.TimeSpan span)
	{
		// Remaining minutes are truncated, divided by the SchoolPromptlyCompletion setting and
		// rounded up, so each started block costs one ruby; 95 minutes at 30 per ruby gives
		// ceil(3.17) = 4.
		int totalMinutes = (int)(span.TotalMinutes);
		int costandMinutes = DataManager.GetETC("Dominion", "SchoolPromptlyCompletion");
		int price = (Mathf.CeilToInt((float)totalMinutes / (float)costandMinutes));
		
		// Only a result below zero is raised to 1. A span under one minute truncates to 0 minutes
		// and prices at 0, and so does a negative span shorter than one block; -45 minutes at 30
		// gives ceil(-1.5) = -1, raised to 1.
		if(price < 0)
		{
			price = 1;
		}
		
		return price;
	}

	/// <summary>
	/// Finds each slot's widgets by child name under its container and binds every button to its
	/// handler, so renaming a child in the prefab breaks the lookup for that widget.
	/// EventDelegate.Set replaces a button's onClick list, so repeated calls from SetSchoolInfo do
	/// not stack handlers.
	/// </summary>
	public void SetupWidget()
	{
		for(int index = 0; index < SCHOOL_MAX_FRAME; index++)
		{
			adjutantSchoolWidget[index].container = adjutantSchoolContainer[index];
			adjutantSchoolWidget[index].cardPlace = adjutantSchoolWidget[index].container.transform.FindChild("UIAdjutantCardPlace").GetComponent<UIWidget>();
			adjutantSchoolWidget[index].overlayPanel = adjutantSchoolWidget[index].container.transform.FindChild("PanelCardOverlay").GetComponent<UIPanel>();
			adjutantSchoolWidget[index].overlayLabel = adjutantSchoolWidget[index].overlayPanel.transform.FindChild("LabelCardOverlay").GetComponent<UILabel>();
			adjutantSchoolWidget[index].emptyCardButton = adjutantSchoolWidget[index].overlayPanel.transform.FindChild("ButtonEmptyCard").GetComponent<UIButton>();
			adjutantSchoolWidget[index].emptyCardLock = adjutantSchoolWidget[index].overlayPanel.transform.FindChild("TextureEmptyCardLock").GetComponent<UITexture>();
			adjutantSchoolWidget[index].progressReinforce = adjutantSchoolWidget[index].overlayPanel.transform.FindChild("ProgressReinforce").GetComponent<UIProgressBar>();
			adjutantSchoolWidget[index].progressThumb = adjutantSchoolWidget[index].progressReinforce.transform.FindChild("TextureProgressBG").FindChild("TextureThumb").GetComponent<UITexture>();
			adjutantSchoolWidget[index].releaseButton = adjutantSchoolWidget[index].overlayPanel.transform.FindChild("ButtonCardRelease").GetComponent<UIButton>();
			adjutantSchoolWidget[index].progressLabel = adjutantSchoolWidget[index].progressReinforce.transform.FindChild("TextureProgressBG").FindChild("LabelProgress").GetComponent<UILabel>();
			// Cleared here so no countdown text shows before a frame is drawn.
			adjutantSchoolWidget[index].progressLabel.text = string.Empty;
			adjutantSchoolWidget[index].rubyPrice = adjutantSchoolWidget[index].container.transform.FindChild("TextureRubyPrice").GetComponent<UITexture>();
			adjutantSchoolWidget[index].rubyPriceLabel = adjutantSchoolWidget[index].rubyPrice.transform.FindChild("LabelRubyPrice").GetComponent<UILabel>();
			adjutantSchoolWidget[index].goldPrice = adjutantSchoolWidget[index].container.transform.FindChild("TextureGoldPrice").GetComponent<UITexture>();
			adjutantSchoolWidget[index].goldPriceLabel = adjutantSchoolWidget[index].goldPrice.transform.FindChild("LabelGoldPrice").GetComponent<UILabel>();
			adjutantSchoolWidget[index].completeImmediatelyButton = adjutantSchoolWidget[index].container.transform.FindChild("ButtonCompleteImmeidate").GetComponent<UIButton>();
			adjutantSchoolWidget[index].cancelButton = adjutantSchoolWidget[index].container.transform.FindChild("ButtonCancel").GetComponent<UIButton>();
			adjutantSchoolWidget[index].buyButton = adjutantSchoolWidget[index].container.transform.FindChild("BuyPanel").FindChild("ButtonBuy").GetComponent<UIButton>();
			adjutantSchoolWidget[index].reinforceButton = adjutantSchoolWidget[index].container.transform.FindChild("ButtonReinforce").GetComponent<UIButton>();
			adjutantSchoolWidget[index].reinforceCompleteButton = adjutantSchoolWidget[index].container.transform.FindChild("ButtonReinforceComplete").GetComponent<UIButton>();
			adjutantSchoolWidget[index].reinforceLabel = adjutantSchoolWidget[index].reinforceButton.transform.FindChild("LabelReinforce").GetComponent<UILabel>();
			
			// add event delegate
			EventDelegate emptyCardDelegate = new EventDelegate(this, "OnClickEmptyCard");
			// Each delegate's single parameter is the button itself, which is how a shared handler
			// learns which slot was clicked.
			emptyCardDelegate.parameters[0].obj = adjutantSchoolWidget[index].emptyCardButton.gameObject;
			EventDelegate.Set(adjutantSchoolWidget[index].emptyCardButton.onClick, emptyCardDelegate);
			EventDelegate releaseDelegate = new EventDelegate(this, "OnClickCardRelease");
			releaseDelegate.parameters[0].obj = adjutantSchoolWidget[index].releaseButton.gameObject;
			EventDelegate.Set(adjutantSchoolWidget[index].releaseButton.onClick, releaseDelegate);
			EventDelegate completeImmediatelyDelegate = new EventDelegate(this, "OnClickCompleteImmediatly");
			completeImmediatelyDelegate.parameters[0].obj = adjutantSchoolWidget[index].completeImmediatelyButton.gameObject;			
			EventDelegate.Set(adjutantSchoolWidget[index].completeImmediatelyButton.onClick, completeImmediatelyDelegate);
			EventDelegate completeCancelDelegate = new EventDelegate(this, "OnClickCancel");
			completeCancelDelegate.parameters[0].obj = adjutantSchoolWidget[index].cancelButton.gameObject;										
			EventDelegate.Set(adjutantSchoolWidget[index].cancelButton.onClick, completeCancelDelegate);				
			EventDelegate buyDelegate = new EventDelegate(this, "OnClickBuy");
			buyDelegate.parameters[0].obj = adjutantSchoolWidget[index].buyButton.gameObject;					
			EventDelegate.Set(adjutantSchoolWidget[index].buyButton.onClick, buyDelegate);
			EventDelegate reinforceDelegate = new EventDelegate(this, "OnClickReinforce");
			reinforceDelegate.parameters[0].obj = adjutantSchoolWidget[index].reinforceButton.gameObject;					
			EventDelegate.Set(adjutantSchoolWidget[index].reinforceButton.onClick, reinforceDelegate);	
			EventDelegate reinforceCompleteDelegate = new EventDelegate(this, "OnClickReinforceComplete");
			reinforceCompleteDelegate.parameters[0].obj = adjutantSchoolWidget[index].reinforceCompleteButton.gameObject;					
			EventDelegate.Set(adjutantSchoolWidget[index].reinforceCompleteButton.onClick, reinforceCompleteDelegate);	
				
			// The thumb is switched on here; RefreshAdjutantFrame then shows or hides it per slot
			// state.
			adjutantSchoolWidget[index].progressThumb.gameObject.SetActive(true);
			
		}
	}
	
	// empty card click
	void OnClickEmptyCard(GameObject go)
	{
		
		// Maps the clicked button to its slot; the picker callback later reads this index.
		if(go == adjutantSchoolWidget[0].emptyCardButton.gameObject)
		{
			selectAdjutantFrameIndex = 0;
		}
		else if(go == adjutantSchoolWidget[1].emptyCardButton.gameObject)
		{
			selectAdjutantFrameIndex = 1;
		}
		else if(go == adjutantSchoolWidget[2].emptyCardButton.gameObject)
		{
			selectAdjutantFrameIndex = 2;
		}

		// process show info
		if(uiSelectAdjutant == null)
		{
			// Created once as a child of this screen and kept until OnCloseSelectAdjutant destroys
			// it.
			GameObject adjutant = NGUITools.AddChild(gameObject, selectAdjutantPrefab.gameObject);
			uiSelectAdjutant = adjutant.GetComponent<NGUIDominionMainAdjutant>();
		}
		
		uiSelectAdjutant.gameObject.SetActive(true);

		ArrayList allAdjutant = new ArrayList();
		// Builds the candidate list from all of the player's adjutants.
		for(var i = 0; i < DataManager.myGameInfo.m_listAdjutant.Count; i++)
		{
			stAdjutant adjutant = (stAdjutant)DataManager.myGameInfo.m_listAdjutant[i];

			int state = (int)DataManager.CheckAdjutantState(adjutant.strID, false);
			// Only adjutants in state 0, not in lock state 1, not equipped and with isPromotion
			// other than 1 are offered; the start callback sets isPromotion to 1 and the finish
			// and cancel paths set it back to 0, so an adjutant in training is left out.
			if(state == 0
			   && (int)adjutant.lockState != 1
			   && DataManager.IsEquipedAdjutant(adjutant.strID) == false
			   && (int)adjutant.isPromotion != 1
			)
			{
				allAdjutant.Add(adjutant);
			}
		}

		// OnClickAdjutantItem is handed in as the item click callback, and the list is sorted by
		// LDS.
		uiSelectAdjutant.SetSelectAdjutantInfo(allAdjutant, new NGUISelectAdjutantItemData.OnAdjutantItemClick(OnClickAdjutantItem), NGUIDominionMainAdjutant.EButtonTtype.NONE,  new stDominionLand(), NGUIDominionMainAdjutant.ESortType.LDS);
		uiSelectAdjutant.SetReinforceUI ();
		// An empty list still opens the picker, showing a message instead of items.
		if(allAdjutant.Count == 0)
		{
			uiSelectAdjutant.SetEmptyLabel(DataManager.TEXT("No reinforce adjutant list."));
		}
		
		// caption
		string caption = DataManager.TEXT("School");
		uiSelectAdjutant.SetCaption(caption);
	}
	
	/// <summary>
	/// Destroys the picker at once and clears the reference so the next empty-card click builds a
	/// new one.
	/// </summary>
	void OnCloseSelectAdjutant()
	{
		if(uiSelectAdjutant != null)
		{
			NGUITools.DestroyImmediate(uiSelectAdjutant.gameObject);
			uiSelectAdjutant = null;
		}
	}
	
	/// <summary>
	/// Comparison panel for a repeat reinforcement; AdjutantReinForce fills the labels and shows
	/// it, and the accept or rollback handlers hide it.
	/// </summary>
	public UIPanel			uiReinForcePanel;
	public UILabel 		Reinforce_title;
	public UILabel 		Reinforce_text;
	public UILabel		Reinforce_Text_0;
	public UILabel		Reinforce_Text_1;
	public UILabel		Reinforce_Text_2;
	public UILabel		Reinforce_Text_3;
	/// <summary>
	/// AdjutantReinForce writes the previous stats into Reinforce_Text_4 and the new stats into
	/// Reinforce_Text_5.
	/// </summary>
	public UILabel		Reinforce_Text_4;
	public UILabel		Reinforce_Text_5;
	
	/// <summary>
	/// Instant-complete confirmation box; OnClickCompleteImmediatly sets it and
	/// OnClickCompleteImmeidatlyCancel clears it, and while it is set Update refreshes its price
	/// and closes it once the time runs out.
	/// </summary>
	NGUIMessageBox uiMessageBoxComplete = null;
	/// <summary>
	/// Adjutant as returned by the server after a finish or a rollback.
	/// </summary>
	stAdjutant adjutantReinforcedNow;
	/// <summary>
	/// Local copy of the slot's adjutant taken before the finish result is applied; its stat totals
	/// choose between the direct result box and the comparison panel, and its ID is sent for a
	/// rollback.
	/// </summary>
	stAdjutant nextAdjutant;

	/// <summary>
	/// Resolves the slot, prices the remaining time and opens a yes/no box, keeping its reference
	/// in uiMessageBoxComplete for Update.
	/// </summary>
	void OnClickCompleteImmediatly(GameObject go)
	{
		selectAdjutantCompleteNowIndex = -1;
		if (go == adjutantSchoolWidget [0].completeImmediatelyButton.gameObject) {
			selectAdjutantCompleteNowIndex = 0;		
		} else if (go == adjutantSchoolWidget [1].completeImmediatelyButton.gameObject) {
			selectAdjutantCompleteNowIndex = 1;
		} else if (go == adjutantSchoolWidget [2].completeImmediatelyButton.gameObject) {
			selectAdjutantCompleteNowIndex = 2;
		} else {
			selectAdjutantCompleteNowIndex = -1;		
			return;
		}
		
		TimeSpan interval = adjutantSchoolInfo [selectAdjutantCompleteNowIndex].timeComplete.ToLocalTime() - DataManager.serverTime;
		
		int price = GetReinforceImmediatlyPrice(interval);
		string title = DataManager.TEXT("School");
		string desc = string.Format (DataManager.TEXT("Are you sure want to complete the reinforcement immediately by {0} ruby?"), price);
		uiMessageBoxComplete = NGUIMessageBox.CreateMessageBox (title, desc, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		EventDelegate yes = new EventDelegate (this, "OnClickCompleteImmeidatlyOK");
		EventDelegate no = new EventDelegate (this, "OnClickCompleteImmeidatlyCancel");

		// OnClickCompleteImmeidatlyCancel, registered here as the no delegate, closes the box and
		// clears the index.
		uiMessageBoxComplete.registerEvent (yes, no, null, no);
	}

	void OnClickCompleteImmeidatlyOK()
	{
		TimeSpan interval = adjutantSchoolInfo [selectAdjutantCompleteNowIndex].timeComplete.ToLocalTime() - DataManager.serverTime;
		
		// The price is recomputed at the moment of confirming and kept in
		// ratingRubyForCompleteImmediately; it is deducted locally only once the finish result has
		// been applied.
		ratingRubyForCompleteImmediately = GetReinforceImmediatlyPrice(interval);

		// A failed ruby check shows a notice and sends no request.
		if (DataManager.myGameInfo.CheckRuby (ratingRubyForCompleteImmediately) == false) {
			string title = DataManager.TEXT("School");
			string desc = string.Format (DataManager.TEXT("Not enough ruby."));
			NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox (title, desc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}

		// The wait screen started here is ended at the top of the callback.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqAdjutantReinforceInstantly(selectAdjutantCompleteNowIndex, ReqAdjutantReinforceInstantlyCallback);
	}
	
	
	/// <summary>
	/// Closes the box and clears both the reference and the slot index; uiMessageBoxComplete must
	/// be non-null when this runs.
	/// </summary>
	void OnClickCompleteImmeidatlyCancel()
	{
		uiMessageBoxComplete.Close (null);
		uiMessageBoxComplete = null;
		selectAdjutantCompleteNowIndex = -1;
	}


	/// <summary>
	/// Same pattern as the other slot buttons: find the slot, store it, then ask for confirmation;
	/// an unknown sender clears the index and returns.
	/// </summary>
	void OnClickCancel(GameObject go)
	{
		selectAdjutantFrameCancelIndex = -1;
		
		if(go == adjutantSchoolWidget[0].cancelButton.gameObject)
		{
			selectAdjutantFrameCancelIndex = 0;
		}
		else if(go == adjutantSchoolWidget[1].cancelButton.gameObject)
		{
			selectAdjutantFrameCancelIndex = 1;
		}
		else if(go == adjutantSchoolWidget[2].cancelButton.gameObject)
		{
			selectAdjutantFrameCancelIndex = 2;
		}
		else
		{
			selectAdjutantFrameCancelIndex = -1;
			
			return;
		}
		
		string title = DataManager.TEXT("School");
		string desc = DataManager.TEXT("Are you sure want to cancel adjutant reinforcement?");
		
		NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox (title, desc, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		msgBox.registerEvent(new EventDelegate(this, "OnClickCancelOK"), null);		
	}
	
	/// <summary>
	/// Sends the cancel for the slot stored by OnClickCancel.
	/// </summary>
	void OnClickCancelOK()
	{
		OnProcessAdjutantCancelReinforce ((int)selectAdjutantFrameCancelIndex);
	}

	void OnClickBuy(GameObject go)
	{
		selectAdjutantFrameBuyIndex = -1;
		
		if(go == adjutantSchoolWidget[0].buyButton.gameObject)
		{
			selectAdjutantFrameBuyIndex = 0;
		}
		else if(go == adjutantSchoolWidget[1].buyButton.gameObject)
		{
			selectAdjutantFrameBuyIndex = 1;
		}
		else if(go == adjutantSchoolWidget[2].buyButton.gameObject)
		{
			selectAdjutantFrameBuyIndex = 2;
		}
		else
		{
			selectAdjutantFrameBuyIndex = -1;
			
			return;
		}
		
		string title = DataManager.TEXT("School");
		string desc = DataManager.TEXT("Are you sure want to buy adjutant reinforcement slot?");
		
		NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox (title, desc, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		msgBox.registerEvent(new EventDelegate(this, "OnClickBuyOK"), null);		
	}
	
	/// <summary>
	/// Checks the ruby price from the SchoolCashSlot setting before sending the request; the rubies
	/// are deducted locally only after the server confirms.
	/// </summary>
	void OnClickBuyOK()
	{
		if(DataManager.myGameInfo.CheckRuby (GetSchoolAdjutantBuyPrice() ) == false)
		{
			string title = DataManager.TEXT("School");
			string desc = string.Format (DataManager.TEXT("Not enough ruby."));
			NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox (title, desc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		
		
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_OpenSlotDominionSchool((int)selectAdjutantFrameBuyIndex, OpenSlotDominionSchoolCallback);
	}
	
	
	
	/// <summary>
	/// Offers to start a reinforcement for an adjutant placed in the slot, quoting the gold price
	/// and warning when existing stats will be replaced.
	/// </summary>
	void OnClickReinforce(GameObject go)
	{
		selectAdjutantReinforceIndex = -1;
		if(go == adjutantSchoolWidget[0].reinforceButton.gameObject)
		{
			selectAdjutantReinforceIndex = 0;
		}
		else if(go == adjutantSchoolWidget[1].reinforceButton.gameObject)
		{
			selectAdjutantReinforceIndex = 1;
		}
		else if(go == adjutantSchoolWidget[2].reinforceButton.gameObject)
		{
			selectAdjutantReinforceIndex = 2;
		}
		else
		{
			selectAdjutantReinforceIndex = -1;
			
			return;
		}
		
		string title = DataManager.TEXT("School");
		int gold = GetReinforcePrice((int)adjutantDataForSchool [(int)selectAdjutantReinforceIndex].effectCount, (int)adjutantDataForSchool [(int)selectAdjutantReinforceIndex].grade, (int)adjutantForSchool [(int)selectAdjutantReinforceIndex].isPromotion);		
		string desc = DataManager.TEXT("Are you sure you want to reinforce to {0} gold?");
		desc = string.Format(desc, gold);
		
// 이미 강화 되어있다면 덮어씌우는 경고 문구 추가
		if((int)adjutantForSchool [(int)selectAdjutantReinforceIndex].iTotalFOR > 0 ||
		   (int)adjutantForSchool [(int)selectAdjutantReinforceIndex].iTotalLDS > 0 ||
		   (int)adjutantForSchool [(int)selectAdjutantReinforceIndex].iTotalINT > 0)
		{
			desc  = desc + "\n" + DataManager.TEXT("(Existing stats will overwrite.)");
		}
		
		NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox (title, desc, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		msgBox.registerEvent(new EventDelegate(this, "OnClickReinforceOK"), null);		
	}
	
	/// <summary>
	/// The gold check uses the client-side price, but the amount later deducted is the Price field
	/// of the server's reply.
	/// </summary>
	void OnClickReinforceOK()
	{		
		int gold = GetReinforcePrice((int)adjutantDataForSchool [(int)selectAdjutantReinforceIndex].effectCount, (int)adjutantDataForSchool [(int)selectAdjutantReinforceIndex].grade, (int)adjutantForSchool [(int)selectAdjutantReinforceIndex].isPromotion);

		if(DataManager.myGameInfo.gold < gold)
		{
			string title = DataManager.TEXT("School");
			string desc = DataManager.TEXT("Not enough gold.");
			NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox (title, desc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}

		// The request is sent only after a further confirmation about the adjutant becoming bound;
		// OnProcessAdjutantStartReinforce is passed as the action to continue with.
		NGUIGameUtils.CreateBindsAdjutantMessageBox(adjutantForSchool[(int)selectAdjutantReinforceIndex].strID, new EventDelegate(OnProcessAdjutantStartReinforce), DataManager.TEXT("The Adjutant is binds when reinforce. Do you want to continue?"));

	}

	/// <summary>
	/// Sends a normal finish for the slot whose finish button was pressed, with no confirmation
	/// box.
	/// </summary>
	void OnClickReinforceComplete(GameObject go)
	{
		int index = -1;
		
		if(go == adjutantSchoolWidget[0].reinforceCompleteButton.gameObject)
		{
			index = 0;
		}
		else if(go == adjutantSchoolWidget[1].reinforceCompleteButton.gameObject)
		{
			index = 1;
		}
		else if(go == adjutantSchoolWidget[2].reinforceCompleteButton.gameObject)
		{
			index = 2;
		}
		else
		{
			return;
		}
		
		OnProcessAdjutantFinishReinforce((int)index);
	}

	/// <summary>
	/// Takes a locally placed adjutant back out of the slot without any server request; clearing
	/// the uid sends the frame back to the empty state for that index.
	/// </summary>
	public void OnClickCardRelease(GameObject go)
	{
		int index = -1;
		
		if(go == adjutantSchoolWidget[0].releaseButton.gameObject)
		{
			index = 0;
		}
		else if(go == adjutantSchoolWidget[1].releaseButton.gameObject)
		{
			index = 1;
		}
		else if(go == adjutantSchoolWidget[2].releaseButton.gameObject)
		{
			index = 2;
		}
		else
		{
			return;
		}
		
		adjutantForSchool[index].strID = string.Empty;
		adjutantSchoolInfo[index].uid = string.Empty;

		RefreshAdjutantFrame((int)index);
		
		// desc
		RefreshDesc ();
	}

	// slection adjutant item callback
	void OnClickAdjutantItem(NGUISelectAdjutantItem adjutantItem)
	{
		// Ignores item clicks when no slot was chosen.
		if(selectAdjutantFrameIndex < 0)
		{
			return;
		}

		if (NGUIGameUtils.CheckAdjutantStateMessageBox (adjutantItem.GetAdjutant (), DataManager.TEXT("School"), false) == false) {
			return;
		}

		// Rejects an adjutant that already sits in any of the three slots, compared by strID.
		for(var i = 0; i < adjutantForSchool.Length; i++)
		{
			if(adjutantForSchool[i].strID == adjutantItem.GetAdjutant().strID)
			{
				string title = DataManager.TEXT("School");
				string desc = DataManager.TEXT("Already exist same adjutant name.");
				NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox (title, desc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
				return;
			}
		}
		
		adjutantForSchool[selectAdjutantFrameIndex] = adjutantItem.GetAdjutant();
		// If the adjutant's data is missing, the method returns after adjutantForSchool was
		// already overwritten but before the uid is set, so the frame is not redrawn and the
		// picker stays open.
		if(DataManager.GetAdjutantData(adjutantForSchool[selectAdjutantFrameIndex].strDefaultKey, out adjutantDataForSchool[selectAdjutantFrameIndex]) == false)
		{
			return;
		}

		// Setting the uid puts the frame into the REINFORCE state; with no server record and an
		// elapsed completion time, the frame shows the reinforce, release and gold price widgets.
		adjutantSchoolInfo[selectAdjutantFrameIndex].uid = adjutantForSchool[selectAdjutantFrameIndex].strID;

		RefreshAdjutantFrame(selectAdjutantFrameIndex);
		
		// The index is cleared before the picker closes, so later item clicks are ignored until
		// another empty card is pressed.
		selectAdjutantFrameIndex = -1;
		
		OnCloseSelectAdjutant();
		
		// desc
		RefreshDesc ();
	}
	
	// close click
	public void OnClickClose(GameObject go)
	{
		// Back handling: if any slot card has its info view open, only that view is closed;
		// otherwise the whole screen is destroyed.
		for(int i = 0; i < adjutantCard.Length; i++)
		{
			if(adjutantCard[i] == null)
			{
				continue;
			}
			
			if(adjutantCard[i].GetActiveAdjutantInfo() == true)
			{
				adjutantCard[i].CloseStageAdjutantInfo();
				
				return;
			}
		}
		
		NGUITools.DestroyImmediate(gameObject);
	}
	
	
	// start reinforce
	void StartAdjutantReinforce(List<object> param)
	{
		// Expects the list built by AdjutantStartReinforceCallback, with the new slot record at 0
		// and the slot index at 1; a null list does nothing.
		if(param == null)
		{
			return;
		}
		
		// Both entries are unboxed with direct casts, so the order and types of the list must
		// match exactly.
		stAdjutantSchool _info = (stAdjutantSchool)param[0];
		int _index = (int)param[1];
		
		// add
		adjutantSchoolInfo[_index] = _info;
		
		// refresh
		RefreshAdjutantFrame((int)_index);
	}
	
	
	// populate
	private enum EAdjutantFrameState
	{
		/// <summary>
		/// Frame states chosen by RefreshAdjutantFrame: an open empty slot, a slot bought with
		/// rubies, a slot locked until the dominion's first adjutant has the school effect, and an
		/// occupied slot.
		/// </summary>
		SELECT_ADJUTANT,
		BUY_SLOT,
		PASSIVE_LOCK,
		REINFORCE,
	};
	
	/// <summary>
	/// References to one frame's widgets. As a struct it is changed only through
	/// adjutantSchoolWidget[index]; assigning to a copy held in a local would leave the array
	/// unchanged.
	/// </summary>
	private struct stAdjutantSchoolWidget
	{
		public UIWidget		container;
		public UIWidget		cardPlace;
		public UIPanel		overlayPanel;
		public UILabel		overlayLabel;
		public UIButton		emptyCardButton;
		public UITexture	emptyCardLock;
		public UIProgressBar	progressReinforce;
		public UITexture	progressThumb;
		public UILabel		progressLabel;
		public UITexture	rubyPrice;
		public UILabel		rubyPriceLabel;
		public UITexture	goldPrice;
		public UILabel		goldPriceLabel;
		public UILabel		reinforceLabel;
		public UIButton		completeImmediatelyButton;
		public UIButton		cancelButton;
		public UIButton		buyButton;
		public UIButton		reinforceButton;
		public UIButton		reinforceCompleteButton;
		public UIButton		releaseButton;
	}
	
	/// <summary>
	/// Redraws one frame from the slot record, returning silently for an index out of range. The
	/// state is decided first, then each branch sets the visibility of every widget it uses.
	/// </summary>
	private void RefreshAdjutantFrame(int index)
	{
		if(index < 0)
		{
			return;
		}
		
		if(index >= adjutantSchoolInfo.Length)
		{
			return;
		}
		
		// info
		EAdjutantFrameState _state = EAdjutantFrameState.REINFORCE;
		// An occupied slot is REINFORCE; an empty one is decided by its index.
		if(string.IsNullOrEmpty(adjutantSchoolInfo[index].uid) == true || adjutantSchoolInfo[index].uid == "null")
		{
			if(index == 0)
			{
				_state = EAdjutantFrameState.SELECT_ADJUTANT;
			}
			else if(index == 1)
			{
				// Slot 1 is open only when its uid is exactly an empty string; a null or "null"
				// uid marks it unbought. Buying and every reset store an empty string, so the slot
				// stays open afterwards.
				if(adjutantSchoolInfo[index].uid != null && adjutantSchoolInfo[index].uid == string.Empty)
					_state = EAdjutantFrameState.SELECT_ADJUTANT;
				else
					_state = EAdjutantFrameState.BUY_SLOT;
			}
			else if(index == 2)
			{
				bool isExistCondition = false;							
				stAdjutant _adjutant;
				// Slot 2 opens only if the dominion's first adjutant exists and has a nonzero
				// EF_DOMINION_SCHOOL effect; otherwise it shows the passive-skill lock.
				if(DataManager.GetAdjutant(myDominion.strAdjutantUID[0], out _adjutant) == true)
				{									
					if( _adjutant.GetEffect("EF_DOMINION_SCHOOL") != 0.0f )
					{
						isExistCondition = true;
					}
				}
				
				if(isExistCondition == true)
				{
					_state = EAdjutantFrameState.SELECT_ADJUTANT;
				}
				else
				{
					_state = EAdjutantFrameState.PASSIVE_LOCK;
				}
			}
		}

		if(_state == EAdjutantFrameState.SELECT_ADJUTANT)
		{
			NGUITools.SetActive(adjutantSchoolWidget[index].cardPlace.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].emptyCardButton.gameObject, true);
			NGUITools.SetActive(adjutantSchoolWidget[index].emptyCardLock.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].progressReinforce.gameObject, true);
			adjutantSchoolWidget[index].progressReinforce.value = 0;
			NGUITools.SetActive(adjutantSchoolWidget[index].rubyPrice.gameObject, false);			
			NGUITools.SetActive(adjutantSchoolWidget[index].goldPrice.gameObject, false);		
			NGUITools.SetActive(adjutantSchoolWidget[index].completeImmediatelyButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].cancelButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].buyButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].reinforceButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].reinforceCompleteButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].releaseButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].progressThumb.gameObject, false);
			// The empty-card collider is enabled only in this state, so the buy and lock frames
			// cannot open the picker.
			Collider frameCollider = adjutantSchoolWidget[index].emptyCardButton.GetComponent<Collider>();
			if(frameCollider != null)
			{
				frameCollider.enabled = true;
			}
			adjutantSchoolWidget[index].progressLabel.text = string.Empty;
			adjutantSchoolWidget[index].overlayLabel.text = DataManager.TEXT("Select the adjutant to reinforce.");
			adjutantSchoolWidget[index].rubyPriceLabel.text = string.Empty;
			adjutantSchoolWidget[index].goldPriceLabel.text = string.Empty;
		}
		else if(_state == EAdjutantFrameState.BUY_SLOT)
		{
			NGUITools.SetActive(adjutantSchoolWidget[index].cardPlace.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].emptyCardButton.gameObject, true);
			NGUITools.SetActive(adjutantSchoolWidget[index].emptyCardLock.gameObject, true);
			NGUITools.SetActive(adjutantSchoolWidget[index].progressReinforce.gameObject, true);
			NGUITools.SetActive(adjutantSchoolWidget[index].progressThumb.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].rubyPrice.gameObject, true);		
			NGUITools.SetActive(adjutantSchoolWidget[index].goldPrice.gameObject, false);		
			NGUITools.SetActive(adjutantSchoolWidget[index].completeImmediatelyButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].cancelButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].buyButton.gameObject, true);
			NGUITools.SetActive(adjutantSchoolWidget[index].reinforceButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].reinforceCompleteButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].releaseButton.gameObject, false);
			Collider frameCollider = adjutantSchoolWidget[index].emptyCardButton.GetComponent<Collider>();
			if(frameCollider != null)
			{
				frameCollider.enabled = false;
			}
			adjutantSchoolWidget[index].progressLabel.text = string.Empty;
			adjutantSchoolWidget[index].overlayLabel.text = string.Empty;
			// The buy price comes from the SchoolCashSlot setting, formatted with thousands
			// separators.
			adjutantSchoolWidget[index].rubyPriceLabel.text = string.Format("{0:n0}", GetSchoolAdjutantBuyPrice());
			adjutantSchoolWidget[index].goldPriceLabel.text = string.Empty;
		}
		else if(_state == EAdjutantFrameState.PASSIVE_LOCK)
		{
			NGUITools.SetActive(adjutantSchoolWidget[index].cardPlace.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].emptyCardButton.gameObject, true);
			NGUITools.SetActive(adjutantSchoolWidget[index].emptyCardLock.gameObject, true);
			NGUITools.SetActive(adjutantSchoolWidget[index].progressReinforce.gameObject, true);
			NGUITools.SetActive(adjutantSchoolWidget[index].rubyPrice.gameObject, false);				
			NGUITools.SetActive(adjutantSchoolWidget[index].goldPrice.gameObject, false);		
			NGUITools.SetActive(adjutantSchoolWidget[index].completeImmediatelyButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].cancelButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].buyButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].reinforceButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].reinforceCompleteButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].releaseButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].progressThumb.gameObject, false);
			Collider frameCollider = adjutantSchoolWidget[index].emptyCardButton.GetComponent<Collider>();
			if(frameCollider != null)
			{
				frameCollider.enabled = false;
			}
			adjutantSchoolWidget[index].overlayLabel.text = string.Format("[ff0000]{0}[-]", DataManager.TEXT("Need Adjutant Passive Skill."));
			adjutantSchoolWidget[index].rubyPriceLabel.text = string.Empty;
			adjutantSchoolWidget[index].goldPriceLabel.text = string.Empty;
		}
		else if(_state == EAdjutantFrameState.REINFORCE)
		{

			// The previous card is destroyed before a new one is made, so repeated redraws do not
			// pile up cards.
			if(adjutantCard[index] != null)
			{
				NGUITools.DestroyImmediate(adjutantCard[index].gameObject);
				adjutantCard[index] = null;
			}

			adjutantCard[index] = NGUITools.AddChild(adjutantSchoolWidget[index].cardPlace.gameObject, adjutantCardPrefab.gameObject).GetComponent<NGUIAdjutantCard>();
			adjutantCard[index].SetInfo(adjutantForSchool[index], true, false);
			adjutantCard[index].SetDepth(10);

			// Same 30-second margin as the countdown in UpdateReinforceTime.
			System.DateTime adjutantReinforceTimeComplete = adjutantSchoolInfo[index].timeComplete.ToLocalTime().AddSeconds(30);
			TimeSpan span = adjutantReinforceTimeComplete.Subtract(DataManager.serverTime);
			
			// progressComplete is true while the countdown is still running and false once the
			// shifted completion time has passed.
			bool progressComplete = true;
			if (span.TotalSeconds < 0) 
			{
				progressComplete = false;	
			}
			
			NGUITools.SetActive(adjutantSchoolWidget[index].progressThumb.gameObject, false);	
			
			
			NGUITools.SetActive(adjutantSchoolWidget[index].cardPlace.gameObject, true);
			NGUITools.SetActive(adjutantSchoolWidget[index].emptyCardButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].emptyCardLock.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].progressReinforce.gameObject, true);
			NGUITools.SetActive(adjutantSchoolWidget[index].progressThumb.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].rubyPrice.gameObject, false);			
			NGUITools.SetActive(adjutantSchoolWidget[index].goldPrice.gameObject, false);		
			// A running reinforcement offers the instant-complete and cancel buttons.
			NGUITools.SetActive(adjutantSchoolWidget[index].completeImmediatelyButton.gameObject, progressComplete == true ? true : false);
			NGUITools.SetActive(adjutantSchoolWidget[index].cancelButton.gameObject, progressComplete == true ? true : false);
			NGUITools.SetActive(adjutantSchoolWidget[index].buyButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].reinforceButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].reinforceCompleteButton.gameObject, false);
			NGUITools.SetActive(adjutantSchoolWidget[index].releaseButton.gameObject, false);
			
		
			// True when myDominion holds a server-side record for the slot, which the start
			// callback sets and the cancel and finish paths empty.
			bool existEventHouseAdjutantInfo = (string.IsNullOrEmpty(myDominion.AdjutantSchool[index].uid) == true || myDominion.AdjutantSchool[index].uid == "null") ? false : true;
			
			// Time has elapsed on a server record: only the finish button is offered.
			if(existEventHouseAdjutantInfo == true && progressComplete == false)
			{
				NGUITools.SetActive(adjutantSchoolWidget[index].reinforceButton.gameObject, false);
				NGUITools.SetActive(adjutantSchoolWidget[index].reinforceCompleteButton.gameObject, true);
			}
			else if(existEventHouseAdjutantInfo == false && progressComplete == false)
			{
				// No server record: the adjutant was only placed here, so the reinforce button,
				// release button and gold price appear, the label reading "Reinforce Again" when
				// the adjutant already has stat totals.
				NGUITools.SetActive(adjutantSchoolWidget[index].reinforceButton.gameObject, true);
				NGUITools.SetActive(adjutantSchoolWidget[index].reinforceCompleteButton.gameObject, false);
				NGUITools.SetActive(adjutantSchoolWidget[index].progressThumb.gameObject, false);
				NGUITools.SetActive(adjutantSchoolWidget[index].releaseButton.gameObject, true);				
				NGUITools.SetActive(adjutantSchoolWidget[index].goldPrice.gameObject, true);	
				int price = GetReinforcePrice((int)adjutantDataForSchool [index].effectCount, (int)adjutantDataForSchool [index].grade, (int)adjutantForSchool [index].isPromotion);
				adjutantSchoolWidget[index].goldPriceLabel.text =  string.Format("{0:n0}", price);

// 이미 강화되고, 완료되서 재강화를 누르면 재강화로 표시				
				if((int)adjutantForSchool [index].iTotalFOR > 0 ||
				   (int)adjutantForSchool [index].iTotalLDS > 0 ||
				   (int)adjutantForSchool [index].iTotalINT > 0)
				{
					adjutantSchoolWidget[index].reinforceLabel.text = DataManager.TEXT("Reinforce Again");	
				}
				else
				{
					adjutantSchoolWidget[index].reinforceLabel.text =  DataManager.TEXT("Reinforce");
				}
			}
			
			adjutantSchoolWidget[index].progressLabel.text = string.Empty;
			adjutantSchoolWidget[index].overlayLabel.text = string.Empty;
			adjutantSchoolWidget[index].rubyPriceLabel.text = string.Empty;
			
			
			// While running, the overlay and progress thumb show and UpdateReinforceTime fills the
			// bar at once instead of waiting for the next frame.
			if(progressComplete == true)
			{

				adjutantSchoolWidget[index].overlayLabel.text = DataManager.TEXT("Reinforce Adjutant...");
				adjutantSchoolWidget[index].rubyPriceLabel.text = string.Empty;

				NGUITools.SetActive(adjutantSchoolWidget[index].progressReinforce.gameObject, true);
				NGUITools.SetActive(adjutantSchoolWidget[index].progressThumb.gameObject, true);

				UpdateReinforceTime(index);
			}

		}
	}
	/// <summary>
	/// Slot price in rubies, read from the SchoolCashSlot setting on each call.
	/// </summary>
	public int GetSchoolAdjutantBuyPrice()
	{
		int price = DataManager.GetETC("Dominion", "SchoolCashSlot");
		return price;
	}
	
	
	/// <summary>
	/// Starts a normal finish. It reuses selectAdjutantCompleteNowIndex so the shared result
	/// handlers can find the slot, and sets the ruby cost to 0 because no instant purchase is
	/// involved.
	/// </summary>
	void OnProcessAdjutantFinishReinforce(int slotIndex)
	{
		selectAdjutantCompleteNowIndex = slotIndex;
		ratingRubyForCompleteImmediately = 0;

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AdjutantFinishReinforce(selectAdjutantCompleteNowIndex, AdjutantFinishReinforceCallback);
	}
	/// <summary>
	/// Handles the finish reply. A network error only logs, and a result other than success shows
	/// the error box; on success the server's updated adjutant is compared with the local copy to
	/// choose how the result is shown.
	/// </summary>
	void AdjutantFinishReinforceCallback(WWWProxy aproxy)
	{	
		
		// The wait screen is ended before any branch, so it also closes on error.
		NGUIWaitScreen.End ();
		if(aproxy.error != null)
		{
			DataManager.DebugLog ("<color=red>AdjutantFinishReinforceCallback : Cannot Connect to Server</color>");
			return;
		}
		if(aproxy.isDone)
		{
			DataManager.DebugLog ("AdjutantFinishReinforceCallback : " + aproxy.text);
			JSONNode node = JSON.Parse(aproxy.text);
			
			// The result field is parsed as an integer and read as an E_ERROR_TYPE.
			int nValue = int.Parse( (string)node["result"] );
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if( result == E_ERROR_TYPE.SUCCESS )
			{
				JSONNode nodeData = node["data"];
				
				adjutantReinforcedNow = new stAdjutant();
				adjutantReinforcedNow.ParseSCV(nodeData);
				adjutantReinforcedNow.appendFromServer = true;

				// nextAdjutant keeps the stats the adjutant had before this reinforcement.
				nextAdjutant = adjutantForSchool [selectAdjutantCompleteNowIndex];
			
				adjutantSchoolWidget [selectAdjutantCompleteNowIndex].progressReinforce.value = 0;
				adjutantSchoolWidget [selectAdjutantCompleteNowIndex].progressThumb.gameObject.SetActive (false);

				// An adjutant that already has stat totals goes to the comparison panel, where the
				// player keeps or rolls back the new values; a first reinforcement is applied at
				// once.
				if( (int)nextAdjutant.iTotalFOR > 0 ||
					(int)nextAdjutant.iTotalLDS > 0 ||
					(int)nextAdjutant.iTotalINT > 0)
				{
					AdjutantReinForce();
				}
				else
				{
					AdjutantForce();
				}
				
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result);
			}
		}
	}
	
	/// <summary>
	/// Stores the slot for the callback and sends the cancel request.
	/// </summary>
	void OnProcessAdjutantCancelReinforce(int slotIndex)
	{
		indexAdjutantReinforce = slotIndex;

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AdjutantCancelReinforce(indexAdjutantReinforce, AdjutantCancelReinforceCallback);
	}
	void AdjutantCancelReinforceCallback(WWWProxy aproxy)
	{	
		
		NGUIWaitScreen.End ();
		if(aproxy.error != null)
		{
			DataManager.DebugLog ("<color=red>AdjutantCancelReinforceCallback : Cannot Connect to Server</color>");
			return;
		}
		if(aproxy.isDone)
		{
			DataManager.DebugLog ("AdjutantCancelReinforceCallback : " + aproxy.text);
			JSONNode node = JSON.Parse(aproxy.text);
			
			int nValue = int.Parse( (string)node["result"] );
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if( result == E_ERROR_TYPE.SUCCESS )
			{
				JSONNode nodeData = node["data"];

				// The reply's data names the adjutant, whose isPromotion flag is cleared so it
				// shows in the picker again.
				if(nodeData != null)
				{
					string _id = (string)nodeData["_id"];
					stAdjutant _adjutant;
					if(DataManager.GetAdjutant(_id, out _adjutant))
					{
						_adjutant.isPromotion = 0;
						DataManager.SetAdjutant(_adjutant.strID, _adjutant);
					}
				}
				
				// Both the dominion mirror and the screen's own record for the slot are replaced
				// with new ones, and the slot's adjutant cache is emptied.
				myDominion.AdjutantSchool[indexAdjutantReinforce] = new stAdjutantSchool ();
				
				
				adjutantSchoolInfo [indexAdjutantReinforce] = new stAdjutantSchool ();
				adjutantForSchool [indexAdjutantReinforce] = new stAdjutant ();
				adjutantSlot[indexAdjutantReinforce] = string.Empty;
				// The uid is set to an empty string rather than kept from the new record, so slot
				// 1 reads as open rather than unbought.
				adjutantSchoolInfo [indexAdjutantReinforce].uid = adjutantSlot[indexAdjutantReinforce];
				

				RefreshAdjutantFrame (indexAdjutantReinforce);

				adjutantSchoolWidget [indexAdjutantReinforce].progressReinforce.value = 0;
				adjutantSchoolWidget [indexAdjutantReinforce].progressThumb.gameObject.SetActive (false);

				// The index is cleared only after the redraw and widget resets that use it.
				indexAdjutantReinforce = -1;
				// desc
				RefreshDesc ();
				
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result);
			}
		}
	}

	/// <summary>
	/// Handles the slot purchase reply; on success the slot is marked open with an empty uid in
	/// both the dominion mirror and the local record, and the frame redraws as selectable.
	/// </summary>
	void OpenSlotDominionSchoolCallback(WWWProxy aproxy)
	{	
		
		NGUIWaitScreen.End ();
		if(aproxy.error != null)
		{
			DataManager.DebugLog ("<color=red>OpenSlotDominionSchoolCallback : Cannot Connect to Server</color>");
			return;
		}
		if(aproxy.isDone)
		{
			DataManager.DebugLog ("OpenSlotDominionSchoolCallback : " + aproxy.text);
			JSONNode node = JSON.Parse(aproxy.text);
			
			int nValue = int.Parse( (string)node["result"] );
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if( result == E_ERROR_TYPE.SUCCESS )
			{

				myDominion.AdjutantSchool[selectAdjutantFrameBuyIndex] = new stAdjutantSchool ();
				myDominion.AdjutantSchool[selectAdjutantFrameBuyIndex].uid = string.Empty;


				adjutantSchoolInfo [selectAdjutantFrameBuyIndex] = new stAdjutantSchool ();
				adjutantSchoolInfo [selectAdjutantFrameBuyIndex].uid = string.Empty;

				adjutantForSchool [selectAdjutantFrameBuyIndex] = new stAdjutant ();
				adjutantSlot[selectAdjutantFrameBuyIndex] = string.Empty;
				adjutantSchoolInfo [selectAdjutantFrameBuyIndex].uid = adjutantSlot[selectAdjutantFrameBuyIndex];
				
				RefreshAdjutantFrame (selectAdjutantFrameBuyIndex);
				
				
				// The index is cleared once the redraw is done; the ruby price below does not
				// depend on it.
				selectAdjutantFrameBuyIndex =-1;

				// The ruby cost is read again from the setting and deducted locally, then the top
				// bar is refreshed and RefreshUserMoney is called.
				DataManager.myGameInfo.UseRuby( GetSchoolAdjutantBuyPrice() );

				if (NGUITopContainer.ms_cInstance != null)
					NGUITopContainer.ms_cInstance.Refresh ();
				
				MainController.dataMgr.RefreshUserMoney ();
			}

			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result);
			}
		}
	}
	
	/// <summary>
	/// Ruby cost of an instant finish, set when it is confirmed and 0 for a normal finish; each
	/// completion path deducts it and resets it to 0.
	/// </summary>
	int ratingRubyForCompleteImmediately = 0;
	/// <summary>
	/// Handles the instant-finish reply the same way as AdjutantFinishReinforceCallback, and also
	/// calls RefreshUserMoney on success.
	/// </summary>
	void ReqAdjutantReinforceInstantlyCallback(WWWProxy aproxy)
	{	

		NGUIWaitScreen.End ();
		if(aproxy.error != null)
		{
			DataManager.DebugLog ("<color=red>ReqAdjutantReinforceInstantlyCallback : Cannot Connect to Server</color>");
			return;
		}
		if(aproxy.isDone)
		{
			DataManager.DebugLog ("ReqAdjutantReinforceInstantlyCallback : " + aproxy.text);
			JSONNode node = JSON.Parse(aproxy.text);
			
			int nValue = int.Parse( (string)node["result"] );
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if( result == E_ERROR_TYPE.SUCCESS )
			{			
				JSONNode nodeData = node["data"];
				
				adjutantReinforcedNow = new stAdjutant();
				adjutantReinforcedNow.ParseSCV(nodeData);
				adjutantReinforcedNow.appendFromServer = true;
				
				nextAdjutant = adjutantForSchool [selectAdjutantCompleteNowIndex];
				
				adjutantSchoolWidget [selectAdjutantCompleteNowIndex].progressReinforce.value = 0;
				adjutantSchoolWidget [selectAdjutantCompleteNowIndex].progressThumb.gameObject.SetActive (false);
				
				
				if( (int)nextAdjutant.iTotalFOR > 0 ||
				   (int)nextAdjutant.iTotalLDS > 0 ||
				   (int)nextAdjutant.iTotalINT > 0)
				{
					AdjutantReinForce();
				}
				else
				{
					AdjutantForce();
				}


				MainController.dataMgr.RefreshUserMoney ();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result);
			}
		}
	}
	
	/// <summary>
	/// Fills the comparison panel with the stats before and after this reinforcement and shows it;
	/// the slot stays as it is until the player accepts or rolls back. A stat line is added only if
	/// its value is nonzero.
	/// </summary>
	void AdjutantReinForce()
	{
		
		int _note_str = 0;
		int _note_lds = 0;
		int _note_int = 0;
		
		string text = string.Empty;
		
		// Previous totals, taken from nextAdjutant.
		_note_str = (int)nextAdjutant.iTotalFOR;
		_note_lds = (int)nextAdjutant.iTotalLDS;
		_note_int = (int)nextAdjutant.iTotalINT;
		
		if(_note_str != 0)
		{
			text += "[00ff00]" + DataManager.TEXT("ATT") + string.Format(" {0:n0}", _note_str) + "[-]\n";
		}
		if(_note_lds != 0)
		{
			text += "[00ff00]" + DataManager.TEXT("DEF") + string.Format(" {0:n0}", _note_lds) + "[-]\n";
		}
		if(_note_int != 0)
		{
			text += "[00ff00]" +DataManager.TEXT("HP") + string.Format(" {0:n0}", _note_int) + "[-]\n";
		}
		Reinforce_Text_4.text = text;
		text = string.Empty;
		
		
		// New totals from the server reply.
		_note_str = (int)adjutantReinforcedNow.iTotalFOR;
		_note_lds = (int)adjutantReinforcedNow.iTotalLDS;
		_note_int = (int)adjutantReinforcedNow.iTotalINT;
		
		
		if(_note_str != 0)
		{
			text += "[00ff00]" + DataManager.TEXT("ATT") + string.Format(" {0:n0}", _note_str) + "[-]\n";
		}
		if(_note_lds != 0)
		{
			text += "[00ff00]" + DataManager.TEXT("DEF") + string.Format(" {0:n0}", _note_lds) + "[-]\n";
		}
		if(_note_int != 0)
		{
			text += "[00ff00]" + DataManager.TEXT("HP") + string.Format(" {0:n0}", _note_int) + "[-]\n";
		}
		Reinforce_Text_5.text = text;
		
		
		
		
		uiReinForcePanel.gameObject.SetActive(true);
		
		
	}
	
	/// <summary>
	/// Applies a first reinforcement: stores the server's adjutant, shows the gained stats, empties
	/// the slot and charges any instant-finish rubies.
	/// </summary>
	void AdjutantForce()
	{
		DataManager.SetAdjutant(adjutantReinforcedNow.strID, adjutantReinforcedNow);
		int _note_str = (int)adjutantReinforcedNow.iTotalFOR;
		int _note_lds = (int)adjutantReinforcedNow.iTotalLDS;
		int _note_int = (int)adjutantReinforcedNow.iTotalINT;
		
		string text = DataManager.TEXT("Reinforce Succeed");
		string notice = DataManager.TEXT("Increase Abillity");
		notice += "\n\n";
		if(_note_str != 0)
		{
			notice += "[00ff00]" + DataManager.TEXT("ATT") + string.Format(" +{0:n0}", _note_str) + "[-]\n";
		}
		if(_note_lds != 0)
		{
			notice += "[00ff00]" + DataManager.TEXT("DEF") + string.Format(" +{0:n0}", _note_lds) + "[-]\n";
		}
		if(_note_int != 0)
		{
			notice += "[00ff00]" + DataManager.TEXT("HP") + string.Format(" +{0:n0}", _note_int) + "[-]\n";
		}
		NGUIMessageBox.CreateMessageBox(text, notice, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		
		
		// The slot is cleared in the dominion mirror and the local arrays before the redraw, so
		// the frame leaves the REINFORCE state.
		myDominion.AdjutantSchool[selectAdjutantCompleteNowIndex] = new stAdjutantSchool ();
		
		
		adjutantSchoolInfo [selectAdjutantCompleteNowIndex] = new stAdjutantSchool ();
		adjutantForSchool [selectAdjutantCompleteNowIndex] = new stAdjutant ();
		adjutantSlot[selectAdjutantCompleteNowIndex] = string.Empty;
		adjutantSchoolInfo [selectAdjutantCompleteNowIndex].uid = adjutantSlot[selectAdjutantCompleteNowIndex];
		
		RefreshAdjutantFrame(selectAdjutantCompleteNowIndex);

		stAdjutant _adjutant;
		// The adjutant is read back after being stored and saved again with isPromotion 0, which
		// makes it selectable in the picker.
		if(DataManager.GetAdjutant(adjutantReinforcedNow.strID, out _adjutant) == true)
		{
			_adjutant.isPromotion = 0;
			_adjutant.appendFromServer = true;
			DataManager.SetAdjutant(_adjutant.strID, _adjutant);	
		}

		// Deducts ratingRubyForCompleteImmediately, which is 0 after a normal finish.
		DataManager.myGameInfo.UseRuby(ratingRubyForCompleteImmediately);
		
		SendMessageUpwards ("RefreshTopContainer");

		adjutantSchoolWidget [selectAdjutantCompleteNowIndex].progressReinforce.value = 0;
		adjutantSchoolWidget [selectAdjutantCompleteNowIndex].progressThumb.gameObject.SetActive (false);

		// The slot index and ruby cost are cleared last, after every step that reads them.
		selectAdjutantCompleteNowIndex = -1;

		ratingRubyForCompleteImmediately = 0;

		// desc
		RefreshDesc ();	
	}
	
	
	
	/// <summary>
	/// Accept button of the comparison panel: keeps the new stats, clears the slot and charges
	/// rubies the same way AdjutantForce does, then hides the panel.
	/// </summary>
	public void OnClickAdjutantReinforceOK()
	{
		
		DataManager.SetAdjutant(adjutantReinforcedNow.strID, adjutantReinforcedNow);
		
		
		myDominion.AdjutantSchool[selectAdjutantCompleteNowIndex] = new stAdjutantSchool ();
		
		
		adjutantSchoolInfo [selectAdjutantCompleteNowIndex] = new stAdjutantSchool ();
		adjutantForSchool [selectAdjutantCompleteNowIndex] = new stAdjutant ();
		adjutantSlot[selectAdjutantCompleteNowIndex] = string.Empty;
		adjutantSchoolInfo [selectAdjutantCompleteNowIndex].uid = adjutantSlot[selectAdjutantCompleteNowIndex];
		
		RefreshAdjutantFrame (selectAdjutantCompleteNowIndex);

		stAdjutant _adjutant;
		if(DataManager.GetAdjutant(adjutantReinforcedNow.strID, out _adjutant) == true)
		{
			_adjutant.isPromotion = 0;
			DataManager.SetAdjutant(_adjutant.strID, _adjutant);	
		}

		DataManager.myGameInfo.UseRuby(ratingRubyForCompleteImmediately);
		
		SendMessageUpwards ("RefreshTopContainer");

		adjutantSchoolWidget [selectAdjutantCompleteNowIndex].progressReinforce.value = 0;
		adjutantSchoolWidget [selectAdjutantCompleteNowIndex].progressThumb.gameObject.SetActive (false);

		selectAdjutantCompleteNowIndex = -1;
		
		ratingRubyForCompleteImmediately = 0;

		// desc
		RefreshDesc ();	
		
		uiReinForcePanel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Rollback button of the comparison panel: asks the server to restore nextAdjutant's previous
	/// stats; the slot stays in place until the reply arrives.
	/// </summary>
	public void OnClickAdjutantReinforceNO()
	{

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_RollbackAdjutantReinforce(nextAdjutant.strID, SCV_RollbackAdjutantReinforceCallback);		
	}

	/// <summary>
	/// On success stores the adjutant the server returns, then clears the slot, charges any
	/// instant-finish rubies and hides the comparison panel; on an error result the panel stays
	/// open.
	/// </summary>
	void SCV_RollbackAdjutantReinforceCallback(WWWProxy aproxy)
	{	
		
		NGUIWaitScreen.End ();
		if(aproxy.error != null)
		{
			DataManager.DebugLog ("<color=red>AdjutantStartReinforceCallback : Cannot Connect to Server</color>");
			return;
		}
		if(aproxy.isDone)
		{
			DataManager.DebugLog ("AdjutantStartReinforceCallback : " + aproxy.text);
			JSONNode node = JSON.Parse(aproxy.text);
			
			int nValue = int.Parse( (string)node["result"] );
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if( result == E_ERROR_TYPE.SUCCESS )
			{
				JSONNode nodeData = node["data"];
				
				adjutantReinforcedNow = new stAdjutant();
				adjutantReinforcedNow.ParseSCV(nodeData);
				
				DataManager.SetAdjutant(adjutantReinforcedNow.strID, adjutantReinforcedNow);
				
				
				myDominion.AdjutantSchool[selectAdjutantCompleteNowIndex] = new stAdjutantSchool ();

				
				adjutantSchoolInfo [selectAdjutantCompleteNowIndex] = new stAdjutantSchool ();
				adjutantForSchool [selectAdjutantCompleteNowIndex] = new stAdjutant ();
				adjutantSlot[selectAdjutantCompleteNowIndex] = string.Empty;
				adjutantSchoolInfo [selectAdjutantCompleteNowIndex].uid = adjutantSlot[selectAdjutantCompleteNowIndex];
				
				RefreshAdjutantFrame(selectAdjutantCompleteNowIndex);
				
				stAdjutant _adjutant;
				if(DataManager.GetAdjutant(adjutantReinforcedNow.strID, out _adjutant) == true)
				{
					_adjutant.isPromotion = 0;
					DataManager.SetAdjutant(_adjutant.strID, _adjutant);	
				}

				adjutantSchoolWidget [selectAdjutantCompleteNowIndex].progressReinforce.value = 0;
				adjutantSchoolWidget [selectAdjutantCompleteNowIndex].progressThumb.gameObject.SetActive (false);

				// Rubies for an instant finish are deducted on rollback as well as on accept.
				DataManager.myGameInfo.UseRuby(ratingRubyForCompleteImmediately);
				
				SendMessageUpwards ("RefreshTopContainer");
				
				selectAdjutantCompleteNowIndex = -1;
				
				ratingRubyForCompleteImmediately = 0;
				
				// desc
				RefreshDesc ();		
				uiReinForcePanel.gameObject.SetActive(false);
				
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result);
			}
		}
	}
	
	
	/// <summary>
	/// Sends the start request with the slot's adjutant ID and the slot index stored by
	/// OnClickReinforce.
	/// </summary>
	void OnProcessAdjutantStartReinforce()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AdjutantStartReinforce(adjutantForSchool[selectAdjutantReinforceIndex].strID, (int)selectAdjutantReinforceIndex, AdjutantStartReinforceCallback);
	}
	/// <summary>
	/// On success builds the slot record from the reply, marks the adjutant as in training, deducts
	/// the server's price from the local gold, and redraws the slot with its countdown.
	/// </summary>
	void AdjutantStartReinforceCallback(WWWProxy aproxy)
	{	
		
		NGUIWaitScreen.End ();
		if(aproxy.error != null)
		{
			DataManager.DebugLog ("<color=red>AdjutantStartReinforceCallback : Cannot Connect to Server</color>");
			return;
		}
		if(aproxy.isDone)
		{
			DataManager.DebugLog ("AdjutantStartReinforceCallback : " + aproxy.text);
			JSONNode node = JSON.Parse(aproxy.text);
			
			int nValue = int.Parse( (string)node["result"] );
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if( result == E_ERROR_TYPE.SUCCESS )
			{
				
				JSONNode nodeData = node["data"];
				
				stAdjutantSchool newInfo;
				newInfo = new stAdjutantSchool ();
				// Fields come from the reply's adjutantUID, Price, typeIndex, min, max and
				// timeComplete keys.
				newInfo.uid = nodeData ["adjutantUID"].Value;
				newInfo.iPrice = nodeData ["Price"].AsInt;
				newInfo.iType = nodeData ["typeIndex"].AsInt;
				newInfo.iMinAttr = nodeData ["min"].AsInt;
				newInfo.iMaxAttr = nodeData ["max"].AsInt;
				// The parsed time is later converted with ToLocalTime and compared with
				// DataManager.serverTime.
				newInfo.timeComplete = System.DateTime.Parse((string)nodeData["timeComplete"]);


				stAdjutant _adjutant;
				if(DataManager.GetAdjutant(newInfo.uid, out _adjutant) == true)
				{
					_adjutant.isPromotion = 1;
					_adjutant.appendFromServer = true;
					DataManager.SetAdjutant(_adjutant.strID, _adjutant);	
				}
				
				// Gold is reduced by the price the server reports, not by the client-side quote.
				DataManager.myGameInfo.gold -= newInfo.iPrice;
				
				SendMessageUpwards ("RefreshTopContainer");
				
				
				
				// StartAdjutantReinforce expects the record first and the slot index second.
				List<object> list = new List<object> ();
				
				list.Add (newInfo);
				list.Add (selectAdjutantReinforceIndex);
				
				StartAdjutantReinforce (list);
				
				// The dominion mirror is updated after the redraw; the redraw reads the mirror
				// only once the countdown has elapsed, and a just-started timer is still running.
				myDominion.AdjutantSchool[selectAdjutantReinforceIndex] = newInfo;
				

				adjutantSchoolWidget [selectAdjutantReinforceIndex].progressThumb.gameObject.SetActive (true);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result);
			}
		}
	}
	
	/// <summary>
	/// Asks a parent object to open help, passing "SCHOOL" as the topic.
	/// </summary>
	public void OnClickHelpBtn()
	{
		SendMessageUpwards ("OnClickDominionHelpBtn", (object)"SCHOOL");
	}
}
