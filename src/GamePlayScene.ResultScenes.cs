/*
 * Reports the end of a battle to the server and moves the game on to the next scene, and keeps the
 * combat HUD up to date while the battle runs. Dominion, scenario, general PVP and revolt results
 * are sent through MainController.dataMgr calls, each with a callback. A scenario result that ends
 * during tutorial 3 step 7 is held in retrySendData instead of being sent. Skill, dodge, warp and
 * PVP-win updates store a MainController.curTime stamp in a field, with 0 meaning idle, and work
 * out their progress from the time since that stamp, so each call shows the current state. The
 * scene-change helpers put myChar and sharedGUIController under dontDestroy, move dontDestroy to
 * the root, and then call NextScene.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public partial class GamePlayScene : UIController
{
	/// <summary>True while the player is being warped (no damage is taken meanwhile).</summary>
	public bool bTeleporting { get { return warpTime != 0f; } }

	/// <summary>The mobs the overlap test walks when no stage manager takes it.</summary>
	protected Enemy[] audience { get { return enemies; } }

	/// <summary>True while the target indicator is being pressed; skill buttons wait meanwhile.</summary>
	protected bool isIndicatorClicked;

	/// <summary>Per skill button: true once its cooldown has been checked and it may fire.</summary>
	protected bool[] skillCoolCheck = new bool[5];

	/// <summary>The death blows left in this battle.</summary>
	protected int deathBlowCount;

	/// <summary>The looting start screen, taken away when the result shows.</summary>
	protected NGUIDominionLootingStart looting { get { return lootingStart; } set { lootingStart = value; } }

	/// <summary>The stage played (SetInfo's), handed to the reward and result scenes the battle ends into.</summary>
	protected int inGameFadeTime { get { return m_nStage; } }

	/// <summary>The path node auto play heads for.</summary>
	protected int autoPlayTargetIndex = -1;

	/// <summary>
	/// Set by StartAutoPlay to pathNode[autoPlayTargetIndex], so the position and the index always
	/// name the same node.
	/// </summary>
	protected Vector3 autoPlayTargetPos;

	/// <summary>When the end delay began, and set once the game ended or the dominion result was accepted
	/// (the wait UpdateWaitWinFX reads before it sends the win).</summary>
	protected float endDelayTime { get { return waitTime; } set { waitTime = value; } }

	/// <summary>
	/// Set only in DominionResultScene's tutorial 13 step 6 branch, just before RunQuit.
	/// </summary>
	protected bool isEndGame;

	/// <summary>
	/// Set by DominionResultScene in every case except that tutorial step.
	/// </summary>
	protected bool isDominionResultOk;

	/// <summary>Set once the general PVP result was sent.</summary>
	protected bool doGeneralPVPResult;

	/// <summary>A full turn in radians: the cool time thumb goes round once as the share fills.</summary>
	protected const float RADIAN = (float)(Math.PI * 2.0);

	/// <summary>When the current warp fade started (0: no warp), and where the warp moves the party.</summary>
	protected float warpTime;

	/// <summary>
	/// Vector3.zero means no move is pending. UpdateWarp moves the party and then sets this back to
	/// zero, so the move happens once for each Warp call.
	/// </summary>
	protected Vector3 warpPos;

	/// <summary>Per skill button: when the skill was last used, and when its cool time was last reached.</summary>
	protected float[] skillEndTimes = new float[5];

	/// <summary>
	/// Non-zero while the term cool (myChar.fTermSkillCool) is running. While it is non-zero,
	/// IsPossibleButtonClick refuses the button. UpdateSkillCool sets it back to 0 when the term
	/// cool ends.
	/// </summary>
	protected float[] skillAchieveTimes = new float[5];

	/// <summary>When the PVP battle's end was stamped (0: not ended).</summary>
	protected float pvpEndTime;

	/// <summary>
	/// Warp and UpdateWarp read slots 0 and 1 without checking the length, so adjutants must have
	/// at least two entries.
	/// </summary>
	public Adjutant[] dragonKnight { get { return adjutants; } set { adjutants = value; } }
	/// <summary>
	/// When this is null, GetNearPathNode returns -1 and StartAutoPlay stops early.
	/// </summary>
	protected Vector3[] pathNode { get { return m_vPathNode; } set { m_vPathNode = value; } }

    //----------------------------------------------------------------------
    public void SendFinishAttackDominionWin()
    {
        // Sends only when IsPVP is 1. A non-empty dominionAttackUID means the player is attacking,
        // so the attacker request is sent; an empty one means the player is defending, which also
        // sets isMyWin and captureDominion. Any other IsPVP value sends nothing. This sender uses
        // lastWave 1; the AI-mode senders use 3.
        if (PVPRealTime.IsPVP == 1 && DataManager.dominionAttackUID.Length > 0)
        {
            DataManager.DebugLog("<color=cyan>SendFinishAttackDominionWin()</color>");
            nWin = 1;
            lastWave = 1;
            // This attacker path answers to FinishAttackDominionCallback. The AI-mode senders use
            // FinishAttackDominionAttackerCallback for the same request.
            MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.dominionAttack.strUID, DataManager.stMyChar.strKey, nWin, lastWave, FinishAttackDominionCallback);
        }
        else if (PVPRealTime.IsPVP == 1 && DataManager.dominionAttackUID.Length == 0)
        {
            DataManager.DebugLog("<color=cyan>SendFinishAttackDominionWin()</color>");
            isMyWin = true;
            captureDominion = true;
            nWin = 1;
            lastWave = 1;
            // The defender is identified by the account's capital dominion UID, and the attacker
            // by InvasionManager's invader UID.
            MainController.dataMgr.SCV_FinishDominionDefencerAI(DataManager.account.captialDominion.strUID, InvasionManager.Instance.InvaderUID, nWin, lastWave, FinishAttackDominionDefencerCallback);
        }
    }

    public void SendFinishAttackDominionLose()
    {
        // Branches the same way as the win sender, with nWin 0 and isMyWin false. The defender
        // branch still sets captureDominion, because it is set whatever the outcome.
        if (PVPRealTime.IsPVP == 1 && DataManager.dominionAttackUID.Length > 0)
        {
            DataManager.DebugLog("<color=magenta>SendFinishAttackDominionLose()</color>");
            nWin = 0;
            lastWave = 1;
            MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.dominionAttack.strUID, DataManager.stMyChar.strKey, nWin, lastWave, FinishAttackDominionCallback);
        }
        else if (PVPRealTime.IsPVP == 1 && DataManager.dominionAttackUID.Length == 0)
        {
            isMyWin = false;
            captureDominion = true;
            nWin = 0;
            lastWave = 1;
            MainController.dataMgr.SCV_FinishDominionDefencerAI(DataManager.account.captialDominion.strUID, InvasionManager.Instance.InvaderUID, nWin, lastWave, FinishAttackDominionDefencerCallback);
        }
    }

    // AI Mode
    public void SendFinishDominionAIModeWin()
    {
        // Branches like the real-time senders, but with lastWave 3, and the attacker path uses
        // FinishAttackDominionAttackerCallback.
        if (PVPRealTime.IsPVP == 1 && DataManager.dominionAttackUID.Length > 0)
        {
            DataManager.DebugLog("SendFinishDominionAIModeWin() Attacker : win");
            DataManager.DebugLog("DataManager.dominionAttack.strUID : " + DataManager.dominionAttack.strUID);
            DataManager.DebugLog("DataManager.stMyChar.strKey : " + DataManager.stMyChar.strKey);

            nWin = 1;
            lastWave = 3;
            MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.dominionAttack.strUID, DataManager.stMyChar.strKey, nWin, lastWave, FinishAttackDominionAttackerCallback);
        }
        else if (PVPRealTime.IsPVP == 1 && DataManager.dominionAttackUID.Length == 0)
        {
            DataManager.DebugLog("SendFinishDominionAIModeWin() Defencer : win");
            DataManager.DebugLog("DataManager.account.captialDominion.strUID : " + DataManager.account.captialDominion.strUID);
            DataManager.DebugLog("InvasionManager.Instance.InvaderUID : " + InvasionManager.Instance.InvaderUID);

            isMyWin = true;
            captureDominion = true;
            nWin = 1;
            lastWave = 3;
            MainController.dataMgr.SCV_FinishDominionDefencerAI(DataManager.account.captialDominion.strUID, InvasionManager.Instance.InvaderUID, nWin, lastWave, FinishAttackDominionDefencerCallback);
        }
    }

    // AI Mode
    public void SendFinishDominionAIModeLose()
    {
        // The losing counterpart of SendFinishDominionAIModeWin: nWin 0, lastWave 3, and isMyWin
        // false on the defender side.
        if (PVPRealTime.IsPVP == 1 && DataManager.dominionAttackUID.Length > 0)
        {
            DataManager.DebugLog("SendFinishDominionAIModeLose() Attacker : lose");
            DataManager.DebugLog("DataManager.dominionAttack.strUID : " + DataManager.dominionAttack.strUID);
            DataManager.DebugLog("DataManager.stMyChar.strKey : " + DataManager.stMyChar.strKey);

            nWin = 0;
            lastWave = 3;
            MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.dominionAttack.strUID, DataManager.stMyChar.strKey, nWin, lastWave, FinishAttackDominionAttackerCallback);
        }
        else if (PVPRealTime.IsPVP == 1 && DataManager.dominionAttackUID.Length == 0)
        {
            DataManager.DebugLog("SendFinishDominionAIModeLose() Defencer : lose");
            DataManager.DebugLog("DataManager.account.captialDominion.strUID : " + DataManager.account.captialDominion.strUID);
            DataManager.DebugLog("InvasionManager.Instance.InvaderUID : " + InvasionManager.Instance.InvaderUID);

            isMyWin = false;
            captureDominion = true;
            nWin = 0;
            lastWave = 3;
            MainController.dataMgr.SCV_FinishDominionDefencerAI(DataManager.account.captialDominion.strUID, InvasionManager.Instance.InvaderUID, nWin, lastWave, FinishAttackDominionDefencerCallback);
        }
    }

    /// <summary>
    /// A scenario result held back during the tutorial, sent again by
    /// OnTutorialSendResultScenraioRetry once the tutorial ends.
    /// </summary>
    public struct stRetrySendData
    {
        /// <summary>
        /// Each retry_Send_ field holds one SendResultScenario argument, in the same order as the
        /// parameter list.
        /// </summary>
        public int retry_Send_MyWin;
        public int retry_Send_HighestCombo_MINE;
        public int retry_Send_nDmTotalAdd_MINE;
        public int retry_Send_KillMonster_MINE;
        public int retry_Send_GainGold_MINE;
        public int retry_Send_GainExp_MINE;
        public int[] retry_Send_GainItemSkill;
        public int retry_Send_GainItemSkillCount;
        public string retry_Send_strItemKey;
        public string retry_Send_strRewardKey;
        public int retry_Send_PvpWin;
        public int retry_Send_PvpRank;
        public int retry_Send_PvpGold;
        public int retry_Send_PvpExp;
        public int retry_Send_AttackType;
        public int retry_Send_AdjutantSkillID;
        public int retry_Send_ReservedValue;
        public int retry_Send_TimeOut_Limit;
        public DataManager.HttpCallback retry_funcCallback;
        // The names the tutorial reads the held-back result under, in SendResultScenario's order.
        public int Win { get { return retry_Send_MyWin; } }
        public int ClearedMission { get { return retry_Send_HighestCombo_MINE; } }
        public int killed { get { return retry_Send_nDmTotalAdd_MINE; } }
        public int ClearedTime { get { return retry_Send_KillMonster_MINE; } }
        public int RemainingTime { get { return retry_Send_GainGold_MINE; } }
        public int maxHpPer { get { return retry_Send_GainExp_MINE; } }
        public int[] moreHp { get { return retry_Send_GainItemSkill; } }
        public int killMonster { get { return retry_Send_GainItemSkillCount; } }
        public string noDamage { get { return retry_Send_strItemKey; } }
        public string noDamageData { get { return retry_Send_strRewardKey; } }
        public int moreAttack { get { return retry_Send_PvpWin; } }
        public int moreAttackData { get { return retry_Send_PvpRank; } }
        public int moneyHas { get { return retry_Send_PvpGold; } }
        public int moneyHasData { get { return retry_Send_PvpExp; } }
        public int freeContinueCount { get { return retry_Send_AttackType; } }
        public int itemContinueCount { get { return retry_Send_AdjutantSkillID; } }
        public int resultMob { get { return retry_Send_ReservedValue; } }
        public int gatSpecialCode { get { return retry_Send_TimeOut_Limit; } }
        public DataManager.HttpCallback gatSpecialCount { get { return retry_funcCallback; } }
    }

    /// <summary>
    /// Because this is a struct, battleResult returns a copy of it. The item-skill array and the
    /// callback inside the copy are the same references that SendResultScenario stored.
    /// </summary>
    protected stRetrySendData retrySendData;
    /// <summary>The scenario result held back during the tutorial, re-sent when tutorial 3 ends.</summary>
    public stRetrySendData battleResult { get { return retrySendData; } }

    /// <summary>The dominion result sent to the server: 1 won, 0 lost, and the last wave reached
    /// (1 in a real-time battle, 3 against the AI).</summary>
    protected int nWin;

    protected int lastWave;

    /// <summary>Set on the defender's side once the dominion battle is decided.</summary>
    protected bool captureDominion;

    /// <summary>
    /// During tutorial 3 step 7, all arguments are stored in retrySendData and the tutorial is
    /// ended; nothing is sent now. Otherwise the server request is built from
    /// DataManager.nEpisodeMode and myChar's ATT, DEF, HP and max HP read at send time. In that
    /// case attack_type, adjutant_skill_id, reserved_Value and timeOut_Limit are not used.
    /// </summary>
    public void SendResultScenario(int myWin,
                                    int highestCombo_MINE,
                                    int nDmTotalAdd_MINE,
                                    int killMonster_MINE,
                                    int gainGold_MINE,
                                    int gainExp_MINE,
                                    int[] gainItemSkill,
                                    int gainItemSkillCount,
                                    string strItemKey,
                                    string strRewardKey,
                                    int pvpWin,
                                    int pvpRank,
                                    int pvpGold,
                                    int pvpExp,
                                    int attack_type,
                                    int adjutant_skill_id,
                                    int reserved_Value,
                                    int timeOut_Limit,
                                    DataManager.HttpCallback funcCallback)
    {
		// The wait screen opens in both branches. This method never closes it.
		NGUIWaitScreen.Begin(true);

        if (Singleton<TutorialUIManager>.Instance.IsTutorial(3, 7))	// 튜토리얼 진행중 // 튜토리얼 게임 오버 Send
        {
            retrySendData.retry_Send_MyWin = myWin;
            retrySendData.retry_Send_HighestCombo_MINE = highestCombo_MINE;
            retrySendData.retry_Send_nDmTotalAdd_MINE = nDmTotalAdd_MINE;
            retrySendData.retry_Send_KillMonster_MINE = killMonster_MINE;
            retrySendData.retry_Send_GainGold_MINE = gainGold_MINE;
            retrySendData.retry_Send_GainExp_MINE = gainExp_MINE;
            retrySendData.retry_Send_GainItemSkill = gainItemSkill;
            retrySendData.retry_Send_GainItemSkillCount = gainItemSkillCount;
            retrySendData.retry_Send_strItemKey = strItemKey;
            retrySendData.retry_Send_strRewardKey = strRewardKey;
            retrySendData.retry_Send_PvpWin = pvpWin;
            retrySendData.retry_Send_PvpRank = pvpRank;
            retrySendData.retry_Send_PvpGold = pvpGold;
            retrySendData.retry_Send_PvpExp = pvpExp;
            retrySendData.retry_Send_AttackType = attack_type;
            retrySendData.retry_Send_AdjutantSkillID = adjutant_skill_id;
            retrySendData.retry_Send_ReservedValue = reserved_Value;
            retrySendData.retry_Send_TimeOut_Limit = timeOut_Limit;
            retrySendData.retry_funcCallback = funcCallback;

            // resumeFunc is set before EndTutorial is called, so the retry handler is in place by
            // the time the tutorial ends.
            Singleton<TutorialUIManager>.Instance.resumeFunc = OnTutorialSendResultScenraioRetry;
            Singleton<TutorialUIManager>.Instance.EndTutorial();
        }
        else
        {
            // the callers give the episode and stage where the request takes the mode, episode and stage
            MainController.dataMgr.SCV_ResultScenario(myWin, DataManager.nEpisodeMode, highestCombo_MINE, nDmTotalAdd_MINE, 
                gainGold_MINE, gainExp_MINE, gainItemSkill, gainItemSkillCount, 
                strItemKey,
                strRewardKey, 
                pvpWin, pvpRank, pvpGold, pvpExp, 
                myChar.GetATT(), myChar.GetDEF(), myChar.GetHP(), myChar.nMaxHP,
                funcCallback);
        }
    }
    
	//----------------------------------------------------------------------
	void OnFinishedLootingStart()
	{
		// Destroys the screen at once and clears the reference, so a second call does nothing.
		if( looting != null )
		{
			NGUITools.DestroyImmediate( looting.gameObject );
			looting = null;
		}
	}

	/// <summary>
	/// Both objects are attached to dontDestroy first, and dontDestroy is then moved to the root,
	/// so they leave together. The stage number from inGameFadeTime goes to NextScene.
	/// </summary>
	protected void GoGamebleScene()
	{
		myChar.transform.parent = dontDestroy.transform;

		sharedGUIController.transform.parent = dontDestroy.transform;

		dontDestroy.transform.parent = null;

		NextScene(E_SCENE.eSCENE_GAMBLE, inGameFadeTime);
	}

	/// <summary>
	/// Follows the same order as GoGamebleScene, but first starts the victory animation on the
	/// character's first animation component and goes to the game result scene.
	/// </summary>
	protected void WaveResultScene()
	{
		myChar.anim[0].Play(Attacker.STATE_NAME_VICTORY);

		myChar.transform.parent = dontDestroy.transform;
		sharedGUIController.transform.parent = dontDestroy.transform;

		dontDestroy.transform.parent = null;

		NextScene(E_SCENE.eSCENE_GAME_RESULT, inGameFadeTime);
	}

	/// <summary>
	/// Does the same as WaveResultScene, reaching the transforms through gameObject.
	/// </summary>
	protected void RaidResultScene()
	{
		myChar.anim[0].Play(Attacker.STATE_NAME_VICTORY);

		myChar.gameObject.transform.parent = dontDestroy.transform;
		sharedGUIController.gameObject.transform.parent = dontDestroy.transform;

		dontDestroy.transform.parent = null;

		NextScene(E_SCENE.eSCENE_GAME_RESULT, inGameFadeTime);
	}

    /// <summary>
    /// In tutorial 13 step 6, this clears the looting reward key and quits the game at once.
    /// Otherwise it only sets isDominionResultOk and leaves the rest of the work to whatever reads
    /// that flag.
    /// </summary>
    protected void DominionResultScene(int result)
    {
        if (Singleton<TutorialUIManager>.Instance.IsTutorial(13, 6))
        {
            DominionLootingScene.missionReward.strRewardKey = string.Empty;
            isEndGame = true;
            RunQuit();
            return;
        }

        isDominionResultOk = true;
    }

    protected void RevoltResultScene()
    {
        // Always reports map index 1. The answer is handled by FinishSuppressRevoltCallback.
        MainController.dataMgr.SCV_FinishSuppressRevolt(DataManager.dominionAttack.strUID, 1/*nMapIndex*/, FinishSuppressRevoltCallback);
    }

    /// <summary>
    /// doGeneralPVPResult is shared with FriendGeneralPVPResultScene, so only the first of the two
    /// to run in a battle sends anything. The account value in the packet is cast to string; a
    /// value of another type throws.
    /// </summary>
    protected void GeneralPVPResultScene(int result)
    {
        if (doGeneralPVPResult == true)
            return;

        doGeneralPVPResult = true;

        string uid = (string)PVPRealTime.m_pvpPacket["account"];

        NGUIWaitScreen.Begin(true);

        // Adds ATT, DEF and max HP for every filled slot. For example, crews of (100, 50, 1000)
        // and (80, 40, 900) give 1150 + 1020 = 2170. Empty or all-null slots give 0.
        int sumCardStat = 0;

        for (int i = 0; i < PVPScene.PvPInfo.myCharacters.Length; i++)
        {
            if (PVPScene.PvPInfo.myCharacters[i] != null)
            {
                stCharacter stCrew = PVPScene.PvPInfo.myCharacters[i];

                sumCardStat += stCrew.GetATT();
                sumCardStat += stCrew.GetDEF();
                sumCardStat += stCrew.GetMaxHP();
            }
        }

        // The result is passed on as given and also kept in nWin.
        nWin = result;
        MainController.dataMgr.SCV_GeneralWarResult(uid, nWin, sumCardStat, FinishGeneralPVPResutCallback);
    }

    /// <summary>
    /// Uses the same send-once guard as the general PVP result, but sends no stat sum.
    /// </summary>
    protected void FriendGeneralPVPResultScene(int result)
    {
        if (doGeneralPVPResult == true)
            return;

        doGeneralPVPResult = true;

        string uid = (string)PVPRealTime.m_pvpPacket["account"];
        nWin = result;

        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_EndFriendGeneralWar(uid, nWin, EndFriendGeneralWarCallback);
    }

    protected void InvasionResultScene()
    {
        // Unlike the wave and raid result scenes, this does not reparent anything before the scene
        // change.
        NextScene(E_SCENE.eSCENE_GAME_RESULT, inGameFadeTime);
    }

    //--------------------------------------------------------------------
    public void ClearGameUI()
	{
		// Marks the start of the end delay that endDelayTime's readers count from, and writes the
		// battle's stamina back to the character data.
		endDelayTime = MainController.curTime;

		DataManager.stMyChar.nStamina = stamina;
		sharedGUIController.fXAdd = 2.0f;
		RenderSettings.fog = false;
		string animName = "uitext_win";
		// The effect loaded is "uitext_win_TW".
		animName += "_TW";

		// Stage types 3 and 4 get the end-delay stamp and the stamina write-back but no win
		// effect.
		if( (int)stageType != 3 &&
			(int)stageType != 4 )
		{
			// Clear Effect 재생
			GameObject goFinish = MainController.dataMgr.LoadFXObj( animName );
			NGUITools.AddChild( myUIWidgets.EffectPlace.gameObject, goFinish );
			NGUITools.SetActive( myUIWidgets.EffectPanel.gameObject, true );
		}
	}

	// AdjutantPVPWin
	public void OnAdjutantPVPWinFx()
	{
		// Removes any effects already under EffectPlace before adding the new one, so repeated
		// calls do not stack effects. Unity's Destroy runs at the end of the frame. Unlike
		// ClearGameUI, this has no stage check and sets no end-delay stamp.
		sharedGUIController.fXAdd = 2.0f;
		RenderSettings.fog = false;
		foreach (Transform transform in myUIWidgets.EffectPlace.transform)
		{
			Destroy(transform.gameObject);
		}
		string animName = "uitext_win";
		animName += "_TW";

		// Clear Effect 재생
		GameObject goFinish = MainController.dataMgr.LoadFXObj(animName);
		NGUITools.AddChild(myUIWidgets.EffectPlace.gameObject, goFinish);
		NGUITools.SetActive(myUIWidgets.EffectPanel.gameObject, true);
	}

	protected void UpdatePVPWinFx()
	{
		// pvpEndTime is 0 while idle. Two seconds after it is stamped, the effect panel is hidden
		// and the time is reset, so ShowPVPResult runs once. For example, a stamp at 10.0 fires on
		// the first call after 12.0.
		if (pvpEndTime == 0.0f)
			return;

		if (MainController.curTime > pvpEndTime + 2.0f)
		{
			NGUITools.SetActive(myUIWidgets.EffectPanel.gameObject, false);
			pvpEndTime = 0.0f;
			ShowPVPResult();
		}
	}

	/// <summary>
	/// Works in two phases. While skillEndTimes is set, the ring shows the main cool (skillCools);
	/// after that, while skillAchieveTimes is set, it shows the term cool (fTermSkillCool); with
	/// neither set, the button shows as ready. For example, a cool of 10 used at 100, read at
	/// 104.5, gives fill 0.45 and a label of (int)(10 - 4.5 + 1) = 6.
	/// </summary>
	protected void UpdateSkillCool(int skillIndex)
	{
		if (skillIndex >= myUIWidgets.uiSkillButton.Length) return;

		if (skillEndTimes[skillIndex] != 0.0f)
		{
			float t = MainController.curTime - skillEndTimes[skillIndex];
			float totalCool = t / myChar.skillCools[skillIndex];
			// The main phase ends when its fraction passes 1, or when the main cool would finish
			// no later than the term cool. Either way the stamp is cleared and the same call goes
			// on to the term phase below.
			if (totalCool > 1.0f || skillEndTimes[skillIndex] + myChar.skillCools[skillIndex] <= skillAchieveTimes[skillIndex] + myChar.fTermSkillCool[skillIndex])
				skillEndTimes[skillIndex] = 0.0f;
			else
			{
				myUIWidgets.skillCoolTime[skillIndex].gameObject.SetActive(true);
				myUIWidgets.skillCoolTimeLabel[skillIndex].text = ((int)(myChar.skillCools[skillIndex] - t + 1)).ToString();
				myUIWidgets.uiSkillButton[skillIndex].curFill = totalCool;
				myUIWidgets.skillCoolTimeThumb[skillIndex].gameObject.SetActive(true);
				// The thumb runs on a circle half the button width plus 6.5 wide. Because x uses
				// sin and y uses cos, fill 0 puts it at the top and fill 0.25 at the right, moving
				// clockwise. A 100-wide button gives a radius of 56.5.
				float angleRadius = myUIWidgets.skillButton[skillIndex].width * 0.5f + 6.5f;
				float angle = RADIAN * totalCool;
				float x = Mathf.Sin(angle) * angleRadius;
				float y = Mathf.Cos(angle) * angleRadius;
				// totalCool can be NaN and reach this point only when t and the cool are both 0,
				// since 0/0 fails the > 1 test. The thumb then sits at (radius, radius).
				if (float.IsNaN(x)) x = angleRadius;	// not a number
				if (float.IsNaN(y)) y = angleRadius;	// not a number
				myUIWidgets.skillCoolTimeThumb[skillIndex].transform.localPosition = new Vector3(x, y, 0);
				// Returning here skips the term phase while the main cool is still showing.
				return;
			}
		}

		// Neither stamp is set: the ring is hidden and the fill is full.
		if (skillAchieveTimes[skillIndex] == 0.0f)
		{
			if (myUIWidgets.uiSkillButton[skillIndex] != null && myUIWidgets.skillCoolTimeThumb[skillIndex] != null)
			{
				myUIWidgets.skillCoolTime[skillIndex].gameObject.SetActive(false);
				myUIWidgets.skillCoolTimeLabel[skillIndex].text = "";
				myUIWidgets.uiSkillButton[skillIndex].curFill = 1.0f;
				myUIWidgets.skillCoolTimeThumb[skillIndex].gameObject.SetActive(false);
			}
		}
		else
		{
			if (skillIndex < myUIWidgets.uiSkillButton.Length)
			{
				float t = MainController.curTime - skillAchieveTimes[skillIndex];
				float totalCool = t / myChar.fTermSkillCool[skillIndex];
				// When the term cool ends, the fill is clamped to 1, the stamp is cleared, and a
				// one-second flash is played above the UI at render queue 5000. This call still
				// draws a full ring; the next call takes the idle branch.
				if (totalCool > 1.0f)
				{
					totalCool = 1.0f;
					skillAchieveTimes[skillIndex] = 0.0f;

					// Effect
					GameObject goFinish = MainController.dataMgr.LoadFXObj("ui_fxicon_cooltimeup");
					GameObject fx = NGUITools.AddChild(myUIWidgets.skillButton[skillIndex].gameObject, goFinish);

					FireRenderQueue renderer = fx.AddComponent<FireRenderQueue>();
					if(renderer != null)
					{
						renderer.nQueue = 5000;
					}
					
					Destroy(fx, 1.0f);
				}

				if (myUIWidgets.uiSkillButton[skillIndex] != null && myUIWidgets.skillCoolTimeThumb[skillIndex] != null)
				{
					myUIWidgets.skillCoolTime[skillIndex].gameObject.SetActive(true);
					// For example, a term cool of 5 read at t = 2.2 shows (int)(3.8) = 3.
					myUIWidgets.skillCoolTimeLabel[skillIndex].text = ((int)(myChar.fTermSkillCool[skillIndex] - t + 1)).ToString();
					myUIWidgets.uiSkillButton[skillIndex].curFill = totalCool;
					myUIWidgets.skillCoolTimeThumb[skillIndex].gameObject.SetActive(true);
					float angleRadius = myUIWidgets.skillButton[skillIndex].width * 0.5f + 6.5f;
					float angle = RADIAN * totalCool;
					float x = Mathf.Sin(angle) * angleRadius;
					float y = Mathf.Cos(angle) * angleRadius;
					if (float.IsNaN(x)) x = angleRadius;	// not a number
					if (float.IsNaN(y)) y = angleRadius;	// not a number
					myUIWidgets.skillCoolTimeThumb[skillIndex].transform.localPosition = new Vector3(x, y, 0);
				}
			}
		}
	}

	// Dodge 쿨타임
	public void UpdatePVPDodgeCool()
	{
		// dodgeCoolTime is the time of the last dodge, with 0 meaning ready. The cool is a fixed 3
		// seconds: a dodge at 20 read at 21.5 gives fill 0.5 and a label of (int)(2.5) = 2. When
		// the cool ends, the flash plays and a full ring is drawn once; the next call hides it.
		if (myChar == null) return;

		if (myChar.dodgeCoolTime == 0.0f)
		{
			myUIWidgets.DodgeButton_Greyscale.gameObject.SetActive(false);
			myUIWidgets.DodgeCoolTimeLabel.text = "";
			myUIWidgets.DodgeCoolTime.curFill = 1.0f;
			myUIWidgets.DodgeCoolTimeThumb.gameObject.SetActive(false);

		}
		else
		{
			float t = MainController.curTime - myChar.dodgeCoolTime;
			float totalCool = t / 3.0f;
			if (totalCool > 1.0f)
			{
				myChar.dodgeCoolTime = 0.0f;
				totalCool = 1.0f;

				// Effect
				GameObject goFinish = MainController.dataMgr.LoadFXObj("ui_fxicon_cooltimeup");
				GameObject fx = NGUITools.AddChild(myUIWidgets.DodgeButton.gameObject, goFinish);
				
				FireRenderQueue renderer = fx.AddComponent<FireRenderQueue>();
				if(renderer != null)
				{
					renderer.nQueue = 5000;
				}

				Destroy(fx, 1.0f);
			}

			myUIWidgets.DodgeButton_Greyscale.gameObject.SetActive(true);
			myUIWidgets.DodgeCoolTimeLabel.text = ((int)(3.0f - t + 1)).ToString();
			myUIWidgets.DodgeCoolTime.curFill = totalCool;
			myUIWidgets.DodgeCoolTimeThumb.gameObject.SetActive(true);
			float angleRadius = myUIWidgets.DodgeButton.width * 0.5f + 6.5f;
			float angle = RADIAN * totalCool;
			float x = Mathf.Sin(angle) * angleRadius;
			float y = Mathf.Cos(angle) * angleRadius;
			if (float.IsNaN(x)) x = angleRadius;	// not a number
			if (float.IsNaN(y)) y = angleRadius;	// not a number
			myUIWidgets.DodgeCoolTimeThumb.transform.localPosition = new Vector3(x, y, 0);
		}
	}

	// Dodge 쿨타임 (무한대전)
	public void UpdateInvasionDodgeCool()
	{
		// Works like UpdatePVPDodgeCool but with a 0.7 second cool. Because (int)(0.7 - t + 1)
		// falls between 1 and 1.7, the label reads 1 for the whole cool.
		if (myChar == null) return;

		if (myChar.dodgeCoolTime == 0.0f)
		{
			myUIWidgets.DodgeButton_Greyscale.gameObject.SetActive(false);
			myUIWidgets.DodgeCoolTimeLabel.text = "";
			myUIWidgets.DodgeCoolTime.curFill = 1.0f;
			myUIWidgets.DodgeCoolTimeThumb.gameObject.SetActive(false);

		}
		else
		{
			float t = MainController.curTime - myChar.dodgeCoolTime;
			float totalCool = t / 0.7f;
			if (totalCool > 1.0f)
			{
				myChar.dodgeCoolTime = 0.0f;
				totalCool = 1.0f;

				// Effect
				GameObject goFinish = MainController.dataMgr.LoadFXObj("ui_fxicon_cooltimeup");
				GameObject fx = NGUITools.AddChild(myUIWidgets.DodgeButton.gameObject, goFinish);

				FireRenderQueue renderer = fx.AddComponent<FireRenderQueue>();
				if (renderer != null)
				{
					renderer.nQueue = 5000;
				}

				Destroy(fx, 1.0f);
			}

			myUIWidgets.DodgeButton_Greyscale.gameObject.SetActive(true);
			myUIWidgets.DodgeCoolTimeLabel.text = ((int)(0.7f - t + 1)).ToString();
			myUIWidgets.DodgeCoolTime.curFill = totalCool;
			myUIWidgets.DodgeCoolTimeThumb.gameObject.SetActive(true);
			float angleRadius = myUIWidgets.DodgeButton.width * 0.5f + 6.5f;
			float angle = RADIAN * totalCool;
			float x = Mathf.Sin(angle) * angleRadius;
			float y = Mathf.Cos(angle) * angleRadius;
			if (float.IsNaN(x)) x = angleRadius;    // not a number
			if (float.IsNaN(y)) y = angleRadius;    // not a number
			myUIWidgets.DodgeCoolTimeThumb.transform.localPosition = new Vector3(x, y, 0);
		}
	}

	//--------------------------------------------------------------------
	private void OnFinishedSkillEndFX(UITexture fxTexture, UITweener twAlpha)
	{
		// Rewinding the tween means the effect can play again from the start the next time it is
		// shown.
		fxTexture.gameObject.SetActive(false);
		twAlpha.ResetToBeginning();
	}

	//--------------------------------------------------------------------
	protected bool CheckMount() // 말에 탔는지 조사
	{
		// Returns false while mounted. Otherwise it mounts the first mount, in array order, that
		// is free, not starting, has an Anim and lies within reach. Reach is fAttRange but at
		// least 2.8, so a range of 1.5 becomes 2.8. The distance is 3D and includes height.
		if (myChar.myMount != null)
			return false;

		float attackRange = myChar.fAttRange;
		if (attackRange < 2.8f)
			attackRange = 2.8f;

		for (int i = 0; i < mount.Length; i++)
		{
			if (mount[i] == null)
				continue;

			if (mount[i].Anim == null)
				continue;

			if (mount[i].bUsed)
				continue;

			if (mount[i].bStarting)
				continue;

			if ((mount[i].transform.position - myChar.transform.position).magnitude < attackRange)
			{
				myChar.SetMount(mount[i]);
				return true;
			}
		}

		return false;
	}

	// 일시적인 특별한 아이템들을 얻었는지 확인
	public bool CheckGetUsableItem()
	{
		// Picks the first unused item, in array order, within fAttRange + 1, measured in 3D. If
		// the array is empty the loop does not run and the method returns false.
		if (myChar.usableItem != null && usableItems.Length > 0 && myChar.usableItem[0] != null) // 기존에 사용하던 아이템이있으면, 다른 아이템을 얻지않는다.
			return false;

		for (int i = 0; i < usableItems.Length; i++)
		{
			if (usableItems[i] == null)
				continue;

			if (usableItems[i].bUsed)
				continue;

			if ((usableItems[i].transform.position - myChar.transform.position).magnitude < myChar.fAttRange + 1.0f)
			{
				myChar.GetUsableItem(usableItems[i]);
				return true;
			}
		}

		return false;
	}

	//--------------------------------------------------------------------
	public Human GetOverlapMob(Vector3 pos, float way = 0)
	{
		// Only one source answers, in this order: the investigation manager; the raid manager,
		// once its boss start limit has passed; the optional-mission manager; and last, the
		// scene's own enemy list.
		if (trialsInvestigateManager != null) // (논)트라이얼 수사 스테이지에서는 다른 함수 호출
		{
			return trialsInvestigateManager.GetOverlapMob(pos, way);
		}
		else if (trialsRaidManager != null && trialsRaidManager.isRaidBossStartLimitTimeOver)	// 트라이얼 습격 사건에서 Mob 찾음
		{
			return trialsRaidManager.GetOverlapMob(pos, way);
		}
		else if (optionalMissionManager != null)	// 신규 컨텐츠 - 옵션 미션의 GetOverlapMob 호출
		{
			return optionalMissionManager.GetOverlapMob(pos, way);
		}
		else
		{
			// Returns the first live, active enemy, in array order, whose horizontal distance is
			// less than its radius plus way; it does not look for the nearest. For example, a
			// radius of 1 and a way of 0.5 hit an enemy 1.2 away at any height. A negative way
			// narrows the test.
			Vector3 length = Vector3.zero;
			for (int i = 0; i < audience.Length; i++)
			{
				if (audience[i] == null)
					continue;

				// 죽음크라이 애니메이션 중이면 체크 안함
				if (audience[i].GetAniState() == Attacker.AS_UNDERCRY)
					continue;

				// 죽음 애니메이션 중이면 체크 안함
				if (audience[i].GetAniState() == Attacker.STATE_NAME_DEATH)
					continue;

				if (audience[i].GetHP() == 0)  // hp가 0일 경우 무시
					continue;

				if (!audience[i].gameObject.activeSelf)	// (예외처리) 현재 활성화 상태가 아니면 무시
					continue;

				length = pos - audience[i].transform.position;
				length.y = 0;

				if (length.magnitude < (audience[i].GetRadius() + way))
				{
					return audience[i];
				}			
			}
		}

		return null;
	}

	//--------------------------------------------------------------------
	public void UpdateWarp()
	{
		// A warp takes 2 seconds. The black overlay's alpha is sin(pi·t) × 0.5, which peaks at 0.5
		// at one second; for example, 0.5 seconds in gives t = 0.25 and an alpha of about 0.354.
		// The party moves on the first call after one second, while the screen is darkest.
		if (warpTime == 0)
			return;

		// Clearing warpTime here is what turns bTeleporting back to false.
		if (MainController.curTime > warpTime + 2.0f)
		{
			warpTime = 0.0f;

			myUIWidgets.FadeScene.gameObject.SetActive(false);

			return;
		}

		if (!myUIWidgets.FadeScene.gameObject.activeSelf)
			myUIWidgets.FadeScene.gameObject.SetActive(true);

		float t = (MainController.curTime - warpTime) / 2.0f;

		if (t > 1.0f)
			t = 1.0f;

		float destAlpha = Mathf.Sin(t * Mathf.PI);

		Color c = new Color(0, 0, 0, destAlpha * 0.5f);

		if (myUIWidgets.FadeScene != null && myUIWidgets.FadeScene.material != null)
			myUIWidgets.FadeScene.material.SetColor("_TintColor", c);

		if (MainController.curTime > warpTime + 1.0f)
		{
			// warpPos is set to zero after the move, so the move, the asset unload and the
			// GC.Collect each run once per warp. Adjutants with no HP left stay where they are.
			if (warpPos != Vector3.zero)
			{
				myChar.Warp(warpPos);
				if (dragonKnight[0] != null && dragonKnight[0].GetHP() > 0) {
					dragonKnight[0].Warp(warpPos);
				}
				if (dragonKnight[1] != null && dragonKnight[1].GetHP() > 0) {
					dragonKnight[1].Warp(warpPos);
				}
				warpPos = Vector3.zero;

				Resources.UnloadUnusedAssets();
				GC.Collect();
			}
		}
	}

	public void Warp(Vector3 pos)
	{
		// Only stamps the warp and stops movement: the character's speed is set to 0 and the
		// character and living adjutants stop using the nav mesh. UpdateWarp carries out the fade
		// and the move. Calling this again during a warp restarts the 2-second timer.
		warpTime = MainController.curTime;
		warpPos = pos;

		myChar.SetTargetSpeed(0);
		myChar.DisableNavMesh();
		if (dragonKnight[0] != null && dragonKnight[0].GetHP() > 0) {
			dragonKnight[0].DisableNavMesh();
		}
		if (dragonKnight[1] != null && dragonKnight[1].GetHP() > 0) {
			dragonKnight[1].DisableNavMesh();
		}
	}
	//--------------------------------------------------------------------
	protected bool IsPossibleButtonClick(int buttonType)
	{
		// Any negative buttonType checks only the character's state. Values 0 to 4 also require no
		// term cool running, a passed cooldown check (skillCoolCheck) and no cannot-skill buff.
		if (myChar == null)
			return false;

		if (myChar.IsRolling())
			return false;

		if (myChar.IsSkillAttack())
			return false;

		if (myChar.IsDeath())
			return false;

		if (myChar.IsGuardOpen())
			return false;

		if (myChar.IsKnockback())
			return false;

		if( myChar.guardOpenStartTime != 0 )
			return false;

		if (myChar.bKnockDown || myChar.bFreeze || myChar.bStun)
			return false;

		if( isIndicatorClicked == true )
			return false;

		if (buttonType > -1)
		{
			if (skillAchieveTimes[buttonType] != 0.0f || skillCoolCheck[buttonType] == false
			|| myChar.GetEffect(DataManager.BUFF_ID_CANNOT_SKILL) > 0.0f)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Measures horizontal distance from the character. Because the test is strict, a tie keeps the
	/// lower index. An empty array returns -1.
	/// </summary>
	public int GetNearPathNode()
	{
		if (pathNode == null)
			return -1;

		if (myChar == null)
			return -1;

		int index = -1;
		float minDist = float.MaxValue;

		for (int i = 0; i < pathNode.Length; i++)
		{
			Vector3 diff = myChar.transform.position - pathNode[i];
			diff.y = 0;

			if (diff.magnitude < minDist)
			{
				index = i;
				minDist = diff.magnitude;
			}
		}

		return index;
	}

	/// <summary>
	/// Does the same search from any point, so it needs no character.
	/// </summary>
	public int GetNearPathNode(Vector3 p)
	{
		if (pathNode == null)
			return -1;

		int index = -1;
		float minDist = float.MaxValue;

		for (int i = 0; i < pathNode.Length; i++)
		{
			Vector3 diff = p - pathNode[i];
			diff.y = 0;

			if (diff.magnitude < minDist)
			{
				index = i;
				minDist = diff.magnitude;
			}
		}

		return index;
	}

	public void EnableAdjutantContainer(int n, bool flag)	// 보조용병 컨테이너 On / Off
	{
		// n must be a valid index into AdjutantContainer.
		NGUITools.SetActive(myUIWidgets.AdjutantContainer[n].gameObject, flag);
	}

	//--------------------------------------------------------------------
	public void StartAutoPlay()	// 자동 전투 시 사용하는 함수
	{
		// Finds the nearest node, moves one node ahead if the character is already past it, then
		// lets GetMustGoIndex override the choice if its result is in range.
		if (pathNode == null)
		{
			DataManager.DebugLog("<color=red>Start Auto Play Failed</color>");
			return;
		}

		if (myChar == null)
		{
			DataManager.DebugLog("<color=red>Start Auto Play Failed</color>");
			return;
		}

		myChar.EnableUpdateNavMesh();

		DataManager.DebugLog("Start Auto Play");

		int index = GetNearPathNode();
		if (index < 0 || index >= pathNode.Length)
			return;

		DataManager.DebugLog("Near Index : " + index);

		// The next node is taken when the character is closer to it than the nearest node is. For
		// example, with nodes at (0,0,0) and (10,0,0) and the character at (3,0,0), nearest is 0,
		// 7 < 10, so the target is 1.
		int tmpIndex = index + 1;
		if (tmpIndex < pathNode.Length && tmpIndex > 0)
		{
			Vector3 basicDist = pathNode[tmpIndex] - pathNode[index];
			Vector3 nextDist = pathNode[tmpIndex] - myChar.transform.position;
			if (nextDist.magnitude < basicDist.magnitude)
			{
				DataManager.DebugLog("Next Node is Near Index : " + tmpIndex);
				index = tmpIndex;
			}
		}

		// An out-of-range result, such as a negative one, keeps the index chosen above.
		int mustIndex = GetMustGoIndex(index);
		if (mustIndex >= 0 && mustIndex < pathNode.Length)
			index = mustIndex;

		autoPlayTargetIndex = index;
		autoPlayTargetPos = pathNode[index];

		DataManager.DebugLog("vecAutoPlayTargetPos : " + autoPlayTargetPos);
	}

	//--------------------------------------------------------------------
	public void EnableDeathBlowButton()
	{
		// One use is spent only when the button is actually shown. Stage types 4 and 7 never show
		// it and spend nothing. The effect is created once at scale 360 and reused on later calls.
		if (deathBlowCount <= 0)
			return;

		if (myChar.IsDeathBlow())
			return;

		// 설정 : 일부 스테이지에서는 죽음의 일격 버튼 넣지 않는다.
		if ((int)stageType == 4 || (int)stageType == 7)
		{
			return;
		}

		deathBlowCount--;

		NGUITools.SetActive(myUIWidgets.deathBlowButtonPlace.gameObject, true);

		if (myUIWidgets.fxDeathBlowButton == null)
		{
			GameObject goFinish = MainController.dataMgr.LoadFXObj( "fx_icon_specialattack" );
			myUIWidgets.fxDeathBlowButton = NGUITools.AddChild( myUIWidgets.deathBlowButtonPlace.gameObject, goFinish );
			myUIWidgets.fxDeathBlowButton.transform.localScale = new Vector3( 360, 360, 360 );
		}
	}

	public void DisableDeathBlowButton()
	{
		// Destroying the effect makes the next EnableDeathBlowButton create it again. The use
		// spent is not given back.
		if (myUIWidgets.fxDeathBlowButton != null)
		{
			NGUITools.DestroyImmediate(myUIWidgets.fxDeathBlowButton);
			myUIWidgets.fxDeathBlowButton = null;
		}

		NGUITools.SetActive(myUIWidgets.deathBlowButtonPlace.gameObject, false);
	}

	//--------------------------------------------------------------------
	private void UpdateDeathBlowButton()	// 매 프레임마다 버튼 스프라이트를 확인하는 곳
	{
		// The button is off while mounted, knocked down, frozen, stunned, knocked back by more
		// than 1 or less than 0, or under the cannot-skill buff, and on otherwise. The activeSelf
		// checks mean the state changes only when it differs.
		if (myChar != null)
		{
			if (myChar.myMount != null)	// 말에 탄 상태인가
			{
				if (myUIWidgets.fxDeathBlowButton != null && myUIWidgets.fxDeathBlowButton.gameObject.activeSelf)
				{
					NGUITools.SetActive(myUIWidgets.fxDeathBlowButton.gameObject, false);
				}

				if (!myUIWidgets.deathBlowOffTexture.gameObject.activeSelf)
				{
					myUIWidgets.deathBlowButtonPlace.isEnabled = false;
					NGUITools.SetActive(myUIWidgets.deathBlowOffTexture.gameObject, true);
				}
			}
			else if (myChar.bKnockDown || myChar.bFreeze || myChar.bStun
				|| myChar.fKnockbackDistance > 1f || myChar.fKnockbackDistance < 0f || myChar.GetEffect(DataManager.BUFF_ID_CANNOT_SKILL) > 0.0f)
			{
				if (myUIWidgets.fxDeathBlowButton != null && myUIWidgets.fxDeathBlowButton.gameObject.activeSelf)
				{
					NGUITools.SetActive(myUIWidgets.fxDeathBlowButton.gameObject, false);
				}

				if (!myUIWidgets.deathBlowOffTexture.gameObject.activeSelf)
				{
					myUIWidgets.deathBlowButtonPlace.isEnabled = false;
					NGUITools.SetActive(myUIWidgets.deathBlowOffTexture.gameObject, true);
				}
			}
			else
			{
				if (myUIWidgets.fxDeathBlowButton != null && myUIWidgets.fxDeathBlowButton.gameObject.activeSelf == false)
				{
					NGUITools.SetActive(myUIWidgets.fxDeathBlowButton.gameObject, true);
				}

				if (myUIWidgets.deathBlowOffTexture != null && myUIWidgets.deathBlowOffTexture.gameObject.activeSelf)
				{
					myUIWidgets.deathBlowButtonPlace.isEnabled = true;
					NGUITools.SetActive(myUIWidgets.deathBlowOffTexture.gameObject, false);
				}
			}
		}
	}
}
