/*
 * Drives the Unity NGUI screen that shows one owned adjutant: its 3D model, star grade, stats,
 * skills and biography, plus a fusion tab that can grow, fuse, evolve, refuse, disassemble or
 * transcend it. SetInfo fills the whole screen from viewAdjutant and is called again after most
 * server replies, so it must tolerate repeated runs. Clicks lead through chains of NGUIMessageBox
 * confirmations into DataManager server requests, and each request's callback updates
 * DataManager's copies before refreshing the screen or closing it. The fusion family of actions
 * shares staffUILeft (the picked material adjutants) and the counters curMaterialNum and
 * materialNum, and the grow script's bGrowING flag blocks most clicks while growing runs. Touch
 * events, subscribed while the object is enabled, let the player spin the model by dragging.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AdjutantExtension;

public class NGUIStageAdjutantInfo : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key that stores the fusion list's sort type; RefreshFusionSelectAdjutant reads
	/// it and also hands it to the picker as m_strRegKeyName.
	/// </summary>
	private const string ADJUTANT_FUSION_SORT_KEY = "AdjutantFusionSort";

	private const int INVISIBLE_ADJUTANT_SORT_NUM = 6;

	private const int ADJUTANT_FUSION_MATERIAL_MIN_LEVEL = 10;

	/// <summary>
	/// PlayerPrefs key that stores the fusion list's sort direction; a stored 1 means ascending and
	/// any other value means descending.
	/// </summary>
	private const string ADJUTANT_FUSION_SORT_ASC_KEY = "AdjutantFusionSort_ASC";

	/// <summary>
	/// Name of the tab GameObject chosen last; OnClickTab ignores a click on the tab already in
	/// use, and OnClickLockOK compares it with "TabFusion".
	/// </summary>
	public string sCurTab = string.Empty;

	/// <summary>
	/// Level, ATT, HP, DEF and RNG labels of the viewed adjutant, looked up by child name in
	/// SetupWidget.
	/// </summary>
	protected NGUIStageAdjutantInfo.stAbilityWidget mySelectedAbilityWidget;

	/// <summary>
	/// Difference labels and up/down arrows for the comparison with viewCompareAdjutant; they are
	/// shown only when the two ids differ.
	/// </summary>
	protected NGUIStageAdjutantInfo.stAbilityWidget compareAbilityWidget;

	protected NGUIStageAdjutantInfo.stAbilityWidget2 myAbilityWidget2;

	/// <summary>
	/// Labels for the green "+n" reinforce parts of ATT, DEF and HP.
	/// </summary>
	protected NGUIStageAdjutantInfo.stAbilityWidget3 myReinforceAbilityWidget;

	/// <summary>
	/// Adjutant that SetInfo compares against; passing the viewed adjutant again hides the
	/// comparison grid.
	/// </summary>
	protected stAdjutant viewCompareAdjutant;

	protected stAdjutantData viewCompareAdjutantData;

	/// <summary>
	/// Adjutant on show; Update reads it every frame, so SetInfo has to run before the first
	/// Update.
	/// </summary>
	protected stAdjutant viewAdjutant;

	/// <summary>
	/// Static table row for viewAdjutant, looked up by strDefaultKey in SetInfo; it supplies name,
	/// grade, skills, skin and the skill ids.
	/// </summary>
	protected stAdjutantData viewAdjutantData;

	/// <summary>
	/// Model spawned for viewAdjutant. It is null until LoadMob's callback runs, and InitAdjutant
	/// loads the model only while it is null.
	/// </summary>
	protected Adjutant adjutantCtrl;

	/// <summary>
	/// Slot that equip and release requests target: 0 from the staff button, 1 from the general
	/// button, or the slot DataManager reports when releasing.
	/// </summary>
	protected int nChange;

	/// <summary>
	/// Dominion record for the adjutant, filled by GetDominionCapitalOrLand or replaced by the
	/// tutorial dominion for a dispatched adjutant. Much of the code treats a null value here as
	/// "use myLandSelectedAdjutantInfo".
	/// </summary>
	protected stDominion mySelectedAdjutantInfo;

	/// <summary>
	/// Land record used when mySelectedAdjutantInfo stays null.
	/// </summary>
	protected stDominionLand myLandSelectedAdjutantInfo;

	/// <summary>
	/// Quest whose adjutant list holds the viewed adjutant's id, found in SetInfo;
	/// CheckDispatchTime reads its state and finish time.
	/// </summary>
	protected stQuest myQuest;

	/// <summary>
	/// Slot within the dominion that GetDominionCapitalOrLand returned; it is sent with the reset
	/// requests and set to -1 after a removal.
	/// </summary>
	protected int nDominionLandSlot;

	/// <summary>
	/// Time left before a dispatch ends, written by CheckDispatchTime and printed by
	/// CreateRemainDispatchTimeMessageBox.
	/// </summary>
	protected TimeSpan CheckIterval;

	/// <summary>
	/// Time left before a reinforcement ends, written by CheckReinforceTime and printed by
	/// CreateRemainReinforceTimeMessageBox.
	/// </summary>
	protected TimeSpan CheckInterval1;

	/// <summary>
	/// School entry for the viewed adjutant, found in AdjutantSchoolInfoCallback and reset to
	/// default when a reinforcement is cancelled.
	/// </summary>
	protected stAdjutantSchool mySchoolSelectedAdjutantInfo;

	/// <summary>
	/// The single countdown or "go to" box; Update only refreshes it while one is open, and the
	/// Create methods reuse it instead of opening a second box.
	/// </summary>
	protected NGUIMessageBox timeCheckMessageBox;

	/// <summary>
	/// Scrolling adjutant picker under selectAdjutantPlace. It is destroyed and rebuilt whenever
	/// the grow view takes over, and rebuilt with fusion settings when it is missing.
	/// </summary>
	protected NGUISelectAdjutant selectAdjutant;

	/// <summary>
	/// Number of materials the current mode needs: it comes from AdjutantFusionCount[grade - 1], is
	/// -1 when the grade falls outside the list, and is 1 for refusion and transcendence.
	/// </summary>
	protected int evolutionMaterialCriteria;

	/// <summary>
	/// Count of all picked materials; it must equal staffUILeft.Count, because every add or remove
	/// in OnClickAdjutantItemFusion changes both together.
	/// </summary>
	protected int curMaterialNum;

	/// <summary>
	/// Fusion result scene created by OnFinishedFusion and destroyed by DestroyFusionScene.
	/// </summary>
	protected NGUIFusion fusion;

	/// <summary>
	/// Optional close handler; when it is set, OnClickClose calls it instead of sending
	/// OnClickStageAdjutantInfoClose upward.
	/// </summary>
	public NGUIStageAdjutantInfo.OnClickClose_Delegate onClickClose;

	/// <summary>
	/// NGUI camera that acts as the parent for popups, message boxes and the input blocker.
	/// </summary>
	public Camera nameCam;

	/// <summary>
	/// Camera that renders the 3D model; touch rays are cast from it.
	/// </summary>
	public Camera adjutantCam;

	/// <summary>
	/// True from a touch that hits the model until the touch is released; OnDragging rotates the
	/// model only while it is set.
	/// </summary>
	protected bool bLookAdjutant;

	public UILabel tipLabel;

	/// <summary>
	/// Picked materials that share the viewed adjutant's strDefaultKey; evolution is enabled only
	/// when this equals evolutionMaterialCriteria.
	/// </summary>
	private int materialNum;

	/// <summary>
	/// Set in SetInfo when a higher grade of the same name and aptitude exists and the grade is
	/// under the account fusion limit.
	/// </summary>
	private bool isAbleEvolution;

	/// <summary>
	/// Look-up mode set by SetInfoMode; it hides every action button, and Start then keeps the help
	/// button hidden.
	/// </summary>
	private bool bLookUpMode;

	/// <summary>
	/// Character whose adjutant effect and per-grade stat percent scale the shown stats; Awake sets
	/// it to DataManager.MyCharacter and SetCurrentCharacter can replace it.
	/// </summary>
	protected stCharacter currentCharacter;

	public UITexture uiExp;

	public UIProgressBar uiExpProgress;

	public GameObject NGUIStageAdjutantGrowPrefab;

	/// <summary>
	/// Grow panel spawned from NGUIStageAdjutantGrowPrefab in Awake; its bGrowING flag makes many
	/// handlers here return early.
	/// </summary>
	private NGUIStageAdjutantGrow NGUI_stageadjutantgrow_script;

	public UITexture uiGrowBtn;

	public UILabel uiChangeLabel;

	public UILabel uiGrowGoldLabel;

	public UITexture uiEffectPlace;

	public UITexture uiPluseLevelTexture;

	public UILabel refusionPriceLabel;

	public UILabel disassemblePriceLabel;

	public UILabel transcendencePriceLabel;

	protected NGUISelectAdjutantEquip selectAdjutantItem;

	public GameObject adjutantEquipItemLayerPrefab;

	protected NGUIAdjutantEquipItemLayer adjutantEquipLayer;

	/// <summary>
	/// Equip item chosen for an equip or release; the completion callbacks read it after the server
	/// replies.
	/// </summary>
	protected stAdjutantEquipItem curAdjutantEquipItem;

	/// <summary>
	/// Full-screen collider created by ClickUnAbleGrow and removed by ClickAbleGrow.
	/// </summary>
	private GameObject clickUnableColliderObj;

	public GameObject bgOther;

	/// <summary>
	/// Model of the transcendence material, spawned on the right side for the effect sequence and
	/// destroyed inside it.
	/// </summary>
	protected Adjutant transViewAdjutant;

	public GameObject[] transcendenceFXs;

	public UIWidget tutorialDialogPlaceAboveCharacter;

	/// <summary>
	/// Index in the dominion's AdjutantSchool array holding the viewed adjutant; it stays -1 until
	/// AdjutantSchoolInfoCallback finds it and is sent by the cancel request.
	/// </summary>
	protected int nSchoolSlot = -1;

	/// <summary>
	/// Parents for the two equip item slots; index 0 and index 1 follow EquipItem[0] and
	/// EquipItem[1].
	/// </summary>
	public UnityEngine.Transform[] adjutantItemPlace = new UnityEngine.Transform[2];

	protected NGUIAdjutantItemSlot[] adjutantItemSlot = new NGUIAdjutantItemSlot[2];

	/// <summary>
	/// Land number to open after a dominion list reload; DominionListCallback jumps to it only when
	/// it is above 0.
	/// </summary>
	protected int nGotoLandNo = -1;

	/// <summary>
	/// Material adjutants picked in the fusion list, in click order; refusion and transcendence use
	/// only element 0, and OnFinishedFusion and the transcendence effect clear it.
	/// </summary>
	protected List<stAdjutant> staffUILeft = new List<stAdjutant>();

	public stAdjutant ViewAdjutant
	{
		get
		{
			return this.viewAdjutant;
		}
	}

	public stAdjutant CompareAdjutant
	{
		get
		{
			return this.viewCompareAdjutant;
		}
	}

	/// <summary>
	/// Subscribed here and removed in OnDisable, so a disabled or destroyed screen gets no touch
	/// callbacks.
	/// </summary>
	private void OnEnable()
	{
		TouchEventHandler.onTouchDownHandler += new TouchEventHandler.OnTouchDownHandler(this.OnTouchDown);
		TouchEventHandler.onTouchUpHandler += new TouchEventHandler.OnTouchUpHandler(this.OnTouchUp);
		TouchEventHandler.onMouse1DownHandler += new TouchEventHandler.OnMouse1DownHandler(this.OnMouse1Down);
		TouchEventHandler.onMouse1UpHandler += new TouchEventHandler.OnMouse1UpHandler(this.OnMouse1Up);
		TouchEventHandler.onDraggingHandler += new TouchEventHandler.OnDraggingHandler(this.OnDragging);
	}

	private void OnDisable()
	{
		TouchEventHandler.onTouchDownHandler -= new TouchEventHandler.OnTouchDownHandler(this.OnTouchDown);
		TouchEventHandler.onTouchUpHandler -= new TouchEventHandler.OnTouchUpHandler(this.OnTouchUp);
		TouchEventHandler.onMouse1DownHandler -= new TouchEventHandler.OnMouse1DownHandler(this.OnMouse1Down);
		TouchEventHandler.onMouse1UpHandler -= new TouchEventHandler.OnMouse1UpHandler(this.OnMouse1Up);
		TouchEventHandler.onDraggingHandler -= new TouchEventHandler.OnDraggingHandler(this.OnDragging);
	}

	/// <summary>
	/// Runs before Start and before any SetInfo call, and finds the stat labels the later code
	/// writes into.
	/// </summary>
	private void Awake()
	{
		// Every tab frame is switched on so that its children are active for the OnLocalize
		// broadcast and the label lookups that follow.
		for (int i = 0; i < this.tabFrames.Length; i++)
		{
			NGUITools.SetActive(this.tabFrames[i].gameObject, true);
		}

		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		// Must come before any SetInfo call, because SetInfo writes straight into the labels this
		// finds.
		SetupWidget();

		NGUITools.SetActive(this.stateButton.gameObject, false);

		if (this.stateLabel != null)
		{
			this.stateLabel.text = string.Empty;
		}

		NGUITools.SetActive(this.specialFrame.gameObject, false);

		currentCharacter = DataManager.MyCharacter;

		// The grow panel is created once per screen and lives as long as this object does.
		this.NGUI_stageadjutantgrow_script = NGUITools.AddChild(base.gameObject, this.NGUIStageAdjutantGrowPrefab).GetComponent<NGUIStageAdjutantGrow>();

		int width = Screen.width;
        int height = Screen.height;
        // Integer test for a 4:3 screen: with 1024x768, 4 * 768 / 3 is 1024, which equals the
        // width, so the model camera moves to its 4:3 spot; with 1280x720 it gives 960 and the
        // camera stays put.
        if (width == 4 * height / 3)
        {
            this.adjutantCam.transform.localPosition = new Vector3(248, 884, -6740);
        }

		// Recalculated after any move, so the field of view matches the current screen.
		NGUIGameUtils.RecalcCameraFOV(this.adjutantCam);
	}

	private void Start()
	{
		// When the fusion toggle starts checked, the fusion/grow view opens at once; otherwise the
		// experience bar stays hidden until that tab opens.
		if (this.toggleFusion != null && this.toggleFusion.gameObject.GetComponent<UIToggle>().value)
		{
			onClickFusionAndGrow();
		}
		else
		{
			NGUITools.SetActive(this.uiExp.gameObject, false);
		}

		NGUITools.SetActive(this.reFusionButton.gameObject, false);

		NGUITools.SetActive(this.disassembleButton.gameObject, false);

		NGUITools.SetActive(this.transcendenceButton.gameObject, false);

		// These button and label references are looked up again in SetInfo when still null,
		// because SetInfo can run before Start.
		this.btnAdjutantEquipStaff = this.adjutantEquipStaffButton.gameObject.GetComponent<UITexture>();

		this.btnAdjutantEquipGeneral = this.adjutantEquipGeneralButton.gameObject.GetComponent<UITexture>();

		this.txtAdjutantEquipStaff = this.adjutantEquipStaffButton.gameObject.GetComponentInChildren<UILabel>();

		this.txtAdjutantEquipGeneral = this.adjutantEquipGeneralButton.gameObject.GetComponentInChildren<UILabel>();

		if (this.btnLOCK != null)
		{
			this.btnLOCK = this.BiglockTexture.gameObject.GetComponent<UIButton>();
		}

		// The lock label is a child named "LabelLock" under the big lock texture; the lock and
		// unlock handlers look it up again if it is lost.
		this.lblLOCK = this.BiglockTexture.gameObject.transform.Find("LabelLock").GetComponent<UILabel>();

		// A screen opened for refusion or disassembly goes straight to tab 3, the fusion tab.
		if (InventoryScene.IsShowRefusion || InventoryScene.IsShowDisassemble)
		{
			SetTabMove(3);
		}

		if (this.helpBtn != null && !this.bLookUpMode)
		{
			NGUITools.SetActive(this.helpBtn.gameObject, true);
		}

		if (this.transcendencePriceLabel != null)
		{
			// Shows the transcendence price for viewAdjutant, so SetInfo has to run before this
			// Start.
			this.transcendencePriceLabel.text = string.Format("{0:n0}", AdjutantUtil.GetTranscendencePrice(viewAdjutant));
		}
	}

	/// <summary>
	/// Keeps the panel above the top container: if that panel's depth is 50, a requested depth of
	/// 30 becomes 60, and the picker's scroll view goes to 61.
	/// </summary>
	public void SetDepth(int depth)
	{
		int num = 0;
		if (NGUITopContainer.ms_cInstance != null)
		{
			UIPanel component = NGUITopContainer.ms_cInstance.GetComponent<UIPanel>();
			if (component != null)
			{
				num = component.depth + 10;
			}
		}
		if (num > depth)
		{
			depth = num;
		}
		this.adjutantInfoPanel.depth = depth;

		if (this.selectAdjutant != null)
		{
			this.selectAdjutant.SetScrollViewDepth(depth + 1);
		}
	}

	public void SetSortOrder(int sortingOrder)
	{
		this.adjutantInfoPanel.sortingOrder = sortingOrder;
	}

	/// <summary>
	/// Look-up mode hides every action and tab 3. The equip item places stay visible only when
	/// isEquipmentInfo is true, and leaving look-up mode shows only the first group of buttons
	/// again.
	/// </summary>
	public void SetInfoMode(bool bLookUpAdjutant, bool isEquipmentInfo = false)
	{
		this.bLookUpMode = bLookUpAdjutant;
		NGUITools.SetActive(this.sellButton.gameObject, !bLookUpAdjutant);
		NGUITools.SetActive(this.healingButton.gameObject, !bLookUpAdjutant);
		NGUITools.SetActive(this.compareButton.gameObject, !bLookUpAdjutant);
		NGUITools.SetActive(this.toggleFusion.gameObject, !bLookUpAdjutant);
		NGUITools.SetActive(this.fusionInfoLabel.gameObject, !bLookUpAdjutant);
		NGUITools.SetActive(this.helpBtn.gameObject, !bLookUpAdjutant);

		if (bLookUpAdjutant)
		{
			NGUITools.SetActive(this.uiGrowBtn.gameObject, false);

			NGUITools.SetActive(this.uiExp.gameObject, false);

			NGUITools.SetActive(this.fusionButton.gameObject, false);

			NGUITools.SetActive(this.evolutionButton.gameObject, false);

			NGUITools.SetActive(this.reFusionButton.gameObject, false);

			NGUITools.SetActive(this.disassembleButton.gameObject, false);

			NGUITools.SetActive(this.materialInfoContainer.gameObject, false);

			NGUITools.SetActive(this.tabFrames[3].gameObject, false);

			NGUITools.SetActive(this.transcendenceButton.gameObject, false);

			NGUITools.SetActive(this.adjutantEquipStaffButton.gameObject, false);

			NGUITools.SetActive(this.adjutantEquipGeneralButton.gameObject, false);

			NGUITools.SetActive(this.adjutantReleaseButton.gameObject, false);

			for (int i = 0; i < this.adjutantItemPlace.Length; i++)
			{
				if (this.adjutantItemPlace[i] != null)
				{
					NGUITools.SetActive(this.adjutantItemPlace[i].gameObject, isEquipmentInfo);
				}
			}
		}

		// Repositioned last, so the grid closes the gaps left by the buttons hidden above.
		this.bottomButtonGrid.Reposition();
	}

	/// <summary>
	/// Fills the whole screen for one adjutant. compAdjutant is the adjutant it is compared with;
	/// pass the same adjutant to hide the comparison. Both must be non-null, since both are
	/// dereferenced. It can run again on the same instance after any change, and replaces the item
	/// slot prefab under each item place every time.
	/// </summary>
	public void SetInfo(stAdjutant adjutant, stAdjutant compAdjutant)
	{
		NGUITools.SetActive(this.BiglockTexture.gameObject, false);

		this.viewAdjutant = adjutant;
		this.viewCompareAdjutant = compAdjutant;

		if (this.btnAdjutantEquipStaff == null)
		{
			this.btnAdjutantEquipStaff = this.adjutantEquipStaffButton.gameObject.GetComponent<UITexture>();
		}

		if (this.btnAdjutantEquipGeneral == null)
		{
			this.btnAdjutantEquipGeneral = this.adjutantEquipGeneralButton.gameObject.GetComponent<UITexture>();
		}

		if (this.txtAdjutantEquipStaff == null)
		{
			this.txtAdjutantEquipStaff = this.adjutantEquipStaffButton.gameObject.GetComponentInChildren<UILabel>();
		}

		if (this.txtAdjutantEquipGeneral == null)
		{
			this.txtAdjutantEquipGeneral = this.adjutantEquipGeneralButton.gameObject.GetComponentInChildren<UILabel>();
		}

		// Only a dominion adjutant fills the dominion fields; otherwise they keep whatever an
		// earlier call left in them.
		if (adjutant.iDomination > 0)
		{
			this.nDominionLandSlot = NGUIGameUtils.GetDominionCapitalOrLand(adjutant.strID, out this.mySelectedAdjutantInfo, out this.myLandSelectedAdjutantInfo);
		}

		// A dispatched adjutant is looked up in the tutorial dominion's quests. The break leaves
		// only the inner loop, so a later quest that also lists the id replaces myQuest.
		if (adjutant.iDispatch == 1)
		{
			this.mySelectedAdjutantInfo = DataManager.Instance.m_TutorialDominion;
			for (int i = 0; i < this.mySelectedAdjutantInfo.QuestList.Count; i++)
			{
				stQuest stQuest = (stQuest)this.mySelectedAdjutantInfo.QuestList[i];
				if (stQuest.strAdjutantUID != null)
				{
					for (int j = 0; j < stQuest.strAdjutantUID.Length; j++)
					{
						if (adjutant.strID == stQuest.strAdjutantUID[j])
						{
							this.myQuest = stQuest;
							break;
						}
					}
				}
			}
		}

		// The result of these lookups is not checked, so both rows keep their defaults when a key
		// is missing.
		DataManager.GetAdjutantData(adjutant.strDefaultKey, out this.viewAdjutantData);

		DataManager.GetAdjutantData(compAdjutant.strDefaultKey, out this.viewCompareAdjutantData);

		this.adjutantNameLabel.text = "Lv." + adjutant.iLv.ToString() + " " + DataManager.TEXT(this.viewAdjutantData.name);

		// Grades up to 6 show that many small stars. Higher grades show one big star per 5 and
		// small stars for the rest: grade 7 shows 1 big and 2 small, and grade 10 shows 2 big and
		// none small.
		if ((int)this.viewAdjutantData.grade <= 6)
		{
			int j = 0;
			for (j = 0; j < 4; j++)
			{
				this.bigStarTexture[j].gameObject.SetActive(false);
			}
			j = 0;
			while (j < 6)
			{
				if (j < (int)this.viewAdjutantData.grade)
				{
					this.starTexture[j].gameObject.SetActive(true);
				}
				else
				{
					this.starTexture[j].gameObject.SetActive(false);
				}
				j++;
			}
		}
		else
		{
			int j = 0;
			for (j = 0; j < 4; j++)
			{
				if (j < (int)this.viewAdjutantData.grade / 5)
				{
					this.bigStarTexture[j].gameObject.SetActive(true);
				}
				else
				{
					this.bigStarTexture[j].gameObject.SetActive(false);
				}
			}

			j = 0;
			while (j < 6)
			{
				if (j < (int)this.viewAdjutantData.grade % 5)
				{
					this.starTexture[j].gameObject.SetActive(true);
				}
				else
				{
					this.starTexture[j].gameObject.SetActive(false);
				}
				j++;
			}
		}

		this.starGrid.Reposition();

		// Loads the model on the first call and afterwards only refreshes its data and replays the
		// equip animation.
		this.InitAdjutant();

		this.biographyDescLabel.text = DataManager.TEXT(this.viewAdjutantData.comment);

		float num = 1f;
		float effect = 1f;
		stCharacter stCharacter = this.currentCharacter;
		if (stCharacter != null)
		{
			effect = stCharacter.GetEffect(DataManager.STAT_NAME_TYPE_ADJUTANT);
			// The stat factor is the character's adjutant effect plus its percent for this grade,
			// divided by 100; with 10 and 0 it is 0.1, and with no character it stays 1.
			num = (effect + stCharacter.GetStatPercent((int)this.viewAdjutantData.grade)) / 100f;
		}
		// The reinforce share of each stat is split out first: with levelATT 200 and a factor of
		// 1.1, num2 is 220, and a total ATT of 1000 gives num5 = 1100 - 220 = 880.
		int num2 = Mathf.FloorToInt((int)adjutant.m_nLevelATT * num);
		int num3 = Mathf.FloorToInt((int)adjutant.m_nLevelDEF * num);
		int num4 = Mathf.FloorToInt((int)adjutant.m_nLevelHP * num);
		int num5 = Mathf.FloorToInt(adjutant.GetAdjutantATT() * num) - num2;
		int num6 = Mathf.FloorToInt(adjutant.GetAdjutantDEF() * num) - num3;
		int num7 = Mathf.FloorToInt(adjutant.GetAdjutantHP() * num) - num4;
		int num8 = Mathf.FloorToInt((float)this.viewAdjutantData.m_nHPRegen);
		// The pre-gear values are kept so that a stat raised by gear can be coloured blue below.
		int num9 = num5;
		int num10 = num6;
		int num11 = num7;
		if (adjutant.EquipItem != null)
		{
			float num12 = 0f;
			float num13 = 0f;
			float num14 = 0f;
			float num15 = 0f;
			float num16 = 0f;
			float num17 = 0f;
			for (int l = 0; l < 2; l++)
			{
				// At most two equip slots count. An item gets its bonus values when its code list
				// names this adjutant's name or "ALL"; empty codes are skipped.
				if (adjutant.EquipItem != null && adjutant.EquipItem[l] != null)
				{
					bool bBonus = false;
					stAdjutantItem stAdjutantItem;
					if (DataManager.GetAdjutantItem(adjutant.EquipItem[l].id, out stAdjutantItem))
					{
						for (int m = 0; m < stAdjutantItem.arrayCode.Length; m++)
						{
							if (string.IsNullOrEmpty(stAdjutantItem.arrayCode[m]))
							{
								continue;
							}
							if (stAdjutantItem.arrayCode[m] == this.viewAdjutantData.name || stAdjutantItem.arrayCode[m] == "ALL")
							{
								bBonus = true;
								break;
							}
						}
						num12 += adjutant.EquipItem[l].GetEffect(DataManager.GetStringDefine("EF_STAT_ADD_ATT"), bBonus);
						num13 += adjutant.EquipItem[l].GetEffect(DataManager.GetStringDefine("EF_STAT_ADD_DEF"), bBonus);
						num14 += adjutant.EquipItem[l].GetEffect(DataManager.GetStringDefine("EF_HP_UP"), bBonus);
						// Rate effects arrive as percentages and become fractions here: two items
						// with 5 and 10 give 0.15.
						num15 += adjutant.EquipItem[l].GetEffect(DataManager.GetStringDefine("EF_STAT_RATE_ATT"), bBonus) * 0.01f;
						num16 += adjutant.EquipItem[l].GetEffect(DataManager.GetStringDefine("EF_STAT_RATE_DEF"), bBonus) * 0.01f;
						num17 += adjutant.EquipItem[l].GetEffect(DataManager.GetStringDefine("EF_HP_UP_RATE"), bBonus) * 0.01f;
					}
				}
			}
			// Rates multiply first and flat bonuses add after: 880 * (1 + 0.1) + 50 = 1018,
			// truncated toward zero by the int cast.
			num5 = (int)(num5 * (1f + num15) + num12);
			num6 = (int)(num6 * (1f + num16) + num13);
			num7 = (int)(num7 * (1f + num17) + num14);
		}
		this.mySelectedAbilityWidget.lblLevel.text = adjutant.iLv.ToString() + " / " + AdjutantUtil.GetMaxLevel(adjutant).ToString();
		this.mySelectedAbilityWidget.lblATT.text = string.Format("{0:n0}", num5);
		this.mySelectedAbilityWidget.lblDEF.text = string.Format("{0:n0}", num6);
		this.mySelectedAbilityWidget.lblHP.text = string.Format("{0:n0}", num7);
		this.mySelectedAbilityWidget.lblARMOR.text = string.Format("{0:n0}", num8);
		// Transcendence levels 1 to 3 colour the four base stats with NGUI colour tags; any other
		// level leaves them plain.
		string text = "{0:n0}";
		switch ((int)adjutant.iTranscendence)
		{
		case 1:
			text = "[539af4]{0:n0}[-]";
			break;
		case 2:
			text = "[61f453]{0:n0}[-]";
			break;
		case 3:
			text = "[f4a453]{0:n0}[-]";
			break;
		default:
			text = "{0:n0}";
			break;
		}
		this.myAbilityWidget2.lblSTR.text = string.Format(text, this.viewAdjutantData.GetFinalSTR((int)adjutant.iTranscendence));
		this.myAbilityWidget2.lblLDS.text = string.Format(text, this.viewAdjutantData.GetFinalLDS((int)adjutant.iTranscendence));
		this.myAbilityWidget2.lblPOL.text = string.Format(text, this.viewAdjutantData.GetFinalPOL((int)adjutant.iTranscendence));
		this.myAbilityWidget2.lblINT.text = string.Format(text, this.viewAdjutantData.GetFinalINT((int)adjutant.iTranscendence));
		this.myReinforceAbilityWidget.lblATTReinforce.text = string.Format("[00ff00]+{0:n0}[-]", num2);
		this.myReinforceAbilityWidget.lblDEFReinforce.text = string.Format("[00ff00]+{0:n0}[-]", num3);
		this.myReinforceAbilityWidget.lblHPReinforce.text = string.Format("[00ff00]+{0:n0}[-]", num4);
		string text2 = "[0099ff]";
		string text3 = "[-]";
		// A stat shows in blue only when gear raised it above the pre-gear value; otherwise it is
		// plain.
		if (num9 < num5)
		{
			this.mySelectedAbilityWidget.lblATT.text = text2 + string.Format("{0:n0}", num5) + text3;
		}
		else
		{
			this.mySelectedAbilityWidget.lblATT.text = string.Format("{0:n0}", num5);
		}
		if (num10 < num6)
		{
			this.mySelectedAbilityWidget.lblDEF.text = text2 + string.Format("{0:n0}", num6) + text3;
		}
		else
		{
			this.mySelectedAbilityWidget.lblDEF.text = string.Format("{0:n0}", num6);
		}
		if (num11 < num7)
		{
			this.mySelectedAbilityWidget.lblHP.text = text2 + string.Format("{0:n0}", num7) + text3;
		}
		else
		{
			this.mySelectedAbilityWidget.lblHP.text = string.Format("{0:n0}", num7);
		}
		// The comparison is built only for two different ids. It scales the other adjutant with
		// this grade's factor, and its full stats include the reinforce share.
		if (adjutant.strID != compAdjutant.strID)
		{
			NGUITools.SetActive(this.gridCompareAbility.gameObject, true);
			float num18 = 1f;
			float effect2 = 1f;
			if (stCharacter != null)
			{
				effect2 = stCharacter.GetEffect(DataManager.STAT_NAME_TYPE_ADJUTANT);
				num18 = (effect2 + stCharacter.GetStatPercent((int)this.viewAdjutantData.grade)) / 100f;
			}
			int num19 = Mathf.FloorToInt(compAdjutant.GetAdjutantATT() * num18);
			int num20 = Mathf.FloorToInt(compAdjutant.GetAdjutantHP() * num18);
			int num21 = Mathf.FloorToInt(compAdjutant.GetAdjutantDEF() * num18);
			int num22 = Mathf.FloorToInt((float)this.viewCompareAdjutantData.m_nHPRegen);
			// Positive differences mean the viewed adjutant is stronger; each arrow gets the
			// signed value, and a zero difference hides its label.
			int nValue = num5 - num19;
			int nValue2 = num7 - num20;
			int nValue3 = num6 - num21;
			int nValue4 = num8 - num22;
			this.compareAbilityWidget.lblATTArrow.SetArrow(nValue);
			this.compareAbilityWidget.lblHPArrow.SetArrow(nValue2);
			this.compareAbilityWidget.lblDEFArrow.SetArrow(nValue3);
			this.compareAbilityWidget.lblARMORArrow.SetArrow(nValue4);
			NGUITools.SetActive(this.compareAbilityWidget.lblATT.gameObject, nValue != 0 || false);
			NGUITools.SetActive(this.compareAbilityWidget.lblHP.gameObject, nValue2 != 0 || false);
			NGUITools.SetActive(this.compareAbilityWidget.lblDEF.gameObject, nValue3 != 0 || false);
			NGUITools.SetActive(this.compareAbilityWidget.lblARMOR.gameObject, nValue4 != 0 || false);
			this.compareAbilityWidget.lblATT.text = string.Format("{0:n0}", nValue);
			this.compareAbilityWidget.lblHP.text = string.Format("{0:n0}", nValue2);
			this.compareAbilityWidget.lblDEF.text = string.Format("{0:n0}", nValue3);
			this.compareAbilityWidget.lblARMOR.text = string.Format("{0:n0}", nValue4);
		}
		else
		{
			NGUITools.SetActive(this.gridCompareAbility.gameObject, false);
		}

		this.InitSkillIcon();

		// Selects the first skill every time, which also plays that skill's animation on the
		// model.
		this.OnClickSkill(this.skillButton[0].gameObject);

		// The grow view is used only below max level, outside tutorials, outside refusion and when
		// transcendence is not due. Its picker is destroyed and rebuilt, so no selections from an
		// earlier view carry over.
		if (adjutant.iLv < AdjutantUtil.GetMaxLevel(adjutant) && !TutorialUIManager.Instance.IsTutorial() && !InventoryScene.IsShowRefusion && !AdjutantUtil.IsTranscendence(adjutant))
		{
			if (this.selectAdjutant != null)
			{
				GameObject.Destroy(this.selectAdjutant.gameObject);
				this.selectAdjutant = null;
			}

			this.selectAdjutant = NGUITools.AddChild(this.selectAdjutantPlace.gameObject, this.selectAdjutantPrefab).GetComponent<NGUISelectAdjutant>();

			this.NGUI_stageadjutantgrow_script.SetUI(this, this.selectAdjutant);
		}
		else
		{
			NGUITools.SetActive(this.uiGrowBtn.gameObject, false);

			NGUITools.SetActive(this.uiExp.gameObject, false);

			NGUITools.SetActive(this.fusionButton.gameObject, false);

			NGUITools.SetActive(this.evolutionButton.gameObject, false);

			NGUITools.SetActive(this.reFusionButton.gameObject, false);

			NGUITools.SetActive(this.disassembleButton.gameObject, false);

			NGUITools.SetActive(this.transcendenceButton.gameObject, false);

			// In any other case the grow controls are hidden and the fusion material list is
			// built.
			this.RefreshFusionSelectAdjutant();
		}

		NGUITools.SetActive(this.healingButton.gameObject, adjutant.IsWound());

		NGUITools.SetActive(this.healingTimeLabel.gameObject, adjutant.IsWound());

		// The equip buttons work only for an adjutant that is neither dispatched nor in promotion;
		// both other branches grey them out in the same way.
		if (adjutant.iDispatch == 0 && adjutant.isPromotion == 0)
		{
			this.BtnActive(true, this.btnAdjutantEquipStaff);
			this.BtnActive(true, this.btnAdjutantEquipGeneral);
			this.LabelActive(true, this.txtAdjutantEquipStaff);
			this.LabelActive(true, this.txtAdjutantEquipGeneral);
		}
		else if (DataManager.IsEquipedAdjutant(adjutant.strID))
		{
			this.BtnActive(false, this.btnAdjutantEquipStaff);
			this.BtnActive(false, this.btnAdjutantEquipGeneral);
			this.LabelActive(false, this.txtAdjutantEquipStaff);
			this.LabelActive(false, this.txtAdjutantEquipGeneral);
		}
		else
		{
			this.BtnActive(false, this.btnAdjutantEquipStaff);
			this.BtnActive(false, this.btnAdjutantEquipGeneral);
			this.LabelActive(false, this.txtAdjutantEquipStaff);
			this.LabelActive(false, this.txtAdjutantEquipGeneral);
		}

		// Release is offered for an equipped adjutant or one placed in a dominion.
		if (DataManager.IsEquipedAdjutant(adjutant.strID) || adjutant.iDomination > 0)
		{
			NGUITools.SetActive(this.adjutantReleaseButton.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(this.adjutantReleaseButton.gameObject, false);
		}

		this.bottomButtonGrid.Reposition();

		// Finds the highest grade among table rows that share this name and aptitude; if this
		// adjutant is grade 3 and rows exist at grades 3, 4 and 5, num23 becomes 5.
		int num23 = (int)this.viewAdjutantData.grade;
		foreach (KeyValuePair<string, stAdjutantData> keyValuePair in DataManager.m_arrAdjutantData)
		{
			if (keyValuePair.Value.name == this.viewAdjutantData.name)
			{
				if (keyValuePair.Value.m_AdjutantAptitude == this.viewAdjutantData.m_AdjutantAptitude)
				{
					int num24 = (int)keyValuePair.Value.grade;
					int num25;
					if (num23 < num24)
					{
						num25 = num24;
					}
					else
					{
						num25 = num23;
					}
					num23 = num25;
				}
			}
		}

		int characterLevelLimitATTRIIBUTE_ADJUTANT_FUSION_LIMIT = DataManager.GetETC("Account", "AdjutantFusionLimit");
		// Evolution is possible only below that top grade and below the account-wide fusion limit;
		// the tip then shows the material count for this grade, or -1 when the list is too short.
		if ((int)this.viewAdjutantData.grade < num23 && (int)this.viewAdjutantData.grade < characterLevelLimitATTRIIBUTE_ADJUTANT_FUSION_LIMIT)
		{
			this.isAbleEvolution = true;
			List<int> arrCountADJUTANT = DataManager.GetETC<int>("Account", "AdjutantFusionCount");
			int num26 = -1;
			if ((int)this.viewAdjutantData.grade > 0 && (int)this.viewAdjutantData.grade - 1 < arrCountADJUTANT.Count)
			{
				num26 = arrCountADJUTANT[(int)this.viewAdjutantData.grade - 1];
			}
			this.tipLabel.text = string.Format(DataManager.TEXT("adjutant evolution tip{0}{1}{2}{3}"), new object[]
			{
				this.viewAdjutantData.grade,
				DataManager.TEXT(this.viewAdjutantData.name),
				num26,
				(int)this.viewAdjutantData.grade + 1
			});
		}
		else
		{
			this.isAbleEvolution = false;
			this.tipLabel.text = string.Format(DataManager.TEXT("adjutant evolution max tip{0}{1}"), DataManager.TEXT(this.viewAdjutantData.name), num23);
		}

		NGUITools.SetActive(this.teamFXBtn.gameObject, DataManager.IsDeckBuffAdjutant(adjutant));

		this.RefreshButton();

		// Refusion and disassembly show their fixed gold costs and hide both equip buttons.
		if (InventoryScene.IsShowRefusion || InventoryScene.IsShowDisassemble)
		{
			int num27 = DataManager.GetETC("Adjutant", "AdjutantRefusionNeedGold");
			int num28 = DataManager.GetETC("Adjutant", "AdjutantDisassembleNeedGold");
			if (this.refusionPriceLabel != null)
			{
				this.refusionPriceLabel.text = string.Format("{0:n0}", num27);
			}
			if (this.disassemblePriceLabel != null)
			{
				this.disassemblePriceLabel.text = string.Format("{0:n0}", num28);
			}
			NGUITools.SetActive(this.adjutantEquipStaffButton.gameObject, false);
			NGUITools.SetActive(this.adjutantEquipGeneralButton.gameObject, false);
		}

		// Item slots are rebuilt on every call and skipped in refusion or disassembly. A slot is
		// initialised and wired to a click only when EquipItem exists, so it is left blank
		// otherwise.
		for (int n = 0; n < this.adjutantItemPlace.Length; n++)
		{
			if (this.adjutantitemSlotprefab != null && !InventoryScene.IsShowRefusion && !InventoryScene.IsShowDisassemble)
			{
				if (this.adjutantItemSlot[n] != null)
				{
					UnityEngine.Object.Destroy(this.adjutantItemSlot[n].gameObject);
					this.adjutantItemSlot[n] = null;
				}
				GameObject gameObject = NGUITools.AddChild(this.adjutantItemPlace[n].gameObject, this.adjutantitemSlotprefab);
				if (gameObject != null && adjutant.EquipItem != null)
				{
					this.adjutantItemSlot[n] = gameObject.GetComponent<NGUIAdjutantItemSlot>();
					this.adjutantItemSlot[n].Init(adjutant.EquipItem[n], n);
					this.adjutantItemSlot[n].RegistCallback(new NGUIAdjutantItemSlot.OnClickAdjutantItemSlot(this.OnClickAdjutantEquipItemSlot));
				}
			}
		}
	}

	/// <summary>
	/// Opens the equip layer for the clicked slot, but never while growing runs and never while a
	/// layer is already recorded.
	/// </summary>
	private void OnClickAdjutantEquipItemSlot(int _slotIndex)
	{
		if (this.NGUI_stageadjutantgrow_script != null && this.NGUI_stageadjutantgrow_script.bGrowING)
		{
			return;
		}
		if (this.adjutantEquipLayer == null)
		{
			this.adjutantEquipLayer = NGUITools.AddChild(this.nameCam.gameObject, this.adjutantEquipItemLayerPrefab).GetComponent<NGUIAdjutantEquipItemLayer>();
			this.adjutantEquipLayer.Init(this.viewAdjutant, (NGUIAdjutantEquipItemLayer.EType)_slotIndex);
		}
	}

	/// <summary>
	/// Same as the private slot handler, without the grow check, so a tutorial can open the layer
	/// itself.
	/// </summary>
	public void OnClickTutorialAdjutantEquipItemSlot(int _slotIndex)
	{
		if (this.adjutantEquipLayer == null)
		{
			this.adjutantEquipLayer = NGUITools.AddChild(this.nameCam.gameObject, this.adjutantEquipItemLayerPrefab).GetComponent<NGUIAdjutantEquipItemLayer>();
			this.adjutantEquipLayer.Init(this.viewAdjutant, (NGUIAdjutantEquipItemLayer.EType)_slotIndex);
		}
	}

	/// <summary>
	/// Records the tutorial's item first, because the equip completion path reads
	/// curAdjutantEquipItem.
	/// </summary>
	public void OnClickTutorialAdjutantEquipItem(NGUISelectAdjutantEquipItem data)
	{
		this.curAdjutantEquipItem = data.gtEquipItem;
		this.adjutantEquipLayer.OnClickAdjutantEquipItem(data);
	}

	/// <summary>
	/// Runs every frame against viewAdjutant: it updates the healing countdown and the equip
	/// buttons, then fills the state button from the first match of equipped, dominion, dispatch or
	/// promotion.
	/// </summary>
	private void Update()
	{
		// The wound timer runs 30 seconds past timeEnable. The label shows only the Hours, Minutes
		// and Seconds parts of the remaining span.
		DateTime t = this.viewAdjutant.timeEnable.ToLocalTime().AddSeconds(30.0);
		if (t > DataManager.serverTime)
		{
			TimeSpan timeSpan = t.Subtract(DataManager.serverTime);
			this.healingTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", Mathf.Abs(timeSpan.Hours), Mathf.Abs(timeSpan.Minutes), Mathf.Abs(timeSpan.Seconds));
			if (this.viewAdjutant.iDispatch == 0 && this.viewAdjutant.isPromotion == 0)
			{
				// Each equip button stays enabled unless the adjutant already sits in that slot
				// (Adjutant[0] for staff, Adjutant[1] for general).
				this.adjutantEquipStaffButton.isEnabled = (this.currentCharacter.Adjutant[0] != this.viewAdjutant.strID && true);
				this.adjutantEquipGeneralButton.isEnabled = (this.currentCharacter.Adjutant[1] != this.viewAdjutant.strID && true);
			}
		}
		else
		{
			if (this.viewAdjutant.m_nHealingPrice != 0)
			{
				// Once the timer has passed, the cached healing price is cleared.
				this.viewAdjutant.m_nHealingPrice = 0;
			}
			if (this.viewAdjutant.iDispatch == 0 && this.viewAdjutant.isPromotion == 0)
			{
				this.adjutantEquipStaffButton.isEnabled = (this.currentCharacter.Adjutant[0] != this.viewAdjutant.strID && true);
				this.adjutantEquipGeneralButton.isEnabled = (this.currentCharacter.Adjutant[1] != this.viewAdjutant.strID && true);
			}
		}

		NGUITools.SetActive(this.healingButton.gameObject, this.viewAdjutant.IsWound());

		NGUITools.SetActive(this.healingTimeLabel.gameObject, this.viewAdjutant.IsWound());

		// An equipped adjutant shows "Mounting" with the visit button greyed out; this branch wins
		// over the others.
		if (this.viewAdjutant.strID != null && DataManager.IsEquipedAdjutant(this.viewAdjutant.strID))
		{
			this.stateButton.gameObject.SetActive(true);
			this.stateButton.isEnabled = true;
			this.stateLabel.text = DataManager.TEXT("Mounting");
			this.BtnActive(false, this.stateVisitTexture);
		}
		else if (this.viewAdjutant.iDomination > 0)
		{
			// For a dominion adjutant the state button appears only if the land data is found.
			// Lands with a positive origin requirement put the land's name in front of the label.
			bool flag = false;
			stDominionLandData stDominionLandData;
			if (this.mySelectedAdjutantInfo != null)
			{
				if (DataManager.GetDominionLandData(this.mySelectedAdjutantInfo.nLandIndex, out stDominionLandData))
				{
					flag = true;
				}
			}
			else if (DataManager.GetDominionLandData(this.myLandSelectedAdjutantInfo.nLandIndex, out stDominionLandData))
			{
				flag = true;
			}

			if (flag)
			{
				this.stateButton.gameObject.SetActive(true);
				this.stateButton.isEnabled = true;
				this.stateLabel.text = DataManager.TEXT("Batching");
				this.BtnActive(true, this.stateVisitTexture);
				if (stDominionLandData.m_nOriginRequirement > 0)
				{
					this.stateLabel.text = DataManager.TEXT(stDominionLandData.landName) + " " + this.stateLabel.text;
				}
			}
			else
			{
				this.stateTexture.gameObject.SetActive(false);
				this.stateButton.gameObject.SetActive(false);
				this.stateButton.isEnabled = false;
				this.BtnActive(false, this.stateVisitTexture);
			}
		}
		else if (this.viewAdjutant.iDispatch == 1)
		{
			this.stateButton.gameObject.SetActive(true);
			this.stateButton.isEnabled = true;
			this.BtnActive(false, this.stateVisitTexture);
			this.stateLabel.text = DataManager.TEXT("Dispatching");

			// While dispatched, a countdown box that is already open is updated each frame with
			// the time left.
			int num = this.CheckDispatchTime();
			if (num == 0)
			{
				if (this.timeCheckMessageBox != null)
				{
					this.CreateRemainDispatchTimeMessageBox();
				}
			}
			else if (num == 1)
			{
				if (this.timeCheckMessageBox != null)
				{
					this.CreateGotoWhilteahllMessageBox();
				}
			}
		}
		else if (this.viewAdjutant.isPromotion == 1)
		{
			this.stateButton.gameObject.SetActive(true);
			this.stateButton.isEnabled = true;
			this.BtnActive(false, this.stateVisitTexture);
			this.stateLabel.text = DataManager.TEXT("Reinfocing");

			// Once reinforcement ends with a countdown box open, that box is closed and replaced
			// by the "go to school" prompt; Terminate and the null assignment must come first,
			// because the create method only works when the field is null.
			int num2 = this.CheckReinforceTime();
			if (num2 == 0)
			{
				if (this.timeCheckMessageBox != null)
				{
					this.CreateRemainReinforceTimeMessageBox();
				}
			}
			else if (num2 == 1 && this.timeCheckMessageBox != null)
			{
				this.timeCheckMessageBox.Terminate();
				this.timeCheckMessageBox = null;
				this.CreateGotoSchoolMessageBox();
			}
		}
		else
		{
			this.stateTexture.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Finds every stat label by fixed child name, so renaming a child in the prefab breaks this
	/// lookup. It also builds the skill icon and glow arrays to the length of skillButton.
	/// </summary>
	private void SetupWidget()
	{
		this.mySelectedAbilityWidget.lblLevel = this.gridAbility.transform.FindChild("LabelLevel").GetComponent<UILabel>();
		this.mySelectedAbilityWidget.lblATT = this.gridAbility.transform.FindChild("LabelATT").GetComponent<UILabel>();
		this.mySelectedAbilityWidget.lblHP = this.gridAbility.transform.FindChild("LabelHP").GetComponent<UILabel>();
		this.mySelectedAbilityWidget.lblDEF = this.gridAbility.transform.FindChild("LabelDEF").GetComponent<UILabel>();
		this.mySelectedAbilityWidget.lblARMOR = this.gridAbility.transform.FindChild("LabelRNG").GetComponent<UILabel>();
		this.myAbilityWidget2.lblLDS = this.gridAbility2.transform.FindChild("LabelLDS").GetComponent<UILabel>();
		this.myAbilityWidget2.lblSTR = this.gridAbility2.transform.FindChild("LabelSTR").GetComponent<UILabel>();
		this.myAbilityWidget2.lblINT = this.gridAbility2.transform.FindChild("LabelINT").GetComponent<UILabel>();
		this.myAbilityWidget2.lblPOL = this.gridAbility2.transform.FindChild("LabelPOL").GetComponent<UILabel>();
		this.myReinforceAbilityWidget.lblATTReinforce = this.gridAbility3.transform.FindChild("LabelATTReinforce").GetComponent<UILabel>();
		this.myReinforceAbilityWidget.lblDEFReinforce = this.gridAbility3.transform.FindChild("LabelDEFReinforce").GetComponent<UILabel>();
		this.myReinforceAbilityWidget.lblHPReinforce = this.gridAbility3.transform.FindChild("LabelHPReinforce").GetComponent<UILabel>();
		this.compareAbilityWidget.lblATT = this.gridCompareAbility.transform.FindChild("LabelATT").GetComponent<UILabel>();
		this.compareAbilityWidget.lblHP = this.gridCompareAbility.transform.FindChild("LabelHP").GetComponent<UILabel>();
		this.compareAbilityWidget.lblDEF = this.gridCompareAbility.transform.FindChild("LabelDEF").GetComponent<UILabel>();
		this.compareAbilityWidget.lblARMOR = this.gridCompareAbility.transform.FindChild("LabelRNG").GetComponent<UILabel>();
		this.compareAbilityWidget.lblATTArrow = this.compareAbilityWidget.lblATT.transform.FindChild("NGUI_PRF_UpDownArrow").GetComponent<NGUIUpDownArrow>();
		this.compareAbilityWidget.lblHPArrow = this.compareAbilityWidget.lblHP.transform.FindChild("NGUI_PRF_UpDownArrow").GetComponent<NGUIUpDownArrow>();
		this.compareAbilityWidget.lblDEFArrow = this.compareAbilityWidget.lblDEF.transform.FindChild("NGUI_PRF_UpDownArrow").GetComponent<NGUIUpDownArrow>();
		this.compareAbilityWidget.lblARMORArrow = this.compareAbilityWidget.lblARMOR.transform.FindChild("NGUI_PRF_UpDownArrow").GetComponent<NGUIUpDownArrow>();
		this.skillButtonTexture = new UITexture[this.skillButton.Length];
		this.skillButtonGlowTexture = new UITexture[this.skillButton.Length];
		for (int i = 0; i < this.skillButton.Length; i++)
		{
			this.skillButtonTexture[i] = this.skillButton[i].transform.FindChild("TextureSkill").GetComponent<UITexture>();
			this.skillButtonGlowTexture[i] = this.skillButton[i].transform.FindChild("TextureGlow").GetComponent<UITexture>();
		}
	}

	/// <summary>
	/// Called by LoadMob when the model is ready; it builds the model on the left of the panel,
	/// tagged "Player" with a capsule collider so OnMouse1Down's raycast can hit it.
	/// </summary>
	public void LoadAdjutantCallback(GameObject obj, string strMeshFileUrl, string strAtlasFileUrl, GameObject trans_obj, int nLevel)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(obj, Vector3.zero, Quaternion.identity);
		this.adjutantCtrl = gameObject.AddComponent<Adjutant>();
		this.adjutantCtrl.InitMesh();
		adjutantCtrl.name = viewAdjutantData.strKey;
		adjutantCtrl.strCharKey = viewAdjutantData.strKey;
		this.adjutantCtrl.transform.parent = this.adjutantPanel.transform;
		this.adjutantCtrl.transform.localPosition = new Vector3(-900f, 100, 0f);
		this.adjutantCtrl.transform.localRotation = Quaternion.Euler(new Vector3(0f, 168f, 0f));
		this.adjutantCtrl.SetAdjutantData(this.viewAdjutant, this.currentCharacter);
		this.adjutantCtrl.colRim = SceneState.Instance.m_adjutantRimColor;
		this.adjutantCtrl.tag = "Player";
		CapsuleCollider capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
		capsuleCollider.center = new Vector3(0f, 2f, 0f);
		capsuleCollider.radius = 0.8f;
		capsuleCollider.height = 3.8f;
		// Every non-particle material gets the bump shader; renderers on particle systems keep
		// their own.
		foreach (Renderer renderer in this.adjutantCtrl.GetComponentsInChildren<Renderer>())
		{
			for (int j = 0; j < renderer.materials.Length; j++)
			{
				if (renderer.gameObject.GetComponent<ParticleSystem>() == null)
				{
					renderer.materials[j].shader = Shader.Find("TK/NoLightProbeBump");
				}
			}
		}

		this.adjutantCtrl.SetDefaultShader(null);
		// The equip animation plays at once, so the model does not appear in a default pose.
		this.adjutantCtrl.anim[0].Play(Attacker.AnimSet.EQUIP);
	}

	private void InitAdjutant()
	{
		if (this.adjutantCtrl == null)
		{
			string strMeshName = string.Format("Mob/Enemy/{0}", this.viewAdjutantData.skin);
			DataManager.DebugLog("strMeshName : " + strMeshName);
			MainController.dataMgr.LoadMob(strMeshName, this.viewAdjutantData.strKey, string.Empty, null, 0, new DataManager.LoadMobCallback(this.LoadAdjutantCallback));
		}
		else
		{
			this.adjutantCtrl.SetAdjutantData(this.viewAdjutant, this.currentCharacter);
			this.adjutantCtrl.anim[0].Play(Attacker.AnimSet.EQUIP);
		}
	}

	/// <summary>
	/// A skill button whose id has no skill data is hidden, and the grid closes the gap. The third
	/// icon always comes from nSkillId3.
	/// </summary>
	private void InitSkillIcon()
	{
		for (int i = 0; i < this.skillButton.Length; i++)
		{
			int num = 0;
			if (i == 0)
			{
				num = (int)this.viewAdjutantData.nSkillId1;
			}
			else if (i == 1)
			{
				num = (int)this.viewAdjutantData.nSkillId2;
			}
			else if (i == 2)
			{
				num = (int)this.viewAdjutantData.nSkillId3;
			}

			stSkillData stSkillData;
			if (DataManager.GetSkillData(num, out stSkillData) == false)
			{
				NGUITools.SetActive(this.skillButton[i].gameObject, false);
				continue;
			}

			NGUITools.SetActive(this.skillButton[i].gameObject, true);
			string imageName = stSkillData.strIcon;
			this.skillButtonTexture[i].mainTexture = MainController.dataMgr.LoadSkillImages(imageName);
		}

		this.skillButtonGrid.Reposition();
	}

	/// <summary>
	/// Points picker clicks at the fusion handler instead of the grow panel, closes the grow panel,
	/// then rebuilds the material list and the tab label.
	/// </summary>
	public void FusionPageChange()
	{
		this.selectAdjutant.RegisterCallback(new NGUISelectAdjutantItemData.OnAdjutantItemClick(this.OnClickAdjutantItemFusion), null);
		this.NGUI_stageadjutantgrow_script.Close();
		this.RefreshFusionSelectAdjutant();
		this.RefreshButton();
	}

	/// <summary>
	/// The fusion tab label follows the mode, in this order: refusion, disassemble, transcendence,
	/// then reinforce.
	/// </summary>
	private void RefreshButton()
	{
		UILabel[] componentsInChildren = this.toggleFusion.GetComponentsInChildren<UILabel>();
		foreach (UILabel uilabel in componentsInChildren)
		{
			if (InventoryScene.IsShowRefusion)
			{
				uilabel.text = DataManager.TEXT("ReFusion");
			}
			else if (InventoryScene.IsShowDisassemble)
			{
				uilabel.text = DataManager.TEXT("Desassemble");
			}
			else if (AdjutantUtil.IsTranscendence(this.viewAdjutant))
			{
				uilabel.text = DataManager.TEXT("Transcendence");
			}
			else
			{
				uilabel.text = DataManager.TEXT("Reinforce");
			}
		}
	}

	/// <summary>
	/// Builds the candidate materials for the current mode, applies the saved sort, and then either
	/// shows one blocking message or shows the list with the button that fits the mode. It resets
	/// both the picked list and curMaterialNum at the start.
	/// </summary>
	public void RefreshFusionSelectAdjutant()
	{
		int num = 0;
		this.curMaterialNum = 0;
		this.staffUILeft.Clear();
		ArrayList arrayList = new ArrayList();

		// The picker is set up for fusion only when none exists; one left over from the grow view
		// keeps its own settings.
		if (this.selectAdjutant == null)
		{
			this.selectAdjutant = NGUITools.AddChild(this.selectAdjutantPlace.gameObject, this.selectAdjutantPrefab).GetComponent<NGUISelectAdjutant>();
			this.selectAdjutant.SetScrollViewCount(4);
			this.selectAdjutant.SetHideEmpty(true);
			this.selectAdjutant.SetOnlyScollViewMode(true);
			this.selectAdjutant.EnableSortButton(true);
			this.selectAdjutant.SetSortButtonPos(135f, 170f, 0f);
			this.selectAdjutant.RegisterCallback(new NGUISelectAdjutantItemData.OnAdjutantItemClick(this.OnClickAdjutantItemFusion), null);
			this.selectAdjutant.SetScrollViewoffset(-277f, 89f);
			this.selectAdjutant.SetScrollViewRect(0f, 0f, 700f, 390f);
			this.selectAdjutant.SetScrollViewDepth(26);
			this.selectAdjutant.SetAccending(true);
		}

		this.materialNum = 0;
		// Modes take priority in order: a due transcendence, then refusion, then normal fusion
		// below grade 6, then grade 6 and up. The last two need the viewed adjutant at max level.
		if (AdjutantUtil.IsTranscendence(viewAdjutant))
		{
			arrayList = AdjutantUtil.GetTranscendenceMaterialList(viewAdjutant);
		}
		else if (InventoryScene.IsShowRefusion)
		{
			arrayList = DataManager.GetReFusionAdjutantList(this.viewAdjutant.strID);
		}
		else if ((int)this.viewAdjutantData.grade < 6 && AdjutantUtil.IsMaxLevel2(viewAdjutant))
		{
			// A fusion material must have the same grade and be at max level, and must not be the
			// viewed adjutant. Equipped, dominion, dispatched, promoted, wounded, attribute-bound
			// and corps-war adjutants are all skipped.
			foreach (stAdjutant stAdjutant in DataManager.Instance.m_Adjutants)
			{
				stAdjutantData stAdjutantData;
				if (!DataManager.GetAdjutantData(stAdjutant.strDefaultKey, out stAdjutantData))
				{
					continue;
				}

				if ((int)stAdjutantData.grade != (int)this.viewAdjutantData.grade)
				{
					continue;
				}
				if (!AdjutantUtil.IsMaxLevel2(stAdjutant))
				{
					continue;
				}
				if (stAdjutant.strID == this.viewAdjutant.strID)
				{
					continue;
				}
				if (DataManager.IsEquipedAdjutant(stAdjutant.strID))
				{
					continue;
				}
				if (stAdjutant.iDomination != 0)
				{
					continue;
				}
				if (stAdjutant.iDispatch != 0)
				{
					continue;
				}
				if (stAdjutant.isPromotion != 0)
				{
					continue;
				}
				if (stAdjutant.IsWound())
				{
					continue;
				}
				if (stAdjutant.isAttribute)
				{
					continue;
				}
				if (stAdjutant.isCorpsWar)
				{
					continue;
				}
				arrayList.Add(stAdjutant);
			}
		}
		else if ((int)this.viewAdjutantData.grade >= 6 && AdjutantUtil.IsMaxTranscendence(viewAdjutant) && AdjutantUtil.IsMaxLevel2(viewAdjutant))
		{
			// At grade 6 and up, materials must also be fully transcended, matching the viewed
			// adjutant's own requirement.
			foreach (stAdjutant stAdjutant2 in DataManager.Instance.m_Adjutants)
			{
				stAdjutantData stAdjutantData2;
				if (!DataManager.GetAdjutantData(stAdjutant2.strDefaultKey, out stAdjutantData2))
				{
					continue;
				}

				if ((int)stAdjutantData2.grade != (int)this.viewAdjutantData.grade)
				{
					continue;
				}
				if (!AdjutantUtil.IsMaxTranscendence(stAdjutant2))
				{
					continue;
				}
				if (!AdjutantUtil.IsMaxLevel2(stAdjutant2))
				{
					continue;
				}
				if (stAdjutant2.strID == this.viewAdjutant.strID)
				{
					continue;
				}
				if (DataManager.IsEquipedAdjutant(stAdjutant2.strID))
				{
					continue;
				}
				if (stAdjutant2.iDomination != 0)
				{
					continue;
				}
				if (stAdjutant2.iDispatch != 0)
				{
					continue;
				}
				if (stAdjutant2.isPromotion != 0)
				{
					continue;
				}
				if (stAdjutant2.IsWound())
				{
					continue;
				}
				if (stAdjutant2.isAttribute)
				{
					continue;
				}
				if (stAdjutant2.isCorpsWar)
				{
					continue;
				}
				arrayList.Add(stAdjutant2);
			}
		}

		// Without a saved value the picker uses sort type 3 and descending order.
		NGUISelectAdjutant.ESortType sortType = (NGUISelectAdjutant.ESortType)PlayerPrefs.GetInt(ADJUTANT_FUSION_SORT_KEY, 3);
		this.selectAdjutant.sortType = sortType;

		this.selectAdjutant.m_strRegKeyName = ADJUTANT_FUSION_SORT_KEY;
		int accending = PlayerPrefs.GetInt(ADJUTANT_FUSION_SORT_ASC_KEY, 0);
		this.selectAdjutant.SetAccending(accending == 1 && true);

		this.selectAdjutant.MakeList(arrayList, true);

		num = arrayList.Count;

		// Every action control is hidden first; the checks below turn on only what the matched
		// case needs.
		NGUITools.SetActive(this.selectAdjutantPlace.gameObject, false);

		NGUITools.SetActive(this.fusionButton.gameObject, false);

		NGUITools.SetActive(this.evolutionButton.gameObject, false);

		NGUITools.SetActive(this.reFusionButton.gameObject, false);

		NGUITools.SetActive(this.disassembleButton.gameObject, false);

		NGUITools.SetActive(this.materialInfoContainer.gameObject, false);

		NGUITools.SetActive(this.transcendenceButton.gameObject, false);

		// State codes come from CheckAdjutantInfoState: 3 dominion, 4 dispatch, 5 reinforce, 9
		// attribute, 10 corps war. The first matching message wins and leaves the list hidden.
		int num2 = this.CheckAdjutantInfoState(this.viewAdjutant.strID);
		if (num2 == 3)
		{
			this.fusionInfoLabel.text = DataManager.TEXT("The adjutant in dominion can not fusion.");
		}
		else if (num2 == 4)
		{
			this.fusionInfoLabel.text = DataManager.TEXT("The adjutant in dispatch can not fusion.");
		}
		else if (num2 == 5)
		{
			this.fusionInfoLabel.text = DataManager.TEXT("The adjutant in reinforce can not fusion.");
		}
		else if (num2 == 9)
		{
			this.fusionInfoLabel.text = DataManager.TEXT("AdjutantWaveStateText");
		}
		else if (num2 == 10)
		{
			this.fusionInfoLabel.text = DataManager.TEXT("CorpsAdjutantUseNotice");
		}
		else if (AdjutantUtil.IsTranscendence(viewAdjutant) && arrayList.Count == 0)
		{
			this.fusionInfoLabel.text = DataManager.TEXT("There is no need to transcend the material.");
		}
		else if (AdjutantUtil.IsMaxLevel2(this.viewAdjutant) && (int)this.viewAdjutantData.grade < 6 && (int)this.viewAdjutantData.grade >= 6 && !InventoryScene.IsShowRefusion)
		{
			this.fusionInfoLabel.text = DataManager.TEXT("Max adjutant rating.");
		}
		else if ((int)this.viewAdjutantData.grade < 6 && (int)this.viewAdjutant.iLv < 10 && !InventoryScene.IsShowRefusion)
		{
			this.fusionInfoLabel.text = DataManager.TEXT("Not enough the adjutant level. (Req level 10)");
		}
		else if (DataManager.IsEquipedAdjutant(this.viewAdjutant.strID))
		{
			this.fusionInfoLabel.text = DataManager.TEXT("Equiped adjutant can't fusion.");
		}
		else if ((int)this.viewAdjutantData.grade < 6 && num <= 0 && AdjutantUtil.IsMaxLevel2(viewAdjutant))
		{
			this.fusionInfoLabel.text = DataManager.TEXT("No material fusion adjutant.");
		}
		else if (!AdjutantUtil.IsFusion(this.viewAdjutant) && !AdjutantUtil.IsTranscendence(viewAdjutant) && AdjutantUtil.IsMaxLevel2(viewAdjutant) && !InventoryScene.IsShowRefusion)
		{
			this.fusionInfoLabel.text = DataManager.TEXT("The maximum level.");
		}
		else
		{
			// In the remaining case the list is shown with exactly one action for the mode:
			// transcendence, refusion, disassembly, or fusion together with evolution.
			NGUITools.SetActive(this.selectAdjutantPlace.gameObject, true);
			if (AdjutantUtil.IsTranscendence(viewAdjutant) && !InventoryScene.IsShowRefusion)
			{
				NGUITools.SetActive(this.reFusionButton.gameObject, false);

				NGUITools.SetActive(this.disassembleButton.gameObject, false);

				NGUITools.SetActive(this.fusionButton.gameObject, false);

				NGUITools.SetActive(this.evolutionButton.gameObject, false);

				NGUITools.SetActive(this.transcendenceButton.gameObject, true);
			}
			else if (InventoryScene.IsShowRefusion)
			{
				NGUITools.SetActive(this.reFusionButton.gameObject, true);

				NGUITools.SetActive(this.disassembleButton.gameObject, false);

				NGUITools.SetActive(this.transcendenceButton.gameObject, false);
			}
			else if (InventoryScene.IsShowDisassemble)
			{
				NGUITools.SetActive(this.reFusionButton.gameObject, false);

				NGUITools.SetActive(this.disassembleButton.gameObject, true);

				NGUITools.SetActive(this.transcendenceButton.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(this.reFusionButton.gameObject, false);

				NGUITools.SetActive(this.disassembleButton.gameObject, false);

				NGUITools.SetActive(this.fusionButton.gameObject, true);

				NGUITools.SetActive(this.evolutionButton.gameObject, true);

				NGUITools.SetActive(this.transcendenceButton.gameObject, false);
			}

			NGUITools.SetActive(this.materialInfoContainer.gameObject, true);

			this.fusionInfoLabel.text = string.Empty;
			this.fusionButton.transform.parent.gameObject.GetComponent<UIGrid>().Reposition();
			// Progress and button states are worked out last, from the counters as they stand
			// after the rebuild.
			this.RefreshFusionProgressContainer();
		}
	}

	/// <summary>
	/// Refreshes the material bar, its label and the enabled state of fusion, evolution and
	/// transcendence from curMaterialNum, materialNum and evolutionMaterialCriteria.
	/// </summary>
	private void RefreshFusionProgressContainer()
	{
		List<int> arrCountADJUTANT = DataManager.GetETC<int>("Account", "AdjutantFusionCount");

		this.evolutionMaterialCriteria = -1;

		if ((int)this.viewAdjutantData.grade > 0 && (int)this.viewAdjutantData.grade - 1 < arrCountADJUTANT.Count)
		{
			this.evolutionMaterialCriteria = arrCountADJUTANT[(int)this.viewAdjutantData.grade - 1];
		}

		if (InventoryScene.IsShowRefusion)
		{
			this.evolutionMaterialCriteria = 1;
		}

		if (AdjutantUtil.IsTranscendence(viewAdjutant))
		{
			this.evolutionMaterialCriteria = 1;
		}

		// With 2 of 4 picked the bar reads 0.5 and a red "2/4"; at 4 of 4 the label turns white. A
		// criterion of -1 gives a negative ratio, which is held at 0.
		float num = (float)this.curMaterialNum / (float)this.evolutionMaterialCriteria;
		float value;
		if (num < 0f)
		{
			value = 0f;
		}
		else
		{
			value = num;
		}
		num = value;
		this.materialAdjutantProgress.value = num;

		if (this.curMaterialNum == this.evolutionMaterialCriteria)
		{
			this.materialAdjutantProgressLabel.text = string.Format("[ffffff]{0}[-]/{1}", this.curMaterialNum, this.evolutionMaterialCriteria);
		}
		else
		{
			this.materialAdjutantProgressLabel.text = string.Format("[ff0000]{0}[-]/{1}", this.curMaterialNum, this.evolutionMaterialCriteria);
		}

		// Fusion needs exactly the required count; evolution also needs every pick to share the
		// viewed adjutant's key.
		this.fusionButton.isEnabled = (this.curMaterialNum == this.evolutionMaterialCriteria && true);

		if (this.isAbleEvolution)
		{
			this.evolutionButton.isEnabled = (this.materialNum == this.evolutionMaterialCriteria && true);
		}
		else
		{
			this.evolutionButton.isEnabled = false;
		}

		// When transcendence is due, its button shows only once the single material is picked.
		if (AdjutantUtil.IsTranscendence(this.viewAdjutant) && !InventoryScene.IsShowRefusion)
		{
			NGUITools.SetActive(this.fusionButton.gameObject, false);
			NGUITools.SetActive(this.evolutionButton.gameObject, false);
			NGUITools.SetActive(this.transcendenceButton.gameObject, this.curMaterialNum == this.evolutionMaterialCriteria);
		}

		// Tutorials force fusion on and evolution off, whatever the counts say.
		if (TutorialUIManager.Instance.IsTutorial())
		{
			this.fusionButton.isEnabled = true;
			this.evolutionButton.isEnabled = false;
		}
	}

	/// <summary>
	/// Returns -1 with no dispatch info or an inactive quest, 1 once finish + 30 s has passed, and
	/// otherwise 0, storing the time left in CheckIterval.
	/// </summary>
	private int CheckDispatchTime()
	{
		if (this.mySelectedAdjutantInfo == null || this.myQuest.nState <= 0)
		{
			return -1;
		}
		DateTime t = this.myQuest.timeFinishDispatch.ToLocalTime().AddSeconds(30.0);
		if (t < DataManager.serverTime)
		{
			return 1;
		}
		this.CheckIterval = t.Subtract(DataManager.serverTime);
		return 0;
	}

	/// <summary>
	/// Returns -1 without dominion info or with an empty or literal "null" school uid, 1 once the
	/// completion time plus 30 seconds has passed, and otherwise 0 with the time left stored in
	/// CheckInterval1.
	/// </summary>
	private int CheckReinforceTime()
	{
		if (this.mySelectedAdjutantInfo == null || string.IsNullOrEmpty(this.mySchoolSelectedAdjutantInfo.uid) || this.mySchoolSelectedAdjutantInfo.uid == "null")
		{
			return -1;
		}
		DateTime t = this.mySchoolSelectedAdjutantInfo.timeComplete.ToLocalTime().AddSeconds(30.0);
		if (t < DataManager.serverTime)
		{
			return 1;
		}
		this.CheckInterval1 = t.Subtract(DataManager.serverTime);
		return 0;
	}

	/// <summary>
	/// Clicking the state button asks to go to the adjutant's dominion land. While dispatched or in
	/// promotion it closes any open box and opens a fresh countdown or "go to" box.
	/// </summary>
	public void OnClickState(GameObject go)
	{
		if (this.viewAdjutant.iDomination > 0)
		{
			stDominionLandData stDominionLandData;
			if (this.mySelectedAdjutantInfo != null)
			{
				DataManager.GetDominionLandData(this.mySelectedAdjutantInfo.nLandIndex, out stDominionLandData);
			}
			else
			{
				DataManager.GetDominionLandData(this.myLandSelectedAdjutantInfo.nLandIndex, out stDominionLandData);
			}
			string title = DataManager.TEXT("Adjutant Info");
			string msg = string.Format(DataManager.TEXT("Are you sure want to move to [{0}] dominion?"), DataManager.TEXT(stDominionLandData.landName));
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			nguimessageBox.registerEvent(new EventDelegate(this, "OnClickGotoDominionOK"), null, null, null);
			nguimessageBox.transform.parent = this.nameCam.transform;
			nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		else if (this.viewAdjutant.iDispatch == 1)
		{
			if (this.mySelectedAdjutantInfo != null)
			{
				int num = this.CheckDispatchTime();
				if (this.timeCheckMessageBox != null)
				{
					this.timeCheckMessageBox.Terminate();
					this.timeCheckMessageBox = null;
				}
				if (num == 0)
				{
					this.CreateRemainDispatchTimeMessageBox();
				}
				else if (num == 1)
				{
					this.CreateGotoWhilteahllMessageBox();
				}
			}
		}
		else if (this.viewAdjutant.isPromotion == 1 && this.mySelectedAdjutantInfo != null)
		{
			if (this.timeCheckMessageBox != null)
			{
				this.timeCheckMessageBox.Terminate();
				this.timeCheckMessageBox = null;
			}
			int num2 = this.CheckReinforceTime();
			if (num2 == 0)
			{
				this.CreateRemainReinforceTimeMessageBox();
			}
			else if (num2 == 1)
			{
				this.CreateGotoSchoolMessageBox();
			}
		}
	}

	/// <summary>
	/// Builds the text from CheckIterval, so CheckDispatchTime has to run first; an open box only
	/// has its text replaced.
	/// </summary>
	private void CreateRemainDispatchTimeMessageBox()
	{
		string msg = string.Format(DataManager.TEXT("{0}'s remain dispatch time {1}"), DataManager.TEXT(this.viewAdjutantData.name), string.Format("{0:00}:{1:00}:{2:00}", Mathf.Abs(this.CheckIterval.Hours), Mathf.Abs(this.CheckIterval.Minutes), Mathf.Abs(this.CheckIterval.Seconds)));
		if (this.timeCheckMessageBox == null)
		{
			string title = DataManager.TEXT("Adjutant Info");
			this.timeCheckMessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			this.timeCheckMessageBox.transform.parent = this.nameCam.transform;
			this.timeCheckMessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		else
		{
			this.timeCheckMessageBox.SetText(msg);
		}
	}

	private void CreateRemainReinforceTimeMessageBox()
	{
		string msg = string.Format(DataManager.TEXT("{0}'s remain reinforce time {1}"), DataManager.TEXT(this.viewAdjutantData.name), string.Format("{0:00}:{1:00}:{2:00}", Mathf.Abs(this.CheckInterval1.Hours), Mathf.Abs(this.CheckInterval1.Minutes), Mathf.Abs(this.CheckInterval1.Seconds)));
		if (this.timeCheckMessageBox == null)
		{
			string title = DataManager.TEXT("Adjutant Info");
			this.timeCheckMessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			this.timeCheckMessageBox.transform.parent = this.nameCam.transform;
			this.timeCheckMessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		else
		{
			this.timeCheckMessageBox.SetText(msg);
		}
	}

	/// <summary>
	/// Opens the box only when none is open.
	/// </summary>
	private void CreateGotoWhilteahllMessageBox()
	{
		if (this.timeCheckMessageBox == null)
		{
			string title = DataManager.TEXT("Adjutant Info");
			string msg = DataManager.TEXT("Dispatch was completed. Are you sure want to move the whitehall?");
			this.timeCheckMessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			this.timeCheckMessageBox.registerEvent(new EventDelegate(this, "OnClickGotoWhitehallOK"), null, null, null);
			this.timeCheckMessageBox.transform.parent = this.nameCam.transform;
			this.timeCheckMessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}

	private void CreateGotoSchoolMessageBox()
	{
		if (this.timeCheckMessageBox == null)
		{
			string title = DataManager.TEXT("Adjutant Info");
			string msg = DataManager.TEXT("Reinforce was completed. Are you sure want to move the school?");
			this.timeCheckMessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			this.timeCheckMessageBox.registerEvent(new EventDelegate(this, "OnClickGotoSchoolOK"), null, null, null);
			this.timeCheckMessageBox.transform.parent = this.nameCam.transform;
			this.timeCheckMessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Records the land to visit and reloads the dominion list; the jump happens in
	/// DominionListCallback.
	/// </summary>
	private void OnClickGotoDominionOK()
	{
		int i = 0;
		if (this.mySelectedAdjutantInfo != null)
		{
			i = this.mySelectedAdjutantInfo.nLandIndex;
		}
		else
		{
			i = this.myLandSelectedAdjutantInfo.nLandIndex;
		}

		this.nGotoLandNo = i;

		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_ReqDominionList(new DataManager.HttpCallback(DominionListCallback));
	}

	/// <summary>
	/// The wait screen closes first whatever the outcome. The jump to nGotoLandNo is sent even when
	/// the request failed, as long as the number is above 0.
	/// </summary>
	private void DominionListCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>DominionListCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("DominionListCallback : " + proxy.text);
			JSONNode jsonnode = JSON.Parse(proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				MainController.dataMgr.AddDominionList(jsonnode["capital"], (JSONArray)jsonnode["lands"]);
			}
		}

		if (this.nGotoLandNo > 0)
		{
			SendMessageUpwards("GotoDominionLand", this.nGotoLandNo);
		}
	}

	/// <summary>
	/// Only records the tutorial dominion's land number in nGotoLandNo.
	/// </summary>
	private void OnClickGotoWhitehallOK()
	{
		this.nGotoLandNo = DataManager.Instance.m_TutorialDominion.m_nDominionLandNo;
	}

	private void OnClickGotoSchoolOK()
	{
		this.nGotoLandNo = DataManager.Instance.m_TutorialDominion.m_nDominionLandNo;
	}

	/// <summary>
	/// Maps the clicked button to index 0 to 2 and ignores anything else. The third slot shows the
	/// leader skill when m_nSkillChange is not 0; it then updates the glow, texts and model
	/// animation.
	/// </summary>
	public void OnClickSkill(GameObject goSkill)
	{
		int num = -1;
		if (goSkill == this.skillButton[0].gameObject)
		{
			num = 0;
		}
		else if (goSkill == this.skillButton[1].gameObject)
		{
			num = 1;
		}
		else if (goSkill == this.skillButton[2].gameObject)
		{
			num = 2;
		}

		if (num < 0)
		{
			return;
		}

		int num2 = 0;
		if (num == 0)
		{
			num2 = (int)this.viewAdjutantData.nSkillId1;
		}
		else if (num == 1)
		{
			num2 = (int)this.viewAdjutantData.nSkillId2;
		}
		else if (num == 2)
		{
			if (this.viewAdjutant.m_nSkillChange == 0)
			{
				num2 = (int)this.viewAdjutantData.nSkillId3;
			}
			else
			{
				num2 = (int)this.viewAdjutantData.m_nSkillLeader2;
			}
		}

		// The special frame follows the third skill and is set before the skill lookup, so it
		// changes even when no skill data is found.
		NGUITools.SetActive(this.specialFrame.gameObject, num == 2);

		stSkillData stSkillData;
		if (DataManager.GetSkillData(num2, out stSkillData) == false)
		{
			return;
		}

		for (int i = 0; i < this.skillButton.Length; i++)
		{
			if (i == num)
			{
				NGUITools.SetActive(this.skillButtonGlowTexture[i].gameObject, true);
			}
			else
			{
				NGUITools.SetActive(this.skillButtonGlowTexture[i].gameObject, false);
			}
		}
		this.skillNameLabel.text = DataManager.TEXT(stSkillData.strSkillDescKey);
		this.skillDescLabel.text = DataManager.GetSkillDescString(stSkillData.strSkillDescKey);
		// Plays the Animator state "Base Layer.<strAnimation>" by hash, which needs the model to
		// be loaded already.
		int stateNameHash = Animator.StringToHash("Base Layer." + stSkillData.strAnimation);
		this.adjutantCtrl.anim[0].Play(stateNameHash);
	}

	/// <summary>
	/// Sets slot 0 and runs the shared enter-the-battle flow; nothing happens while growing runs.
	/// </summary>
	public void OnClickAdjutantEquipStaff(GameObject go)
	{
		if (this.NGUI_stageadjutantgrow_script != null && this.NGUI_stageadjutantgrow_script.bGrowING)
		{
			return;
		}
		this.nChange = 0;
		this.OnClickEnterTheBattle(go);
	}

	public void OnClickAdjutantEquipGeneral(GameObject go)
	{
		if (this.NGUI_stageadjutantgrow_script != null && this.NGUI_stageadjutantgrow_script.bGrowING)
		{
			return;
		}
		this.nChange = 1;
		this.OnClickEnterTheBattle(go);
	}

	/// <summary>
	/// Picks the removal flow: dominion adjutants get a reset request, a dispatched adjutant cannot
	/// be removed, one in promotion is offered a cancel, and any other is released from its slot.
	/// </summary>
	public void OnClickAdjutantRelease(GameObject go)
	{
		string title = DataManager.TEXT("Adjutant Info");
		string msg = string.Empty;
		if (!string.IsNullOrEmpty(this.viewAdjutant.strID))
		{
			if (this.viewAdjutant.iDomination > 0)
			{
				string[] arrDominionAdjutant = null;
				if (this.mySelectedAdjutantInfo != null)
				{
					arrDominionAdjutant = this.mySelectedAdjutantInfo.strAdjutantUID;
				}
				else
				{
					arrDominionAdjutant = this.myLandSelectedAdjutantInfo.strAdjutantUID;
				}
				if (arrDominionAdjutant == null)
				{
					return;
				}

				bool bHave = false;
				// Index 0 of the dominion list holds the governor. When the governor is removed
				// while other non-empty, non-"null" entries remain, the player is warned that
				// those go too.
				if (arrDominionAdjutant != null && arrDominionAdjutant[0] == this.viewAdjutant.strID)
				{
					for (int i = 1; i < arrDominionAdjutant.Length; i++)
					{
						if (!string.IsNullOrEmpty(arrDominionAdjutant[i]) && arrDominionAdjutant[i] != "null")
						{
							bHave = true;
							break;
						}
					}
				}

				if (bHave)
				{
					msg = DataManager.TEXT("(When governor fired, adjutant also removed.)");
					// Parentheses are stripped from the localized warning before it is shown.
					msg = msg.Replace("(", string.Empty);
					msg = msg.Replace(")", string.Empty);
					NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
					nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.OnClickRemoveAdjutantYes)), null, null, null);
				}
				else
				{
					NGUIGameUtils.CreateBindsAdjutantMessageBox(this.viewAdjutant.strID, new EventDelegate(new EventDelegate.Callback(OnClickRemoveAdjutantYes)), null);
				}
			}
			else
			{
				if (this.viewAdjutant.iDispatch == 1)
				{
					msg = DataManager.TEXT("Dispatch adjutant can't remove.");
					NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					return;
				}
				if (this.viewAdjutant.isPromotion == 1)
				{
					msg = DataManager.TEXT("Are you sure want to cancel adjutant reinforcement?");
					NGUIMessageBox nguimessageBox2 = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
					nguimessageBox2.registerEvent(new EventDelegate(new EventDelegate.Callback(this.OnClickCancelReinforceOK)), null, null, null);
				}
				else
				{
					// The slot comes from DataManager, so the release request targets the slot the
					// adjutant really holds.
					this.nChange = DataManager.GetAdjutantSlot(this.viewAdjutant.strID);
					NGUIGameUtils.CreateBindsAdjutantMessageBox(this.viewAdjutant.strID, new EventDelegate(new EventDelegate.Callback(OnClickAdjutantReleaseOK)), null);
				}
			}
		}
	}

	public void OnClickAdjutantReleaseOK()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReleaseAdjutant(this.viewAdjutant.strID, this.nChange, new DataManager.HttpCallback(ReleaseAdjutantcallback));
	}

	public void OnClickEnterTheBattleOK()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_EquipAdjutant(this.viewAdjutant.strID, this.nChange, new DataManager.HttpCallback(EquipAdjutantcallback));
	}

	public void OnClickEnterTheBattle(GameObject go)
	{
		// The shared utility runs the confirmation, and OnClickEnterTheBattleOK sends the request
		// to the slot in nChange.
		NGUIGameUtils.AdjutantEnterTheBattle(this.nChange, this.viewAdjutant.strID, DataManager.MyCharacter, new EventDelegate.Callback(this.OnClickEnterTheBattleOK));
	}

	/// <summary>
	/// Needs both the dominion record and a school entry from AdjutantSchoolInfoCallback; otherwise
	/// nSchoolSlot is still -1 and nothing is sent.
	/// </summary>
	private void OnClickCancelReinforceOK()
	{
		if (this.mySelectedAdjutantInfo == null || string.IsNullOrEmpty(this.mySchoolSelectedAdjutantInfo.uid))
		{
			return;
		}
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AdjutantCancelReinforce(this.nSchoolSlot, new DataManager.HttpCallback(this.AdjutantCancelReinforceCallback));
	}

	/// <summary>
	/// A capital record uses the main reset request and a land record uses the sub-dominion one;
	/// both send nDominionLandSlot.
	/// </summary>
	private void OnClickRemoveAdjutantYes()
	{
		NGUIWaitScreen.Begin(true);
		if (this.mySelectedAdjutantInfo != null)
		{
			MainController.dataMgr.SCV_ResetDominionAdjutant(this.mySelectedAdjutantInfo._id, this.nDominionLandSlot, new DataManager.HttpCallback(ResetDominionAdjutantCallback));
		}
		else
		{
			MainController.dataMgr.SCV_ResetSubDominionAdjutant(this.myLandSelectedAdjutantInfo._id, this.nDominionLandSlot, new DataManager.HttpCallback(ResetSubDominionAdjutantCallback));
		}
	}

	/// <summary>
	/// This reply is a comma-separated text, not JSON: the first piece carries the result, read
	/// through strParseValue after trailing newlines are trimmed.
	/// </summary>
	public void EquipAdjutantcallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>EquipAdjutantcallback : Server Error</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("EquipAdjutantcallback : " + proxy.text);
			string s = proxy.text.Trim(new char[]
			{
				'\n'
			});
			string[] array = s.Split(new char[]
			{
				','
			});
			int num = int.Parse(DataManager.strParseValue(array[0], "result"));
			DataManager.DebugLog("nValue : " + num);

			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
				this.OnFinishedEquipAdjutant();
				break;
			default:
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
				break;
			}
		}
	}

	public void ReleaseAdjutantcallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>ReleaseAdjutantcallback : Server Error</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("ReleaseAdjutantcallback : " + proxy.text);
			string s = proxy.text.Trim(new char[]
			{
				'\n'
			});
			string[] array = s.Split(new char[]
			{
				','
			});
			int num = int.Parse(DataManager.strParseValue(array[0], "result"));
			DataManager.DebugLog("nValue : " + num);

			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
				this.OnFinishedReleaseAdjutant();
				break;
			default:
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
				break;
			}
		}
	}

	public void OnClickHealing(GameObject go)
	{
		string title = DataManager.TEXT("Adjutan Info");
		string msg = string.Format(DataManager.TEXT("Are you sure want to healing with {0} golds?"), DataManager.GetHealingPrice(this.viewAdjutant));
		NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		nguimessageBox.registerEvent(new EventDelegate(this, "OnClickHealingOK"), null, null, null);
		nguimessageBox.transform.parent = this.nameCam.transform;
		nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	public void OnClickHealingOK()
	{
		if (DataManager.Instance.Gold < DataManager.GetHealingPrice(this.viewAdjutant))
		{
			string title = DataManager.TEXT("Adjutant Info");
			string msg = DataManager.TEXT("Not enough gold.");
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			nguimessageBox.transform.parent = this.nameCam.transform;
			nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		else
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_CureAdjutant(this.viewAdjutant.strID, new DataManager.HttpCallback(this.CureAdjutantCallback));
		}
	}

	/// <summary>
	/// Clears the compare boost on the adjutant that was last marked, clears the key, and restores
	/// the picker's equipped-first order.
	/// </summary>
	public static void ClearCompareAdjutant()
	{
		stAdjutant stAdjutant;
		if (!string.IsNullOrEmpty(NGUIStageAdjutantInfo.mySelectedAdjutant) && DataManager.GetAdjutant(NGUIStageAdjutantInfo.mySelectedAdjutant, out stAdjutant))
		{
			stAdjutant.m_nCompareBoost = 0;
			DataManager.SetAdjutant(stAdjutant.strID, stAdjutant);
		}
		NGUIStageAdjutantInfo.mySelectedAdjutant = string.Empty;
		NGUISelectAdjutant.m_sortFirstType = NGUISelectAdjutant.EFirstSortType.EQUIP_FIRST;
	}

	/// <summary>
	/// Marks this adjutant for comparison, puts the picker into compare-first order and closes the
	/// screen. The message still goes upward after Destroy, because Unity destroys objects only at
	/// the end of the frame.
	/// </summary>
	public void OnClickCompare(GameObject go)
	{
		NGUIStageAdjutantInfo.ClearCompareAdjutant();
		NGUIStageAdjutantInfo.mySelectedAdjutant = this.viewAdjutant.strID;
		NGUIStageAdjutantInfo.equipAdjutant = this.viewAdjutant.strID;
		this.viewAdjutant.m_nCompareBoost = 1;
		DataManager.SetAdjutant(this.viewAdjutant.strID, this.viewAdjutant);
		NGUISelectAdjutant.m_sortFirstType = NGUISelectAdjutant.EFirstSortType.COMPARE_FIRST;
		UnityEngine.Object.Destroy(base.gameObject);
		SendMessageUpwards("OnClickStageAdjutantInfoCompare");
	}

	/// <summary>
	/// Charges the server's minusMoney when it is present and falls back to the local price.
	/// </summary>
	public void CureAdjutantCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>CureAdjutantCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("CureAdjutantCallback : " + proxy.text);
			JSONNode jsonnode = JSON.Parse(proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
			{
				JSONArray jsonarray = (JSONArray)jsonnode["data"];
				JSONNode jsonnode2 = jsonarray[0];
				if (jsonnode2 != null)
				{
					int price = DataManager.GetHealingPrice(this.viewAdjutant);
					if (jsonnode2["minusMoney"] != null)
					{
						price = int.Parse((string)jsonnode2["minusMoney"]);
					}
					this.OnFinishedHealing(price);
				}
				break;
			}
			default:
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
				break;
			}
		}
	}

	/// <summary>
	/// Copies each school entry from the reply into the dominion record, then finds the slot whose
	/// uid equals the viewed adjutant's id, which the reinforce cancel needs.
	/// </summary>
	private void AdjutantSchoolInfoCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>AdjutantSchoolInfo : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("AdjutantSchoolInfo : " + proxy.text);
			JSONNode jsonnode = JSON.Parse(proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);

			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
			{
				JSONNode jsonnode2 = jsonnode["data"];
				JSONArray jsonarray = (JSONArray)jsonnode2;
				for (int i = 0; i < jsonarray.Count; i++)
				{
					this.mySelectedAdjutantInfo.AdjutantSchool[i].ParseSCV(jsonarray[i]);
				}
				for (int j = 0; j < this.mySelectedAdjutantInfo.AdjutantSchool.Length; j++)
				{
					if (this.mySelectedAdjutantInfo.AdjutantSchool[j].uid == this.viewAdjutant.strID)
					{
						this.nSchoolSlot = j;
						this.mySchoolSelectedAdjutantInfo = this.mySelectedAdjutantInfo.AdjutantSchool[j];
						break;
					}
				}
				break;
			}
			default:
				{
					NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
					nguimessageBox.transform.parent = this.nameCam.transform;
					nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
					break;
				}
			}
		}
	}

	/// <summary>
	/// On success the "slot" of the first data element decides whether the whole dominion list or
	/// one entry is cleared.
	/// </summary>
	private void ResetDominionAdjutantCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>ResetDominionAdjutantCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("ResetDominionAdjutantCallback : " + proxy.text);
			JSONNode jsonnode = JSON.Parse(proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);

			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
			{
				JSONNode jsonnode2 = jsonnode["data"];
				JSONArray jsonarray = (JSONArray)jsonnode2;
				if (jsonarray != null)
				{
					JSONNode jsonnode3 = jsonarray[0];
					int _slot = jsonnode3["slot"].AsInt;
					this.OnFinishedRemoveAdjutant(_slot);
				}
				break;
			}
			default:
				{
					NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
					nguimessageBox.transform.parent = this.nameCam.transform;
					nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
					break;
				}
			}
		}
	}

	private void ResetSubDominionAdjutantCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>ResetSubDominionAdjutantCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("ResetSubDominionAdjutantCallback : " + proxy.text);
			JSONNode jsonnode = JSON.Parse(proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
			{
				JSONNode jsonnode2 = jsonnode["data"];
				JSONArray jsonarray = (JSONArray)jsonnode2;
				if (jsonarray != null)
				{
					JSONNode jsonnode3 = jsonarray[0];
					int _slot = jsonnode3["slot"].AsInt;
					this.OnFinishedRemoveAdjutant(_slot);
				}
				break;
			}
			default:
				{
					NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
					nguimessageBox.transform.parent = this.nameCam.transform;
					nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Stores each returned quest in the dominion, marks every adjutant of myQuest as not
	/// dispatched, then clears myQuest.
	/// </summary>
	private void CancelReqQuestCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>CancelReqQuestCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("CancelReqQuestCallback : " + proxy.text);
			JSONNode jsonnode = JSON.Parse(proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);

			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
			{
				JSONArray jsonarray = (JSONArray)jsonnode["data"];
				for (int i = 0; i < jsonarray.Count; i++)
				{
					stQuest quest = new stQuest();
					quest.ParseSCV(jsonarray[i]);
					if (this.mySelectedAdjutantInfo != null)
					{
						this.mySelectedAdjutantInfo.SetQuest(quest);
					}
				}
				for (int j = 0; j < this.myQuest.strAdjutantUID.Length; j++)
				{
					stAdjutant stAdjutant;
					if (DataManager.GetAdjutant(this.myQuest.strAdjutantUID[j], out stAdjutant))
					{
						stAdjutant.iDispatch = 0;
						DataManager.SetAdjutant(stAdjutant.strID, stAdjutant);
					}
				}

				this.myQuest = default(stQuest);
				break;
			}
			default:
			{
				NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
				nguimessageBox.transform.parent = this.nameCam.transform;
				nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
				break;
			}
			}
		}
	}

	private void AdjutantCancelReinforceCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>AdjutantCancelReinforceCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("AdjutantCancelReinforceCallback : " + proxy.text);
			JSONNode jsonnode = JSON.Parse(proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
			{
				JSONNode jsonnode2 = jsonnode["data"];
				if (jsonnode2 != null)
				{
					string key = (string)jsonnode2["_id"];
					stAdjutant stAdjutant;
					if (DataManager.GetAdjutant(key, out stAdjutant))
					{
						stAdjutant.isPromotion = 0;
						DataManager.SetAdjutant(stAdjutant.strID, stAdjutant);
					}
				}
				this.OnFinishedCancelReinforce();
				break;
			}
			default:
				{
					NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
					nguimessageBox.transform.parent = this.nameCam.transform;
					nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
					break;
				}
			}
		}
	}

	/// <summary>
	/// On success the parsed adjutant goes to the fusion scene. On failure the fusion button is
	/// enabled again, since OnClickFusionOK disabled it before sending.
	/// </summary>
	private void ComposeAdjutantCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>ComposeAdjutantCallback : Server Error</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("ComposeAdjutantCallback : " + proxy.text);
			JSONNode jsonnode = JSON.Parse(proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
			{
				stAdjutant stAdjutant = new stAdjutant();
				stAdjutant.ParseSCV(jsonnode["data"]);
				this.OnFinishedFusion(stAdjutant);
				break;
			}
			default:
			{
				NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
				nguimessageBox.transform.parent = this.nameCam.transform;
				nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);

                    if (this.fusionButton != null)
                    {
                        this.fusionButton.isEnabled = true;
                    }

                    break;
			}
			}
		}
	}

	/// <summary>
	/// Evolution shares the fusion success and failure handling; NGUIFusion.isEvo was set before
	/// sending.
	/// </summary>
	private void CompletedEvolutionCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>CompletedEvolutionCallback : Server Error</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("CompletedEvolutionCallback : " + proxy.text);
			JSONNode jsonnode = JSON.Parse(proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
			{
				stAdjutant stAdjutant = new stAdjutant();
				stAdjutant.ParseSCV(jsonnode["data"]);
				this.OnFinishedFusion(stAdjutant);
				break;
			}
			default:
			{
				NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
				nguimessageBox.transform.parent = this.nameCam.transform;
				nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);

                    if (this.fusionButton != null)
                    {
                        this.fusionButton.isEnabled = true;
                    }

                    break;
			}
			}
		}
	}

	/// <summary>
	/// After a successful equip the shared utility updates the character's slots, the screen is
	/// rebuilt and the parent is told the adjutant changed.
	/// </summary>
	private void OnFinishedEquipAdjutant()
	{
		if (this.NGUI_stageadjutantgrow_script != null && this.NGUI_stageadjutantgrow_script.bGrowING)
		{
			return;
		}
		NGUIGameUtils.OnFinishedEquipAdjutant(this.viewAdjutant.strID, this.currentCharacter, this.nChange);
		this.SetInfo(this.viewAdjutant, this.viewCompareAdjutant);
		this.SendMessageUpwards("OnClickStageAdjutantInfo_ChangeAdjutant");
	}

	/// <summary>
	/// Updates DataManager only and notifies the parent; this screen is not rebuilt here.
	/// </summary>
	private void OnFinishedReleaseAdjutant()
	{
		DataManager.ReleaseAdjutant(this.viewAdjutant.strID);
		this.SendMessageUpwards("OnClickStageAdjutantInfo_ChangeAdjutant");
	}

	/// <summary>
	/// The sold adjutant (SaleAdjutantcallback's message) leaves the owned list with its gear, and
	/// the screen closes on the list, as a disassembled one does.
	/// </summary>
	private void OnFinishedAdjutantSelectedSellOK(stAdjutant adjutant)
	{
		DataManager.RemoveAdjutant(adjutant.strID);
		this.OnClickClose(null);
	}

	/// <summary>
	/// Healing resets the compare state, clears the wound timer and price, and takes the charged
	/// gold from the local balance.
	/// </summary>
	private void OnFinishedHealing(int price)
	{
		NGUIStageAdjutantInfo.ClearCompareAdjutant();
		this.viewAdjutant.m_nHealingPrice = 0;
		this.viewAdjutant.timeEnable = DateTime.MinValue;
		DataManager.Instance.Gold -= price;
		DataManager.SetAdjutant(this.viewAdjutant.strID, this.viewAdjutant);
		this.SendMessageUpwards("OnClickStageAdjutantInfo_ChangeAdjutant");
	}

	/// <summary>
	/// Clears the dominion flag on the viewed adjutant. Slot 0 empties the whole list and clears
	/// every member's flag, while any other slot empties just the matching entry. The screen is
	/// then rebuilt.
	/// </summary>
	private void OnFinishedRemoveAdjutant(int slot)
	{
		this.viewAdjutant.iDomination = 0;
		DataManager.SetAdjutant(this.viewAdjutant.strID, this.viewAdjutant);
		string[] array = null;
		if (this.mySelectedAdjutantInfo != null)
		{
			array = this.mySelectedAdjutantInfo.strAdjutantUID;
		}
		else
		{
			array = this.myLandSelectedAdjutantInfo.strAdjutantUID;
		}

		if (array == null)
		{
			return;
		}

		// In the slot 0 branch DataManager.SetDominionLand always receives the land record, even
		// when the capital record is the one being edited.
		if (slot == 0)
		{
			for (int i = 0; i < array.Length; i++)
			{
				stAdjutant stAdjutant;
				if (DataManager.GetAdjutant(array[i], out stAdjutant))
				{
					stAdjutant.iDomination = 0;
					DataManager.SetAdjutant(stAdjutant.strID, stAdjutant);
				}
				if (this.mySelectedAdjutantInfo != null)
				{
					this.mySelectedAdjutantInfo.strAdjutantUID[i] = string.Empty;
				}
				else
				{
					this.myLandSelectedAdjutantInfo.strAdjutantUID[i] = string.Empty;
				}
			}
			DataManager.SetDominionLand(this.myLandSelectedAdjutantInfo);
		}
		else
		{
			for (int j = 0; j < array.Length; j++)
			{
				if (this.mySelectedAdjutantInfo != null)
				{
					if (this.mySelectedAdjutantInfo.strAdjutantUID[j] == this.viewAdjutant.strID)
					{
						this.mySelectedAdjutantInfo.strAdjutantUID[j] = string.Empty;
						break;
					}
				}
				else if (this.myLandSelectedAdjutantInfo.strAdjutantUID[j] == this.viewAdjutant.strID)
				{
					this.myLandSelectedAdjutantInfo.strAdjutantUID[j] = string.Empty;
					DataManager.SetDominionLand(this.myLandSelectedAdjutantInfo);
					break;
				}
			}
		}

		this.nDominionLandSlot = -1;

		this.SetInfo(this.viewAdjutant, this.viewCompareAdjutant);

		this.SendMessageUpwards("OnClickStageAdjutantInfo_ChangeAdjutant");
	}

	/// <summary>
	/// Starts the fusion result scene, which takes over the cameras until OnFusionResult. The
	/// materials' gear is then dropped from DataManager, since the gear goes with them.
	/// </summary>
	public void OnFinishedFusion(stAdjutant fusion_result)
	{
		this.fusionButton.gameObject.SetActive(false);
		this.nameCam.gameObject.SetActive(false);
		this.adjutantCam.gameObject.SetActive(false);
		this.fusion = NGUITools.AddChild(null, this.fusionPrefab).GetComponent<NGUIFusion>();
		this.fusion.SetFusionInfo(this.viewAdjutant, this.staffUILeft, new NGUIFusion.OnFusionResult(this.OnFusionResult));
		this.fusion.SetFusionResult(fusion_result);

		foreach (stAdjutant stAdjutant in this.staffUILeft)
		{
			for (int i = 0; i < stAdjutant.EquipItem.Length; i++)
			{
				if (stAdjutant.EquipItem[i] == null)
				{
					continue;
				}
				stAdjutantEquipItem stAdjutantEquipItem = stAdjutant.EquipItem[i];
				DataManager.RemoveAdjutantEquipItem(stAdjutantEquipItem._id);
			}
		}

		// The picked list is cleared only after it has been passed to the fusion scene.
		this.staffUILeft.Clear();
		NGUITools.SetActive(this.selectAdjutantPlace.gameObject, false);
		this.adjutantNameLabel.text = "Lv." + this.viewAdjutant.iLv.ToString() + " " + DataManager.TEXT(this.viewAdjutantData.name);
	}

	private void OnFinishedCancelReinforce()
	{
		this.viewAdjutant.isPromotion = 0;
		this.mySchoolSelectedAdjutantInfo = default(stAdjutantSchool);
		this.SetInfo(this.viewAdjutant, this.viewCompareAdjutant);
		this.SendMessageUpwards("OnClickStageAdjutantInfo_ChangeAdjutant");
	}

	/// <summary>
	/// Called by the fusion scene when it finishes: the cameras come back, the parent receives the
	/// result, and the screen closes.
	/// </summary>
	public void OnFusionResult(stAdjutant resultAdjutant)
	{
		this.nameCam.gameObject.SetActive(true);
		this.adjutantCam.gameObject.SetActive(true);

		this.SendMessageUpwards("OnStageAdjutantInfo_FinishedFusionResult", resultAdjutant);

		this.DestroyFusionScene();

		this.OnClickClose(null);
	}

	public void DestroyFusionScene()
	{
		if (this.fusion != null)
		{
			NGUITools.DestroyImmediate(this.fusion.gameObject);
			this.fusion = null;
		}
	}

	/// <summary>
	/// Toggles the clicked adjutant, updates both counters and the picked list, and then undoes the
	/// click if it goes over the required count. With 4 required, a fifth pick is rolled back at
	/// once.
	/// </summary>
	public void OnClickAdjutantItemFusion(NGUISelectAdjutantItem data)
	{
		bool flag = data.ToggleCheck();
		stAdjutant adjutant = data.GetAdjutant();

		stAdjutantData stAdjutantData;
		DataManager.GetAdjutantData(adjutant.strDefaultKey, out stAdjutantData);
		if (flag)
		{
			// Only picks of the same key as the viewed adjutant count towards evolution.
			if (string.Compare(stAdjutantData.strKey, this.ViewAdjutant.strDefaultKey) == 0)
			{
				this.materialNum++;
			}
			this.staffUILeft.Add(adjutant);
			this.curMaterialNum++;
		}
		else
		{
			if (string.Compare(stAdjutantData.strKey, this.ViewAdjutant.strDefaultKey) == 0)
			{
				this.materialNum--;
			}
			this.staffUILeft.Remove(adjutant);
			this.curMaterialNum--;
		}

		List<int> arrCountADJUTANT = DataManager.GetETC<int>("Account", "AdjutantFusionCount");

		int num = -1;
		if ((int)this.viewAdjutantData.grade > 0 && (int)this.viewAdjutantData.grade - 1 < arrCountADJUTANT.Count)
		{
			num = arrCountADJUTANT[(int)this.viewAdjutantData.grade - 1];
		}

		if (InventoryScene.IsShowRefusion)
		{
			num = 1;
		}

		if (AdjutantUtil.IsTranscendence(viewAdjutant))
		{
			num = 1;
		}

		if (this.curMaterialNum > num)
		{
			if (data.GetAdjutant().strDefaultKey == this.ViewAdjutant.strDefaultKey)
			{
				this.materialNum--;
			}
			this.staffUILeft.Remove(data.GetAdjutant());
			// A second ToggleCheck clears the check the first call set.
			data.ToggleCheck();
			this.curMaterialNum--;
		}

		this.RefreshFusionProgressContainer();
	}

	/// <summary>
	/// Counts the picks that share the viewed adjutant's key; if there is any, a notice must be
	/// confirmed before the cost message.
	/// </summary>
	public void OnClickFusion(GameObject go)
	{
		int num = 0;
		string title = DataManager.TEXT("Fusion");
		string msg = string.Empty;
		foreach (stAdjutant stAdjutant in this.staffUILeft)
		{
			string nID = stAdjutant.strDefaultKey;
			if (nID == this.viewAdjutant.strDefaultKey)
			{
				num++;
			}
		}
		if (num > 0)
		{
			msg = DataManager.TEXT("AdjutantFusionNotice");

			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			nguimessageBox.registerEvent(new EventDelegate(this, "FusionCheckMessage"), null, null, null);
			nguimessageBox.transform.parent = this.nameCam.transform;
			nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		else
		{
			this.FusionCheckMessage();
		}
	}

	/// <summary>
	/// Shows phoenix feathers plus gold when feathers are needed and gold alone otherwise; its yes
	/// button leads to the equipment check.
	/// </summary>
	public void FusionCheckMessage()
	{
		stAdjutantData adjutantData;
		if (!DataManager.GetAdjutantData(this.viewAdjutant.strDefaultKey, out adjutantData))
		{
			return;
		}

		int num = 0;
		int num2 = 0;
		InventoryScene.GetAdjutantFusionExpense(adjutantData, out num, out num2);
		string title = DataManager.TEXT("Fusion");
		string msg = string.Empty;
		if (num > 0)
		{
			msg = string.Format(DataManager.TEXT("[A feather of the phoenix] x {0} and a {1} gold is consumed."), num, num2) + "\n" + DataManager.TEXT("Do you want to continue?");
		}
		else
		{
			msg = string.Format(DataManager.TEXT("{0} gold is consumed."), num2) + "\n" + DataManager.TEXT("Do you want to continue?");
		}
		msg = DataManager.TEXT("AdjutantFusionText") + "\n" + msg;
		NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		nguimessageBox.registerEvent(new EventDelegate(this, "OnCheckFusionAdjutantEquip"), null, null, null);
		nguimessageBox.transform.parent = this.nameCam.transform;
		nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// Warns before fusion when any material or the viewed adjutant holds gear with an id.
	/// </summary>
	private void OnCheckFusionAdjutantEquip()
	{
		bool bHave = false;
		foreach (stAdjutant stAdjutant in this.staffUILeft)
		{
			if (stAdjutant.EquipItem == null)
			{
				continue;
			}

			for (int j = 0; j < stAdjutant.EquipItem.Length; j++)
			{
				if (stAdjutant.EquipItem[j] == null)
				{
					continue;
				}
				if (!string.IsNullOrEmpty(stAdjutant.EquipItem[j]._id))
				{
					bHave = true;
				}
			}
		}

		for (int i = 0; i < this.viewAdjutant.EquipItem.Length; i++)
		{
			if (this.viewAdjutant.EquipItem[i] == null)
			{
				continue;
			}
			if (!string.IsNullOrEmpty(this.viewAdjutant.EquipItem[i]._id))
			{
				bHave = true;
			}
		}

		if (bHave)
		{
			string title = DataManager.TEXT("Equipment destroyed");
			string msg = DataManager.TEXT("All equipment is equipped with extinction. Do you want to continue?");
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, nameCam.gameObject);
			nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.OnClickFusionOK)), null, null, null);
			return;
		}
		this.OnClickFusionOK();
	}

	/// <summary>
	/// The button is disabled before the request is sent, so a second press cannot send it again;
	/// the failure callbacks enable it again.
	/// </summary>
	private void OnClickFusionOK()
	{
		this.fusionButton.isEnabled = false;

		// isEvo is static and is read by the fusion scene to tell fusion from evolution.
		NGUIFusion.isEvo = false;

		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_ComposeAdjutant(this.viewAdjutant.strID, ref this.staffUILeft, new DataManager.HttpCallback(ComposeAdjutantCallback));
	}

	/// <summary>
	/// Same cost confirmation as fusion, but it leads to the evolution equipment check.
	/// </summary>
	public void OnClickEvolution(GameObject go)
	{
		stAdjutantData adjutantData;
		if (!DataManager.GetAdjutantData(this.viewAdjutant.strDefaultKey, out adjutantData))
		{
			return;
		}
		int num = 0;
		int num2 = 0;
		InventoryScene.GetAdjutantFusionExpense(adjutantData, out num, out num2);
		string title = DataManager.TEXT("evolution");
		string msg = string.Empty;
		if (num > 0)
		{
			msg = string.Format(DataManager.TEXT("[A feather of the phoenix] x {0} and a {1} gold is consumed."), num, num2) + "\n" + DataManager.TEXT("Do you want to continue?");
		}
		else
		{
			msg = string.Format(DataManager.TEXT("{0} gold is consumed."), num2) + "\n" + DataManager.TEXT("Do you want to continue?");
		}
		msg = DataManager.TEXT("AdjutanEvolutionText") + "\n" + msg;
		NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		nguimessageBox.registerEvent(new EventDelegate(this, "OnCheckEvolutionAdjutantEquip"), null, null, null);
		nguimessageBox.transform.parent = this.nameCam.transform;
		nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	private void OnCheckEvolutionAdjutantEquip()
	{
		bool bHave = false;
		foreach (stAdjutant stAdjutant in this.staffUILeft)
		{
			if (stAdjutant.EquipItem == null)
			{
				continue;
			}

			for (int j = 0; j < stAdjutant.EquipItem.Length; j++)
			{
				if (stAdjutant.EquipItem[j] == null)
				{
					continue;
				}
				if (!string.IsNullOrEmpty(stAdjutant.EquipItem[j]._id))
				{
					bHave = true;
				}
			}
		}
		for (int i = 0; i < this.viewAdjutant.EquipItem.Length; i++)
		{
			if (this.viewAdjutant.EquipItem[i] == null)
			{
				continue;
			}
			if (!string.IsNullOrEmpty(this.viewAdjutant.EquipItem[i]._id))
			{
				bHave = true;
			}
		}
		if (bHave)
		{
			string title = DataManager.TEXT("Equipment destroyed");
			string msg = DataManager.TEXT("All equipment is equipped with extinction. Do you want to continue?");
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, this.nameCam.gameObject);
			nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.OnClickEvolutionOK)), null, null, null);
			return;
		}
		this.OnClickEvolutionOK();
	}

	/// <summary>
	/// Disables the fusion button, not the evolution one, and sets isEvo before the evolution
	/// request.
	/// </summary>
	private void OnClickEvolutionOK()
	{
		this.fusionButton.isEnabled = false;

		NGUIFusion.isEvo = true;

		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_EvolutionAdjutant(this.viewAdjutant.strID, ref this.staffUILeft, new DataManager.HttpCallback(CompletedEvolutionCallback));
	}

	public void OnClickGrow()
	{
		if (this.NGUI_stageadjutantgrow_script != null && this.NGUI_stageadjutantgrow_script.bGrowING)
		{
			return;
		}
		this.NGUI_stageadjutantgrow_script.OnClickGrow();
	}

	/// <summary>
	/// Never closes while growing runs. Either way of closing is followed by a refresh of the
	/// inventory screens, which are found by their clone object names.
	/// </summary>
	public void OnClickClose(GameObject go)
	{
		if (this.NGUI_stageadjutantgrow_script != null && this.NGUI_stageadjutantgrow_script.bGrowING)
		{
			return;
		}

		NGUIStageAdjutantInfo.ClearCompareAdjutant();

		if (this.onClickClose != null)
		{
			// The delegate and the upward message exclude each other; the delegate wins when it is
			// set.
			this.onClickClose();
		}
		else if (this != null)
		{
			SendMessageUpwards("OnClickStageAdjutantInfoClose");
		}

		GameObject gameObject = GameObject.Find("NGUI_PRF_Inven_AdjutantInfo_Selected(Clone)");
		if (gameObject != null)
		{
			NGUIInvenAdjutantInfoSelected component = gameObject.GetComponent<NGUIInvenAdjutantInfoSelected>();
			component.SetCardInfo(this.viewAdjutant, false);
		}
		GameObject gameObject2 = GameObject.Find("NGUI_Inventory(Clone)");
		if (gameObject2 != null)
		{
			InventoryScene component2 = gameObject2.GetComponent<InventoryScene>();
			component2.OnRefreshAdjutantMakeList();
			component2.OnRefreshAdjutantItem();
			component2.RefreshAdjutantEquipItemContents();
		}
	}

	/// <summary>
	/// Any non-null gear entry triggers the warning, and its yes button goes straight to the sale
	/// prompt. Otherwise attribute-bound and corps-war adjutants are refused with a notice.
	/// </summary>
	public void OnSelectedSellClick()
	{
		bool flag = false;
		for (int i = 0; i < this.viewAdjutant.EquipItem.Length; i++)
		{
			if (this.viewAdjutant.EquipItem[i] != null)
			{
				flag = true;
			}
		}
		if (flag)
		{
			string title = DataManager.TEXT("Equipment destroyed");
			string msg = DataManager.TEXT("All equipment is equipped with extinction. Do you want to continue?");
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, nameCam.gameObject);
			nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.OnSellMyAdjutant)), null, null, null);
			return;
		}
		if (this.viewAdjutant.isAttribute)
		{
			string title2 = DataManager.TEXT("Notice_title");
			string msg2 = DataManager.TEXT("AdjutantWaveStateText");
			NGUIMessageBox.CreateMessageBox(title2, msg2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, nameCam.gameObject);
			return;
		}
		if (this.viewAdjutant.isCorpsWar)
		{
			string title3 = DataManager.TEXT("Notice_title");
			string msg3 = DataManager.TEXT("CorpsAdjutantUseNotice");
			NGUIMessageBox.CreateMessageBox(title3, msg3, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, nameCam.gameObject);
			return;
		}
		this.OnSellMyAdjutant();
	}

	/// <summary>
	/// A bound adjutant sells for its bind price and bind currency. A currency that is neither gold
	/// nor crystal shows "Invalid SellType" in the confirmation.
	/// </summary>
	public void OnSellMyAdjutant()
	{
		stAdjutantData adjutantData;
		if (DataManager.GetAdjutantData(this.viewAdjutant.strDefaultKey, out adjutantData))
		{
			string text = string.Empty;
			int num = (int)adjutantData.m_Gold;
			int num2 = (int)adjutantData.m_supplyType;
			if (!NGUIGameUtils.IsBindsAdjutant(this.viewAdjutant.strID))
			{
				num = (int)adjutantData.m_Gold;
				num2 = (int)adjutantData.m_supplyType;
			}
			else
			{
				num = (int)adjutantData.m_bindsGold;
				num2 = (int)adjutantData.m_bindsSupplyType;
			}
			if (DataManager.GetStringDefine("GOLD") == num2)
			{
				text = string.Format(DataManager.TEXT("Are you sure you want to {0} gold sell {1}?"), num, DataManager.TEXT(adjutantData.name));
			}
			else if (DataManager.GetStringDefine("CRYSTAL") == num2)
			{
				text = string.Format(DataManager.TEXT("Are you sure you want to {0} crystal sell {1}?"), num, DataManager.TEXT(adjutantData.name));
			}
			else
			{
				text = "Invalid SellType";
			}
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Item Sell"), text, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, nameCam.gameObject);
			nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.OnClickAdjutantSelectedSellOK)), null, null, null);
		}
	}

	/// <summary>
	/// State codes 1, 3, 4 and 5 from DataManager (equipped, dominion, dispatch, reinforce) block
	/// the sale with a message.
	/// </summary>
	public void OnClickAdjutantSelectedSellOK()
	{
		string title = DataManager.TEXT("Adjutant");
		string empty = string.Empty;
		int num = DataManager.CheckAdjutantState(this.viewAdjutant.strID, false);
		if (num == 1)
		{
			empty = DataManager.TEXT("The adjutant in equipment can not sell.");
			NGUIMessageBox.CreateMessageBox(title, empty, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		if (num == 3)
		{
			empty = DataManager.TEXT("The adjutant in dominion can not sell.");
			NGUIMessageBox.CreateMessageBox(title, empty, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		if (num == 4)
		{
			empty = DataManager.TEXT("The adjutant in dispatch can not sell.");
			NGUIMessageBox.CreateMessageBox(title, empty, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		if (num == 5)
		{
			empty = DataManager.TEXT("The adjutant in reinforce can not sell.");
			NGUIMessageBox.CreateMessageBox(title, empty, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		this.OnCheckSaleAdjutantEquip();
	}

	private void OnCheckSaleAdjutantEquip()
	{
		bool bHave = false;
		foreach (stAdjutant stAdjutant in this.staffUILeft)
		{
			if (stAdjutant.EquipItem == null)
			{
				continue;
			}

			for (int j = 0; j < stAdjutant.EquipItem.Length; j++)
			{
				if (stAdjutant.EquipItem[j] == null)
				{
					continue;
				}
				if (!string.IsNullOrEmpty(stAdjutant.EquipItem[j]._id))
				{
					bHave = true;
				}
			}
		}
		if (bHave)
		{
			string title = DataManager.TEXT("Equipment destroyed");
			string msg = DataManager.TEXT("All equipment is equipped with extinction. Do you want to continue?");
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, nameCam.gameObject);
			nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.RunSaleAdjutant)), null, null, null);
			return;
		}
		this.RunSaleAdjutant();
	}

	private void RunSaleAdjutant()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_SaleAdjutant(this.viewAdjutant.strID, new DataManager.HttpCallback(this.SaleAdjutantcallback));
	}

	/// <summary>
	/// On success the balance is set from the second comma piece ("gold"), and
	/// OnFinishedAdjutantSelectedSellOK is sent upward with the sold adjutant.
	/// </summary>
	public void SaleAdjutantcallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>SaleAdjutantcallback : Server Error</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("SaleAdjutantcallback : " + proxy.text);
			string s = proxy.text.Trim(new char[]
			{
				'\n'
			});
			string[] array = s.Split(new char[]
			{
				','
			});
			int num = int.Parse(DataManager.strParseValue(array[0], "result"));
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
				DataManager.Instance.Gold = int.Parse(DataManager.strParseValue(array[1], "gold"));
				SendMessageUpwards("OnFinishedAdjutantSelectedSellOK", this.viewAdjutant);
				break;
			default:
			{
				NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
				nguimessageBox.transform.parent = this.nameCam.transform;
				nguimessageBox._Object.transform.localPosition = new Vector3(0f, 0f, 0f);
				break;
			}
			}
		}
	}

	/// <summary>
	/// Touches are handed on as mouse button 1 events at the touch position.
	/// </summary>
	private void OnTouchDown(Touch touch)
	{
		this.OnMouse1Down(touch.position);
	}

	private void OnTouchUp(Touch touch)
	{
		this.OnMouse1Up(touch.position);
	}

	/// <summary>
	/// Only a ray from the model camera that hits a collider tagged "Player" starts a drag;
	/// LoadAdjutantCallback gives the model that tag and collider.
	/// </summary>
	private void OnMouse1Down(Vector2 screenPos)
	{
		if (this.adjutantCam == null)
		{
			return;
		}
		Ray ray = this.adjutantCam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
		Debug.DrawRay(ray.origin, ray.direction);
		RaycastHit raycastHit;
		if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity) && raycastHit.collider.CompareTag("Player"))
		{
			this.bLookAdjutant = true;
			DataManager.DebugLog("adjutant hit!");
		}
	}

	private void OnMouse1Up(Vector2 screenPos)
	{
		this.bLookAdjutant = false;
	}

	/// <summary>
	/// Dragging right by 10 pixels turns the model -10 degrees about its vertical axis.
	/// </summary>
	private void OnDragging(TouchEventHandler.DragInfo dragInfo)
	{
		if (this.bLookAdjutant)
		{
			this.adjutantCtrl.gameObject.transform.Rotate(0f, -dragInfo.delta.x, 0f);
		}
	}

	public void SetChangeIndex(int _nChangeIndex)
	{
		this.nChange = _nChangeIndex;
	}

	public void SetCurrentCharacter(stCharacter stCharacter)
	{
		this.currentCharacter = stCharacter;
	}

	/// <summary>
	/// Records the clicked tab by name before any action. The fusion tab opens fusion or grow; any
	/// other tab resets the name label and hides the experience bar.
	/// </summary>
	public void OnClickTab(GameObject _obj)
	{
		if (this.sCurTab == _obj.name)
		{
			return;
		}

		this.sCurTab = _obj.name;
		if (_obj == null)
		{
			return;
		}

		if (_obj.name == "TabFusion")
		{
			onClickFusionAndGrow();
		}
		else
		{
			this.adjutantNameLabel.text = "Lv." + this.viewAdjutant.iLv.ToString() + " " + DataManager.TEXT(this.viewAdjutantData.name);

			NGUITools.SetActive(this.uiExp.gameObject, false);
		}
	}

	/// <summary>
	/// Picks the fusion tab's view: refusion list, disassembly notice, grow panel below max level,
	/// or the fusion list in every other case.
	/// </summary>
	public void onClickFusionAndGrow()
	{
		if (InventoryScene.IsShowRefusion)
		{
			NGUITools.SetActive(this.uiGrowBtn.gameObject, false);

			NGUITools.SetActive(this.uiExp.gameObject, false);

			NGUITools.SetActive(this.fusionButton.gameObject, false);

			NGUITools.SetActive(this.evolutionButton.gameObject, false);

			NGUITools.SetActive(this.transcendenceButton.gameObject, false);

			this.RefreshFusionSelectAdjutant();
		}
		else if (InventoryScene.IsShowDisassemble)
		{
			// The notice is shown with the refusion tier minus 1 and the disassembly maximum.
			int num = DataManager.GetETC("Adjutant", "AdjutantRefusionTier");
			int num2 = DataManager.GetETC("Adjutant", "AdjutnatDisassembleMax");
			this.fusionInfoLabel.text = string.Format(DataManager.TEXT("AdjutnatDisassembleNotice"), num - 1, num2);

			NGUITools.SetActive(this.materialInfoContainer.gameObject, false);

			NGUITools.SetActive(this.selectAdjutantPlace.gameObject, false);

			NGUITools.SetActive(this.fusionButton.gameObject, false);

			NGUITools.SetActive(this.evolutionButton.gameObject, false);

			NGUITools.SetActive(this.disassembleButton.gameObject, true);

			NGUITools.SetActive(this.transcendenceButton.gameObject, false);
		}
		else if ((int)this.viewAdjutant.iLv < AdjutantUtil.GetMaxLevel(viewAdjutant) && !TutorialUIManager.Instance.IsTutorial() && !InventoryScene.IsShowRefusion)
		{
			NGUITools.SetActive(this.selectAdjutantPlace.gameObject, false);
			NGUITools.SetActive(this.fusionButton.gameObject, false);

			NGUITools.SetActive(this.evolutionButton.gameObject, false);

			NGUITools.SetActive(this.materialInfoContainer.gameObject, false);

			NGUITools.SetActive(this.transcendenceButton.gameObject, false);

			// The grow view always gets a freshly made picker.
			if (this.selectAdjutant != null)
			{
				GameObject.Destroy(this.selectAdjutant.gameObject);
				this.selectAdjutant = null;
			}

			if (this.selectAdjutant == null)
			{
				this.selectAdjutant = NGUITools.AddChild(this.selectAdjutantPlace.gameObject, this.selectAdjutantPrefab).GetComponent<NGUISelectAdjutant>();
			}

			this.NGUI_stageadjutantgrow_script.SetUI(this, this.selectAdjutant);

            this.NGUI_stageadjutantgrow_script.SetInfo(this.viewAdjutant);
        }
        else
		{
			NGUITools.SetActive(this.uiGrowBtn.gameObject, false);

			NGUITools.SetActive(this.uiExp.gameObject, false);

			NGUITools.SetActive(this.fusionButton.gameObject, false);

			NGUITools.SetActive(this.evolutionButton.gameObject, false);

			NGUITools.SetActive(this.transcendenceButton.gameObject, false);

			this.RefreshFusionSelectAdjutant();
		}
	}

	/// <summary>
	/// Swaps the viewed adjutant without refreshing any part of the screen.
	/// </summary>
	public void ChangeMyAdjutant(stAdjutant selAdjutant)
	{
		this.viewAdjutant = selAdjutant;
	}

	/// <summary>
	/// Off means the button is disabled and the texture gets a gray shader, only when not already
	/// gray. On makes a new material only when the texture does not already use the plain shader.
	/// </summary>
	private void BtnActive(bool bOn, UITexture texture)
	{
		if (texture == null)
		{
			return;
		}
		if (bOn)
		{
			if (texture.material == null || texture.material.shader.name != "Unlit/Transparent Colored")
			{
				texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			}

			UIButton component = texture.gameObject.GetComponent<UIButton>();
			if (component != null)
			{
				texture.gameObject.GetComponent<UIButton>().enabled = true;
			}
			if (component != null)
			{
				texture.gameObject.GetComponent<UIButton>().isEnabled = true;
			}
		}
		else
		{
			UIButton component2 = texture.gameObject.GetComponent<UIButton>();
			if (component2 != null)
			{
				component2.enabled = false;
			}
			if (component2 != null)
			{
				component2.isEnabled = false;
			}
			if (texture.material == null || texture.material.shader.name != "TK/UnlitGrayscale")
			{
				texture.material = new Material(Shader.Find("TK/UnlitGrayscale"));
			}
		}
	}

	/// <summary>
	/// Dims a label to 50% grey or restores it to white; alpha is kept in both cases.
	/// </summary>
	private void LabelActive(bool bOn, UILabel label)
	{
		if (label == null)
		{
			return;
		}
		if (bOn)
		{
			Color color = label.color;
			color.r = 1f;
			color.g = 1f;
			color.b = 1f;
			label.color = color;
		}
		else
		{
			Color color = label.color;
			color.r = 0.5f;
			color.g = 0.5f;
			color.b = 0.5f;
			label.color = color;
		}
	}

	/// <summary>
	/// The team buff popup opens under the name camera, two depths above this panel.
	/// </summary>
	public void ShowTeamFX()
	{
		GameObject gameObject = NGUITools.AddChild(this.nameCam.gameObject, this.teamFXPopupPrefab);
		if (gameObject != null)
		{
			NGUITeamBuffInfo component = gameObject.GetComponent<NGUITeamBuffInfo>();
			component.Init(this.viewAdjutant);

			component.SetDepth(this.adjutantInfoPanel.depth + 2);
		}
	}

	/// <summary>
	/// Unlocking only needs a confirmation. Locking is refused while CheckAdjutantInfoState reports
	/// any state other than 0.
	/// </summary>
	public void OnClickAdjutantLOCK()
	{
		string text = DataManager.TEXT("Notice_title");
		string msg = string.Empty;
		if (this.viewAdjutant.isBind)
		{
			msg = DataManager.TEXT("Adjutant_LockRelease");
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(text, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			nguimessageBox.registerEvent(new EventDelegate(this, "OnClickLockReleaseOK"), null, null, null);
		}
		else
		{
			int info = this.CheckAdjutantInfoState(this.viewAdjutant.strID);
			if (info != 0)
			{
				msg = DataManager.TEXT("Adjutant_Lock_Notice_Use");
				NGUIMessageBox.CreateMessageBox(text, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
				return;
			}
			msg = DataManager.TEXT("Adjutant_Lock");
			NGUIMessageBox nguimessageBox2 = NGUIMessageBox.CreateMessageBox(text, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			nguimessageBox2.registerEvent(new EventDelegate(this, "OnClickLockOK"), null, null, null);
		}
	}

	/// <summary>
	/// Locks the adjutant in DataManager and on screen, moves away from the fusion tab, and
	/// switches to look-up mode so no action can run on it.
	/// </summary>
	public void OnClickLockOK()
	{
		for (int i = 0; i < DataManager.Instance.m_Adjutants.Count; i++)
		{
			stAdjutant stAdjutant = (stAdjutant)DataManager.Instance.m_Adjutants[i];
			if (stAdjutant.strID == this.viewAdjutant.strID)
			{
				stAdjutant.isBind = true;
				this.viewAdjutant.isBind = true;
				DataManager.SetAdjutant(stAdjutant.strID, stAdjutant);

				this.BiglockTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				if (this.lblLOCK == null)
				{
					this.lblLOCK = this.BiglockTexture.gameObject.transform.Find("LabelLock").GetComponent<UILabel>();
				}
				this.lblLOCK.text = DataManager.TEXT("AdjutantInfo_Lock");
				this.LabelActive(true, this.lblLOCK);
				if (this.sCurTab.Equals("TabFusion"))
				{
					this.toggleFusion.gameObject.GetComponent<UIToggle>().value = false;
					this.toggleAbility.gameObject.GetComponent<UIToggle>().value = true;
					this.sCurTab = "TabAbility";
				}

				this.SetInfoMode(true, false);
			}
		}
	}

	/// <summary>
	/// Index 0 to 3 selects ability, skill, biography or fusion; only index 3 also calls
	/// OnClickTab, so the fusion view is built.
	/// </summary>
	public void SetTabMove(int nIndex)
	{
		UIToggle component = this.toggleAbility.gameObject.GetComponent<UIToggle>();
		component.optionCanBeNone = false;
		if (nIndex == 0)
		{
			this.toggleAbility.gameObject.GetComponent<UIToggle>().value = true;
		}
		if (nIndex == 1)
		{
			this.toggleSkill.gameObject.GetComponent<UIToggle>().value = true;
		}
		if (nIndex == 2)
		{
			this.toggleBiography.gameObject.GetComponent<UIToggle>().value = true;
		}
		if (nIndex == 3)
		{
			this.toggleFusion.gameObject.GetComponent<UIToggle>().value = true;
			this.OnClickTab(this.toggleFusion.gameObject);
		}
	}

	/// <summary>
	/// Unlocking greys the lock and leaves look-up mode, which brings the actions back.
	/// </summary>
	public void OnClickLockReleaseOK()
	{
		for (int i = 0; i < DataManager.Instance.m_Adjutants.Count; i++)
		{
			stAdjutant stAdjutant = (stAdjutant)DataManager.Instance.m_Adjutants[i];
			if (stAdjutant.strID == this.viewAdjutant.strID)
			{
				stAdjutant.isBind = false;
				this.viewAdjutant.isBind = false;
				DataManager.SetAdjutant(stAdjutant.strID, stAdjutant);

				if (this.BiglockTexture.material == null || this.BiglockTexture.material.shader.name != "TK/UnlitGrayscale")
				{
					this.BiglockTexture.material = new Material(Shader.Find("TK/UnlitGrayscale"));
				}
				if (this.lblLOCK == null)
				{
					this.lblLOCK = this.BiglockTexture.gameObject.transform.Find("LabelLock").GetComponent<UILabel>();
				}
				this.lblLOCK.text = DataManager.TEXT("AdjutantInfo_UnLock");
				this.LabelActive(false, this.lblLOCK);
				this.SetInfoMode(false, false);
			}
		}
	}

	/// <summary>
	/// Returns the first state that applies in this order: 2 wounded, 3 dominion, 4 dispatched, 5
	/// promotion, 6 resting at the inn, 7 costume in use, 8 locked, 9 attribute, 10 corps war, 11
	/// clear waiting. An unknown id or a free adjutant gives 0.
	/// </summary>
	public int CheckAdjutantInfoState(string strID)
	{
		for (int i = 0; i < DataManager.Instance.m_Adjutants.Count; i++)
		{
			stAdjutant stAdjutant = (stAdjutant)DataManager.Instance.m_Adjutants[i];
			if (stAdjutant.strID == strID)
			{
				if (stAdjutant.IsWound())
				{
					return 2;
				}
				if (stAdjutant.iDomination == 1)
				{
					return 3;
				}
				if (stAdjutant.iDispatch == 1)
				{
					return 4;
				}
				if (stAdjutant.isPromotion == 1)
				{
					return 5;
				}
				if (stAdjutant.timeInnRest.ToLocalTime() > DataManager.serverTime)
				{
					return 6;
				}
				if (stAdjutant.isUsedCostumeItem)
				{
					return 7;
				}
				if (stAdjutant.isBind)
				{
					return 8;
				}
				if (stAdjutant.isAttribute)
				{
					return 9;
				}
				if (stAdjutant.isCorpsWar)
				{
					return 10;
				}
				if (stAdjutant.clearWaitingTime.ToLocalTime() > DataManager.serverTime)
				{
					return 11;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Refusion needs one picked material; the chain goes bind check, gold check, gear check and
	/// then the request.
	/// </summary>
	public void OnClickReFusion()
	{
		if (this.staffUILeft.Count == 0)
		{
			string msg = DataManager.TEXT("No Adjutant Selected");
			NGUIMessageBox.CreateMessageBox(DataManager.TEXT("ReFusion"), msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else
		{
			NGUIGameUtils.CreateBindsAdjutantMessageBox(this.staffUILeft[0].strID, new EventDelegate(new EventDelegate.Callback(this.OnClickReFusionMessage)), DataManager.TEXT("The Adjutant is bind.Do you want to continue?"));
		}
	}

	private void OnClickReFusionMessage()
	{
		int num = DataManager.GetETC("Adjutant", "AdjutantRefusionNeedGold");
		if (num > DataManager.Instance.Gold)
		{
			NGUIMessageBox.CreateMessageBox(DataManager.TEXT("ReFusion"), DataManager.TEXT("Not enough gold."), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else
		{
			string title = DataManager.TEXT("ReFusion");
			string msg = string.Format(DataManager.TEXT("Would you like to try ReFusion?"), num);
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.OnCheckRefusionAdjutantEquip)), null, null, null);
		}
	}

	private void OnCheckRefusionAdjutantEquip()
	{
		bool bHave = false;
		if (this.staffUILeft[0].EquipItem != null)
		{
			for (int i = 0; i < this.staffUILeft[0].EquipItem.Length; i++)
			{
				if (this.staffUILeft[0].EquipItem[i] == null)
				{
					continue;
				}
				if (!string.IsNullOrEmpty(this.staffUILeft[0].EquipItem[i]._id))
				{
					bHave = true;
				}
			}
		}
		if (this.viewAdjutant.EquipItem != null)
		{
			for (int j = 0; j < this.viewAdjutant.EquipItem.Length; j++)
			{
				if (this.viewAdjutant.EquipItem[j] == null)
				{
					continue;
				}
				if (!string.IsNullOrEmpty(this.viewAdjutant.EquipItem[j]._id))
				{
					bHave = true;
				}
			}
		}
		if (bHave)
		{
			string title = DataManager.TEXT("Equipment destroyed");
			string msg = DataManager.TEXT("All equipment is equipped with extinction. Do you want to continue?");
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, nameCam.gameObject);
			nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.ReFusionRun)), null, null, null);
			return;
		}
		this.ReFusionRun();
	}

	private void ReFusionRun()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AdjutantReFusion(this.viewAdjutant.strID, this.staffUILeft[0].strID, new DataManager.HttpCallback(this.ReFusionCallback));
	}

	/// <summary>
	/// On success it updates the balance, leaves refusion mode and sets the static isRefusion flag,
	/// then shows the result through the fusion scene.
	/// </summary>
	private void ReFusionCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>ReFusionCallback : Server Error</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("ReFusionCallback : " + proxy.text);
			JSONNode jsonnode = JSON.Parse(proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				if (jsonnode["CurrentGold"] != null)
				{
					DataManager.Instance.Gold = jsonnode["CurrentGold"].AsInt;
				}
				if (jsonnode["Adjutant"] != null)
				{
					InventoryScene.IsShowRefusion = false;
					stAdjutant adjutant = new stAdjutant();
					adjutant.ParseSCV(jsonnode["Adjutant"]);

					NGUIFusion.isRefusion = true;
					this.OnFinishedFusion(adjutant);
				}

				if (NGUITopContainer.ms_cInstance != null)
				{
					NGUITopContainer.ms_cInstance.Refresh();
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// Disassembly needs at least AdjutnatDisassembleMax - 1 free slots: with a maximum of 5 and 3
	/// free (3 &lt; 4) it is refused, and both buttons of that message close the screen.
	/// </summary>
	public void OnClickDisassemble()
	{
		int characterLevelLimitATTRIIBUTE_ADJUTNAT_DISASSEMBLE_MAX = DataManager.GetETC("Adjutant", "AdjutnatDisassembleMax");
		int num = DataManager.Instance.AdjutantSlotCount - DataManager.Instance.m_Adjutants.Count;
		if (num < characterLevelLimitATTRIIBUTE_ADJUTNAT_DISASSEMBLE_MAX - 1)
		{
			string title = DataManager.TEXT("Desassemble");

			string msg = DataManager.TEXT("Disassemble Failed to cancel because adjutant slot is max.");

			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

			nguimessageBox.registerEvent(null, null, new EventDelegate(delegate
			{
				this.OnClickClose(null);
			}), new EventDelegate(delegate
			{
				this.OnClickClose(null);
			}));
		}
		else
		{
			this.DisassembleMessage();
		}
	}

	private void OnCheckBind()
	{
		NGUIGameUtils.CreateBindsAdjutantMessageBox(this.viewAdjutant.strID, new EventDelegate(new EventDelegate.Callback(this.DisassembleRun)), DataManager.TEXT("The Adjutant is bind.Do you want to continue?"));
	}

	/// <summary>
	/// The gold check comes first, then the gear warning, then the bind check, then the request.
	/// </summary>
	private void DisassembleMessage()
	{
		int num = DataManager.GetETC("Adjutant", "AdjutantDisassembleNeedGold");
		if (num > DataManager.Instance.Gold)
		{
			NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Desassemble"), DataManager.TEXT("Not enough gold."), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else
		{
			string title = DataManager.TEXT("Desassemble");
			string msg = string.Format(DataManager.TEXT("Would you like to try Disassemble?"), num);
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.OnCheckDisassembleAdjutantEquip)), null, null, null);
		}
	}

	public void OnCheckDisassembleAdjutantEquip()
	{
		bool bHave = false;
		if (this.viewAdjutant.EquipItem != null)
		{
			for (int i = 0; i < this.viewAdjutant.EquipItem.Length; i++)
			{
				if (this.viewAdjutant.EquipItem[i] == null)
				{
					continue;
				}
				if (!string.IsNullOrEmpty(this.viewAdjutant.EquipItem[i]._id))
				{
					bHave = true;
				}
			}

			if (bHave)
			{
				string title2 = DataManager.TEXT("Equipment destroyed");
				string msg2 = DataManager.TEXT("All equipment is equipped with extinction. Do you want to continue?");
				NGUIMessageBox nguimessageBox2 = NGUIMessageBox.CreateMessageBox(title2, msg2, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
				nguimessageBox2.registerEvent(new EventDelegate(new EventDelegate.Callback(this.OnCheckBind)), null, null, null);
				return;
			}
		}
		this.OnCheckBind();
	}

	private void DisassembleRun()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AdjutantDisassemble(this.viewAdjutant.strID, new DataManager.HttpCallback(this.DisassembleCallback));
	}

	/// <summary>
	/// Only a reply that carries AdjutantList adds the new adjutants, shows the result panel, drops
	/// the old adjutant with its gear and closes the screen.
	/// </summary>
	private void DisassembleCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>DisassembleCallback : Server Error</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("DisassembleCallback : " + proxy.text);
			JSONNode jsonnode = JSON.Parse(proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				if (jsonnode["CurrentGold"] != null)
				{
					DataManager.Instance.Gold = jsonnode["CurrentGold"].AsInt;
				}
				InventoryScene.IsShowDisassemble = false;
				JSONArray jsonarray = (JSONArray)jsonnode["AdjutantList"];
				if (jsonarray != null)
				{
					ArrayList arrayList = new ArrayList();
					for (int i = 0; i < jsonarray.Count; i++)
					{
						JSONNode jsonnode2 = jsonarray[i];
						stAdjutant stAdjutant = new stAdjutant();
						stAdjutant.ParseSCV(jsonnode2);
						arrayList.Add(stAdjutant);
						DataManager.Instance.m_Adjutants.Add(stAdjutant);

						stAdjutantData stAdjutantData;
						// Grade 5 and higher results are announced in chat in the form
						// "GAIN-<name>/<key>/<channel>".
						if (DataManager.GetAdjutantData(stAdjutant.strDefaultKey, out stAdjutantData) && (int)stAdjutantData.grade >= 5)
						{
							int channel = 4;
							string message = "GAIN-" + DataManager.Instance.m_szName + "/" + stAdjutant.strDefaultKey + "/" + channel;
							MainController.dataMgr.CHAT_BroadCast(message);
						}
					}
					if (NGUITopContainer.ms_cInstance != null)
					{
						NGUITopContainer.ms_cInstance.Refresh();
					}
					GameObject gameObject = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_Gotcha_Adjutant_Result");
					if (gameObject != null)
					{
						GameObject gameObject2 = NGUITools.AddChild(base.transform.parent.gameObject, gameObject);
						if (gameObject2 != null)
						{
							NGUIGotchaAdjutantResult component = gameObject2.GetComponent<NGUIGotchaAdjutantResult>();
							component.SetResult(arrayList, null);
						}
					}
					for (int j = 0; j < this.viewAdjutant.EquipItem.Length; j++)
					{
						if (this.viewAdjutant.EquipItem[j] == null)
						{
							continue;
						}
						stAdjutantEquipItem stAdjutantEquipItem = this.viewAdjutant.EquipItem[j];
						DataManager.RemoveAdjutantEquipItem(stAdjutantEquipItem._id);
					}

					DataManager.RemoveAdjutant(this.viewAdjutant.strID);

					this.OnClickClose(null);
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// ARMOR items go into slot 1 and every other item into slot 0; an occupied slot triggers the
	/// warning that the old gear is destroyed, and the bind check follows.
	/// </summary>
	private void OnAdjutantEquipItemEquip(stAdjutantEquipItem _equipItem)
	{
		if (this.NGUI_stageadjutantgrow_script != null && this.NGUI_stageadjutantgrow_script.bGrowING)
		{
			return;
		}
		DataManager.DebugLog("OnAdjutantEquipItemEquip");
		this.curAdjutantEquipItem = _equipItem;
		stAdjutantItem stAdjutantItem;
		if (!DataManager.GetAdjutantItem(_equipItem.id, out stAdjutantItem))
		{
			return;
		}

		bool bHave = false;
		if (stAdjutantItem.type == "ARMOR" || stAdjutantItem.type == "ARMOR")
		{
			if (this.viewAdjutant.EquipItem[1] != null)
			{
				bHave = true;
			}
		}
		else if (this.viewAdjutant.EquipItem[0] != null)
		{
			bHave = true;
		}
		if (bHave)
		{
			string title = DataManager.TEXT("Equipment destroyed");
			string msg = DataManager.TEXT("All equipment is equipped with extinction. Do you want to continue?");
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, (null != this.nameCam.gameObject), null);
			nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.CheckAdjutantBind)), null, null, null);
			return;
		}
		this.CheckAdjutantBind();
	}

	/// <summary>
	/// Equipping binds the adjutant, so an unbound one needs a confirmation first.
	/// </summary>
	private void CheckAdjutantBind()
	{
		if (!NGUIGameUtils.IsBindsAdjutant(this.viewAdjutant.strID))
		{
			string title = DataManager.TEXT("Adjutant Binds");
			string msg = DataManager.TEXT("When equipped with the equipment that will bind the deputies. Do you want to continue?");
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, this.nameCam.gameObject);
			nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.RunAdjutantEquipItemEquip)), null, null, null);
		}
		else
		{
			this.RunAdjutantEquipItemEquip();
		}
	}

	/// <summary>
	/// Two tutorial steps stop here without sending the request.
	/// </summary>
	private void RunAdjutantEquipItemEquip()
	{
		if (TutorialUIManager.Instance.IsTutorial(16, 6))
		{
			return;
		}

		if (TutorialUIManager.Instance.IsTutorial(16, 8))
		{
			return;
		}

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_EquipAdjutantEquipItem(this.curAdjutantEquipItem._id, this.viewAdjutant.strID, new DataManager.HttpCallback(this.OnCompletedAdjutantEquip));
	}

	/// <summary>
	/// The release cost is looked up by the item's default tier, from A at index 0 down to F1 at
	/// index 5; an unknown tier costs 0 gold.
	/// </summary>
	private void OnAdjutantEquipItemRelease(stAdjutantEquipItem _equipItem)
	{
		DataManager.DebugLog("OnAdjutantEquipItemRelease");
		this.curAdjutantEquipItem = _equipItem;
		stAdjutantItem stAdjutantItem;
		if (!DataManager.GetAdjutantItem(_equipItem.id, out stAdjutantItem))
		{
			return;
		}
		List<int> characterLevelLimitATTRIIBUTE_ADJUTANT_ITEM_RELEASE_ITEM_NEED_RUBY = DataManager.GetETC<int>("Adjutant_Item", "ReleaseItemNeedRuby");
		List<int> characterLevelLimitATTRIIBUTE_ADJUTANT_ITEM_RELEASE_ITEM_NEED_GOLD = DataManager.GetETC<int>("Adjutant_Item", "ReleaseItemNeedGold");
		int @int = 0;
		int num = 0;
		if (stAdjutantItem.grade_default == DataManager.STAT_TIER_F1)
		{
			num = characterLevelLimitATTRIIBUTE_ADJUTANT_ITEM_RELEASE_ITEM_NEED_GOLD[5];
		}
		else if (stAdjutantItem.grade_default == DataManager.STAT_TIER_E)
		{
			num = characterLevelLimitATTRIIBUTE_ADJUTANT_ITEM_RELEASE_ITEM_NEED_GOLD[4];
		}
		else if (stAdjutantItem.grade_default == DataManager.STAT_TIER_D)
		{
			num = characterLevelLimitATTRIIBUTE_ADJUTANT_ITEM_RELEASE_ITEM_NEED_GOLD[3];
		}
		else if (stAdjutantItem.grade_default == DataManager.STAT_TIER_C)
		{
			num = characterLevelLimitATTRIIBUTE_ADJUTANT_ITEM_RELEASE_ITEM_NEED_GOLD[2];
		}
		else if (stAdjutantItem.grade_default == DataManager.STAT_TIER_B)
		{
			num = characterLevelLimitATTRIIBUTE_ADJUTANT_ITEM_RELEASE_ITEM_NEED_GOLD[1];
		}
		else if (stAdjutantItem.grade_default == DataManager.STAT_TIER_A)
		{
			num = characterLevelLimitATTRIIBUTE_ADJUTANT_ITEM_RELEASE_ITEM_NEED_GOLD[0];
		}
		string title = DataManager.TEXT("Release");
		string msg = string.Empty;
		if (@int > 0)
		{
			msg = string.Format(DataManager.TEXT("AdjutantEquipItem Release?"), @int);
		}
		else
		{
			msg = string.Format(DataManager.TEXT("AdjutantEquipItem Release?2"), num);
		}
		NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, this.nameCam.gameObject);
		nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(delegate
		{
			this.CheckMoney(@int, num);
		})), null, null, null);
	}

	/// <summary>
	/// A ruby cost is refused only when both ruby balances are below it; a gold cost is refused
	/// when the gold balance is below it. Zero costs always pass.
	/// </summary>
	private void CheckMoney(int ruby, int gold)
	{
		string title = DataManager.TEXT("Release");
		if (DataManager.Instance.PaidRuby < ruby && DataManager.Instance.OtherRuby < ruby && ruby > 0)
		{
			NGUIMessageBox.CreateMessageBox(title, DataManager.TEXT("AUCTION_NO_NEED_RUBY"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, (null != this.nameCam.gameObject), null);
			return;
		}
		if (DataManager.Instance.Gold < gold && gold > 0)
		{
			NGUIMessageBox.CreateMessageBox(title, DataManager.TEXT("Not enough gold."), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, (null != this.nameCam.gameObject), null);
			return;
		}
		stAdjutantItem stAdjutantItem;
		if (!DataManager.GetAdjutantItem(this.curAdjutantEquipItem.id, out stAdjutantItem))
		{
			return;
		}
		this.RunAdjutantEquipItemRelease(this.viewAdjutant.strID, stAdjutantItem.type);
	}

	private void RunAdjutantEquipItemRelease(string _AdjutantOID, string _kind)
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReleaseAdjutantEquipItem(_AdjutantOID, _kind, new DataManager.HttpCallback(this.OnCompletedAdjutantRelease));
	}

	/// <summary>
	/// DataManager returns the slot the item went into, or a negative value, which stops the
	/// handling. The item that was in that slot is removed before the slot shows the new one.
	/// </summary>
	private void OnCompletedAdjutantEquip(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();
		if (_proxy.error != null)
		{
			DataManager.DebugLog("<color=red>OnCompletedAdjutantEquip : Cannot Connect to Server</color>");
		}
		else if (_proxy.isDone)
		{
			DataManager.DebugLog("OnCompletedAdjutantEquip : " + _proxy.text);
			JSONNode jsonnode = JSON.Parse(_proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);

			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
			{
				int num2 = DataManager.EquipAdjutantEquipItem(this.viewAdjutant.strID, this.curAdjutantEquipItem);
				if (num2 < 0)
				{
					return;
				}
				stAdjutantEquipItem equipItem = this.adjutantItemSlot[num2].GetEquipItem();
				if (equipItem != null)
				{
					DataManager.RemoveAdjutantEquipItem(equipItem._id);
				}
				this.adjutantItemSlot[num2].Init(this.curAdjutantEquipItem, num2);
				if (this.selectAdjutantItem != null)
				{
					NGUITools.SetActive(this.selectAdjutantItem.gameObject, false);
				}
				this.InitAdjutant();
				this.OnRefreshAdjutantEquipItemWithStat();
				this.viewAdjutant.m_isEquipStat = true;
				DataManager.SetAdjutant(this.viewAdjutant.strID, this.viewAdjutant);

				stAdjutantData adjutantData;
				if (DataManager.GetAdjutantData(this.viewAdjutant.strDefaultKey, out adjutantData))
				{
					DataManager.SetAdjutantEquipItemState(this.curAdjutantEquipItem._id, adjutantData.name);
				}
				break;
			}
			default:
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
				break;
			}
		}
	}

	/// <summary>
	/// Sets each balance from costInfo when the field is present, empties the slot DataManager
	/// reports and marks the item as unequipped.
	/// </summary>
	private void OnCompletedAdjutantRelease(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();
		if (_proxy.error != null)
		{
			DataManager.DebugLog("<color=red>OnCompletedAdjutantRelease : Cannot Connect to Server</color>");
		}
		else if (_proxy.isDone)
		{
			DataManager.DebugLog("OnCompletedAdjutantRelease : " + _proxy.text);
			JSONNode jsonnode = JSON.Parse(_proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);

			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			switch (e_ERROR_TYPE)
			{
			case E_ERROR_TYPE.SUCCESS:
			{
				JSONNode jsonnode2 = jsonnode["costInfo"];
				if (jsonnode2 != null)
				{
					if (jsonnode2["ruby"] != null)
					{
						DataManager.Instance.PaidRuby = jsonnode2["ruby"].AsInt;
					}
					if (jsonnode2["crystal"] != null)
					{
						DataManager.Instance.OtherRuby = jsonnode2["crystal"].AsInt;
					}
					if (jsonnode2["gold"] != null)
					{
						DataManager.Instance.Gold = jsonnode2["gold"].AsInt;
					}
					if (NGUITopContainer.ms_cInstance != null)
					{
						NGUITopContainer.ms_cInstance.Refresh();
					}
				}
				int num2 = DataManager.ReleaseAdjutantEquipItem(this.viewAdjutant.strID, this.curAdjutantEquipItem);
				if (num2 < 0)
				{
					return;
				}
				this.adjutantItemSlot[num2].Init(null, num2);
				if (this.selectAdjutantItem != null)
				{
					NGUITools.SetActive(this.selectAdjutantItem.gameObject, false);
				}
				DataManager.SetAdjutantEquipItemState(this.curAdjutantEquipItem._id, "NONE");
				this.InitAdjutant();
				this.OnRefreshAdjutantEquipItemWithStat();
				break;
			}
			default:
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
				break;
			}
		}
	}

	/// <summary>
	/// Repeats SetInfo's ATT, DEF and HP calculation with the current gear and writes only those
	/// three labels; here the gear step rounds down with FloorToInt.
	/// </summary>
	private void OnRefreshAdjutantEquipItemWithStat()
	{
		float num = 1f;
		float effect = 1f;
		stCharacter stCharacter = this.currentCharacter;
		if (stCharacter != null)
		{
			effect = stCharacter.GetEffect(DataManager.STAT_NAME_TYPE_ADJUTANT);
			num = (effect + stCharacter.GetStatPercent((int)this.viewAdjutantData.grade)) / 100f;
		}
		int num2 = Mathf.FloorToInt((int)this.viewAdjutant.m_nLevelATT * num);
		int num3 = Mathf.FloorToInt((int)this.viewAdjutant.m_nLevelDEF * num);
		int num4 = Mathf.FloorToInt((int)this.viewAdjutant.m_nLevelHP * num);
		int num5 = Mathf.FloorToInt(this.viewAdjutant.GetAdjutantATT() * num) - num2;
		int num6 = Mathf.FloorToInt(this.viewAdjutant.GetAdjutantDEF() * num) - num3;
		int num7 = Mathf.FloorToInt(this.viewAdjutant.GetAdjutantHP() * num) - num4;
		int num8 = num5;
		int num9 = num6;
		int num10 = num7;
		if (this.viewAdjutant.EquipItem != null)
		{
			float num11 = 0f;
			float num12 = 0f;
			float num13 = 0f;
			float num14 = 0f;
			float num15 = 0f;
			float num16 = 0f;
			for (int i = 0; i < 2; i++)
			{
				if (this.viewAdjutant.EquipItem[i] != null)
				{
					bool bBonus = false;
					stAdjutantItem stAdjutantItem;
					if (DataManager.GetAdjutantItem(this.viewAdjutant.EquipItem[i].id, out stAdjutantItem))
					{
						for (int j = 0; j < stAdjutantItem.arrayCode.Length; j++)
						{
							if (string.IsNullOrEmpty(stAdjutantItem.arrayCode[j]))
							{
								continue;
							}
							if (stAdjutantItem.arrayCode[j] == this.viewAdjutantData.name || stAdjutantItem.arrayCode[j] == "ALL")
							{
								bBonus = true;
								break;
							}
						}
						num11 += this.viewAdjutant.EquipItem[i].GetEffect(DataManager.GetStringDefine("EF_STAT_ADD_ATT"), bBonus);
						num12 += this.viewAdjutant.EquipItem[i].GetEffect(DataManager.GetStringDefine("EF_STAT_ADD_DEF"), bBonus);
						num13 += this.viewAdjutant.EquipItem[i].GetEffect(DataManager.GetStringDefine("EF_HP_UP"), bBonus);
						num14 += this.viewAdjutant.EquipItem[i].GetEffect(DataManager.GetStringDefine("EF_STAT_RATE_ATT"), bBonus) * 0.01f;
						num15 += this.viewAdjutant.EquipItem[i].GetEffect(DataManager.GetStringDefine("EF_STAT_RATE_DEF"), bBonus) * 0.01f;
						num16 += this.viewAdjutant.EquipItem[i].GetEffect(DataManager.GetStringDefine("EF_HP_UP_RATE"), bBonus) * 0.01f;
					}
				}
			}
			num5 = Mathf.FloorToInt(num5 * (1f + num14) + num11);
			num6 = Mathf.FloorToInt(num6 * (1f + num15) + num12);
			num7 = Mathf.FloorToInt(num7 * (1f + num16) + num13);
		}
		string text = "[0099ff]";
		string text2 = "[-]";
		if (num8 < num5)
		{
			this.mySelectedAbilityWidget.lblATT.text = text + string.Format("{0:n0}", num5) + text2;
		}
		else
		{
			this.mySelectedAbilityWidget.lblATT.text = string.Format("{0:n0}", num5);
		}
		if (num9 < num6)
		{
			this.mySelectedAbilityWidget.lblDEF.text = text + string.Format("{0:n0}", num6) + text2;
		}
		else
		{
			this.mySelectedAbilityWidget.lblDEF.text = string.Format("{0:n0}", num6);
		}
		if (num10 < num7)
		{
			this.mySelectedAbilityWidget.lblHP.text = text + string.Format("{0:n0}", num7) + text2;
		}
		else
		{
			this.mySelectedAbilityWidget.lblHP.text = string.Format("{0:n0}", num7);
		}
	}

	/// <summary>
	/// Puts the tutorial item in slot 0 without any server request.
	/// </summary>
	public void OnTutorialEquipAdjutantEquipItem()
	{
		this.adjutantItemSlot[0].Init(this.curAdjutantEquipItem, 0);
		if (this.selectAdjutantItem != null)
		{
			NGUITools.SetActive(this.selectAdjutantItem.gameObject, false);
		}
		this.InitAdjutant();
		this.OnRefreshAdjutantEquipItemWithStat();
	}

	public void OnClickHelpBtn()
	{
		if (this.NGUI_stageadjutantgrow_script != null && this.NGUI_stageadjutantgrow_script.bGrowING)
		{
			return;
		}
		GameObject gameObject = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
		NGUITextPopup component = NGUITools.AddChild(this.nameCam.gameObject, gameObject).GetComponent<NGUITextPopup>();
		component.SetText(DataManager.TEXT("adjutantInfoHelp"));
	}

	public void RefreshAbilityLV()
	{
		this.mySelectedAbilityWidget.lblLevel.text = this.viewAdjutant.iLv.ToString() + " / " + AdjutantUtil.GetMaxLevel(viewAdjutant).ToString();
	}

	/// <summary>
	/// Covers the screen with a 1280 by 760 collider at widget depth 105 under the name camera, so
	/// clicks do not reach the screen; ClickAbleGrow removes it.
	/// </summary>
	public void ClickUnAbleGrow()
	{
		GameObject gameObject = new GameObject("clickUnableCollider");
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		UIWidget uIWidget = gameObject.AddComponent<UIWidget>();
		this.clickUnableColliderObj = gameObject;
		this.clickUnableColliderObj.transform.parent = this.nameCam.gameObject.transform;
		this.clickUnableColliderObj.transform.position = Vector3.zero;
		boxCollider.size = new Vector3(1280f, 760f, 1f);
		uIWidget.width = (int)boxCollider.size.x;
		uIWidget.height = (int)boxCollider.size.y;
		uIWidget.depth = 105;
	}

	public void ClickAbleGrow()
	{
		if (this.clickUnableColliderObj != null)
		{
			UnityEngine.Object.DestroyImmediate(this.clickUnableColliderObj.gameObject);
			this.clickUnableColliderObj = null;
		}
	}

	/// <summary>
	/// Confirms the price, warns once if any material holds gear with an id, and then sends the
	/// request with the first material.
	/// </summary>
	public void OnClickTranscendence()
	{
		string title = DataManager.TEXT("Transcendence");
		string msg = string.Format(DataManager.TEXT("The {0} gold is consumed during transcendence. Would you like to try to transcend?"), AdjutantUtil.GetTranscendencePrice(viewAdjutant));
		NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(delegate
		{
			foreach (stAdjutant stAdjutant in this.staffUILeft)
			{
				if (stAdjutant.EquipItem == null)
				{
					continue;
				}
				for (int j = 0; j < stAdjutant.EquipItem.Length; j++)
				{
					if (stAdjutant.EquipItem[j] == null)
					{
						continue;
					}
					if (!string.IsNullOrEmpty(stAdjutant.EquipItem[j]._id))
					{
						string title2 = DataManager.TEXT("Equipment destroyed");
						string msg2 = DataManager.TEXT("All equipment is equipped with extinction. Do you want to continue?");
						NGUIMessageBox nguimessageBox2 = NGUIMessageBox.CreateMessageBox(title2, msg2, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
						nguimessageBox2.registerEvent(new EventDelegate(new EventDelegate.Callback(this.TranscendenceOK)), null, null, null);
						return;
					}
				}
			}
			this.TranscendenceOK();
		})), null, null, null);
	}

	public void TranscendenceOK()
	{
		DataManager.DebugLog("초월시도");
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqAdjutantTranscendence(this.viewAdjutant.strID, this.staffUILeft[0].strID, new DataManager.HttpCallback(this.CompletedTranscendenceCallback));
	}

	/// <summary>
	/// On success it updates gold and reparses viewAdjutant from the reply. The material is dropped
	/// from DataManager but stays in staffUILeft, because the effect sequence still loads and shows
	/// its model.
	/// </summary>
	private void CompletedTranscendenceCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>CompletedTranscendenceCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("CompletedTranscendenceCallback : " + proxy.text);
			JSONNode jsonnode = JSON.Parse(proxy.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode jsonnode2 = jsonnode["data"];
				if (jsonnode2 != null)
				{
					JSONNode jsonnode3 = jsonnode2["gold"];
					if (jsonnode3 != null)
					{
						DataManager.Instance.Gold = jsonnode3.AsInt;
						if (NGUITopContainer.ms_cInstance != null)
						{
							NGUITopContainer.ms_cInstance.Refresh();
						}
					}
					JSONNode jsonnode4 = jsonnode2["adjutant"];
					if (jsonnode4 != null)
					{
						this.viewAdjutant.ParseSCV(jsonnode4);
					}
					DataManager.SetAdjutant(this.viewAdjutant.strID, this.viewAdjutant);

					DataManager.RemoveAdjutant(this.staffUILeft[0].strID);
				}
				if (this.bgOther != null)
				{
					NGUITools.SetActive(this.bgOther, false);
				}

				this.LoadTranscendenceMaterial();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// Does nothing without a picked material; otherwise it resets the main model to the left and
	/// loads the material's model.
	/// </summary>
	private void LoadTranscendenceMaterial()
	{
		if (this.staffUILeft == null || this.staffUILeft.Count == 0)
		{
			return;
		}
		if (this.adjutantCtrl != null)
		{
			this.adjutantCtrl.anim[0].Play(Attacker.AnimSet.IDLE);
			this.adjutantCtrl.transform.localPosition = new Vector3(-900f, 100f, 0f);
			this.adjutantCtrl.transform.localRotation = Quaternion.Euler(new Vector3(0f, 168f, 0f));
		}
		string text = this.staffUILeft[0].strDefaultKey;
		stAdjutantData stAdjutantData;
		if (DataManager.GetAdjutantData(text, out stAdjutantData))
		{
			string strMeshName = string.Format("Mob/Enemy/{0}", stAdjutantData.skin);
			DataManager.DebugLog("strMeshName : " + strMeshName);
			MainController.dataMgr.LoadMob(strMeshName, text, string.Empty, null, 0, new DataManager.LoadMobCallback(this.LoadMaterialCallback));
		}
	}

	/// <summary>
	/// Places the material model on the right of the panel, mirroring the main model on the left,
	/// and then starts the effect sequence.
	/// </summary>
	private void LoadMaterialCallback(GameObject obj, string strMeshFileUrl, string strAtlasFileUrl, GameObject trans_obj, int nLevel)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(obj, Vector3.zero, Quaternion.identity);
		this.transViewAdjutant = gameObject.AddComponent<Adjutant>();
		this.transViewAdjutant.InitMesh();
		this.transViewAdjutant.name = "Material";
		this.transViewAdjutant.strCharKey = this.viewAdjutantData.strKey;
		this.transViewAdjutant.transform.parent = this.adjutantPanel.transform;
		this.transViewAdjutant.transform.localPosition = new Vector3(900f, 100f, 0f);
		this.transViewAdjutant.transform.localRotation = Quaternion.Euler(new Vector3(0f, 168f, 0f));
		this.transViewAdjutant.SetAdjutantData(this.staffUILeft[0], this.currentCharacter);
		this.transViewAdjutant.colRim = SceneState.Instance.m_adjutantRimColor;
		this.transViewAdjutant.tag = "Player";
		CapsuleCollider capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
		capsuleCollider.center = new Vector3(0f, 2f, 0f);
		capsuleCollider.radius = 0.8f;
		capsuleCollider.height = 3.8f;
		foreach (Renderer renderer in this.transViewAdjutant.GetComponentsInChildren<Renderer>())
		{
			for (int i = 0; i < renderer.materials.Length; i++)
			{
				if (renderer.gameObject.GetComponent<ParticleSystem>() == null)
				{
					renderer.materials[i].shader = Shader.Find("TK/NoLightProbeBump");
				}
			}
		}

		this.transViewAdjutant.SetDefaultShader(null);
		base.StartCoroutine(this.LoadTranscendenceFx());
	}

	private GameObject LoadFX(string fxName)
	{
		return MainController.dataMgr.LoadFXObj(fxName);
	}

	/// <summary>
	/// Plays about 8.3 seconds of effects: a charge on the material for 3 s, a hit on the main
	/// model for 3 s, a white fade, the main model centred with a success banner for 2 s, and then
	/// a reset and rebuild of the screen.
	/// </summary>
	private IEnumerator LoadTranscendenceFx()
	{
		GameObject gameObject = NGUITools.AddChild(this.transViewAdjutant.gameObject, LoadFX("fx_Transcendence1"));
		gameObject.transform.transform.localRotation = Quaternion.Euler(new Vector3(0f, -180f, 0f));
		MainController.soundMgr.PlayLoop1SoundInResource("FX/UI/Hero_Transcendence_01", true);
		yield return new WaitForSeconds(3f);

		UnityEngine.Object.Destroy(gameObject);

		GameObject fx_transcendence = NGUITools.AddChild(this.adjutantCtrl.gameObject, LoadFX("fx_Transcendence2"));

		fx_transcendence.transform.position = this.adjutantCtrl.transform.position;

		MainController.soundMgr.PlaySoundInResource("FX/UI/Hero_Transcendence_02", 1f);

		yield return new WaitForSeconds(3f);

		UnityEngine.Object.Destroy(fx_transcendence);

		GameObject NGUI_PRF_SceneFade = MainController.dataMgr.LoadNGUIPrefab("PRF_SceneFade");

		FadeScene script = null;

		if (NGUI_PRF_SceneFade != null)
		{
			GameObject NGUI_FadeObj = UnityEngine.Object.Instantiate(NGUI_PRF_SceneFade) as GameObject;
			script = NGUI_FadeObj.GetComponent<FadeScene>();
			script.duration = 0.3f;
			script.fadeColor = Color.white;
			script.Init(FadeScene.eType.FADEOUT);
			script.Action();
		}

		yield return new WaitForSeconds(0.15f);

		// script is still null here if the fade prefab failed to load.
		UnityEngine.Object.Destroy(script.gameObject);

		if (this.transViewAdjutant != null)
		{
			UnityEngine.Object.Destroy(this.transViewAdjutant.gameObject);
		}

		if (this.adjutantCtrl != null)
		{
			this.adjutantCtrl.transform.localPosition = new Vector3(0, 100, 0f);
			this.adjutantCtrl.anim[0].Play(Attacker.AnimSet.EQUIP);
		}
		MainController.soundMgr.StopLoop1Sound();
		MainController.soundMgr.PlaySoundInResource("FX/UI/Hero_Transcendence_03", 1f);
		yield return new WaitForSeconds(0.15f);

		GameObject objFX = NGUITools.AddChild(this.adjutantCtrl.gameObject, this.LoadFX("fx_Transcendence3"));

		GameObject result_obj = MainController.dataMgr.LoadNGUIPrefab("NGUI_TranscendenceSuccess");

		GameObject resultInfo = null;

		if (result_obj != null)
		{
			resultInfo = NGUITools.AddChild(this.nameCam.gameObject, result_obj);
			resultInfo.transform.localPosition = new Vector3(0f, -170f, 0f);
			resultInfo.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

			TweenScale.Begin(resultInfo, 0.5f, new Vector3(1f, 1f, 1f));
		}

		yield return new WaitForSeconds(2f);

		if (resultInfo != null)
		{
			UnityEngine.Object.Destroy(resultInfo);
		}

		UnityEngine.Object.Destroy(objFX);

		if (this.adjutantCtrl != null)
		{
			this.adjutantCtrl.anim[0].Play(Attacker.AnimSet.IDLE);
			this.adjutantCtrl.transform.localPosition = new Vector3(-900f, 100f, 0f);
		}

		if (this.bgOther != null)
		{
			NGUITools.SetActive(this.bgOther, true);
		}

		// The material list and counter are cleared before SetInfo and the fusion view rebuild the
		// screen for the new state.
		this.staffUILeft.Clear();

		this.curMaterialNum = 0;

		this.SetInfo(this.viewAdjutant, this.viewCompareAdjutant);

		this.onClickFusionAndGrow();

		string title = DataManager.TEXT("Transcendence");

		// Reports how far the level cap is above the current level: with a cap of 80 at level 60
		// the message shows 20.
		string message = string.Format(DataManager.TEXT("Increases by {0} the maximum level."), AdjutantUtil.GetMaxLevel(viewAdjutant) - (int)viewAdjutant.iLv);

		NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

		yield break;
	}

	public delegate void OnClickClose_Delegate();

	/// <summary>
	/// Holds the widget references that SetupWidget fills by child name.
	/// </summary>
	protected struct stAbilityWidget
	{
		public UILabel lblLevel;

		public UILabel lblATT;

		public UILabel lblHP;

		public UILabel lblDEF;

		public UILabel lblARMOR;

		public NGUIUpDownArrow lblATTArrow;

		public NGUIUpDownArrow lblHPArrow;

		public NGUIUpDownArrow lblDEFArrow;

		public NGUIUpDownArrow lblARMORArrow;
	}

	protected struct stAbilityWidget2
	{
		public UILabel lblLDS;

		public UILabel lblSTR;

		public UILabel lblINT;

		public UILabel lblPOL;
	}

	protected struct stAbilityWidget3
	{
		public UILabel lblATTReinforce;

		public UILabel lblHPReinforce;

		public UILabel lblDEFReinforce;
	}

	public UIPanel adjutantInfoPanel;

	public UITexture adjutantTexture;

	public UIGrid starGrid;

	public UITexture[] starTexture;

	public UITexture[] bigStarTexture;

	public UILabel adjutantNameLabel;

	public UIPanel adjutantPanel;

	public UIToggle toggleAbility;

	public UIToggle toggleSkill;

	public UIToggle toggleBiography;

	public UIToggle toggleFusion;

	public UILabel biographyDescLabel;

	public UIGrid gridAbility;

	public UIGrid gridAbility2;

	public UIGrid gridCompareAbility;

	public UIGrid gridAbility3;

	public UIButton[] skillButton;

	public UITexture[] skillButtonTexture;

	public UITexture[] skillButtonGlowTexture;

	public UILabel skillNameLabel;

	public UILabel skillDescLabel;

	public UIGrid skillButtonGrid;

	public UITexture specialFrame;

	public GameObject fusionPrefab;

	public GameObject selectAdjutantPrefab;

	public UIWidget selectAdjutantPlace;

	public UIProgressBar materialAdjutantProgress;

	public UILabel materialAdjutantProgressLabel;

	public UIWidget materialInfoContainer;

	public UILabel fusionInfoLabel;

	public UIButton fusionButton;

	public UIButton evolutionButton;

	public UIButton reFusionButton;

	public UIButton disassembleButton;

	public UIButton transcendenceButton;

	public UIGrid bottomButtonGrid;

	public UIButton healingButton;

	public UIButton compareButton;

	public UIButton adjutantEquipStaffButton;

	public UIButton adjutantEquipGeneralButton;

	public UIButton adjutantReleaseButton;

	public UITexture stateTexture;

	public UITexture stateVisitTexture;

	public UIButton stateButton;

	public UIButton sellButton;

	public UIGrid BackButtonGrid;

	public UITexture BiglockTexture;

	public UIButton helpBtn;

	private UIButton btnLOCK;

	private UILabel lblLOCK;

	public UIButton teamFXBtn;

	public GameObject teamFXPopupPrefab;

	public GameObject adjutantitemSlotprefab;

	private UITexture btnAdjutantEquipStaff;

	private UITexture btnAdjutantEquipGeneral;

	private UILabel txtAdjutantEquipStaff;

	private UILabel txtAdjutantEquipGeneral;

	public UIWidget[] tabFrames;

	public UILabel healingTimeLabel;

	public UILabel stateLabel;

	/// <summary>
	/// Id of the adjutant marked for comparison; the three static properties below read and write
	/// this same field.
	/// </summary>
	public static string mySelectedAdjutant = string.Empty;
	// The adjutant last sent from this screen to be compared (and swapped in): unlike
	// mySelectedAdjutant it outlives ClearCompareAdjutant, so the picker can find its slot.
	public static string equipAdjutant = string.Empty;
	public static string CompareAdjutantKey { get { return mySelectedAdjutant; } set { mySelectedAdjutant = value; } }
	public static string selectAdjutant_sID { get { return mySelectedAdjutant; } set { mySelectedAdjutant = value; } }
	public static string hSelectedAdjutantHeroID { get { return mySelectedAdjutant; } set { mySelectedAdjutant = value; } }
}
