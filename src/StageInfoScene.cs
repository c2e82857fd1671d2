/*
 * Shows one scenario stage before battle and starts it. SetInfo fills the screen from the stage
 * table: a difficulty rating, the selected adjutant's stat bonuses, the reward list, the
 * recommended level and one rice icon per ticket the stage costs. Pressing start checks the
 * adjutant and the ticket count, plays a tween on the rice icons, then sends the start request;
 * its callback stores the returned tickets and gold and moves to the dialog scene. The adjutant
 * screen opens as a child controller over this one with a fade, and ReturnPrevScene refreshes and
 * fades back. Static fields hold the caller when the screen is opened through SetWayToGet; closing
 * notifies that caller and clears them.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Xml.XPath;
using System.Text;
using System.Linq;

using SimpleJSON;

public class StageInfoScene : UIController {
	/// <summary>
	/// Alias for the base childController. RunOverlapScene sets it, OnFinishedReturnPrevScene
	/// clears it, and ReturnPrevScene reads non-null as "an overlay is open".
	/// </summary>
	private UIController overlapScene { get { return childController; } set { childController = value; } }
	[System.Serializable]
	public class NGUIWidget {
        /// <summary>
        /// Start rebuilds this array from the "TextureRice" child of each spendRiceBGTexture entry,
        /// so index i here matches index i there and any inspector value is replaced.
        /// </summary>
        public UITexture[] riceTextures;
        public GameObject TopContainerPrefab;
        
        public UILabel stageCaptionLabel;
        public UILabel stageDescLabel;
        public UILabel difficultyLabel;
        public UILabel recommendedLevelLabel;  /// 적정 성장력
        
        public UIWidget adjutantCardPlace;
        public UILabel adjutantSelectLabel;
        public NGUIUpDownArrow attArrow;
        public NGUIUpDownArrow hpArrow;
        public NGUIUpDownArrow defArrow;
        
        public UILabel attLabel;
        public UILabel hpLabel;
        public UILabel defLabel;
        
        public UILabel recommendedItemDescLabel;

		public AdvenceListContent scrollViewContent;
		public GameObject adjutantSlotPrefab;
		public GameObject adjutantScenePrefab;
        public GameObject adjutantInfoPrefab;
		public UIWidget uiContainer;
		public UIGrid riceGrid;
		public UITexture[] spendRiceBGTexture;
		
		public UIPanel uiPanel;
		public Camera uiCamera;
		public UIButton battleStateButton;
    }
	
	public NGUIWidget widget;
	
	protected stStage stageInfo;	
	/// <summary>
	/// Stays -1 until SetInfo runs; SetInfo, StartGame and the overlay all reuse this id.
	/// </summary>
	protected int stageId = -1;
	/// <summary>
	/// The adjutant card under adjutantCardPlace. SetInfo destroys it and builds a new one on each
	/// call, so repeated refreshes do not stack cards.
	/// </summary>
	private GameObject adjutantSlotObject = null;
	
	public static bool moveScene = false;
	public static bool fromWayToGet = false;
	public static GameObject wayToGetObject;
    /// <summary>
    /// Set by SetWayToGet to the episode that was current before it switches episodes.
    /// </summary>
    public static int prevEpisodeId = -1;
	// Other names callers use for the way-to-get state above.
	public static bool m_isVisibility { get { return fromWayToGet; } set { fromWayToGet = value; } }
	public static GameObject m_callbackGameObject { get { return wayToGetObject; } set { wayToGetObject = value; } }
	// Where the game returns after a stage; nothing in the code sets these to true yet.
	public static bool isDominionReservation = false;
	public static bool isGotoLobby = false;
	public static bool isDominionMainMode = false;
	public static bool isDominionForAdjuItem = false;
	// The stage info screen while one is open, else null.
	public static StageInfoScene instance = null;

	/// <summary>
	/// Y of the first rice icon, captured at the end of SetInfo. OnClickStartGame moves every shown
	/// icon back to this Y before the rise tween, so a second press starts from the same row.
	/// </summary>
	protected float riceBasePositionY;
    private NGUITopContainer topContainer;

    /// <summary>
    /// Registers this screen as the static instance; OnDestroy clears it only while it still points
    /// here, so a newer screen's registration is kept.
    /// </summary>
    public override void Awake()
	{
		DataManager.DebugLog("StageInfoScene Awake");
        m_eSceneType = E_SCENE.eSCENE_STAGE_INFO;
        InitLocalize();
        instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
	
	/// <summary>
	/// Builds riceTextures, which SetInfo and OnClickStartGame both read, and fades the screen in.
	/// </summary>
	void Start()
	{
		// Rice Texture Setting
		widget.riceTextures = new UITexture[widget.spendRiceBGTexture.Length];
		for (int laI = 0; laI < widget.spendRiceBGTexture.Length; ++laI) {
			widget.riceTextures[laI] = widget.spendRiceBGTexture[laI].transform.FindChild("TextureRice").GetComponent<UITexture>();
		}
		
		// The zero-duration call sets alpha to 0 at once; the next call then fades from 0 to 1
		// over 0.25 s.
		TweenAlpha.Begin(gameObject, 0f, 0f);
		TweenAlpha.Begin(gameObject, 0.25f, 1f);	
		
		widget.recommendedItemDescLabel.text = string.Empty;

        // The ticket top bar is made only when the screen is not opened through SetWayToGet;
        // SetWayToGet also hides it if it already exists.
        if (wayToGetObject == null)
        {
            topContainer = NGUITools.AddChild(NGUITools.GetUIRoot(widget.uiPanel.transform).gameObject, widget.TopContainerPrefab).GetComponent<NGUITopContainer>();
            topContainer.SetMode(NGUITopContainer.EMode.TICKET);            
            topContainer.Refresh();
        }
	}

    /// <summary>
    /// Counts effect slots whose type is above 0; for types {3, 0, 5} the result is 2.
    /// </summary>
    private int GetItemEffectCount(stItem item)
    {
        int laN = 0;

        for (int laI = 0; laI < item.arrEffectType.Length; ++laI)
        {
            if (item.arrEffectType[laI] > 0)
                laN += 1;
        }

        return laN;
    }

    /// <summary>
    /// Adjutant share of the difficulty score: grade times 15, so grade 2 gives 30. It is 0 when no
    /// adjutant is found or its base data is missing.
    /// </summary>
    private int GetAdjutantLevel()
    {
        if (!DataManager.GetAdjutant(DataManager.character.Adjutant[0], out stAdjutant card))
            return 0;

        if (!DataManager.GetAdjutantData(card.strDefaultKey, out stAdjutantData base_data))
        {
            DataManager.DebugLog("<color=lime>Can't find adjutant : " + card.strDefaultKey + "</color>");
            return 0;
        }

        return (int)base_data.grade * 15;
    }

	/// <summary>
	/// Score is character level, plus adjutant grade times 15, plus for each of the first four
	/// equipped slots the item level and 2 per effect; slots with no item-list entry are skipped.
	/// Example: level 30, grade 1 adjutant (15), one level-2 item with one effect gives 30+15+2+2 =
	/// 49. Against recommendedPower 50 the gap is 1, which is easy; 4 to 7 is normal and 8 or more
	/// is hard. A negative gap is also easy.
	/// </summary>
	private void CheckDifficulty()
	{
		//난이도 판단 기준
        int liADY_NEPSC = (int)DataManager.character.nLevel + GetAdjutantLevel();

		for (int laI = 0; laI < 4; ++laI) 
		{							
			if (DataManager.GetItemList(DataManager.character.curEquip[laI].itemId, out stItemList liItemListData) == false)
				continue;

			liADY_NEPSC += liItemListData.level;
            int liEffectCount = GetItemEffectCount(DataManager.character.curEquip[laI]);
            liADY_NEPSC += liEffectCount * 2;
        }		
		
		int liDifLevel = 2;
		int liDif = stageInfo.recommendedPower - liADY_NEPSC;
        // 3이하 쉬움, 8미만 보통
        if (liDif <= 3) liDifLevel = 0;
		else if (liDif < 8) liDifLevel = 1;


        StringBuilder lbNGUIDif = new StringBuilder();

        // NGUI color tags: [rrggbb] starts a color and [-] ends it.
        lbNGUIDif.Append("[ff0000]");
		lbNGUIDif.Append(DataManager.TEXT("Difficulty"));
		lbNGUIDif.Append(" : [-] [00ff00]");
        lbNGUIDif.Append((liDifLevel == 0 ? DataManager.TEXT("Difficulty Easy") : (liDifLevel == 1 ? DataManager.TEXT("Difficulty Normal") : DataManager.TEXT("Difficulty Hard"))));
        lbNGUIDif.Append("[-]");

        widget.difficultyLabel.text = lbNGUIDif.ToString();

        CalculateAverageLevel();
	}

    public void CalculateAverageLevel()
    {
    }

    /// <summary>
    /// Can be called again at any time to refresh: it resets arrows and stat labels to 0 and
    /// replaces the adjutant card. A stage whose nIndex is 0 counts as not found, and the method
    /// returns leaving the old labels in place.
    /// </summary>
    public override void SetInfo(int id)
	{		
		stageId = id;
		stageInfo = DataManager.GetStageInfo(stageId);
		if (stageInfo.nIndex == 0) return;

		widget.stageCaptionLabel.text = DataManager.TEXT(stageInfo.strStageNameKey);
		widget.stageDescLabel.text = DataManager.TEXT(stageInfo.strStageDescKey);
		
		CheckDifficulty();

		widget.attArrow.SetArrow(0f);
		widget.hpArrow.SetArrow(0f);
		widget.defArrow.SetArrow(0f);

		widget.attLabel.text = "0";
		widget.hpLabel.text = "0";
		widget.defLabel.text = "0";

		if (adjutantSlotObject != null)  NGUITools.DestroyImmediate(adjutantSlotObject);

		int liAddAtt = 0, liAddHP = 0, liAddDef = 0;
		float lfTotalEffect;

		// Three cases: the player owns no adjutants, owns some but none is assigned, or one is
		// assigned and its card and bonuses are shown.
		if (DataManager.userData.m_listAdjutant.Count == 0)
		{
			widget.adjutantSelectLabel.text = DataManager.TEXT("No Adjutant");
        }
		else if (DataManager.character.Adjutant[0] == null || DataManager.character.Adjutant[0].Length == 0) 
		{
			widget.adjutantSelectLabel.text = DataManager.TEXT("Select Adjutant");			
		}
		else 
		{
			widget.adjutantSelectLabel.text = string.Empty;
            adjutantSlotObject = NGUITools.AddChild(widget.adjutantCardPlace.gameObject, widget.adjutantSlotPrefab);

			NGUIAdjutantSlot laASlot = adjutantSlotObject.GetComponent<NGUIAdjutantSlot>();
			// Each failed lookup below destroys the new card and returns from SetInfo, so rewards,
			// recommended level and rice icons are not refreshed in that case.
			if (DataManager.GetAdjutant(DataManager.character.Adjutant[0], out stAdjutant card) != true) 
			{
				widget.adjutantSelectLabel.text = DataManager.TEXT("Select Adjutant");

				if (adjutantSlotObject != null) NGUITools.DestroyImmediate(adjutantSlotObject);
				DataManager.DebugLog("[StageInfoScene.cs] Adjutant not found.");
				return;		
			}
			if (DataManager.GetAdjutantData(card.strDefaultKey, out stAdjutantData data) != true) 
			{
				widget.adjutantSelectLabel.text = DataManager.TEXT("Select Adjutant");

				if (adjutantSlotObject != null) NGUITools.DestroyImmediate(adjutantSlotObject);
				DataManager.DebugLog("[StageInfoScene.cs] Adjutant not found.");
				return;		
			}
			if (laASlot.SetAdjutant(card, true, NGUIAdjutantSlot.EAdjutantComp.NONE) == false) 
			{
				widget.adjutantSelectLabel.text = DataManager.TEXT("Select Adjutant");

				if (adjutantSlotObject != null) NGUITools.DestroyImmediate(adjutantSlotObject);
				DataManager.DebugLogError("[StageInfoScene.cs] Creating adjutant card failed.");
				return;		
			}
			
			// Without a character the multiplier stays 1.0 and the bonuses are the card's raw
			// values.
			lfTotalEffect = 1.0f;
            float lfEffectByBoost = 1f;

            stCharacter laCharacter = DataManager.character;
            if (laCharacter != null)
            {
                lfEffectByBoost = laCharacter.GetEffect(DataManager.boostEffectType);       // 부스터 유물 효과
                // Boost effect plus the grade's stat percent, as a fraction. Example: boost 20 and
                // stat percent 100 give 1.2, so a card ATT bonus of 33 becomes floor(39.6) = 39.
                lfTotalEffect = (lfEffectByBoost + laCharacter.GetStatPercent((int)data.grade)) / 100.0f;
            }

            //근무 효과는 부관 수치에만 적용됨
            liAddAtt = Mathf.FloorToInt(card.GetAddCharATT() * lfTotalEffect);		//부관 근무로 계산된 캐릭터 공 증가수치
			liAddHP = Mathf.FloorToInt(card.GetAddCharMaxHP() * lfTotalEffect);		//부관 근무로 계산된 캐릭터 체 증가수치
			liAddDef = Mathf.FloorToInt(card.GetAddCharDEF() * lfTotalEffect);		//부관 근무로 계산된 캐릭터 방 증가수치

			widget.attArrow.SetArrow(liAddAtt);
			widget.hpArrow.SetArrow(liAddHP);
			widget.defArrow.SetArrow(liAddDef);

			widget.attLabel.text = liAddAtt.ToString();
			widget.hpLabel.text = liAddHP.ToString();
			widget.defLabel.text = liAddDef.ToString();
		}
		
		// The loop runs over strRewardAdjutant, and the same index reads mobIds, so mobs past the
		// reward count are not read. The recommended level ends as the level of the last mob
		// found, or 0 if none; a missing mob only skips to the next index.
		int laRecommendLevel = 0;
		int laStageRewardCount = stageInfo.strRewardAdjutant.Length;
		List<object> laRewards = new List<object>();
		for (int laI = 0; laI < laStageRewardCount; ++laI)
		{
			if (DataManager.GetAdjutantData(stageInfo.strRewardAdjutant[laI], out stAdjutantData laData))
			{
				NGUIStageInfoRewardItemData laRIData = new NGUIStageInfoRewardItemData();
				laRIData.itemType = NGUIStageInfoRewardItemData.EItemType.ADJUTANT;
				laRIData.adjutantId = stageInfo.strRewardAdjutant[laI];
				
				laRewards.Add(laRIData);
			}
			
			if (laI < stageInfo.mobIds.Length) 
			{
				stMobData laMobData = new stMobData();
				
				bool lbFindMob = DataManager.GetMobData(stageInfo.mobIds[laI], out laMobData);
				if (lbFindMob == false)
				{
					DataManager.DebugLog("<color=lime>[NGUIStageInfo] Can't find adjutant from MobData: " + stageInfo.mobIds[laI] + "</color>");
					continue;
				}
				
				laRecommendLevel = laMobData.nLevel;
			}
		}
		
		// Item rewards follow the adjutant rewards in the list; ids with no item-list entry are
		// left out.
		int laSICount = stageInfo.nRewardItemId.Length;
		for (int laI = 0; laI < laSICount; ++laI)
		{
			if (DataManager.GetItemList(stageInfo.nRewardItemId[laI], out stItemList laData) == false)
				continue;
			
			NGUIStageInfoRewardItemData laRIData = new NGUIStageInfoRewardItemData();
			laRIData.itemType = NGUIStageInfoRewardItemData.EItemType.ITEM;
			laRIData.itemId = stageInfo.nRewardItemId[laI];
			
			laRewards.Add(laRIData);		
		}

		widget.scrollViewContent.setData(laRewards, true, true);

		string laStr = "(" + DataManager.TEXT("Recommended Level") + " : " + laRecommendLevel + ")";
		widget.recommendedLevelLabel.text = laStr;

        // The rice buff halves the cost, rounding halves up: 5 gives 3 and 4 gives 2.
        // OnClickStartGame repeats this formula, so the shown icons match the ticket check.
        int spendRice = stageInfo.nUseRice;
        if (NGUIAccountBuff.HasBuff(NGUIAccountBuff.EBuffType.DEDUCT_RICE))
            spendRice = (int)((float)(spendRice) / 2f + 0.5f);

        for (int laI = 0; laI < widget.riceTextures.Length; ++laI)
        {
            // Icon i is shown when i is below the cost; a cost above the icon count shows every
            // icon.
            NGUITools.SetActive(widget.riceTextures[laI].transform.gameObject, (laI < spendRice) && true);
        }
        // Reads index 0, so at least one rice icon must exist.
        riceBasePositionY = widget.riceTextures[0].transform.localPosition.y;

        // Lays the grid out again after icons are shown or hidden.
        widget.riceGrid.Reposition();
    }

    /// <summary>
    /// Opens the screen from another screen's caller: it records the caller and the previous
    /// episode, switches the episode to the given stage number, fills the screen, and sets the
    /// zero-based map index (stage 3 gives 2).
    /// </summary>
    public void SetWayToGet(GameObject caller, int stageNumber, int id)
    {
        GamePlayScene.stageGetType = StageData.GetType.SCENARIO;

        // These statics outlive this screen. wayToGetObject and fromWayToGet are cleared in
        // OnFinisheEndScene after the caller is notified.
        fromWayToGet = true;
        wayToGetObject = caller;
        prevEpisodeId = DataManager.currentEpisode;

        DataManager.SetEpisode(DataManager.CurrentCharacterData.strNation, 0, stageNumber);

        SetInfo(id);

        SelectMapScene.EnableMapIndex = (stageNumber - 1);

        /// NGUI 객체의 그림자가 보이지 않는 버그가 있다 판단하여
        /// 배틀화면에서 사용되는 카메라 지우고 단순 draw call을 추가함
        widget.uiPanel.depth = 32;
        widget.uiCamera.gameObject.SetActive(false);

        if (topContainer != null)
            NGUITools.SetActive(topContainer.gameObject, false);
    }

    /// <summary>
    /// Input is ignored while the wait screen is up; Escape acts like the close button.
    /// </summary>
    void Update()
	{
		if (NGUIWaitScreen.IsWait() == true)
			return;
		
		if (Input.GetKeyDown(KeyCode.Escape) == true)
		{			
			OnClickClose(null);
			return;
		}		
	}
	
	/// <summary>
	/// The wounded-adjutant and ticket checks here run before any request; the server answer can
	/// still report either case in StartGameCallback.
	/// </summary>
	public void OnClickStartGame(GameObject button)
	{
		if (DataManager.GetAdjutant(DataManager.character.Adjutant[0], out stAdjutant laAdjutant) && laAdjutant.IsWound())
		{
			string laTitle = DataManager.TEXT("Stage Info");
			string laMsg = DataManager.TEXT("The wounded adjutant can not be fought.");
			NGUIMessageBox.CreateMessageBox(laTitle, laMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}		

        int spendRice = stageInfo.nUseRice;
        if (NGUIAccountBuff.HasBuff(NGUIAccountBuff.EBuffType.DEDUCT_RICE))
            spendRice = (int)((float)(spendRice) / 2f + 0.5f);

        if (DataManager.userData.tickets[0] < spendRice)
		{
			string laTitle = DataManager.TEXT("Stage Info");
			string laMsg = DataManager.TEXT("Not enough ticket.");
			NGUIMessageBox.CreateMessageBox(laTitle, laMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}

		/// 애니메이션 실행
		bool lbStartAttached = false;
		for (int laI = 0; laI < widget.riceTextures.Length; ++laI) 
		{
			if (widget.riceTextures[laI] != null && widget.riceTextures[laI].gameObject.activeSelf == true) 
			{
				// Each shown icon goes back to the base Y and full alpha, then fades out while
				// rising 50 units over 0.5 s.
				widget.riceTextures[laI].transform.localPosition = new Vector3(widget.riceTextures[laI].transform.localPosition.x, riceBasePositionY, widget.riceTextures[laI].transform.localPosition.z);
				TweenAlpha.Begin(widget.riceTextures[laI].gameObject, 0f, 1f);
				
				Vector3 lbPosition = widget.riceTextures[laI].transform.localPosition;
				lbPosition.y += 50f;

				TweenAlpha.Begin(widget.riceTextures[laI].gameObject, 0.5f, 0f);
				
				UITweener laTween = TweenPosition.Begin(widget.riceTextures[laI].gameObject, 0.5f, lbPosition);
				// The battle request is sent only once, when the tween on the first shown icon finishes.
				if (lbStartAttached == false)
				{
					laTween.AddOnFinished(new EventDelegate(this, "StartGame"));
					lbStartAttached = true;
				}
			}
		}

		// Stays disabled until StartGameCallback re-enables it, so the request cannot be sent
		// twice by repeated presses.
		widget.battleStateButton.isEnabled = false;

		// With no icon shown there is no tween, so the request is sent at once.
		if (lbStartAttached == false)
			StartGame();
    }
	
	/// <summary>
	/// Called by name through EventDelegate in OnClickStartGame, so renaming it breaks the tween
	/// callback. The wait screen also blocks Update's Escape handling until the reply.
	/// </summary>
	protected void StartGame()
	{
		NGUIWaitScreen.Begin(true);

        MainController.dataMgr.SCV_StartGameScenarioMode(DataManager.nEpisodeMode, DataManager.currentEpisode, stageId, 0, StartGameCallback);
    }
	
	/// <summary>
	/// The wait screen is closed and the button re-enabled before any check, so every reply,
	/// including errors, leaves the screen usable again.
	/// </summary>
	public void StartGameCallback(WWWProxy response)
	{
		///게임시작시점에 코인차감 및 플레이전투정보 등 보냄
		
		NGUIWaitScreen.End();
		widget.battleStateButton.isEnabled = true;

		if (response.error != null)
		{
			DataManager.DebugLog("<color=red>StartGameCallback : Server Error</color>");
			return;
		}

		if (!response.isDone)
			return;

		DataManager.DebugLog("StartGameCallback : " + response.text);
		JSONNode root = JSON.Parse(response.text);

		int nValue = int.Parse(root["result"]);
		DataManager.DebugLog("nValue : " + nValue);
		E_ERROR_TYPE eErrType = (E_ERROR_TYPE) nValue;

		if (eErrType == E_ERROR_TYPE.SUCCESS)
		{
			JSONNode liTicket = root["ticket"];

			// 이벤트 티켓
			if (liTicket != null)
			{
				int nTicketCount = 0;
				// Ticket state is updated only when both count and time are present; otherwise the
				// local values are kept.
				if(liTicket["count"] != null && liTicket["time"] != null)
				{
					nTicketCount = int.Parse(liTicket["count"]);
					System.DateTime lTicketTime = System.DateTime.Parse(liTicket["time"]);

					DataManager.userData.tickets[0] = nTicketCount;
					DataManager.userData.ticketTimes[0] = lTicketTime;
				}
			}

			// 게임이 종료된 이후 코인의 값을 설정(소모만 계산)
			if (root["gold"] != null) 
			{
				int nGold = root["gold"].AsInt;
				DataManager.userData.gold = nGold;
			}

            if (NGUITopContainer.ms_cInstance != null)
                NGUITopContainer.ms_cInstance.Refresh();

			// A screen opened through SetWayToGet uses PushScene for the dialog; otherwise it uses
			// NextScene.
			if (wayToGetObject == null)
			{
				NextScene(E_SCENE.eSCENE_DIALOG, stageId);
			}
			else
			{
                PushScene(E_SCENE.eSCENE_DIALOG, stageId);

            }            

		}
		else if (eErrType == E_ERROR_TYPE.ADJUTANT_IS_WOUND)
		{
			string laTitle = DataManager.TEXT("Stage Info");
			string laMsg = DataManager.TEXT("The adjutant was wounded.");
			NGUIMessageBox.CreateMessageBox(laTitle, laMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else if (eErrType == E_ERROR_TYPE.NOT_ENOUTH_TICKET)
		{
			string laTitle = DataManager.TEXT("Stage Info");
			string laMsg = DataManager.TEXT("Not enough ticket.");
			NGUIMessageBox.CreateMessageBox(laTitle, laMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(eErrType);
		}
	}

	/// <summary>
	/// Fades the container out over 0.25 s, then OnFinishedRunOverlapScene hides this screen. The
	/// callback is one-shot because PlayOverlapEndTween adds another callback to the same tweener.
	/// </summary>
	private void PlayOverlapStartTween()
	{
		UITweener laTween = TweenAlpha.Begin(widget.uiContainer.gameObject, 0.25f, 0f);
		laTween.method = UITweener.Method.Linear;

		EventDelegate pCallback = new EventDelegate(this, "OnFinishedRunOverlapScene");
		pCallback.oneShot = true;					
		laTween.AddOnFinished(pCallback);
	}

	/// <summary>
	/// The object is reactivated first so the tweener can run; the same TweenAlpha then plays in
	/// reverse and the overlay is destroyed when it finishes.
	/// </summary>
	private void PlayOverlapEndTween()
	{
		gameObject.SetActive(true);

		UITweener laTween = widget.uiContainer.GetComponent<TweenAlpha>();
		if ((bool)laTween)
		{
			EventDelegate pCallback = new EventDelegate(this, "OnFinishedReturnPrevScene");
			pCallback.oneShot = true;
			
			laTween.method = UITweener.Method.Linear;		
			laTween.AddOnFinished(pCallback);
			laTween.PlayReverse();
		}			
	}	

	private void PlayEndTween()
	{	
		if (widget.uiContainer != null)
		{
			UITweener laTween = TweenAlpha.Begin(widget.uiContainer.gameObject, 0.25f, 0f);
			laTween.method = UITweener.Method.Linear;

			EventDelegate pCallback = new EventDelegate(this, "OnFinisheEndScene");
			pCallback.oneShot = true;						
			laTween.AddOnFinished(pCallback);
		}
	}
	
	/// <summary>
	/// Toggles active state; after the start tween the screen is active, so this hides it.
	/// </summary>
	private void OnFinishedRunOverlapScene()
	{		
        gameObject.SetActive(!gameObject.activeSelf);
	}
	
	private void OnFinishedReturnPrevScene()
	{			
		NGUITools.DestroyImmediate(overlapScene.gameObject);
		overlapScene = null;
	}
	
	/// <summary>
	/// Tells the caller through SendMessage (a receiver is optional), clears both way-to-get
	/// statics and destroys this screen.
	/// </summary>
	private void OnFinisheEndScene()
	{
		if (wayToGetObject != null)
		{
			wayToGetObject.SendMessage("OnCloseStageInfo", SendMessageOptions.DontRequireReceiver);
			wayToGetObject = null;
		}		
		fromWayToGet = false;

		NGUITools.Destroy(gameObject);
	}

	/// <summary>
	/// The overlay is made at the root with no parent, given this as parentController, and filled
	/// with the stage id; an AdjutantScene is also told about way-to-get mode.
	/// </summary>
	protected void RunOverlapScene(GameObject prefab, int id)
	{
		overlapScene = NGUITools.AddChild(null, prefab).GetComponent<UIController>();
		overlapScene.parentController = this;
		overlapScene.SetInfo(id);

        AdjutantScene laScene = overlapScene.GetComponent<AdjutantScene>();
        if (laScene != null && wayToGetObject != null)
        {
            laScene.SetWayToGet();
        }

        PlayOverlapStartTween();
	}

	//이전 UI로 돌아가기
	public override bool ReturnPrevScene()
	{		
		if (overlapScene != null)
		{			
			SetInfo(stageId);
			PlayOverlapEndTween();
			return (true);
		}		

		return (false);
	}
	
	private void OnPopSceneComplete()
	{
		OnRefreshAdjutantItem();
	}
	
	public void OnClickAdjutant(GameObject button)
	{
		RunOverlapScene(widget.adjutantScenePrefab, stageId);
	}
	
	/// <summary>
	/// An open message box is closed first and nothing else happens. Otherwise, when not opened
	/// through SetWayToGet, the parent is asked to return, else the map scene is loaded; in every
	/// such case the end tween runs and the screen is destroyed.
	/// </summary>
	public void OnClickClose(GameObject button)
	{
		if(NGUIMessageBox.IsShowMessageBox() == true)
		{
			NGUIMessageBox.CloseCurrentMessageBox();
			return;
		}

		if (fromWayToGet == false)
		{
			if (parentController == null || parentController.ReturnPrevScene() == false) {
                NextScene(E_SCENE.eSCENE_SELECT_MAP, 0);
            }
				
		}

		PlayEndTween();
	}
	
	/// <summary>
	/// With an assigned adjutant, opens its info panel at the UI root and registers a refresh so
	/// changes made there update this screen; without one, opens the adjutant overlay instead.
	/// </summary>
	public void OnClickInfoView(GameObject button)
	{
		if (DataManager.GetAdjutant(DataManager.character.Adjutant[0], out stAdjutant laADATA) == true) {
            GameObject lsInfoPanel = NGUITools.AddChild(NGUITools.GetUIRoot(widget.adjutantCardPlace.transform).gameObject, widget.adjutantInfoPrefab.gameObject);
            NGUIAdjutantInfo card_info = lsInfoPanel.GetComponent<NGUIAdjutantInfo>();
            if (card_info)
            {
                card_info.SetCardInfo(laADATA);
            }
            card_info.onRefreshAdjutantInfo = OnRefreshAdjutantItem;
        }
		else {
			OnClickAdjutant(null);
			return;
		}
	}

    private void OnRefreshAdjutantItem()
    {
        SetInfo(stageId);
    }
}
