/*
 * Shows the result of a finished battle. Start turns the drops and rewards that the battle and
 * reward scenes left in static fields into list entries. SetInfo loads the two adjutant slots, and
 * ClearGameUI fills the panel for the stage type and starts a timer. Update then animates the
 * hero's experience and gold (UpdateCharacterPart1/2), hands over to the adjutant bars
 * (UpdateAdjutantPart1/2) through fStateDelayTime, and enables the exit buttons when all are done.
 * Every exit runs GotoNextScene, which reloads the item and adjutant inventories from the server
 * before ChangeScene picks the next scene; in auto play the stage is replayed instead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using AdjutantExtension;

/// <summary>
/// Result screen controller. SetInfo fills the adjutant records and widget arrays and starts the
/// hero timer through ClearGameUI; until fStartStepTime is set, the hero animation in Update stays
/// idle.
/// </summary>
public class GameResultUI : UIController
{
	/// <summary>
	/// Destination picked before the inventory reload in GotoNextScene and read back by ChangeScene
	/// once the reload completes. NONE makes ChangeScene fall back to popping the scene stack, then
	/// the map screen, then the lobby.
	/// </summary>
	protected enum ENextScene
	{
		NONE,
		LOBBY,
		INVENTORY,
		SKILL,
		SELECT_DOMINION,
		DOMINION_MAIN,
		RESTART,
		GUARD_BATTLE,	// 위기모드 전투 패배의 경우
	}
	
	/// <summary>
	/// Inspector-wired references for the result panel. SetupWidget rebuilds the five per-adjutant
	/// arrays after adjutantContainer from each container's children, so only the containers need
	/// wiring.
	/// </summary>
	[System.Serializable]
	public class NGUIWidget
	{
		public UILabel				playTimeLabel;
		public UILabel				expLabel;
		public UILabel				goldLabel;
		public UIWidget				TotalContainer;
		
		public UIWidget				ScenarioResultContainer;
		public UIWidget				MobRaidResultContainer;
		public UIWidget				LootingResultContainer;
		public UIWidget				GetItemContainer;
		public UIWidget				GuardianResultContainer; // 위기돌파


		public UITexture			faceTexture;
		public UILabel				levelLabel;
		public UILabel				expNameLabel;
		public UILabel				expPecentageLabel;
		public UITexture			expProgressBar;
		/// <summary>
		/// One container per adjutant slot. SetInfo and ClearGameUI index it by slots 0 and 1, so
		/// it needs at least two entries.
		/// </summary>
		public UIWidget[]			adjutantContainer;
		public UITexture[]			adjutantFaceTexture;
		public UILabel[]			adjutantLevelLabel;
		public UILabel[]			adjutantNameLabel;
		public UILabel[]			adjutantExpPercentLabel;
		public UITexture[]			adjutantExpTexture;

		public UILabel				mobRaid_CurrentKillLabel;
		public UILabel				mobRaid_AccumKillLabel;
		public UILabel				mobRaid_MaxKillLabel;

		public UILabel				lotting_LootedGoldLabel;
		public UILabel				lotting_AccumLootedLabel;
		public UILabel				lotting_LootingCountLabel;
		public UILabel				lotting_RankAbobeLabel;
		
		public AdvenceListContent	scrollViewContent;
		public UIGrid				buttonGrid;
		public UIButton				resultConfirmButton;
		public UIButton				resultRestartButton;
		public UIButton				resultNextStageButton;
		public UIButton				resultReadyButton;
		public UIButton				resultInventoryButton;
		public UITexture			invenNoticeTexture;
		
		public UIWidget				tutorialDialogPlace;
		public GameObject			stageStartScenePrefab;
		
		public UIRoot				uiRoot;


		public GameObject			InvenObj;
		
		public UILabel				InvasionDisableGainGold;

		public UIToggle				autoButton;
		public UILabel			LabelaAutoReplayCount;
		public UIButton			autoReplayRewardListButton;
		public GameObject		autoReplayRewardListPrefab;
	}
	
	/// <summary>
	/// Base length of one bar animation step. The progress formulas multiply elapsed time by 2
	/// before dividing by this, so a step fills in 0.75 seconds.
	/// </summary>
	protected const float	RESULT_DELAY_TIME = 1.5f;

	/// <summary>
	/// Per adjutant slot, the realtime at which its current bar step started; 0 means the slot is
	/// idle and UpdateAdjutant skips it.
	/// </summary>
	protected float[] fStateDelayTime = new float[2];
	/// <summary>
	/// Per adjutant slot, the experience still to be added to the bar. SetInfo sets it from the
	/// stage reward, and each level-up step reduces it.
	/// </summary>
	protected int[] nRemainUpExp = new int[2];
	/// <summary>
	/// Per slot, true once the slot's remaining experience fits inside the current level, so
	/// UpdateAdjutant switches from UpdateAdjutantPart1 to UpdateAdjutantPart2.
	/// </summary>
	private bool[] m_isAdjResultCheck = new bool[2];
	/// <summary>
	/// Per slot, false when SetInfo could not load the adjutant. The hero animation starts adjutant
	/// steps only if some slot is still true.
	/// </summary>
	private bool[] isAdjActive = new bool[2] {true,true};
	/// <summary>
	/// Per slot, true once that slot has finished animating or has nothing to animate. When both
	/// are true, UpdateAdjutant enables the result buttons and resets them.
	/// </summary>
	private bool[] isAdjLevelup = new bool[2];

	/// <summary>
	/// Realtime at which the hero bar step started. ClearGameUI sets it, each level-up restarts it,
	/// and 0 stops UpdateClearBoss.
	/// </summary>
	protected float			fStartStepTime;
	/// <summary>
	/// Set when the hero's leftover experience after a level-up no longer reaches the next level;
	/// it switches UpdateClearBoss to UpdateCharacterPart2.
	/// </summary>
	private bool			m_isLevelup;
	/// <summary>
	/// Guards the auto-play decision in EnableResultButton, so a restart or stop happens once per
	/// result even though several animation paths can call EnableResultButton(true).
	/// </summary>
	private bool			m_isResultCheck;
	protected GameObject	RootObject;
	public NGUIWidget TheUI = new NGUIWidget();

	/// <summary>
	/// 1-based stage number within the current episode. OnClickOK and OnClickNextStage advance it,
	/// and a value above 0 allows the restart and next-stage buttons.
	/// </summary>
	public int nStageIndex = -1;
	/// <summary>
	/// Working records of the slot adjutants. The animation raises their level and exp, and each is
	/// written back with DataManager.SetAdjutant when its slot finishes.
	/// </summary>
	private stAdjutant[] m_cAdjutant = new stAdjutant[2];
	private stAdjutantData[] m_cAdjutantData = new stAdjutantData[2];

	/// <summary>
	/// Set by OnClickOK and OnClickNextStage when a first clear of an episode's last stage moves
	/// play into the episode equal to the selected world key.
	/// </summary>
	public static bool isClearScenario = false;
	/// <summary>
	/// Dominion key; a value above 0 on a story stage can raise the conquered-dominion message box
	/// in EnableResultButton.
	/// </summary>
	public static int	nDominionKey = -1;
	private	static int	nSelectStageID = -1;		// 다시 싸우기, 다음 스테이지 위한 stage id
	private	static int	startStageID = -1;
	protected ENextScene eNextScene = ENextScene.NONE;
	/// <summary>
	/// Start id for the next run. ProcessReStartGame and OnStageStartReady store the selected stage
	/// key, OnClickNextStage stores the next episode index, and OnClickOK resets it to -1.
	/// </summary>
	public static int StartIndex
	{
		get {
			return startStageID;
		}
		set {
			startStageID = value;
		}
	}
	
	/// <summary>
	/// Stage number for the next run (retry, next stage or ready); OnClickOK resets it to -1.
	/// </summary>
	public static int EndIndex
	{
		get {
			return nSelectStageID;
		}
		set {
			nSelectStageID = value;
		}
	}
	
	/// <summary>
	/// Handle of the looping bar sound. A null m_Source means nothing is playing, and the update
	/// methods test this before starting the loop again.
	/// </summary>
	protected soundSource	audioPlayExp = new soundSource();
	/// <summary>
	/// Hero experience and level that the bar animation starts from. UpdateCharacterPart1 and Part2
	/// advance them as the reward is applied, and the exp table lookups use ResultNextLevel as an
	/// index.
	/// </summary>
	public	static	int	ResultNextExp;
	public	static	int	ResultNextLevel;
	// The stage the map screen returns to after a result is the one chosen for retry or next.
	public static int m_nStageMapIndex { get { return nSelectStageID; } set { nSelectStageID = value; } }
	// The 1-based map (page) of that stage, and whether the clear screen was shown; nothing sets
	// them yet, so the map screen keeps its own position.
	public static int m_nMapIndex = -1;
	public static bool m_bStageClearScreen;
	// Left by the battle for the result: its outcome (-1 none yet), the scene index and heap
	// point when the hero fell, the dominion points won, the hero's exp and level before the
	// reward, and the kill counts (-1 none).
	public static int m_nResult = -1;
	public static int m_nSceneIndex;
	public static int m_nCurHeapPoint;
	public static int m_nGetDominionPoint;
	public static int m_nOrigExp { get { return ResultNextExp; } set { ResultNextExp = value; } }
	public static int m_nOrigLevel { get { return ResultNextLevel; } set { ResultNextLevel = value; } }
	public static int m_nDefaultKillCount = -1;
	public static int m_nKillCurrent = -1;
	// Left by a battle lost to the hero's death: that it ended so, and the stage it was played on.
	public static bool mGameEnd;
	public static stStage battleRecord;
	
	/// <summary>
	/// Review entry passed to the server check in CheckEPStage and kept for the two callbacks,
	/// which show its text and open its store URL.
	/// </summary>
	stReview			_stReviewCheck;
	/// <summary>
	/// Popups opened by this screen. Escape in Update acts on the top one, and OnPopupClose pops
	/// and destroys it; ShowAutoReplayRewardList opens nothing while one is open.
	/// </summary>
	private Stack<TKPopup> _popupStack = new Stack<TKPopup>();

	/// <summary>
	/// Sets the scene type, localizes the texts, fixes the order of the grid buttons and gives the
	/// ready and next-stage buttons their textures.
	/// </summary>
	public override void Awake()
	{
		DataManager.DebugLog("GameResultUI Awake");
		this.m_eSceneType = E_SCENE.eSCENE_GAME_RESULT;

		InitLocalize();

		// 버튼 순서 맞추기.
		TheUI.buttonGrid.RemoveChild(TheUI.resultRestartButton.transform);
		TheUI.buttonGrid.RemoveChild(TheUI.resultNextStageButton.transform);
		TheUI.buttonGrid.RemoveChild(TheUI.resultReadyButton.transform);
		// Removing and re-adding puts ready, restart and next stage last in the grid's child
		// order, in that order, whatever the prefab order was.
		TheUI.buttonGrid.AddChild(TheUI.resultReadyButton.transform);
		TheUI.buttonGrid.AddChild(TheUI.resultRestartButton.transform);
		TheUI.buttonGrid.AddChild(TheUI.resultNextStageButton.transform);

		UITexture imgBtn = TheUI.resultReadyButton.GetComponent<UITexture>();
		imgBtn.mainTexture = Resources.Load("Images/UI/New/UI_Skill_Btn_004") as Texture;
		
		imgBtn = TheUI.resultNextStageButton.GetComponent<UITexture>();
		imgBtn.mainTexture = Resources.Load("Images/UI/New/UI_Skill_Btn_003") as Texture;
	}
	
	/// <summary>
	/// Registers this screen with the tutorial manager while it is enabled, so tutorial steps can
	/// call into it; OnDisable clears the link.
	/// </summary>
	private void OnEnable()
	{
		if ( Singleton<TutorialUIManager>.instance != null ) {
			Singleton<TutorialUIManager>.instance.gameResultUI = this;
		}
	}
	
	private void OnDisable()
	{
		if ( Singleton<TutorialUIManager>.instance != null ) {
			Singleton<TutorialUIManager>.instance.gameResultUI = null;
		}
	}

	/// <summary>
	/// Builds the per-adjutant widget arrays from fixed child names in each container, so every
	/// container must have these child paths. It also hides the auto-replay reward list button
	/// until CheckShowAutoReplayRewardList shows it.
	/// </summary>
	void SetupWidget()
	{
		TheUI.adjutantFaceTexture = new UITexture[TheUI.adjutantContainer.Length];
		TheUI.adjutantLevelLabel = new UILabel[TheUI.adjutantContainer.Length];
		TheUI.adjutantNameLabel = new UILabel[TheUI.adjutantContainer.Length];
		TheUI.adjutantExpPercentLabel = new UILabel[TheUI.adjutantContainer.Length];
		TheUI.adjutantExpTexture = new UITexture[TheUI.adjutantContainer.Length];
		
		for ( int index = 0; index < TheUI.adjutantContainer.Length; ++index )
		{
			TheUI.adjutantFaceTexture[index] = TheUI.adjutantContainer[index].transform.Find("TextureFace").GetComponent<UITexture>();
			TheUI.adjutantLevelLabel[index] = TheUI.adjutantContainer[index].transform.Find("LabelLevel").GetComponent<UILabel>();
			TheUI.adjutantNameLabel[index] = TheUI.adjutantContainer[index].transform.Find("LabelName").GetComponent<UILabel>();
			TheUI.adjutantExpPercentLabel[index] = TheUI.adjutantContainer[index].transform.Find("TextureProgressExpBG").Find("LabelProgressExp").GetComponent<UILabel>();
			TheUI.adjutantExpTexture[index] = TheUI.adjutantContainer[index].transform.Find("TextureProgressExpBG").Find("ProgressExp").GetComponent<UITexture>();
		}
		NGUITools.SetActive(TheUI.autoReplayRewardListButton.gameObject, false);
	}
	
	/// <summary>
	/// Shows the hero's face. It resolves the character key to its icon, then the icon to face and
	/// alpha-mask images, and sets them on a new material. An unknown key logs a warning and leaves
	/// the old face.
	/// </summary>
	public void SetFaceTexture(string strFaceKey)
	{
		stCharacterBasic pInfo;
		if ( DataManager.GetBasicCharacter(strFaceKey, out pInfo) == false ) {
			DataManager.DebugLogWarning("CharacterBasic not founds. = " + strFaceKey);
			return;
		}
		
		stFaceAlpha data;
		DataManager.GetFaceAlphaData(pInfo.strIcon, out data);
		
		// A new Material built from the current one, so the texture changes stay on this widget
		// and do not reach the material it shared.
		Material	shader = new Material(TheUI.faceTexture.material);
		
		shader.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(data.m_strFaceImage));
		shader.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(data.m_strAlphaImage));
		shader.SetFloat("_AlphaIndex", data.m_nAlphaIndex);
		TheUI.faceTexture.material = shader;
	}

//------------------------------------------------------------------------
// 시작관련
	void Start()
	{
		// Needs a GameObject named RootObject in the scene; it is moved under this screen.
		RootObject = GameObject.Find("RootObject");
		RootObject.transform.parent = transform;
		
		// Start turns every drop and reward into a list entry for the scroll view. In auto play
		// the same entries also go into listReData with their drop type, and money rewards go into
		// bonusGold, to record this run.
		List<object>		dropItemList = new List<object>();
		NGUIGameResultDropItemData	dropItemData;
		int bonusGold = 0;
		List<NGUIAutoPlayRewardItemData>	listReData = new List<NGUIAutoPlayRewardItemData>();
		
		// Zero entries in the drop array are empty slots and are skipped.
		if ( GamePlayScene.DropItems != null ) {
			for ( int i=0; i<GamePlayScene.DropItems.Length; ++i ) {
				if ( GamePlayScene.DropItems[i] == 0 ) {
					continue;
				}
				
				dropItemData = new NGUIGameResultDropItemData();
				dropItemData.eRewardType = NGUIRewardItem.ERewardType.ITEM;
				dropItemData.itemAmount = GamePlayScene.DropItems[i];
				
				dropItemList.Add(dropItemData);
				if ( DataManager.instance.m_bAutoPlay ) {
					NGUIAutoPlayRewardItemData d = new NGUIAutoPlayRewardItemData();
					d.itemData = dropItemData;
					d.eDropType = NGUIAutoPlayRewardItem.E_DROPTYPE.E_STAGE;
					listReData.Add(d);
				}
				
				DataManager.DebugLog("[GameresultUI] Collect DropItem =" + dropItemData.itemAmount );
			}
		}
		
		if ( GamePlayScene.DropAdjuItems != null ) {
			for ( int i=0; i<GamePlayScene.DropAdjuItems.Length; ++i ) {
				if ( GamePlayScene.DropAdjuItems[i] == 0 ) {
					continue;
				}
				// An equipment drop is shown only if its id is found in the player's adjutant item
				// list. The first match supplies the item data; ids with no match are left out.
				foreach(stAdjutantEquipItem data in DataManager.Inst.myData.arrAdjutantItem) {
					if ( data.id == GamePlayScene.DropAdjuItems[i] ) {
						dropItemData = new NGUIGameResultDropItemData();
						dropItemData.eRewardType = NGUIRewardItem.ERewardType.EQUIPITEM;
						dropItemData.itemAmount = GamePlayScene.DropAdjuItems[i];
						dropItemData.adjutantEquipItem = data;
						dropItemList.Add(dropItemData);
						if ( DataManager.instance.m_bAutoPlay ) {
							NGUIAutoPlayRewardItemData d = new NGUIAutoPlayRewardItemData();
							d.itemData = dropItemData;
							d.eDropType = NGUIAutoPlayRewardItem.E_DROPTYPE.E_STAGE;
							listReData.Add(d);
						}
						
						DataManager.DebugLog("[GameresultUI] Collect DropAdjuItems =" + dropItemData.itemAmount );
						break;
					}
				}			
			}
		}
		
		// A nonzero boss drop adds one more item entry.
		if ( GamePlayScene.nBossDropItem != 0 ) {
			dropItemData = new NGUIGameResultDropItemData();
			dropItemData.eRewardType = NGUIRewardItem.ERewardType.ITEM;
			dropItemData.itemAmount = GamePlayScene.nBossDropItem;
			dropItemList.Add(dropItemData);
			if ( DataManager.instance.m_bAutoPlay ) {
				NGUIAutoPlayRewardItemData d = new NGUIAutoPlayRewardItemData();
				d.itemData = dropItemData;
				d.eDropType = NGUIAutoPlayRewardItem.E_DROPTYPE.E_STAGE;
				listReData.Add(d);
			}
			
			DataManager.DebugLog("[GameresultUI] Collect BossItem =" + dropItemData.itemAmount );
		}
		
		// Reward entries from the reward scene are money (type NONE), items, adjutants or
		// equipment; each is copied into the matching field.
		if ( RewardScene.rewardItemList.Count != 0 ) {
			int hiddenCharCount = 0;
			for ( int i=0; i<RewardScene.rewardItemList.Count; ++i ) {
				stRewardData data = (stRewardData)RewardScene.rewardItemList[i];
				
				dropItemData = new NGUIGameResultDropItemData();
				dropItemData.eRewardType = data.eRewardType;
				if ( data.eRewardType == NGUIRewardItem.ERewardType.NONE ) {
					dropItemData.money = data.money;
					if ( DataManager.instance.m_bAutoPlay ) {
						bonusGold += data.money;
					}
				}
				else if ( data.eRewardType == NGUIRewardItem.ERewardType.ITEM ) {
					dropItemData.itemAmount = data.item;
					// Entries whose item amount equals 200001 are counted, and the count is passed
					// to the achievement call below.
					if ( dropItemData.itemAmount == 200001 ) {
						hiddenCharCount++;
					}
				}
				else if ( data.eRewardType == NGUIRewardItem.ERewardType.ADJUTANT ) {
					dropItemData.adjutant = data.adjutant;
				}
				else if ( data.eRewardType == NGUIRewardItem.ERewardType.EQUIPITEM ) {
					dropItemData.adjutantEquipItem = data.adjutantEquip;
				}
				
				dropItemList.Add(dropItemData);
				if ( DataManager.instance.m_bAutoPlay ) {
					NGUIAutoPlayRewardItemData d = new NGUIAutoPlayRewardItemData();
					d.itemData = dropItemData;
					
					// In auto play the first reward entry is tagged as the clear box and any later
					// ones as extra boxes.
					if ( i == 0 ) {
						d.eDropType = NGUIAutoPlayRewardItem.E_DROPTYPE.E_STAGECLEAR_BOX;
					}
					else if ( i > 0 ) {
						d.eDropType = NGUIAutoPlayRewardItem.E_DROPTYPE.E_STAGECLEAR_ONEMOREBOX;
					}
					listReData.Add(d);
				}
				
				DataManager.DebugLog("[GameresultUI] Collect RewardItem =" + dropItemData.money + ", " + dropItemData.itemAmount + ", " + dropItemData.adjutant.strDefaultKey );
			}
			
			if ( Singleton<GPGSManager>.instance != null ) {
				Singleton<GPGSManager>.instance.Send_AchievementHidden04(hiddenCharCount);
			}
		}
		
		// The scroll view gets every entry collected above, in this order: drops, equipment, boss
		// drop, rewards.
		if ( TheUI.scrollViewContent != null ) {
			TheUI.scrollViewContent.setData(dropItemList, false, true);
		}
	
		// Records this run's rewards under the current restart count: stage gold plus the money
		// rewards, with the entry list. For example, 300 gold plus rewards of 50 and 20 records
		// 370.
		if ( DataManager.instance.m_bAutoPlay ) {
			DataManager.instance.AddStageReward(new stStageReward(DataManager.instance.nReStartCount, (int)GamePlayScene.nGetGold + bonusGold, listReData));
		}
		
		// The auto button starts hidden.
		if ( TheUI.autoButton != null ) {
			NGUITools.SetActive(TheUI.autoButton.gameObject, false);
		}
	}

// 스테이지 등이 바귈 때마다
	public override void SetInfo(int nStageIndex)
	{
		// Called when a result for a stage is shown. It loads the adjutant records and face images
		// for both slots and then the hero's face; ClearGameUI then fills the panel and starts the
		// hero timer.
		this.nStageIndex = nStageIndex;
		
		SetupWidget();
		
		m_isResultCheck = false;
		// For slots 0 and 1, an empty key hides the container. A key whose adjutant or adjutant
		// data can't be found also hides it and marks the slot inactive.
		for ( int i=0; i<2; ++i ) {
			if ( String.IsNullOrEmpty(DataManager.Inst.myData.m_astrAdju[i]) == true ) {
				NGUITools.SetActive(TheUI.adjutantContainer[i].gameObject, false);
			}
			else {
				NGUITools.SetActive(TheUI.adjutantContainer[i].gameObject, true);
				if ( DataManager.GetAdjutant(DataManager.Inst.myData.m_astrAdju[i], out m_cAdjutant[i]) == true ) {
					if ( DataManager.GetAdjutantData(m_cAdjutant[i].strDefaultKey, out m_cAdjutantData[i]) == true ) {
						// Only adjutants at level 20 or below get the stage's reward experience to
						// animate; for others nRemainUpExp keeps its earlier value.
						if ( m_cAdjutant[i].iLv <= 20 ) {
							nRemainUpExp[i] = GamePlayScene.nRewardExp;							
						}
						
						isAdjActive[i] = true;
						if ( m_cAdjutantData[i].illustration != null ) {
							stFaceAlpha data;
							// A missing face-alpha entry returns from SetInfo at once, so the hero
							// face, the next slot and ClearGameUI are not reached in this call.
							if ( DataManager.GetFaceAlphaData(m_cAdjutantData[i].illustration, out data) == false ) {
								DataManager.DebugLogError("Adjutant face alpha not found. = " + m_cAdjutantData[i].illustration);
								return;
							}
							// The same per-widget material copy as in SetFaceTexture.
							Material	shader = new Material(TheUI.adjutantFaceTexture[i].material);
							shader.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(data.m_strFaceImage));
							shader.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(data.m_strAlphaImage));
							shader.SetFloat("_AlphaIndex", data.m_nAlphaIndex);
							TheUI.adjutantFaceTexture[i].material = shader;
						}
					}
					else {
						NGUITools.SetActive(TheUI.adjutantContainer[i].gameObject, false);
						isAdjActive[i] = false;
						DataManager.DebugLogError("Selected adjutant exists, but adjutant string key not found. [" + m_cAdjutant[i].strDefaultKey + "]");
					}
				}
				else {
					NGUITools.SetActive(TheUI.adjutantContainer[i].gameObject, false);
					isAdjActive[i] = false;
					DataManager.DebugLogError("Selected adjutant exists, but adjutant id not found. [" + m_cAdjutant[i].strDefaultKey + "]");
				}
			}
		}
		
		SetFaceTexture(DataManager.Inst.myData.m_strCharKey);
		ClearGameUI();

		// Looting results have no bar to animate, so the timer set by ClearGameUI is cleared and
		// the buttons are enabled right away.
		if ( GamePlayScene.stageType == GamePlayScene.eStageType.LOOTTING ) {
			fStartStepTime = 0.0f;
			EnableResultButton(true);
		}
	}

	/// <summary>
	/// Shows or hides the exit buttons. With true, it first raises the result message boxes and
	/// tutorial steps and makes the auto-play decision, then sets which buttons show. With false
	/// (from ClearGameUI) it hides them while the bars animate.
	/// </summary>
	void EnableResultButton(bool bEnable)
	{
		if ( bEnable == true ) {
			stDominionData data;
			// 광장이 파괴되었으면.
			if ( GamePlayScene.stageType == GamePlayScene.eStageType.STAGE && 
				 nDominionKey > 0 &&
				 DataManager.GetDominionData(nDominionKey, out data) == true &&
			     Singleton<TutorialUIManager>.instance.IsCompletedTutorial(3) == true &&
                 Singleton<TutorialUIManager>.instance.IsCompletedTutorial(12) == true ) {
				// Shown on a story stage when a dominion key is set, its data exists and tutorials
				// 3 and 12 are complete; confirming or closing goes to dominion selection.
				string strTitle = DataManager.TEXT("Game Result");
				string strMessage = String.Format(DataManager.TEXT("You have conquered dominion."), DataManager.GetStageName(DataManager.Inst.myData.m_nWorldKey, DataManager.nEpisodeMode, data.episode, data.stageNum));
				NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
				messageBox.registerEvent(null, null, new EventDelegate(this, "OnClickGoToDominionOK"), new EventDelegate(this, "OnClickGoToDominionOK"));
			}
			
			// 광장 니즈치가 올랐다.
			if ( GamePlayScene.stageType == GamePlayScene.eStageType.STAGE && GamePlayScene.nMaxNeeds > 0 ) {
				// A positive nMaxNeeds after a story stage adds a box showing the new value.
				string strTitle = DataManager.TEXT("Game Result");
				string strMessage = String.Format(DataManager.TEXT("Increase rice save value to {0}."), GamePlayScene.nMaxNeeds);
				NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			}
			
			if ( GamePlayScene.stageType == GamePlayScene.eStageType.STAGE ) {
				// Each tutorial step is prepared only when the manager is at that index, the
				// selected world and chapter have passed its point and the step isn't completed
				// yet. Step 11 at sub-step 4 resumes with NextStage instead.
				if ( Singleton<TutorialUIManager>.instance.GetTutorialIndex() == 5 &&
				     DataManager.Inst.myData.m_nSelectWorldKey == 1 &&
				     DataManager.Inst.myData.m_nSelectChapterKey > 2 &&
				     DataManager.Inst.myData.m_nSelectStageKey > 0 ) {
					if ( Singleton<TutorialUIManager>.instance.IsCompletedTutorial(5) == false ) {
						Singleton<TutorialUIManager>.instance.Init(TheUI.tutorialDialogPlace.gameObject);
						Singleton<TutorialUIManager>.instance.TutorialEvent05_Prepare();
					}
				}
				else if ( Singleton<TutorialUIManager>.instance.GetTutorialIndex() == 7 &&
					      DataManager.Inst.myData.m_nSelectWorldKey == 1 &&
					      DataManager.Inst.myData.m_nSelectChapterKey > 3 ) {
					if ( Singleton<TutorialUIManager>.instance.IsCompletedTutorial(7) == false ) {
						Singleton<TutorialUIManager>.instance.Init(TheUI.tutorialDialogPlace.gameObject);
						Singleton<TutorialUIManager>.instance.TutorialEvent07_Prepare();
					}
				}
				else if ( Singleton<TutorialUIManager>.instance.GetTutorialIndex() == 10 &&
					      DataManager.Inst.myData.m_nSelectWorldKey == 1 &&
					      DataManager.Inst.myData.m_nSelectChapterKey > 5 ) {
					if ( Singleton<TutorialUIManager>.instance.IsCompletedTutorial(10) == false ) {
						Singleton<TutorialUIManager>.instance.Init(TheUI.tutorialDialogPlace.gameObject);
						Singleton<TutorialUIManager>.instance.TutorialEvent10_Prepare();
					}
				}
				else if ( Singleton<TutorialUIManager>.instance.GetTutorialIndex() == 11 &&
					      DataManager.Inst.myData.m_nSelectWorldKey > 1 &&
					      DataManager.Inst.myData.m_nSelectChapterKey >= 1 &&
					      DataManager.Inst.myData.tickets[0] >= 3 ) {
					if ( Singleton<TutorialUIManager>.instance.IsTutorial(11, 4) == true ) {
						Singleton<TutorialUIManager>.instance.Init(TheUI.tutorialDialogPlace.gameObject);
						Singleton<TutorialUIManager>.instance.NextStage(null);
					}
					else {
						if ( Singleton<TutorialUIManager>.instance.IsCompletedTutorial(11) == false ) {
							Singleton<TutorialUIManager>.instance.Init(TheUI.tutorialDialogPlace.gameObject);
							Singleton<TutorialUIManager>.instance.TutorialEvent11_Prepare();
						}
					}
				}
				
				// Checked apart from the chain above, so tutorial 12 can be prepared in the same
				// call as another step.
				if ( Singleton<TutorialUIManager>.instance.IsCompletedTutorial(12) == false &&
					 DataManager.Inst.myData.m_nSelectWorldKey == 2 &&
					 DataManager.Inst.myData.m_nSelectChapterKey > 1 ) {
					Singleton<TutorialUIManager>.instance.Init(TheUI.tutorialDialogPlace.gameObject);
					Singleton<TutorialUIManager>.instance.TutorialEvent12_Prepare();
				}
			}
	
			// Stops the bar sound once the results are final.
			MainController.soundMgr.StopSoundSource(audioPlayExp);
			audioPlayExp.m_Source = null;

			if ( DataManager.instance.m_bAutoPlay == true && bEnable == true && 
			   	 m_isResultCheck == false ) {
				m_isResultCheck = true;
				// 다시감. 스태미너 없으면 깜
				if ( DataManager.instance.IsNextAutoPlay() == true ) {
					// In auto play, a replay needs at least one ticket and the configured
					// AutoNeedGold. Failing either shows a notice, stops auto play and returns
					// before any button state is set.
					if ( DataManager.Inst.myData.tickets[0] <= 0 ) {
						string strTitle = DataManager.TEXT("Notice_title");
						string strMessage = DataManager.TEXT("AutoRePlay_TicketLimit");
						NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
						AutoPlayStop();
						return;
					}
					else if ( DataManager.Inst.myData.gold < DataManager.GetETC("Scenario", "AutoNeedGold") ) {
						string strTitle = DataManager.TEXT("Notice_title");
						string strMessage = DataManager.TEXT("AutoRePlay_GoldLimit");
						NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
						AutoPlayStop();
						return;
					}
					
					// The restart count goes up before the replay, so StartGame sends the
					// auto-replay flag as 1.
					DataManager.instance.nReStartCount++;
					ProcessReStartGame();
				}
				else {
					// When auto play has no further run, it ends with Stop(false) and the list of
					// rewards recorded over the runs is shown.
					DataManager.instance.Stop(false);
					CheckShowAutoReplayRewardList();
				}
			}
			else if ( DataManager.instance.m_bAutoPlay == false ) {
				// Outside auto play the list is also shown, if any rewards were recorded.
				CheckShowAutoReplayRewardList();
			}
		}
		
		// Confirm and ready follow bEnable; restart also needs a stage number above 0.
		NGUITools.SetActive(TheUI.resultConfirmButton.gameObject, bEnable);
		NGUITools.SetActive(TheUI.resultReadyButton.gameObject, bEnable);
		TheUI.invenNoticeTexture.gameObject.SetActive(false);

		NGUITools.SetActive(TheUI.resultRestartButton.gameObject, nStageIndex > 0 && bEnable);
		// The next-stage and inventory-notice logic applies only to story stages outside event
		// maps and the dominion-for-adjutant-item mode.
		if ( SelectMapScene.isEventMapMode == false && StageInfoScene.isDominionForAdjuItem == false && GamePlayScene.stageType == GamePlayScene.eStageType.STAGE ) {
			if ( bEnable == true ) {
				NGUITools.SetActive(TheUI.resultNextStageButton.gameObject, false);
				stEpisode pData;
				// The next stage is judged against the episode after SelectMapScene.nEpisodeIndex.
				// Example: with 10 stages, nStageIndex 7 shows the button. nStageIndex 10 shows it
				// in mode 0 only if the following episode exists and nextEpisodeIndex is below
				// OpenScenarioEpisode, and in other modes only if nextEpisodeIndex + 1 is below
				// the selected world key.
				int nextEpisodeIndex = SelectMapScene.nEpisodeIndex + 1;
				if ( DataManager.GetEpisode(DataManager.Inst.myData.m_nWorldKey, DataManager.nEpisodeMode, nextEpisodeIndex, out pData) == true ) {
					if ( nStageIndex < pData.cStageList.Count ) {
						NGUITools.SetActive(TheUI.resultNextStageButton.gameObject, nStageIndex > 0 && bEnable);
					}
					else if ( nStageIndex == pData.cStageList.Count ) {
						if ( DataManager.nEpisodeMode == 0 ) {
							if ( (nextEpisodeIndex < DataManager.GetETC("Scenario", "OpenScenarioEpisode")) &&
							     DataManager.GetEpisode(DataManager.Inst.myData.m_nWorldKey, DataManager.nEpisodeMode, nextEpisodeIndex + 1, out pData) == true ) {
								NGUITools.SetActive(TheUI.resultNextStageButton.gameObject, nStageIndex > 0 && bEnable);
							}
						}
						else {
							if ( (nextEpisodeIndex + 1) < DataManager.Inst.myData.m_nSelectWorldKey ) {
								NGUITools.SetActive(TheUI.resultNextStageButton.gameObject, nStageIndex > 0 && bEnable);
							}
						}
					}
				}
			}
			else {
				NGUITools.SetActive(TheUI.resultNextStageButton.gameObject, false);
			}
			
			// The notice badge shows if there is a gem to equip or an equip item that can be
			// promoted.
			if ( TheUI.invenNoticeTexture != null ) {
				TheUI.invenNoticeTexture.gameObject.SetActive(false);
				if ( LobbyScene.IsExistEquipGem() == true ) {
					TheUI.invenNoticeTexture.gameObject.SetActive(true);
				}
				if ( LobbyScene.IsExistPromotionEquipItem() == true ) {
					TheUI.invenNoticeTexture.gameObject.SetActive(true);
				}
			}
		}
		else {
			// Other stage types never show the next-stage or inventory buttons.
			NGUITools.SetActive(TheUI.resultNextStageButton.gameObject, false);
			NGUITools.SetActive(TheUI.resultInventoryButton.gameObject, false);
		}
		// Auto play hides all five buttons, whatever was decided above.
		if ( DataManager.instance.m_bAutoPlay == true ) {
			NGUITools.SetActive(TheUI.resultConfirmButton.gameObject, false);
			NGUITools.SetActive(TheUI.resultRestartButton.gameObject, false);
			NGUITools.SetActive(TheUI.resultNextStageButton.gameObject, false);
			NGUITools.SetActive(TheUI.resultReadyButton.gameObject, false);
			NGUITools.SetActive(TheUI.resultInventoryButton.gameObject, false);
		}

		// Re-lays the grid after the visibility changes.
		TheUI.buttonGrid.Reposition();
	}

	/// <summary>
	/// Stops auto play from the result screen and brings back the four main buttons, enabled.
	/// </summary>
	public void OnClickAutoButton()
	{
		DataManager.instance.Stop(true);
		if ( TheUI.autoButton != null ) {
			NGUITools.SetActive(TheUI.autoButton.gameObject, false);
			NGUITools.SetActive(TheUI.resultConfirmButton.gameObject, true);
			NGUITools.SetActive(TheUI.resultRestartButton.gameObject, true);
			NGUITools.SetActive(TheUI.resultNextStageButton.gameObject, true);
			NGUITools.SetActive(TheUI.resultReadyButton.gameObject, true);
			TheUI.resultConfirmButton.isEnabled = true;
			TheUI.resultRestartButton.isEnabled = true;
			TheUI.resultNextStageButton.isEnabled = true;
			TheUI.resultReadyButton.isEnabled = true;
		}
	}

	/// <summary>
	/// Confirm and close handler of the conquered-dominion box.
	/// </summary>
	void OnClickGoToDominionOK()
	{
		GotoNextScene(ENextScene.SELECT_DOMINION);
	}

	// 재화계산.
	void Update()
	{
		// The bar animations run only for stage types that have bars; UpdateClearBoss returns at
		// once while its timer is 0.
		if ( GamePlayScene.stageType != GamePlayScene.eStageType.SADAMAL &&
			 GamePlayScene.stageType != GamePlayScene.eStageType.GUARD_BATTLE )
		{
			UpdateClearBoss();
			UpdateAdjutant();
		}
		
		// Escape acts on the top popup: it runs the popup's own button handler if one is set, or
		// closes it. Escape is ignored while the wait screen is up.
		if ( NGUIWaitScreen.IsWait() == false && Input.GetKeyDown(KeyCode.Escape) == true && _popupStack.Count > 0 ) {
			TKPopup	popup = _popupStack.Peek();
			if ( popup._btnDelegate != null ) {
				popup._btnDelegate();
			}
			else {
				OnPopupClose();
			}
			
			return;
		}
	}
	
	/// <summary>
	/// Fills the hero bar for nCurrExp within level ResultNextLevel. AbilityExps[level - 1] is the
	/// level's start and AbilityExps[level] its end, so ResultNextLevel must be at least 1 and
	/// below the table length.
	/// </summary>
	void UpdateExp(int nCurrExp)
	{
		int nStartExp = DataManager.I.AbilityExps[ResultNextLevel - 1];
		int nMaxExp = DataManager.I.AbilityExps[ResultNextLevel];

		// 레벨 0 이면
		if ( nMaxExp == nStartExp ) {
			DataManager.DebugLog("<color=red>UpdateExp nMaxExp : " + nMaxExp + " nStartExp : " + nStartExp + "</color>");
			return;
		}

		
		// Example: start 100, end 300 and nCurrExp 250 give 0.75, shown as 75%. Values outside the
		// level clamp to 0 or 1, so ClearGameUI's UpdateExp(0) shows 0% whenever the level starts
		// above 0.
		float fPecentageExp = (float)((float)(nCurrExp - nStartExp) / (float)(nMaxExp - nStartExp));
		if ( fPecentageExp < 0.0f ) {
			fPecentageExp = 0.0f;
		}
		else if ( fPecentageExp > 1.0f ) {
			fPecentageExp = 1.0f;
		}
		
		// The loop sound runs only while the bar is strictly between empty and full; at either end
		// it is stopped.
		if ( fPecentageExp > 0.0f && fPecentageExp < 1.0f ) {
			if ( audioPlayExp.m_Source == null ) {
				audioPlayExp = MainController.soundMgr.PlaySoundInResourceLoop("FX/UI/Result_Up");
			}
		}
		else {
			MainController.soundMgr.StopSoundSource(audioPlayExp);
			audioPlayExp.m_Source = null;
		}
		
		// The cast truncates, so 0.999 shows 99%.
		int nPercentage = (int)(fPecentageExp * 100);
		TheUI.expPecentageLabel.text = nPercentage.ToString() + "%";
		TheUI.expProgressBar.fillAmount = fPecentageExp;
	}
	
	/// <summary>
	/// Adjutant counterpart of UpdateExp, reading AdjutantStartExpsPerStar by grade - 1 and level.
	/// An empty slot does nothing; a grade or level past the table's ends shows 100%.
	/// </summary>
	void UpdateExpAdj(int nIndex, int nCurrExp)
	{
		if ( String.IsNullOrEmpty(DataManager.Inst.myData.m_astrAdju[nIndex]) == true ) {
			return;
		}
		
		if ( DataManager.I.AdjutantStartExpsPerStar.GetLength(0) <= m_cAdjutantData[nIndex].grade || DataManager.I.AdjutantStartExpsPerStar.GetLength(1) <= m_cAdjutant[nIndex].iLv ) {
			TheUI.adjutantExpPercentLabel[nIndex].text = "100%";
			return;
		}
		
		// A grade of 0 or below has no row and only logs.
		int nAdjStart = m_cAdjutantData[nIndex].grade - 1;
		if ( nAdjStart < 0 ) {
			DataManager.DebugLog("<color=red>UpdateExpAdj nStar : " + nAdjStart + "</color>");
			return;
		}
		
		// Start and end of the current level in that grade's row. Example: row values 200 and 500
		// with nCurrExp 350 give 50%.
		int nStartExp = DataManager.I.AdjutantStartExpsPerStar[nAdjStart, m_cAdjutant[nIndex].iLv - 1];
		int nMaxExp = DataManager.I.AdjutantStartExpsPerStar[nAdjStart, m_cAdjutant[nIndex].iLv];
		
		// 레벨 0 이면
		if ( nMaxExp == nStartExp ) {
			DataManager.DebugLog("<color=red>UpdateExpAdj nMaxExp : " + nMaxExp + " nStartExp : " + nStartExp + "</color>");
			return;
		}

		float fPecentageExp = (float)((float)(nCurrExp - nStartExp) / (float)(nMaxExp - nStartExp));
		if ( fPecentageExp < 0.0f ) {
			fPecentageExp = 0.0f;
		}
		else if ( fPecentageExp > 1.0f ) {
			fPecentageExp = 1.0f;
		}
		
		// Same sound rule as UpdateExp.
		if ( fPecentageExp != 0.0f && fPecentageExp < 1.0f ) {
			if ( audioPlayExp.m_Source == null ) {
				audioPlayExp = MainController.soundMgr.PlaySoundInResourceLoop("FX/UI/Result_Up");
			}
		}
		else {
			MainController.soundMgr.StopSoundSource(audioPlayExp);
			audioPlayExp.m_Source = null;
		}
		
		int nPercentage = (int)(fPecentageExp * 100);
		TheUI.adjutantExpPercentLabel[nIndex].text = nPercentage.ToString() + "%";
		TheUI.adjutantExpTexture[nIndex].fillAmount = fPecentageExp;
	}

	/// <summary>
	/// Sends a review check for this stage only if two things hold. First, no other character of
	/// the player has progressed past the review's world and chapter. Second, the player's selected
	/// world and chapter are just past the review's, and the stage just played is that review's
	/// stage.
	/// </summary>
	void CheckEPStage( stReview data )
	{
		// Any other character with a higher world, or with the same world and a higher chapter,
		// ends the check with no request.
		for( int i=0; i<DataManager.Inst.myData.m_listString.Count; i++ ) {
			stCharacter _char = (stCharacter)DataManager.Inst.myData.m_listString[i];
			// 본인 클리어 스테이지는 체크 안함
			if ( _char.strKey == DataManager.Inst.myData.m_strCharKey ) {
				continue;
			}
			
			// 플레이어도 클리어한 스테이지면 안됨.
			if ( _char.m_nSelectWorldKey > data.eworld )
			{
				return;
			}
			else if ( _char.m_nSelectWorldKey == data.eworld )
			{
				if ( _char.m_nSelectChapterKey > data.chapter ) {
					return;
				}
			}
		}
		
		if ( DataManager.Inst.myData.m_nSelectWorldKey == data.eworld && DataManager.Inst.myData.m_nSelectChapterKey == data.chapter + 1 )
		{
			// Example: a review at world 1, chapter 5 is sent when the selected world is 1, the
			// selected chapter is 6, SelectMapScene.nEpisodeIndex is 0 and nStageIndex is 5.
			int nextEpisodeIndex = SelectMapScene.nEpisodeIndex + 1;
			// 마지막으로 클리어한 스테이지인지 체크.
			if ( nextEpisodeIndex == data.eworld && nStageIndex == data.chapter ) {
				// Stored before the request because both callbacks read it.
				_stReviewCheck = data;
				MainController.dataMgr.Send_RewardReviewCheck(data.value, ReviewCheckCallback);
			}
		}
	}

	/// <summary>
	/// Handles the review check reply. On SUCCESS it shows the review text, and confirming it sends
	/// the review reward request if the entry has a store URL. Network errors only log.
	/// </summary>
	void ReviewCheckCallback(WWWProxy www)
	{
		if ( www.error != null ) {
			DataManager.DebugLog( "<color=red>SCV_RewardReviewCheck : Cannot Connect to Server</color>");
			return;
		}
		
		if ( www.isDone == true ) {
			DataManager.DebugLog("SCV_RewardReviewCheck : " + www.text);
			JSONNode respone = JSON.Parse(www.text);
			
			int nValue = int.Parse((string)respone["result"]);
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eResult = (E_ERROR_TYPE)nValue;		
			if ( eResult == E_ERROR_TYPE.SUCCESS ) {
				NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(DataManager.TEXT( "review title" ), DataManager.TEXT(_stReviewCheck.text), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
				
				// The confirm delegate runs only when the player confirms the box, so the reward
				// request waits for that tap.
				messageBox.registerEvent(null, null, new EventDelegate(
						delegate() 
						{
							if ( !String.IsNullOrEmpty(_stReviewCheck.storeURL) ) {
								MainController.dataMgr.Send_RewardReview(_stReviewCheck.value, ReviewCallback);
							}
						}), null);
				
			}
		}
	}

	/// <summary>
	/// On SUCCESS, and only if the entry has a store URL, it opens that URL and thanks the player
	/// in an untitled box.
	/// </summary>
	void ReviewCallback(WWWProxy www)
	{
		if ( www.error != null ) {
			DataManager.DebugLog( "<color=red>SCV_RewardReview : Cannot Connect to Server</color>");
			return;
		}
		
		if ( www.isDone == true ) {
			DataManager.DebugLog("SCV_RewardReview : " + www.text);
			JSONNode respone = JSON.Parse(www.text);
			
			int nValue = int.Parse((string)respone["result"]);
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eResult = (E_ERROR_TYPE)nValue;
			if ( eResult == E_ERROR_TYPE.SUCCESS && !String.IsNullOrEmpty(_stReviewCheck.storeURL) ) {
				Application.OpenURL(_stReviewCheck.storeURL);
				
				string strTitle = string.Empty;
				string strMessage = DataManager.TEXT("thankyou review");
				NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			}
		}
	}
	
	/// <summary>
	/// Resets the panel for a new result. It starts the hero timer, hides the buttons, formats the
	/// play time and shows the container and values for the current stage type.
	/// </summary>
	public void ClearGameUI()
	{
		// Nonzero from here on, so UpdateClearBoss starts animating on the next Update; SetInfo
		// clears it again for looting.
		fStartStepTime = Time.realtimeSinceStartup;
		
		EnableResultButton(false);
		
		// The play time is the battle's length: the clock when it ended less the clock when its
		// UI started. Example: a start at 47.5 and an end at 180 give 132.5, shown as 2 min 12 s.
		float fRemainTime = GamePlayScene.fAllLastSec - GamePlayScene.fTime;
		int nPlayTimeMinute = (int)(fRemainTime / 60.0f);
		int nPlayTimeSecond = (int)(fRemainTime - nPlayTimeMinute * 60);
		string strForm = DataManager.TEXT("Min Sec");
		string strPlayTime = string.Format(strForm, nPlayTimeMinute, nPlayTimeSecond);

		// The invasion gold label shows for every type except SADAMAL, which hides it below.
		if ( TheUI.InvasionDisableGainGold != null ) {
			TheUI.InvasionDisableGainGold.gameObject.SetActive(true);
		}
		// 결과 주기
		if ( GamePlayScene.stageType == GamePlayScene.eStageType.STAGE ) {
			// Story stage: only the scenario and item containers show.
			TheUI.ScenarioResultContainer.gameObject.SetActive(true);
			TheUI.MobRaidResultContainer.gameObject.SetActive(false);
			TheUI.LootingResultContainer.gameObject.SetActive(false);
			TheUI.GetItemContainer.gameObject.SetActive(true);
			TheUI.GuardianResultContainer.gameObject.SetActive(false);
			
			TheUI.playTimeLabel.text = strPlayTime;
			// 첫타일 클리어면
			if ( GamePlayScene.isFirstClear == true ) {
				// A first clear splits the shown exp into a base part and the stage's first-clear
				// bonus. Example: reward 1,200 and bonus 500 show 700 in green, then +500; a base
				// below 0 shows 0. Gold shows nGetGold unchanged with the bonus appended.
				stStage data = DataManager.GetStageInfo(nStageIndex);
				// 경험치
				TheUI.expLabel.color = new Color(1.0f, 1.0f, 1.0f);
				int expAmount = ((int)GamePlayScene.nRewardExp) - data.m_nAddExp;
				if( expAmount < 0 ) {
					expAmount = 0;
				}
				TheUI.expLabel.text = string.Format("[00ff00]{0:n0}[-]", expAmount);
				TheUI.expLabel.text += string.Format("[febf00]+{0:n0}({1})[-]",data.m_nAddExp, DataManager.TEXT("First Clear"));
				// 골드.
				TheUI.goldLabel.color = new Color(1.0f, 1.0f, 1.0f);
				TheUI.goldLabel.text = string.Format("[ffff00]{0:n0}[-]", GamePlayScene.nGetGold);
				TheUI.goldLabel.text += string.Format("[febf00]+{0:n0}({1})[-]",data.m_nAddGold, DataManager.TEXT("First Clear"));

				// 첫 시나리오 클리어
				if ( TKClientConfig.bShowReview == true ) {
					// With reviews enabled, entries for ALL or GOOGLE that have a store URL go to
					// CheckEPStage; IOS entries are skipped.
					foreach(stReview review in DataManager.Inst.m_mapReview.Values ) {
						if ( review.platform == "ALL" ) {
							// 값이 있을때만 처리
							if ( !String.IsNullOrEmpty(review.storeURL) ) {
								CheckEPStage(review);
							}
						}
						else if ( review.platform == "GOOGLE" ) {
							// 값이 있을때만 처리
							if ( !String.IsNullOrEmpty(review.storeURL) ) {
								CheckEPStage(review);
							}
						}
						else if ( review.platform == "IOS" ) {
							
						}
					}
				}
			}
			// 첫타일 클리어 아니면
			else {
				// Later clears show the plain totals.
				TheUI.expLabel.text = string.Format("{0:n0}", GamePlayScene.nRewardExp);
				TheUI.goldLabel.text = string.Format("{0:n0}", GamePlayScene.nGetGold);
			}
			
			TheUI.expNameLabel.text = DataManager.TEXT(DataManager.Inst.myData.m_strCharKey);
			// The level and bar start from the values before the reward; the animation moves them
			// from here.
			TheUI.levelLabel.text = DataManager.TEXT("Lv.") + ResultNextLevel.ToString();
			
			UpdateExp(0);

			// Names and levels are set only for filled slots that SetInfo loaded.
			for ( int index = 0; index < DataManager.Inst.myData.m_astrAdju.Length; ++index ) {
				if ( String.IsNullOrEmpty(DataManager.Inst.myData.m_astrAdju[index]) == false && isAdjActive[index] == true ) {
					// 전사 이름 check
					TheUI.adjutantNameLabel[index].text = DataManager.TEXT(m_cAdjutantData[index].name);
					TheUI.adjutantLevelLabel[index].text = DataManager.TEXT("Lv.") + m_cAdjutant[index].iLv.ToString();
				}
			}
			
			// Both adjutant bars start at their floor; empty slots return inside UpdateExpAdj.
			for ( int index = 0; index < 2; index++ ) {
				UpdateExpAdj(index, 0);
			}
		}
		else if ( GamePlayScene.stageType == GamePlayScene.eStageType.MOBRAID_WAVE ) {
			
			// Mob raid: only the current kill count is filled, and the accumulated and best labels
			// show 0. The stage-only buttons are hidden and the grid re-laid.
			TheUI.ScenarioResultContainer.gameObject.SetActive(false);
			TheUI.MobRaidResultContainer.gameObject.SetActive(true);
			TheUI.LootingResultContainer.gameObject.SetActive(false);
			TheUI.GetItemContainer.gameObject.SetActive(false);
			TheUI.GuardianResultContainer.gameObject.SetActive(false);
			TheUI.resultRestartButton.gameObject.SetActive(false);
			TheUI.resultNextStageButton.gameObject.SetActive(false);
			TheUI.resultReadyButton.gameObject.SetActive(false);
			TheUI.buttonGrid.Reposition();

			TheUI.playTimeLabel.text = strPlayTime;
			
			TheUI.mobRaid_CurrentKillLabel.text = MobWave.m_nKillCount.ToString();
			TheUI.mobRaid_AccumKillLabel.text = "0";
			TheUI.mobRaid_MaxKillLabel.text = "0"; 
		}
		else if ( GamePlayScene.stageType == GamePlayScene.eStageType.LOOTTING ) {
			
			TheUI.ScenarioResultContainer.gameObject.SetActive(false);
			TheUI.MobRaidResultContainer.gameObject.SetActive(false);
			TheUI.LootingResultContainer.gameObject.SetActive(true);
			TheUI.GuardianResultContainer.gameObject.SetActive(false);
			TheUI.GetItemContainer.gameObject.SetActive(false);
			
			// Looting values come from the battle's record info and from the player's rank in the
			// looting scene.
			TheUI.lotting_LootedGoldLabel.text = GamePlayScene.recordInfo.nLootedGold.ToString();
			TheUI.lotting_AccumLootedLabel.text = GamePlayScene.recordInfo.nTotalLootedGold.ToString();
			TheUI.lotting_LootingCountLabel.text = GamePlayScene.recordInfo.nLootCount.ToString();
			TheUI.lotting_RankAbobeLabel.text = DominionLootingScene.sMyInfo.rank.ToString();
			
			TheUI.playTimeLabel.text = strPlayTime;
			
			TheUI.resultRestartButton.gameObject.SetActive(false);
			TheUI.resultNextStageButton.gameObject.SetActive(false);
			TheUI.resultReadyButton.gameObject.SetActive(false);
			TheUI.buttonGrid.Reposition();
		}
		// 위기 돌파 모드
		else if ( GamePlayScene.stageType == GamePlayScene.eStageType.SADAMAL ) {
			TheUI.ScenarioResultContainer.gameObject.SetActive(false);
			TheUI.LootingResultContainer.gameObject.SetActive(false);
			TheUI.MobRaidResultContainer.gameObject.SetActive(false);
			TheUI.GuardianResultContainer.gameObject.SetActive(false);
			TheUI.GetItemContainer.gameObject.SetActive(true);

			TheUI.playTimeLabel.text = strPlayTime;
			
			// SADAMAL: hides the invasion gold label and shows the gold earned; Update runs no bar
			// animation for this type.
			if ( TheUI.InvasionDisableGainGold != null ) {
				TheUI.InvasionDisableGainGold.gameObject.SetActive(false);
			}
			TheUI.goldLabel.text = string.Format("{0:n0}", GamePlayScene.nGetGold);

			TheUI.playTimeLabel.text = strPlayTime;	
			
			TheUI.resultRestartButton.gameObject.SetActive(false);
			TheUI.resultNextStageButton.gameObject.SetActive(false);
			TheUI.resultConfirmButton.gameObject.SetActive(true);
			TheUI.buttonGrid.Reposition();
		}
		// 위기 돌파 전투
		else if ( GamePlayScene.stageType == GamePlayScene.eStageType.GUARD_BATTLE ) {
			// Guardian battle: its labels are looked up by child path under the container, so the
			// prefab must keep these names.
			TheUI.ScenarioResultContainer.gameObject.SetActive(false);
			TheUI.MobRaidResultContainer.gameObject.SetActive(false);
			TheUI.LootingResultContainer.gameObject.SetActive(false);
			TheUI.GetItemContainer.gameObject.SetActive(false);
			TheUI.GuardianResultContainer.gameObject.SetActive(true);
			
			TheUI.resultRestartButton.gameObject.SetActive(false);
			TheUI.resultNextStageButton.gameObject.SetActive(false);
			TheUI.resultConfirmButton.gameObject.SetActive(true);
			TheUI.buttonGrid.Reposition();

			UILabel LabelDamageName = TheUI.GuardianResultContainer.transform.FindChild("LabelDamage").GetComponent<UILabel>();
			UILabel LabelParticipationCountName = TheUI.GuardianResultContainer.transform.FindChild("LabeParticipationCount").GetComponent<UILabel>();
			UILabel LabelGainGoldName = TheUI.GuardianResultContainer.transform.FindChild("LabelGainGold").GetComponent<UILabel>();

			UILabel LabelDamageValueName = TheUI.GuardianResultContainer.transform.FindChild("LabelDamage/LabelDamageValue").GetComponent<UILabel>();
			UILabel LabelParticipationCountValueName = TheUI.GuardianResultContainer.transform.FindChild("LabeParticipationCount/LabeParticipationCountValue").GetComponent<UILabel>();
			UILabel LabelGainGoldValueName = TheUI.GuardianResultContainer.transform.FindChild("LabelGainGold/LabelGainGoldValue").GetComponent<UILabel>();

			UILabel LabelGainHonorName = TheUI.GuardianResultContainer.transform.FindChild("LabelHonor").GetComponent<UILabel>();
			UILabel LabelGainHonorValueName = TheUI.GuardianResultContainer.transform.FindChild("LabelHonor/LabelGainHonorValue").GetComponent<UILabel>();

			LabelDamageName.text = DataManager.TEXT("GuardianBattleResult_KillHP");
			LabelParticipationCountName.text = DataManager.TEXT("GuardianBattle_ParticipationCount");
			LabelGainHonorName.text = DataManager.TEXT("Honor_Score");
			LabelGainGoldName.text = DataManager.TEXT("invenSell_SellGainGold");
			
			TheUI.playTimeLabel.text = strPlayTime;

			// Values come from DataManager's guardian battle info. The honor row shows nWinCount
			// and is hidden when it is 0.
			LabelDamageValueName.text = DataManager.instance.m_stGuardianBattleInfo.nKillHP.ToString();
			LabelParticipationCountValueName.text = DataManager.instance.m_stGuardianBattleInfo.nParticipationCount.ToString();
			LabelGainGoldValueName.text = DataManager.instance.m_stGuardianBattleInfo.nGuardianGold.ToString();
			LabelGainHonorValueName.text = DataManager.instance.m_stGuardianBattleInfo.nWinCount.ToString();

			if( DataManager.instance.m_stGuardianBattleInfo.nWinCount == 0)
			{
				LabelGainHonorValueName.gameObject.SetActive(false);
				LabelGainHonorName.gameObject.SetActive(false);
			}
		}
	}
	
	//통합 경험치 증가시 처리
	private void UpdateCharacterPart1()
	{	
		// Animates the hero's reward up to the end of the current level. fProgress passes 1 after
		// 0.75 s; for example, 0.375 s elapsed gives 0.5.
		float fProgress = (Time.realtimeSinceStartup - fStartStepTime) * 2.0f / RESULT_DELAY_TIME;
		
		// The amount this step can add is capped at the gap to the level's end. Example: at 900
		// with a 300 reward and an end of 1,000, only 100 animates now; a negative gap counts as
		// 0.
		int nCurrRemainExp = (int)GamePlayScene.nRewardExp;
		if ( ResultNextExp + (int)GamePlayScene.nRewardExp > DataManager.I.AbilityExps[ResultNextLevel] ) {
			nCurrRemainExp = DataManager.I.AbilityExps[ResultNextLevel] - ResultNextExp;
			if ( nCurrRemainExp < 0 ) {
				nCurrRemainExp = 0;
			}
		}
		
		bool bResult = false;
		
		// Displayed exp and gold grow with progress; gold animates its full amount, exp only the
		// capped part.
		int nCurrExp = (int)(nCurrRemainExp * fProgress) + ResultNextExp;
		int nGold = (int)((int)GamePlayScene.nGetGold * fProgress);
		
		//1f 를 넘어가면 값 고정.
		if ( fProgress > 1.0f ) {
			// Step finished: gold shows its total and nGetGold is zeroed, so later steps leave the
			// gold label as it is.
			bool bLevelUp = false;
			nGold = (int)GamePlayScene.nGetGold;
			GamePlayScene.nGetGold = 0;
			
			//레벨 맥스값 보다 크면 경험치 증가후 레벨업.
			if ( ResultNextExp + (int)GamePlayScene.nRewardExp > DataManager.I.AbilityExps[ResultNextLevel] ) {
				// 현재 최대 레벨이 사용자 레벨보다 크면
				if ( ResultNextLevel < DataManager.Inst.myData.GetMaxLevel() ) {
					// Level-up below the player's max level: ResultNextExp moves to the level's
					// end, the reward shrinks by what was used and the timer restarts. Continuing
					// the example, this gives level 5, ResultNextExp 1,000 and 200 reward left.
					bLevelUp = true;
					
					MainController.soundMgr.PlaySoundInResource("FX/UI/Result_Gradeup");
					
					if ( ResultNextLevel < DataManager.Inst.myData.GetMaxLevel() ) {
						ResultNextLevel += 1;
					}
					TheUI.levelLabel.text = DataManager.TEXT("Lv.") + ResultNextLevel.ToString();
					nCurrExp = nCurrRemainExp + ResultNextExp;
					ResultNextExp = nCurrExp;
					GamePlayScene.nRewardExp = (ObscuredInt)((int)GamePlayScene.nRewardExp - nCurrRemainExp);
					fStartStepTime = Time.realtimeSinceStartup;
					
					// If the leftover stays inside the new level (for example 1,200 below an end
					// of 1,500), Part2 animates it; otherwise Part1 runs again for the next level.
					if ( ResultNextExp + (int)GamePlayScene.nRewardExp < DataManager.I.AbilityExps[ResultNextLevel] ) {
						m_isLevelup = true;
					}
				}
			}
			// 그렇지 않으면 결과창 표시
			else {
				// The reward fits in this level and is added whole. At max level with a reward
				// past the level's end, ResultNextExp stays and the bar shows the capped value.
				nCurrExp = (int)GamePlayScene.nRewardExp + ResultNextExp;
				ResultNextExp = nCurrExp;
			}
			
			// Hero finished: the timer stops, and each adjutant slot is marked done if its key is
			// empty or "null", or pending otherwise.
			if ( bLevelUp == false ) {
				fProgress = 1.0f; 
				fStartStepTime = 0;
				bool isMustLevelUp = false;
				for ( int i = 0; i<DataManager.Inst.myData.m_astrAdju.Length; i++ ) {
					if ( String.IsNullOrEmpty(DataManager.Inst.myData.m_astrAdju[i]) || DataManager.Inst.myData.m_astrAdju[i] == "null" ) {
						isAdjLevelup[i] = true;
					}
					else {
						isAdjLevelup[i] = false;
						isMustLevelUp = true;
					}
				}
				
				// 레벨업 없으면 끝.
				if ( isMustLevelUp == false ) {
					// No filled slot, so the buttons are enabled at once.
					bResult = true;
				}
				else {
					bool isAdjActiveAny = false;
					for ( int i = 0; i < isAdjActive.Length; i++ ) {
						if ( isAdjActive[i] == true ) {
							isAdjActiveAny = true;
							break;
						}
					}

					// Stamping both slot timers hands over to UpdateAdjutant on the next frame;
					// the bar sound stops first.
					if ( isAdjActiveAny == true ) {			// if any field adjutant exist
						for ( int i=0; i<fStateDelayTime.Length; ++i ) {
							fStateDelayTime[i] = Time.realtimeSinceStartup;
						}

						MainController.soundMgr.StopSoundSource(audioPlayExp);
						audioPlayExp.m_Source = null;
					}
					else {
						bResult = true;
					}
				}
			}
		}
		
		// The bar refreshes every frame, including the frame a step ends.
		UpdateExp(nCurrExp);
		
		// While gold animates, the loop sound plays and the gold label is rewritten, with the
		// first-clear bonus appended on a first clear.
		if ( nGold > 0 ) {
			if ( audioPlayExp.m_Source == null ) {
				audioPlayExp = MainController.soundMgr.PlaySoundInResourceLoop("FX/UI/Result_Up");
			}
			if ( GamePlayScene.isFirstClear == true ) {
				stStage data = DataManager.GetStageInfo(nStageIndex);
				TheUI.goldLabel.text = string.Format("[ffff00]{0:n0}[-]", nGold);
				TheUI.goldLabel.text += string.Format("[febf00]+{0:n0}({1})[-]",data.m_nAddGold, DataManager.TEXT("First Clear"));
			}
			else {
				TheUI.goldLabel.text = string.Format("{0:n0}", nGold);
			}
		}
		
		if ( bResult == true ) {
			EnableResultButton(true);
		}
	}
	
	//개별 경험치 증가시 처리
	private void UpdateCharacterPart2()
	{
		// Animates the leftover reward after the last level-up, starting from ResultNextExp, with
		// no further level check. It ends like Part1: it adds the reward, marks the slots, then
		// hands over to the adjutants or enables the buttons.
		float fProgress = (Time.realtimeSinceStartup - fStartStepTime) * 2.0f / RESULT_DELAY_TIME;
		
		int nCurrExp = (int)(GamePlayScene.nRewardExp * fProgress) + ResultNextExp;
		
		if ( fProgress > 1.0f ) {
			fProgress = 1.0f; 
			fStartStepTime = 0;
			
			nCurrExp = (int)GamePlayScene.nRewardExp + ResultNextExp;
			ResultNextExp = nCurrExp;
			UpdateExp(nCurrExp);
			bool isMustLevelUp = false;
			for ( int i=0; i<DataManager.Inst.myData.m_astrAdju.Length; ++i ) {
				if ( String.IsNullOrEmpty(DataManager.Inst.myData.m_astrAdju[i]) == true || DataManager.Inst.myData.m_astrAdju[i] == "null" ) {
					isAdjLevelup[i] = true;
				}
				else {
					isAdjLevelup[i] = false;
					isMustLevelUp = true;
				}
			}
			
			// 레벨업 없으면 끝.
			if ( isMustLevelUp == false ) {
				EnableResultButton(true);
				return;
			}
			else {
				bool isMustResult = false;
				for ( int i = 0; i < isAdjActive.Length; i++ )
				{
					if ( isAdjActive[i] == true )
					{
						isMustResult = true;
						break;
					}
				}
				
				if ( isMustResult == true ) {
					for ( int i=0; i<fStateDelayTime.Length; ++i ) {
						fStateDelayTime[i] = Time.realtimeSinceStartup;
					}

					MainController.soundMgr.StopSoundSource(audioPlayExp);
					audioPlayExp.m_Source = null;
				}
				else {
					EnableResultButton(true);			
					return;
				}
			}
		}
		
		UpdateExp(nCurrExp);
	}
	
	/// <summary>
	/// Runs the hero step each frame while the timer is set, using Part1 until m_isLevelup says
	/// only the leftover remains.
	/// </summary>
	void UpdateClearBoss()
	{
		if ( fStartStepTime == 0 ) {
			return;
		}
		
		if ( m_isLevelup == false ) {
			UpdateCharacterPart1();
		}
		else {
			UpdateCharacterPart2();
		}
	}
	
	/// <summary>
	/// Per frame: when both slots are marked done, it enables the buttons once and clears the
	/// marks; otherwise it advances each slot whose timer is set.
	/// </summary>
	void UpdateAdjutant()
	{
		// isStart is true only if every slot is done. Done slots also get their timers cleared so
		// they aren't advanced again.
		bool isStart = true;
		for ( int i=0; i<isAdjLevelup.Length; ++i ) {
			isStart &= isAdjLevelup[i];
			
			if ( isAdjLevelup[i] ) {
				fStateDelayTime[i] = 0;
			}
		}
		
		if ( isStart ) {
			EnableResultButton(true);
			
			// Clearing the marks keeps this from enabling the buttons again on the next frame.
			for ( int i=0; i<isAdjLevelup.Length; ++i ) {
				isAdjLevelup[i] = false;
			}
		}

		// A slot runs Part1 until its leftover fits in one level, then Part2.
		for ( int i=0; i<m_isAdjResultCheck.Length; ++i ) {
			if ( fStateDelayTime[i] == 0 ) {
				continue;
			}
			
			if ( m_isAdjResultCheck[i] == false ) {
				UpdateAdjutantPart1(i);
			}
			else {
				UpdateAdjutantPart2(i);
			}
		}
	}

	/// <summary>
	/// Advances one adjutant bar through level-ups, like UpdateCharacterPart1 but per slot, using
	/// AdjutantStartExpsPerStar[grade - 1, level] as the level's end.
	/// </summary>
	void UpdateAdjutantPart1(int nIndex)
	{
		if ( String.IsNullOrEmpty(DataManager.Inst.myData.m_astrAdju[nIndex]) == true ) {
			return;
		}
	
		float fProgress = (Time.realtimeSinceStartup - fStateDelayTime[nIndex]) * 2.0f / RESULT_DELAY_TIME;
		
		// Adjutants that IsMaxLevel2 reports, or at ADJUTANT_MAX_LEVEL or above, finish at once
		// without changing their exp.
		if ( m_cAdjutant[nIndex].IsMaxLevel2() )
		{
			fProgress = 1.0f;
			fStateDelayTime[nIndex] = 0;
			isAdjLevelup[nIndex] = true;
			return;
		}

		if ( m_cAdjutant[nIndex].iLv >= DataManager.ADJUTANT_MAX_LEVEL )
		{
			fProgress = 0;
			fStateDelayTime[nIndex] = 0;
			isAdjLevelup[nIndex] = true;
			return;
		}
		
		int nAdjStar = m_cAdjutantData[nIndex].grade - 1;
		int nCurrRemain = nRemainUpExp[nIndex];
		// A grade or level outside the table logs an error and returns for this frame.
		if ( nAdjStar < 0 || nAdjStar >= DataManager.I.AdjutantStartExpsPerStar.GetLength(0) || m_cAdjutant[nIndex].iLv < 0 || m_cAdjutant[nIndex].iLv >= DataManager.I.AdjutantStartExpsPerStar.GetLength(1) ) {
			Debug.LogError(String.Format("Error adjutant state [key = {0}, start = {1}, level = {2}",
				m_cAdjutant[nIndex].strDefaultKey, nAdjStar, m_cAdjutant[nIndex].iLv));
			return;
		}
		
		if ( nAdjStar >= DataManager.I.AdjutantStartExpsPerStar.GetLength(0) ) {
			nAdjStar = DataManager.I.AdjutantStartExpsPerStar.GetLength(0) - 1;
		}
		
		// Caps this step at the gap to the level's end. Example: exp 450, 200 to add and an end of
		// 500 give 50 now; a negative gap counts as 0.
		if ( nAdjStar >= 0 && m_cAdjutant[nIndex].iExp + nRemainUpExp[nIndex] > DataManager.I.AdjutantStartExpsPerStar[nAdjStar, m_cAdjutant[nIndex].iLv] ) {
			nCurrRemain = DataManager.I.AdjutantStartExpsPerStar[nAdjStar, m_cAdjutant[nIndex].iLv] - m_cAdjutant[nIndex].iExp;
			if ( nCurrRemain < 0 ) {
				nCurrRemain = 0;
			}
		}
		
		// Shown exp grows with progress toward that cap.
		int nCurrExp = (int)(nCurrRemain * fProgress) + m_cAdjutant[nIndex].iExp;
		if ( fProgress > 1.0f ) {
			if ( m_cAdjutant[nIndex].iExp + nRemainUpExp[nIndex] > DataManager.I.AdjutantStartExpsPerStar[nAdjStar, m_cAdjutant[nIndex].iLv] ) 
			{
				// Level-up: the level goes up by 1, exp moves to the old end, the rest stays in
				// nRemainUpExp and the timer restarts. In the example, 150 are left after 50 were
				// used.
				if ( !m_cAdjutant[nIndex].IsMaxLevel2() )
				{
					MainController.soundMgr.PlaySoundInResource("FX/UI/Result_Gradeup");

					m_cAdjutant[nIndex].iLv += 1;
					TheUI.adjutantLevelLabel[nIndex].text = DataManager.TEXT("Lv.") + m_cAdjutant[nIndex].iLv.ToString();
					nCurrExp = nCurrRemain + m_cAdjutant[nIndex].iExp;
					m_cAdjutant[nIndex].iExp = nCurrExp;
					nRemainUpExp[nIndex] = nRemainUpExp[nIndex] - nCurrRemain;
					fStateDelayTime[nIndex] = Time.realtimeSinceStartup;
					
					// If the rest fits the new level, Part2 finishes it; otherwise Part1 runs
					// again.
					if ( m_cAdjutant[nIndex].iExp + nRemainUpExp[nIndex] < DataManager.I.AdjutantStartExpsPerStar[nAdjStar, m_cAdjutant[nIndex].iLv] ) {
						m_isAdjResultCheck[nIndex] = true;
					}
					return;
				}
				else
				{
					// At IsMaxLevel2 the exp is clamped to the level's end, the adjutant is saved
					// and the slot is marked done.
					fProgress = 1.0f;
					fStateDelayTime[nIndex] = 0;
					nCurrExp = nRemainUpExp[nIndex] + m_cAdjutant[nIndex].iExp;
					
					if ( nCurrExp > DataManager.I.AdjutantStartExpsPerStar[nAdjStar, m_cAdjutant[nIndex].iLv] ) {
						nCurrExp = DataManager.I.AdjutantStartExpsPerStar[nAdjStar, m_cAdjutant[nIndex].iLv];
					}
					
					m_cAdjutant[nIndex].iExp = nCurrExp;
					UpdateExpAdj(nIndex, nCurrExp);
					DataManager.SetAdjutant(DataManager.Inst.myData.m_astrAdju[nIndex], m_cAdjutant[nIndex]);
					isAdjLevelup[nIndex] = true;
					return;
				}
			}
			else {
				// The rest fits in this level, so it is added, the adjutant is saved and the slot
				// is marked done.
				fProgress = 1.0f;
				nCurrExp = nRemainUpExp[nIndex] + m_cAdjutant[nIndex].iExp;
				fStateDelayTime[nIndex] = 0;
				m_cAdjutant[nIndex].iExp = nCurrExp;
				UpdateExpAdj(nIndex, nCurrExp);
				DataManager.SetAdjutant(DataManager.Inst.myData.m_astrAdju[nIndex], m_cAdjutant[nIndex]);
				isAdjLevelup[nIndex] = true;
				return;
			}
		}
		
		UpdateExpAdj(nIndex, nCurrExp);
	}
	
	/// <summary>
	/// Finishes a slot's leftover within one level and saves the adjutant. A grade or level outside
	/// the table returns without changes.
	/// </summary>
	void UpdateAdjutantPart2(int nIndex)
	{
		if ( String.IsNullOrEmpty(DataManager.Inst.myData.m_astrAdju[nIndex]) == true ) {
			return;
		}
		
		if ( DataManager.I.AdjutantStartExpsPerStar.GetLength(0) <= m_cAdjutantData[nIndex].grade || DataManager.I.AdjutantStartExpsPerStar.GetLength(1) <= m_cAdjutant[nIndex].iLv ) {
			return;
		}
		
		// Same progress rate as the other steps: full after 0.75 s.
		float fProgress = (Time.realtimeSinceStartup - fStateDelayTime[nIndex]) * 2.0f / RESULT_DELAY_TIME;
		int nCurrExp = (int)(nRemainUpExp[nIndex] * fProgress) + m_cAdjutant[nIndex].iExp;
		if ( fProgress > 1.0f ) {
			fProgress = 1.0f;
			fStateDelayTime[nIndex] = 0;
			nCurrExp = nRemainUpExp[nIndex] + m_cAdjutant[nIndex].iExp;
			m_cAdjutant[nIndex].iExp = nCurrExp;
			UpdateExpAdj(nIndex, nCurrExp);
			DataManager.SetAdjutant(DataManager.Inst.myData.m_astrAdju[nIndex], m_cAdjutant[nIndex]);
			isAdjLevelup[nIndex] = true;
			return;
		}
		
		UpdateExpAdj(nIndex, nCurrExp);
	}
	
	/// <summary>
	/// The single exit path. It freezes the buttons, remembers the destination and reloads the item
	/// inventory, then the adjutant inventory, from the server. The chain ends in ChangeScene, or
	/// on failure re-enables the four main buttons.
	/// </summary>
	private void GotoNextScene(ENextScene eNextScene = ENextScene.NONE)
	{
		// Runs before the request so a second tap can't start another reload.
		PrepareResultEnd();
		
		this.eNextScene = eNextScene;
		
		// 인벤토리 업데이트.		
		NGUIWaitScreen.Begin(false);
		MainController.dataMgr.SCV_ReqInvenItem(ItemInvenCallback);
	}

	/// <summary>
	/// Picks the scene after the inventory reload. Guardian battle, SADAMAL and some tutorial
	/// states are routed first and ignore eNextScene.
	/// </summary>
	void ChangeScene()
	{
		// A restart keeps the stage bundle loaded; every other exit unloads it.
		if ( this.eNextScene != ENextScene.RESTART ) {
			MainController.dataMgr.LoadSceneStageBundle(0);	// unload stage asset
		}

		// The lobby argument depends on whether nEnterCount is 0.
		if ( GamePlayScene.stageType == GamePlayScene.eStageType.GUARD_BATTLE ) {
			if ( DataManager.instance.m_stGuardianBattleInfo.nEnterCount == 0 )
			{
				NextScene(E_SCENE.eSCENE_LOBBY, -801);	// 패배 또는 입장 1회
			}
			else
			{
				NextScene(E_SCENE.eSCENE_LOBBY, -802);	// 승리 와 입장 2회
			}
			return;
		}
		else if ( GamePlayScene.stageType == GamePlayScene.eStageType.SADAMAL ) {
			NextScene(E_SCENE.eSCENE_SELECT_DOMINION, 0);
			return;
		}
		if ( GamePlayScene.stageType == GamePlayScene.eStageType.STAGE ) {
			// 튜토리얼일 경우
			if ( Singleton<TutorialUIManager>.instance.IsTutorial(4, 0) == true ) {
				NextScene(E_SCENE.eSCENE_LOBBY, 0);
				return;
			}
			
			// 주문강화 튜토리얼
			if ( Singleton<TutorialUIManager>.instance.IsCompletedTutorial(8) == false ) {
				// Before tutorial 8 is complete, a possible item promotion sends the player to the
				// lobby.
				int nNeedCount = -1;
				bool bPossible = LobbyScene.CheckItemPromotion(out nNeedCount);
				if ( bPossible == true ) {
					NextScene(E_SCENE.eSCENE_LOBBY, 0);
					return;
				}
			}
		}

		if ( this.eNextScene != ENextScene.NONE ) {
			// A chosen destination first pops this scene off the stack, if the stack has one.
			if ( MainController.Instance.IsSceneStackEmpty() == false ) {
				PopScene();
			}

			switch(this.eNextScene) {
			case ENextScene.LOBBY:
				NextScene(E_SCENE.eSCENE_LOBBY, nStageIndex);
				break;
			case ENextScene.INVENTORY:
				NextScene(E_SCENE.eSCENE_LOBBY, nStageIndex);
				// The lobby is opened first, so the message reaches the new current scene.
				MainController.Instance.uiCurrentScene.SendMessage("GotoInventoryImmediate");
				break;
			case ENextScene.SKILL:
				NextScene(E_SCENE.eSCENE_LOBBY, nStageIndex);
				MainController.Instance.uiCurrentScene.SendMessage("GotoSkillImmediate");
				break;
			case ENextScene.SELECT_DOMINION:
				NextScene(E_SCENE.eSCENE_SELECT_DOMINION, 0);
				break;
			case ENextScene.DOMINION_MAIN:
				NextScene(E_SCENE.eSCENE_DOMINION_MAIN, 0);
				break;
			case ENextScene.RESTART:
				// RESTART needs the server start request; StartGameCallback opens the dialog
				// scene.
				StartGame();
				break;
			}
		}
		else if ( MainController.Instance.IsSceneStackEmpty() == false ) {
			// No destination: return to the previous scene on the stack, or else to the map screen
			// for a known stage, or else to the lobby.
			PopScene();
		}
		else if ( nStageIndex >= 0 ) {
			// 현재 선택된 챕터 또는 이벤트 번호, 총격퇴 모르니 무조건 클리어의 경우에도 맵 선택으로 보낸다.
			NextScene(E_SCENE.eSCENE_SELECT_MAP, (int)this.m_eSceneType);
		}
		else {
			NextScene(E_SCENE.eSCENE_LOBBY, nStageIndex);
		}
	}

	/// <summary>
	/// Requests a new run of the selected stage. The auto-replay flag is 1 only in auto play after
	/// at least one restart.
	/// </summary>
	protected void StartGame()
	{
		int nAutoReplay;
		if( DataManager.instance.m_bAutoPlay && DataManager.instance.nReStartCount > 0 ) {
			nAutoReplay = 1;
		}
		else {
			nAutoReplay = 0;
		}
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_StartGameScenarioMode(DataManager.nEpisodeMode, DataManager.Inst.myData.m_nSelectStageKey, nStageIndex, nAutoReplay, StartGameCallback);
	}
	
	/// <summary>
	/// Handles the start reply. On SUCCESS it updates tickets and gold and opens the dialog scene
	/// for nStageIndex; on any failure auto play stops.
	/// </summary>
	public void StartGameCallback(WWWProxy www)
	{
		NGUIWaitScreen.End();

		bool bStartGame = false;
		if ( www.error != null )
		{
			DataManager.DebugLog( "<color=red>StartGameCallback : Cannot Connect to Server</color>");
			
			// 재시도.
			int nAutoReplay;
			if ( DataManager.instance.m_bAutoPlay && DataManager.instance.nReStartCount > 0 ) {
				nAutoReplay = 1;
			}
			else {
				nAutoReplay = 0;
			}
			// On a network error, a blocking retry box resends the same request, with the same
			// auto-replay flag, when confirmed.
			RetryConnectMessageBox(new EventDelegate( delegate() {
														 MainController.dataMgr.SCV_StartGameScenarioMode(DataManager.nEpisodeMode, 
																									          DataManager.Inst.myData.m_nSelectStageKey, 
																									          nStageIndex,
																									          nAutoReplay,
																										      StartGameCallback);
													  } ) );

			AutoPlayStop();
			return;
		}

		if( www.isDone == true ) {
			DataManager.DebugLog("StartGameCallback : " + www.text);
			JSONNode respone = JSON.Parse(www.text);
			int nValue = int.Parse((string)respone["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE eResult = (E_ERROR_TYPE)nValue;
			if ( eResult == E_ERROR_TYPE.SUCCESS ) {
				bStartGame = true;
				
				// Ticket count and refill time are updated only when both fields are present; the
				// time is parsed with DateTime.Parse.
				JSONNode ticket = respone["ticket"];
				if ( ticket != null ) {
					int nTicket = 0;
					DateTime dtUpdate;
					if ( ticket["count"] != null && ticket["time"] != null ) {
						nTicket = int.Parse(ticket["count"]);
						dtUpdate = DateTime.Parse(ticket["time"]);
						
						DataManager.Inst.myData.tickets[0] = nTicket;
						DataManager.Inst.myData.m_adtTicket[0] = dtUpdate;
					}
				}
				
				// Gold is replaced by the server value, and the top bar is refreshed.
				if( respone["gold"] != null ) {
					int nGold = respone["gold"].AsInt;
					DataManager.Inst.myData.gold = nGold;
				}
				
				if ( NGUITopContainer.ms_cInstance != null ) {
					NGUITopContainer.ms_cInstance.Refresh();
				}

				NextScene(E_SCENE.eSCENE_DIALOG, nStageIndex);
			}
			// 전투 안된다~
			else if ( eResult == E_ERROR_TYPE.ADJUTANT_IS_WOUND ) {
				
				string strTitle = DataManager.TEXT("Stage Info");
				string strMessage = DataManager.TEXT("The adjutant was wounded.");
				NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
				
			}
			else if ( eResult == E_ERROR_TYPE.NOT_ENOUTH_TICKET ) {
				string strTitle = DataManager.TEXT("Stage Info");
				string strMessage = DataManager.TEXT("Not enough ticket.");
				NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			}
			else {
				NGUIMessageBox.CreateMessageBoxForNetworkError(eResult, null, null, null);
			}
			
			// 오토플레이 처리.
			if ( bStartGame == false ) {
				if ( DataManager.instance.m_bAutoPlay == true ) {
					AutoPlayStop();
				}
			}
		}
	}
	
	/// <summary>
	/// Blocking retry box with no close button, so the only way on is the confirm that runs
	/// eventDelegate; the box's wait time is set to 60000 ms.
	/// </summary>
	public static void RetryConnectMessageBox(EventDelegate eventDelegate)
	{
		string strTitle = DataManager.TEXT("Error");
		string strMessage = DataManager.TEXT("Disconnect server. retry connect.");
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		
		messageBox.EnableCloseButton(false);
		messageBox.waitTimeByMilliseconds = 60000;
		messageBox.registerEvent(null, null, eventDelegate, null);
	}
	
	/// <summary>
	/// Disables all five buttons and clears the item and boss drops, so the next result starts
	/// without them.
	/// </summary>
	private void PrepareResultEnd()
	{
		TheUI.resultConfirmButton.isEnabled = false;
		TheUI.resultRestartButton.isEnabled = false;
		TheUI.resultNextStageButton.isEnabled = false;
		TheUI.resultReadyButton.isEnabled = false;
		TheUI.resultInventoryButton.isEnabled = false;
		
		GamePlayScene.DropItems = null;
		GamePlayScene.nBossDropItem = 0;

		// 광장 지배권 다시 클릭 가능하도록.
		if ( GamePlayScene.stageType == GamePlayScene.eStageType.SADAMAL &&
			 GamePlayScene.adjuItemInfo.nLandKey != 0 ) {
			// After a SADAMAL stage with a land key, the first land with that index gets dominion
			// state 2 and is stored.
			for ( int i=0; i<DataManager.I.myData.m_listDominionLand.Count; ++i ) {
				stDominionLand cLand = (stDominionLand)DataManager.I.myData.m_listDominionLand[i];
				if ( cLand.nLandIndex == GamePlayScene.adjuItemInfo.nLandKey ) {
					cLand.m_cDominion.nState = 2;
					DataManager.SetDominionLand(cLand);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Opens the inventory through the lobby after the reload.
	/// </summary>
	public void OnClickInventory(GameObject obj)
	{
		GotoNextScene(ENextScene.INVENTORY);
	}
	
	/// <summary>
	/// Confirm: moves nStageIndex (and the episode, when at its last stage) past the stage just
	/// played, clears the retry ids and stops auto play. It then leaves for the dominion main, the
	/// inventory or the default route.
	/// </summary>
	public void OnClickOK()
	{
		int nextEpisodeIndex = SelectMapScene.nEpisodeIndex + 1;
		stEpisode pData;
		if( DataManager.GetEpisode( DataManager.Inst.myData.m_nWorldKey, DataManager.nEpisodeMode, nextEpisodeIndex, out pData ) == true ) {
			if ( DataManager.nEpisodeMode == 0 ) {
				// Mode 0 example: with 10 stages, stage 4 becomes 5, while stage 10 moves to stage
				// 1 of the next episode, which is stored with SetEpisode and
				// SelectMapScene.nEpisodeIndex.
				if ( nStageIndex < pData.cStageList.Count ) {
					nStageIndex += 1;
					isClearScenario = false;
				}
				else if ( nStageIndex == pData.cStageList.Count ) {					
					nextEpisodeIndex += 1;
					nStageIndex = 1;
					
					// Marks a scenario clear only on a first clear that enters the episode equal
					// to the selected world key.
					if(GamePlayScene.isFirstClear == true && 
					   nextEpisodeIndex == DataManager.Inst.myData.m_nSelectWorldKey) {
						isClearScenario = true;
					}
					else {
						isClearScenario = false;
					}
					
					DataManager.SetEpisode(DataManager.Inst.myData.m_nWorldKey, DataManager.nEpisodeMode, nextEpisodeIndex);
					SelectMapScene.nEpisodeIndex += 1;
				}				
			}
			else {
				isClearScenario = false;
				// Other modes move to the next episode only while nextEpisodeIndex + 1 stays below
				// the selected world key; otherwise the last stage stays selected.
				if ( nStageIndex < pData.cStageList.Count ) {
					nStageIndex += 1;
				}
				else if ( nStageIndex == pData.cStageList.Count && (nextEpisodeIndex + 1) < DataManager.Inst.myData.m_nSelectWorldKey ) {
					nextEpisodeIndex += 1;
					nStageIndex = 1;
					
					DataManager.SetEpisode(DataManager.Inst.myData.m_nWorldKey, DataManager.nEpisodeMode, nextEpisodeIndex);
					SelectMapScene.nEpisodeIndex += 1;
				}
			}
		}

		// -1 means there is no retry or next-stage target.
		nSelectStageID = -1;
		startStageID = -1;
		DataManager.instance.Stop(true);

		if ( StageInfoScene.isDominionMainMode == true ) {
			GotoNextScene(ENextScene.DOMINION_MAIN);
			// The flag is cleared right after the reload starts; ChangeScene runs later, from the
			// server reply.
			StageInfoScene.isDominionMainMode = false;
		}
		else if ( StageInfoScene.isDominionForAdjuItem == true ) {
			GotoNextScene(ENextScene.INVENTORY);
		}
		else {
			GotoNextScene(ENextScene.NONE);
		}
		
		DataManager.DebugLog("[GameResulUI] Exp = " + DataManager.Inst.myData.m_nAbilityExp + ", Level = " + DataManager.Inst.myData.m_nLevel);
	}
	
	/// <summary>
	/// Stops auto play first, then tries to restart.
	/// </summary>
	public void OnClickRestart()
	{
		DataManager.instance.Stop(true);
		ProcessReStartGame();
	}
	
	/// <summary>
	/// Records the stage to return to, then restarts if the checks pass; auto play also comes here
	/// from EnableResultButton.
	/// </summary>
	public void ProcessReStartGame()
	{
		nSelectStageID = nStageIndex;
		startStageID = DataManager.Inst.myData.m_nSelectStageKey;
		
		if( RestartCheck() == true ) {
			ReStartGame();
		}
	}
	
	public void ReStartGame()
	{
		// All sounds stop before the scene change.
		MainController.soundMgr.SoundAllStop();

		GotoNextScene(ENextScene.RESTART);
	}

	/// <summary>
	/// Checks before a restart, in this order: no wounded slot adjutant, enough tickets, a free
	/// adjutant slot, a free adjutant item slot. A failure shows a box and stops auto play; the two
	/// slot boxes let the player restart anyway.
	/// </summary>
	private bool RestartCheck()
	{
		int nCount = 0;
		stAdjutant data;
		foreach(string key in DataManager.Inst.myData.m_astrAdju ) {
			if ( DataManager.GetAdjutant(key, out data) ) {
				if ( data.IsWound() ) {
					++nCount;
				}
			}
		}
		
		if ( nCount > 0 ) {
			string strTitle = DataManager.TEXT("Stage Info");
			string strMessage = DataManager.TEXT("The wounded adjutant can not be fought.");
			NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			AutoPlayStop();
			return false;
		}
	
		// The rice buff halves the ticket cost, rounding halves up: a cost of 5 needs 3, a cost of
		// 4 needs 2.
		int nTicketNeed = DataManager.GetStageInfo(nStageIndex).m_nNeedTiket;
		if ( NGUIAccountBuff.HasBuff(NGUIAccountBuff.EBuffType.DEDUCT_RICE) == true ) {
			nTicketNeed = (int)((float)nTicketNeed / 2 + 0.5f);
		}
		
		// 티켓이 있나
		if ( DataManager.Inst.myData.tickets[0] < nTicketNeed ) {
			string strTitle = DataManager.TEXT("Stage Info");
			string strMessage = DataManager.TEXT("Not enough ticket.");
			
			NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			AutoPlayStop();
			return false;
		}
		
		if ( DataManager.Inst.myData.m_nAdjutant_Slot <= DataManager.Inst.myData.m_listAdjutant.Count ) {
			//생산가능한 슬롯
			string strTitle = DataManager.TEXT("Notice_title");
			string strMessage = DataManager.TEXT("AdjutantSlot_Limit");
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			// Yes restarts directly, skipping the item slot check below; No stops auto play.
			messageBox.registerEvent(new EventDelegate(
													delegate() {
														ReStartGame();
													}
													), 
													new EventDelegate(
													delegate() {
														AutoPlayStop();
													}));
			return false;
		}
		
		// 용기 최대 수량 체크
		if ( DataManager.Inst.myData.m_nAdjutant_Item_Slot <= DataManager.Inst.myData.arrAdjutantItem.Count ) {
			//생산가능한 슬롯
			string strTitle = DataManager.TEXT("Notice_title");
			string strMessage = DataManager.TEXT("AdjutantItemSlot_Limit");
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			messageBox.registerEvent(new EventDelegate(
				delegate() {
					ReStartGame();
				}
				), 
				new EventDelegate(
					delegate() {
						AutoPlayStop();
					}));
			return false;
		}

		return true;
	}

	/// <summary>
	/// Acts only in auto play: stops it and brings back the four main buttons, enabled.
	/// </summary>
	private void AutoPlayStop()
	{
		if( DataManager.instance.m_bAutoPlay == true ) {
			DataManager.instance.Stop(true);
				NGUITools.SetActive(TheUI.resultConfirmButton.gameObject, true);
				NGUITools.SetActive(TheUI.resultRestartButton.gameObject, true);
				NGUITools.SetActive(TheUI.resultNextStageButton.gameObject, true);
				NGUITools.SetActive(TheUI.resultReadyButton.gameObject, true);
			TheUI.resultConfirmButton.isEnabled = true;
			TheUI.resultRestartButton.isEnabled = true;
			TheUI.resultNextStageButton.isEnabled = true;
			TheUI.resultReadyButton.isEnabled = true;
		}
	}

	/// <summary>
	/// Moves to the next stage the same way as OnClickOK, but keeps the new stage and episode as
	/// the map target and takes the default route.
	/// </summary>
	public void OnClickNextStage()
	{
		int nextEpisodeIndex = SelectMapScene.nEpisodeIndex + 1;
		stEpisode pData;
		if( DataManager.GetEpisode( DataManager.Inst.myData.m_nWorldKey, DataManager.nEpisodeMode, nextEpisodeIndex, out pData ) == true ) {
			if ( DataManager.nEpisodeMode == 0 ) {
				if ( nStageIndex < pData.cStageList.Count ) {
					nStageIndex += 1;
					isClearScenario = false;
				}
				else if ( nStageIndex == pData.cStageList.Count ) {
					nextEpisodeIndex += 1;
					nStageIndex = 1;

					if(GamePlayScene.isFirstClear == true && 
						nextEpisodeIndex == DataManager.Inst.myData.m_nSelectWorldKey) {
						isClearScenario = true;
					}
					else {
						isClearScenario = false;
					}

					DataManager.SetEpisode(DataManager.Inst.myData.m_nWorldKey, DataManager.nEpisodeMode, nextEpisodeIndex);
					SelectMapScene.nEpisodeIndex += 1;
				}
			}
			else {
				isClearScenario=false;
				if ( nStageIndex < pData.cStageList.Count ) {
					nStageIndex += 1;
				}
				else if ( nStageIndex == pData.cStageList.Count && (nextEpisodeIndex + 1) < DataManager.Inst.myData.m_nSelectWorldKey ) {
					nextEpisodeIndex += 1;
					nStageIndex = 1;
					
					DataManager.SetEpisode(DataManager.Inst.myData.m_nWorldKey, DataManager.nEpisodeMode, nextEpisodeIndex);
					SelectMapScene.nEpisodeIndex += 1;
				}
			}
		}
		
		// Unlike ProcessReStartGame, this stores the episode index as the start id.
		nSelectStageID = nStageIndex;
		startStageID = nextEpisodeIndex;
		DataManager.instance.Stop(true);

		GotoNextScene();
	}
	
	/// <summary>
	/// First reply of the reload chain. SUCCESS rebuilds the item list and NO_MY_ITEM_INFO empties
	/// it; both continue with the adjutant request. Errors close the wait screen and re-enable the
	/// four main buttons.
	/// </summary>
	public void ItemInvenCallback(WWWProxy www)
	{	
		if ( www.error != null )
		{
			DataManager.DebugLog( "<color=red>ItemInvenCallback : Cannot Connect to Server</color>");
			NGUIWaitScreen.End();
			
			// Button Active
			TheUI.resultConfirmButton.isEnabled = true;
			TheUI.resultRestartButton.isEnabled = true;
			TheUI.resultNextStageButton.isEnabled = true;
			TheUI.resultReadyButton.isEnabled = true;
			return;
		}
		
		if( www.isDone == true ) {
			DataManager.DebugLog("ItemInvenCallback : " + www.text);
			JSONNode respone = JSON.Parse(www.text);
			
			int nValue = int.Parse((string)respone["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE eResult = (E_ERROR_TYPE)nValue;
			if ( eResult == E_ERROR_TYPE.SUCCESS ) {
				AddItemInven( respone["data"].AsArray );
			}
			else if ( eResult == E_ERROR_TYPE.NO_MY_ITEM_INFO ) {
				DataManager.Inst.myData.arrItem.Clear();
				MainController.dataMgr.SCV_ReqInvenAdjutant(AdjutantInvenCallback);
			}
			else {
				NGUIMessageBox.CreateMessageBoxForNetworkError(eResult, null, null, null);
				NGUIWaitScreen.End();
				
				// Button Active
				TheUI.resultConfirmButton.isEnabled = true;
				TheUI.resultRestartButton.isEnabled = true;
				TheUI.resultNextStageButton.isEnabled = true;
				TheUI.resultReadyButton.isEnabled = true;
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the item list from the reply, leaving out null or "null" entries, equipped items
	/// and items with a count of 0 or less. Then it requests the adjutants.
	/// </summary>
	public void AddItemInven(JSONArray jsonArray)
	{
		// 기존 아이템을 비운다.
		DataManager.Inst.myData.arrItem.Clear();
		for ( int i=0; i<jsonArray.Count; ++i ) {
			if ( jsonArray[i] == null ) {
				continue;
			}
			
			string strJsonString = (string)jsonArray[i];
			if ( strJsonString == "null" ) {
				continue;
			}
			
			stItem item = new stItem();
			item.ParseSCV(jsonArray[i]);
			
			// 장비중인 아이템은 넣지 않는다.
			if ( DataManager.Inst.myData.IsInEquip(item.ID) == true ) {
				continue;
			}
			
			if ( item.count > 0 ) {
				DataManager.Inst.myData.arrItem.Add(item);
			}
		}

		// 다음은 부하 정보
		MainController.dataMgr.SCV_ReqInvenAdjutant(AdjutantInvenCallback);
	}
	
	/// <summary>
	/// Last reply of the chain. SUCCESS or NO_MY_ADJUTANT_INFO rebuilds or empties the adjutant
	/// list and calls ChangeScene; an error re-enables the buttons and the screen stays.
	/// </summary>
	public void AdjutantInvenCallback(WWWProxy www)
	{
		// The wait screen opened in GotoNextScene is closed here, at the end of the reload
		// chain, or earlier if the item request fails.
		NGUIWaitScreen.End();
	
		if ( www.error != null )
		{
			DataManager.DebugLog( "<color=red>AdjutantInvenCallback : Cannot Connect to Server</color>");
			
			// Button Active
			TheUI.resultConfirmButton.isEnabled = true;
			TheUI.resultRestartButton.isEnabled = true;
			TheUI.resultReadyButton.isEnabled = true;
			TheUI.resultNextStageButton.isEnabled = true;
			return;
		}
		
		if( www.isDone == true )
		{
			DataManager.DebugLog("AdjutantInvenCallback : " + www.text);
			JSONNode respone = JSON.Parse(www.text);
			
			int nValue = int.Parse((string)respone["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE eResult = (E_ERROR_TYPE)nValue;
			if ( eResult == E_ERROR_TYPE.SUCCESS ) {
				AddAdjutantInven( respone["data"].AsArray );
			}
			else if ( eResult == E_ERROR_TYPE.NO_MY_ADJUTANT_INFO ) {
				DataManager.DebugLog("E_ERROR_TYPE.NO_MY_ADJUTANT_INFO");
				DataManager.Inst.myData.m_listAdjutant.Clear();
				ChangeScene();
			}
			else {
				NGUIMessageBox.CreateMessageBoxForNetworkError(eResult, null, null, null);
				
				// Button Active
				TheUI.resultConfirmButton.isEnabled = true;
				TheUI.resultRestartButton.isEnabled = true;
				TheUI.resultNextStageButton.isEnabled = true;
				TheUI.resultReadyButton.isEnabled = true;
			}
		}
	}
	
	/// <summary>
	/// Replaces the adjutant list with every entry of the reply, then changes scene.
	/// </summary>
	public void AddAdjutantInven(JSONArray jsonArray)
	{
		// 기존 부하 정보를 비운다.
		DataManager.Inst.myData.m_listAdjutant.Clear();
		
		for ( int i=0; i<jsonArray.Count; ++i ) {
			stAdjutant adjutant;
			adjutant = new stAdjutant();
			adjutant.ParseSCV(jsonArray[i]);
			
			DataManager.Inst.myData.m_listAdjutant.Add(adjutant);
		}
		
		ChangeScene();
	}
	
	/// <summary>
	/// Shows the reward list button and popup only when auto play recorded rewards.
	/// </summary>
	public void CheckShowAutoReplayRewardList()
	{
		if ( DataManager.instance.m_listStageReward.Count == 0 ) {
			return;
		}
		
		NGUITools.SetActive(TheUI.autoReplayRewardListButton.gameObject, true);
		
		ShowAutoReplayRewardList();
	}

	public void OnClickShowReAutoPlayReward()
	{
		ShowAutoReplayRewardList();
	}

	/// <summary>
	/// Opens the reward list popup under the UI root unless a popup is already open; its close
	/// button pops it through OnPopupClose.
	/// </summary>
	private void ShowAutoReplayRewardList()
	{
		if ( _popupStack.Count > 0 ) {
			return;
		}
		
		NGUIAutoPlayRewardList obj = NGUITools.AddChild(NGUITools.GetUIRoot(), TheUI.autoReplayRewardListPrefab).GetComponent<NGUIAutoPlayRewardList>();
		obj._btnDelegate = new TKPopup.ButtonDelegate(OnPopupClose);
		_popupStack.Push(obj);
	}
	
	// 튜토리얼에서 부화 및 스킬 창으로 바로 보낼경우 처리
	public void OnTutorialGotoSkill()
	{
		// Tutorial hooks that leave for the skill tab, the lobby or the inventory, through the
		// same reload path.
		GotoNextScene(ENextScene.SKILL);
	}
	
	public void OnTutorialGotoLobby()
	{
		GotoNextScene(ENextScene.LOBBY);
	}
	
	public void OnTutorialGotoInventory()
	{
		GotoNextScene(ENextScene.INVENTORY);
	}
	
	/// <summary>
	/// Ready: keeps this stage as the map target, stops auto play and takes the default route.
	/// </summary>
	public void OnStageStartReady()
	{
		nSelectStageID = nStageIndex;
		startStageID = DataManager.Inst.myData.m_nSelectStageKey;
		DataManager.instance.Stop(true);

		GotoNextScene(ENextScene.NONE);
	}


	/// <summary>
	/// Removes the top popup; does nothing when none is open.
	/// </summary>
	private void OnPopupClose()
	{
		if ( _popupStack.Count > 0 ) {
			TKPopup	popup = _popupStack.Pop();
			if ( popup != null ) {
				Destroy(popup.gameObject);
			}
			DataManager.DebugLog("GamePlayScene:New Popup Close!");
		}
	}
}
