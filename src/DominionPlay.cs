/*
 * Runs a dominion battle on the client. It turns the attacker's dominion adjutants into stat
 * bonuses for the dominion's mobs, and when a defender is summoned it reloads into a PVP stage
 * where our selected heroes fight the target user's heroes one slot at a time. The PVP setup is a
 * chain of server callbacks (defender effects, then target generals), after which Update polls
 * timer fields holding the MainController.curTime at which a step was scheduled, with 0 meaning
 * idle. The timed steps run in order: start dialog, second dialog, mounted charge, slow motion,
 * clash, dismount and slot change. mySlot and vsSlot index each side's current hero, and slot
 * changes, HP changes and the battle's start and end are sent to the target user as tab-separated
 * BattleEntrust messages. Outside PVP, a fallen hero is replaced by the next one, who rides in on
 * a summoned mount.
 */
using System;
using UnityEngine;
using SimpleJSON;
using System.Linq;
using Object = UnityEngine.Object;

public class DominionPlay
{
    protected const int STEP_WAIT = 0;
    protected const int STEP_START = 1;
    protected const int STEP_RUNNING = 2;

    /// <summary>
    /// Assigned to each local adjutant's dialogOffset in LoadMyAdjCallback; opposing adjutants get
    /// the same 200 as a literal in LoadVSAdjCallback.
    /// </summary>
    protected const float DIALOG_OFFSET = 200f;
    protected const int SKILL1 = 0;               // First type of Skill
    protected const int SKILL2 = 1;               // Second type of Skill
    protected const int SKILL3 = 2;               // Third type of Skill
    protected const int ATTACK1 = 3;              // First type of common attack
    protected const int ATTACK2 = 4;              // Second type of common attack
    protected const float WARNING_LIMIT = 2.0f;
    /// <summary>
    /// Static, so the chosen mount scene name is shared by every instance and outlives a single
    /// battle; it starts as MOUNT_SCENE_00, while SetMountDominion plays MOUNT_SCENE_02 directly.
    /// </summary>
    public static string currentMountScene = MOUNT_SCENE_00;
    public const string MOUNT_SCENE_00 = "MountScene00";
    public const string MOUNT_SCENE_02 = "MountScene02";
    /// <summary>
    /// Seconds each PVP dialog stays up: UpdatePVPDialog1 and UpdatePVPDialog2 each wait this long
    /// after their stamp before moving on.
    /// </summary>
    protected const float PVP_START = 5f;
    /// <summary>
    /// Seconds from OnMountVSResult until UpdateVSMount starts the charge run.
    /// </summary>
    protected const float MOUNT_SCENE_START = 1.8f;
    /// <summary>
    /// Seconds after the charge run starts before UpdateVSSlow turns on slow motion.
    /// </summary>
    protected const float MOUNT_SCENE_DRAMA_DELAY = 1.2f;
    /// <summary>
    /// Seconds after a non-PVP rider is seated before UpdateDominionRideEnd closes the mount scene.
    /// </summary>
    protected const float MOUNT_SCENE_SLOW_DELAY = 2f;
    protected const float MOUNT_SCENE_TERM = 4f;
    protected const float DIALOG_TERM = 3f;
    /// <summary>
    /// Summed base stats of the assigned dominion adjutants, built up by SetDominionPlayInfo;
    /// ConvertDominionMob turns their square roots into percentage boosts. They are only added to,
    /// so a second SetDominionPlayInfo call on the same instance adds onto the first.
    /// </summary>
    protected int leadership = 0;
    protected int strength = 0;
    protected int intelligence = 0;
    protected int politics = 0;
    protected GamePlayScene gameScene = null;
    /// <summary>
    /// Resolved character slot for each selected hero, in selection order; its length is the number
    /// of heroes our side can bring, which bounds mySlot.
    /// </summary>
    protected int[] charSlots = null;
    protected int mySlot = 0;
    /// <summary>
    /// Mounts used for the PVP charge; OnMountVSSlot replaces the mount of a side that brings in a
    /// new hero.
    /// </summary>
    protected Mount mountMine = null;
    protected Mount mountOther = null;
    /// <summary>
    /// Non-PVP replacement mount and the hero it carries; in PVP ridePlayer also names who speaks
    /// first in the start dialog.
    /// </summary>
    protected Mount rideMount = null;
    protected Player ridePlayer = null;
    protected Player dialogPlayer = null;
    /// <summary>
    /// Stamp for the start dialog. Like the other time stamps here, it holds MainController.curTime
    /// when its step was scheduled and 0 when nothing is pending; each Update step checks for 0
    /// first and clears its own stamp once it has run.
    /// </summary>
    protected float startDialogTime = 0f;
    protected Player targetPlayer = null;
    /// <summary>
    /// Set when a non-PVP replacement mount is summoned; UpdateDominionRideMount retries each frame
    /// until rider and mount are ready, then moves the timing into rideEndTime.
    /// </summary>
    protected float rideMountTime = 0f;
    protected float rideEndTime = 0f;
    /// <summary>
    /// Our heroes by slot, sized in Init to the selected hero count and filled one slot at a time
    /// as heroes come in; earlier slots are destroyed and nulled when the next hero replaces them.
    /// </summary>
    public Player[] myPlayers;
    /// <summary>
    /// Last use time and cooldown per skill for the AI opponent, indexed by SKILL1 to SKILL3;
    /// GenVSPlayer fills the cooldowns and CheckSkill reads both. A use time of 0 makes a skill
    /// ready once curTime passes its cooldown.
    /// </summary>
    protected float[] skillUseTime = new float[4];
    protected float[] skillCoolTime = new float[4];
    protected int dominionIndex = 0;
    /// <summary>
    /// Adjutants assigned to the dominion by fixed role index: SetDominionPlayInfo reads index 0
    /// for all four stats, 1 for strength, 2 for politics, 3 for intelligence and 4 for leadership,
    /// and ConvertDominionMob pairs index i with the dominion's general key i.
    /// </summary>
    protected stAdjutant[] dominionAdjutants = null;
    /// <summary>
    /// Barrack level per mob attack type as chosen in ConvertDominionMob: 0 for generals replaced
    /// by adjutants, 1 for melee mobs and 2 for bow or gun mobs.
    /// </summary>
    protected int[] barrackLevels = null;
    protected stDominionData dominionData;
    protected stStage stageInfo;
    /// <summary>
    /// Percentage bonuses summed from every assigned adjutant's dominion effects;
    /// UpdateStatByBarrack applies them after the barrack scaling.
    /// </summary>
    protected float addAP = 0f;
    protected float addDP = 0f;
    protected float addHP = 0f;
    /// <summary>
    /// Extra barrack levels from adjutant effects; UpdateStatByBarrack adds the long-distance bonus
    /// only for barrack 2.
    /// </summary>
    protected int soldierLevelUp = 0;
    protected int longDistanceLevelUp = 0;
    public bool isPVP = false;
    /// <summary>
    /// Skill the AI opponent tries next; CheckSkill cycles it 0, 1, 2, 0 and advances it only after
    /// a skill has actually been played.
    /// </summary>
    protected int nextSkill = SKILL1;
    public Player[] vsPlayers;
    /// <summary>
    /// Both names expose the same opponent array; assigning through either replaces vsPlayers.
    /// </summary>
    public Player[] m_OtherPlayer { get { return vsPlayers; } set { vsPlayers = value; } }
    public Player[] AlivePlayer { get { return vsPlayers; } set { vsPlayers = value; } }
    /// <summary>
    /// Opposing adjutants by [opponent slot, adjutant slot 0 or 1]; vsAdjutantInfos holds the
    /// parsed data they are spawned from.
    /// </summary>
    public Adjutant[,] vsAdjutants;
    /// <summary>
    /// Mobs summoned on the opposing side; TargetGeneralsCallback allocates 20 slots and
    /// SummonOtherMob drops a summon when all are taken.
    /// </summary>
    public Enemy[] vsMobs;
    protected stCharacter[] vsChars;
    protected stAdjutant[,] vsAdjutantInfos;
    /// <summary>
    /// Index of the opponent hero now fighting, into vsPlayers, vsChars and the first dimension of
    /// the adjutant arrays.
    /// </summary>
    public int vsSlot = 0;
    public int myIndex { get { return mySlot; } }
    public bool isStart = false;                  // set once StartDominion has run
    public bool battleOn { get { return isStart; } set { isStart = value; } }
    // The battle runs on this client once started: hits, range attacks and the mobs' target
    // search are resolved here only then.
    public bool IsFlag { get { return isStart; } set { isStart = value; } }
    public bool bIsMaster { get { return isStart; } set { isStart = value; } }
    public bool bAttack { get { return isStart; } set { isStart = value; } }
    public bool bTest { get { return isStart; } set { isStart = value; } }
    /// <summary>The yellow-turban effect: non-boss mobs take a random side's model.</summary>
    public bool bRandomConfront { get { return hasHwangEffect; } set { hasHwangEffect = value; } }
    /// <summary>The player surrendered the dominion battle, and the battle is the boss battle; no
    /// producer sets them yet.</summary>
    public bool bSurrender;
    public bool bBossBattle;
    /// <summary>Leaving now loses: the boss battle is on.</summary>
    public bool m_bIsLoseState { get { return bBossBattle; } set { bBossBattle = value; } }
    /// <summary>
    /// Defender dominion bonuses parsed in SummonDefencerCallback and applied to the opponent that
    /// GenVSPlayer creates.
    /// </summary>
    protected int vsAddATT = 0;
    protected int vsAddDEF = 0;
    protected int vsAddSkill = 0;
    protected int vsAddHP = 0;
    protected int myCharCount = 0;                 // Count of my other characters
    protected int mySelectedCount = 0;             // Selected count of my other characters
    protected int vsCharCount;                     // Count of enemy other characters
    protected int vsSelectedCount;                 // Selected count of enemy other characters
    public bool hasHwangEffect;
    /// <summary>
    /// Cached nearest mob for the direction arrow; UpdateDirArrow searches again only while this is
    /// null.
    /// </summary>
    protected Human nearMob;
    protected GameObject dirArrow = null;
    protected Renderer[] dirArrowRenderers;
    protected UIController loadingUI = null;
    /// <summary>
    /// Dialog close-up camera; SetDialogCam destroys the previous one before creating another, so
    /// at most one exists.
    /// </summary>
    protected GameObject dialogCam = null;
    /// <summary>
    /// Stamps for the first and second dialog, set by SetDialogCam with type 0 and type 1.
    /// </summary>
    protected float dialogTime1 = 0f;
    protected float dialogTime2 = 0f;
    /// <summary>
    /// Stamps for the charge run and for the slow motion that follows it.
    /// </summary>
    protected float vsMountTime = 0f;
    protected float vsSlowTime = 0f;
    public bool isMountRunning = false;
    public float mountReleaseTime = 0f;
    // The names Player's hit event reads them under: the mount charge is running (the next hit is
    // the mount clash), and a clash was resolved and the release is pending (further hits drop).
    public bool bReceivedSetupPlayer { get { return isMountRunning; } set { isMountRunning = value; } }
    public float tickDelayHitEvent { get { return mountReleaseTime; } set { mountReleaseTime = value; } }
    /// <summary>
    /// Seconds UpdateMountRelease waits after a clash; OnHitEvent sets it to 4 and shortens it to 2
    /// on a draw.
    /// </summary>
    protected float mountReleaseTerm = 4f;
    /// <summary>
    /// Positions each side's hero is warped back to between rounds, computed in OnMountVSResult
    /// from the mounts' charge targets.
    /// </summary>
    protected Vector3 myStartPos;
    protected Vector3 vsStartPos;
    protected GameObject myFX = null;
    protected GameObject vsFX = null;
    /// <summary>
    /// Outcome of the last clash as read by OnHitEvent and OnMountVSSlot: 0 keeps both heroes, 1
    /// brings in the opponent's next hero, -1 brings in our next hero, and OnHitEvent knocks our
    /// hero down on 2.
    /// </summary>
    protected int vsResult = 0;
    /// <summary>
    /// Key given to SummonDefencer and sent with the defender-effect request once the PVP stage has
    /// loaded.
    /// </summary>
    protected string defencerKey = string.Empty;
    /// <summary>
    /// Camera found in the PVP stage by name; hidden until the charge, then destroyed after the
    /// first dismount or when a side runs out of heroes.
    /// </summary>
    protected GameObject horseCam;
    /// <summary>
    /// Stamps for pending hero switches, set when a hero dies in PVP and handled three seconds
    /// later.
    /// </summary>
    protected float myNextSlotTime = 0f;
    protected float otherNextSlotTime = 0f;
    /// <summary>
    /// Enables the pulsing red rim on the opposing side; UpdateMountRelease sets it at the first
    /// dismount.
    /// </summary>
    protected bool rimEnabled = false;
    /// <summary>
    /// Field initializers run once at construction, so these hold the target's nickname and the
    /// default dialog as they were then; later changes to either source are not picked up.
    /// </summary>
    private string vsUserName = DominionLootingScene.targetInfo.nickName;
    private string vsDialog = DataManager._strDefaultPlayerDialog;
    public DominionPlay()
    {

    }

    public virtual void Init(GamePlayScene scene)
    {
        // Only sizes myPlayers here; StartDominion and later slot changes fill the entries, so
        // this must run before them.
        gameScene = scene;
        myPlayers = new Player[DataManager.GetSelectedPlayerCount()];
    }

    public void SetCamera()
    {
        stStage _StageInfo = DataManager.GetStageInfo(MainController.m_nLoadingStageID);
        // Only stages with a positive camera mode move the follow camera, placing it 8 units above
        // the stage start: a start of (10, 2, 5) puts it at (10, 10, 5).
        if (_StageInfo.cameraMode > 0 )
        {
            gameScene.followCamera.transform.position = new Vector3(_StageInfo.fStartX, _StageInfo.fStartY + 8f, _StageInfo.fStartZ);
        }
    }

    public void StartDominion()
    {
        // Registers the scene's player as our first hero and marks the battle started, which turns
        // on everything that reads isStart or its aliases.
        myPlayers[mySlot] = gameScene.player;
        isStart = true;
    }

    public void SetDominionPlayInfo(int index, stAdjutant[] adjutants, int[] barracks)
    {
        // Stores the dominion setup, sets its episode and stage, turns the adjutants into mob
        // bonuses and base stats, and finally notifies the target user of the attack.
        // dominionAdjutants needs at least five entries, since roles are read by fixed index.
        dominionIndex = index;
        dominionAdjutants = adjutants;
        barrackLevels = barracks;
        if (!DataManager.GetDominionData(dominionIndex, out dominionData))
        {
            DataManager.DebugLogError("Can't get Donimion : " + dominionIndex);
            return;
        }
        DataManager.SetEpisode(DataManager.CurrentCharacterData.strNation, 0, dominionData.episode);

        stageInfo = DataManager.GetStageInfo(dominionData.stageNum);

        // Effects from every filled adjutant slot are summed whatever its role index, and empty
        // keys mark unassigned slots. Example: two adjutants with EF_DOMINION_AP 5 and 10 give
        // addAP 15, which is +15 % attack on barrack-scaled mobs.
        for (int i = 0; i < dominionAdjutants.Length; i++)
        {
            if (string.IsNullOrEmpty(dominionAdjutants[i].strDefaultKey)) continue;

            addAP += dominionAdjutants[i].GetEffect("EF_DOMINION_AP");
            addDP += dominionAdjutants[i].GetEffect("EF_DOMINION_DP");
            addHP += dominionAdjutants[i].GetEffect("EF_DOMINION_HP");

            longDistanceLevelUp += (int)dominionAdjutants[i].GetEffect("EF_DOMINION_LONGDISTANCE_SOLDIER");
            soldierLevelUp += (int)dominionAdjutants[i].GetEffect("EF_DOMINION_SOLDIER_LEVEL_UP");

            // One adjutant with a non-zero EF_DOMINION_HWANG effect is enough; this method only
            // ever sets the flag.
            if (dominionAdjutants[i].GetEffect("EF_DOMINION_HWANG") != 0)
            {
                hasHwangEffect = true;
            }
        }

        // Builds charSlots before the stat lookups below, so the hero list is ready even if one of
        // them returns early.
        SetDominionChar();

        stAdjutantData _AdjInfo;
        // Role-based stats: slot 0 adds all four stats, then slots 4, 1, 3 and 2 add only
        // leadership, strength, intelligence and politics. Each adds the adjutant's own totals
        // plus the data table's value for its level. A failed lookup returns, skipping the later
        // roles and the attack notice.
        if (string.IsNullOrEmpty(dominionAdjutants[0].strDefaultKey) == false)
        {
            if (DataManager.GetAdjutantData(dominionAdjutants[0].strDefaultKey, out _AdjInfo) == false)
            {
                DataManager.DebugLog("<color=lime>Can't find adjutant : " + dominionAdjutants[0].strDefaultKey + "</color>");
                return;
            }
            leadership += (int)dominionAdjutants[0].iTotalLDS;
            leadership += (int)_AdjInfo.GetFinalLDS((int)dominionAdjutants[0].iLv);
            strength += (int)dominionAdjutants[0].iTotalFOR;
            strength += (int)_AdjInfo.GetFinalSTR((int)dominionAdjutants[0].iLv);
            intelligence += (int)dominionAdjutants[0].iTotalINT;
            intelligence += (int)_AdjInfo.GetFinalINT((int)dominionAdjutants[0].iLv);
            politics += (int)dominionAdjutants[0].iTotalPOL;
            politics += (int)_AdjInfo.GetFinalPOL((int)dominionAdjutants[0].iLv);
        }

        if (string.IsNullOrEmpty(dominionAdjutants[4].strDefaultKey) == false)
        {
            if (DataManager.GetAdjutantData(dominionAdjutants[4].strDefaultKey, out _AdjInfo) == false)
            {
                DataManager.DebugLog("<color=lime>Can't find adjutant : " + dominionAdjutants[4].strDefaultKey + "</color>");
                return;
            }
            leadership += (int)dominionAdjutants[4].iTotalLDS;
            leadership += (int)_AdjInfo.GetFinalLDS((int)dominionAdjutants[4].iLv);
        }

        if (string.IsNullOrEmpty(dominionAdjutants[1].strDefaultKey) == false)
        {
            if (DataManager.GetAdjutantData(dominionAdjutants[1].strDefaultKey, out _AdjInfo) == false)
            {
                DataManager.DebugLog("<color=lime>Can't find adjutant : " + dominionAdjutants[1].strDefaultKey + "</color>");
                return;
            }
            strength += (int)dominionAdjutants[1].iTotalFOR;
            strength += (int)_AdjInfo.GetFinalSTR((int)dominionAdjutants[1].iLv);
        }

        if (string.IsNullOrEmpty(dominionAdjutants[3].strDefaultKey) == false)
        {
            if (DataManager.GetAdjutantData(dominionAdjutants[3].strDefaultKey, out _AdjInfo) == false)
            {
                DataManager.DebugLog("<color=lime>Can't find adjutant : " + dominionAdjutants[3].strDefaultKey + "</color>");
                return;
            }
            intelligence += (int)dominionAdjutants[3].iTotalINT;
            intelligence += (int)_AdjInfo.GetFinalINT((int)dominionAdjutants[3].iLv);
        }

        if (string.IsNullOrEmpty(dominionAdjutants[2].strDefaultKey) == false)
        {
            if (DataManager.GetAdjutantData(dominionAdjutants[2].strDefaultKey, out _AdjInfo) == false)
            {
                DataManager.DebugLog("<color=lime>Can't find adjutant : " + dominionAdjutants[2].strDefaultKey + "</color>");
                return;
            }
            politics += (int)dominionAdjutants[2].iTotalPOL;
            politics += (int)_AdjInfo.GetFinalPOL((int)dominionAdjutants[2].iLv);
        }

        // Only a real target user is notified, and not during tutorial step (13, 6).
        if (string.IsNullOrEmpty(DominionLootingScene.targetInfo.userKey) == false)
        {
            if (Singleton<TutorialUIManager>.Instance.IsTutorial(13, 6))
            {
                return;
            }

            // Tells the target over chat which dominion and land are under attack; the push
            // message follows.
            MainController.dataMgr.CHAT_AttackDominion(DominionLootingScene.targetInfo.userKey, DominionLootingScene.targetInfo.dominionKey, DataManager.attackLandIndex);

            string title = DataManager.TEXT("The Hero's Way");
            string msg = string.Empty;
            string notimsg = string.Empty;
            string realmName = string.Empty;

            // The nickname is wrapped in a font tag whose color is picked from the first letter of
            // the target's user key; white is only the starting value.
            realmName = "<font color=#ffffff>";

            if (string.IsNullOrEmpty(DominionLootingScene.targetInfo.userKey) == false)
            {
                if (DominionLootingScene.targetInfo.userKey[0] == 'N')
                {
                    realmName = "<font color=#1eC800>";
                }
                else if (DominionLootingScene.targetInfo.userKey[0] == 'G')
                {
                    realmName = "<font color=#eeb211>";
                }
                else
                {
                    realmName = "<font color=#ffe400>";
                }
            }

            realmName += DominionLootingScene.targetInfo.nickName;
            realmName += "</font>";

            stDominionLandData dominionLandData;
            // An unknown land still sends both messages, with an empty land name.
            if (DataManager.GetDominionLandData(DataManager.attackLandIndex, out dominionLandData))
            {
                msg += string.Format(DataManager.TEXT("{0}. {1} Castle is under attack."), realmName, DataManager.TEXT(dominionLandData.landName));
                notimsg += string.Format(DataManager.TEXT("{0} Dominion Attack"), DataManager.TEXT(dominionLandData.landName));
            }
            else
            {
                msg += string.Format(DataManager.TEXT("{0}. {1} Castle is under attack."), realmName, string.Empty);
                notimsg += string.Format(DataManager.TEXT("{0} Dominion Attack"), string.Empty);
            }
            // The reply is only logged by SendPushMessageCallback.
            MainController.dataMgr.SCV_SendPushMessage(title, msg, notimsg, string.Empty, string.Empty, DominionLootingScene.targetInfo.userKey, SendPushMessageCallback);

        }
    }

    public stMobData UpdateStatByBarrack(stMobData mob, int barrack)
    {
        // Scales a mob by its barrack level, then by the adjutants' percentage bonuses. The
        // effective level is the barrack level plus soldierLevelUp, plus longDistanceLevelUp for
        // barrack 2, and the first level adds nothing. Example: barrack level 3, soldierLevelUp 1
        // and Barracks_AP 10 give levelValue 3 and attack ×1.3; addAP 20 then multiplies by 1.2.
        // An out-of-range barrack or an effective level below 1 returns the mob unchanged, without
        // the adjutant bonuses.
        JSONNode data = DataManager.etcData["Dominion"];

        if (barrack >= 0 && barrack < barrackLevels.Length)
        {
            int level = soldierLevelUp;
            if (barrack == 2) level += longDistanceLevelUp;
            
            int level2 = barrackLevels[barrack] + level;
            if (level2 >= 1)
            {
                int levelValue = level2 - 1;

                // Each step casts back to int, so fractions are dropped after every
                // multiplication.
                mob.attack = (int)(mob.attack * (1.0f + levelValue * int.Parse((string)(data["Barracks_AP"])) / 100.0f));
                mob.defense = (int)(mob.defense * (1.0f + levelValue * int.Parse((string)(data["Barracks_DP"])) / 100.0f));
                mob.MaxHP = (int)(mob.MaxHP * (1.0f + levelValue * int.Parse((string)(data["Barracks_HP"])) / 100.0f));

                mob.attack = (int)(mob.attack * (1.0f + addAP * 0.01f));
                mob.defense = (int)(mob.defense * (1.0f + addDP * 0.01f));
                mob.MaxHP = (int)(mob.MaxHP * (1.0f + addHP * 0.01f));
            }
        }
        return mob;
    }

    public stMobData ConvertDominionMob(stMobData mob)
    {
        // Barrack index 1 for melee and 2 for bow or gun mobs; a general replaced by an adjutant
        // switches to 0 below.
        int atkType = 1;
        if (mob.nWeaponType == DataManager.MOB_RANGED_BOW || mob.nWeaponType == DataManager.MOB_RANGED_GUN)
        {
            atkType = 2;
        }

        // This local shadows the dominionData field and is looked up from DataManager.dominionInfo
        // rather than dominionIndex; if the lookup fails the mob is returned unscaled.
        stDominionData dominionData;
        if (!DataManager.GetDominionData(DataManager.dominionInfo.nLandIndex, out dominionData))
        {
            DataManager.DebugLogError("Can't find Dominion : " + DataManager.dominionInfo.nLandIndex);
            return mob;
        }

        bool isFinded = false;
        // A mob whose code equals general key i is replaced by the adjutant in slot i, scaled by
        // dominion level: attack and defense ×(1 + 0.6·(level − 1)), HP ×(level² + level + 2)/4.
        // Example: level 3 gives attack ×2.2 and HP ×3.5, and level 1 leaves both unchanged.
        for (int i = 0; i < dominionData.generalKeys.Length; i++)
        {
            if (mob.code == dominionData.generalKeys[i])
            {
                isFinded = true;
                if (dominionAdjutants != null && dominionAdjutants[i].strDefaultKey != null)
                {
                    mob = DataManager.ConvertAdjutant2Mob(dominionAdjutants[i]);
                    atkType = 0;

                    mob.attack = (int)(mob.attack * (1.0f + (dominionData.level - 1) * 0.6f));
                    mob.defense = (int)(mob.defense * (1.0f + (dominionData.level - 1) * 0.6f));
                    mob.MaxHP = (int)(mob.MaxHP * (dominionData.level * dominionData.level + dominionData.level + 2) / 4.0f);

                    break;
                }
            }
        }

        // Every mob, replaced or not, then scales with the square root of the adjutant stats:
        // strength 100 gives attack ×1.3 (3·√100 = 30 %), leadership drives defense, and
        // intelligence plus politics drive HP.
        mob.attack = (int)(mob.attack * (1.0f + (3.0f * Mathf.Sqrt(strength)) * 0.01f));
        mob.defense = (int)(mob.defense * (1.0f + (3.0f * Mathf.Sqrt(leadership)) * 0.01f));
        mob.MaxHP = (int)(mob.MaxHP * (1.0f + (3.0f * Mathf.Sqrt((intelligence + politics))) * 0.01f));

        // The barrack scaling runs after the stat scaling, so the two multiply together.
        mob = UpdateStatByBarrack(mob, atkType);

        // Ordinary soldiers, whose code matched no general key, get an extra HP factor from the
        // Dominion table, read as a percentage with a floor of ×1: 150 gives ×1.5 and 80 stays ×1.
        // Tutorial step (13, 6) skips it.
        if (isFinded == false)
        {
            if (!Singleton<TutorialUIManager>.Instance.IsTutorial(13, 6))
            {
                float soldierFactor = 1.0f;
                int soldierHPFactor = DataManager.GetETC("Dominion", "DominionSoldierHPFactor");
                soldierFactor = soldierHPFactor / 100.0f;

                if (soldierFactor < 1.0f)
                {
                    soldierFactor = 1.0f;
                }

                mob.MaxHP = (int)(mob.MaxHP * soldierFactor);
            }
        }

        return mob;
    }

    /// <summary>
    /// Same 43-entry list as GetMyList.
    /// </summary>
    public Human[] GetMyAdjutants() { return GetMyList(); }

    public stAdjutant[] GetDominionAdjutants()
    {
        return dominionAdjutants;
    }

    public void SummonDefencer(string key)
    {
        // Stores the key for OnCompleteLoadPVPStage and starts the stage load; setup continues
        // from UpdateAsync once loading completes.
        defencerKey = key;
        LoadPVPStage();
    }

    public void LoadPVPStage()
    {
        // Loading screen shown until UpdateAsync sees the load finish and destroys it.
        loadingUI = (UIController)Object.Instantiate(MainController.Instance.uiScenePrefab[8], new Vector3(0, 0, 0), Quaternion.identity);
        // The scene object is kept through the stage load, so this instance's gameScene reference
        // stays valid across it.
        Object.DontDestroyOnLoad(gameScene.gameObject);

        gameScene.RemoveRootObject();

        // Living adjutants are killed and destroyed so none carry into the PVP stage, and their
        // slots are nulled so later checks treat them as absent.
        if (gameScene.adjutants[0] != null && gameScene.adjutants[0].GetHP() > 0)
        {
            gameScene.adjutants[0].DoDie();
            Object.Destroy(gameScene.adjutants[0]);
            gameScene.adjutants[0] = null;
        }

        if (gameScene.adjutants[1] != null && gameScene.adjutants[1].GetHP() > 0)
        {
            gameScene.adjutants[1].DoDie();
            Object.Destroy(gameScene.adjutants[1]);
            gameScene.adjutants[1] = null;
        }

        MainController.Instance.LoadPVPStage();
    }

    protected void UpdateAsync()
    {
        // Polled every frame by Update. It waits until a load is running; once progress reaches 1
        // it initialises the stage, clears the shared operation so this runs only once, removes
        // the loading screen and continues in OnCompleteLoadPVPStage.
        if (LoadingUI.asyncOp == null)
        {
            return;
        }

        if (LoadingUI.asyncOp.progress >= 1.0f)
        {
            gameScene.InitStage();

            LoadingUI.asyncOp = null;

            if (loadingUI != null)
            {
                Object.Destroy(loadingUI);
            }

            OnCompleteLoadPVPStage();
        }
    }

    protected virtual void OnCompleteLoadPVPStage()
    {
        // Moves our hero to this battle's position from pvpPositions[pvpPositionIndex], with
        // height taken from the terrain.
        Vector3 playerPos = gameScene.player.transform.position;
        playerPos.x = DataManager.pvpPositions[DataManager.pvpPositionIndex].myX;
        playerPos.z = DataManager.pvpPositions[DataManager.pvpPositionIndex].myZ;
        playerPos.y = gameScene.GetHeight(playerPos);
        gameScene.player.transform.position = playerPos;

        // The stage's horse camera is hidden until OnMountVSResult turns it on.
        horseCam = GameObject.Find("HorseCam");
        horseCam.gameObject.SetActive(false);

        // First server request of the PVP chain: defender effects, after which
        // SummonDefencerCallback asks for the target's generals.
        MainController.dataMgr.SCV_ReqTargetDominionAdjutantEffect(defencerKey, SummonDefencerCallback);

    }

    protected void SendPushMessageCallback(WWWProxy getwww)
    {
        // Only logs the outcome; nothing in the battle depends on it.
        if (getwww.error != null)
        {
            Debug.Log("<color=red>SendPushMessageCallback : Cannot Connect to Server</color>");
        }
        else if (getwww.isDone == true)
        {
            Debug.Log("SendPushMessageCallback : " + getwww.text);

            JSONNode root = JSON.Parse(getwww.text);
            int nValue = int.Parse((string)root["result"]);
            Debug.Log("nValue : " + nValue);

            E_ERROR_TYPE nResult = (E_ERROR_TYPE)nValue;
            if (nResult == E_ERROR_TYPE.SUCCESS)
            {
                Debug.Log("jsonResult = " + root.ToString());
            }
            else
            {
                Debug.Log("Error Value = " + nResult);
            }
        }
    }

    public void SummonDefencerCallback(WWWProxy getwww)
    {
        // A network error or a non-success result ends the PVP chain here with only a log line.
        if (getwww.error != null)
        {
            DataManager.DebugLog("<color=red>SummonDefencerCallback : Cannot Connect to Server</color>");
        }
        else if (getwww.isDone == true)
        {
            DataManager.DebugLog("SummonDefencerCallback : " + getwww.text);

            JSONNode root = JSON.Parse(getwww.text);
            int nValue = int.Parse((string)root["result"]);
            Debug.Log("nValue : " + nValue);

            E_ERROR_TYPE nResult = (E_ERROR_TYPE)nValue;
            if (nResult == E_ERROR_TYPE.SUCCESS)
            {
                // Stores the defender's four dominion bonuses for GenVSPlayer, then requests the
                // target's generals.
                vsAddATT = int.Parse((string)root["addATT"]);
                vsAddDEF = int.Parse((string)root["addDEF"]);
                vsAddSkill = int.Parse((string)root["addSkill"]);
                vsAddHP = int.Parse((string)root["addHP"]);

                MainController.dataMgr.SCV_ReqTargetGenerals(DataManager.targetUserKey, TargetGeneralsCallback);
            }
            else
            {
                Debug.Log("Error Value = " + nResult);
            }
        }
    }

    public void TargetGeneralsCallback(WWWProxy getwww)
    {
        // Last step of the PVP setup: builds the opposing heroes and adjutants from the reply,
        // spawns the first opponent, resets our counters and UI, summons both mounts and arms the
        // start dialog.
        if (getwww.error != null)
        {
            DataManager.DebugLog("<color=red>TargetGeneralsCallback : Cannot Connect to Server</color>");
        }
        else if (getwww.isDone == true)
        {
            DataManager.DebugLog("TargetGeneralsCallback : " + getwww.text);
            string result = getwww.text;

            JSONNode root = JSON.Parse(result);
            int nValue = int.Parse((string)root["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE nResult = (E_ERROR_TYPE)nValue;
            if (nResult == E_ERROR_TYPE.SUCCESS)
            {
                // From here on Update runs the PVP steps instead of the non-PVP ride and arrow
                // logic.
                isPVP = true;

                // charArray has one entry per opposing hero, and entries equal to "null" leave
                // their vsChars slot default; vsPlayers gets the same length, so its length is the
                // number of opposing heroes.
                JSONArray array = (JSONArray)root["charArray"];
                vsChars = new stCharacter[array.Count];
                vsPlayers = new Player[array.Count];
                vsMobs = new Enemy[20];
                for (int i = 0; i < vsChars.Length; i++)
                {
                    string v = (string)array[i];
                    if (v == "null")
                    {
                        continue;
                    }
                    vsChars[i] = new stCharacter();
                    vsChars[i].ParseSCV(array[i]);
                }

                // adjutant holds up to two adjutant entries per hero. A hero entry of null, or an
                // adjutant entry that is null, empty or lacks an adjutantIndex, leaves that slot
                // default with an empty key, which GenVSAdjutant skips.
                JSONArray adjarray = (JSONArray)root["adjutant"];
                vsAdjutantInfos = new stAdjutant[adjarray.Count, 2];
                vsAdjutants = new Adjutant[adjarray.Count, 2];

                // The loop runs over the hero count, so adjarray is expected to have at least as
                // many entries as charArray.
                for (int i = 0; i < vsChars.Length; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        string v = adjarray[i].ToString();
                        if (v == "null")
                        {
                            continue;
                        }

                        JSONArray jarray = (JSONArray)adjarray[i];
                        v = jarray[j].ToString();
                        if (jarray[j] == null || v == "null" || v == "\"null\"" || v == string.Empty) continue;

                        JSONNode d = jarray[j];
                        string str = (string)d["adjutantIndex"];
                        if (str == null || str == "null" || v == "\"null\"" || str.Length == 0) continue;

                        vsAdjutantInfos[i, j] = default(stAdjutant);
                        vsAdjutantInfos[i, j].ParseSCV(d);
                    }
                }

                GenVSPlayer();
                // Clears the stage's enemies and triggers so only the two sides remain, then gives
                // our hero and adjutants the control types FindNearMob treats as our side.
                gameScene.RemoveAllEnemy();
                gameScene.RemoveAllTrigger();
                myPlayers[mySlot] = gameScene.player;
                gameScene.player.nHumanControlType = 7;
                if (gameScene.adjutants[0] != null) gameScene.adjutants[0].nHumanControlType = 8;
                if (gameScene.adjutants[1] != null) gameScene.adjutants[1].nHumanControlType = 8;

                // Our count is the number of selected heroes and the opponent's the charArray
                // size; both selected counters start at 0 and grow as new heroes come in.
                myCharCount = DataManager.GetSelectedPlayerCount();
                mySelectedCount = 0;
                vsCharCount = array.Count;
                vsSelectedCount = 0;
                gameScene.InitPVPUI();
                // 체력을 초기화 해준다.
                gameScene.UpdatePVPHP(gameScene.player, vsPlayers[vsSlot], true);
                gameScene.UpdatePVPSubPlayerCount(myCharCount, mySelectedCount, vsCharCount, vsSelectedCount);

                // 서버에 인원이 들어왔다는 것을 알리고, 서버에 해당 정보를 보내주어 GameManager에서 관리하도록 한다.
                string data = "BattleEntrust";
                // StartBattle message: three selected character IDs (blank fields when fewer are
                // selected), both heroes' max HP and our user key, ending in a newline. With two
                // heroes it reads BattleEntrust, StartBattle, id1, id2, an empty field, our max
                // HP, their max HP, our key.
                data += "\tStartBattle";

                for (int i = 0; i < 3; i++)
                {
                    if (i < DataManager.myInfo.SelectedPlayerCharIds.Length)
                    {
                        data += "\t" + DataManager.myInfo.SelectedPlayerCharIds[i];
                    }
                    else
                    {
                        data += "\t";
                    }
                }

                data += "\t" + myPlayers[mySlot].nMaxHP;
                data += "\t" + vsPlayers[vsSlot].nMaxHP;

                data += "\t" + DataManager.myInfo.userKey;
                data += "\n";
                stItemList _newItem;
                // Both sides ride the mount named by the EF_MOUNT effect of item 20000.
                DataManager.GetItemList(20000, out _newItem);

                // The opponent speaks first (ridePlayer) and our hero second (dialogPlayer).
                ridePlayer = vsPlayers[vsSlot];
                dialogPlayer = gameScene.player;
                OnItemSummonMount(_newItem, gameScene.player.transform.position, out mountMine);
                OnItemSummonMount(_newItem, vsPlayers[vsSlot].transform.position, out mountOther);

                mountMine.name = "mountMine";
                mountOther.name = "mountOther";

                // Arms UpdatePVPStartDialog, which waits until both heroes and mounts are ready.
                startDialogTime = MainController.curTime;

                gameScene.HideControlUI();

                gameScene.gameUI.SceneDialog.gameObject.SetActive(false);
                HideDirArrow();
                MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.targetInfo.userKey, data);
            }
        }
    }

    public void GenVSPlayer()
    {
        // Spawns the current opponent and places it at the opponent position stored in
        // pvpPositions[2], with height from the terrain.
        gameScene.InitPlayer(vsChars[vsSlot], out vsPlayers[vsSlot], 10);
        vsPlayers[vsSlot].name = "playerVS" + vsSlot;

        Vector3 pos = vsPlayers[vsSlot].transform.position;
        pos.x = DataManager.pvpPositions[2].vsX;
        pos.z = DataManager.pvpPositions[2].vsZ;
        pos.y = gameScene.GetHeight(pos);

        vsPlayers[vsSlot].transform.position = pos;

        vsPlayers[vsSlot].SetClan(E_CALN.eCL_ENEMY);

        stSkillData _SkillInfo;
        // Cooldowns combine a percentage part (DataManager.userEffect's general rate plus the
        // per-skill rate) and flat parts from the opponent's character effects: base × (100 −
        // rates)/100 − flat reductions. Only indices 0 to 2 have per-skill values; index 3 uses 0.
        float tempCoolPercent = DataManager.userEffect.GetEffect("EF_COOLTIME_DOWN_RATE");
        float temp = vsChars[vsSlot].GetEffect("EF_COOLTIME_DOWN");
        float[] cool = new float[4];
        float[] rate = new float[4];
        cool[0] = vsChars[vsSlot].GetEffect("EF_SKILL1_COOLTIME");
        cool[1] = vsChars[vsSlot].GetEffect("EF_SKILL2_COOLTIME");
        cool[2] = vsChars[vsSlot].GetEffect("EF_SKILL3_COOLTIME");
        rate[0] = DataManager.userEffect.GetEffect("EF_SKILL1_COOLTIME_RATE");
        rate[1] = DataManager.userEffect.GetEffect("EF_SKILL2_COOLTIME_RATE");
        rate[2] = DataManager.userEffect.GetEffect("EF_SKILL3_COOLTIME_RATE");

        for (int i = 0; i < 4; i++)
        {
            // A skill with no data keeps its previous cooldown entry.
            if (DataManager.GetSkillData(vsChars[vsSlot].Skill[i].nID, out _SkillInfo) == false) continue;

            float tempCool = _SkillInfo.fCoolTime;
            float property = (100.0f - (tempCoolPercent + rate[i])) / 100.0f;

            skillCoolTime[i] = _SkillInfo.fCoolTime * property - temp - cool[i];

            if (skillCoolTime[i] < tempCool)
            {
                skillCoolTime[i] = tempCool;
            }
        }
         
        // Applies the bonuses stored by SummonDefencerCallback, so this must run after that
        // callback.
        vsPlayers[vsSlot].SetAddDominionEffect(vsAddATT, vsAddDEF, vsAddSkill, vsAddHP);
        vsPlayers[vsSlot].UpdateAddDominionEffect();
    }

    public void LoadVSAdjCallback(int adjslot, Adjutant p)
    {
        // Called by InitAdjutant once an opposing adjutant is loaded: registers it under the
        // current opponent, places it on that hero and colors its rim red.
        vsAdjutants[vsSlot, adjslot] = p;
        vsAdjutants[vsSlot, adjslot].name = string.Format("adjutantVS{0}-{1}", vsSlot, adjslot);
        vsAdjutants[vsSlot, adjslot].dialogOffset = 200;
        vsAdjutants[vsSlot, adjslot].Warp(vsPlayers[vsSlot].transform.position);
        vsAdjutants[vsSlot, adjslot].SetClan(E_CALN.eCL_ENEMY);
        vsAdjutants[vsSlot, adjslot].colRim = new Color(1.0f, 0.0f, 0.0f, 1.0f);
    }

    public void GenVSAdjutant()
    {
        // Requests both adjutants of the current opponent; empty slots are skipped and the rest
        // arrive through LoadVSAdjCallback.
        for (int i = 0; i < 2; i++)
        {
            if (vsAdjutantInfos[vsSlot, i].strDefaultKey == null || vsAdjutantInfos[vsSlot, i].strDefaultKey == string.Empty) continue;

            gameScene.InitAdjutant(vsPlayers[vsSlot], vsAdjutantInfos[vsSlot, i], i, LoadVSAdjCallback, 11);
        }
    }

    public Human GetOverlapMob(Vector3 position, float radius = 0)
    {
        // Returns the first living, active opposing hero or adjutant whose horizontal distance
        // from position is below its radius plus the given radius. Heroes are checked before
        // adjutants, and the first hit wins rather than the closest. Example: radius 1 and a hero
        // of radius 0.5 standing 1.2 away is a hit.
        Vector3 pos = Vector3.zero;

        for (int i = 0; i < vsPlayers.Length; i++)
        {
            if (vsPlayers[i] == null) continue;

            if (vsPlayers[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
            if (vsPlayers[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
            if (vsPlayers[i].GetHP() == 0) continue;
            if (vsPlayers[i].gameObject.activeSelf == false) continue;

            // Height is ignored, so units at different heights on a slope still overlap.
            pos = position - vsPlayers[i].transform.position;
            pos.y = 0;

            if (pos.magnitude < vsPlayers[i].GetRadius() + radius)
            {
                return vsPlayers[i];
            }
        }

        for (int i = 0; i < vsPlayers.Length; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                if (vsAdjutants[i, j] == null) continue;

                if (vsAdjutants[i, j].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
                if (vsAdjutants[i, j].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
                if (vsAdjutants[i, j].GetHP() == 0) continue;
                if (vsAdjutants[i, j].gameObject.activeSelf == false) continue;

                pos = position - vsAdjutants[i, j].transform.position;
                pos.y = 0;

                if (pos.magnitude < vsAdjutants[i, j].GetRadius() + radius)
                {
                    return vsAdjutants[i, j];
                }
            }
        }

        return null;
    }

    public Human FindNearMob(Human human)
    {
        // Returns the closest living, active unit of another clan on the opposite side, by
        // horizontal distance. Control types 7 to 9 search the opposing list and 10 to 12 our own;
        // this class assigns 7 to our hero, 8 to our adjutants, 10 to later opponents and 12 to
        // opposing summons. Ties keep the earlier entry, and with no candidate the result is null.
        int slot = -1;
        float len = float.MaxValue;
        Vector3 vec = Vector3.zero;

        Human[] array = null;

        if (human.nHumanControlType >= 7 && human.nHumanControlType <= 9)
        {
            array = GetTargetList();
        }
        else if (human.nHumanControlType >= 10 && human.nHumanControlType <= 12)
        {
            array = GetMyList();
        }

        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == null) continue;

            if (array[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
            if (array[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
            if (array[i].GetHP() == 0) continue;
            if (array[i].gameObject.activeSelf == false) continue;
            if (array[i].GetClan() == human.GetClan()) continue;

            vec = human.transform.position - array[i].transform.position; vec.y = 0;
            if (vec.magnitude < len)
            {
                slot = i;
                len = vec.magnitude;
            }
        }
        if (slot >= 0 && slot < array.Length)
        {
            return array[slot];
        }
        return null;
    }

    public virtual Human[] GetTargetList()
    {
        // Fixed layout: index 0 is the current opposing hero, 1 and 2 its adjutants, then every
        // vsMobs slot, giving 23 entries with 20 mob slots. Callers skip null entries, and an
        // opponent index past the end yields an all-null list.
        int charcount = 3;
        Human[] ret = new Human[charcount + vsMobs.Length];
        if (vsSlot >= vsPlayers.Length)
        {
            return ret;
        }

        ret[0] = vsPlayers[vsSlot];
        ret[1] = vsAdjutants[vsSlot, 0];
        ret[2] = vsAdjutants[vsSlot, 1];

        for (int i = 0; i < vsMobs.Length; i++)
        {
            ret[charcount + i] = vsMobs[i];
        }
        return ret;
    }

    public Human[] GetMyList()
    {
        // Same layout for our side: hero, two adjutants, then those of the last 40 entries of
        // gameScene.mobs that share our hero's clan, with the rest left null. Reading from length
        // − 40 means gameScene.mobs needs at least 40 entries.
        Human[] ret = new Human[3 + 40];
        if (vsSlot >= vsPlayers.Length)
        {
            return ret;
        }
        ret[0] = gameScene.player;
        ret[1] = gameScene.adjutants[0];
        ret[2] = gameScene.adjutants[1];

        int len = gameScene.mobs.Length;
        int start = len - 40;

        for (int i = 0; i < 40; i++)
        {
            if (gameScene.mobs[start + i] != null && gameScene.mobs[start + i].GetClan() == gameScene.player.GetClan())
            {
                ret[3 + i] = gameScene.mobs[start + i];
            }
        }
        return ret;
    }

    protected int GetEmptyOtherMob()
    {
        // First free vsMobs slot, or -1 when all are in use.
        for (int i = 0; i < vsMobs.Length; i++)
        {
            if (vsMobs[i] == null)
            {
                return i;
            }
        }
        return -1;
    }

    public void RemoveSummonMob(Human master)
    {
        // Does nothing without a running GamePlayScene; otherwise calls DoDie on every opposing
        // summon owned by master.
        GamePlayScene temp = MainController.Instance.GetGamePlayScene();
        if (temp == null)
        {
            return;
        }
        for (int i = 0; i < vsMobs.Length; i++)
        {
            if (vsMobs[i] == null) continue;

            if (vsMobs[i].humanMaster == master)
            {
                vsMobs[i].DoDie();
            }
        }
    }

    public void SummonOtherMob(GameObject obj, stMobData data, Human master, int lifeTime)
    {
        // A full vsMobs array drops the summon without notice.
        int pos = GetEmptyOtherMob();
        if (pos < 0)
        {
            return;
        }

        // The Enemy component is added to the given object, so the caller supplies the spawned
        // body and this method only sets it up and registers it.
        vsMobs[pos] = obj.AddComponent<Enemy>();
        vsMobs[pos].InitMesh();
        vsMobs[pos].SetMobID(pos);      // Normal
        vsMobs[pos].spawnIndex = -1;
        vsMobs[pos].anim[0].transform.rotation = master.transform.rotation;
        vsMobs[pos].transform.parent = gameScene.transform;
        vsMobs[pos].SetMobData(data);
        vsMobs[pos].triggerIndex = -1;
        vsMobs[pos].humanMaster = master;
        // Control type 12 puts the summon on the opposing side for FindNearMob, and its clan
        // follows its master.
        vsMobs[pos].nHumanControlType = 12;
        vsMobs[pos].SetClan(master.GetClan());
        // A lifeTime of 0 sets no time limit.
        if (lifeTime != 0) vsMobs[pos].SetLifeTime(lifeTime);
    }

    public int GetVSMobSlot(Human mob)
    {
        // Linear search for the slot holding mob; -1 when it is not an opposing summon.
        int pos = -1;
        for (int i = 0; i < vsMobs.Length; i++)
        {
            if (vsMobs[i] == null) continue;

            if (vsMobs[i] == mob)
            {
                pos = i;
                break;
            }
        }
        return pos;
    }

    /// <summary>
    /// Counts our selected heroes with a non-empty key. The filled entries are then copied in order,
    /// skipping empty ones. A hero with no slot keeps 0.
    /// </summary>
    public void SetDominionChar()
    {
        // 데이터 테이블의 캐릭터 수를 구한다.
        int nMaxPlayerCount = 0;
        for (int slot = 0; slot < DataManager.myInfo.SelectedPlayerCharIds.Length; slot++)
        {
            if (DataManager.myInfo.SelectedPlayerCharIds[slot] != null && DataManager.myInfo.SelectedPlayerCharIds[slot].Length > 0) nMaxPlayerCount++;
        }

        // 사용자의 캐릭터 수만큼 새로운 배열을 할당한다.
        charSlots = new int[nMaxPlayerCount];
        string[] selectedChars = new string[nMaxPlayerCount];

        // 임시 배열에 데이터 테이블의 캐릭터 정보를 복사한다.
        for (int i = 0, n = 0; i < DataManager.myInfo.SelectedPlayerCharIds.Length; i++)
        {
            if (!string.IsNullOrEmpty(DataManager.myInfo.SelectedPlayerCharIds[i]))
                selectedChars[n++] = DataManager.myInfo.SelectedPlayerCharIds[i];
        }

        for (int i = 0; i < nMaxPlayerCount; i++)
        {
            int charNanoSlot = DataManager.GetCharSlot(selectedChars[i]);
            if (charNanoSlot < 0) continue;     // If selected character has dead, then skip
            charSlots[i] = charNanoSlot;
        }

        // Each rebuild restarts our hero chain at the first slot.
        mySlot = 0;
    }

    public virtual void UpdateRimPower()
    {
        // Runs only after the first dismount. Rim power follows 0.5 + 2.5·sin(π/2 · (t mod 2)),
        // rising from 0.5 to 3 and back every 2 seconds: t = 1 gives 3 and t = 2 gives 0.5. The
        // hero, the adjutants and each summon use different time offsets so they pulse out of
        // step.
        if (rimEnabled == false)
            return;

        if (vsPlayers[vsSlot] != null)
        {
            float temp = MainController.curTime + 0.2f;
            float tempRad = Mathf.Repeat(temp, 2f) * Mathf.PI * 0.5f;
            float tempSin = Mathf.Sin(tempRad);
            float rimpower = 3.0f * tempSin + 0.5f * (1.0f - tempSin);

            vsPlayers[vsSlot].colRim = Color.red;
            vsPlayers[vsSlot].SetRimPower(rimpower);
        }

        if (vsAdjutants != null)
        {
            for (int i = 0; i < 2; i++)
            {
                if (vsAdjutants[vsSlot, i] != null)
                {
                    float temp = MainController.curTime;
                    float tempRad = Mathf.Repeat(temp, 2f) * Mathf.PI * 0.5f;
                    float tempSin = Mathf.Sin(tempRad);
                    float rimpower = 3.0f * tempSin + 0.5f * (1.0f - tempSin);

                    vsAdjutants[vsSlot, i].colRim = Color.red;
                    vsAdjutants[vsSlot, i].SetRimPower(rimpower);
                }
            }
        }

        for (int i = 0; i < vsMobs.Length; i++)
        {
            if (vsMobs[i] == null) continue;

            float temp = MainController.curTime + 0.2f * i + 0.1f;
            float tempRad = Mathf.Repeat(temp, 2f) * Mathf.PI * 0.5f;
            float tempSin = Mathf.Sin(tempRad);
            float rimpower = 3.0f * tempSin + 0.5f * (1.0f - tempSin);

            vsMobs[i].colRim = Color.red;
            vsMobs[i].SetRimPower(rimpower);
        }
    }

    public void Update()
    {
        // Each step returns at once unless its own stamp or flag is set, so most frames do little
        // work; the ride steps and the direction arrow belong to the non-PVP battle only.
        if (!isPVP)
        {
            UpdateDominionRideMount();
            UpdateDominionRideEnd();
        }

        UpdatePVPStartDialog();
        UpdatePVPDialog();
        UpdateRimPower();
        UpdateVSMount();
        UpdateVSSlow();
        UpdateMountRelease();

        AIPlayer();

        if (!isPVP)
        {
            UpdateDirArrow();
        }

        // UpdateAsync runs in both modes because the PVP stage load starts before isPVP is set.
        UpdateAsync();
        UpdateNextSlot();
    }

    public void UpdateHP()
    {
        // Refreshes our hero and adjutant HP displays, except while a PVP hero switch is pending
        // in myNextSlotTime.
        if (gameScene == null)
        {
            return;
        }

        if (myNextSlotTime != 0)
        {
            return;
        }

        for (int i = 0; i < gameScene.adjutants.Length; i++)
        {
            if (gameScene.adjutants[i] != null)
            {
                gameScene.OnAdjutantHP(gameScene.adjutants[i].GetHP(), gameScene.adjutants[i].nMaxHP, i);
            }
        }

        if (gameScene.player != null)
        {
            gameScene.OnHP(gameScene.player.GetHP(), gameScene.player.nMaxHP);
        }
    }

    public void InitDirArrow()
    {
        // Loads the arrow effect, attaches it to our hero and caches its renderers; ShowDirArrow
        // and HideDirArrow toggle only these renderers, not the object.
        gameScene.dirArrowPrefab = MainController.dataMgr.LoadFXObj("test_arrow");
        dirArrow = Object.Instantiate(gameScene.dirArrowPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        dirArrow.transform.parent = gameScene.player.transform;
        dirArrow.transform.localPosition = Vector3.zero;
        dirArrow.transform.localRotation = Quaternion.identity;
        dirArrowRenderers = dirArrow.GetComponentsInChildren<Renderer>();
    }

    protected void ShowDirArrow()
    {
        // The first renderer's state stands for all of them, so the loop runs only when the state
        // actually changes.
        if (dirArrowRenderers != null && dirArrowRenderers[0] != null)
        {
            if (dirArrowRenderers[0].enabled == false)
            {
                for (int i = 0; i < dirArrowRenderers.Length; i++)
                {
                    dirArrowRenderers[i].enabled = true;
                }
            }
        }
    }

    protected void HideDirArrow()
    {
        if (dirArrowRenderers != null && dirArrowRenderers[0] != null)
        {
            if (dirArrowRenderers[0].enabled)
            {
                for (int i = 0; i < dirArrowRenderers.Length; i++)
                {
                    dirArrowRenderers[i].enabled = false;
                }
            }
        }
    }

    protected void UpdateDirArrow()
    {
        // Waits until our hero and its animator exist.
        if (gameScene.player == null)
        {
            return;
        }

        if (gameScene.player.anim == null)
        {
            return;
        }

        if (gameScene.player.anim[0] == null)
        {
            return;
        }

        // The first usable frame only creates the arrow; pointing starts on the next call.
        if (dirArrow == null)
        {
            InitDirArrow();
            return;
        }

        if (isPVP)
        {
            HideDirArrow();
            return;
        }

        AnimatorStateInfo currentState = gameScene.player.GetAnimatorStateInfo();

        // The arrow shows only while our hero stands in the ready state; the distance checks below
        // can still hide it.
        if (currentState.nameHash == Attacker.STATE_NAME_READY)
        {
            ShowDirArrow();
        }
        else
        {
            HideDirArrow();
        }

        bool enemyFlag = false;
        Vector3 enemyPos = Vector3.zero;
        float len = float.MaxValue;

        // The nearest mob is searched only while none is cached; a cached mob that is no longer
        // valid hides the arrow but stays cached.
        if (nearMob == null)
        {
            nearMob = gameScene.player.FindNearMob(out len);
        }

        if (nearMob != null)
        {
            enemyPos = nearMob.transform.position;
            if (nearMob.IsValidMob() == false)
            {
                HideDirArrow();
            }
            else
            {
                enemyFlag = true;
            }
        }
        else
        {
            // With no mob found, the arrow points at the scene's path target instead.
            gameScene.GotoPath();
            enemyPos = gameScene.pathTarget;
        }

        // Once the animator exists the arrow follows anim[0] rather than the hero root.
        if (dirArrow.transform.parent != gameScene.player.anim[0].transform)
        {
            dirArrow.transform.parent = gameScene.player.anim[0].transform;
        }

        Vector3 targetDir = enemyPos - gameScene.player.anim[0].transform.position;
        targetDir.y = 0.0f;

        // Close targets hide the arrow: within 5 units in any case, within 10 units when the
        // target is a valid mob. A valid mob 8 units away hides it, a path point 8 units away does
        // not; the arrow is still rotated either way.
        if (targetDir.magnitude < 5.0f)
        {
            HideDirArrow();
        }
        else if (enemyFlag && targetDir.magnitude < 10.0f)
        {
            HideDirArrow();
        }

        Quaternion targetDirQt = Quaternion.LookRotation(targetDir, Vector3.up);
        dirArrow.transform.rotation = targetDirQt;
    }

    protected virtual void AIPlayer()
    {
        // Drives the current opponent each frame once PVP has started and its AI is on: it aims at
        // our current hero, tries the next skill in its rotation, and otherwise attacks when in
        // weapon range or walks toward our hero.
        if (!isPVP) return;
        if (vsSlot >= vsPlayers.Length) return;
        if (vsPlayers[vsSlot] == null) return;
        if (vsPlayers[vsSlot].GetHP() == 0) return;
        if (vsPlayers[vsSlot].isAIActive == false) return;

        vsPlayers[vsSlot].colRim = Color.red;

        vsPlayers[vsSlot].GetTargetPosition();

        if (vsPlayers[vsSlot].IsDeath()) return;
        if (vsPlayers[vsSlot].IsSkillAttack()) return;

        if (myPlayers.Length > mySlot)
        {
            vsPlayers[vsSlot].targetHuman = myPlayers[mySlot];
        }

        if (CheckSkill())
        {
            return;
        }

        // 내 플레이어와의 거리
        Vector3 v = gameScene.player.transform.position - vsPlayers[vsSlot].transform.position;
        // Bow and gun users attack from their arrow distance and others from their melee range,
        // both extended by fAttRangeUp; ArrowDistance 8 with fAttRangeUp 1 starts attacks below 9
        // units.
        float dist = 0f;

        if (vsPlayers[vsSlot].weapon == DataManager.WEAPON_BOW || vsPlayers[vsSlot].weapon == DataManager.WEAPON_GUN)
        {
            dist = vsPlayers[vsSlot].ArrowDistance + vsPlayers[vsSlot].fAttRangeUp;
        }
        else
        {
            dist = vsPlayers[vsSlot].fAttRange + vsPlayers[vsSlot].fAttRangeUp;
        }

        if (v.magnitude < dist)
        {
            DoCommonAttack();
        }
        else
        {
            MoveToTarget();
        }
    }

    protected bool CheckSkill()
    {
        // Only the skill at nextSkill is considered, so one skill on cooldown or out of range
        // holds back the others. When it is ready and our hero is within its attack distance plus
        // our hero's radius, it is played, its use time stamped and the rotation advanced modulo
        // 3; true makes AIPlayer skip the common attack. Example: distance 6, radius 1 and our
        // hero 6.5 away fires the skill.
        int skillindex;

        skillindex = nextSkill;

        stSkillData _SkillInfo;
        if (vsChars[vsSlot].Skill[skillindex].nID > 0 && MainController.curTime > skillUseTime[skillindex] + skillCoolTime[skillindex])
        {
            if (DataManager.GetSkillData(vsChars[vsSlot].Skill[skillindex].nID, out _SkillInfo) == false) return false;

            Vector3 v = gameScene.player.transform.position - vsPlayers[vsSlot].transform.position;
            float dist = _SkillInfo.nAttackDistance;

            if (v.magnitude < dist + gameScene.player.GetRadius())
            {
                skillUseTime[skillindex] = MainController.curTime;
                if (nextSkill == SKILL1)
                {
                    vsPlayers[vsSlot].PlaySkill1();
                }
                else if (nextSkill == SKILL2)
                {
                    vsPlayers[vsSlot].PlaySkill2();
                }
                else if (nextSkill == SKILL3)
                {
                    vsPlayers[vsSlot].PlaySkill3();
                }

                nextSkill++;
                nextSkill = nextSkill % 3;

                return true;
            }
        }

        return false;
    }

    public void SetMountDominion(Mount mount)
    {
        // Hands the view to a scene camera parented to the mount and playing MOUNT_SCENE_02; the
        // follow and control cameras stay off until another step turns them back on.
        gameScene.followCamera.enabled = false;
        gameScene.cameraControl.enabled = false;

        gameScene.sceneCamera = Object.Instantiate(gameScene.sceneCameraPrefab, Vector3.zero, Quaternion.identity) as SceneCamera;
        gameScene.sceneCamera.PlayAni(MOUNT_SCENE_02);
        gameScene.sceneCamera.transform.parent = mount.transform;
        gameScene.sceneCamera.transform.localPosition = Vector3.zero;
        gameScene.sceneCamera.transform.localRotation = Quaternion.identity;
    }

    public void UpdateDominionRideEnd()
    {
        // Ends the non-PVP mount scene MOUNT_SCENE_SLOW_DELAY seconds after the rider was seated,
        // then clears the stamp.
        if (rideEndTime == 0) return;
        if (MainController.curTime < rideEndTime + MOUNT_SCENE_SLOW_DELAY) return;
        rideEndTime = 0;
        gameScene.EndMountScene();
    }

    public void UpdateDominionRideMount()
    {
        // Retries every frame until the new hero, its mount and its animator all exist. Seating
        // plays the appear voice, stops the rider's nav mesh and starts the run animation, then
        // hands the timing to UpdateDominionRideEnd.
        if (rideMountTime == 0) return;

        if (ridePlayer != null && rideMount != null && ridePlayer.anim != null && ridePlayer.anim[0] != null)
        {
            ridePlayer.PlayAppearVoice();
            ridePlayer.SetMount(rideMount);
            ridePlayer.DisableNavMesh();
            ridePlayer.anim[0].SetFloat("Speed", 1f);

            rideEndTime = MainController.curTime;

            rideMountTime = 0f;
        }
    }

    public void KnockDownAllVSMob()
    {
        // Outside PVP the scene's own knock-down is used.
        if (!isPVP)
        {
            gameScene.KnockDownAllMob();
            return;
        }

        // The landing effect is attached to ridePlayer, so a rider has to be set, as it is when
        // OnArriveMount calls this.
        FXScript fx = MainController.dataMgr.LoadFX("horse_fxland_attack");
        if (fx != null)
        {
            FXScript _FX = Object.Instantiate(fx, Vector3.zero, Quaternion.identity) as FXScript;
            _FX.transform.parent = ridePlayer.transform;
            _FX.transform.localPosition = Vector3.zero;
        }

        int state;
        stSkillData _SkillInfo_KnockDown;
        // Skill 1000002 supplies the knock-down effect; without its data nothing is knocked down.
        if (DataManager.GetSkillData(1000002, out _SkillInfo_KnockDown) == false) return;
        Human[] array = GetTargetList();
        for (int i = 0; i < array.Length; i++)
        {
            // Units that are dead, already knocked down, standing up, airborne, at 0 HP, inactive
            // or bosses are left out.
            if (array[i] == null) continue;
            state = array[i].GetAniState();
            if (state == Attacker.STATE_NAME_DEATH) continue;
            if (state == Attacker.STATE_NAME_DEATH) continue;
            if (state == Attacker.STATE_NAME_KNOCKDOWN) continue;
            if (state == Attacker.STATE_NAME_STANDUP) continue;
            if (state == Attacker.STATE_NAME_AIRBORNE) continue;

            if (array[i].GetHP() == 0) continue;
            if (array[i].gameObject.activeSelf == false) continue;
            if (array[i].bBoss == true) continue;

            array[i].AddSkillEffect(_SkillInfo_KnockDown);
        }
    }

    public void KnockDownAllMyMob()
    {
        if (!isPVP)
        {
            gameScene.KnockDownAllMob();
            return;
        }

        // Unlike KnockDownAllVSMob, the effect spawn here tolerates a missing rider or effect
        // instance.
        FXScript fx = MainController.dataMgr.LoadFX("horse_fxland_attack");
        if (fx != null)
        {
            FXScript _FX = Object.Instantiate(fx, Vector3.zero, Quaternion.identity) as FXScript;
            if (ridePlayer != null && _FX != null)
            {
                _FX.transform.parent = ridePlayer.transform;
                _FX.transform.localPosition = Vector3.zero;
            }
        }

        int state;
        stSkillData _SkillInfo_KnockDown;
        if (DataManager.GetSkillData(1000002, out _SkillInfo_KnockDown) == false) return;

        // Player
        if (gameScene.player != null)
        {
            // Our hero and each adjutant pass the same filters as the opposing units before being
            // knocked down.
            state = gameScene.player.GetAniState();
            if (state != Attacker.STATE_NAME_DEATH && state != Attacker.STATE_NAME_DEATH && state != Attacker.STATE_NAME_KNOCKDOWN && state != Attacker.STATE_NAME_STANDUP && state != Attacker.STATE_NAME_AIRBORNE &&
                gameScene.player.GetHP() != 0 && gameScene.player.gameObject.activeSelf != false && gameScene.player.bBoss != true)
            {
                gameScene.player.AddSkillEffect(_SkillInfo_KnockDown);
            }
        }

        // Adjutant
        for (int i = 0; i < 2; i++)
        {
            if (gameScene.adjutants[i] != null)
            {
                state = gameScene.adjutants[i].GetAniState();
                if (state != Attacker.STATE_NAME_DEATH && state != Attacker.STATE_NAME_DEATH && state != Attacker.STATE_NAME_KNOCKDOWN && state != Attacker.STATE_NAME_STANDUP && state != Attacker.STATE_NAME_AIRBORNE &&
                    gameScene.adjutants[i].GetHP() != 0 && gameScene.adjutants[i].gameObject.activeSelf != false && gameScene.adjutants[i].bBoss != true)
                {
                    gameScene.adjutants[i].AddSkillEffect(_SkillInfo_KnockDown);
                }
            }
        }

        // Others
        Human[] array = gameScene.mobs;
        // Every entry of gameScene.mobs is a candidate here, with no clan check.
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == null) continue;
            state = array[i].GetAniState();
            if (state == Attacker.STATE_NAME_DEATH) continue;
            if (state == Attacker.STATE_NAME_DEATH) continue;
            if (state == Attacker.STATE_NAME_KNOCKDOWN) continue;
            if (state == Attacker.STATE_NAME_STANDUP) continue;
            if (state == Attacker.STATE_NAME_AIRBORNE) continue;

            if (array[i].GetHP() == 0) continue;
            if (array[i].gameObject.activeSelf == false) continue;
            if (array[i].bBoss == true) continue;

            array[i].AddSkillEffect(_SkillInfo_KnockDown);
        }
    }

    // Load adjutant for local
    public void LoadMyAdjCallback(int adjslot, Adjutant p)
    {
        // 이 때, p는 Adjutant임을 보장할 수 없다.
        // Adjutant이거나 복사본 (new로 할당한)임을 주의하여야 한다.
        gameScene.adjutants[adjslot] = p;

        // In PVP our adjutants get control type 8, so FindNearMob searches the opposing list for
        // them.
        if (isPVP)
        {
            gameScene.adjutants[adjslot].nHumanControlType = 8;
        }

        gameScene.adjutants[adjslot].name = string.Format("MyAdjutant{0}-{1}", mySlot, adjslot);
        gameScene.adjutants[adjslot].dialogOffset = DIALOG_OFFSET;

        // Warps the adjutant to the animated root when it exists, otherwise to the hero's own
        // transform.
        if (gameScene.player.anim == null || gameScene.player.anim[0] == null)
        {
            gameScene.adjutants[adjslot].Warp(gameScene.player.transform.position);
        }
        else
        {
            gameScene.adjutants[adjslot].Warp(gameScene.player.anim[0].transform.position);
        }
    }

    // Generate adjutants for local
    public void GenMyAdjutant()
    {
        // For each of our two adjutant slots: hide its face, and if the hero has no adjutant
        // there, disable its HUD container. Otherwise request the adjutant through
        // LoadMyAdjCallback and, when a face name comes back, build that slot's face material and
        // show the container with the current HP.
        stAdjutant _AdjInfo;
        for (int i = 0; i < 2; i++)
        {
            NGUITools.SetActive(gameScene.gameUI.adjutantFaces[i].gameObject, false);

            if (DataManager.GetAdjutant(gameScene.player.charInfo.adjutants[i], out _AdjInfo) == false)
            {
                // 어드저턴트가 없어
                gameScene.EnableAdjutantContainer(i, false);
                continue;
            }

            string faceName = gameScene.InitAdjutant(gameScene.player, _AdjInfo, i, LoadMyAdjCallback, 0);

            // Returns before touching the HUD if the scene has no adjutant array; the grid is then
            // not repositioned.
            if (gameScene.adjutants == null)
            {
                return;
            }

            if (faceName != null)
            {
                stFaceAlpha _FaceAlphaInfo;
                if (DataManager.GetFaceAlphaData(faceName, out _FaceAlphaInfo) == false)
                {
                    DataManager.DebugLogError("Adjutant face alpha not found. = " + faceName);
                }
                else
                {
                    // Copies the slot's material so the textures set here apply only to this face.
                    Material _NewMat = new Material(gameScene.gameUI.adjutantFaces[i].material);
                    _NewMat.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(_FaceAlphaInfo.m_strFaceImage));
                    _NewMat.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(_FaceAlphaInfo.m_strAlphaImage));
                    _NewMat.SetFloat("_AlphaIndex", _FaceAlphaInfo.m_nAlphaIndex);
                    gameScene.gameUI.adjutantFaces[i].material = _NewMat;

                    gameScene.EnableAdjutantContainer(i, true);

                    NGUITools.SetActive(gameScene.gameUI.adjutantFaces[i].gameObject, true);

                    // Reads gameScene.adjutants[i] right away, which relies on InitAdjutant having
                    // delivered the adjutant before it returns.
                    gameScene.OnAdjutantHP(gameScene.adjutants[i].GetHP(), gameScene.adjutants[i].nMaxHP, i);
                }
            }
        }
        gameScene.gameUI.AdjutantGrid.Reposition();
    }

    public void OnArriveMount()
    {
        // Called when a rider's mount arrives. If the rider is our current hero it becomes the
        // controlled player at full HP, knocks down the opposing side and brings in its adjutants;
        // otherwise our side is knocked down and the opponent's adjutants spawn. Either way the
        // rider dismounts in place and ridePlayer is cleared.
        if (ridePlayer == myPlayers[mySlot])
        {
            KnockDownAllVSMob();

            gameScene.player.name = "playerOld";
            // Switching gameScene.player here hands control from the fallen hero to the newcomer
            // in the non-PVP flow started by OnDieDominionPlay.
            gameScene.player = ridePlayer;
            if (isPVP) gameScene.player.nHumanControlType = 7;

            gameScene.followCamera.target = gameScene.player.transform;
            gameScene.player.SetHP(gameScene.player.nMaxHP);
            gameScene.OnHP(gameScene.player.GetHP(), gameScene.player.nMaxHP);

            GenMyAdjutant();
            // The passive skill link pairs the hero with adjutant 0 in both directions.
            gameScene.player.InitPassiveSkillLinkPlayer(gameScene.adjutants[0]);
            if (gameScene.adjutants[0] != null)
            {
                gameScene.adjutants[0].InitPassiveSkillLinkAdjutant(gameScene.player);
            }

            gameScene.InitDeathBlowHitCount();
        }
        else
        {
            KnockDownAllMyMob();
            GenVSAdjutant();
            vsPlayers[vsSlot].InitPassiveSkillLinkPlayer(vsAdjutants[vsSlot, 0]);
            if (vsAdjutants[vsSlot, 0] != null)
            {
                vsAdjutants[vsSlot, 0].InitPassiveSkillLinkAdjutant(vsPlayers[vsSlot]);
            }
        }

        gameScene.SetFaceTexture(gameScene.player.strCharKey);
        gameScene.UpdateGameButtons();

        ridePlayer.ReleaseMount();
        ridePlayer.Warp(ridePlayer.transform.position);

        ridePlayer = null;

        if (isPVP)
        {
            vsPlayers[vsSlot].colRim = Color.red;

            gameScene.UpdatePVPHP(myPlayers[mySlot], vsPlayers[vsSlot], true);
        }

    }

    public int GetCharSlot()
    {
        return 0;
    }

    public int GetDominionIndex()
    {
        return dominionIndex;
    }

    protected void UpdateNextSlot()
    {
        // Hero switches after a death are delayed only in PVP; outside PVP, OnDieDominionPlay
        // switches at once.
        if (!isPVP)
            return;

        UpdateMyNextSlot();
        UpdateOtherNextSlot();
    }

    protected virtual void UpdateMyNextSlot()
    {
        // Runs three seconds after our hero died in PVP, using the stamp set by OnDieDominion.
        if (myNextSlotTime == 0f)
        {
            return;
        }

        // NextSlot 처리를 위해 애니 대기 시간을 두어준다.
        if (MainController.curTime < myNextSlotTime + 3.0f)
        {
            return;
        }

        myNextSlotTime = 0;

        // Both adjutants die with the hero and their HUD containers are hidden.
        if (gameScene.adjutants[0] != null && gameScene.adjutants[0].GetHP() > 0) gameScene.adjutants[0].DoDie();
        if (gameScene.adjutants[1] != null && gameScene.adjutants[1].GetHP() > 0) gameScene.adjutants[1].DoDie();

        for (int i = 0; i < 2; i++)
        {
            gameScene.EnableAdjutantContainer(i, false);
        }

        // The last hero is not destroyed, so gameScene.player still refers to a live object on the
        // defeat path below.
        if (mySlot < charSlots.Length - 1)
        {
            Object.Destroy(myPlayers[mySlot].gameObject);
            myPlayers[mySlot] = null;
        }

        mySlot++;

        // Out of heroes: restore the camera, drop the horse camera, clamp mySlot back to the last
        // index, zero the hero's HP, remove its mount and report defeat through the scene.
        if (mySlot >= charSlots.Length)
        {
            if (gameScene.cameraControl.enabled == false)
            {
                gameScene.cameraControl.enabled = true;
            }

            if (horseCam != null)
            {
                Object.Destroy(horseCam);
                horseCam = null;
            }

            mySlot = myPlayers.Length - 1;

            gameScene.player.SetHP(0);

            if (gameScene.player.myMount != null)
            {
                Mount _Mount = gameScene.player.myMount;
                gameScene.player.ReleaseMount();
                Object.Destroy(_Mount.gameObject);
            }

            gameScene.isPlaying = false;
            gameScene.OnDieDominion();

            return;
        }

        // Next hero: spawned from the selection order at mySlot, made the controlled player with
        // control type 7 and given our dominion bonuses from DataManager; the skill and PVP UI are
        // then reset.
        gameScene.player.name = "playerOld";

        stCharacter _Char = DataManager.GetSelectedChar(mySlot);
        DataManager.DebugLog("OnNextSlot stChar.strKey : " + _Char.strKey);
        gameScene.InitPlayer(_Char, out myPlayers[mySlot]);
        gameScene.player = myPlayers[mySlot];
        gameScene.player.nHumanControlType = 7;

        gameScene.followCamera.target = gameScene.player.transform;

        int addATT = DataManager.GetAddDominionATT();

        int addDEF = DataManager.GetAddDominionDEF();

        int addSkill = DataManager.GetAddDominionSkill();

        int addDominionHP = DataManager.GetAddDominionHP();

        if (gameScene.player != null)
        {
            gameScene.player.SetAddDominionEffect(addATT, addDEF, addSkill, addDominionHP);
            gameScene.player.UpdateAddDominionEffect();
        }

        mySelectedCount++;

        gameScene.InitSkillCool();
        gameScene.UpdateSkillUI(_Char);
        gameScene.InitPVPUI();
        // 체력을 초기화 해준다.
        gameScene.UpdatePVPHP(gameScene.player, vsPlayers[vsSlot], true);
        gameScene.UpdatePVPSubPlayerCount(myCharCount, mySelectedCount, vsCharCount, vsSelectedCount);

        // Both sides return to the start positions saved in OnMountVSResult.
        myPlayers[mySlot].Warp(myStartPos);
        vsPlayers[vsSlot].Warp(vsStartPos);

        GenMyAdjutant();
        gameScene.InitDeathBlowHitCount();

        // NextSlot message for our side: our new hero's max HP, with -1 in the opponent's field.
        string data = "BattleEntrust";
        data += "\tNextSlot";
        data += "\t" + myPlayers[mySlot].nMaxHP;
        data += "\t-1";
        data += "\n";
        MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.targetInfo.userKey, data);
		
    }

    public void OnDieDominionPlay()
    {
        // Non-PVP replacement: kills our adjutants, moves to the next selected hero and, if one is
        // left, spawns it and summons a mount that carries it to the fallen hero; OnArriveMount
        // later makes it the controlled player.
        if (gameScene.adjutants[0] != null && gameScene.adjutants[0].GetHP() > 0) gameScene.adjutants[0].DoDie();
        if (gameScene.adjutants[1] != null && gameScene.adjutants[1].GetHP() > 0) gameScene.adjutants[1].DoDie();

        for (int i = 0; i < 2; i++)
        {
            gameScene.EnableAdjutantContainer(i, false);
        }

        mySlot++;

        // Defeat handling matches UpdateMyNextSlot: camera back, horse camera gone, mySlot
        // clamped, HP 0 and mount removed.
        if (mySlot >= charSlots.Length)
        {
            if (gameScene.cameraControl.enabled == false)
            {
                gameScene.cameraControl.enabled = true;
            }

            if (horseCam != null)
            {
                Object.Destroy(horseCam);
                horseCam = null;
            }

            mySlot = myPlayers.Length - 1;

            gameScene.player.SetHP(0);

            if (gameScene.player.myMount != null)
            {
                Mount _Mount = gameScene.player.myMount;
                gameScene.player.ReleaseMount();
                Object.Destroy(_Mount.gameObject);
            }

            gameScene.isPlaying = false;
            gameScene.OnDieDominion();

            return;
        }

        stCharacter _Char = DataManager.GetSelectedChar(mySlot);
        DataManager.DebugLog("OnNextSlot stChar.strKey : " + _Char.strKey);
        gameScene.InitPlayer(_Char, out myPlayers[mySlot]);

        // The new hero waits as ridePlayer until UpdateDominionRideMount seats it.
        ridePlayer = myPlayers[mySlot];
        stItemList item;
        if (DataManager.GetItemList(20000, out item))
        {
            // The mount runs to gameScene.player, which is still the fallen hero at this point.
            // Without the item's data no mount comes and rideMountTime stays 0.
            OnItemSummonMountDominionPlay(item, gameScene.player.transform.position, out rideMount);

            rideMountTime = MainController.curTime;
        }

        int addATT = DataManager.GetAddDominionATT();

        int addDEF = DataManager.GetAddDominionDEF();

        int addSkill = DataManager.GetAddDominionSkill();

        int addDominionHP = DataManager.GetAddDominionHP();

        if (ridePlayer != null)
        {
            ridePlayer.SetAddDominionEffect(addATT, addDEF, addSkill, addDominionHP);
            ridePlayer.UpdateAddDominionEffect();
        }

        mySelectedCount++;

        gameScene.InitSkillCool();
        gameScene.UpdateSkillUI(_Char);
        gameScene.UpdatePVPSubPlayerCount(myCharCount, mySelectedCount, vsCharCount, vsSelectedCount);

        // 서버에 인원이 들어왔다는 것을 알리고, 서버에 해당 정보를 보내주어 GameManager에서 관리하도록 한다.
        string data = "BattleEntrust";
        data += "\tNextSlot";
        data += "\t" + myPlayers[mySlot].nMaxHP;
        data += "\t-1";
        data += "\n";
        MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.targetInfo.userKey, data);
    }

    public void OnDieDominion()
    {
        // Outside PVP the switch happens at once. In PVP a death during the mounted charge is
        // ignored; otherwise UpdateMyNextSlot handles it three seconds later.
        if (!isPVP)
        {
            OnDieDominionPlay();
        }
        else
        {
            if (isMountRunning) return;

            // NextSlot을 부른 스탬프 찍기
            myNextSlotTime = MainController.curTime;

            return;
        }
    }

    protected virtual void UpdateOtherNextSlot()
    {
        // Opponent counterpart of UpdateMyNextSlot, started by OnDieOtherPlayer.
        if (otherNextSlotTime == 0f)
            return;

        // NextSlot 처리를 위해 애니 대기 시간을 두어준다.
        if (MainController.curTime < otherNextSlotTime + 3.0f)
            return;

        otherNextSlotTime = 0;

        // Kept before the index advances so the camera can still target the last opponent after a
        // win.
        Human tempOld = vsPlayers[vsSlot];

        if (vsAdjutants[vsSlot, 0] != null && vsAdjutants[vsSlot, 0].GetHP() > 0) vsAdjutants[vsSlot, 0].DoDie();
        if (vsAdjutants[vsSlot, 1] != null && vsAdjutants[vsSlot, 1].GetHP() > 0) vsAdjutants[vsSlot, 1].DoDie();

        // 매칭이 끝난 이전 플레이어는 제거한다
        if (vsSlot < vsPlayers.Length - 1)
        {
            // The last opponent is left in place, so vsPlayers[vsSlot - 1] is still a live object
            // in the win branch.
            Object.Destroy(vsPlayers[vsSlot].gameObject);
            vsPlayers[vsSlot] = null;
        }

        vsSlot++;

        // No opponents left: restore the cameras, remove the last opponent's mount, show the clear
        // screen and send EndBattle with true.
        if (vsSlot >= vsPlayers.Length)
        {
            if (gameScene.cameraControl.enabled == false)
            {
                gameScene.cameraControl.enabled = true;
            }

            if (horseCam != null)
            {
                Object.Destroy(horseCam);
                horseCam = null;
            }

            if (vsPlayers[vsSlot - 1].myMount != null)
            {
                Mount _Mount = vsPlayers[vsSlot - 1].myMount;
                vsPlayers[vsSlot - 1].ReleaseMount();
                Object.Destroy(_Mount.gameObject);
            }

            gameScene.followCamera.target = tempOld.transform;
            gameScene.OnClearGame();
            gameScene.isPlaying = false;

            string data = "BattleEntrust";
            data += "\tEndBattle";
            data += "\ttrue";
            data += "\n";
            MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.targetInfo.userKey, data);

            return;
        }

        // 다음 캐릭터 만들기
        gameScene.InitPlayer(vsChars[vsSlot], out vsPlayers[vsSlot]);
        // The next opponent fights on foot right away: AI on, enemy clan, set as ridePlayer, and
        // no mount is summoned here.
        vsPlayers[vsSlot].name = "playerVS" + vsSlot;
        vsPlayers[vsSlot].nHumanControlType = 10;
        vsPlayers[vsSlot].isAIActive = true;
        vsPlayers[vsSlot].SetClan(E_CALN.eCL_ENEMY);

        ridePlayer = vsPlayers[vsSlot];

        vsSelectedCount++;

        gameScene.InitPVPUI();
        // 체력을 초기화 해준다.
        gameScene.UpdatePVPHP(gameScene.player, vsPlayers[vsSlot], true);
        gameScene.UpdatePVPSubPlayerCount(myCharCount, mySelectedCount, vsCharCount, vsSelectedCount);

        myPlayers[mySlot].Warp(myStartPos);
        vsPlayers[vsSlot].Warp(vsStartPos);

        GenVSAdjutant();

        // 서버에 인원이 들어왔다는 것을 알리고, 서버에 해당 정보를 보내주어 GameManager에서 관리하도록 한다.
        string nextData = "BattleEntrust";
        // NextSlot message for the opponent: -1 in our field, the new opponent's max HP in theirs.
        nextData += "\tNextSlot";
        nextData += "\t-1";
        nextData += "\t" + vsPlayers[vsSlot].nMaxHP;
        nextData += "\n";
        MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.targetInfo.userKey, nextData);
    }

    public void OnDieOtherPlayer()
    {
        // NextSlot을 부른 스탬프 찍기
        otherNextSlotTime = MainController.curTime;
    }

    protected void MoveToTarget()
    {
        // Steers the opponent straight at our hero on the ground plane at speed 1; AIPlayer
        // reissues this every frame while out of range.
        Vector3 v = Vector3.zero;
        v = gameScene.player.transform.position - vsPlayers[vsSlot].transform.position; v.y = 0;

        vsPlayers[vsSlot].SetCharDir(v);
        vsPlayers[vsSlot].SetTargetSpeed(1);
    }

    protected void DoCommonAttack()
    {
        // Moves the opponent's combo on by one step per frame when the animator allows it: ready
        // starts attack 1, and each attack state with canCombo queues the next. After attack 4 the
        // attack type switches to 1 for attacks 5 to 8, and after attack 8 it switches back to 0
        // and restarts at 1. Any other state, or a running skill, leaves it alone.
        if (vsPlayers[vsSlot].IsSkillAttack())
        {
            return;
        }

        int current = vsPlayers[vsSlot].GetAniState();

        if (current == Attacker.STATE_NAME_READY)
        {
            vsPlayers[vsSlot].SetAttack(1);
        }
        else if (current == Attacker.STATE_NAME_ATTACK1 && vsPlayers[vsSlot].canCombo)
        {
            vsPlayers[vsSlot].SetAttack(2);
        }
        else if (current == Attacker.STATE_NAME_ATTACK2 && vsPlayers[vsSlot].canCombo)
        {
            vsPlayers[vsSlot].SetAttack(3);
        }
        else if (current == Attacker.STATE_NAME_ATTACK3 && vsPlayers[vsSlot].canCombo)
        {
            vsPlayers[vsSlot].SetAttack(4);
        }
        else if (current == Attacker.STATE_NAME_ATTACK4 && vsPlayers[vsSlot].canCombo)
        {
            vsPlayers[vsSlot].SetAniAttackType(1);
            vsPlayers[vsSlot].SetAttack(5);
        }
        else if (current == Attacker.STATE_NAME_ATTACK5 && vsPlayers[vsSlot].canCombo)
        {
            vsPlayers[vsSlot].SetAttack(6);
        }
        else if (current == Attacker.STATE_NAME_ATTACK6 && vsPlayers[vsSlot].canCombo)
        {
            vsPlayers[vsSlot].SetAttack(7);
        }
        else if (current == Attacker.STATE_NAME_ATTACK7 && vsPlayers[vsSlot].canCombo)
        {
            vsPlayers[vsSlot].SetAttack(8);
        }
        else if (current == Attacker.STATE_NAME_ATTACK8 && vsPlayers[vsSlot].canCombo)
        {
            vsPlayers[vsSlot].SetAniAttackType(0);
            vsPlayers[vsSlot].SetAttack(1);
        }
    }

    public virtual void OnOtherPlayerHP(int hp, int maxHP)
    {
        // hp bar
        gameScene.UpdatePVPHP(gameScene.player, vsPlayers[vsSlot]);

        // HP message for the opponent: -1 in our field, then its HP and both heroes' character
        // keys, e.g. BattleEntrust, HP, -1, 350, our key, their key. At 0 HP the switch is
        // scheduled and a Die message follows in the same layout.
        string data = "BattleEntrust";
        data += "\tHP";
        data += "\t-1";
        data += "\t" + hp.ToString();

        data += "\t" + gameScene.player.strCharKey;
        data += "\t" + vsPlayers[vsSlot].strCharKey;
        data += "\n";
        MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.targetInfo.userKey, data);

        if (hp == 0)
        {
            OnDieOtherPlayer();

            data = "BattleEntrust";
            data += "\tDie";
            data += "\t-1";
            data += "\t0";
            data += "\t" + gameScene.player.strCharKey;
            data += "\t" + vsPlayers[vsSlot].strCharKey;
            data += "\n";
            MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.targetInfo.userKey, data);
        }
    }

    public virtual void OnMyPlayerHP(int hp, int maxHP)
    {
        // hp bar
        gameScene.UpdatePVPHP(gameScene.player, vsPlayers[vsSlot]);
        gameScene.OnHP(gameScene.player.GetHP(), gameScene.player.nMaxHP);

        // Mirror of OnOtherPlayerHP with our HP first and -1 for the opponent; a Die message
        // follows at 0, while the hero switch itself comes from OnDieDominion.
        string data = "BattleEntrust";
        data += "\tHP";
        data += "\t" + hp.ToString();
        data += "\t-1";

        data += "\t" + gameScene.player.strCharKey;
        data += "\t" + vsPlayers[vsSlot].strCharKey;
        data += "\n";
        MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.targetInfo.userKey, data);

        if (hp == 0)
        {
            data = "BattleEntrust";
            data += "\tDie";
            data += "\t0";
            data += "\t-1";
            data += "\t" + gameScene.player.strCharKey;
            data += "\t" + vsPlayers[vsSlot].strCharKey;
            data += "\n";
            MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.targetInfo.userKey, data);
        }
    }

    public void SetDialogCam(Human human, int type = 0)
    {
        // Takes the view from the follow and control cameras until UpdatePVPDialog2 gives it back.
        gameScene.followCamera.enabled = false;
        gameScene.cameraControl.enabled = false;

        if (dialogCam != null)
        {
            Object.Destroy(dialogCam);
            dialogCam = null;
        }

        // Spawned at the speaker's animated root and aimed at its neck bone while the talk
        // animation plays.
        dialogCam = Object.Instantiate(gameScene.dialogCamPrefab, human.anim[0].transform.position, human.anim[0].transform.rotation) as GameObject;
        SmoothLookAtCam _Cam = dialogCam.GetComponentInChildren<SmoothLookAtCam>();
        Transform dummyNeck = human.FindBone("Bip01 Neck");
        _Cam.target = dummyNeck;

        human.anim[0].Play(Attacker.STATE_NAME_TALK);

        // Type 0 starts the first dialog timer, any other type the second.
        if (type == 0)
        {
            dialogTime1 = MainController.curTime;
        }
        else
        {
            dialogTime2 = MainController.curTime;
        }
    }

    public virtual void UpdatePVPDialog1()
    {
        // PVP_START seconds after the first speaker, moves the close-up to dialogPlayer and shows
        // its line. Our line comes from the PlayerDialogText preference, falling back to the
        // default, and the opponent's line is vsDialog. It then clears its stamp and starts the
        // second timer.
        if (dialogTime1 == 0f)
        {
            return;
        }

        if (MainController.curTime < dialogTime1 + PVP_START)
        {
            return;
        }

        SetDialogCam(dialogPlayer, 1);

        if (dialogPlayer == gameScene.player)
        {
            string dialog = DataManager.prefs.GetString("PlayerDialogText");
            if (string.IsNullOrEmpty(dialog))
            {
                dialog = DataManager._strDefaultPlayerDialog;
            }

            gameScene.SetPVPDialog(1, DataManager.myInfo.nickname, dialogPlayer.charInfo.strKey, dialog);
        }
        else
        {
            gameScene.SetPVPDialog(1, vsUserName, dialogPlayer.charInfo.strKey, vsDialog);
        }

        dialogTime1 = 0;

        dialogTime2 = MainController.curTime;
    }

    public virtual void UpdatePVPDialog2()
    {
        // After another PVP_START seconds, removes the dialog camera, returns the follow camera to
        // our hero and starts the charge through OnMountVSResult.
        if (dialogTime2 == 0f)
        {
            return;
        }

        if (MainController.curTime < dialogTime2 + PVP_START)
        {
            return;
        }

        if (dialogCam != null)
        {
            Object.Destroy(dialogCam);
            dialogCam = null;
        }

        gameScene.followCamera.enabled = true;
        gameScene.cameraControl.enabled = true;
        gameScene.followCamera.target = gameScene.player.transform;

        OnMountVSResult();

        dialogTime2 = 0;
    }

    public void UpdatePVPDialog()
    {
        UpdatePVPDialog1();
        UpdatePVPDialog2();
    }

    public virtual void UpdatePVPStartDialog()
    {
        // Waits until both mounts, both heroes and their animators exist, then does its setup once
        // and clears its stamp.
        if (startDialogTime == 0f)
        {
            return;
        }

        if (mountMine != null && mountOther != null && myPlayers[mySlot] != null && myPlayers[mySlot].anim != null && myPlayers[mySlot].anim[0] != null &&
            vsPlayers[vsSlot] != null && vsPlayers[vsSlot].anim != null && vsPlayers[vsSlot].anim[0] != null)
        {
            if (myPlayers[mySlot].myMount == null)
            {
                // 연전하는 NPC로 인해 마운트를 강제로 태운다.
                myPlayers[mySlot].SetMount(mountMine);
                gameScene.HideControlUI();
            }

            if (vsPlayers[vsSlot].myMount == null)
            {
                vsPlayers[vsSlot].SetMount(mountOther);
            }

            // Both heroes are seated, the mounts' nav meshes stopped and the run speed set to 0,
            // so the pair stands still through the dialogs; termRide is set to 1000 on both
            // mounts.
            mountMine.termRide = 1000;
            mountOther.termRide = 1000;

            if (mountMine.navMeshAgent != null)
            {
                mountMine.DisableNavMesh();
            }

            if (mountOther.navMeshAgent != null)
            {
                mountOther.DisableNavMesh();
            }

            myPlayers[mySlot].anim[0].SetFloat("Speed", 0f);
            vsPlayers[vsSlot].anim[0].SetFloat("Speed", 0f);
            // Rims are dimmed to 85 % of the default color during the dialogs.
            myPlayers[mySlot].colRim = SceneState.DEFAULT_RIM_COLOR * 0.85f;
            myPlayers[mySlot].SetRim(myPlayers[mySlot].colRim);
            vsPlayers[vsSlot].colRim = SceneState.DEFAULT_RIM_COLOR * 0.85f;
            vsPlayers[vsSlot].SetRim(vsPlayers[vsSlot].colRim);
            startDialogTime = 0;
            // ridePlayer speaks first; TargetGeneralsCallback and OnMountVSSlot set it to the
            // opponent, so the opponent talks before dialogPlayer, our hero.
            SetDialogCam(ridePlayer, 0);

            if (ridePlayer == gameScene.player)
            {
                string dialog = DataManager.prefs.GetString("PlayerDialogText");
                if (string.IsNullOrEmpty(dialog))
                {
                    dialog = DataManager._strDefaultPlayerDialog;
                }

                gameScene.SetPVPDialog(1, DataManager.myInfo.nickname, ridePlayer.charInfo.strKey, dialog);
            }
            else
            {
                gameScene.SetPVPDialog(1, vsUserName, ridePlayer.charInfo.strKey, vsDialog);
            }
        }
    }

    protected virtual void OnMountVSResult()    
    {
        // Starts the charge: stamps vsMountTime for UpdateVSMount and sends each mount toward a
        // mirrored point on the far side.
        vsMountTime = MainController.curTime;

        myStartPos = mountMine.transform.position;
        vsStartPos = mountOther.transform.position;

        // Scaling x by −0.3 sends each mount past the centre line: a mount at x = 20 charges to x
        // = −6, one at x = −20 to x = 6. These targets are kept as the positions heroes return to
        // on later slot changes.
        myStartPos.x = myStartPos.x * -0.3f;
        vsStartPos.x = vsStartPos.x * -0.3f;

        myStartPos.y = gameScene.GetHeight(myStartPos);
        vsStartPos.y = gameScene.GetHeight(vsStartPos);

        mountMine.MoveStart2(myStartPos);
        mountOther.MoveStart2(vsStartPos);

        myPlayers[mySlot].anim[0].SetFloat("Speed", 1f);
        vsPlayers[vsSlot].anim[0].SetFloat("Speed", 1f);
        // The horse camera plays the offense animation when this client attacks (table type 1 with
        // a target user key) and the defense one otherwise.
        horseCam.gameObject.SetActive(true);

        if (PVPRealTime.tableType == 1 && DataManager.targetUserKey.Length > 0)
        {
            // 공격자 일 때
            horseCam.animation.Play("HorseCam@Offense");
        }
        else
        {
            // 방어자 일 때
            horseCam.animation.Play("HorseCam@Defense");
        }
        // VS! 연출
        gameScene.SetPVPDialog(3, string.Empty, string.Empty, string.Empty);
    }

    protected void UpdateVSSlow()
    {
        // Turns on slow motion once, MOUNT_SCENE_DRAMA_DELAY seconds after the charge run starts.
        if (vsSlowTime == 0)
        {
            return;
        }

        float tempTerm = MainController.curTime - vsSlowTime;
        if (tempTerm > MOUNT_SCENE_DRAMA_DELAY)
        {
            gameScene.SetSlowMotion(1.5f);
            vsSlowTime = 0f;
        }
    }

    protected virtual void UpdateVSMount()
    {
        // MOUNT_SCENE_START seconds after OnMountVSResult, sets isMountRunning, plays the run
        // animation on both heroes and starts the slow-motion timer.
        if (vsMountTime == 0)
        {
            return;
        }

        float tempTerm = MainController.curTime - vsMountTime;
        if (tempTerm > MOUNT_SCENE_START)
        {
            // 달리기 시작
            DataManager.DebugLog("Term : " + tempTerm);

            isMountRunning = true;

            gameScene.player.anim[0].speed = 1f;
            gameScene.player.anim[0].Play(Attacker.STATE_NAME_RUN);

            vsPlayers[vsSlot].anim[0].speed = 1f;
            vsPlayers[vsSlot].anim[0].Play(Attacker.STATE_NAME_RUN);

            vsSlowTime = MainController.curTime;

            // 슬로우 연출 시간 등록
            vsMountTime = 0f;
        }
    }

    protected int CalcMountVSHP(Player target, Player attacker)
    {
        // Applies one side's clash damage to target. The attacker's skill in charInfo.skills[6]
        // gives the base damage, raised by the target's EF_MOUNT_DAMAGE percent (20 gives ×1.2),
        // and the HP passed to SetHP is at least 1. Without the skill data it returns 100 and
        // leaves HP unchanged.
        stSkillData _SkillInfo;
        if (DataManager.GetSkillData(attacker.charInfo.skills[6].nID, out _SkillInfo) == false) return 100;

        float effect = target.GetEffect(DataManager.GetStringDefine("EF_MOUNT_DAMAGE"));

        int damage = attacker.GetSkillDamage(_SkillInfo);
        damage = (int)(damage * (1f + effect / 100));

        int hp = target.GetHP() - damage;
        if (hp < 1)
        {
            hp = 1;
        }
        target.SetHP(hp);
        // Integer percentage of HP left, then its squared distance from full: 60 % left gives (60
        // − 100)² / 100 = 16, and full HP gives 0.
        float ratePercent = target.GetHP() * 100 / target.nMaxHP;
        float fRemainHPRate = (ratePercent - 100.0f) * (ratePercent - 100.0f) / 100.0f;

        return (int)fRemainHPRate;
    }

    protected virtual void UpdateMountRelease()
    {
        // Runs mountReleaseTerm seconds after OnHitEvent. With vsResult 0 both heroes dismount at
        // mirrored start points facing the centre, adjutants come in, the opponent's AI starts,
        // the cameras return and the round begins. The clash effects are then removed and
        // OnMountVSSlot decides on slot changes.
        if (mountReleaseTime == 0)
        {
            return;
        }

        if (MainController.curTime < mountReleaseTime + mountReleaseTerm)
        {
            return;
        }

        int index = vsResult;

        mountReleaseTime = 0;

        if (gameScene.player.myMount != null && index == 0)
        {
            Vector3 pos = gameScene.player.myMount.transform.position;
            pos.x = DataManager.pvpPositions[DataManager.pvpPositionIndex].myX;
            pos.z = DataManager.pvpPositions[DataManager.pvpPositionIndex].myZ;
            // Uses the same −0.3 mirroring as OnMountVSResult on the configured start x; a point
            // with x < 0 faces +90° and any other −90°, which turns the hero toward x = 0.
            pos.x = pos.x * -0.3f;
            pos.y = gameScene.GetHeight(pos);
            gameScene.player.ReleaseMount();
            gameScene.player.Warp(pos);

            if (pos.x < 0)
            {
                gameScene.player.SetCharAngle(90.0f);
            }
            else
            {
                gameScene.player.SetCharAngle(-90.0f);
            }

            GenMyAdjutant();
        }

        if (vsPlayers[vsSlot].myMount != null && index == 0)
        {
            Vector3 pos = vsPlayers[vsSlot].myMount.transform.position;
            pos.x = DataManager.pvpPositions[2].vsX;
            pos.z = DataManager.pvpPositions[2].vsZ;
            pos.x = pos.x * -0.3f;
            pos.y = gameScene.GetHeight(pos);
            vsPlayers[vsSlot].ReleaseMount();
            vsPlayers[vsSlot].Warp(pos);

            if (pos.x < 0)
            {
                vsPlayers[vsSlot].SetCharAngle(90.0f);
            }
            else
            {
                vsPlayers[vsSlot].SetCharAngle(-90.0f);
            }

            vsPlayers[vsSlot].isAIActive = true;
            GenVSAdjutant();
            vsPlayers[vsSlot].InitPassiveSkillLinkPlayer(vsAdjutants[vsSlot, 0]);
            if (vsAdjutants[vsSlot, 0] != null)
            {
                vsAdjutants[vsSlot, 0].InitPassiveSkillLinkAdjutant(vsPlayers[vsSlot]);
            }
        }

        if (index == 0)
        {
            gameScene.followCamera.enabled = true;
            gameScene.cameraControl.enabled = true;

            // From now on UpdateRimPower pulses the opposing side red.
            rimEnabled = true;

            if (horseCam != null)
            {
                Object.Destroy(horseCam);
                horseCam = null;
            }

            gameScene.EndMountScene();
            gameScene.SetPVPRound();
        }

        if (myFX != null)
        {
            Object.Destroy(myFX);
            myFX = null;
        }

        if (vsFX != null)
        {
            Object.Destroy(vsFX);
            vsFX = null;
        }

        OnMountVSSlot();
    }

    protected void HitEffect()
    {
        // The clash effect is placed at the world origin at ground height, the centre both charges
        // cross.
        GameObject hit = MainController.dataMgr.LoadFXObj("fx_pvphorse_hit");
        Vector3 vPos = Vector3.zero;
        vPos.y = gameScene.GetHeight(vPos);
        Object.Instantiate(hit, vPos, Quaternion.identity);
    }

    public virtual void OnHitEvent(Human obj)
    {
        // Resolves the mounted clash: both sides damage each other at once, vsResult is reset to 0
        // before the HP handlers broadcast both values, and mountReleaseTime schedules
        // UpdateMountRelease.
        int damageMy = CalcMountVSHP(gameScene.player, vsPlayers[vsSlot]);
        int damageOther = CalcMountVSHP(vsPlayers[vsSlot], gameScene.player);

        HitEffect();

        vsResult = 0;

        int hp1 = gameScene.player.GetHP();
        int hp2 = vsPlayers[vsSlot].GetHP();

        OnMyPlayerHP(hp1, gameScene.player.nMaxHP);
        OnOtherPlayerHP(hp2, vsPlayers[vsSlot].nMaxHP);

        // The release waits 4 seconds by default and 2 after a draw.
        mountReleaseTerm = 4f;

        if (vsResult == 0)
        {
            gameScene.player.SetHPNetwork(hp1);
            vsPlayers[vsSlot].SetHPNetwork(hp2);
            isMountRunning = false;
            mountReleaseTerm = 2f;
        }
        else if (obj == gameScene.player && vsResult == 1)
        {
            gameScene.player.SetHPNetwork(hp1);
            vsPlayers[vsSlot].SetHPNetwork(hp2);
            isMountRunning = false;
        }
        else if (obj == vsPlayers[vsSlot] && vsResult == -1)
        {
            gameScene.player.SetHPNetwork(hp1);
            vsPlayers[vsSlot].SetHPNetwork(hp2);
            isMountRunning = false;
        }
        else if (vsResult == 2)
        {
            gameScene.player.DoKnockDown();
            gameScene.player.SetHPNetwork(hp1);
            vsPlayers[vsSlot].SetHPNetwork(hp2);
            isMountRunning = false;
        }

        // The showdown display gets each side's total missing HP, not just this clash's damage:
        // max 1000 with 700 left shows 300.
        int my = myPlayers[mySlot].nMaxHP - hp1;
        int vs = vsPlayers[vsSlot].nMaxHP - hp2;

        gameScene.ShowPVPShowdownDamage(my, myPlayers[mySlot].nMaxHP, vs, vsPlayers[vsSlot].nMaxHP);

        gameScene.UpdatePVPHP(myPlayers[mySlot], vsPlayers[vsSlot], false);

        mountReleaseTime = MainController.curTime;
    }

    protected virtual void OnMountVSSlot()
    {
        if (vsResult == 0)
        {
            // 무승부 였다면 슬롯 넘어가지 않는다
            return;
        }

        // A clash result of 1 moves the opponent to its next hero and -1 moves us to ours; running
        // past our last hero reports defeat.
        int nextMine = mySlot;
        int nextVS = vsSlot;

        if (vsResult == 1)
        {
            nextVS++;
        }
        else if (vsResult == -1)
        {
            nextMine++;
        }

        if (nextMine >= myPlayers.Length)
        {
            gameScene.isPlaying = false;
            gameScene.OnDieDominion();

            return;
        }

        // When the opponent index is past the end, the camera targets the last opponent, the clear
        // screen shows and EndBattle is sent with true.
        if (vsSlot >= vsPlayers.Length)
        {
            gameScene.isPlaying = false;
            Human tempOld = vsPlayers[vsSlot - 1];
            gameScene.followCamera.target = tempOld.transform;
            gameScene.OnClearGame();

            string data = "BattleEntrust";
            data += "\tEndBattle";
            data += "\ttrue";
            data += "\n";
            MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.targetInfo.userKey, data);

            return;
        }

        stItemList _newItem;
        DataManager.GetItemList(20000, out _newItem);

        // Both return points come from pvpPositions[pvpPositionIndex], whereas GenVSPlayer places
        // the first opponent from index 2.
        Vector3 vStatMe = Vector3.zero;
        vStatMe.x = DataManager.pvpPositions[DataManager.pvpPositionIndex].myX;
        vStatMe.z = DataManager.pvpPositions[DataManager.pvpPositionIndex].myZ;
        vStatMe.y = gameScene.GetHeight(vStatMe);

        Vector3 vStatVS = Vector3.zero;
        vStatVS.x = DataManager.pvpPositions[DataManager.pvpPositionIndex].vsX;
        vStatVS.z = DataManager.pvpPositions[DataManager.pvpPositionIndex].vsZ;
        vStatVS.y = gameScene.GetHeight(vStatVS);

        DataManager.DebugLog("nMySlot : " + nextMine + " MY_SLOT : " + mySlot);
        DataManager.DebugLog("nVSSlot : " + nextVS + " VS_SLOT : " + vsSlot);

        // A side that lost its hero gets the next one with a fresh mount at its start point, and a
        // side that kept its hero is only warped back; the counters and HP bars reset for each new
        // hero.
        if (nextMine > mySlot)
        {
            Object.Destroy(myPlayers[mySlot].gameObject);
            myPlayers[mySlot] = null;
            mySlot = nextMine;

            gameScene.player.name = "playerOld";
            stCharacter _Char = DataManager.GetSelectedChar(mySlot);
            DataManager.DebugLog("OnMountVSSlot stChar.strKey : " + _Char.strKey);
            gameScene.InitPlayer(_Char, out myPlayers[mySlot]);
            gameScene.player = myPlayers[mySlot];
            gameScene.player.nHumanControlType = 7;

            gameScene.followCamera.target = gameScene.player.transform;
            gameScene.followCamera.enabled = true;

            Object.Destroy(mountMine.gameObject);
            mountMine = null;
            OnItemSummonMount(_newItem, vStatMe, out mountMine);

            mySelectedCount++;

            gameScene.InitPVPUI();
            // 체력을 초기화 해준다.
            gameScene.UpdatePVPHP(gameScene.player, vsPlayers[vsSlot], true);
            gameScene.UpdatePVPSubPlayerCount(myCharCount, mySelectedCount, vsCharCount, vsSelectedCount);
        }
        else
        {
            gameScene.player.Warp(vStatMe);
        }

        if (nextVS > vsSlot)
        {
            Object.Destroy(vsPlayers[vsSlot].gameObject);
            vsPlayers[vsSlot] = null;
            vsSlot = nextVS;

            gameScene.InitPlayer(vsChars[vsSlot], out vsPlayers[vsSlot]);
            vsPlayers[vsSlot].name = "playerVS" + vsSlot;
            vsPlayers[vsSlot].nHumanControlType = 10;
            vsPlayers[vsSlot].SetClan(E_CALN.eCL_ENEMY);
            vsPlayers[vsSlot].colRim = Color.red;
            Object.Destroy(mountOther.gameObject);
            mountOther = null;
            OnItemSummonMount(_newItem, vStatVS, out mountOther);

            vsSelectedCount++;

            gameScene.InitPVPUI();
            // 체력을 초기화 해준다.
            gameScene.UpdatePVPHP(gameScene.player, vsPlayers[vsSlot], true);
            gameScene.UpdatePVPSubPlayerCount(myCharCount, mySelectedCount, vsCharCount, vsSelectedCount);
        }
        else
        {
            vsPlayers[vsSlot].Warp(vStatVS);
        }

        // Re-arms the start dialog with the opponent speaking first again, so the next round
        // repeats dialog, charge and clash.
        if (vsResult != 0)
        {
            ridePlayer = vsPlayers[vsSlot];
            dialogPlayer = gameScene.player;

            startDialogTime = MainController.curTime;
        }
    }

    public bool OnItemSummonMount(stItemList item, Vector3 pos, out Mount newMount)
    {
        // Spawns the mount named by the item's EF_MOUNT effect at pos, facing +x when pos.x < 0
        // and −x otherwise, toward the centre. It returns false with newMount null when the item
        // has no mount or the mount data is missing.
        newMount = null;

        int item_effect = (int)DataManager.GetItemEffect(item, "EF_MOUNT");
        if (item_effect == 0)
        {
            DataManager.DebugLog("<color=lime>nMountIndex : 0</color>");
            return false;
        }

        stMount mount;
        if (DataManager.GetMountData(item_effect, out mount) == false)
        {
            DataManager.DebugLog("<color=lime>Can't get Mount Info</color>");
            return false;
        }

        string strMountName = "Mob/Mount/" + mount.meshName;
        
        Mount _NewMount = MainController.dataMgr.LoadMount(strMountName);

        Quaternion qtRot;
        if (pos.x < 0)
        {
            qtRot = Quaternion.Euler(0.0f, 90.0f, 0.0f);
        }
        else
        {
            qtRot = Quaternion.Euler(0.0f, -90.0f, 0.0f);
        }
        newMount = Object.Instantiate(_NewMount, pos, qtRot) as Mount;
        newMount.transform.parent = gameScene.transform;
        newMount.nMountIndex = item_effect;

        // Rebuilds the scene's mount list and IDs so the new mount is included.
        gameScene.mounts = gameScene.GetComponentsInChildren<Mount>();

        gameScene.InitMountID();

        MainController.soundMgr.PlaySoundInResource("FX/InGAME/Get_Jing", 1f);

        return true;
    }

    public bool OnItemSummonMountDominionPlay(stItemList _item, Vector3 vec, out Mount mount)
    {
        // Non-PVP variant: the mount appears at the fixed point (32, 0, 10) with no rotation and
        // runs to vec, where OnArriveMount takes over once it arrives.
        mount = null;

        int item_effect = (int)DataManager.GetItemEffect(_item, "EF_MOUNT");
        if (item_effect == 0)
        {
            DataManager.DebugLog("<color=lime>nMountIndex : 0</color>");
            return false;
        }

        stMount _Mount;
        if (DataManager.GetMountData(item_effect, out _Mount) == false)
        {
            DataManager.DebugLog("<color=lime>Can't get Mount Info</color>");
            return false;
        }

        string strMountName = "Mob/Mount/" + _Mount.meshName;
        DataManager.DebugLog("[OnItemSummonMount] strMeshName = " + strMountName);
        Mount _NewMount = MainController.dataMgr.LoadMount(strMountName);

        mount = Object.Instantiate(_NewMount, new Vector3(32, 0, 10), Quaternion.identity) as Mount;
        mount.transform.parent = gameScene.transform;
        mount.nMountIndex = item_effect;

        gameScene.mounts = gameScene.GetComponentsInChildren<Mount>();

        gameScene.InitMountID();

        mount.vecTarget = vec;
        mount.MoveStart(vec);

        MainController.soundMgr.PlaySoundInResource("FX/InGAME/Get_Jing", 1f);

        return true;
    }
}
