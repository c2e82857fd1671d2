/*
 * Runs one guild corps battle between this player's squads and an opponent's, first as a scripted
 * mounted duel and then as an automatic field fight between squad leaders and their adjutants.
 * Almost every phase is a float timestamp field that holds 0 while idle and is set to
 * MainController.curTime to arm it; one of the Update steps waits a fixed delay after that stamp,
 * clears it, does its work and often arms the next phase. The duel runs from StartBattle through
 * two dialog shots, the charge, OnHitEvent and up to five rock-paper-scissors rounds to
 * UpdateMountRelease, which removes the duel and starts the field fight. There the leaders are
 * steered by AIMyPlayer and AIOtherPlayer, adjutants are refilled one second apart into ten slots
 * per side, and a fallen leader hands over to the next of five squads. When a side runs out of
 * squads, time runs out or RetreatGuildWar is called, UpdateEndGame sends two server calls in
 * order and the result window opens three seconds after the second succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

// 군단전-쟁탈 전투
public class GuildWarBattle : GameContentsBasic
{
    protected const int MaxSlotCount = 10;
    protected const int MaxTroopsCount = 5;
    protected const int ResultLose = 0;
    protected const int ResultWin = 1;
    protected const int ResultDraw = 2;
    protected const int WarResultLose = 0;
    protected const int WarResultWin = 1;
    protected const int WarResultDraw = 2;
    protected const int WarResultRetreat = 3;
    protected const int MyFrontLineX = -36;
    protected const int OtherFrontLineX = 36;
    protected const float TargetSearchRange = 2000.0f;
    protected const float ArriveDistance = 5.0f;
    /// <summary>
    /// Seconds from OnMountVSResult until UpdateVSMount plays the head-on clip; SlowMotionRate is
    /// the value UpdateVSSlow hands to SetSlowMotion 1.2 s after that.
    /// </summary>
    protected const float VSMountTerm = 1.8f;
    protected const float SlowMotionRate = 1.2f;
    protected const float VSMountWait = 2.0f;
    protected const float ShowUIDelay = 2.5f;
    /// <summary>
    /// Live-adjutant limit for this side while isFreeSortie is off. Init replaces the default 5
    /// with the CorpsWar AdjutantSortie table value, and LoadMyAdjCallback and OnKillAdjutant
    /// compare CheckLiveAdjutantCount against it before arming the next summon.
    /// </summary>
    protected int adjutantSortieCount = 5;
    /// <summary>
    /// Horse-camera clips for the duel: a won or drawn round plays left index 0 or 1, a lost round
    /// right index 0 or 1, and index 2 of each array is played only when a rider is knocked down in
    /// OnMountBattleDamagedAni.
    /// </summary>
    protected string[] leftCamAnims = { "HorseCam@L_DOWN", "HorseCam@L_MID", "HorseCam@L_UP" };
    protected string[] rightCamAnims = { "HorseCam@R_DOWN", "HorseCam@R_MID", "HorseCam@R_UP" };
    /// <summary>
    /// Field spawn point for each adjutant slot, filled in Init. Slot i is also the index of that
    /// unit's HP bar and the point UpdateMyNextTroops and UpdateOtherNextTroops warp survivors back
    /// to.
    /// </summary>
    protected Vector3[] myAdjutantPositions = new Vector3[10];
    protected Vector3[] otherAdjutantPositions = new Vector3[10];
    /// <summary>
    /// Per skill slot of each leader: the curTime of its last cast and the cool time read from its
    /// skill data. CheckSkillMine and CheckSkillOther treat a slot as ready once curTime passes
    /// their sum, so a slot not used yet (both 0) is ready at once.
    /// </summary>
    protected float[] mySkillUseTimes = new float[4];
    protected float[] mySkillCoolTimes = new float[4];
    protected float[] otherSkillUseTimes = new float[4];
    protected float[] otherSkillCoolTimes = new float[4];
    /// <summary>
    /// Indexed by squad key; LoadMyPlayer and LoadOtherPlayer fill the entry of the current squad,
    /// and only the entry at myTroopsIndex or otherTroopsIndex is driven by the AI and the HP
    /// checks.
    /// </summary>
    public Player[] myLeaders;
    public Player[] otherLeaders;
    /// <summary>
    /// Riders of the mounted duel, created in Init from a randomly drawn squad's main character and
    /// destroyed in UpdateMountRelease.
    /// </summary>
    public Player myMountPlayer;
    public Player otherMountPlayer;
    /// <summary>
    /// Ten field slots per side, filled by LoadMyAdjCallback and LoadVSAdjCallback; GetEmptySlot
    /// treats a slot as free when it is null or holds a unit with no HP in its death state.
    /// </summary>
    protected Adjutant[] myAdjutants;
    protected Adjutant[] otherAdjutants;
    protected int commonSkillIndex = 0;
    protected int otherSkillIndex = 0;
    protected int mySkillIndex = 0;
    /// <summary>
    /// Summoned creatures, twenty slots per side; only a null slot is handed out again by
    /// GetEmptyMyMob and GetEmptyOtherMob.
    /// </summary>
    protected Enemy[] myMobs;
    protected Enemy[] otherMobs;
    /// <summary>
    /// Bars made from the mini progress bar prefab under the UI root. A new one replaces the old
    /// whenever a leader or an adjutant of that slot is loaded, and UpdateCheckHP shows, fills and
    /// moves it over the head bone each frame.
    /// </summary>
    public NGUIMiniProgressBar myLeaderHpBar;
    public NGUIMiniProgressBar[] myAdjutantHpBars = new NGUIMiniProgressBar[10];
    public NGUIMiniProgressBar otherLeaderHpBar;
    public NGUIMiniProgressBar[] otherAdjutantHpBars = new NGUIMiniProgressBar[10];
    protected const int MaxRoundCount = 5;
    protected const float SummonDelay = 1f;
    protected const float ZeroTime = 0f;
    protected const float MountBattleDelay = 2f;
    protected const float AutoSelectTime = 3f;
    protected const float NextTroopsDelay = 1f;
    protected const float EndGameDelay = 1f;
    protected const float RoundStartDelay = 1f;
    protected const float ClearDelay = 3.0f;
    protected const float ZoomInDuration = 10.0f;
    protected const float KnockDownDuration = 10.0f;
    protected const float DialogTime = 5.0f;
    protected const float PingInterval = 3.0f;
    /// <summary>
    /// Seconds UpdateMountRelease waits after the duel result before it removes the duel and starts
    /// the field fight.
    /// </summary>
    protected float mountReleaseDelay = 5f;
    /// <summary>
    /// Percent multipliers for this side's adjutant ATT and DEF in LoadMyAdjCallback. 100 leaves
    /// the stored stats as they are; UpdateMountBattleResult replaces both from the
    /// CorpsBattleBlowBuff table when this side wins the duel, so with 120 an adjutant with nAtt
    /// 500 fights with 600.
    /// </summary>
    protected float adjutantAttRate = 100f;
    protected float adjutantDefRate = 100f;
    /// <summary>
    /// One entry per duel round: InitMountBattle sets -1 for rounds not played, and OnRPS then
    /// stores the result from this side's view, 0 lost, 1 won, 2 draw.
    /// </summary>
    protected int[] roundResults = new int[5];
    /// <summary>
    /// Commands chosen in the duel UI, handed over by OnMountBattleStart; the entry at roundIndex
    /// decides this side's choice in each round.
    /// </summary>
    protected List<NGUIGuildWarBattlePVP.eCommandType> commandList = new List<NGUIGuildWarBattlePVP.eCommandType>();
    /// <summary>
    /// Duel HP pools of the two riders, kept apart from their character HP. Init sets all four from
    /// CorpsBattleBlowHP, OnRPS lowers the current ones, and UpdateMountBattleResult decides the
    /// duel by comparing them.
    /// </summary>
    private int myMaxBlowHP = 100;

    protected System.Collections.ArrayList m_kOtherActiveAdjutantDeck = new System.Collections.ArrayList();   // the opponent's active deck buffs
    private int myBlowHP = 100;
    private int otherMaxBlowHP = 100;
    private int otherBlowHP = 100;
    /// <summary>
    /// The scene player camera's Camera, reused as the field camera; InitCamera sets it up once,
    /// SetDialogCam disables it and UpdateMountRelease enables it again.
    /// </summary>
    private Camera battleCamera;
    protected GameObject dialogCamObj = null;
    /// <summary>
    /// Phase timers: each holds 0 while idle and the curTime at which it was armed otherwise. The
    /// Update step that owns a timer waits its delay, resets it to 0 and then does its work, so
    /// assigning a new stamp to an armed timer restarts its wait.
    /// </summary>
    protected float myDialogTime = 0f;
    protected float otherDialogTime = 0f;
    protected float battleStartTime = 0f;
    protected float elapsedTime = 0f;
    protected float mySummonDelayTime = 0f;
    protected float otherSummonDelayTime = 0f;
    protected float myTroopsDieTime = 0f;
    protected float otherTroopsDieTime = 0f;
    protected float potionUseTime = 0f;
    protected float clearTime = 0f;
    protected float zoomInTime = 0f;
    /// <summary>
    /// Length of the field fight, replaced in Init by the CorpsWarMaxTime table value; UpdateTime
    /// ends the battle with TIMEOVER once the elapsed time exceeds it.
    /// </summary>
    protected float battleMaxTime = 10f;
    /// <summary>
    /// Init sets this to the CorpsBattleHealCoolTime table value times 60, so a table value of 3
    /// gives 180.
    /// </summary>
    protected float potionCoolTime = 3f;
    /// <summary>
    /// myTroopsIndex is the key of the fighting squad in Soldiers and the index into myLeaders;
    /// myTroopsSeq counts the squads used up. UpdateMyNextTroops moves both to the same number, but
    /// the index moves only when Soldiers holds that key.
    /// </summary>
    protected int myTroopsIndex = 0;
    protected int otherTroopsIndex = 0;
    protected int myTroopsSeq = 0;
    protected int otherTroopsSeq = 0;
    /// <summary>
    /// Set by UpdateMountRelease when the field fight begins; AI, HP checks, front-line camera
    /// follow, pinch zoom and summon chaining wait for it.
    /// </summary>
    public bool isBattleStarted = false;
    public bool isMountDialog = false;
    /// <summary>
    /// Set when the time runs out and again by UpdateEndGame and OnEndPacket; it stops the clock,
    /// HP checks, squad changes, target search and camera follow.
    /// </summary>
    public bool isBattleEnd = false;
    /// <summary>
    /// UpdatePVPStartDialog turns isMountDialog on once both riders are ready, and
    /// UpdateMountRelease clears both flags; OnCompletedPing arms the next ping only while both are
    /// off.
    /// </summary>
    public bool isMountBattle = false;
    // The names Player's hit event reads them under: the first hit ends the mount dialog, later hits land in the mount battle.
    public bool bNpcEnable { get { return isMountDialog; } set { isMountDialog = value; } }
    public bool bMountEnable { get { return isMountBattle; } set { isMountBattle = value; } }
    /// <summary>
    /// When set, this side keeps refilling until ten adjutants are alive instead of stopping at
    /// adjutantSortieCount.
    /// </summary>
    public bool isFreeSortie = false;
    /// <summary>The auto-assign toggle of the battle UI (GamePlayScene.OnClickAutoAssign); on at the start.</summary>
    public bool bAutoSummon = true;
    /// <summary>
    /// End points of the camera zoom: the field fight starts from the far one and UpdateZoomIn
    /// eases to the near one. UpdateShowDamage derives fog and the damage panel from where the
    /// camera's y lies between 17 and 53.4.
    /// </summary>
    protected Vector3 zoomOutPosition = new Vector3(0, 53.4f, -75.5f);
    protected Vector3 zoomInPosition = new Vector3(0, 17f, -39f);
    /// <summary>
    /// Both sides' squads, set from outside before Init; the aliases below all read and write these
    /// two fields. Init, the summon steps and UpdateCheckHP change the leader and adjutant HP held
    /// in them, and OnCompletedBattleEnd re-reads them from the server.
    /// </summary>
    public static GuildWarUserInfo myUserInfo;
    public static GuildWarUserInfo otherUserInfo;
    public static GuildWarUserInfo myInfo { get { return myUserInfo; } set { myUserInfo = value; } }
    public static GuildWarUserInfo UserInfo { get { return myUserInfo; } set { myUserInfo = value; } }
    public static GuildWarUserInfo otherInfo { get { return otherUserInfo; } set { otherUserInfo = value; } }
    public static GuildWarUserInfo EnemyInfo { get { return otherUserInfo; } set { otherUserInfo = value; } }
    public static GuildWarUserInfo User { get { return myUserInfo; } set { myUserInfo = value; } }
    public static GuildWarUserInfo OtherUser { get { return otherUserInfo; } set { otherUserInfo = value; } }
    protected float zoomInSpeed = 0.4f;
    protected FadeScene fadeScene;
    protected float vsMountTime = 0f;
    protected float vsSlowTime = 0f;
    public float mountReleaseTime = 0f;
    protected GameObject horseCam;
    protected GameObject bgLoop;
    protected Mount myMount;
    protected Mount otherMount;
    protected float endGameTime = 0f;
    protected float startDialogTime = 0f;
    /// <summary>
    /// Percent of max HP that Init takes from each living adjutant of this side; otherHpPenaltyRate
    /// does the same for the opponent.
    /// </summary>
    public static int myHpPenaltyRate;
    public float Progresstime { get { return BattleElapsedTime; } }
    /// <summary>
    /// Seconds since the field fight began; 0 before UpdateMountRelease arms battleStartTime and
    /// again after UpdateTime clears it on time-out.
    /// </summary>
    public float BattleElapsedTime
    {
        get
        {
            if (battleStartTime == 0f)
            {
                return 0f;
            }

            return MainController.curTime - battleStartTime;
        }
    }
    /// <summary>
    /// Field home points of the leaders, taken from adjutant slot 4 in Init with x moved to -61 and
    /// 61. A leader without a target that is within 5 units of its home point is turned toward the
    /// enemy's home point and stopped.
    /// </summary>
    public Vector3 myLeaderPosition;
    public Vector3 otherLeaderPosition;
    /// <summary>Per guild-dominion leader slot: the defence-tower buff and the leader defence rate
    /// the adjutants' ATT/DEF are multiplied by (1: none). No producer sets them yet.</summary>
    public float[] arrBuffDominionDefTowerleader = new float[GuildDominionLeader.MAX_LEADER] { 1f, 1f, 1f };
    public float[] fLeaderDefense = new float[GuildDominionLeader.MAX_LEADER] { 1f, 1f, 1f };
    /// <summary>
    /// Duel starting points at z 1024, far from the field spawn points whose z runs from -15 to
    /// 7.5.
    /// </summary>
    private Vector3 myMountPosition;
    private Vector3 otherMountPosition;
    public bool bIntroFinished { get { return isBattleStarted; } }
    public bool IsBattleStarted
    {
        get
        {
            return isBattleStarted;
        }
    }
    protected NGUIGuildWarBattlePVP pvpUI;
    /// <summary>
    /// Outcome of the last OnRPS round from this side's view (0 lost, 1 won, 2 draw);
    /// MountHitEffect reads it to choose and place the strike effect.
    /// </summary>
    protected int rpsResult = 0;
    protected float mountBattleTime = 0.0f;
    protected float showUITime = 0f;
    protected float mountResultTime = 0f;
    /// <summary>
    /// Consecutive rounds won by each side; OnRPS reads them before the round's outcome updates
    /// them, so the third straight win is computed with the bonus for two earlier wins.
    /// </summary>
    protected int myWinStreak = 0;
    protected int otherWinStreak = 0;
    /// <summary>
    /// Next duel round, from 0 up to 5; OnRPS plays no round once it reaches 5.
    /// </summary>
    protected int roundIndex = 0;
    /// <summary>
    /// Why the battle ended, set by the step that ends it and handed to the result window;
    /// OnCompletedCalcBattle also reads it to send the retreat flag.
    /// </summary>
    private NGUIGuildWarBattleResult.ECloseType closeType = NGUIGuildWarBattleResult.ECloseType.WIN;
    /// <summary>
    /// More duel timers on the same 0-or-stamp scheme. mountWaitTime and mountResultTime are
    /// compared with no added delay, so they fire the first time their step runs after being armed.
    /// </summary>
    protected float mountStartTime = 0;
    protected float mountWaitTime = 0;
    protected float mountAniTime = 0;
    protected float autoSettingTime = 0;
    public static int otherHpPenaltyRate = 0;
    // The crash damage the tactics map works out when two squads meet: what this side deals is the
    // other side's HP penalty in the battle, and the other way round.
    public static int MyDamage { get { return otherHpPenaltyRate; } set { otherHpPenaltyRate = value; } }
    public static int OtherDamage { get { return myHpPenaltyRate; } set { myHpPenaltyRate = value; } }
    /// <summary>
    /// Armed by UpdateMountRelease and OnCompletedSaveData, cleared by OnEndPacket.
    /// </summary>
    protected float saveDataTime = 0f;
    /// <summary>
    /// Armed by StartBattle and OnCompletedPing, cleared by UpdateMountRelease.
    /// </summary>
    protected float pingTime = 0f;

    /// <summary>
    /// True while the camera is low enough for the damage panel (UpdateShowDamage) and once
    /// UpdateZoomIn finishes; UpdateMainCameraPosition follows the front line only while it is
    /// true.
    /// </summary>
    private bool isShowDamage = false;

    /// <summary>
    /// Armed when a struck rider's duel HP is 0 or below; UpdateMountBattleKnockDown slides
    /// unmounted riders for ZoomInDuration seconds after it.
    /// </summary>
    protected float knockDownTime = 0f;

    /// <summary>
    /// Prepares the battle before StartBattle: reads the CorpsWar table values, lays out spawn
    /// points, allocates the unit arrays, creates both duel riders with their mounts and applies
    /// the HP penalties to the stored adjutants. Both static user infos must be set before it runs.
    /// </summary>
    public override void Init(GamePlayScene scene)
    {
        m_kGamePlayScene = scene;
        isBattleStarted = false;

        adjutantSortieCount = DataManager.GetETC("CorpsWar", "AdjutantSortie");
        // TOAST
        NGUITools.SetActive(m_kGamePlayScene.ui.MessagePanel.gameObject, true);
        // 전투 시간
        int maxTime = DataManager.GetETC("CorpsWar", "CorpsWarMaxTime");
        battleMaxTime = (int)maxTime;

        int healCoolTime = DataManager.GetETC("CorpsWar", "CorpsBattleHealCoolTime");
        potionCoolTime = healCoolTime * 60;

        // 군단전 결투 상대형애 감소량
        int blowHP = DataManager.GetETC("CorpsWar", "CorpsBattleBlowHP");
        // Both riders start the duel with the same pool, so the outcome depends only on the damage
        // dealt in the rounds.
        myBlowHP = myMaxBlowHP = blowHP;
        otherBlowHP = otherMaxBlowHP = blowHP;

        // Looked up by name. The duel steps test both for null, so without them the duel runs with
        // no camera clips and no scrolling background.
        horseCam = GameObject.Find("HorseCam_NEW");
        bgLoop = GameObject.Find("BG_LOOP");
        if (bgLoop != null)
        {
            Animator bgAnimator = bgLoop.GetComponent<Animator>();
            if (bgAnimator != null)
            {
                // The background loop stays still until InitMountBattle starts it at 1.5 times
                // speed.
                bgAnimator.enabled = false;
            }
        }

        // Slot z = -5 - 2.5 * (i - 5), so slot 0 sits at z 7.5, slot 5 at -5 and slot 9 at -15; y
        // comes from the scene's ground height at that point. The other side mirrors the line at x
        // 67.7.
        for (int i = 0; i < myAdjutantPositions.Length; i++)
        {
            Vector3 position = Vector3.zero;
            position.x = -67.7f;
            position.z = -5.0f - 2.5f * (i - 5);
            position.y = m_kGamePlayScene.GetHeight(position);

            myAdjutantPositions[i] = position;
        }

        for (int i = 0; i < otherAdjutantPositions.Length; i++)
        {
            Vector3 position = Vector3.zero;
            position.x = 67.7f;
            position.z = -5.0f - 2.5f * (i - 5);
            position.y = m_kGamePlayScene.GetHeight(position);

            otherAdjutantPositions[i] = position;
        }

        // Slot 4 lies at z -2.5, so each leader stands in the middle of its line, 6.7 units nearer
        // the center than its adjutants.
        myLeaderPosition = myAdjutantPositions[4];
        myLeaderPosition.x = -61f;
        otherLeaderPosition = otherAdjutantPositions[4];
        otherLeaderPosition.x = 61f;

        myMountPosition = new Vector3(-61f, 0f, 1024f);
        otherMountPosition = new Vector3(61f, 0f, 1024f);

        // Five leader slots per side, one for each squad key 0 to 4.
        myLeaders = new Player[5];
        otherLeaders = new Player[5];
        myAdjutants = new Adjutant[10];
        otherAdjutants = new Adjutant[10];

        myMobs = new Enemy[20];
        otherMobs = new Enemy[20];

        // The riders are created before any squad fights, so the duel does not depend on which
        // squad is current.
        LoadMyMountPlayer();
        LoadOtherMountPlayer();
        
        // Each living adjutant loses myHpPenaltyRate percent of its max HP but keeps at least 1:
        // with nMaxHP 1000, nHP 800 and a rate of 30 it ends at 500, with a rate of 90 at 1.
        // Entries with nHP 0 are left alone.
        foreach (var troops in myUserInfo.Soldiers)
        {
            for (int i = 0; i < troops.Value.adjutant.Length; i++)
            {
                stGuildWarAdjutant adjutant = troops.Value.adjutant[i];

                if (adjutant.nHP > 0)
                {
                    adjutant.nHP = Mathf.FloorToInt(adjutant.nHP - adjutant.nMaxHP * (myHpPenaltyRate / 100f));

                    if (adjutant.nHP < 1)
                    {
                        adjutant.nHP = 1;
                    }

                    // The changed value is written back into the squad's array, so the stored
                    // squad holds the reduced HP that the spawn callbacks later read.
                    myUserInfo.Soldiers[troops.Key].adjutant[i] = adjutant;
                }
            }
        }

        // Same penalty for the opponent's adjutants with otherHpPenaltyRate.
        foreach (var troops in otherUserInfo.Soldiers)
        {
            for (int i = 0; i < troops.Value.adjutant.Length; i++)
            {
                stGuildWarAdjutant adjutant = troops.Value.adjutant[i];

                if (adjutant.nHP > 0)
                {
                    adjutant.nHP = Mathf.FloorToInt(adjutant.nHP - adjutant.nMaxHP * (otherHpPenaltyRate / 100f));

                    if (adjutant.nHP < 1)
                    {
                        adjutant.nHP = 1;
                    }

                    otherUserInfo.Soldiers[troops.Key].adjutant[i] = adjutant;
                }
            }
        }
    }

    /// <summary>
    /// Fills the field UI after the duel: both players' info, remaining troop counts, the current
    /// squad's name (its custom name when set, otherwise the main character's text) and the potion
    /// count. UpdateMountRelease calls it after both squads are loaded.
    /// </summary>
    private void InitUI()
    {
        NGUITools.SetActive(m_kGamePlayScene.ui.GuildWarContainer.gameObject, true);
        // Sends OnLocalize to every component under the scene, without requiring a receiver, so
        // labels refresh their text before the panels are filled.
        m_kGamePlayScene.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        m_kGamePlayScene.InitGuildWarPlayerInfoUI(myUserInfo.uid, myUserInfo.Nick, DataManager.serverProfileImageURL, otherUserInfo.uid, otherUserInfo.Nick, string.Empty);
        m_kGamePlayScene.InitGuildWarPlayerRemainTroopsUI(myUserInfo.GetTotalRemainTroopsCount(), otherUserInfo.GetTotalRemainTroopsCount());


        GuildWarTroopsInfo trpInfo = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out trpInfo))
        {
            string troopsName = DataManager.TEXT(trpInfo.main.strKey);

            if (!string.IsNullOrEmpty(trpInfo.strTroopsName))
            {
                troopsName = trpInfo.strTroopsName; // 사용자 지정 
            }

            m_kGamePlayScene.SetBattleTroopsName(string.Format(DataManager.TEXT("{0} Troops"), troopsName));
        }

        m_kGamePlayScene.UpdatePotionCount(MyGuildWarData.GetTotalPotionCount());
    }

    /// <summary>
    /// Turns the scene's player camera into the field camera once: the playerCamera component is
    /// disabled, its Camera is placed at the far zoom point with a 40 degree tilt and field of view
    /// 47, and touch components are added so pinches reach OnPinch. Later calls do nothing because
    /// battleCamera is then set.
    /// </summary>
    public void InitCamera()
    {
        if (battleCamera == null)
        {
            m_kGamePlayScene.playerCamera.enabled = false;

            battleCamera = m_kGamePlayScene.playerCamera.GetComponent<Camera>();
            battleCamera.transform.position = zoomOutPosition;

            Vector3 angle = new Vector3(40f, 0f, 0f);
            battleCamera.transform.rotation = Quaternion.Euler(angle);

            battleCamera.fieldOfView = 47f;

            battleCamera.gameObject.AddComponent<TouchBasicEvent>();
            battleCamera.gameObject.AddComponent<TouchEventHandler>();
            battleCamera.gameObject.AddComponent<TouchDualFingerEvent>();

            TouchEventHandler.onPinchHandler += OnPinch;
        }
    }

    /// <summary>
    /// Moves the field camera one step toward the far or near zoom point per pinch event. It is
    /// ignored during either dialog shot, during the automatic zoom-in, before the field fight and
    /// after it ends.
    /// </summary>
    private void OnPinch(TouchEventHandler.PinchInfo pinchInfo)
    {
        if (myDialogTime != 0)
        {
            return;
        }

        if (otherDialogTime != 0)
        {
            return;
        }

        if (zoomInTime != 0)
        {
            return;
        }

        if (!isBattleStarted)
        {
            return;
        }

        if (isBattleEnd)
        {
            return;
        }

        // A positive pinch value eases toward the far point, anything else toward the near one;
        // each event covers deltaTime of the remaining distance.
        if (pinchInfo.m_pinch > 0f)
        {
            battleCamera.transform.position = Vector3.Lerp(battleCamera.transform.position, zoomOutPosition, Time.deltaTime * 1f);
        }
        else
        {
            battleCamera.transform.position = Vector3.Lerp(battleCamera.transform.position, zoomInPosition, Time.deltaTime * 1f);
        }
    }

    /// <summary>
    /// Starts the intro: UpdatePVPStartDialog picks up startDialogTime once both riders and mounts
    /// are ready, and the ping timer is armed at the same moment.
    /// </summary>
    public void StartBattle()
    {
        startDialogTime = MainController.curTime;
        pingTime = MainController.curTime;
    }

    /// <summary>
    /// Places the current squads' adjutants for both sides.
    /// </summary>
    private void InitAdjutant()
    {
        InitMyAdjutant();
        InitOtherAdjutant();
    }

    /// <summary>
    /// Creates this side's duel rider from the main character of a randomly drawn squad with that
    /// character's ATT, DEF and HP, faces it toward +x at myMountPosition, makes it the scene's
    /// player and summons its mount. If the drawn key is not in Soldiers, no rider is made.
    /// </summary>
    private void LoadMyMountPlayer()
    {
        if (m_kGamePlayScene == null)
        {
            return;
        }

        // The int form of Random.Range excludes its upper bound, so the key drawn lies between 0
        // and Count - 2, and is 0 when there is one squad.
        int troopsIndex = UnityEngine.Random.Range(0, myUserInfo.Soldiers.Count - 1);
        GuildWarTroopsInfo troops = null;
        if (myUserInfo.Soldiers.TryGetValue(troopsIndex, out troops))
        {
            stCharacter character = troops.main;

            m_kGamePlayScene.InitPlayer(character, out myMountPlayer, 0);
            m_kGamePlayScene.player = myMountPlayer;
            myMountPlayer.nHumanControlType = 23;
            myMountPlayer.name = "mountPlayerMine";
            myMountPlayer.SetClan(E_CALN.eCL_PLAYER);
            myMountPlayer.SetATT((int)character.nAttack);
            myMountPlayer.SetDEF((int)character.nDefence);
            myMountPlayer.SetHP((int)character.nHP);

            Quaternion rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
            myMountPlayer.transform.position = myMountPosition;
            myMountPlayer.transform.rotation = rotation;

            stItemList itemList;
            // The mount comes from the EF_MOUNT effect of item list 20000; OnItemSummonMount
            // leaves myMount null when that lookup fails.
            DataManager.GetItemList(20000, out itemList);
            OnItemSummonMount(itemList, myMountPlayer.transform.position, out myMount);
        }
    }

    /// <summary>
    /// Opponent counterpart of LoadMyMountPlayer: enemy clan, control type 26, facing -x at
    /// otherMountPosition, and the scene's player is left unchanged.
    /// </summary>
    private void LoadOtherMountPlayer()
    {
        int troopsIndex = UnityEngine.Random.Range(0, otherUserInfo.Soldiers.Count - 1);
        GuildWarTroopsInfo troops = null;
        if (otherUserInfo.Soldiers.TryGetValue(troopsIndex, out troops))
        {
            stCharacter character = troops.main;

            m_kGamePlayScene.InitPlayer(character, out otherMountPlayer, 0);
            otherMountPlayer.nHumanControlType = 26;
            otherMountPlayer.name = "mountPlayerAdversary";
            otherMountPlayer.SetClan(E_CALN.eCL_ENEMY);
            otherMountPlayer.SetATT((int)character.nAttack);
            otherMountPlayer.SetDEF((int)character.nDefence);
            otherMountPlayer.SetHP((int)character.nHP);

            Quaternion rotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
            otherMountPlayer.transform.position = otherMountPosition;
            otherMountPlayer.transform.rotation = rotation;
            stItemList itemList;
            DataManager.GetItemList(20000, out itemList);
            OnItemSummonMount(itemList, otherMountPlayer.transform.position, out otherMount);
        }
    }

    /// <summary>
    /// Spawns the leader of the current squad at myLeaderPosition with the stored character's stats
    /// and AI on, then gives it a fresh hidden HP bar that UpdateCheckHP shows and moves. Nothing
    /// happens when Soldiers lacks the current key.
    /// </summary>
    private void LoadMyPlayer()
    {
        if (m_kGamePlayScene == null)
        {
            return;
        }

        GuildWarTroopsInfo troops = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out troops))
        {
            stCharacter character = troops.main;

            m_kGamePlayScene.InitPlayer(character, out myLeaders[myTroopsIndex], 0);
            myLeaders[myTroopsIndex].nHumanControlType = 23;
            myLeaders[myTroopsIndex].name = "playerMine"+myTroopsIndex;
            myLeaders[myTroopsIndex].SetClan(E_CALN.eCL_PLAYER);
            myLeaders[myTroopsIndex].bAIMode = true;
            myLeaders[myTroopsIndex].SetATT((int)character.nAttack);
            myLeaders[myTroopsIndex].SetDEF((int)character.nDefence);
            // nHP is assigned straight from the stored squad, which UpdateCheckHP keeps in step
            // with the leader, so a leader loaded again starts with the HP it had.
            myLeaders[myTroopsIndex].nHP = (int)character.nHP;

            Quaternion rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
            myLeaders[myTroopsIndex].transform.position = myLeaderPosition;
            myLeaders[myTroopsIndex].transform.rotation = rotation;
            myLeaders[myTroopsIndex].EnableNavMesh();

            if (myLeaderHpBar != null)
            {
                // The previous squad's bar is destroyed first, so each side has one leader bar.
                UnityEngine.Object.Destroy(myLeaderHpBar.gameObject);
            }

            GameObject barPrefab = Resources.Load("NGUIPrefabs/NGUI_PRF_MiniProgressBar") as GameObject;
            GameObject barObj = NGUITools.AddChild(NGUITools.GetUIRoot(), barPrefab);
            myLeaderHpBar = barObj.GetComponent<NGUIMiniProgressBar>();
            myLeaderHpBar.SetInfo(NGUIMiniProgressBar.EColorType.GREEN, 1f);
            myLeaderHpBar.SetDepth(0);
            myLeaderHpBar.transform.localScale = new Vector3(0.7f, 0.5f, 0.7f);
            NGUITools.SetActive(myLeaderHpBar.gameObject, false);
            m_kGamePlayScene.InitGuildWarMyCommanerInfoUI(myLeaders[myTroopsIndex].strCharKey);
        }
    }

    /// <summary>
    /// Opponent counterpart of LoadMyPlayer: enemy clan, control type 26, facing -x at
    /// otherLeaderPosition, red HP bar.
    /// </summary>
    private void LoadOtherPlayer()
    {
        if (m_kGamePlayScene == null)
        {
            return;
        }

        GuildWarTroopsInfo troops = null;
        if (otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out troops))
        {
            stCharacter character = troops.main;

            m_kGamePlayScene.InitPlayer(character, out otherLeaders[otherTroopsIndex], 0);
            otherLeaders[otherTroopsIndex].nHumanControlType = 26;
            otherLeaders[otherTroopsIndex].name = "playerAdversary"+otherTroopsIndex;
            otherLeaders[otherTroopsIndex].SetClan(E_CALN.eCL_ENEMY);
            otherLeaders[otherTroopsIndex].bAIMode = true;
            otherLeaders[otherTroopsIndex].SetATT((int)character.nAttack);
            otherLeaders[otherTroopsIndex].SetDEF((int)character.nDefence);
            otherLeaders[otherTroopsIndex].nHP = (int)character.nHP;

            Quaternion rotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
            otherLeaders[otherTroopsIndex].transform.position = otherLeaderPosition;
            otherLeaders[otherTroopsIndex].transform.rotation = rotation;
            otherLeaders[otherTroopsIndex].EnableNavMesh();

            if (otherLeaderHpBar != null)
            {
                UnityEngine.Object.Destroy(otherLeaderHpBar.gameObject);
            }

            GameObject barPrefab = Resources.Load("NGUIPrefabs/NGUI_PRF_MiniProgressBar") as GameObject;
            GameObject barObj = NGUITools.AddChild(NGUITools.GetUIRoot(), barPrefab);
            otherLeaderHpBar = barObj.GetComponent<NGUIMiniProgressBar>();
            otherLeaderHpBar.SetInfo(NGUIMiniProgressBar.EColorType.RED, 1f);
            otherLeaderHpBar.SetDepth(0);
            otherLeaderHpBar.transform.localScale = new Vector3(0.7f, 0.5f, 0.7f);
            NGUITools.SetActive(otherLeaderHpBar.gameObject, false);
            m_kGamePlayScene.InitGuildWarOtherCommanerInfoUI(otherLeaders[otherTroopsIndex].strCharKey);
        }
    }

    /// <summary>
    /// Completion callback that InitAdjutant runs for a summoned adjutant of this side. It destroys
    /// whatever sat in the slot, places and tags the new unit, copies the stats of the stored entry
    /// with the same uid (ATT and DEF scaled by the duel buff percentages), rebuilds the team deck
    /// buffs over all living adjutants and gives the slot a new HP bar. During the field fight it
    /// also arms the next summon while fewer than the allowed number are alive, which chains
    /// summons one second apart.
    /// </summary>
    public void LoadMyAdjCallback(int slot, Adjutant adjutant)
    {
        if (myAdjutants[slot] != null)
        {
            UnityEngine.Object.Destroy(myAdjutants[slot].gameObject);
            myAdjutants[slot] = null;
        }

        myAdjutants[slot] = adjutant;
        myAdjutants[slot].name = "adjutantMine" + slot;
        myAdjutants[slot].AI_Sight = 2000f;
        myAdjutants[slot].transform.position = myAdjutantPositions[slot];
        myAdjutants[slot].transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        myAdjutants[slot].SetClan(E_CALN.eCL_PLAYER);
        myAdjutants[slot].colRim = Color.cyan;

        stAdjutant adjutantData;
        adjutantData = myAdjutants[slot].GetAdjutant();

        GuildWarTroopsInfo troops = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out troops))
        {
            for (int i = 0; i < troops.adjutant.Length; i++)
            {
                stGuildWarAdjutant info = troops.adjutant[i];
                // The spawned unit is matched to its stored entry by uid; without a match it keeps
                // the stats InitAdjutant gave it.
                if (info.strUid == adjutantData.strID)
                {
                    // With adjutantAttRate 120 and nAtt 500 this sets 600; the int casts truncate,
                    // so 125 percent of 333 gives 416.
                    myAdjutants[slot].SetATT((int)(info.nAtt * (adjutantAttRate / 100f)));
                    myAdjutants[slot].SetDEF((int)(info.nDef * (adjutantDefRate / 100f)));
                    myAdjutants[slot].nMaxHP = info.nMaxHP;
                    myAdjutants[slot].SetHP(info.nHP);
                    break;
                }
            }
        }

        // The deck list keeps slot positions and leaves empty, zero-HP and dying slots at their
        // default value; each living unit's old deck effect is cleared before SetDeck applies the
        // new set.
        stAdjutant[] deckList;
        deckList = new stAdjutant[myAdjutants.Length];
        for (int i = 0; i < myAdjutants.Length; i++)
        {
            if (myAdjutants[i] == null)
            {
                continue;
            }

            if (myAdjutants[i].GetHP() == 0)
            {
                continue;
            }

            if (myAdjutants[i].GetAniState() == Attacker.STATE_NAME_DEATH)
            {
                continue;
            }

            myAdjutants[i].ClearDeckEffect();
            deckList[i] = myAdjutants[i].GetAdjutant();
        }

        // The deck buffs are rebuilt from scratch on each summon, so they match the lineup as of
        // the latest arrival.
        m_kActiveAdjutantDeck.Clear();
        GetDeck(m_kActiveAdjutantDeck, deckList);
        SetDeck(m_kActiveAdjutantDeck, myAdjutants);

        if (myAdjutantHpBars[slot] != null)
        {
            UnityEngine.Object.Destroy(myAdjutantHpBars[slot].gameObject);
        }

        GameObject barPrefab = Resources.Load("NGUIPrefabs/NGUI_PRF_MiniProgressBar") as GameObject;
        GameObject barObj = NGUITools.AddChild(NGUITools.GetUIRoot(), barPrefab);
        myAdjutantHpBars[slot] = barObj.GetComponent<NGUIMiniProgressBar>();
        myAdjutantHpBars[slot].SetInfo(NGUIMiniProgressBar.EColorType.GREEN, 1f);
        myAdjutantHpBars[slot].SetDepth(0);
        myAdjutantHpBars[slot].transform.localScale = new Vector3(0.7f, 0.5f, 0.7f);
        NGUITools.SetActive(myAdjutantHpBars[slot].gameObject, false);
        m_kGamePlayScene.SetFightingAdjutantUI(myAdjutants[slot].GetAdjutant().strID);

        ShowDeckBuff();

        // Before the field fight no summon is chained here; InitMyAdjutant and FirstLoadAdjutant
        // place the units then.
        if (!isBattleStarted)
        {
            return;
        }

        if (isBattleStarted)
        {
            int liveCount = CheckLiveAdjutantCount(myAdjutants);

            // Example: with adjutantSortieCount 5 and four alive after this arrival, the timer is
            // armed and UpdateMySummonAdjutantDelay sends the next one a second later; at five
            // alive the chain stops until OnKillAdjutant arms it again.
            if (isFreeSortie)
            {
                if (liveCount < 10)
                {
                    mySummonDelayTime = MainController.curTime;
                }
            }
            else
            {
                if (liveCount < adjutantSortieCount)
                {
                    mySummonDelayTime = MainController.curTime;
                }
            }
        }
    }

    /// <summary>
    /// Shows this side's active team buffs as one comma-joined line in the message panel, held for
    /// 2 s and then faded out over 2 s, with a buff effect that is destroyed after 1 s. With no
    /// active buffs the panel is hidden.
    /// </summary>
    private void ShowDeckBuff()
    {
        if (m_kActiveAdjutantDeck.Count > 0)
        {
            string buffText = string.Empty;
            for (int i = 0; i < m_kActiveAdjutantDeck.Count; i++)
            {
                if (!string.IsNullOrEmpty(buffText))
                {
                    buffText += ", ";
                }

                stTeamBuff teamBuff = ((stTeamBuff)m_kActiveAdjutantDeck[i]);
                {
                    buffText += DataManager.TEXT(teamBuff.m_Desc);
                }
            }

            NGUITools.SetActive(m_kGamePlayScene.ui.MessagePanelText.gameObject, true);
            m_kGamePlayScene.ui.MessagePanelText.text = buffText;
            m_kGamePlayScene.ui.MessagePanelText.fontSize = 35;
            m_kGamePlayScene.ui.MessagePanelText.AssumeNaturalSize();

            m_kGamePlayScene.ui.MessagePanelText.alpha = 1f;

            UITweener tweener = TweenAlpha.Begin(m_kGamePlayScene.ui.MessagePanelText.gameObject, 2f, 0f);
            tweener.delay = 2f;

            // 부스터 스킬 이펙트 출력 
            GameObject fxPrefab = MainController.dataMgr.LoadFXObj("ui_fx_AdjutantBattleBuff");
            GameObject fxObj = NGUITools.AddChild(m_kGamePlayScene.ui.MessagePanelText.gameObject, fxPrefab);
            FireRenderQueue renderQueue = fxObj.AddComponent<FireRenderQueue>();

            if (renderQueue != null)
            {
                renderQueue.nQueue = 5000;
            }

            UnityEngine.Object.Destroy(fxObj, 1f);
        }
        else
        {
            NGUITools.SetActive(m_kGamePlayScene.ui.MessagePanelText.gameObject, false);
        }
    }

    /// <summary>
    /// Clears this side's deck buffs and asks InitAdjutant to spawn every stored adjutant of the
    /// current squad that has a uid, has not been sent out (bDie) and has HP left, stopping once
    /// ten are alive. MakeBattleUnitList first builds the squad's unit list in the UI.
    /// </summary>
    private void InitMyAdjutant()
    {
        m_kActiveAdjutantDeck.Clear();
        GuildWarTroopsInfo troops = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out troops))
        {
            m_kGamePlayScene.MakeBattleUnitList(troops.adjutant);

            for (int i = 0; i < troops.adjutant.Length; i++)
            {
                if (CheckLiveAdjutantCount(myAdjutants) == 10)
                {
                    break;
                }

                stGuildWarAdjutant adjutant = troops.adjutant[i];
                if (string.IsNullOrEmpty(adjutant.strUid))
                {
                    continue;
                }

                if (adjutant.bDie)
                {
                    continue;
                }

                if (adjutant.nHP == 0)
                {
                    continue;
                }

                OnSummonMyAdjutant(adjutant);
            }
        }
    }

    /// <summary>
    /// Opponent counterpart of LoadMyAdjCallback. Here the stored ATT and DEF are used unscaled, no
    /// summon UI or buff text is updated, and the next summon is armed whenever fewer than ten are
    /// alive, with no sortie limit.
    /// </summary>
    public void LoadVSAdjCallback(int slot, Adjutant adjutant)
    {
        if (otherAdjutants[slot] != null)
        {
            UnityEngine.Object.Destroy(otherAdjutants[slot].gameObject);
            otherAdjutants[slot] = null;
        }

        otherAdjutants[slot] = adjutant;
        otherAdjutants[slot].name = "adjutantAdversary" + slot;
        otherAdjutants[slot].AI_Sight = 2000f;
        otherAdjutants[slot].transform.position = otherAdjutantPositions[slot];
        otherAdjutants[slot].transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        otherAdjutants[slot].SetClan(E_CALN.eCL_ENEMY);
        otherAdjutants[slot].colRim = Color.red;

        stAdjutant adjutantData = adjutant.GetAdjutant();

        GuildWarTroopsInfo troops = null;
        if (otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out troops))
        {
            for (int i = 0; i < troops.adjutant.Length; i++)
            {
                stGuildWarAdjutant info = troops.adjutant[i];
                if (info.strUid == adjutantData.strID)
                {
                    otherAdjutants[slot].SetATT(info.nAtt);
                    otherAdjutants[slot].SetDEF(info.nDef);
                    otherAdjutants[slot].nMaxHP = info.nMaxHP;
                    otherAdjutants[slot].SetHP(info.nHP);
                    break;
                }
            }
        }

        // 전차 이미 낸자 캐릭터를 제외하고 PVP 덱 이펙트를 구한다.
        stAdjutant[] deckList;
        deckList = new stAdjutant[otherAdjutants.Length];

        for (int i = 0; i < otherAdjutants.Length; i++)
        {
            if (otherAdjutants[i] == null)
            {
                continue;
            }

            if (otherAdjutants[i].GetHP() == 0)
            {
                continue;
            }

            if (otherAdjutants[i].GetAniState() == Attacker.STATE_NAME_DEATH)
            {
                continue;
            }

            otherAdjutants[i].ClearDeckEffect();
            deckList[i] = otherAdjutants[i].GetAdjutant();
        }

        m_kOtherActiveAdjutantDeck.Clear();
        GetDeck(m_kOtherActiveAdjutantDeck, deckList);
        SetDeck(m_kOtherActiveAdjutantDeck, otherAdjutants);

        if (otherAdjutantHpBars[slot] != null)
        {
            UnityEngine.Object.Destroy(otherAdjutantHpBars[slot].gameObject);
        }

        GameObject barPrefab = Resources.Load("NGUIPrefabs/NGUI_PRF_MiniProgressBar") as GameObject;
        GameObject barObj = NGUITools.AddChild(NGUITools.GetUIRoot(), barPrefab);
        otherAdjutantHpBars[slot] = barObj.GetComponent<NGUIMiniProgressBar>();
        otherAdjutantHpBars[slot].SetInfo(NGUIMiniProgressBar.EColorType.RED, 1f);
        otherAdjutantHpBars[slot].SetDepth(0);
        otherAdjutantHpBars[slot].transform.localScale = new Vector3(0.7f, 0.5f, 0.7f);
        NGUITools.SetActive(otherAdjutantHpBars[slot].gameObject, false);

        if (!isBattleStarted)
        {
            return;
        }

        int liveCount = CheckLiveAdjutantCount(otherAdjutants);

        if (liveCount < 10)
        {
            otherSummonDelayTime = MainController.curTime;
        }
    }

    /// <summary>
    /// Opponent counterpart of InitMyAdjutant. Its deck buffs are first computed from every stored
    /// adjutant key of the squad, dead or alive, and not applied with SetDeck here;
    /// LoadVSAdjCallback rebuilds and applies them from the living units as each one arrives.
    /// </summary>
    private void InitOtherAdjutant()
    {
        m_kOtherActiveAdjutantDeck.Clear();
        GuildWarTroopsInfo troops = null;
        if (otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out troops))
        {
            {
                // 덱 버프 체크
                stAdjutant[] deckList;
                deckList = new stAdjutant[troops.adjutant.Length];


                for (int i = 0; i < troops.adjutant.Length; i++)
                {
                    stAdjutant adjutantData;
                    adjutantData = new stAdjutant();
                    adjutantData.strDefaultKey = troops.adjutant[i].strAdjutantKey;

                    deckList[i] = adjutantData;
                }
                
                GetDeck(m_kOtherActiveAdjutantDeck, deckList);
            }

            for (int i = 0; i < troops.adjutant.Length; i++)
            {
                if (CheckLiveAdjutantCount(otherAdjutants) == 10)
                {
                    break;
                }

                stGuildWarAdjutant adjutant = troops.adjutant[i];
                if (string.IsNullOrEmpty(adjutant.strUid))
                {
                    continue;
                }

                if (adjutant.nHP == 0)
                {
                    continue;
                }

                if (adjutant.bDie)
                {
                    continue;
                }

                OnSummonOtherAdjutant(adjutant);
            }
        }
    }

    /// <summary>
    /// Returns the first slot that is null or holds a unit with no HP that is in its death state,
    /// or -1 when all are taken; a unit at 0 HP still playing another animation keeps its slot.
    /// &amp;&amp; binds tighter than ||, so the test reads null OR (no HP AND death state).
    /// </summary>
    protected int GetEmptySlot(Adjutant[] adjutants)
    {
        int slot = -1;

        for (int i = 0; i < adjutants.Length; i++)
        {
            if (adjutants[i] == null || adjutants[i].GetHP() <= 0 && adjutants[i].GetAniState() == Attacker.STATE_NAME_DEATH)
            {
                slot = i;
                break;
            }
        }

        return slot;
    }

    /// <summary>
    /// Nearest valid enemy for a leader on the ground plane: control types 23 to 25 search the
    /// opponent's list, 26 to 28 this side's list. Empty entries, dying or dead units (also dead on
    /// a mount), units with 0 HP, inactive ones, units of the same clan and units on positions
    /// IsBlockMask reports are skipped. Returns null before the field fight, after it ends or when
    /// nothing qualifies.
    /// </summary>
    public Human FindNearMob(Human human)
    {
        if (!isBattleStarted)
        {
            return null;
        }

        if (isBattleEnd)
        {
            return null;
        }

        int nearIndex = -1;
        float nearDistance = float.MaxValue;
        Vector3 diff = Vector3.zero;
        Human[] targets = null;

        if (human.nHumanControlType >= 23 && human.nHumanControlType <= 25)
        {
            targets = GetTargetList();
        }
        else if (human.nHumanControlType >= 26 && human.nHumanControlType <= 28)
        {
            targets = GetMyList();
        }

        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i] == null)
            {
                continue;
            }

            if (targets[i].GetAniState() == Attacker.STATE_NAME_DEATH)
            {
                continue;
            }

            if (targets[i].GetAniState() == Attacker.STATE_NAME_MOUNTDEATH)
            {
                continue;
            }

            if (targets[i].GetHP() == 0)
            {
                continue;
            }

            if (targets[i].gameObject.activeSelf == false)
            {
                continue;
            }

            if (targets[i].GetClan() == human.GetClan())
            {
                continue;
            }

            if (m_kGamePlayScene.IsBlockMask(targets[i].transform.position, false))
            {
                continue;
            }

            diff = human.transform.position - targets[i].transform.position;
            // Height is dropped, so distance is measured on x and z only.
            diff.y = 0;

            if (diff.magnitude < nearDistance)
            {
                nearIndex = i;
                nearDistance = diff.magnitude;
            }
        }

        if (nearIndex >= 0 && nearIndex < targets.Length)
        {
            return targets[nearIndex];
        }

        return null;
    }


    /// <summary>
    /// Copy of this side's slot array typed as Human; entries may be null.
    /// </summary>
    public Human[] GetMyAdjutants()
    {
        Human[] list = new Human[myAdjutants.Length];
        for (int i = 0; i < myAdjutants.Length; i++)
        {
            list[i] = myAdjutants[i];
        }
        return list;
    }

    /// <summary>
    /// List the opponent's units pick targets from: index 0 the current leader, 1 to 10 the
    /// adjutant slots, 11 to 30 the mob slots. The leader entry is nulled while any adjutant is
    /// alive, so it becomes a target only after its adjutants are down; entries may be null or
    /// dead, which FindNearMob filters out.
    /// </summary>
    public Human[] GetMyList()
    {
        Human[] list = new Human[myAdjutants.Length + myMobs.Length + 1];
        list[0] = (myLeaders[myTroopsIndex] != null) ? myLeaders[myTroopsIndex] : null;

        if (CheckLiveAdjutantCount(myAdjutants) > 0)
        {
            list[0] = null;
        }

        for (int i = 0; i < myAdjutants.Length; i++)
        {
            list[i + 1] = myAdjutants[i];
        }

        for (int i = 0; i < myMobs.Length; i++)
        {
            list[myAdjutants.Length + i + 1] = myMobs[i];
        }

        return list;
    }

    /// <summary>
    /// Returns the whole list from GetMyList, leader and adjutants included.
    /// </summary>
    public Human[] GetMyMobList()
    {
        return GetMyList();
    }

    /// <summary>
    /// The slot of one of this side's summoned mobs in myMobs, -1 when it is not one of them.
    /// </summary>
    public int GetMyMobSlot(Human human)
    {
        return GetMobSlot(myMobs, human);
    }

    /// <summary>
    /// The slot of one of the other side's summoned mobs in otherMobs, -1 when it is not one of them.
    /// </summary>
    public int GetVSMobSlot(Human human)
    {
        return GetMobSlot(otherMobs, human);
    }

    /// <summary>
    /// Linear search by reference; -1 for a null array, a null unit or no match.
    /// </summary>
    protected int GetMobSlot(Enemy[] mobs, Human human)
    {
        if (mobs == null || human == null)
        {
            return -1;
        }
        for (int i = 0; i < mobs.Length; i++)
        {
            if (mobs[i] != null && mobs[i] == human)
            {
                return i;
            }
        }
        return -1;
    }

    public Human[] GetOtherAdjutants()
    {
        Human[] list = new Human[otherAdjutants.Length];
        for (int i = 0; i < otherAdjutants.Length; i++)
        {
            list[i] = otherAdjutants[i];
        }
        return list;
    }

    /// <summary>
    /// Opponent version of GetMyList with the same layout and the same rule hiding the leader while
    /// its adjutants live.
    /// </summary>
    public Human[] GetTargetList()
    {
        Human[] list = new Human[otherAdjutants.Length + otherMobs.Length + 1];
        list[0] = (otherLeaders[otherTroopsIndex] != null) ? otherLeaders[otherTroopsIndex] : null;

        if (CheckLiveAdjutantCount(otherAdjutants) > 0)
        {
            list[0] = null;
        }

        for (int i = 0; i < otherAdjutants.Length; i++)
        {
            list[i + 1] = otherAdjutants[i];
        }

        for (int i = 0; i < otherMobs.Length; i++)
        {
            list[otherAdjutants.Length + i + 1] = otherMobs[i];
        }

        return list;
    }

    /// <summary>
    /// Index of the first null mob slot, or -1 when all twenty are taken.
    /// </summary>
    protected int GetEmptyMyMob()
    {
        for (int i = 0; i < myMobs.Length; i++)
        {
            if (myMobs[i] == null)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Turns an already created object into a mob of this side: adds an Enemy component in the
    /// first free slot, parents it to the scene, copies the master's rotation and clan and sets
    /// control type 25, which FindNearMob treats as this side. With no free slot the call returns
    /// and the object is left as it is; a lifeTime of 0 sets no lifetime.
    /// </summary>
    public void SummonMyMob(GameObject mobObj, stMobData mobData, Human master, int lifeTime)
    {
        int slot = GetEmptyMyMob();
        if (slot < 0)
        {
            return;
        }

        myMobs[slot] = mobObj.AddComponent<Enemy>();
        myMobs[slot].InitMesh();
        myMobs[slot].SetMobID(slot);
        myMobs[slot].nGroupIndex = -1;
        myMobs[slot].anim[0].transform.rotation = master.transform.rotation;
        myMobs[slot].transform.parent = m_kGamePlayScene.transform;
        myMobs[slot].SetMobData(mobData);
        myMobs[slot].nGenType = -1;
        myMobs[slot].humanMaster = master;
        myMobs[slot].nHumanControlType = 25;
        myMobs[slot].SetClan(master.GetClan());

        if (lifeTime != 0)
        {
            myMobs[slot].SetLifeTime(lifeTime);
        }

        stSummonTargetAbility ability;
        // When the summon ability is found, max HP is the master's max HP times m_Hp percent: a
        // master with 2000 max HP and m_Hp 30 gives a 600 HP mob, which starts at full HP.
        if (DataManager.GetSummonAbility(mobData.nTargetSkillAbility, out ability))
        {
            myMobs[slot].nMaxHP = (int)(master.nMaxHP * ability.m_Hp / 100.0f);
            myMobs[slot].SetHP(myMobs[slot].nMaxHP);

            myMobs[slot].UpdateATT();
            myMobs[slot].UpdateDEF();
        }
    }

    protected int GetEmptyOtherMob()
    {
        for (int i = 0; i < otherMobs.Length; i++)
        {
            if (otherMobs[i] == null)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Calls DoDie on every mob of both sides without nulling the slots; used when a leader falls
    /// and when the battle ends.
    /// </summary>
    protected void RemoveAllSummonMob()
    {
        for (int i = 0; i < myMobs.Length; i++)
        {
            if (myMobs[i] == null)
            {
                continue;
            }

            myMobs[i].DoDie();
        }

        for (int i = 0; i < otherMobs.Length; i++)
        {
            if (otherMobs[i] == null)
            {
                continue;
            }

            otherMobs[i].DoDie();
        }
    }

    /// <summary>
    /// Calls DoDie on the mobs of both sides whose master is the given unit; returns early when
    /// MainController has no game scene.
    /// </summary>
    public void RemoveSummonMob(Human master)
    {
        GamePlayScene scene = MainController.Instance.GetGamePlayScene();
        if (scene == null)
        {
            return;
        }
 
        for (int i = 0; i < myMobs.Length; i++)
        {
            if (myMobs[i] == null)
            {
                continue;
            }

            if (myMobs[i].humanMaster == master)
            {
                myMobs[i].DoDie();
            }
        }

        for (int i = 0; i < otherMobs.Length; i++)
        {
            if (otherMobs[i] == null)
            {
                continue;
            }

            if (otherMobs[i].humanMaster == master)
            {
                otherMobs[i].DoDie();
            }
        }
    }

    /// <summary>
    /// Opponent counterpart of SummonMyMob, using otherMobs and control type 28.
    /// </summary>
    public void SummonOtherMob(GameObject mobObj, stMobData mobData, Human master, int lifeTime)
    {
        int slot = GetEmptyOtherMob();
        if (slot < 0)
        {
            return;
        }

        otherMobs[slot] = mobObj.AddComponent<Enemy>();
        otherMobs[slot].InitMesh();
        otherMobs[slot].SetMobID(slot);
        otherMobs[slot].nGroupIndex = -1;
        otherMobs[slot].anim[0].transform.rotation = master.transform.rotation;
        otherMobs[slot].transform.parent = m_kGamePlayScene.transform;
        otherMobs[slot].SetMobData(mobData);
        otherMobs[slot].nGenType = -1;
        otherMobs[slot].humanMaster = master;
        otherMobs[slot].nHumanControlType = 28;
        otherMobs[slot].SetClan(master.GetClan());

        if (lifeTime != 0)
        {
            otherMobs[slot].SetLifeTime(lifeTime);
        }

        stSummonTargetAbility ability;
        if (DataManager.GetSummonAbility(mobData.nTargetSkillAbility, out ability))
        {
            otherMobs[slot].nMaxHP = (int)(master.nMaxHP * ability.m_Hp / 100.0f);
            otherMobs[slot].SetHP(otherMobs[slot].nMaxHP);

            otherMobs[slot].UpdateATT();
            otherMobs[slot].UpdateDEF();
        }
    }

    /// <summary>
    /// Runs every phase step each frame in a fixed order; each returns at once unless its timer or
    /// flag is set, so only the active phase does work. Order matters where one step arms another
    /// in the same frame: UpdateMountBattleAni arms mountResultTime before UpdateMountBattleResult
    /// runs, and UpdateCheckHP arms the die times that UpdateNextTroops reads.
    /// </summary>
    public override void Update()
    {
        UpdatePVPStartDialog();       // 군단 전투 대화 화면
        UpdatePVPDialog();            // 두령 결투 시작 대화 화면
        UpdateVSMount();              // 두령,小卒 전차 싸우다 (VS) 모션
        UpdateVSSlow();               // 두령,小卒 전차 싸우다 (VS) 모션

        UpdateMountBattle();              // 전차 전종 게임을 시작하다
        UpdateMountBattleShowUI();        // 전차 전종 게임 화면을 나타낸다
        UpdateMountBattleAutoSetting();   // 전차 전종 게임 설계시간
        UpdateMountBattleStart();         // 전차 전종 게임 시작
        UpdateMountBattleWait();          // 전차 전종 게임 휴게시간
        UpdateMountBattleAni();           // 전차 전종 게임 동화
        UpdateMountBattleResult();        // 전차 전종 게임 결과
        UpdateMountRelease();             // 전차 전종 게임 출시
        // 전차 전결투다 소졸 피격 동화
        UpdateMountBattleKnockDown();

        UpdatePosion();

        UpdateZoomIn();
        UpdateTime();
        AIPlayer();
        UpdateSummonDelay();
        UpdateCheckHP();
        UpdateNextTroops();
        UpdateClear();
        UpdateMainCameraPosition();
        UpdateEndGame();
        UpdateShowDamage();
    }

    /// <summary>
    /// Three seconds after the duel UI appears, presses its start button for the player, so the
    /// duel goes on without input.
    /// </summary>
    protected void UpdateMountBattleAutoSetting()
    {
        if (autoSettingTime == 0)
        {
            return;
        }

        if (MainController.curTime < (autoSettingTime + 3f))
        {
            return;
        }

        autoSettingTime = 0f;

        if (pvpUI != null)
        {
            pvpUI.OnClickPVPStart();
        }
    }

    /// <summary>
    /// Sends one keep-alive call for the current corps three seconds after pingTime is armed,
    /// clearing the timer first; OnCompletedPing arms it again.
    /// </summary>
    protected void UpdatePing()
    {
        if (pingTime == 0)
        {
            return;
        }

        if (MainController.curTime < (pingTime + 3f))
        {
            return;
        }

        pingTime = 0f;
        MainController.dataMgr.SCV_PingCorpsLandBattle(GuildWarTactics.CorpsID, new DataManager.HttpCallback(OnCompletedPing));
    }

    /// <summary>
    /// Sends at most one more adjutant per side: for each, the first stored entry with a uid that
    /// has not been sent out and has HP, unless ten are already alive. OnSummonMyAdjutant marks
    /// that entry bDie, so the next call moves on to the following entry; the intro calls this at
    /// each of its steps, which fills the field bit by bit while the duel plays.
    /// </summary>
    protected void FirstLoadAdjutant()
    {
        GuildWarTroopsInfo troops = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out troops))
        {
            for (int i = 0; i < troops.adjutant.Length; i++)
            {
                if (CheckLiveAdjutantCount(myAdjutants) == 10)
                {
                    break;
                }

                stGuildWarAdjutant adjutant = troops.adjutant[i];
                if (string.IsNullOrEmpty(adjutant.strUid))
                {
                    continue;
                }

                if (adjutant.bDie)
                {
                    continue;
                }

                if (adjutant.nHP == 0)
                {
                    continue;
                }

                OnSummonMyAdjutant(adjutant);
                break;
            }
        }

        // 상대방
        if (otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out troops))
        {
            for (int i = 0; i < troops.adjutant.Length; i++)
            {
                if (CheckLiveAdjutantCount(otherAdjutants) == 10)
                {
                    break;
                }

                stGuildWarAdjutant adjutant = troops.adjutant[i];
                if (string.IsNullOrEmpty(adjutant.strUid))
                {
                    continue;
                }

                if (adjutant.bDie)
                {
                    continue;
                }

                if (adjutant.nHP == 0)
                {
                    continue;
                }

                OnSummonOtherAdjutant(adjutant);
                break;
            }
        }
    }

    /// <summary>
    /// Waits five seconds after saveDataTime is armed while the battle runs and no end or result is
    /// pending; when either current squad key is missing from Soldiers it arms the timer again to
    /// retry.
    /// </summary>
    protected void UpdateSaveData()
    {
        if (isBattleEnd)
        {
            return;
        }

        if (clearTime != 0)
        {
            return;
        }

        if (endGameTime != 0)
        {
            return;
        }

        if (saveDataTime == 0.0f)
        {
            return;
        }

        if (MainController.curTime < (saveDataTime + 5.0f))
        {
            return;
        }

        saveDataTime = 0.0f;      

        GuildWarTroopsInfo myTroops, otherTroops;

        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out myTroops) == false || otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out otherTroops) == false)
        {
            // 위에서 군단전 점령에 대한 조건이 틀림
            saveDataTime = MainController.curTime;
            return;
        }
    }
    
    /// <summary>
    /// Answer to the squad upload sent on a squad change. A connection error opens the
    /// lost-connection box, whose confirm changes scene; otherwise saveDataTime is armed again.
    /// </summary>
    protected void OnCompletedSaveData(WWWProxy proxy)
    {
        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>OnCompletedSaveData : Cannot Connect to Server</color>");
            LostConnectMessageBox();
            return;
        }

        if (proxy.isDone == true)
        {
            DataManager.DebugLog("OnCompletedSaveData : " + proxy.text);

            // 메시지 처리
            JSONNode packet = JSON.Parse(proxy.text);
            int resultValue = int.Parse(packet["result"]);
            DataManager.DebugLog("nValue : " + resultValue);
            
            {
                E_ERROR_TYPE errorType = ((E_ERROR_TYPE)resultValue);

            
                if (errorType == E_ERROR_TYPE.SUCCESS)
                {
                }
            }
        }

        saveDataTime = MainController.curTime;
    }

    /// <summary>
    /// Derives fog and damage-number visibility from camera height each frame: fog starts at 40 +
    /// 40 * (y - 17) / 36.4, so 80 at the far point (y 53.4), 40 at the near one (y 17) and about
    /// 54 at y 30. Above y 30 the damage panel is hidden and isShowDamage cleared.
    /// </summary>
    private void UpdateShowDamage()
    {
        if (battleCamera == null)
        {
            return;
        }

        float heightOffset = battleCamera.transform.position.y - zoomInPosition.y;
        float zoomRate = heightOffset / (zoomOutPosition.y - zoomInPosition.y);
        RenderSettings.fogStartDistance = 40f + (40f * zoomRate);

        if (battleCamera.transform.position.y > 30f)
        {
            m_kGamePlayScene.ui.DamagePanel.gameObject.SetActive(false);
            isShowDamage = false;
        }
        else
        {            
            m_kGamePlayScene.ui.DamagePanel.gameObject.SetActive(true);
            isShowDamage = true;
        }
    }

    /// <summary>
    /// Keyboard shortcuts: three keys each play a duel round with a fixed choice, two keys step
    /// Time.timeScale up or down between 1 and 3, and two keys or the mouse wheel ease the camera
    /// toward the near or far zoom point.
    /// </summary>
    protected void CheetKey()
    {
        if (myMountPlayer != null)
        {
            if (Input.GetKeyDown((KeyCode)286))  // F5
            {
                OnRPS(2);
            }

            if (Input.GetKeyDown((KeyCode)287))  // F6
            {
                OnRPS(0);
            }

            if (Input.GetKeyDown((KeyCode)288))  // F7
            {
                OnRPS(1);
            }
        }

        if (Input.GetKeyDown((KeyCode)270))  // +  Speed
        {
            float timeScale = Time.timeScale;

            if (timeScale < 3)
            {
                timeScale += 1;
            }
            else
            {
                timeScale = 3;
            }

            Time.timeScale = timeScale;
        }

        if (Input.GetKeyDown((KeyCode)269))  // -  Speed
        {
            float timeScale = Time.timeScale;

            if (timeScale > 1)
            {
                timeScale -= 1;
            }
            else
            {
                timeScale = 1;
            }

            Time.timeScale = timeScale;
        }

        // 줌인
        if (Input.GetKey((KeyCode)280) || Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            battleCamera.transform.position = Vector3.Lerp(battleCamera.transform.position, zoomInPosition, Time.deltaTime * 1.0f);
        }
        else  // 줌 아웃
        if (Input.GetKey((KeyCode)281) || Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            battleCamera.transform.position = Vector3.Lerp(battleCamera.transform.position, zoomOutPosition, Time.deltaTime * 1.0f);
        }
    }

    /// <summary>
    /// Drives both current leaders once the field fight has started; adjutants and mobs are not
    /// steered here.
    /// </summary>
    protected void AIPlayer()
    {
        if (!isBattleStarted)
        {
            return;
        }

        AIMyPlayer();
        AIOtherPlayer();
    }

    /// <summary>
    /// One AI step for this side's leader: take the nearest enemy as target, drop it while
    /// adjutants live and it stands past x -36, try a skill, otherwise attack when in reach or walk
    /// toward the target. Without a target the leader is only stopped and turned toward the enemy
    /// home point once it is within 5 units of its own.
    /// </summary>
    protected void AIMyPlayer()
    {
        if (myTroopsIndex >= myLeaders.Length)
        {
            return;
        }

        if (myLeaders[myTroopsIndex] == null)
        {
            return;
        }

        if (myLeaders[myTroopsIndex].GetHP() == 0)
        {
            return;
        }

        // AI is switched on for this side's leader every frame, whatever other code set.
        myLeaders[myTroopsIndex].bAIMode = true; // force enable AI
        if (!myLeaders[myTroopsIndex].bAIMode)
        {
            return;
        }

        myLeaders[myTroopsIndex].colRim = Color.red;
        myLeaders[myTroopsIndex].GetTargetPosition();

        if (myLeaders[myTroopsIndex].IsDeath())
        {
            return;
        }

        if (myLeaders[myTroopsIndex].IsSkillAttack())
        {
            return;
        }

        // A target found farther than 2000 clears lastTarget; when nothing is found the previous
        // lastTarget is kept.
        Human nearMob = FindNearMob(myLeaders[myTroopsIndex]);
        if (nearMob != null)
        {
            Vector3 diff = myLeaders[myTroopsIndex].transform.position - nearMob.transform.position;
            if (diff.magnitude < 2000f)
            {
                myLeaders[myTroopsIndex].lastTarget = nearMob;
            }
            else
            {
                myLeaders[myTroopsIndex].lastTarget = null;
            }
        }

        // While adjutants live the leader holds back: a target beyond x -36 is dropped, so it
        // fights only enemies that reached its own side of the field.
        if (myLeaders[myTroopsIndex].lastTarget != null && CheckLiveAdjutantCount(myAdjutants) > 0)
        {
            if (myLeaders[myTroopsIndex].lastTarget.transform.position.x > -36f)
            {
                myLeaders[myTroopsIndex].lastTarget = null;
            }
        }

        if (CheckSkillMine())
        {
            return;
        }

        if (myLeaders[myTroopsIndex].lastTarget != null)
        {
            Vector3 toTarget = myLeaders[myTroopsIndex].lastTarget.transform.position - myLeaders[myTroopsIndex].transform.position;
            float attackRange = 0f;
            // Bows and crossbows reach ArrowDistance, other weapons fAttRange, both plus
            // fAttRangeUp; this distance includes height, unlike the one in FindNearMob.
            if (myLeaders[myTroopsIndex].weapon == DataManager.m_nItemWeaponTypeBow || myLeaders[myTroopsIndex].weapon == DataManager.m_nItemWeaponTypeCrossbow)
            {
                attackRange = myLeaders[myTroopsIndex].ArrowDistance + myLeaders[myTroopsIndex].fAttRangeUp;
            }
            else
            {
                attackRange = myLeaders[myTroopsIndex].fAttRange + myLeaders[myTroopsIndex].fAttRangeUp;
            }

            if (toTarget.magnitude < attackRange)
            {
                DoCommonAttackMine();
            }
            else
            {
                MoveToTargetMine();
            }

        }
        else
        {
            Vector3 toHome = myLeaders[myTroopsIndex].transform.position - myLeaderPosition;
            if (toHome.magnitude < 5)
            {
                myLeaders[myTroopsIndex].SetCharDir(otherLeaderPosition);
                myLeaders[myTroopsIndex].SetTargetSpeed(0);
            }
        }
    }

    /// <summary>
    /// Mirror of AIMyPlayer for the opponent, with the front line at x 36 and no forced AI flag: it
    /// acts only while bAIMode is already on.
    /// </summary>
    protected void AIOtherPlayer()
    {
        if (otherTroopsIndex >= otherLeaders.Length)
        {
            return;
        }

        if (otherLeaders[otherTroopsIndex] == null)
        {
            return;
        }

        if (otherLeaders[otherTroopsIndex].GetHP() == 0)
        {
            return;
        }

        if (!otherLeaders[otherTroopsIndex].bAIMode)
        {
            return;
        }

        otherLeaders[otherTroopsIndex].colRim = Color.red;
        otherLeaders[otherTroopsIndex].GetTargetPosition();

        if (otherLeaders[otherTroopsIndex].IsDeath())
        {
            return;
        }

        if (otherLeaders[otherTroopsIndex].IsSkillAttack())
        {
            return;
        }

        Human nearMob = FindNearMob(otherLeaders[otherTroopsIndex]);
        if (nearMob != null)
        {
            Vector3 diff = otherLeaders[otherTroopsIndex].transform.position - nearMob.transform.position;
            if (diff.magnitude < 2000f)
            {
                otherLeaders[otherTroopsIndex].lastTarget = nearMob;
            }
            else
            {
                otherLeaders[otherTroopsIndex].lastTarget = null;
            }
        }

        if (otherLeaders[otherTroopsIndex].lastTarget != null && CheckLiveAdjutantCount(otherAdjutants) > 0)
        {
            if (otherLeaders[otherTroopsIndex].lastTarget.transform.position.x < 36f)
            {
                otherLeaders[otherTroopsIndex].lastTarget = null;
            }
        }

        if (CheckSkillOther())
        {
            return;
        }

        if (otherLeaders[otherTroopsIndex].lastTarget != null)
        {
            Vector3 toTarget = otherLeaders[otherTroopsIndex].lastTarget.transform.position - otherLeaders[otherTroopsIndex].transform.position;
            float attackRange = 0f;
            if (otherLeaders[otherTroopsIndex].weapon == DataManager.m_nItemWeaponTypeBow || otherLeaders[otherTroopsIndex].weapon == DataManager.m_nItemWeaponTypeCrossbow)
            {
                attackRange = otherLeaders[otherTroopsIndex].ArrowDistance + otherLeaders[otherTroopsIndex].fAttRangeUp;
            }
            else
            {
                attackRange = otherLeaders[otherTroopsIndex].fAttRange + otherLeaders[otherTroopsIndex].fAttRangeUp;
            }

            if (toTarget.magnitude < attackRange)
            {
                DoCommonAttackOther();
            }
            else
            {
                MoveToTargetOther();
            }

        }
        else
        {
            Vector3 toHome = otherLeaders[otherTroopsIndex].transform.position - otherLeaderPosition;
            if (toHome.magnitude < 5)
            {
                otherLeaders[otherTroopsIndex].SetCharDir(myLeaderPosition);
                otherLeaders[otherTroopsIndex].SetTargetSpeed(0);
            }
        }
    }

    /// <summary>
    /// Points the opponent's leader at lastTarget on the ground plane at full speed; AIOtherPlayer
    /// calls it only when lastTarget is set.
    /// </summary>
    protected void MoveToTargetOther()
    {
        Vector3 direction = Vector3.zero;
        direction = (otherLeaders[otherTroopsIndex].lastTarget.transform.position - otherLeaders[otherTroopsIndex].transform.position);
        direction.y = 0;

        otherLeaders[otherTroopsIndex].SetCharDir(direction);
        otherLeaders[otherTroopsIndex].SetTargetSpeed(1f);
    }

    /// <summary>
    /// Points this side's leader at lastTarget on the ground plane at full speed; returns when
    /// there is no target.
    /// </summary>
    protected void MoveToTargetMine()
    {
        if (myLeaders[myTroopsIndex].lastTarget == null)
        {
            return;
        }

        Vector3 direction = Vector3.zero;
        direction = (myLeaders[myTroopsIndex].lastTarget.transform.position - myLeaders[myTroopsIndex].transform.position);
        direction.y = 0;

        myLeaders[myTroopsIndex].SetCharDir(direction);
        myLeaders[myTroopsIndex].SetTargetSpeed(1f);
    }

    /// <summary>
    /// Tries the next skill in the leader's rotation against lastTarget. The slot must hold a
    /// skill, be off cool time and the target must be within the skill's attack distance plus its
    /// radius; then the skill plays, its use time is stamped and the rotation moves on. Returns
    /// true only when a skill was cast, which makes AIMyPlayer skip the normal attack that frame.
    /// </summary>
    protected bool CheckSkillMine()
    {
        if (myLeaders[myTroopsIndex] == null)
        {
            return false;
        }

        if (myLeaders[myTroopsIndex].lastTarget == null)
        {
            return false;
        }
        stSkillData skillData;
        int skillIndex = mySkillIndex;

        GuildWarTroopsInfo troops = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out troops))
        {
            if (troops.main.Skill[skillIndex].nID > 0)
            {
                if (MainController.curTime > mySkillUseTimes[skillIndex] + mySkillCoolTimes[skillIndex])
                {
                    if (DataManager.GetSkillData(troops.main.Skill[skillIndex].nID, out skillData) == false)
                    {
                        return false;
                    }

                    // The cool time is stored even when the target is out of reach, while the use
                    // time is stamped only on a cast.
                    mySkillCoolTimes[skillIndex] = skillData.fCoolTime;

                    Vector3 toTarget = myLeaders[myTroopsIndex].lastTarget.transform.position - myLeaders[myTroopsIndex].transform.position;
                    float skillRange = skillData.nAttackDistance;

                    if (toTarget.magnitude < (skillRange + myLeaders[myTroopsIndex].lastTarget.GetRadius()))
                    {
                        mySkillUseTimes[skillIndex] = MainController.curTime;

                        if (mySkillIndex == 0)
                        {
                            myLeaders[myTroopsIndex].PlaySkill1();
                        }
                        else if (mySkillIndex == 1)
                        {
                            myLeaders[myTroopsIndex].PlaySkill2();
                        }
                        else if (mySkillIndex == 2)
                        {
                            myLeaders[myTroopsIndex].PlaySkill3();
                        }

                        // Rotation example: with skill ids [11, 0, 13] and slot 0 just cast, the
                        // index moves to 1, finds it empty and moves to 2; the cast after that
                        // wraps to 0. Up to two empty slots are skipped.
                        mySkillIndex++;
                        mySkillIndex %= 3;

                        if (troops.main.Skill[mySkillIndex].nID == 0)
                        {
                            mySkillIndex++;
                            mySkillIndex %= 3;
                        }

                        if (troops.main.Skill[mySkillIndex].nID == 0)
                        {
                            mySkillIndex++;
                            mySkillIndex %= 3;
                        }

                        return true;
                    }
                }
            }

        }
        return false;
    }

    /// <summary>
    /// Opponent counterpart of CheckSkillMine, using otherSkillIndex and the opponent's timers.
    /// </summary>
    protected bool CheckSkillOther()
    {
        if (otherLeaders[otherTroopsIndex] == null)
        {
            return false;
        }

        if (otherLeaders[otherTroopsIndex].lastTarget == null)
        {
            return false;
        }

        stSkillData skillData;
        int skillIndex = otherSkillIndex;

        GuildWarTroopsInfo troops = null;
        if (otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out troops))
        {
            if (troops.main.Skill[skillIndex].nID > 0)
            {
                if (MainController.curTime > otherSkillUseTimes[skillIndex] + otherSkillCoolTimes[skillIndex])
                {
                    if (DataManager.GetSkillData(troops.main.Skill[skillIndex].nID, out skillData) == false)
                    {
                        return false;
                    }

                    otherSkillCoolTimes[skillIndex] = skillData.fCoolTime;

                    Vector3 toTarget = otherLeaders[otherTroopsIndex].lastTarget.transform.position - otherLeaders[otherTroopsIndex].transform.position;
                    float skillRange = skillData.nAttackDistance;

                    if (toTarget.magnitude < (skillRange + otherLeaders[otherTroopsIndex].lastTarget.GetRadius()))
                    {
                        otherSkillUseTimes[skillIndex] = MainController.curTime;

                        if (otherSkillIndex == 0)
                        {
                            otherLeaders[otherTroopsIndex].PlaySkill1();
                        }
                        else if (otherSkillIndex == 1)
                        {
                            otherLeaders[otherTroopsIndex].PlaySkill2();
                        }
                        else if (otherSkillIndex == 2)
                        {
                            otherLeaders[otherTroopsIndex].PlaySkill3();
                        }

                        otherSkillIndex++;
                        otherSkillIndex %= 3;

                        if (troops.main.Skill[otherSkillIndex].nID == 0)
                        {
                            otherSkillIndex++;
                            otherSkillIndex %= 3;
                        }

                        if (troops.main.Skill[otherSkillIndex].nID == 0)
                        {
                            otherSkillIndex++;
                            otherSkillIndex %= 3;
                        }

                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Advances the normal-attack combo one step per call, based on the current attack animation
    /// state. Later steps need the leader's canCombo flag. The last state sets attack type 0 and loops back to
    /// step 1.
    /// </summary>
    protected void DoCommonAttackOther()
    {
        if (otherLeaders[otherTroopsIndex].IsSkillAttack())
        {
            return;
        }

        int aniState = otherLeaders[otherTroopsIndex].GetAniState();

        if (aniState == Attacker.STATE_NAME_READY)
        {
            otherLeaders[otherTroopsIndex].SetAttack(1, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK1 && otherLeaders[otherTroopsIndex].canCombo)
        {
            otherLeaders[otherTroopsIndex].SetAttack(2, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK2 && otherLeaders[otherTroopsIndex].canCombo)
        {
            otherLeaders[otherTroopsIndex].SetAttack(3, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK3 && otherLeaders[otherTroopsIndex].canCombo)
        {
            otherLeaders[otherTroopsIndex].SetAttack(4, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK4 && otherLeaders[otherTroopsIndex].canCombo)
        {
            otherLeaders[otherTroopsIndex].SetAniAttackType(1);
            otherLeaders[otherTroopsIndex].SetAttack(5, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK5 && otherLeaders[otherTroopsIndex].canCombo)
        {
            otherLeaders[otherTroopsIndex].SetAttack(6, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK6 && otherLeaders[otherTroopsIndex].canCombo)
        {
            otherLeaders[otherTroopsIndex].SetAttack(7, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK7 && otherLeaders[otherTroopsIndex].canCombo)
        {
            otherLeaders[otherTroopsIndex].SetAttack(8, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK8 && otherLeaders[otherTroopsIndex].canCombo)
        {
            otherLeaders[otherTroopsIndex].SetAniAttackType(0);
            otherLeaders[otherTroopsIndex].SetAttack(1, 0);
        }
    }

    /// <summary>
    /// This side's copy of the combo stepping in DoCommonAttackOther; a change to the combo steps
    /// needs to be made in both.
    /// </summary>
    protected void DoCommonAttackMine()
    {
        if (myLeaders[myTroopsIndex].IsSkillAttack())
        {
            return;
        }

        int aniState = myLeaders[myTroopsIndex].GetAniState();

        if (aniState == Attacker.STATE_NAME_READY)
        {
            myLeaders[myTroopsIndex].SetAttack(1, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK1 && myLeaders[myTroopsIndex].canCombo)
        {
            myLeaders[myTroopsIndex].SetAttack(2, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK2 && myLeaders[myTroopsIndex].canCombo)
        {
            myLeaders[myTroopsIndex].SetAttack(3, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK3 && myLeaders[myTroopsIndex].canCombo)
        {
            myLeaders[myTroopsIndex].SetAttack(4, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK4 && myLeaders[myTroopsIndex].canCombo)
        {
            myLeaders[myTroopsIndex].SetAniAttackType(1);
            myLeaders[myTroopsIndex].SetAttack(5, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK5 && myLeaders[myTroopsIndex].canCombo)
        {
            myLeaders[myTroopsIndex].SetAttack(6, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK6 && myLeaders[myTroopsIndex].canCombo)
        {
            myLeaders[myTroopsIndex].SetAttack(7, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK7 && myLeaders[myTroopsIndex].canCombo)
        {
            myLeaders[myTroopsIndex].SetAttack(8, 0);
        }
        else if (aniState == Attacker.STATE_NAME_ATTACK8 && myLeaders[myTroopsIndex].canCombo)
        {
            myLeaders[myTroopsIndex].SetAniAttackType(0);
            myLeaders[myTroopsIndex].SetAttack(1, 0);
        }
    }

    /// <summary>
    /// Counts the field fight's time from battleStartTime and ends it when battleMaxTime is passed:
    /// the start time is cleared, isBattleEnd set, TIMEOVER chosen and endGameTime armed.
    /// isBattleEnd is set at once, so HP checks and squad changes stop during the second before
    /// UpdateEndGame runs.
    /// </summary>
    private void UpdateTime()
    {
        if (isBattleEnd)
        {
            return;
        }

        // 배치 환경
        if (battleStartTime == 0)
        {
            return;
        }

        elapsedTime = MainController.curTime - battleStartTime;

        if (elapsedTime > battleMaxTime)
        {
            battleStartTime = 0;
            isBattleEnd = true;
            closeType = NGUIGuildWarBattleResult.ECloseType.TIMEOVER;
            endGameTime = MainController.curTime;
        }

        // Both values are truncated first, so with a limit of 180 and 12.7 s elapsed the timer
        // shows 168.
        int remainTime = (int)battleMaxTime - (int)elapsedTime;

        m_kGamePlayScene.UpdateGuildWarTimer(remainTime);
    }

    /// <summary>
    /// Called when an adjutant dies. For this side (control type 24) the next summon is armed if
    /// some are still alive and the count is within adjutantSortieCount, or above it only with free
    /// sortie; for the opponent (27) whenever some are alive. An armed timer is not restarted, and
    /// with no adjutant alive nothing is summoned, which lets GetMyList and GetTargetList offer the
    /// leader as a target. Both cases lower the remaining-troop counter.
    /// </summary>
    public void OnKillAdjutant(Adjutant adjutant)
    {
        int liveCount = 0;
        if (adjutant.nHumanControlType == 24)
        {
            liveCount = CheckLiveAdjutantCount(myAdjutants);
            if (liveCount == 0)
            {

            }
            else if (liveCount <= adjutantSortieCount)
            {
                if (mySummonDelayTime == 0)
                {
                    mySummonDelayTime = MainController.curTime;
                }
            }
            else
            {
                // 출전 갯수  초과로 불가
                if (mySummonDelayTime == 0 && isFreeSortie)
                {
                    mySummonDelayTime = MainController.curTime;
                }
            }

            // Battle Troops Count -1
            m_kGamePlayScene.DecreaseGuildWarPlayerRemainTroopsUI(1, 0);
            m_kGamePlayScene.SetDieAdjutantUI(adjutant.GetAdjutant().strID);
        }
        else if (adjutant.nHumanControlType == 27)
        {
            liveCount = CheckLiveAdjutantCount(otherAdjutants);
            if (liveCount == 0)
            {

            }
            else if (otherSummonDelayTime == 0)
            {
                otherSummonDelayTime = MainController.curTime;
            }

            // Battle Troops Count -1
            m_kGamePlayScene.DecreaseGuildWarPlayerRemainTroopsUI(0, 1);
        }
    }

    /// <summary>
    /// Starts loading one stored adjutant of the current squad into the first free slot, finished
    /// by LoadMyAdjCallback with control type 24. The stored entry with the same uid is marked
    /// bDie, which here means it has been sent out: the summon steps skip such entries and
    /// UpdateCheckHP writes field HP back only to them. The nState and nHP tests read the argument,
    /// so a non-zero nState or zero HP cancels the summon.
    /// </summary>
    public void OnSummonMyAdjutant(stGuildWarAdjutant adjutant)
    {
        int slot = GetEmptySlot(myAdjutants);
        if (slot < 0)
        {
            return;
        }

        GuildWarTroopsInfo troops = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out troops))
        {
            for (int i = 0; i < troops.adjutant.Length; i++)
            {
                stGuildWarAdjutant info = troops.adjutant[i];
                if (string.IsNullOrEmpty(info.strUid))
                {
                    continue;
                }

                if (adjutant.nState != 0)
                {
                    continue;
                }

                if (adjutant.nHP == 0)
                {
                    continue;
                }

                if (adjutant.strUid == info.strUid)
                {
                    myUserInfo.Soldiers[myTroopsIndex].adjutant[i].bDie = true;
        
                    stAdjutant adjutantData;
                    adjutantData = new stAdjutant();
                    adjutantData.strID = adjutant.strUid;
                    adjutantData.strDefaultKey = adjutant.strAdjutantKey;

                    m_kGamePlayScene.InitAdjutant(null, adjutantData, slot, LoadMyAdjCallback, 24);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Opponent counterpart of OnSummonMyAdjutant, finished by LoadVSAdjCallback with control type
    /// 27.
    /// </summary>
    public void OnSummonOtherAdjutant(stGuildWarAdjutant adjutant)
    {
        int slot = GetEmptySlot(otherAdjutants);
        if (slot < 0)
        {
            return;
        }

        GuildWarTroopsInfo troops = null;
        if (otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out troops))
        {
            for (int i = 0; i < troops.adjutant.Length; i++)
            {
                stGuildWarAdjutant info = troops.adjutant[i];
                if (string.IsNullOrEmpty(info.strUid))
                {
                    continue;
                }

                if (adjutant.nState != 0)
                {
                    continue;
                }

                if (adjutant.nHP == 0)
                {
                    continue;
                }

                if (adjutant.strUid == info.strUid)
                {
                    otherUserInfo.Soldiers[otherTroopsIndex].adjutant[i].bDie = true;

                    stAdjutant adjutantData;
                    adjutantData = new stAdjutant();
                    adjutantData.strID = adjutant.strUid;
                    adjutantData.strDefaultKey = adjutant.strAdjutantKey;

                    m_kGamePlayScene.InitAdjutant(null, adjutantData, slot, LoadVSAdjCallback, 27);
                    break;
                }
            }
        }
    }

    private void OnSummonMyLeader()
    {
        DataManager.DebugLog("<color=white>OnSummonMyLeader()</color>");

        LoadMyPlayer();
    }

    private void OnSummonOtherLeader()
    {
        DataManager.DebugLog("<color=white>OnSummonOtherLeader()</color>");

        LoadOtherPlayer();
    }

    /// <summary>
    /// Counts slots holding a unit with HP above 0, whatever its animation; a unit at 0 HP still
    /// dying counts as dead here although GetEmptySlot does not yet free its slot.
    /// </summary>
    protected int CheckLiveAdjutantCount(Adjutant[] adjutants)
    {
        int liveCount = 0;
        for (int i = 0; i < adjutants.Length; i++)
        {
            if (adjutants[i] != null && adjutants[i].GetHP() > 0)
            {
                liveCount++;
            }
        }

        return liveCount;
    }

    private void UpdateSummonDelay()
    {
        UpdateMySummonAdjutantDelay();    // 장수
        UpdateOtherSummonAdjutantDelay(); // 장수
    }

    /// <summary>
    /// One second after mySummonDelayTime is armed, passes the first stored entry of the current
    /// squad that has a uid and has not been sent out to OnSummonMyAdjutant. HP is not checked
    /// here; OnSummonMyAdjutant drops an entry with 0 HP.
    /// </summary>
    private void UpdateMySummonAdjutantDelay()
    {
        if (mySummonDelayTime == 0)
        {
            return;
        }

        if (MainController.curTime < mySummonDelayTime + 1.0f)
        {
            return;
        }

        mySummonDelayTime = 0f;

        GuildWarTroopsInfo troops = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out troops))
        {

            for (int i = 0; i < troops.adjutant.Length; i++)
            {
                stGuildWarAdjutant adjutant = troops.adjutant[i];
                if (string.IsNullOrEmpty(adjutant.strUid) || adjutant.bDie)
                {
                    continue;
                }

                OnSummonMyAdjutant(adjutant);
                break;
            }
        }
    }

    /// <summary>
    /// Opponent counterpart of UpdateMySummonAdjutantDelay.
    /// </summary>
    private void UpdateOtherSummonAdjutantDelay()
    {
        if (otherSummonDelayTime == 0)
        {
            return;
        }

        if (MainController.curTime < otherSummonDelayTime + 1.0f)
        {
            return;
        }

        otherSummonDelayTime = 0f;

        GuildWarTroopsInfo troops = null;
        if (otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out troops))
        {
            for (int i = 0; i < troops.adjutant.Length; i++)
            {
                stGuildWarAdjutant adjutant = troops.adjutant[i];
                if (string.IsNullOrEmpty(adjutant.strUid) || adjutant.bDie)
                {
                    continue;
                }

                OnSummonOtherAdjutant(adjutant);
                break;
            }
        }
    }

    /// <summary>
    /// After the duel, moves the field camera toward the near point and a 32 degree tilt, covering
    /// zoomInSpeed * deltaTime of the remaining gap each frame. After ZoomInDuration it snaps to
    /// both exactly and sets isShowDamage, which lets the front-line follow start.
    /// </summary>
    private void UpdateZoomIn()
    {
        if (zoomInTime == 0f)
        {
            return;
        }

        if (battleCamera != null)
        {
            battleCamera.transform.position = Vector3.Lerp(battleCamera.transform.position, zoomInPosition, Time.deltaTime * zoomInSpeed);

            Quaternion targetRotation = Quaternion.Euler(new Vector3(32f, 0f, 0f));
            battleCamera.transform.rotation = Quaternion.Slerp(battleCamera.transform.rotation, targetRotation, Time.deltaTime * zoomInSpeed);
        }

        if (MainController.curTime > zoomInTime + ZoomInDuration)
        {
            zoomInTime = 0f;
            battleCamera.transform.position = zoomInPosition;
            battleCamera.transform.rotation = Quaternion.Euler(new Vector3(32f, 0f, 0f));
            isShowDamage = true;
        }
    }

    /// <summary>
    /// Each frame of the field fight, unless paused, in a dialog or ending: copies both leaders' HP
    /// into the stored squads, starts a squad change when a leader has no HP and is in its death
    /// state, and updates every HP bar and its screen position. Adjutant HP is written back to the
    /// sent-out stored entry with the same uid, so uploads and later summons see the damage.
    /// </summary>
    private void UpdateCheckHP()
    {
        if (!isBattleStarted)
        {
            return;
        }

        if (m_kGamePlayScene == null)
        {
            return;
        }

        if (m_kGamePlayScene.IsPaused)
        {
            return;
        }

        if (myDialogTime != 0)
        {
            return;
        }

        if (otherDialogTime != 0)
        {
            return;
        }

        if (isBattleEnd)
        {
            return;
        }

        if (endGameTime != 0)
        {
            return;
        }

        if (otherTroopsDieTime != 0)
        {
            return;
        }

        if (myTroopsDieTime != 0)
        {
            return;
        }

        if (myLeaders[myTroopsIndex] != null)
        {
            myUserInfo.Soldiers[myTroopsIndex].main.nHP = myLeaders[myTroopsIndex].nHP;

            if (myLeaders[myTroopsIndex].GetHP() <= 0 && myLeaders[myTroopsIndex].GetAniState() == Attacker.STATE_NAME_DEATH)
            {
                // A leader's death removes the mobs of both sides, not only its own.
                RemoveAllSummonMob();
                myTroopsDieTime = MainController.curTime;
            }
        }

        if (otherLeaders[otherTroopsIndex] != null)
        {
            otherUserInfo.Soldiers[otherTroopsIndex].main.nHP = otherLeaders[otherTroopsIndex].nHP;

            if (otherLeaders[otherTroopsIndex].GetHP() <= 0 && otherLeaders[otherTroopsIndex].GetAniState() == Attacker.STATE_NAME_DEATH)
            {
                RemoveAllSummonMob();
                otherTroopsDieTime = MainController.curTime;
            }
        }

        if ((myLeaderHpBar != null) && myLeaders[myTroopsIndex] != null)
        {
            NGUITools.SetActive(myLeaderHpBar.gameObject, (myLeaders[myTroopsIndex].GetHP() > 0));
            float hpRate = (float)myLeaders[myTroopsIndex].GetHP() / (float)myLeaders[myTroopsIndex].nMaxHP;
            myLeaderHpBar.SetValue(hpRate);
            m_kGamePlayScene.SetMyCommanderHpRate(hpRate);

            Transform headBone = myLeaders[myTroopsIndex].FindBone("Bip01 Head");
            Camera uiCamera = UICamera.cachedCamera;

            if (uiCamera != null && headBone != null)
            {
                // The head bone is projected through the field camera to viewport space and back
                // out through the UI camera; z is flattened and the bar lifted by 0.1.
                Vector3 barPos = uiCamera.ViewportToWorldPoint(battleCamera.WorldToViewportPoint(headBone.position));

                barPos.z = 0;
                barPos.y += 0.1f;
                myLeaderHpBar.transform.position = barPos;
            }

        }

        if ((otherLeaderHpBar != null) && otherLeaders[otherTroopsIndex] != null)
        {
            NGUITools.SetActive(otherLeaderHpBar.gameObject, (otherLeaders[otherTroopsIndex].GetHP() > 0));
            float hpRate = (float)otherLeaders[otherTroopsIndex].GetHP() / (float)otherLeaders[otherTroopsIndex].nMaxHP;
            otherLeaderHpBar.SetValue(hpRate);
            m_kGamePlayScene.SetOtherCommanderHpRate(hpRate);

            Transform headBone = otherLeaders[otherTroopsIndex].FindBone("Bip01 Head");
            Camera uiCamera = UICamera.cachedCamera;

            if (uiCamera != null && headBone != null)
            {
                Vector3 barPos = uiCamera.ViewportToWorldPoint(battleCamera.WorldToViewportPoint(headBone.position));

                barPos.z = 0;
                barPos.y += 0.1f;
                otherLeaderHpBar.transform.position = barPos;
            }

        }

        for (int i = 0; i < myAdjutants.Length; i++)
        {
            if (myAdjutants[i] != null && myAdjutantHpBars[i] != null)
            {
                NGUITools.SetActive(myAdjutantHpBars[i].gameObject, (myAdjutants[i].GetHP() > 0));
                myAdjutantHpBars[i].SetValue((float)myAdjutants[i].GetHP() / (float)myAdjutants[i].nMaxHP);
                Transform headBone = myAdjutants[i].FindBone("Bip01 Head");
                SetHpBarPos(true, i, headBone.position);

                m_kGamePlayScene.UpdateAdjutantHPRate(myAdjutants[i].GetAdjutant().strID, (float)myAdjutants[i].GetHP() / (float)myAdjutants[i].nMaxHP);

                // 저장
                GuildWarTroopsInfo troops = null;
                if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out troops))
                {
                    for (int j = 0; j < troops.adjutant.Length; j++)
                    {
                        if (troops.adjutant[j].strUid == myAdjutants[i].GetAdjutant().strID && troops.adjutant[j].bDie == true)
                        {
                            myUserInfo.Soldiers[myTroopsIndex].adjutant[j].nHP = myAdjutants[i].GetHP();
                            break;
                        }
                    }
                }
            }
        }

        for (int i = 0; i < otherAdjutants.Length; i++)
        {
            if (otherAdjutants[i] != null && otherAdjutantHpBars[i] != null)
            {
                NGUITools.SetActive(otherAdjutantHpBars[i].gameObject, (otherAdjutants[i].GetHP() > 0));
                otherAdjutantHpBars[i].SetValue((float)otherAdjutants[i].GetHP() / (float)otherAdjutants[i].nMaxHP);

                Transform headBone = otherAdjutants[i].FindBone("Bip01 Head");
                SetHpBarPos(false, i, headBone.position);

                // 저장
                GuildWarTroopsInfo troops = null;
                if (otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out troops))
                {
                    for (int j = 0; j < troops.adjutant.Length; j++)
                    {
                        if (troops.adjutant[j].strUid == otherAdjutants[i].GetAdjutant().strID && troops.adjutant[j].bDie == true)
                        {
                            otherUserInfo.Soldiers[otherTroopsIndex].adjutant[j].nHP = otherAdjutants[i].GetHP();
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves one adjutant's bar over a world point with the same projection as the leader bars;
    /// isMine picks which side's bar array is used.
    /// </summary>
    public void SetHpBarPos(bool isMine, int index, Vector3 worldPos)
    {
        Camera uiCamera = UICamera.cachedCamera;
        Vector3 barPos = uiCamera.ViewportToWorldPoint(battleCamera.WorldToViewportPoint(worldPos));

        barPos.z = 0;
        barPos.y += 0.1f;

        if (isMine)
        {
            if (myAdjutantHpBars[index] == null)
            {
                return;
            }
            
            if (index >= myAdjutantHpBars.Length)
            {
                return;
            }

            myAdjutantHpBars[index].transform.position = barPos;
        }
        else
        {
            if (otherAdjutantHpBars[index] == null)
            {
                return;
            }
            
            if (index >= otherAdjutantHpBars.Length)
            {
                return;
            }

            otherAdjutantHpBars[index].transform.position = barPos;
        }
    }

    private void UpdateNextTroops()
    {
        UpdateMyNextTroops();
        UpdateOtherNextTroops();
    }

    /// <summary>
    /// One second after this side's leader fell: destroys its adjutants and their bars, zeroes the
    /// squad's main HP and uploads the current pairing. Counting squads with myTroopsSeq, it ends
    /// the battle after the fifth (MY_TROOPS_ANN) or moves to the next key: if that squad still has
    /// troops, the opponent's survivors and leader go back home and stop and the new leader and
    /// adjutants are loaded; otherwise that squad is marked dead too and the timer armed again, so
    /// it is passed over a second later.
    /// </summary>
    private void UpdateMyNextTroops()
    {
        if (isBattleEnd)
        {
            return;
        }

        if (endGameTime != 0)
        {
            return;
        }

        if (myTroopsDieTime == 0)
        {
            return;
        }

        if (MainController.curTime < myTroopsDieTime + 1.0f)
        {
            return;
        }

        for (int i = 0; i < myAdjutants.Length; i++)
        {
            if (myAdjutants[i] != null)
            {
                UnityEngine.Object.Destroy(myAdjutants[i].gameObject);
            }

            if (myAdjutantHpBars[i] != null)
            {
                UnityEngine.Object.Destroy(myAdjutantHpBars[i].gameObject);
            }
        }

        GuildWarTroopsInfo troops = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out troops))
        {
            myUserInfo.Soldiers[myTroopsIndex].main.nHP = 0;
        }

        GuildWarTroopsInfo myTroops = null;
        GuildWarTroopsInfo otherTroops = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out myTroops) && otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out otherTroops))
        {
            // The upload reports the pairing as it stood when the leader fell, before the index
            // moves on; its answer arms saveDataTime in OnCompletedSaveData.
            MainController.dataMgr.SCV_CalcCorpsLandPCBattle(otherUserInfo.uid, myTroops, otherTroops, new DataManager.HttpCallback(OnCompletedSaveData));
        }
        int nextIndex = myTroopsSeq;
        nextIndex++;

        if (nextIndex >= 5)
        {
            closeType = NGUIGuildWarBattleResult.ECloseType.MY_TROOPS_ANN;
            endGameTime = MainController.curTime;
        }
        else
        {
            myTroopsSeq = nextIndex;

            // When Soldiers lacks the next key, the die timer stays armed, so the next frame
            // repeats these steps with the following number.
            if (myUserInfo.Soldiers.TryGetValue(nextIndex, out troops))
            {
                myTroopsIndex = nextIndex;

                if (troops.GetRemainTroopsCount() > 0)
                {
                    // Living opponent adjutants are warped back to their spawn slots with no
                    // target and no speed, so both lines start again from their home points.
                    for (int i = 0; i < otherAdjutants.Length; i++)
                    {
                        if (otherAdjutants[i] != null && otherAdjutants[i].GetAniState() != Attacker.STATE_NAME_DEATH && otherAdjutants[i].GetHP() > 0)
                        {
                            otherAdjutants[i].DisableNavMesh();
                            otherAdjutants[i].Warp(otherAdjutantPositions[i]);
                            otherAdjutants[i].SetTargetObject(null);
                            otherAdjutants[i].SetTargetSpeed(0);
                        }
                    }

                    if (otherLeaders[otherTroopsIndex] != null)
                    {
                        otherLeaders[otherTroopsIndex].Warp(otherLeaderPosition);
                        otherLeaders[otherTroopsIndex].SetTargetObject(null);
                        otherLeaders[otherTroopsIndex].lastTarget = null;
                        otherLeaders[otherTroopsIndex].SetTargetSpeed(0);
                    }

                    OnMyNextSlotEffect();

                    LoadMyPlayer();
                    InitMyAdjutant();

                    myTroopsDieTime = 0f;

                    if (myUserInfo.Soldiers.TryGetValue(nextIndex, out troops))
                    {
                        string troopsName = DataManager.TEXT(troops.main.strKey);

                        if (!string.IsNullOrEmpty(troops.strTroopsName))
                        {
                            troopsName = troops.strTroopsName; // 사용자 지정 
                        }

                        m_kGamePlayScene.SetBattleTroopsName(string.Format(DataManager.TEXT("{0} Troops"), troopsName));
                    }
                }
                else
                {
                    myUserInfo.Soldiers[nextIndex].main.nHP = 0;
                    myTroopsDieTime = MainController.curTime;
                }
            }
        }
    }

    /// <summary>
    /// Opponent counterpart of UpdateMyNextTroops, ending with ENEMY_TROOPS_ANN; it leaves the
    /// squad name label unchanged.
    /// </summary>
    private void UpdateOtherNextTroops()
    {
        if (isBattleEnd)
        {
            return;
        }

        if (endGameTime != 0)
        {
            return;
        }

        if (otherTroopsDieTime == 0)
        {
            return;
        }

        if (MainController.curTime < otherTroopsDieTime + 1.0f)
        {
            return;
        }

        for (int i = 0; i < otherAdjutants.Length; i++)
        {
            if (otherAdjutants[i] != null)
            {
                UnityEngine.Object.Destroy(otherAdjutants[i].gameObject);
            }

            if (otherAdjutantHpBars[i] != null)
            {
                UnityEngine.Object.Destroy(otherAdjutantHpBars[i].gameObject);
            }
        }

        GuildWarTroopsInfo troops = null;
        if (otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out troops))
        {
            otherUserInfo.Soldiers[otherTroopsIndex].main.nHP = 0;
        }

        GuildWarTroopsInfo myTroops = null;
        GuildWarTroopsInfo otherTroops = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out myTroops) && otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out otherTroops))
        {
            MainController.dataMgr.SCV_CalcCorpsLandPCBattle(otherUserInfo.uid, myTroops, otherTroops, new DataManager.HttpCallback(OnCompletedSaveData));
        }

        int nextIndex = otherTroopsSeq;
        nextIndex++;

        if (nextIndex >= 5)
        {
            closeType = NGUIGuildWarBattleResult.ECloseType.ENEMY_TROOPS_ANN;
            endGameTime = MainController.curTime;
        }
        else
        {
            otherTroopsSeq = nextIndex;

            if (otherUserInfo.Soldiers.TryGetValue(nextIndex, out troops))
            {
                otherTroopsIndex = nextIndex;

                if (troops.GetRemainTroopsCount() > 0)
                {
                    for (int i = 0; i < myAdjutants.Length; i++)
                    {
                        if (myAdjutants[i] != null && myAdjutants[i].GetAniState() != Attacker.STATE_NAME_DEATH && myAdjutants[i].GetHP() > 0)
                        {
                            myAdjutants[i].DisableNavMesh();
                            myAdjutants[i].Warp(myAdjutantPositions[i]);
                            myAdjutants[i].SetTargetObject(null);
                            myAdjutants[i].SetTargetSpeed(0);
                        }
                    }

                    if (myLeaders[myTroopsIndex] != null)
                    {
                        myLeaders[myTroopsIndex].Warp(myLeaderPosition);
                        myLeaders[myTroopsIndex].SetTargetObject(null);
                        myLeaders[myTroopsIndex].lastTarget = null;
                        myLeaders[myTroopsIndex].SetTargetSpeed(0);
                    }

                    OnOtherNextSlotEffect();

                    LoadOtherPlayer();
                    InitOtherAdjutant();

                    otherTroopsDieTime = 0f;
                }
                else
                {
                    otherUserInfo.Soldiers[nextIndex].main.nHP = 0;
                    otherTroopsDieTime = MainController.curTime;
                }
            }
        }
    }

    /// <summary>
    /// Toast shown for 1.5 s when this side's next squad enters.
    /// </summary>
    private void OnMyNextSlotEffect()
    {
        string message = DataManager.TEXT("Change My Troops Message");
        NGUIToast.MakeText(message, 1.5f);
        NGUIToast.Show();
    }

    private void OnOtherNextSlotEffect()
    {
        string message = DataManager.TEXT("Change Other Troops Message");
        NGUIToast.MakeText(message, 1.5f);
        NGUIToast.Show();
    }

    /// <summary>
    /// Uses one potion through the server; blocked while the cool time runs or when no usable
    /// potion exists, and a wait screen covers the call. On success the item counts are refreshed,
    /// a sound plays, the cool time starts and an HP recovery potion heals this side's field units
    /// by its SkillPower percent.
    /// </summary>
    public void UseItem()
    {
        if (potionUseTime != 0)
        {
            return;
        }

        stTroopsPotion potion;
        if (MyGuildWarData.TryGetUsablePotion(out potion) == false)
        {
            return;
        }

        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_UseItem(potion.m_Data.m_Id, new DataManager.HttpCallback( (proxy) =>
        {
            NGUIWaitScreen.End();

            if (proxy.error != null)
            {
                DataManager.DebugLog("<color=red>SCV_UseItem : Cannot Connect to Server</color>");
                return;
            }

            if (proxy.isDone)
            {
                DataManager.DebugLog("SCV_UseItem : " + proxy.text);
                JSONNode packet = JSON.Parse(proxy.text);
                int resultValue = int.Parse(packet["result"]);
                DataManager.DebugLog("nValue : " + resultValue);
                E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultValue;

                if (errorType == E_ERROR_TYPE.SUCCESS)
                {
                    MyGuildWarData.ParseSCV_UpdateTroopItems(packet["updateItems"].AsArray);
                    m_kGamePlayScene.UpdatePotionCount(MyGuildWarData.GetTotalPotionCount());

                    string soundPath = "FX/Skill_FX/Skill_Buff_01";
                    MainController.soundMgr.PlaySoundInResource(soundPath, 1.0f);

                    potionUseTime = MainController.curTime;

                    if (potion.m_Data.SkillID == DataManager.GetStringDefine("EF_CORPS_HP_RECOVERY"))
                    {
                        ApplyPotionEffect_EF_CORPS_HP_RECOVERY(potion.m_Data.SkillPower);
                    }
                }
            }

            // Reached on success and on a failure result code; a connection error returns before
            // it.
            m_kGamePlayScene.ui.guildWarUI.usePotionButton.enabled = true;

        }));
    }

    /// <summary>
    /// Heals every placed adjutant except those with 0 HP in their death state, and the leader if
    /// it has HP, by recoveryRate percent of max HP, capped at max. The rate is truncated to an int
    /// first and the division is integer: 1234 max HP at 15.7 heals 1234 * 15 / 100 = 185.
    /// </summary>
    private void ApplyPotionEffect_EF_CORPS_HP_RECOVERY(float recoveryRate)
    {
        for (int i = 0; i < myAdjutants.Length; i++)
        {
            if (myAdjutants[i] == null)
            {
                continue;
            }

            if (myAdjutants[i].GetHP() == 0 && myAdjutants[i].GetAniState() == Attacker.STATE_NAME_DEATH)
            {
                continue;
            }

            int recoveryHP = (myAdjutants[i].nMaxHP * (int)recoveryRate / 100);
            int newHP = Mathf.Min(myAdjutants[i].nMaxHP, recoveryHP + myAdjutants[i].GetHP());
            // GenDamage gets the negative of the HP actually gained, so a unit already at full HP
            // gets 0.
            myAdjutants[i].GenDamage(-(newHP - myAdjutants[i].GetHP()), false);
            myAdjutants[i].SetHP(newHP);
            myAdjutants[i].HPEffect();
        }

        if (myLeaders[myTroopsIndex] != null && myLeaders[myTroopsIndex].GetHP() != 0)
        {
            int recoveryHP = (myLeaders[myTroopsIndex].nMaxHP * (int)recoveryRate / 100);
            int newHP = Mathf.Min(myLeaders[myTroopsIndex].nMaxHP, recoveryHP + myLeaders[myTroopsIndex].GetHP());
            // The leader gets its HP without the number and effect shown for adjutants.
            myLeaders[myTroopsIndex].SetHP(newHP);
        }
    }

    /// <summary>
    /// Drives the potion cool-time display from 1 toward 0: with a 180 s cool time and 45 s used it
    /// shows 0.75. Once the time is exceeded the display is reset to 0 and UseItem accepts the next
    /// potion.
    /// </summary>
    protected void UpdatePosion()
    {
        if (potionUseTime == 0f)
        {
            return;
        }

        float usedTime = MainController.curTime - potionUseTime;

        if (potionCoolTime != 0)
        {
            m_kGamePlayScene.UpdatePotionCoolTime(1 - (usedTime / potionCoolTime));
        }

        if (usedTime > potionCoolTime)
        {
            potionUseTime = 0f;
            m_kGamePlayScene.UpdatePotionCoolTime(0);
        }
    }

    /// <summary>
    /// One second after endGameTime is armed: hides the controls, marks the battle ended, restores
    /// normal time scale, freezes every adjutant (no target, no speed, no navigation, attack ticks
    /// and sight at 0), kills all mobs and starts the end upload through OnEndPacket.
    /// </summary>
    protected void UpdateEndGame()
    {
        if (endGameTime == 0)
        {
            return;
        }

        if (MainController.curTime < endGameTime + 1.0f)
        {
            return;
        }

        endGameTime = 0f;

        if (m_kGamePlayScene != null)
        {
            m_kGamePlayScene.HideControlUI();
        }
        isBattleEnd = true;

        Time.timeScale = 1.0f;

        for (int i = 0; i < myAdjutants.Length; i++)
        {
            if (myAdjutants[i] == null)
            {
                continue;
            }

            myAdjutants[i].SetTargetObject(null);
            myAdjutants[i].SetTargetSpeed(0);
            myAdjutants[i].DisableNavMesh();
            myAdjutants[i].tickAttack = 0;
            myAdjutants[i].tickSkillAttack = 0;
            myAdjutants[i].AI_Sight = 0;
        }

        for (int i = 0; i < otherAdjutants.Length; i++)
        {
            if (otherAdjutants[i] == null)
            {
                continue;
            }

            otherAdjutants[i].SetTargetObject(null);
            otherAdjutants[i].SetTargetSpeed(0);
            otherAdjutants[i].DisableNavMesh();
            otherAdjutants[i].tickAttack = 0;
            otherAdjutants[i].tickSkillAttack = 0;
            otherAdjutants[i].AI_Sight = 0;
        }

        RemoveAllSummonMob();

        OnEndPacket();
    }

    /// <summary>
    /// Sends the final squad pairing; its answer in OnCompletedCalcBattle asks the server to end
    /// the battle. It is also the retry action of the connection error boxes, so it can run more
    /// than once; the wait screen opened here is closed in OnCompletedBattleEnd.
    /// </summary>
    protected void OnEndPacket()
    {
        endGameTime = 0f;
        isBattleEnd = true;

        saveDataTime = 0f;
        NGUIWaitScreen.Begin(true);

        GuildWarTroopsInfo myTroops = null;
        GuildWarTroopsInfo otherTroops = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out myTroops) && otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out otherTroops))
        {
            MainController.dataMgr.SCV_CalcCorpsLandPCBattle(otherUserInfo.uid, myTroops, otherTroops, new DataManager.HttpCallback(OnCompletedCalcBattle));
        }
    }

    /// <summary>
    /// Win effects after the server confirms the end; the controls are hidden first.
    /// </summary>
    protected void OnWinFX()
    {
        m_kGamePlayScene.HideControlUI();
        m_kGamePlayScene.OnAdjutantPVPWinFx();
    }

    protected void OnLoseFX()
    {
        m_kGamePlayScene.OnAdjutantPVPLose();
    }

    /// <summary>
    /// Three seconds after the end call succeeds, hides the effect panel and opens the result
    /// window with closeType; its confirm runs GuildWarBattleResultConfirm.
    /// </summary>
    protected void UpdateClear()
    {
        if (clearTime == 0)
        {
            return;
        }

        if (MainController.curTime < (clearTime + 3f))
        {
            return;
        }

        clearTime = 0f;
        NGUITools.SetActive(m_kGamePlayScene.ui.EffectPanel.gameObject, false);

        GameObject resultPrefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_GuildWarBattleResult") as GameObject;
        GameObject resultObj = Object.Instantiate(resultPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        NGUIGuildWarBattleResult battleResult = resultObj.GetComponent<NGUIGuildWarBattleResult>();

        if (battleResult != null)
        {
            battleResult.Init(100, 1000, GuildWarBattleResultConfirm, closeType);
        }
    }

    /// <summary>
    /// While the field fight runs after the zoom-in, eases the camera's x toward the front of this
    /// side: the leader's x, replaced by any living adjutant at or right of it, so the rightmost
    /// one wins. The camera then turns toward that unit but keeps the y and z components of its
    /// current rotation quaternion, taking only x and w from the look rotation.
    /// </summary>
    protected void UpdateMainCameraPosition()
    {
        if (isBattleEnd)
        {
            return;
        }

        if (endGameTime != 0)
        {
            return;
        }

        if (!isBattleStarted)
        {
            return;
        }

        // 줌인 회전으로 인한 카메라의 디폴트 상태로 유지
        if (battleCamera == null)
        {
            return;
        }

        if (zoomInTime != 0f)
        {
            return;
        }

        if (!isShowDamage)
        {
            return;
        }

        Vector3 cameraPos = battleCamera.transform.position;
        Vector3 lookPos = Vector3.zero;
        // -100 lies left of every spawn point, so the leader or the first living adjutant replaces
        // it.
        cameraPos.x = -100f;

        if (myLeaders[myTroopsIndex] != null)
        {
            cameraPos.x = myLeaders[myTroopsIndex].transform.position.x;
            lookPos = myLeaders[myTroopsIndex].transform.position;
        }

        // 나는 전선중 최우측 캐릭터의 x위치를 취한다. 
        if (myAdjutants.Length > 0)
        {
            for (int i = 0; i < myAdjutants.Length; i++)
            {
                if (myAdjutants[i] == null)
                {
                    continue;
                }

                if (myAdjutants[i].GetHP() <= 0 && myAdjutants[i].GetAniState() == Attacker.STATE_NAME_DEATH)
                {
                    continue;
                }

                float posX = myAdjutants[i].transform.position.x;
                if (posX >= cameraPos.x)
                {
                    cameraPos.x = posX;
                    lookPos = myAdjutants[i].transform.position;
                }
            }
        }
        else
        {
            for (int i = 0; i < otherAdjutants.Length; i++)
            {
                if (otherAdjutants[i] == null)
                {
                    continue;
                }

                if (otherAdjutants[i].GetHP() <= 0 && otherAdjutants[i].GetAniState() == Attacker.STATE_NAME_DEATH)
                {
                    continue;
                }

                float posX = otherAdjutants[i].transform.position.x;
                if (posX <= cameraPos.x)
                {
                    cameraPos.x = posX;
                    lookPos = myAdjutants[i].transform.position;
                }
            }
        }

        battleCamera.transform.position = Vector3.Lerp(battleCamera.transform.position, cameraPos, Time.deltaTime * 1.0f);

        Quaternion lookRotation = Quaternion.LookRotation(lookPos - battleCamera.transform.position);
        lookRotation.y = battleCamera.transform.rotation.y;
        lookRotation.z = battleCamera.transform.rotation.z;

        battleCamera.transform.rotation = lookRotation;
    }

    /// <summary>
    /// Switches from the field camera to a dialog camera made from the scene's pvpDialogCam prefab
    /// at the rider's animator and aimed at its neck bone; an earlier dialog camera is destroyed
    /// first. A mounted rider plays its versus pose. dialogIndex 0 arms myDialogTime, any other
    /// value otherDialogTime, and one more adjutant per side is sent to the field.
    /// </summary>
    public void SetDialogCam(Player player, int dialogIndex = 0)
    {
        if (player == null)
        {
            return;
        }

        if (battleCamera != null)
        {
            battleCamera.enabled = false;
        }

        if (dialogCamObj != null)
        {
            UnityEngine.Object.Destroy(dialogCamObj);
            dialogCamObj = null;
        }
        
        dialogCamObj = UnityEngine.Object.Instantiate(m_kGamePlayScene.pvpDialogCam, player.anim[0].transform.position, player.anim[0].transform.rotation) as GameObject;
        SmoothLookAtCam lookAtCam = dialogCamObj.GetComponentInChildren<SmoothLookAtCam>();

        Transform neckBone = player.FindBone("Bip01 Neck");
        lookAtCam.target = neckBone;

        if (player.myMount != null)
        {
            player.anim[0].Play(Attacker.STATE_NAME_VERSUS);
        }

        if (dialogIndex == 0)
        {
            myDialogTime = MainController.curTime;
        }
        else
        {
            otherDialogTime = MainController.curTime;
        }

        FirstLoadAdjutant();
    }

    /// <summary>
    /// Five seconds into this side's dialog shot, turns the camera to the opponent's rider and
    /// shows its line. SetDialogCam already arms otherDialogTime and sends adjutants, so this step
    /// sends two per side.
    /// </summary>
    public void UpdatePVPDialog1()
    {
        if (myDialogTime == 0)
        {
            return;
        }

        if (MainController.curTime < myDialogTime + 5.0f)
        {
            return;
        }

        SetDialogCam(otherMountPlayer, 1);
        m_kGamePlayScene.SetPVPDialog(1, otherUserInfo.Nick, otherMountPlayer.stCharData.strKey, string.Empty);

        myDialogTime = 0f;
        otherDialogTime = MainController.curTime;

        FirstLoadAdjutant();
    }

    /// <summary>
    /// Five seconds into the opponent's shot, removes the dialog camera, closes the dialog with
    /// mode 2 and starts the charge through OnMountVSResult. The field camera stays disabled until
    /// UpdateMountRelease.
    /// </summary>
    public void UpdatePVPDialog2()
    {
        if (otherDialogTime == 0)
        {
            return;
        }

        if (MainController.curTime < otherDialogTime + 5.0f)
        {
            return;
        }

        otherDialogTime = 0f;

        if (dialogCamObj != null)
        {
            UnityEngine.Object.Destroy(dialogCamObj);
            dialogCamObj = null;
        }

        m_kGamePlayScene.SetPVPDialog(2, string.Empty, string.Empty, string.Empty);
        OnMountVSResult();
        FirstLoadAdjutant();
    }

    public void UpdatePVPDialog()
    {
        UpdatePVPDialog1();
        UpdatePVPDialog2();
    }

    /// <summary>
    /// Checked each frame after StartBattle until both mounts and both riders with their animators
    /// exist; then seats each rider on its mount once, stops the mounts' navigation and the riders'
    /// run animation, dims both rims to 85 percent of the default and opens this side's dialog
    /// shot. Clearing startDialogTime makes this run only once.
    /// </summary>
    public void UpdatePVPStartDialog()
    {
        if (startDialogTime == 0)
        {
            return;
        }

        if (myMount != null && otherMount != null && myMountPlayer != null && myMountPlayer.anim != null && myMountPlayer.anim[0] != null && otherMountPlayer != null && otherMountPlayer.anim != null && otherMountPlayer.anim[0] != null)
        {
            isMountDialog = true;

            if (myMountPlayer.myMount == null)
            {
                myMountPlayer.SetMount(myMount);
                // Only seating this side's rider hides the control UI.
                m_kGamePlayScene.HideControlUI();
            }

            if (otherMountPlayer.myMount == null)
            {
                otherMountPlayer.SetMount(otherMount);
            }

            myMount.termRide = 1000;
            otherMount.termRide = 1000;

            // 말 NavMeshAgent 중지
            if (myMount.navMeshAgent != null)
            {
                myMount.DisableNavMesh();
            }

            if (otherMount.navMeshAgent != null)
            {
                otherMount.DisableNavMesh();
            }

            if (myMountPlayer.anim[0] != null)
            {
                myMountPlayer.anim[0].SetFloat("Speed", 0);
            }

            if (otherMountPlayer.anim[0] != null)
            {
                otherMountPlayer.anim[0].SetFloat("Speed", 0);
            }

            myMountPlayer.colRim = SceneState.DEFAULT_RIM_COLOR * 0.85f;
            myMountPlayer.SetRim(myMountPlayer.colRim);

            otherMountPlayer.colRim = SceneState.DEFAULT_RIM_COLOR * 0.85f;
            otherMountPlayer.SetRim(otherMountPlayer.colRim);

            startDialogTime = 0f;

            SetDialogCam(myMountPlayer, 0);
            m_kGamePlayScene.SetPVPDialog(1, myUserInfo.Nick, myMountPlayer.stCharData.strKey, string.Empty);
        }
    }

    /// <summary>
    /// 1.2 s after the versus clip starts, switches the scene to slow motion at SlowMotionRate and
    /// clears the dialog message.
    /// </summary>
    private void UpdateVSSlow()
    {
        if (vsSlowTime == 0)
        {
            return;
        }

        if (MainController.curTime < vsSlowTime + 1.2f)
        {
            return;
        }
        
        m_kGamePlayScene.SetSlowMotion(SlowMotionRate);

        vsSlowTime = 0f;

        m_kGamePlayScene.SetPVPDialogMessage(string.Empty);
    }

    /// <summary>
    /// VSMountTerm seconds into the charge, restores normal animator speed on both riders, plays
    /// the horse-camera versus clip on those still mounted and arms the slow-motion step.
    /// </summary>
    private void UpdateVSMount()
    {
        if (vsMountTime == 0)
        {
            return;
        }

        float term = MainController.curTime - vsMountTime;

        if (term > VSMountTerm)
        {
            DataManager.DebugLog("Term : " + term);

            if (myMountPlayer != null)
            {
                myMountPlayer.anim[0].speed = 1f;
            }

            if (myMountPlayer != null && myMountPlayer.myMount != null)
            {
                myMountPlayer.anim[0].Play(Attacker.ANINAME_HorseCamMountVS);
            }

            if (otherMountPlayer.anim[0] != null)
            {
                otherMountPlayer.anim[0].speed = 1f;
            }

            if (otherMountPlayer.myMount != null && otherMountPlayer.anim[0] != null)
            {
                otherMountPlayer.anim[0].Play(Attacker.ANINAME_HorseCamMountVS);
            }

            vsSlowTime = MainController.curTime;
            vsMountTime = 0f;
        }
    }

    /// <summary>
    /// Starts the charge: the mounts ride, the riders' animators resume, the horse camera plays its
    /// defense clip and the dialog switches to mode 0.
    /// </summary>
    protected void OnMountVSResult()
    {
        vsMountTime = MainController.curTime;

        Vector3 myTarget = myMountPosition;
        Vector3 otherTarget = otherMountPosition;

        // Each mount's goal is -0.3 times its start x, so this side rides from -61 to 18.3 and the
        // opponent from 61 to -18.3, passing each other near the center.
        myTarget.x = myMountPosition.x * -0.3f;
        otherTarget.x = otherMountPosition.x * -0.3f;

        myMount.MoveStart2(myTarget);
        otherMount.MoveStart2(otherTarget);

        // 멈췄던 애니메이션 재개

        if (myMountPlayer.anim[0] != null)
        {
            myMountPlayer.anim[0].SetFloat("Speed", 1);
        }

        if (otherMountPlayer.anim[0] != null)
        {
            otherMountPlayer.anim[0].SetFloat("Speed", 1);
        }

        if (horseCam != null)
        {
            horseCam.gameObject.SetActive(true);
            horseCam.animation.Play("HorseCam@Defense");
        }

        m_kGamePlayScene.SetPVPDialog(0, string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Spawns the mount named by the item list's EF_MOUNT effect at position under the scene,
    /// facing +x when x is below 0 and -x otherwise, then refreshes the scene's mount list and ids
    /// and plays a sound. Returns false with mount null when the effect is 0 or the mount data is
    /// missing.
    /// </summary>
    public bool OnItemSummonMount(stItemList itemList, Vector3 position, out Mount mount)
    {
        mount = null;

        int mountIndex = (int)DataManager.GetItemEffect(itemList, "EF_MOUNT");
        if (mountIndex == 0)
        {
            DataManager.DebugLog("<color=lime>nMountIndex : 0</color>");
            return false;
        }

        stMount mountData;
        if (DataManager.GetMountData(mountIndex, out mountData) == false)
        {
            DataManager.DebugLog("<color=lime>Can't get Mount Info</color>");
            return false;
        }

        string mountPath = "Mob/Mount/" + mountData.m_ModelName;
        Mount mountPrefab = MainController.dataMgr.LoadMount(mountPath);
        Quaternion rotation;

        if (position.x < 0)
        {
            rotation = Quaternion.Euler(0f, 90f, 0f);
        }
        else
        {
            rotation = Quaternion.Euler(0f, -90f, 0f);
        }
        mount = Mount.Instantiate(mountPrefab, position, rotation) as Mount;
        mount.transform.parent = m_kGamePlayScene.transform;
        mount.nMountIndex = mountIndex;

        m_kGamePlayScene.mounts = m_kGamePlayScene.GetComponentsInChildren<Mount>();
        m_kGamePlayScene.InitMountID();

        string soundPath = "FX/InGAME/Get_Jing";
        MainController.soundMgr.PlaySoundInResource(soundPath, 1.0f);

        return true;
    }

    /// <summary>
    /// Impact effect on the ground at x 0, z 1021, destroyed after 5 s.
    /// </summary>
    protected void HitEffect()
    {
        GameObject fxPrefab = MainController.dataMgr.LoadFXObj("fx_pvphorse_hit");
        Vector3 position = Vector3.zero;

        position.z = 1021f;
        position.y = m_kGamePlayScene.GetHeight(position);

        GameObject fxObj = Object.Instantiate(fxPrefab, position, Quaternion.identity) as GameObject;
        UnityEngine.Object.Destroy(fxObj, 5f);
    }

    /// <summary>
    /// Effect for one duel strike, chosen by the last round: a won round hits the opponent's rider,
    /// a lost one this side's rider, and a draw plays the draw effect at z 1024, 4.5 up, midway
    /// between the mounts placed by InitMountBattle.
    /// </summary>
    protected void MountHitEffect()
    {
        string fxName = "corpswar_blow_hit_fx";

        if (rpsResult == 2)
        {
            fxName = "corpswar_blow_draw_fx";
        }

        GameObject fxPrefab = MainController.dataMgr.LoadFXObj(fxName);
        Vector3 position = Vector3.zero;
        if (rpsResult == 1)
        {
            position = otherMountPlayer.transform.position;
        }
        else if (rpsResult == 0)
        {
            position = myMountPlayer.transform.position;
        }
        else
        {
            position.z = 1024f;
            position.y = 4.5f;
        }

        GameObject fxObj = Object.Instantiate(fxPrefab, position, Quaternion.identity) as GameObject;
        UnityEngine.Object.Destroy(fxObj, 2f);

        MainController.soundMgr.PlaySoundInResource("pc_1000066", 1f);
    }

    /// <summary>
    /// Called when the charging riders meet: plays the impact and swaps the dialog flag for the
    /// battle flag. Only the first call, while no fade exists, fades the screen to white over 2 s
    /// and sends one adjutant per side; every call restarts the 2 s wait before UpdateMountBattle
    /// builds the duel.
    /// </summary>
    public void OnHitEvent(Human human)
    {
        DataManager.DebugLog("OnHitEvent");

        HitEffect();

        isMountDialog = false;

        isMountBattle = true;
        
        if (fadeScene == null)
        {
            GameObject fadePrefab = MainController.dataMgr.LoadNGUIPrefab("PRF_SceneFade") as GameObject;
            if (fadePrefab != null)
            {
                GameObject fadeObj = Object.Instantiate(fadePrefab) as GameObject;
                fadeScene = fadeObj.GetComponent<FadeScene>();
                fadeScene.duration = 2f;
                fadeScene.fadeColor = Color.white;
                fadeScene.Init(FadeScene.eType.FADEOUT);
                fadeScene.Action();
            }

            FirstLoadAdjutant();
        }

        mountBattleTime = MainController.curTime;
    }

    /// <summary>
    /// Reacts to a strike by the given rider: control type 23 is this side's rider striking, so the
    /// opponent's rider reacts, and 26 the reverse. A struck rider whose duel HP is 0 or below is
    /// knocked down with camera clip 2 and starts the slide timer; otherwise it plays its wound
    /// clip. The duel UI then gets both HP ratios, so 70 of 100 shows 0.7.
    /// </summary>
    protected void OnMountBattleDamagedAni(Human human)
    {
        if (human.nHumanControlType == 23)
        {
            if (otherBlowHP <= 0)
            {
                if (horseCam != null)
                {
                    horseCam.animation.Play(rightCamAnims[2]);
                }
                
                otherMountPlayer.DoMountBattleKnockDown();
                knockDownTime = MainController.curTime;
            }
            else
            {
                // 피격 애니메이션
                if (otherMountPlayer.anim[0] != null)
                {
                    otherMountPlayer.anim[0].Play(Attacker.STATE_NAME_WOUND);
                }
            }
        }
        else if (human.nHumanControlType == 26)
        {
            if (myBlowHP <= 0)
            {
                if (horseCam != null)
                {
                    horseCam.animation.Play(leftCamAnims[2]);
                }
 
                myMountPlayer.DoMountBattleKnockDown();
                knockDownTime = MainController.curTime;
            }
            else
            {
                // 피격 애니메이션
                if (myMountPlayer.anim[0] != null)
                {
                    myMountPlayer.anim[0].Play(Attacker.STATE_NAME_WOUND);
                }
            }
        }

        float myHPRate = (float)myBlowHP / (float)myMaxBlowHP;
        float otherHPRate = (float)otherBlowHP / (float)otherMaxBlowHP;

        if (pvpUI != null)
        {
            pvpUI.SetPlayerHPValue(myHPRate, otherHPRate);
        }
    }

    /// <summary>
    /// Hook for one strike in the duel: effect and sound first, then the struck rider's reaction.
    /// </summary>
    public void OnMountHitEvent(Human human)
    {
        DataManager.DebugLog("OnMountHitEvent");

        MountHitEffect();

        OnMountBattleDamagedAni(human);
    }

    /// <summary>
    /// Two seconds after the first hit, builds the duel scene and sends one more adjutant per side.
    /// </summary>
    protected void UpdateMountBattle()
    {
        if (mountBattleTime == 0)
        {
            return;
        }

        if (MainController.curTime < mountBattleTime + 2.0f)
        {
            return;
        }

        mountBattleTime = 0f;   
        isMountBattle = true;

        InitMountBattle();
        FirstLoadAdjutant();
    }

    /// <summary>
    /// Creates the duel UI with both riders' character data in command selection mode and arms the
    /// three-second automatic start.
    /// </summary>
    protected void LoadMountBattleUI()
    {
        GameObject uiPrefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_GuildWarBattle_PVP") as GameObject;
        GameObject uiObj = Object.Instantiate(uiPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        if (uiObj != null)
        {
            pvpUI = uiObj.GetComponent<NGUIGuildWarBattlePVP>();
            pvpUI.InitPVPInfo(myMountPlayer.stCharData, otherMountPlayer.stCharData, m_kGamePlayScene);
            pvpUI.SetMode(NGUIGuildWarBattlePVP.eMode.SELECT_COMMAND);
            autoSettingTime = MainController.curTime;
        }
    }

    /// <summary>
    /// Turns the charge into the side-by-side duel: clears the round results, sets both riders'
    /// control types, puts the mounts at x 0 with z 1021 and 1027 facing the same way, starts the
    /// scrolling background at 1.5 times and the mounts' run at 1.65 times speed, plays the first
    /// horse-camera clip with a fade-in and arms the UI timer.
    /// </summary>
    protected void InitMountBattle()
    {
        for (int i = 0; i < roundResults.Length; i++)
        {
            roundResults[i] = -1;
        }

        MainController.soundMgr.PlaySoundInResource("FX/UI/UI_PvPEnter_01", 1f);

        myMountPlayer.nHumanControlType = 23;
        otherMountPlayer.nHumanControlType = 26;

        // Negating the x scale mirrors the opponent's rider so it faces this side's rider across
        // the lane.
        otherMountPlayer.transform.localScale = new Vector3(-otherMountPlayer.transform.localScale.x, otherMountPlayer.transform.localScale.y, otherMountPlayer.transform.localScale.z);

        myMount.transform.position = new Vector3(0f, 0f, 1021f);
        otherMount.transform.position = new Vector3(0f, 0f, 1027f);

        myMount.transform.rotation = otherMount.transform.rotation;

        if (bgLoop != null)
        {
            Animator bgAnimator = bgLoop.GetComponent<Animator>();
            if (bgAnimator != null)
            {
                bgAnimator.enabled = true;
                bgAnimator.speed = 1.5f;
            }
        }

        if (myMountPlayer != null) // 말타서
        {
            myMountPlayer.anim[0].speed = 1f;
        }

        if (myMountPlayer.anim[0] != null) // Idle
        {
            myMountPlayer.anim[0].Play(Attacker.STATE_NAME_READY);
        }

        if (otherMountPlayer != null) // 말타서
        {
            otherMountPlayer.anim[0].speed = 1f;
        }

        if (otherMountPlayer.anim[0] != null) // Idle
        {
            otherMountPlayer.anim[0].Play(Attacker.STATE_NAME_READY);
        }

        myMount.Anim.SetFloat("Speed", 1);
        myMount.Anim.speed = 1.65f;
        otherMount.Anim.SetFloat("Speed", 1);
        otherMount.Anim.speed = 1.65f;

        SetMountBattleCamera();

        showUITime = MainController.curTime;
    }

    /// <summary>
    /// 2.5 s after the duel scene is built, loads the duel UI.
    /// </summary>
    private void UpdateMountBattleShowUI()
    {
        if (showUITime == 0)
        {
            return;
        }

        if (MainController.curTime < showUITime + 2.5f)
        {
            return;
        }

        showUITime = 0;

        LoadMountBattleUI();
    }

    /// <summary>
    /// Takes the command list chosen in the duel UI and plays the first round one second later; the
    /// list needs an entry for every round that will be played, up to five.
    /// </summary>
    public void OnMountBattleStart(List<NGUIGuildWarBattlePVP.eCommandType> commands)
    {
        commandList = commands;

        if (pvpUI != null)
        {
            pvpUI.SetMode(NGUIGuildWarBattlePVP.eMode.BATTLE);
        }

        mountStartTime = MainController.curTime;
    }

    /// <summary>
    /// Plays round roundIndex with the chosen command: PIERCE is choice 0, COUNTER 1 and RIDING 2.
    /// </summary>
    protected void UpdateMountBattleStart()
    {
        if (mountStartTime == 0)
        {
            return;
        }

        if (MainController.curTime < mountStartTime + 1.0f)
        {
            return;
        }

        mountStartTime = 0f;

        if (pvpUI != null)
        {
            pvpUI.SetMode(NGUIGuildWarBattlePVP.eMode.BATTLE);
        }

        NGUIGuildWarBattlePVP.eCommandType command = commandList[roundIndex];

        if (command == NGUIGuildWarBattlePVP.eCommandType.RIDING)
        {
            OnRPS(2);
        }
        else if (command == NGUIGuildWarBattlePVP.eCommandType.PIERCE)
        {
            OnRPS(0);
        }
        else if (command == NGUIGuildWarBattlePVP.eCommandType.COUNTER)
        {
            OnRPS(1);
        }
    }

    /// <summary>
    /// Fires the first time it runs after UpdateMountBattleAni arms it, since it waits only until
    /// curTime reaches the stamp itself; the two-second pause is in UpdateMountBattleAni. Advances
    /// the UI's round and plays the next command.
    /// </summary>
    protected void UpdateMountBattleWait()
    {
        if (mountWaitTime == 0)
        {
            return;
        }

        if (MainController.curTime < mountWaitTime)
        {
            return;
        }

        mountWaitTime = 0;

        if (pvpUI != null)
        {
            pvpUI.NextRound();
        }

        NGUIGuildWarBattlePVP.eCommandType command = commandList[roundIndex];

        if (command == NGUIGuildWarBattlePVP.eCommandType.RIDING)
        {
            OnRPS(2);
        }
        else if (command == NGUIGuildWarBattlePVP.eCommandType.PIERCE)
        {
            OnRPS(0);
        }
        else if (command == NGUIGuildWarBattlePVP.eCommandType.COUNTER)
        {
            OnRPS(1);
        }
    }

    /// <summary>
    /// Plays one duel round with this side's choice against a random one; Random.Range(0, 3) gives
    /// 0, 1 or 2. Records the result, advances roundIndex and arms the two-second animation wait.
    /// </summary>
    protected void OnRPS(int myChoice)
    {
        if (roundIndex >= 5)
        {
            return;
        }

        int otherChoice = UnityEngine.Random.Range(0, 3);

        int result = -1;

        // Equal choices draw; 0 beats 2, 1 beats 0 and 2 beats 1, so result 1 means this side won
        // and 0 that it lost. Example: this side 2 against 1 gives 1.
        if (myChoice == otherChoice)
        {
            result = 2;
        }
        else if (myChoice == 0)
        {
            if (otherChoice == 1)
            {
                result = 0;
            }
            else if (otherChoice == 2)
            {
                result = 1;
            }
        }
        else if (myChoice == 1)
        {
            if (otherChoice == 2)
            {
                result = 0;
            }
            else if (otherChoice == 0)
            {
                result = 1;
            }
        }
        else if (myChoice == 2)
        {
            if (otherChoice == 1)
            {
                result = 1;
            }
            else if (otherChoice == 0)
            {
                result = 0;
            }
        }

        rpsResult = result;

        // Each striker's damage uses its own streak as it was before this round.
        int myDamage = CalculatorMountBattleDamage(myMountPlayer.GetATT(), otherMountPlayer.GetDEF(), myChoice, otherChoice, myWinStreak);
        int enemyDamage = CalculatorMountBattleDamage(otherMountPlayer.GetATT(), myMountPlayer.GetDEF(), otherChoice, myChoice, otherWinStreak);

        // Both damages are computed every round, but only the loser's pool drops, and on a draw
        // both do.
        if (result == 1)
        {
            otherBlowHP = otherBlowHP - myDamage;
        }
        else if (result == 0)
        {
            myBlowHP = myBlowHP - enemyDamage;
        }
        else
        {
            myBlowHP = myBlowHP - enemyDamage;
            otherBlowHP = otherBlowHP - myDamage;
        }

        switch (result)
        {
            case 1:
                OnMountRPSWIn(myChoice);
                break;
            case 0:
                OnMountRPSLose(myChoice);
                break;
            case 2:
                OnMountRPSDraw(myChoice);
                break;
        }
 
        DataManager.DebugLog("<color=red> myDamage : " + myDamage + " enemyDamage : " + enemyDamage + " </color>");

        roundResults[roundIndex] = result;
        roundIndex++;
        DataManager.DebugLog(string.Format("1합 [{0}], 2합 [{1}], 3합 [{2}], 4합 [{3}], 5합 [{4}]", roundResults[0], roundResults[1], roundResults[2], roundResults[3], roundResults[4]));
        mountAniTime = MainController.curTime;
    }

    /// <summary>
    /// A won round extends this side's streak, resets the opponent's, plays left clip 0 or 1 (the
    /// int range excludes its upper bound) and this side's strike clip for the choice.
    /// </summary>
    protected void OnMountRPSWIn(int choice)
    {
        DataManager.DebugLog("<color=blue>OnMountRPSWIn</color>");

        myWinStreak++;
        otherWinStreak = 0;

        int camIndex = UnityEngine.Random.Range(0, leftCamAnims.Length - 1);

        if (horseCam != null)
        {
            horseCam.animation.Play(leftCamAnims[camIndex]);
        }

        if (choice == 0) // RPS_ROCK
        {
            if (myMountPlayer.anim[0] != null)
            {
                myMountPlayer.anim[0].Play(Attacker.STATE_NAME_STRIKE1);
            }
        }
        else if (choice == 1) // RPS_PAPER
        {
            if (myMountPlayer.anim[0] != null)
            {
                myMountPlayer.anim[0].Play(Attacker.STATE_NAME_STRIKE2);
            }
        }
        else if (choice == 2) // RPS_SCISSORS
        {
            if (myMountPlayer.anim[0] != null)
            {
                myMountPlayer.anim[0].Play(Attacker.STATE_NAME_STRIKE3);
            }
        }
    }

    /// <summary>
    /// A lost round extends the opponent's streak, resets this side's, plays right clip 0 or 1 and
    /// the opponent's strike clip picked by this side's choice.
    /// </summary>
    protected void OnMountRPSLose(int choice)
    {
        DataManager.DebugLog("<color=red>OnMountRPSLose</color>");

        myWinStreak = 0;
        otherWinStreak++;

        int camIndex = UnityEngine.Random.Range(0, rightCamAnims.Length - 1);

        if (horseCam != null)
        {
            horseCam.animation.Play(rightCamAnims[camIndex]);
        }

        if (choice == 0) // RPS_ROCK
        {
            if (otherMountPlayer.anim[0] != null)
            {
                otherMountPlayer.anim[0].Play(Attacker.STATE_NAME_STRIKE1);
            }
        }
        else if (choice == 1) // RPS_PAPER
        {
            if (otherMountPlayer.anim[0] != null)
            {
                otherMountPlayer.anim[0].Play(Attacker.STATE_NAME_STRIKE2);
            }
        }
        else if (choice == 2) // RPS_SCISSORS
        {
            if (otherMountPlayer.anim[0] != null)
            {
                otherMountPlayer.anim[0].Play(Attacker.STATE_NAME_STRIKE3);
            }
        }
    }

    /// <summary>
    /// A draw resets both streaks, plays left clip 0 or 1, and both riders strike with the clip for
    /// this side's choice.
    /// </summary>
    protected void OnMountRPSDraw(int choice)
    {
        DataManager.DebugLog("<color=white>OnMountRPSDraw</color>");

        myWinStreak = 0;
        otherWinStreak = 0;

        int camIndex = UnityEngine.Random.Range(0, leftCamAnims.Length - 1);

        if (horseCam != null)
        {
            horseCam.animation.Play(leftCamAnims[camIndex]);
        }

        if (choice == 0) // RPS_ROCK
        {
            if (otherMountPlayer.anim[0] != null)
            {
                otherMountPlayer.anim[0].Play(Attacker.STATE_NAME_STRIKE1);
            }

            if (myMountPlayer.anim[0] != null)
            {
                myMountPlayer.anim[0].Play(Attacker.STATE_NAME_STRIKE1);
            }
        }
        else if (choice == 1) // RPS_PAPER
        {
            if (otherMountPlayer.anim[0] != null)
            {
                otherMountPlayer.anim[0].Play(Attacker.STATE_NAME_STRIKE2);
            }

            if (myMountPlayer.anim[0] != null)
            {
                myMountPlayer.anim[0].Play(Attacker.STATE_NAME_STRIKE2);
            }
        }
        else if (choice == 2) // RPS_SCISSORS
        {
            if (otherMountPlayer.anim[0] != null)
            {
                otherMountPlayer.anim[0].Play(Attacker.STATE_NAME_STRIKE3);
            }

            if (myMountPlayer.anim[0] != null)
            {
                myMountPlayer.anim[0].Play(Attacker.STATE_NAME_STRIKE3);
            }
        }
    }

    /// <summary>
    /// Two seconds after a round: riders with duel HP left go back to ready, the UI gets the
    /// round's result, and then either the result step is armed or, when rounds remain and both
    /// pools are positive, the next round is, with one more adjutant per side sent.
    /// </summary>
    protected void UpdateMountBattleAni()
    {
        if (mountAniTime == 0)
        {
            return;
        }

        if (MainController.curTime < mountAniTime + 2.0f)
        {
            return;
        }

        mountAniTime = 0f;

        // Reset Normal Anim
        if (myBlowHP > 0)
        {
            if (myMountPlayer != null)
            {
                myMountPlayer.anim[0].speed = 1f;
            }

            if (myMountPlayer.anim[0] != null)
            {
                myMountPlayer.anim[0].Play(Attacker.STATE_NAME_READY);
            }
        }

        if (otherBlowHP > 0)
        {
            if (otherMountPlayer != null)
            {
                otherMountPlayer.anim[0].speed = 1f;
            }

            if (otherMountPlayer.anim[0] != null)
            {
                otherMountPlayer.anim[0].Play(Attacker.STATE_NAME_READY);
            }
        }

        NGUIGuildWarBattlePVP.eRoundResult enResult = NGUIGuildWarBattlePVP.eRoundResult.LOSE;

        if (roundResults[roundIndex - 1] == 1)
        {
            enResult = NGUIGuildWarBattlePVP.eRoundResult.WIN;
        }
        else if (roundResults[roundIndex - 1] == 0)
        {
            enResult = NGUIGuildWarBattlePVP.eRoundResult.LOSE;
        }
        else
        {
            enResult = NGUIGuildWarBattlePVP.eRoundResult.DRAW;
        }

        if (pvpUI != null)
        {
            pvpUI.AddRoundResult(enResult);
        }

        // Five rounds played or a pool at 0 or below ends the duel.
        if (roundIndex >= 5)
        {
            mountResultTime = MainController.curTime;
        }
        else if (myBlowHP <= 0 || otherBlowHP <= 0)
        {
            mountResultTime = MainController.curTime;
        }
        else
        {
            mountWaitTime = MainController.curTime;
            FirstLoadAdjutant();
        }
    }

    /// <summary>
    /// While the knock-down timer runs, moves each rider no longer on its mount along +x by 0.25
    /// times the background speed every frame, so 0.375 units per frame at 1.5 times; the timer
    /// clears after ZoomInDuration.
    /// </summary>
    protected void UpdateMountBattleKnockDown()
    {
        if (knockDownTime == 0)
        {
            return;
        }

        Animator bgAnimator = null;
        if (bgLoop != null)
        {
            bgAnimator = bgLoop.GetComponent<Animator>();
        }

        float bgSpeed = 1.0f;

        if (bgAnimator != null)
        {
            bgSpeed = bgAnimator.speed;
        }

        float moveX = 0.25f * bgSpeed;

        if (myMountPlayer != null && myMountPlayer.myMount == null)
        {
            myMountPlayer.transform.Translate(new Vector3(moveX, 0f, 0f), Space.World);
        }

        if (otherMountPlayer != null && otherMountPlayer.myMount == null)
        {
            otherMountPlayer.transform.Translate(new Vector3(moveX, 0f, 0f), Space.World);
        }

        if (MainController.curTime < knockDownTime + ZoomInDuration)
        {
            return;
        }

        knockDownTime = 0;
    }

    /// <summary>
    /// Decides the duel by the two pools: the higher pool wins, and a win for this side sets the
    /// CorpsBattleBlowBuff ATT and DEF percentages for its later adjutants; equal pools draw. The
    /// buff is set only when the duel UI exists. Then arms the release.
    /// </summary>
    protected void UpdateMountBattleResult()
    {
        if (mountResultTime == 0)
        {
            return;
        }

        if (MainController.curTime < mountResultTime)
        {
            return;
        }

        mountResultTime = 0f;

        if (pvpUI != null)
        {
            pvpUI.SetMode(NGUIGuildWarBattlePVP.eMode.RESULT);
        }

        if (myBlowHP > otherBlowHP)
        {
            if (pvpUI != null)
            {
                pvpUI.ShowFinalWinFX();
                List<int> buffValues = DataManager.GetETC<int>("CorpsWar", "CorpsBattleBlowBuff");
                adjutantAttRate = buffValues[0];
                adjutantDefRate = buffValues[1];
                string resultLabel = string.Format(DataManager.TEXT("All Adjutant Buff {0} Att, {1} Def up"), adjutantAttRate, adjutantDefRate);

                pvpUI.SetFinalResultLabel(resultLabel);
            }
        }
        else if (myBlowHP < otherBlowHP)
        {
            if (pvpUI != null)
            {
                pvpUI.ShowFinalLoseFX();
            }
        }
        else
        {
            if (pvpUI != null)
            {
                pvpUI.ShowFinalDrawFX();
            }
        }

        mountReleaseTime = MainController.curTime;
    }

    protected void SetMountBattleCamera()
    {
        if (horseCam != null)
        {
            horseCam.animation.Play(leftCamAnims[0]);
        }

        if (fadeScene != null)
        {
            fadeScene.type = FadeScene.eType.FADEIN;
            fadeScene.duration = 1f;
            fadeScene.Action();
            UnityEngine.Object.Destroy(fadeScene.gameObject, 3f);
        }
    }

    /// <summary>
    /// Duel damage for one striker. The rate list of the striker's choice is indexed by the
    /// opponent's choice; a positive streak adds CorpsBattleBlowVictories[streak - 1] as a whole
    /// number to the rate fraction. The result is floor(attack * c0 * (rate / 100 + bonus) / d),
    /// with c0 to c2 from CorpsBattleBlowCalculate and d = defense - c1 while positive, else c2.
    /// </summary>
    protected int CalculatorMountBattleDamage(int attack, int defense, int myChoice, int otherChoice, int winStreak)
    {
        int damage = 0;
        List<int> rockRates = DataManager.GetETC<int>("CorpsWar", "CorpsWarBlowRock");
        List<int> paperRates = DataManager.GetETC<int>("CorpsWar", "CorpsWarBlowPaper");
        List<int> scissorsRates = DataManager.GetETC<int>("CorpsWar", "CorpsWarBlowScissors");
        List<int> calcValues = DataManager.GetETC<int>("CorpsWar", "CorpsBattleBlowCalculate");

        int choiceRate = 0;

        if (myChoice == 2)
        {
            if (otherChoice == 1)
            {
                choiceRate = scissorsRates[1];
            }
            else if (otherChoice == 0)
            {
                choiceRate = scissorsRates[0];
            }
            else if (otherChoice == 2)
            {
                choiceRate = scissorsRates[2];
            }
        }
        else if (myChoice == 0)
        {
            if (otherChoice == 1)
            {
                choiceRate = rockRates[1];
            }
            else if (otherChoice == 0)
            {
                choiceRate = rockRates[0];
            }
            else if (otherChoice == 2)
            {
                choiceRate = rockRates[2];
            }
        }
        else if (myChoice == 1)
        {
            if (otherChoice == 1)
            {
                choiceRate = paperRates[1];
            }
            else if (otherChoice == 0)
            {
                choiceRate = paperRates[0];
            }
            else if (otherChoice == 2)
            {
                choiceRate = paperRates[2];
            }
        }

        int streakBonus = 0;
        if (winStreak > 0)
        {
            List<int> victoryBonuses = DataManager.GetETC<int>("CorpsWar", "CorpsBattleBlowVictories");
            // With at most five rounds and the streak read before the round updates it, a streak
            // of 4 at index 3 is the highest read.
            streakBonus = victoryBonuses[winStreak - 1];
        }

        // Example: attack 200, defense 150, c = [2, 50, 10], rate 120, no streak gives 400 * 1.2 /
        // 100 = 4.8, so 4; a bonus of 1 makes it 8.8, so 8; with defense 40, 40 - 50 is negative
        // and d is 10, giving 48.
        if ((defense - calcValues[1]) <= 0)
        {
            damage = Mathf.FloorToInt((attack * calcValues[0] * (((float)choiceRate / 100.0f) + streakBonus)) / (calcValues[2]));
        }
        else
        {
            damage = Mathf.FloorToInt((attack * calcValues[0] * (((float)choiceRate / 100.0f) + streakBonus)) / (defense - calcValues[1]));
        }

        return damage;
    }

    /// <summary>
    /// mountReleaseDelay seconds after the result: clears both duel flags and the ping timer,
    /// destroys the duel UI, riders, mounts and horse camera, ends the duel scene, enables the
    /// field camera and starts the zoom-in and the battle clock. Field UI and isBattleStarted come
    /// last, which turns on the AI and summon chaining.
    /// </summary>
    protected void UpdateMountRelease()
    {
        if (mountReleaseTime == 0)
        {
            return;
        }

        if (MainController.curTime < (mountReleaseTime + mountReleaseDelay))
        {
            return;
        }

        mountReleaseTime = 0f;

        isMountDialog = false;

        isMountBattle = false;

        pingTime = 0f; // 핑체크 타이머 초기화

        NGUITools.SetActive(m_kGamePlayScene.ui.EffectPanel.gameObject, false);

        if (pvpUI != null)
        {
            Object.Destroy(pvpUI.gameObject);
        }

        if (myMountPlayer != null)
        {
            myMountPlayer.ReleaseMount();
            Object.Destroy(myMountPlayer.gameObject);
        }

        if (otherMountPlayer != null)
        {
            otherMountPlayer.ReleaseMount();
            Object.Destroy(otherMountPlayer.gameObject);
        }

        if (myMount != null)
        {
            Object.Destroy(myMount.gameObject);
        }

        if (otherMount != null)
        {
            Object.Destroy(otherMount.gameObject);
        }

        if (horseCam != null)
        {
            Object.Destroy(horseCam);
            horseCam = null;
        }

        m_kGamePlayScene.EndMountScene();

        m_kGamePlayScene.playerCamera.enabled = false;

        battleCamera.enabled = true;

        m_kGamePlayScene.ShowControlUI();

        zoomInTime = MainController.curTime;

        battleStartTime = MainController.curTime;

        // A side whose current squad has no troops left goes straight into its squad change;
        // otherwise its leader and adjutants are loaded.
        GuildWarTroopsInfo myTroops = null;
        if (myUserInfo.Soldiers.TryGetValue(myTroopsIndex, out myTroops))
        {
            if (myTroops.GetRemainTroopsCount() == 0)
            {
                myTroopsDieTime = MainController.curTime;
            }
            else
            {
                LoadMyPlayer();
                InitMyAdjutant();
            }
        }
        GuildWarTroopsInfo otherTroops = null;
        if (otherUserInfo.Soldiers.TryGetValue(otherTroopsIndex, out otherTroops))
        {
            if (otherTroops.GetRemainTroopsCount() == 0)
            {
                otherTroopsDieTime = MainController.curTime;
            }
            else
            {
                LoadOtherPlayer();
                InitOtherAdjutant();
            }
        }

        // The UI is filled after both squads are loaded, so it shows their counts and names.
        InitUI();
        
        isBattleStarted = true;
        saveDataTime = MainController.curTime;
    }

    /// <summary>
    /// Answer to the end-battle call. A connection error offers a retry of the whole end sequence
    /// from OnEndPacket; a failure code shows a network error box. On success both squads are
    /// re-read, all adjutant bars hidden and the result window armed.
    /// </summary>
    protected void OnCompletedBattleEnd(WWWProxy proxy)
    {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>OnCompletedBattleEnd : Cannot Connect to Server</color>");
            RetryConnectMessageBox(new EventDelegate(OnEndPacket));
            return;
        }

        if (proxy.isDone == true)
        {
            DataManager.DebugLog("OnCompletedBattleEnd : " + proxy.text);

            // 메시지 처리

            JSONNode packet = JSON.Parse(proxy.text);

            int resultValue = int.Parse(packet["result"]);

            DataManager.DebugLog("nValue : " + resultValue);

            E_ERROR_TYPE errorType = ((E_ERROR_TYPE)resultValue);

            if (errorType == E_ERROR_TYPE.SUCCESS)
            {
                int warResult = -1;
                // warResult codes match the WarResult constants: 1 shows the win effects, 0 the
                // lose effects, and draw (2) and retreat (3) show none.
                if (packet["warResult"] != null)
                {
                    warResult = packet["warResult"].AsInt;
                }

                if (warResult == 1) // 이겼을 때
                {
                    OnWinFX();
                }
                else if (warResult == 0) // 졌을 때
                {
                    OnLoseFX();
                }
                else if (warResult == 2) // 비겼을 때
                {

                }
                else if (warResult == 3) // 자진해서 퇴각
                {

                }

                // myPlatoon and otherPlatoon replace the locally tracked squads with the server's
                // state when present.
                JSONNode myPlatoon = packet["myPlatoon"];

                if (myPlatoon != null)
                {
                    myUserInfo.Parse(myPlatoon);
                }
                
                JSONNode otherPlatoon = packet["otherPlatoon"];

                if (otherPlatoon != null)
                {
                    otherUserInfo.Parse(otherPlatoon);
                }

                for (int i = 0; i < myAdjutantHpBars.Length; i++)
                {
                    if (myAdjutantHpBars[i] == null)
                    {
                        continue;
                    }

                    NGUITools.SetActive(myAdjutantHpBars[i].gameObject, false);
                }

                for (int i = 0; i < otherAdjutantHpBars.Length; i++)
                {
                    if (otherAdjutantHpBars[i] == null)
                    {
                        continue;
                    }

                    NGUITools.SetActive(otherAdjutantHpBars[i].gameObject, false);
                }

                clearTime = MainController.curTime;
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
            }
        }
    }

    /// <summary>
    /// Error box without a close button; onRetry is the only event registered on it.
    /// </summary>
    public void RetryConnectMessageBox(EventDelegate onRetry)
    {
        string title = DataManager.TEXT("Error");
        string detailView = DataManager.TEXT("Disconnect server. retry connect.");

        NGUIMessageBox messgae = NGUIMessageBox.CreateMessageBox(title, detailView, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
        messgae.EnableCloseButton(false);
        messgae.waitTimeByMilliseconds = 60000;
        messgae.registerEvent(null, null, onRetry);
    }

    /// <summary>
    /// Error box without a close button whose only event changes scene.
    /// </summary>
    public void LostConnectMessageBox()
    {        
        string title = DataManager.TEXT("Error");
        string detailView = DataManager.TEXT("The connection to the server was disconnected.");

        NGUIMessageBox messgae = NGUIMessageBox.CreateMessageBox(title, detailView, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
        messgae.EnableCloseButton(false);
        messgae.waitTimeByMilliseconds = 60000;
        messgae.registerEvent(null, null, new EventDelegate(delegate()
        {
            // 시작
            MainController.Instance.OnChangeScene(3, 0);
        }));
    }

    /// <summary>
    /// Leaves the battle with a scene change once the result is confirmed or the final calculation
    /// fails.
    /// </summary>
    protected void GuildWarBattleResultConfirm()
    {
        MainController.Instance.OnChangeScene(3, -701);
    }

    /// <summary>
    /// Ends the battle at the player's request; UpdateEndGame runs one second later and
    /// OnCompletedCalcBattle sends the retreat flag.
    /// </summary>
    public void RetreatGuildWar()
    {
        closeType = NGUIGuildWarBattleResult.ECloseType.RETREAT;
        endGameTime = MainController.curTime;
    }

    /// <summary>
    /// Answer to the keep-alive call; a connection error opens the lost-connection box and arms no
    /// further ping.
    /// </summary>
    void OnCompletedPing(WWWProxy proxy)
    {
        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>UpdatePing : Cannot Connect to Server</color>");
            LostConnectMessageBox();

            return;
        }

        if (proxy.isDone == true)
        {
            DataManager.DebugLog("UpdatePing : " + proxy.text);

            // 메시지 처리
            JSONNode packet = JSON.Parse(proxy.text);
            int resultValue = int.Parse(packet["result"]);
            DataManager.DebugLog("nValue : " + resultValue);
            E_ERROR_TYPE errorType = ((E_ERROR_TYPE)resultValue);

            if (errorType == E_ERROR_TYPE.SUCCESS)
            {
                
            }
        }

        // The next ping is armed only outside both duel phases; UpdateMountRelease clears the
        // timer as the field fight begins.
        if (isMountDialog == false && isMountBattle == false)
            pingTime = MainController.curTime;
    }
    
    /// <summary>
    /// Answer to the final squad upload from OnEndPacket. On success it sends the end-battle call,
    /// flagged as retreat when closeType is RETREAT; a connection error offers the retry, and a
    /// failure code shows an error box whose close leaves the battle.
    /// </summary>
    void OnCompletedCalcBattle(WWWProxy proxy)
    {
        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>SCV_CalcCorpsLandPCBattle : Cannot Connect to Server</color>");
            RetryConnectMessageBox(new EventDelegate(OnEndPacket));

            return;
        }

        if (proxy.isDone == true)
        {
            // 메시지 처리
            DataManager.DebugLog("SCV_CalcCorpsLandPCBattle : " + proxy.text);

            JSONNode packet = JSON.Parse(proxy.text);

            int resultValue = int.Parse(packet["result"]);

            DataManager.DebugLog("nValue : " + resultValue);

            E_ERROR_TYPE errorType = ((E_ERROR_TYPE)resultValue);

            if (errorType == E_ERROR_TYPE.SUCCESS)
            {
                bool isRetreat = false;
                if (closeType == NGUIGuildWarBattleResult.ECloseType.RETREAT)
                {
                    isRetreat = true;
                }

                MainController.dataMgr.SCV_EndCorpsLandBattle(otherUserInfo.uid, isRetreat, new DataManager.HttpCallback(OnCompletedBattleEnd));
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(errorType, new EventDelegate(GuildWarBattleResultConfirm));
            }
        }
    }
}
