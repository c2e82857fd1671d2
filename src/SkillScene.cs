/*
 * Drives the skill screen: three clickable containers show the skills of the tab chosen in a
 * toggle group, and a detail panel shows the selected skill's current and next level, costs and
 * level-up state. Start resolves the child widgets, loads one stSkillData per ESkillSlot from the
 * selected character's skill ids into currentSkillData, and calls Refresh. Refresh redraws the
 * view through RefreshContents or RefreshContentsSpeical, which also set currentSelectSkillSlot.
 * Clicks on containers and tabs only change selectContainer or the tab and then call
 * Refresh(true). Level-up and reset pass through message-box confirmations to server requests,
 * whose callbacks update DataManager's character and wallet data and refresh again.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;

//! 스킬 씬
public class SkillScene : UIController
{
	/// <summary>
	/// Alias for the inherited parentController, used to send RefreshTopContainer and to hand back
	/// navigation to the owning scene.
	/// </summary>
	private UIController mMasterController { get { return parentController; } set { parentController = value; } }
	/// <summary>
	/// Index of each skill in the character's Skill array, in currentSkillData and in the class
	/// defaultSkillDataList; MAX_SKILL (7) sizes the cache.
	/// </summary>
	enum ESkillSlot
	{
		ACTIVE01 = 0,
		ACTIVE02,
		ACTIVE03,
		ACTIVE04,
		PASSIVE01,
		PASSIVE02,
		SPEICAL01,

		MAX_SKILL
	}

	/// <summary>
	/// Widget set assigned in the inspector; the per-container arrays hold one entry for each of
	/// the 3 visible containers, and all of them except skillContainer are filled in InitSkillData
	/// from named children.
	/// </summary>
	[System.Serializable]
	public class NGUIWidget
	{
		public UIToggle TabActiveToggle = null;
		public UIToggle TabPassiveToggle = null;
		public UIToggle TabSpecialToggle = null;

		public UIWidget[] skillContainer = new UIWidget[3];
		public UITexture[] skillIconTexture = new UITexture[3];
		public UITexture[] skillLockTexture = new UITexture[3];
		public UITexture[] skillSelectFXTexture = new UITexture[3];
		public UILabel[] skillLevelLabel = new UILabel[3];
		public UILabel[] skillNameLabel = new UILabel[3];
		public UILabel[] skillNeedGradeLabel = new UILabel[3];

		public UILabel skillDescNameLabel = null;
		public UILabel skillDescLabel = null;

		public UILabel remainSkillPointLabel = null;

		public UILabel prevSkillLevelLabel = null;
		public UILabel prevSkillInfoLabel = null;
		public UILabel nextSkillLevelLabel = null;
		public UILabel nextSkillInfoLabel = null;
		public UILabel needSkillPointLabel = null;
		public UILabel needMoneyLabel = null;

		public UIButton initSkillButton = null;
		public UIButton skillLevelUpButton = null;
		public UIButton buySkillPointButton = null;
		public UILabel skillLevelUpLabel = null;

		public GameObject uiDescViewContainer = null;
	}

	public NGUIWidget ngui;

	/// <summary>
	/// Toggle group queried by Refresh and OnChangeTab to find the active tab; the result is
	/// compared with all three tab toggles.
	/// </summary>
	const int ACTIVE_TAB = 1;
	const int PASSIVE_TAB = 4;
	const int SPECIAL_TAB = 3;

	/// <summary>
	/// Tab drawn last; comparing it with the active toggle tells Refresh whether the tab changed
	/// and selectContainer must reset.
	/// </summary>
	UIToggle prevToggle = null;
	/// <summary>
	/// Highlighted container index (0..2) on the current tab; the content refresh methods map it to
	/// an ESkillSlot.
	/// </summary>
	int selectContainer = 0;

	/// <summary>
	/// Cached stSkillData per ESkillSlot, reloaded from the DataManager.gameCharData.Skill ids on
	/// every Refresh.
	/// </summary>
	stSkillData[] currentSkillData = new stSkillData[(int)ESkillSlot.MAX_SKILL];
	/// <summary>
	/// ESkillSlot index of the selected skill; it is set only inside the content refresh methods
	/// and is read by the detail panel and the level-up flow.
	/// </summary>
	int currentSelectSkillSlot;
	int currentSkillSlotNeedPoint;
	int currentSkillSlotNeedMoney;

    /// <summary>
    /// Tags the scene type and hides the description panel before Start builds the skill view.
    /// </summary>
    public override void Awake()
    {
		DataManager.DebugLog("SkillScene Awake");

		m_eSceneType = E_SCENE.eSCENE_SKILL;

		InitLocalize();
		EnableDescriptionView(false);
    }

	/// <summary>
	/// Registers this scene with the tutorial manager while it is enabled and clears the reference
	/// on disable, so tutorial steps reach it only while it is active.
	/// </summary>
	void OnEnable() {
		if (Singleton<TutorialUIManager>.Instance) {
			Singleton<TutorialUIManager>.Instance.skillScene = this;
		}
	}
	void OnDisable() {
		if (Singleton<TutorialUIManager>.Instance) {
			Singleton<TutorialUIManager>.Instance.skillScene = null;
		}
	}
    
	void Start()
    {
		// Advances the skill-screen tutorial step when the stage-clear tutorial condition 1 is
		// active.
		if (Singleton<TutorialUIManager>.Instance.IsTutorial(TutorialCondition.Type.StageClear, 1)) {
			Singleton<TutorialUIManager>.Instance.TutorialEvent05_01_02();
		}

		// Every later read of gameCharData.Skill, nSkillPoint and nLevel goes through this
		// selected character.
		DataManager.gameCharData = DataManager.GetSelectedChar();

		selectContainer = 0;

		// Each of the three containers sends its clicks to OnClickSkillButton, which identifies
		// the container by its GameObject.
		for (int i = 0; i < 3; i++) {
			UIEventListener.Get(ngui.skillContainer[i].gameObject).onClick += OnClickSkillButton;
		}

		// InitSkillData must run first, because Refresh uses skillSelectFXTexture and the other
		// child arrays that it fills.
		InitSkillData();
		Refresh();

		// Tab handlers are attached after the first Refresh; each toggle change calls OnChangeTab
		// by name.
		ngui.TabActiveToggle.onChange.Add(new EventDelegate(this, "OnChangeTab"));
		ngui.TabPassiveToggle.onChange.Add(new EventDelegate(this, "OnChangeTab"));
		ngui.TabSpecialToggle.onChange.Add(new EventDelegate(this, "OnChangeTab"));

		if (mMasterController) {
			mMasterController.SendMessage("RefreshTopContainer", SendMessageOptions.DontRequireReceiver);
		}
    }

	/// <summary>
	/// Escape acts like the back button, but it is ignored while the wait screen is shown during a
	/// server request.
	/// </summary>
	void Update()
	{
		if (NGUIWaitScreen.IsWait())
			return;

		if (Input.GetKeyUp(KeyCode.Escape)) {
			OnClickBackButton(null);
		}
	}

	void InitSkillData()
	{
		// Resolves each container's icon, lock, highlight and label widgets by child name; empty
		// container entries are skipped.
		for (int i = 0; i < 3; i++) {
			if (ngui.skillContainer[i] != null) {
				ngui.skillIconTexture[i] = ngui.skillContainer[i].transform.FindChild("TextureSkillIcon").GetComponent<UITexture>();
				ngui.skillLockTexture[i] = ngui.skillContainer[i].transform.FindChild("TextureSkillLock").GetComponent<UITexture>();
				ngui.skillSelectFXTexture[i] = ngui.skillContainer[i].transform.FindChild("TextureSelectFX").GetComponent<UITexture>();
				ngui.skillLevelLabel[i] = ngui.skillContainer[i].transform.FindChild("LabelLevel").GetComponent<UILabel>();
				ngui.skillNameLabel[i] = ngui.skillContainer[i].transform.FindChild("LabelName").GetComponent<UILabel>();
				ngui.skillNeedGradeLabel[i] = ngui.skillContainer[i].transform.FindChild("LabelNeedGrade").GetComponent<UILabel>();
			}
		}

		// The loop bound of 8 is capped by the Length check, so slots 0..6 (MAX_SKILL 7) are
		// loaded from the character's skill ids.
		for (int i = 0; i < 8; i++) {
			if (i < currentSkillData.Length) {
				DataManager.GetSkillData(DataManager.gameCharData.Skill[i].id, out currentSkillData[i]);
			}
		}
	}

	/// <summary>
	/// bForceRefresh redraws the containers even when the tab is unchanged; the click handlers and
	/// server callbacks pass true.
	/// </summary>
	public void Refresh(bool bForceRefresh = false)
	{
		// Reloads the cache first so every later read reflects current character data, for example
		// after a level-up callback changed a Skill id.
		for (int i = 0; i < 8; i++) {
			if (i < currentSkillData.Length) {
				DataManager.GetSkillData(DataManager.gameCharData.Skill[i].id, out currentSkillData[i]);
			}
		}

		ngui.remainSkillPointLabel.text = DataManager.gameCharData.nSkillPoint.ToString();

		// Only the selected container keeps its highlight.
		for (int i = 0; i < 3; i++) {
			ngui.skillSelectFXTexture[i].gameObject.SetActive(false);
		}
		ngui.skillSelectFXTexture[selectContainer].gameObject.SetActive(true);

		UIToggle tabToggle = UIToggle.GetActiveToggle(ACTIVE_TAB);
		// Tab contents are redrawn when forced or when the active tab differs from the one drawn
		// last; a real tab switch also moves the selection back to the first container.
		if (bForceRefresh || tabToggle != prevToggle) {
			if (tabToggle != prevToggle) {
				selectContainer = 0;
			}
			prevToggle = tabToggle;

			// The active tab shows slots 0..2, the passive tab slots 4..5 with the third container
			// hidden, and the special tab the ACTIVE04 and SPEICAL01 pair.
			if (prevToggle == ngui.TabActiveToggle) {
				RefreshContents((int)ESkillSlot.ACTIVE01, (int)ESkillSlot.ACTIVE03);
			}
			else if (prevToggle == ngui.TabPassiveToggle) {
				RefreshContents((int)ESkillSlot.PASSIVE01, (int)ESkillSlot.PASSIVE02);
			}
			else if (prevToggle == ngui.TabSpecialToggle) {
				RefreshContentsSpeical();
			}
		}

		// This must follow the content refresh, because those methods set currentSelectSkillSlot;
		// when no redraw happened, the previous slot is reused.
		currentSkillSlotNeedPoint = currentSkillData[currentSelectSkillSlot].nNeedSkillPoint;
		currentSkillSlotNeedMoney = currentSkillData[currentSelectSkillSlot].nNeedMoney;
		ngui.needSkillPointLabel.text = currentSkillData[currentSelectSkillSlot].nNeedSkillPoint.ToString();
		ngui.needMoneyLabel.text = currentSkillSlotNeedMoney.ToString();

		// Label choice: with enough points, an owned skill shows max level (next data missing or
		// nextLv 0) or Skill Level Up; an unowned active slot 0..2 shows its open level, so slot 2
		// needs level 10; without enough points the label reads No Skill Point.
		if (currentSkillSlotNeedPoint <= (int)DataManager.gameCharData.nSkillPoint) {
			if (DataManager.gameCharData.Skill[currentSelectSkillSlot].id != 0) {
				stSkillData nextSkillData;
				if (!DataManager.GetSkillData(DataManager.gameCharData.Skill[currentSelectSkillSlot].id, out nextSkillData) || nextSkillData.nextLv == 0) {
					ngui.skillLevelUpLabel.text = DataManager.TEXT("Already max skill level.");
				}
				else {
					ngui.skillLevelUpLabel.text = DataManager.TEXT("Skill Level Up");
				}
			}
			else {
				// Guards the index into the class default list before the default skill is looked
				// up.
				if(currentSelectSkillSlot < DataManager.gameCharClassData.defaultSkillDataList.Length )
				{
					stSkillData skillData;				
					if(DataManager.GetSkillData((int)DataManager.gameCharClassData.defaultSkillDataList[currentSelectSkillSlot], out skillData))	{
						if (currentSelectSkillSlot == 0 || currentSelectSkillSlot == 1 || currentSelectSkillSlot == 2) 
						{
							ngui.skillLevelUpLabel.text = DataManager.TEXT("Need Level") + "\n" + GetSkillOpenLevel(currentSelectSkillSlot).ToString();
						}
						else 
						{
							ngui.skillLevelUpLabel.text = "";
						}
					}
				}
			}
		}
		else {
			ngui.skillLevelUpLabel.text = DataManager.TEXT("No Skill Point");
		}

		// The button is enabled only for an owned skill with enough points. It is disabled again
		// when the next level needs a higher character level, for example nNeedLevel 20 at level
		// 15, and that case also replaces the label text.
		if (DataManager.gameCharData.Skill[currentSelectSkillSlot].id != 0 && (int)DataManager.gameCharData.nSkillPoint >= currentSkillData[currentSelectSkillSlot].nNeedSkillPoint) {
			ngui.skillLevelUpButton.isEnabled = true;

			stSkillData nextSkillData;
			if (DataManager.GetSkillData(currentSkillData[currentSelectSkillSlot].nextLv, out nextSkillData)) {
				if (nextSkillData.nNeedLevel > (int)DataManager.gameCharData.nLevel) {
					ngui.skillLevelUpButton.isEnabled = false;
					ngui.skillLevelUpLabel.text = DataManager.TEXT("Need Level") + "\n" + nextSkillData.nNeedLevel.ToString();
				}				
			}
		}
		else {
			ngui.skillLevelUpButton.isEnabled = false;
		}

		// Asks the parent to redraw its top bar; no receiver is required.
		if (mMasterController) {
			mMasterController.SendMessage("RefreshTopContainer", SendMessageOptions.DontRequireReceiver);
		}

		// Reset is offered only when some owned skill (id above 0) differs from the class default
		// for its slot; unowned slots are ignored.
		bool isDiffSkill = false;
		for (int i = 0; i < DataManager.gameCharData.Skill.Length; i++) {
			if (DataManager.gameCharData.Skill[i].id <= 0) continue;

			if (DataManager.gameCharData.Skill[i].id != (int)DataManager.gameCharClassData.defaultSkillDataList[i]) {
				isDiffSkill = true;
				break;
			}
		}

		NGUITools.SetActive(ngui.initSkillButton.gameObject, isDiffSkill);
	}

	/// <summary>
	/// Character level that unlocks an active slot: the slot index times 5, giving 0, 5 and 10 for
	/// the first three slots.
	/// </summary>
	int GetSkillOpenLevel(int currentSkillSlot) {
		return currentSkillSlot * 5;
	}

	/// <summary>
	/// Draws slots startSkillSlot..endSkillSlot into containers 0, 1 and so on, then fills the
	/// detail panel for selectContainer + startSkillSlot; the range must fit in three containers.
	/// </summary>
	void RefreshContents( int startSkillSlot, int endSkillSlot ) {
		// All three containers are hidden first, so a shorter range such as the two passive slots
		// leaves the rest hidden.
		for (int i = 0; i < 3; i++) {
			ngui.skillContainer[i].gameObject.SetActive(false);
		}

		int current = 0;
		for (int i = startSkillSlot; i <= endSkillSlot; i++, current++) {
			// When there is no defaultSkillID, the class default skill is shown under the lock
			// overlay instead of leaving the container empty.
			int skillID = currentSkillData[i].defaultSkillID;
			if(skillID == 0)
			{
				skillID = (int)DataManager.gameCharClassData.defaultSkillDataList[i];
				ngui.skillLockTexture[current].gameObject.SetActive(true);
			}
			else
			{
				ngui.skillLockTexture[current].gameObject.SetActive(false);
			}
			

			stSkillData skillData;
			if (DataManager.GetSkillData(skillID, out skillData)) {
				ngui.skillContainer[current].gameObject.SetActive(true);

				int openLevel = 0;
				// Only the active tab gates skills by level; the offset within the range gives the
				// open level, so i = 2 gives 10.
				if(startSkillSlot==(int)ESkillSlot.ACTIVE01 || startSkillSlot==(int)ESkillSlot.ACTIVE02 || startSkillSlot==(int)ESkillSlot.ACTIVE03 )
					openLevel = GetSkillOpenLevel(i-startSkillSlot); 

				// Below the open level the icon is not loaded, and the lock is forced on with the
				// required level shown.
				if (openLevel <= (int)DataManager.gameCharData.nLevel) {
					string imageName = skillData.strIcon;
					ngui.skillIconTexture[current].mainTexture = MainController.dataMgr.LoadSkillImages(imageName);

					ngui.skillNeedGradeLabel[current].text = "";
				}
				else {
					ngui.skillLockTexture[current].gameObject.SetActive(true);
					ngui.skillNeedGradeLabel[current].text = DataManager.TEXT("Need Level") + "\n" + openLevel.ToString();
				}

				ngui.skillLevelLabel[current].text = DataManager.TEXT("Lv.") + " " + skillData.nSkillLevel.ToString();
				ngui.skillNameLabel[current].text = DataManager.TEXT(skillData.strSkillNameKey);
			}
			else {
				// A skill id that DataManager does not know hides its container.
				ngui.skillContainer[current].gameObject.SetActive(false);
			}
		}

		// Maps the highlighted container back to an ESkillSlot; for example, container 1 on the
		// passive tab is slot 5.
		currentSelectSkillSlot = selectContainer + startSkillSlot;
		if (currentSkillData.Length >= currentSelectSkillSlot) {
			// The detail panel uses the same default-id fallback as the containers.
			int skillId = currentSkillData[currentSelectSkillSlot].defaultSkillID;
			if(skillId == 0 )
			{
				skillId = (int)DataManager.gameCharClassData.defaultSkillDataList[currentSelectSkillSlot];
			}
			stSkillData skillData;
			if (DataManager.GetSkillData(skillId, out skillData)) {
				// Name and description are set only when the looked-up data carries a
				// defaultSkillID; the level rows below are always filled.
				if (skillData.defaultSkillID != 0) {
					ngui.skillDescNameLabel.text = DataManager.TEXT(skillData.strSkillNameKey);
					ngui.skillDescLabel.text = DataManager.GetSkillDescString(skillData.strSkillDescKey);
					DataManager.DebugLog(string.Format("Skill LevelUp ID({0}, {1})", skillData.defaultSkillID, skillData.nextLv));
				}

				stSkillData baseSkillData = skillData;
				ngui.prevSkillLevelLabel.text = DataManager.TEXT("Lv.") + " " + baseSkillData.nSkillLevel.ToString();
				ngui.prevSkillInfoLabel.text = DataManager.GetSkillDescString(baseSkillData.strSkillDescKey);

				stSkillData nextSkillData;
				// The next-level rows are blanked when nextLv has no data, which is how a
				// max-level skill is displayed.
				if (DataManager.GetSkillData(skillData.nextLv, out nextSkillData)) {
					ngui.nextSkillLevelLabel.text = DataManager.TEXT("Lv.") + " " + nextSkillData.nSkillLevel.ToString();
					ngui.nextSkillInfoLabel.text = DataManager.GetSkillDescString(nextSkillData.strSkillDescKey);
				}
				else {
					ngui.nextSkillLevelLabel.text = string.Empty;
					ngui.nextSkillInfoLabel.text = string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Same layout as RefreshContents for a fixed pair: container 0 shows ACTIVE04, container 1
	/// shows SPEICAL01, and the third container stays hidden.
	/// </summary>
	void RefreshContentsSpeical()
	{
		for (int i = 0; i < 3; i++) {
			ngui.skillContainer[i].gameObject.SetActive(false);
		}

		int current = 0;
		for (int i = 0; i <= 1; i++, current++) {
			
			int specialSkillIndex = 0;
			if( i == 0)
				specialSkillIndex = (int)ESkillSlot.ACTIVE04;
			else
				specialSkillIndex = (int)ESkillSlot.SPEICAL01;

			 
			int skillID = currentSkillData[specialSkillIndex].defaultSkillID;
			if(skillID == 0)
			{
				skillID = (int)DataManager.gameCharClassData.defaultSkillDataList[specialSkillIndex];
				ngui.skillLockTexture[current].gameObject.SetActive(true);
			}
			else
			{
				ngui.skillLockTexture[current].gameObject.SetActive(false);
			}

			stSkillData skillData;
			if (DataManager.GetSkillData(skillID, out skillData)) {
				ngui.skillContainer[current].gameObject.SetActive(true);

				int openLevel = 0;
				// Neither index is ACTIVE01..03, so openLevel stays 0 and these two skills are
				// never level-locked here.
				if(specialSkillIndex==(int)ESkillSlot.ACTIVE01 || specialSkillIndex==(int)ESkillSlot.ACTIVE02 || specialSkillIndex==(int)ESkillSlot.ACTIVE03 )
					openLevel = GetSkillOpenLevel(specialSkillIndex); 

				if (openLevel <= (int)DataManager.gameCharData.nLevel) {
					string imageName = skillData.strIcon;
					// Maps one icon name to another before the texture is loaded.
					if(imageName == "Icon_Mountskill_02") {
						imageName = "Icon_Mountskill_01";
					}						

					ngui.skillIconTexture[current].mainTexture = MainController.dataMgr.LoadSkillImages(imageName);

					ngui.skillNeedGradeLabel[current].text = "";
				}
				else {
					{
						ngui.skillLockTexture[current].gameObject.SetActive(true);
						ngui.skillNeedGradeLabel[current].text = DataManager.TEXT("Need Level") + "\n" + openLevel.ToString();
					}
				}

				ngui.skillLevelLabel[current].text = DataManager.TEXT("Lv.") + " " + skillData.nSkillLevel.ToString();
				ngui.skillNameLabel[current].text = DataManager.TEXT(skillData.strSkillNameKey);
			}
			else {
				ngui.skillContainer[current].gameObject.SetActive(false);
			}
		}

		// Only containers 0 and 1 map to a slot; any other selectContainer keeps the previous
		// currentSelectSkillSlot.
		if (selectContainer == 0) {
			currentSelectSkillSlot = (int)ESkillSlot.ACTIVE04;
		}
		else if (selectContainer == 1) {
			currentSelectSkillSlot = (int)ESkillSlot.SPEICAL01;
		}
		
		// Returns without touching the detail panel when the slot lies outside the cache.
		if (currentSelectSkillSlot >= currentSkillData.Length)
			return;
		
		int skillId = currentSkillData[currentSelectSkillSlot].defaultSkillID;
		if(skillId == 0 )
		{
			skillId = (int)DataManager.gameCharClassData.defaultSkillDataList[currentSelectSkillSlot];
		}
		
		stSkillData skillData2;
		if (DataManager.GetSkillData(skillId, out skillData2)) {
			if (skillData2.defaultSkillID != 0) {
				ngui.skillDescNameLabel.text = DataManager.TEXT(skillData2.strSkillNameKey);
				ngui.skillDescLabel.text = DataManager.GetSkillDescString(skillData2.strSkillDescKey);
				DataManager.DebugLog(string.Format("Skill LevelUp ID({0}, {1})", skillData2.defaultSkillID, skillData2.nextLv));
			}

			stSkillData baseSkillData = skillData2;
			ngui.prevSkillLevelLabel.text = DataManager.TEXT("Lv.") + " " + baseSkillData.nSkillLevel.ToString();
			ngui.prevSkillInfoLabel.text = DataManager.GetSkillDescString(baseSkillData.strSkillDescKey);

			stSkillData nextSkillData;
			if (DataManager.GetSkillData(skillData2.nextLv, out nextSkillData)) {
				ngui.nextSkillLevelLabel.text = DataManager.TEXT("Lv.") + " " + nextSkillData.nSkillLevel.ToString();
				ngui.nextSkillInfoLabel.text = DataManager.GetSkillDescString(nextSkillData.strSkillDescKey);
			}
			else {
				ngui.nextSkillLevelLabel.text = string.Empty;
				ngui.nextSkillInfoLabel.text = string.Empty;
			}
		}	
	}

	/// <summary>
	/// Refreshes only while a toggle callback is running and the active tab differs from the one
	/// drawn last, so repeated change events for one switch redraw once.
	/// </summary>
	protected void OnChangeTab()
	{
		if(UIToggle.current != null) {
			if (prevToggle != UIToggle.GetActiveToggle(ACTIVE_TAB)) {
				Refresh(true);
			}
		}
	}

	/// <summary>
	/// Maps the clicked object to its container index; clicks from any other object leave the
	/// selection unchanged.
	/// </summary>
	protected void OnClickSkillButton(GameObject target) {
		int index = -1;

		if (target == ngui.skillContainer[0].gameObject) {
			index = 0;
		}
		else if (target == ngui.skillContainer[1].gameObject) {
			index = 1;
		}
		else if (target == ngui.skillContainer[2].gameObject) {
			index = 2;
		}

		if (index != -1) {
			selectContainer = index;
			Refresh(true);
		}
	}


	public void OnClickSkillReset(GameObject go) {


		// The 5000 gold price is both checked here and shown in the prompt; the server callback
		// later sets the actual gold balance.
		int hint_cost = 5000;
		if (DataManager.myWallet.gold >= hint_cost ) {
			string title = DataManager.TEXT("Skill Reset");
			string msg = string.Format(DataManager.TEXT("Are you sure you want to reset the skill to {0:n0} gold?"), hint_cost);
			NGUIMessageBox info = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			info._ButtonConfirmText = DataManager.TEXT("Reset");
			// The confirm box invokes OnSkillReset by name; the branch for too little gold only
			// shows a message.
			info.registerEvent(null, null, new EventDelegate(this, "OnSkillReset"));
		}
		else {
			string title = DataManager.TEXT("Skill Reset");
			string msg = DataManager.TEXT("Not enough gold.");
			NGUIMessageBox info = NGUIMessageBox.CreateMessageBox(title, msg);
		}
	}


	public void OnClickBuySkillPoint(GameObject go) {
		int hint_cost = 10 ;

		string title = DataManager.TEXT("Buy Skill Point");
		// CheckRuby gates the prompt; confirming calls OnBuySkillPoint by name.
		if (DataManager.myWallet.CheckRuby(hint_cost) ) {
			string msg = string.Format(DataManager.TEXT("Are you sure you want to buy the skill point to {0:n0} ruby?"), 10);
			NGUIMessageBox info = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			info._ButtonConfirmText = DataManager.TEXT("Buy");
			info.registerEvent(null, null, new EventDelegate(this, "OnBuySkillPoint"));
		}
		else {
			string msg = string.Format(DataManager.TEXT("Not enough ruby."));
			NGUIMessageBox info = NGUIMessageBox.CreateMessageBox(title, msg);
		}
	}

	/// <summary>
	/// Level-up entry point: it needs next-level data and checks gold, then asks yes/no; on yes it
	/// runs OnLevelUpSkill, which checks skill points before sending the server request.
	/// </summary>
	public void OnClickLevelUpSkill(GameObject go) {
		string title = DataManager.TEXT("PopUp Title Skill Level Up");

		stSkillData nextSkillData;
		// When nextLv has no data, nothing is shown at all.
		if (!DataManager.GetSkillData(currentSkillData[currentSelectSkillSlot].nextLv, out nextSkillData))
			return;

		if (nextSkillData.nNeedLevel > (int)DataManager.gameCharData.nLevel) {
			string msg = DataManager.TEXT("Not enough level");
			NGUIMessageBox info = NGUIMessageBox.CreateMessageBox(title, msg);
		}

		// Gold is checked against the current level's nNeedMoney, the same amount the callback
		// later deducts.
		if (currentSkillData[currentSelectSkillSlot].nNeedMoney > DataManager.myWallet.gold) {
			string title2 = DataManager.TEXT("Error");
			string msg2 = DataManager.TEXT("Not enough gold.");
			NGUIMessageBox.CreateMessageBox(title2, msg2);
			return;
		}



		if (currentSkillData[currentSelectSkillSlot].nextLv != 0) {
			string msg = string.Format(DataManager.TEXT("Are you sure you want to level up {0} skill?"), DataManager.TEXT(currentSkillData[currentSelectSkillSlot].strSkillNameKey));
			NGUIMessageBox info = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
			EventDelegate yesButtonCallback = new EventDelegate(this, "OnLevelUpSkill");
			info.registerEvent(yesButtonCallback);
		}
		else {
			string msg = DataManager.TEXT("Already max skill level.");
			NGUIMessageBox info = NGUIMessageBox.CreateMessageBox(title, msg);
		}
	}


	/// <summary>
	/// A lobby parent first gets the chance to consume the back action; otherwise the previous
	/// scene is restored, with the lobby as the fallback. Without a parent nothing happens.
	/// </summary>
	public void OnClickBackButton(GameObject go)
	{
		if (mMasterController != null && mMasterController.GetSceneType() == E_SCENE.eSCENE_LOBBY) {
			LobbyScene lobbyScene = (LobbyScene)mMasterController;
			if (lobbyScene.OnClickBackButton() == true)
				return;
		}
		bool bResult = false;

		if (mMasterController != null)
		{
			bResult = mMasterController.ReturnPrevScene();
		
			if (bResult == false)
			{
				NextScene(E_SCENE.eSCENE_LOBBY);
			}
		}
	}

	/// <summary>
	/// Shows the same yes/no prompt as OnClickLevelUpSkill but registers no callback, so answering
	/// does not start a level-up.
	/// </summary>
	public void OnTutorialClickLevelUpSkill() {
		string title = DataManager.TEXT("PopUp Title Skill Level Up");
		string msg = string.Format(DataManager.TEXT("Are you sure you want to level up {0} skill?"), DataManager.TEXT(currentSkillData[currentSelectSkillSlot].strSkillNameKey));
		NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
	}

	/// <summary>
	/// Showing the panel reapplies the localized text through InitLocalize.
	/// </summary>
	public void EnableDescriptionView(bool bEnable) {
		NGUITools.SetActive(ngui.uiDescViewContainer.gameObject, bEnable);

		if (bEnable) {
			InitLocalize();
		}		
	}


	/// <summary>
	/// The wait screen blocks input and Escape until InitSkillCallback ends it.
	/// </summary>
	protected void OnSkillReset() {
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_InitSkill(new DataManager.HttpCallback(InitSkillCallback));
	}

	public void InitSkillCallback(WWWProxy www) {
		// The wait screen ends first on every path, so a failed request does not leave the UI
		// blocked.
		NGUIWaitScreen.End();

		if (www.error != null) {
			DataManager.DebugLog("<color=red>InitSkillCallback : Cannot connect to Server</color>");
		}
		else if (www.isDone) {
			DataManager.DebugLog("InitSkillCallback : " + www.text);

			// The result, skillPoint and gold fields are read through int.Parse, which throws on a
			// non-numeric value.
			JSONNode N = SimpleJSON.JSON.Parse(www.text);

			int result = int.Parse(N["result"]);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)result;
			if (errorType == E_ERROR_TYPE.SUCCESS) {
				DataManager.gameCharData.nSkillPoint = int.Parse(N["skillPoint"]);
				// Every owned skill (id above 0) falls back to its class default id; unowned slots
				// stay empty.
				for (int i = 0; i < DataManager.gameCharData.Skill.Length; i++) {
					if (DataManager.gameCharData.Skill[i].id > 0) {
						DataManager.gameCharData.Skill[i].id = (int)DataManager.gameCharClassData.defaultSkillDataList[i];
					}
					DataManager.gameCharData.Skill[0].nSkillPoint = 0;
				}
				DataManager.myWallet.gold = int.Parse(N["gold"]);

				string title = DataManager.TEXT("Skill Reset");
				string msg = string.Format(DataManager.TEXT("Skill reset complete."), currentSkillData[currentSelectSkillSlot].nNeedSkillPoint);
				NGUIMessageBox.CreateMessageBox(title, msg);

				// The cache is reloaded before Refresh(true) so the containers show the default
				// skills.
				for (int i = 0; i < 8; i++) {
					if (i < currentSkillData.Length) {
						DataManager.GetSkillData(DataManager.gameCharData.Skill[i].id, out currentSkillData[i]);
					}
				}

				Refresh(true);
			}
			else {
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	protected void OnBuySkillPoint() {
	}

	protected void OnLevelUpSkill() {
		// Last check before the request: skill points are compared with the current level's
		// nNeedSkillPoint.
		if (currentSkillData[currentSelectSkillSlot].nNeedSkillPoint <= (int)DataManager.gameCharData.nSkillPoint) {
			SkillLevelUp();
		}
		else {
			string title = "Skill";
			string msg = "Not enough skill point.";
			NGUIMessageBox.CreateMessageBox(title, msg);
		}
	}


	protected void SkillLevelUp() {
		// The server receives the slot's defaultSkillID, and its reply names the slot and the new
		// skill id.
		int nIndexSlot = currentSelectSkillSlot;

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_SkillLevelUp(currentSkillData[nIndexSlot].defaultSkillID, new DataManager.HttpCallback(SkillLevelUpCallback));
	}

	/// <summary>
	/// Indexed by an ESkillSlot value from 0 to 6; any other value throws IndexOutOfRangeException.
	/// </summary>
	public stSkillData GetCurrentSkillData(int index)
	{
		return currentSkillData[index];
	}

	public void SkillLevelUpCallback(WWWProxy www) {
		NGUIWaitScreen.End();

		if (www.error != null) {
			DataManager.DebugLog("<color=red>SkillLevelUpCallback : Cannot connect to Server</color>");
		}
		else if (www.isDone) {
			DataManager.DebugLog("SkillLevelUpCallback : " + www.text);

			JSONNode N = SimpleJSON.JSON.Parse(www.text);

			int result = int.Parse(N["result"]);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)result;
			if (errorType == E_ERROR_TYPE.SUCCESS) {
				int slot = int.Parse(N["slot"]);
				int idSkill = int.Parse(N["skill"]);
				int skillPoint = int.Parse(N["skillPoint"]);

				// Gold is deducted using the cache entry before it is replaced below; after the
				// replacement, nNeedMoney would be the next level's cost.
				DataManager.myWallet.gold -= currentSkillData[currentSelectSkillSlot].nNeedMoney;
				
				if(mMasterController) {
					mMasterController.SendMessage("RefreshTopContainer", SendMessageOptions.DontRequireReceiver);
				}
				// The server's slot, skill id and point total overwrite the local character data.
				DataManager.gameCharData.Skill[slot].id = idSkill;
				DataManager.gameCharData.nSkillPoint = skillPoint;

				// The cache entry advances to the next level's data, and Refresh runs only when
				// that data exists.
				if (DataManager.GetSkillData(currentSkillData[currentSelectSkillSlot].nextLv, out currentSkillData[currentSelectSkillSlot])) {
					Refresh(true);
				}
			}
			else {
				// On a server error, the view is redrawn from unchanged data before the error box
				// appears.
				Refresh(true);
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

}
