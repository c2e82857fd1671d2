/*
 * Runs one adjutant PvP match on top of a GamePlayScene, either a single 5 vs 5 fight or a
 * best-of-three 15 vs 15 match played five per round. Init spawns both rosters through
 * asynchronous load callbacks, and the last enemy load starts an intro in which a camera animation
 * and a dialog show each side's squad. The fight then runs as a chain of phases driven from
 * Update, each phase armed by storing MainController.curTime in a start field and disarmed by
 * setting it back to 0. HP totals and a 180-second limit decide a round, and the final result is
 * sent to the server before the result screen opens.
 */
using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;

public class AdjutantBattle
{
	public const int BATTLEANIWEIGHT_TRUE = 0;

	public const int BATTLEANIWEIGHT_FALSE = 1;

	public const int BATTLEUPDATE_WAITDELAY = 0;

	public const int BATTLEUPDATE_UPDATE = 1;

	public const int MAX_ROUND_COUNT = 3;

	public const int MAX_ADJUTANT_COUNT = 5;

	protected const int DAMAGE_TOTAL_UPDATE = 0;

	protected const int DAMAGE_MAX_UPDATE = 1;

	protected const float ADJUTANT_SPAWN_SPACE = 200f;

	protected const float UI_FORCEOUT_INTERVAL = 3f;

	protected const float PVP_DELAY_TIME = 5f;

	protected const float KKUT_DELAY_TIME = 1.5f;

	protected const float SKILLDLG_DELAY_TIME = 1f;

	protected const float PLAYTURN_DELAY_TIME = 180f;

	protected const float PVPGAMEEND_DELAY_TIME = 2f;

	protected const float DEF_EFFECT_DELAY_TIME = 1.5f;

	private const int MAX_SUMMON_ADJUTANT_COUNT = 3;

	public static int ms_style;

	public static int ms_roundMode = 0;

	// ms_roundMode: 0 the single-round 5 vs 5 battle, 1 the 15 vs 15 battle in rounds.
	public enum Mode { ePVP_5VS5 = 0, ePVP_15VS15 = 1 }
	// ms_style (in the 15 vs 15 battle): 0 a ranked battle, 1 a battle with a friend.
	public enum SubMode { ePVP_Normal = 0, ePVP_Friend = 1 }
	/// <summary>
	/// These properties are all aliases of ms_roundMode, so writing any one of them changes the
	/// value every other one returns.
	/// </summary>
	public static int GameMode { get { return ms_roundMode; } set { ms_roundMode = value; } }
	/// <summary>
	/// Alias of ms_style, which picks the ranked or friend end request and result layout in the 15
	/// vs 15 mode.
	/// </summary>
	public static int GameSubMode { get { return ms_style; } set { ms_style = value; } }
	public static int battleType { get { return ms_roundMode; } set { ms_roundMode = value; } }
	public static int nSelectedAdjutantType { get { return ms_roundMode; } set { ms_roundMode = value; } }
	public static int adjudantType { get { return ms_roundMode; } set { ms_roundMode = value; } }
	/// <summary>How the battle was entered: 1 from the friend screen (SubMode.ePVP_Friend).</summary>
	public static int adjutantBattleEnterType { get { return ms_style; } set { ms_style = value; } }

	/// <summary>The step the start request resets (0) before the battle begins; nothing reads it yet.</summary>
	public static int battleStep;

	/// <summary>1 shows both sides' win marks in the game UI whatever the result; a debugging switch, off.</summary>
	public static int ALLWAYS_RESULT;

	/// <summary>
	/// Per-slot spawn offsets for the five adjutants: x is added to the spawn X and y to the spawn
	/// Z. The enemy side subtracts x, so both lines mirror across the field.
	/// </summary>
	protected Vector2[] adjutantOffset;

	protected Adjutant[] myAdjutants;

	protected Adjutant[] vsAdjutants;

	/// <summary>
	/// Highest enemy slot (0–4) whose entry has a calc_unique_id. LoadVSAdjCallback starts the
	/// intro only when this slot finishes loading.
	/// </summary>
	protected int lastAdjVSIndex;

	/// <summary>
	/// Summoned mobs for each side, 20 slots each. A null entry is a free slot for SummonMyMob or
	/// SummonOtherMob.
	/// </summary>
	protected Enemy[] myMobs;

	protected Enemy[] vsMobs;

	protected GamePlayScene m_GamePlayScene;

	/// <summary>
	/// Time the match result was decided; 0 means no result yet. While it is non-zero, the HP check
	/// and the timer stop, and after 3 s UpdateEndGame runs the ending.
	/// </summary>
	protected float resultEffectStart;

	/// <summary>
	/// Time the ending started. UpdateSaveGame sends the result 5 s later, and a non-zero value
	/// also blocks UpdateCheckHP and UpdateEndGame.
	/// </summary>
	protected float saveGameStart;

	protected GameObject dialogCamera;

	/// <summary>
	/// Start of the 1.5 s showing the player's squad dialog. When it elapses, UpdatePVPDialog1
	/// switches to the opponent's squad.
	/// </summary>
	protected float pvpDialogCamStart;

	/// <summary>
	/// Start of the 1.5 s showing the opponent's dialog. When it elapses, UpdatePVPDialog2 restores
	/// the game cameras and starts the fight.
	/// </summary>
	protected float pvpDialogWaitStart;

	public bool bCheckHP;

	protected float checkHPStart;

	/// <summary>
	/// UpdateBattleCam never frames this human.
	/// </summary>
	protected Human lastDamageHuman;

	protected Vector3 cameraPosition;

	protected Vector3 cameraRotation;

	protected GameObject winCamera;

	protected GameObject loseCamera;

	protected NGUIAdjutantPVPGameUI battleUI;

	/// <summary>
	/// True while a round is being fought. Update shows the control UI only while it is set, and
	/// UpdateCheckHP does nothing while it is clear.
	/// </summary>
	protected bool bBattleAniWeight;

	/// <summary>
	/// Set once the end request has been sent, so UpdateEndGame does not arm another send.
	/// </summary>
	protected bool bUIForceOut;

	protected bool bEndGame;

	/// <summary>
	/// Despite its name, this holds the seconds elapsed since checkHPStart. The label shows 180
	/// minus this value.
	/// </summary>
	protected float remainTime;

	/// <summary>
	/// Play time passed to the result screen. In the round mode it adds up each round's elapsed
	/// time, and in the single mode it is the one fight's time.
	/// </summary>
	protected float ResultTime;

	/// <summary>
	/// True when the player's summed HP was strictly higher at the last HP check. It decides who
	/// takes a round that runs out of time, so a tie counts against the player.
	/// </summary>
	protected bool battleResult;

	protected GameObject battleCamObj;

	protected GameObject battleCamPrefab;

	protected GameObject pvpDialog;

	/// <summary>
	/// Zero-based round index. It selects the slice currentRound * 5 .. currentRound * 5 + 4 of
	/// both roster arrays, so round 1 reads entries 5–9.
	/// </summary>
	public int currentRound;

	/// <summary>
	/// Rounds won by the player (myRONCount) and by the opponent (vsRONCount). CheckResult ends the
	/// match when either reaches 2.
	/// </summary>
	public int myRONCount;

	public int vsRONCount;

	/// <summary>
	/// Time the pause before the next round started. UpdateNextRound rebuilds the field after 2 s.
	/// </summary>
	protected float nextRoundStart;

	/// <summary>
	/// Time the round banner appeared. UpdateRoundEffect starts the fight 1.5 s later.
	/// </summary>
	protected float roundEffectStart;

	/// <summary>
	/// Final result: -1 undecided, 1 player win, 0 player loss. It is sent to the server and
	/// selects the win or lose camera.
	/// </summary>
	protected int checkResult = -1;

	/// <summary>
	/// Slot of the player's adjutant the camera should follow; -1 means follow the first living
	/// one. UpdateBattleCam resets it to -1 when that adjutant is gone or dead.
	/// </summary>
	public int focusAdjutantIndex = -1;
	// The UI's names: the squad (round) fighting now, the adjutant picked for the camera, and the
	// round the dialog is shown for (past the first it hides the name texture).
	public int squadnum { get { return currentRound; } set { currentRound = value; } }
	public int selectAdjutant { get { return focusAdjutantIndex; } set { focusAdjutantIndex = value; } }
	public int leaderIndex { get { return currentRound; } }

	/// <summary>
	/// Team buffs whose members are all in the current round's squad. They are filled by GetDeck
	/// during the intro and cleared by NextRound, because GetDeck only appends.
	/// </summary>
	protected ArrayList myDeck = new ArrayList();

	protected ArrayList otherDeck = new ArrayList();

	/// <summary>
	/// Attack and defense multiplier from a leadership skill, one entry per round. It is 1 while no
	/// buff is active and is indexed by DataManager's current round number.
	/// </summary>
	public float[] pvpLeadership = new float[] { 1f, 1f, 1f };

	public float[] vsLeadership = new float[] { 1f, 1f, 1f };

	/// <summary>
	/// Active leadership buff per round. An nSkillIndex of 0 means none, and fStartTime plus
	/// mStayTime gives the expiry time.
	/// </summary>
	public stSkillEffect[] myLeadershipInfo = new stSkillEffect[3];

	public stSkillEffect[] vsLeadershipInfo = new stSkillEffect[3];

	/// <summary>
	/// Entry point for a match. It resets the result, builds the spawn offsets and switches
	/// DataManager into PvP mode before InitBattle spawns the first round.
	/// </summary>
	public void Init(GamePlayScene scene)
	{
		m_GamePlayScene = scene;
		checkResult = -1;
		adjutantOffset = new Vector2[]
		{
			new Vector2(0f, -4f),
			new Vector2(0f, 4f),
			new Vector2(-2f, -8f),
			new Vector2(-2f, 0f),
			new Vector2(-2f, 8f)
		};
		DataManager.pvpMode = 1;
		InitBattle();
	}

	/// <summary>
	/// Shared by the first round and by NextRound. It clears the HP-check state, then spawns
	/// adjutants, places the camera and rebinds the UI, in that order.
	/// </summary>
	private void InitBattle()
	{
		m_GamePlayScene.isChangeCloth = false;
		bCheckHP = false;
		checkHPStart = 0f;
		checkResult = -1;
		InitAdjutant();
		InitCam();
		InitUI();
	}

	/// <summary>
	/// New arrays drop every reference from the previous round. GetLastAdjVSIndex must run before
	/// GenOtherAdjutant so the intro trigger slot is known when the load callbacks arrive.
	/// </summary>
	private void InitAdjutant()
	{
		myAdjutants = new Adjutant[5];
		vsAdjutants = new Adjutant[5];
		myMobs = new Enemy[20];
		vsMobs = new Enemy[20];
		GetLastAdjVSIndex();
		GenMyAdjutant();
		GenOtherAdjutant();
	}

	private void InitCam()
	{
		// Opening overview shot: 20 units up, 30 back, pitched 35 degrees down with a 45-degree
		// field of view.
		m_GamePlayScene.myCam.transform.position = new Vector3(0f, 20f, -30f);
		cameraRotation = new Vector3(35f, 0f, 0f);
		m_GamePlayScene.myCam.transform.rotation = Quaternion.Euler(cameraRotation);
		m_GamePlayScene.myCam.fieldOfView = 45f;
	}

	private void InitUI()
	{
		if (battleUI == null)
		{
			battleUI = m_GamePlayScene.SceneUI.m_AdjutantPVPGameUIController;
		}
		battleUI.Init(this);
	}

	/// <summary>
	/// Creates the match camera rig only once and parents it to the scene. OtherAdjutantsCamera,
	/// SetWinCamera and SetLoseCamera use battleCamObj without creating it, so MyAdjutantsCamera
	/// must have run first.
	/// </summary>
	protected void InitAdjutantBattleCamera()
	{
		if (battleCamObj == null)
		{
			battleCamPrefab = MainController.dataMgr.LoadFXObj("Camera/AdjutantMatchCamAni");
			battleCamObj = (GameObject)UnityEngine.Object.Instantiate(battleCamPrefab, Vector3.zero, Quaternion.identity);
			battleCamObj.transform.parent = m_GamePlayScene.transform;
		}
	}

	/// <summary>
	/// DestroyImmediate removes the old adjutants before InitBattle spawns their replacements in
	/// the same frame.
	/// </summary>
	private void NextRound()
	{
		for (int i = 0; i < 5; i++)
		{
			if (myAdjutants[i] != null)
			{
				UnityEngine.Object.DestroyImmediate(((Component)myAdjutants[i]).gameObject);
				myAdjutants[i] = null;
			}
			if (vsAdjutants[i] != null)
			{
				UnityEngine.Object.DestroyImmediate(((Component)vsAdjutants[i]).gameObject);
				vsAdjutants[i] = null;
			}
		}
		// Clears the leftover damage numbers from the finished round.
		foreach (Transform item in m_GamePlayScene.SceneUI.DamagePanel.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		RemoveAllSummonMob();
		m_GamePlayScene.PlayPVPBGM();
		// Advances the round number that the leadership methods use as their array index.
		DataManager.myAdjutantPVPInfo.currentAdjutantBattleRoundNum++;
		// The decks are cleared because GetDeck appends, and the intro refills them for the new
		// squads.
		myDeck.Clear();
		otherDeck.Clear();
		InitBattle();
		battleUI.RefreshProfile();
	}

	/// <summary>
	/// Counts the deck's real member names, skipping empty strings, "NONE" and null. It then counts
	/// how many of those names are matched by the strUniqueID of some adjutant in adjs.
	/// </summary>
	private bool IncludedAdjutant(stTeamBuff deck, stAdjutant[] adjs)
	{
		int num = 0;
		for (int i = 0; i < deck.m_MemberName.Length; i++)
		{
			if (!(deck.m_MemberName[i] == string.Empty) && !(deck.m_MemberName[i] == "NONE") && deck.m_MemberName[i] != null)
			{
				num++;
			}
		}
		int num2 = 0;
		for (int j = 0; j < deck.m_MemberName.Length; j++)
		{
			for (int k = 0; k < adjs.Length; k++)
			{
				stAdjutantData data;
				// A deck applies only if every named member appears in the given roster. A deck
				// with no members always matches because 0 == 0; each member counts once, so
				// duplicates in the roster cannot stand in for a missing one.
				if (DataManager.GetAdjutantData(adjs[k].strID, out data) && deck.m_MemberName[j] == data.strUniqueID)
				{
					num2++;
					break;
				}
			}
		}
		if (num2 == num)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds to _deck every team buff from DataManager.deckCalcs whose members are all present in
	/// _info, in the dictionary's enumeration order.
	/// </summary>
	protected void GetDeck(ArrayList _deck, stAdjutant[] _info)
	{
		foreach (stTeamBuff value in DataManager.deckCalcs.Values)
		{
			if (IncludedAdjutant(value, _info))
			{
				_deck.Add(value);
			}
		}
	}

	/// <summary>
	/// Applies every collected deck to every non-null adjutant, calling SetDeckEffect and then
	/// UpdateDeckEffect for each pair. Three decks on five adjutants make fifteen pairs.
	/// </summary>
	protected void SetDeck(ArrayList _deck, Adjutant[] _adjutant)
	{
		for (int i = 0; i < _adjutant.Length; i++)
		{
			for (int j = 0; j < _deck.Count; j++)
			{
				stTeamBuff deckCalc = (stTeamBuff)_deck[j];
				if (_adjutant[i] != null)
				{
					_adjutant[i].SetDeckEffect(deckCalc);
					_adjutant[i].UpdateDeckEffect(deckCalc);
				}
			}
		}
	}

	/// <summary>
	/// Best-of-three decision, read only after at least two rounds (currentRound &gt; 1.5). For
	/// example, after a win and a loss, currentRound is 2 with counts 1 and 1, so it returns -1 and
	/// a third round follows. After two wins it returns 1.
	/// </summary>
	private int CheckResult()
	{
		float num = 1.5f;
		if ((float)currentRound > num)
		{
			if ((float)myRONCount > num)
			{
				return 1;
			}
			if ((float)vsRONCount > num)
			{
				return 0;
			}
		}
		return -1;
	}

	/// <summary>
	/// Replaces any open dialog with one showing the player's profile and this round's five
	/// entries. It also collects the player's team buffs into myDeck, which LoadVSAdjCallback
	/// applies right after this returns.
	/// </summary>
	protected void SetMyAdjutantPvpDialogUI()
	{
		if (pvpDialog != null)
		{
			UnityEngine.Object.Destroy(pvpDialog);
			pvpDialog = null;
		}
		GameObject gameObject = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_AdjutantBattleDialog");
		if (gameObject != null)
		{
			pvpDialog = UnityEngine.Object.Instantiate(gameObject, Vector3.zero, Quaternion.identity) as GameObject;
			pvpDialog.transform.parent = m_GamePlayScene.transform;
			NGUIDialogAdjutantPVP component = pvpDialog.GetComponent<NGUIDialogAdjutantPVP>();
			component.Init(DataManager.myGameInfo.myProfile, this);
			stAdjutant[] array = new stAdjutant[5];
			for (int i = 0; i < array.Length; i++)
			{
				array[i].EquipItem = new stAdjutantEquipItem[2];
			}
			// Copies the current round's slice of the player's roster; in round 2, j = 0..4 reads
			// entries 10–14.
			for (int j = 0; j < 5; j++)
			{
				int num = currentRound * 5 + j;
				array[j] = DataManager.myAdjutantPVPInfo.myAdjArray[num];
			}
			component.SetDeck(array);
			GetDeck(myDeck, array);
		}
	}

	/// <summary>
	/// Does the same as the player's dialog but for the opponent. Because the enemy adjutants exist
	/// by now, their passive links are reset and their team buffs are applied here, instead of in a
	/// load callback.
	/// </summary>
	protected void SetOtherAdjutantPvpDialogUI()
	{
		if (pvpDialog != null)
		{
			UnityEngine.Object.Destroy(pvpDialog);
			pvpDialog = null;
		}
		GameObject gameObject = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_AdjutantBattleDialog");
		if (gameObject != null)
		{
			pvpDialog = UnityEngine.Object.Instantiate(gameObject, Vector3.zero, Quaternion.identity) as GameObject;
			pvpDialog.transform.parent = m_GamePlayScene.transform;
			NGUIDialogAdjutantPVP component = pvpDialog.GetComponent<NGUIDialogAdjutantPVP>();
			component.Init(DataManager.myAdjutantPVPInfo.szNickName, this);
			stAdjutant[] array = new stAdjutant[5];
			for (int i = 0; i < array.Length; i++)
			{
				array[i].EquipItem = new stAdjutantEquipItem[2];
			}
			for (int j = 0; j < 5; j++)
			{
				int num = currentRound * 5 + j;
				array[j] = DataManager.myAdjutantPVPInfo.vsAdjArray[num];
			}
			component.SetDeck(array);
			GetDeck(otherDeck, array);
			for (int k = 0; k < vsAdjutants.Length; k++)
			{
				if (vsAdjutants[k] != null)
				{
					vsAdjutants[k].InitPassiveSkillLinkAdjutant(null);
				}
			}
			SetDeck(otherDeck, vsAdjutants);
		}
	}

	/// <summary>
	/// Starts the intro. It hides the game cameras, shows the player's squad dialog, plays the
	/// player's camera clip and arms the 1.5 s timer that UpdatePVPDialog1 watches.
	/// </summary>
	protected void MyAdjutantsCamera()
	{
		m_GamePlayScene.myCam.enabled = false;
		m_GamePlayScene.battleCam.enabled = false;
		InitAdjutantBattleCamera();
		SetMyAdjutantPvpDialogUI();
		Camera componentInChildren = battleCamObj.GetComponentInChildren<Camera>();
		componentInChildren.enabled = true;
		battleCamObj.animation.Play("AdjutantMatch_Mine");
		pvpDialogCamStart = MainController.curTime;
	}

	/// <summary>
	/// Second intro step, called when the first timer expires. It swaps the dialog to the
	/// opponent's squad and plays the matching camera clip.
	/// </summary>
	protected void OtherAdjutantsCamera()
	{
		m_GamePlayScene.myCam.enabled = false;
		m_GamePlayScene.battleCam.enabled = false;
		SetOtherAdjutantPvpDialogUI();
		Camera componentInChildren = battleCamObj.GetComponentInChildren<Camera>();
		componentInChildren.enabled = true;
		battleCamObj.animation.Play("AdjutantMatch_Adversary");
	}

	/// <summary>
	/// Takes over the view with the match camera rig for the victory moment. It removes the fast
	/// button and triggers the scene's win effect and result music.
	/// </summary>
	protected void SetWinCamera()
	{
		battleUI.RemoveFastBtn();
		m_GamePlayScene.myCam.enabled = false;
		m_GamePlayScene.battleCam.enabled = false;
		Camera componentInChildren = battleCamObj.GetComponentInChildren<Camera>();
		componentInChildren.enabled = true;
		battleCamObj.animation.Play("AdjutantMatch_Win");
		m_GamePlayScene.OnAdjutantPVPWinFx();
		MainController.soundMgr.PlayBGMInResource("ResultVictory", false, 1f);
	}

	/// <summary>
	/// Counterpart used when the player loses a round or the match. It differs from SetWinCamera
	/// only in calling OnAdjutantPVPLose.
	/// </summary>
	protected void SetLoseCamera()
	{
		battleUI.RemoveFastBtn();
		m_GamePlayScene.myCam.enabled = false;
		m_GamePlayScene.battleCam.enabled = false;
		Camera componentInChildren = battleCamObj.GetComponentInChildren<Camera>();
		componentInChildren.enabled = true;
		battleCamObj.animation.Play("AdjutantMatch_Win");
		m_GamePlayScene.OnAdjutantPVPLose();
		MainController.soundMgr.PlayBGMInResource("ResultVictory", false, 1f);
	}

	/// <summary>
	/// Applies a leadership skill to the player's side for the current round. The first cast
	/// records its start time; a repeat cast keeps that start and only replaces the duration. For
	/// example, a cast at 100 s lasting 10 s and a recast lasting 15 s make the buff expire at 115
	/// s.
	/// </summary>
	public void SetMyLeadership(stSkillData skilldata, Adjutant adj)
	{
		int num = DataManager.myAdjutantPVPInfo.currentAdjutantBattleRoundNum;
		if (num < 0 || num >= myLeadershipInfo.Length)
		{
			return;
		}
		if (myLeadershipInfo[num].nSkillIndex == 0)
		{
			myLeadershipInfo[num].nSkillIndex = skilldata.nID;
			myLeadershipInfo[num].mStayTime = skilldata.fEffectLifeTime;
			myLeadershipInfo[num].fStartTime = MainController.curTime;
		}
		else
		{
			myLeadershipInfo[num].mStayTime = skilldata.fEffectLifeTime;
		}
		float skillEffect = DataManager.GetSkillEffect(skilldata, DataManager.UPSTATUS_ATTACK);
		// An effect of 20 gives a multiplier of 1 - 20/100 = 0.8. Living adjutants then recompute
		// attack and defense, which presumably read this value.
		pvpLeadership[num] = 1f - skillEffect / 100f;
		for (int i = 0; i < myAdjutants.Length; i++)
		{
			if (!(myAdjutants[i] == null) && myAdjutants[i].nHP != 0)
			{
				myAdjutants[i].UpdateATT();
				myAdjutants[i].UpdateDEF();
			}
		}
		battleUI.SetMyLeadership(pvpLeadership[num]);
	}

	/// <summary>
	/// Mirror of SetMyLeadership for the opponent, using vsLeadershipInfo and vsLeadership.
	/// </summary>
	public void SetOtherLeadership(stSkillData skilldata, Adjutant adj)
	{
		int num = DataManager.myAdjutantPVPInfo.currentAdjutantBattleRoundNum;
		if (num < 0 || num >= vsLeadershipInfo.Length)
		{
			return;
		}
		if (vsLeadershipInfo[num].nSkillIndex == 0)
		{
			vsLeadershipInfo[num].nSkillIndex = skilldata.nID;
			vsLeadershipInfo[num].mStayTime = skilldata.fEffectLifeTime;
			vsLeadershipInfo[num].fStartTime = MainController.curTime;
		}
		else
		{
			vsLeadershipInfo[num].mStayTime = skilldata.fEffectLifeTime;
		}
		float skillEffect = DataManager.GetSkillEffect(skilldata, DataManager.UPSTATUS_ATTACK);
		vsLeadership[num] = 1f - skillEffect / 100f;
		for (int i = 0; i < vsAdjutants.Length; i++)
		{
			if (!(vsAdjutants[i] == null) && vsAdjutants[i].nHP != 0)
			{
				vsAdjutants[i].UpdateATT();
				vsAdjutants[i].UpdateDEF();
			}
		}
		battleUI.SetOtherLeadership(vsLeadership[num]);
	}

	/// <summary>
	/// Called every frame. Once curTime reaches start plus stay time, it restores the multiplier to
	/// 1, clears the slot and refreshes living adjutants' stats. It returns early when there is no
	/// active buff or the round index is out of range.
	/// </summary>
	public void UpdateMyLeadership()
	{
		int num = DataManager.myAdjutantPVPInfo.currentAdjutantBattleRoundNum;
		if (num < 0 || num >= myLeadershipInfo.Length || myLeadershipInfo[num].nSkillIndex == 0 || !(MainController.curTime >= myLeadershipInfo[num].mStayTime + myLeadershipInfo[num].fStartTime))
		{
			return;
		}
		pvpLeadership[num] = 1f;
		myLeadershipInfo[num].nSkillIndex = 0;
		myLeadershipInfo[num].mStayTime = 0f;
		myLeadershipInfo[num].fStartTime = 0f;
		for (int i = 0; i < myAdjutants.Length; i++)
		{
			if (!(myAdjutants[i] == null) && myAdjutants[i].nHP != 0)
			{
				myAdjutants[i].UpdateATT();
				myAdjutants[i].UpdateDEF();
			}
		}
		battleUI.SetMyLeadership(1f);
	}

	/// <summary>
	/// Expiry check for the opponent's leadership buff, working the same way as UpdateMyLeadership.
	/// </summary>
	public void UpdateOtherLeadership()
	{
		int num = DataManager.myAdjutantPVPInfo.currentAdjutantBattleRoundNum;
		if (num < 0 || num >= vsLeadershipInfo.Length || vsLeadershipInfo[num].nSkillIndex == 0 || !(MainController.curTime >= vsLeadershipInfo[num].mStayTime + vsLeadershipInfo[num].fStartTime))
		{
			return;
		}
		vsLeadership[num] = 1f;
		vsLeadershipInfo[num].nSkillIndex = 0;
		vsLeadershipInfo[num].mStayTime = 0f;
		vsLeadershipInfo[num].fStartTime = 0f;
		for (int i = 0; i < vsAdjutants.Length; i++)
		{
			if (!(vsAdjutants[i] == null) && vsAdjutants[i].nHP != 0)
			{
				vsAdjutants[i].UpdateATT();
				vsAdjutants[i].UpdateDEF();
			}
		}
		battleUI.SetOtherLeadership(1f);
	}

	/// <summary>
	/// Load callback for the player's adjutant in slot n_Index. With offset (-2, -8) for slot 2,
	/// the adjutant stands at myPosX - 2 and myPosZ - 8 on the current map, on the terrain height
	/// there. It faces 90 degrees yaw, and the enemy side faces -90.
	/// </summary>
	public void LoadMyAdjCallback(int n_Index, Adjutant _adj)
	{
		myAdjutants[n_Index] = _adj;
		myAdjutants[n_Index].name = "adjutantMine" + n_Index;
		Vector3 position = ((Component)myAdjutants[n_Index]).transform.position;
		position.x = DataManager.mapSpawnPositions[DataManager.currentMapIndex].myPosX + adjutantOffset[n_Index].x;
		position.z = DataManager.mapSpawnPositions[DataManager.currentMapIndex].myPosZ + adjutantOffset[n_Index].y;
		position.y = m_GamePlayScene.GetHeight(position);
		myAdjutants[n_Index].AI_Sight = 200f;
		((Component)myAdjutants[n_Index]).transform.position = position;
		((Component)myAdjutants[n_Index]).transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		myAdjutants[n_Index].SetClan(E_CALN.eCL_PLAYER);
		myAdjutants[n_Index].colRim = Color.cyan;
	}

	/// <summary>
	/// Requests a load only for slots whose uid is neither empty nor the text "null". Empty slots
	/// stay null in myAdjutants, and type 14 marks these as the player's adjutants for FindNearMob.
	/// </summary>
	private void GenMyAdjutant()
	{
		for (int i = 0; i < 5; i++)
		{
			if (!string.IsNullOrEmpty(DataManager.myAdjutantPVPInfo.myAdjArray[currentRound * 5 + i].uid) && DataManager.myAdjutantPVPInfo.myAdjArray[currentRound * 5 + i].uid != "null")
			{
				m_GamePlayScene.InitAdjutant(null, DataManager.myAdjutantPVPInfo.myAdjArray[currentRound * 5 + i], i, LoadMyAdjCallback, 14);
			}
		}
	}

	/// <summary>
	/// Load callback for the enemy slot. It places the adjutant mirrored in X from the player's
	/// side. When the slot is lastAdjVSIndex, it starts the intro and applies the player's team
	/// buffs. This runs after MyAdjutantsCamera so myDeck is already filled.
	/// </summary>
	public void LoadVSAdjCallback(int n_Index, Adjutant _adj)
	{
		vsAdjutants[n_Index] = _adj;
		vsAdjutants[n_Index].name = "adjutantAdversary" + n_Index;
		Vector3 position = ((Component)vsAdjutants[n_Index]).transform.position;
		position.x = DataManager.mapSpawnPositions[DataManager.currentMapIndex].vsPosX - adjutantOffset[n_Index].x;
		position.z = DataManager.mapSpawnPositions[DataManager.currentMapIndex].vsPosZ + adjutantOffset[n_Index].y;
		position.y = m_GamePlayScene.GetHeight(position);
		vsAdjutants[n_Index].AI_Sight = 200f;
		((Component)vsAdjutants[n_Index]).transform.position = position;
		((Component)vsAdjutants[n_Index]).transform.rotation = Quaternion.Euler(0f, -90f, 0f);
		vsAdjutants[n_Index].SetClan(E_CALN.eCL_ENEMY);
		vsAdjutants[n_Index].colRim = Color.red;
		if (n_Index == lastAdjVSIndex)
		{
			MyAdjutantsCamera();
			for (int i = 0; i < myAdjutants.Length; i++)
			{
				if (myAdjutants[i] != null)
				{
					myAdjutants[i].InitPassiveSkillLinkAdjutant(null);
				}
			}
			SetDeck(myDeck, myAdjutants);
		}
	}

	/// <summary>
	/// Keeps the last slot, scanning 0 to 4, whose calc_unique_id is neither empty nor "NONE". With
	/// entries only in slots 0 and 3, it returns 3.
	/// </summary>
	private void GetLastAdjVSIndex()
	{
		for (int i = 0; i < 5; i++)
		{
			if (!string.IsNullOrEmpty(DataManager.myAdjutantPVPInfo.vsAdjArray[currentRound * 5 + i].calc_unique_id) && DataManager.myAdjutantPVPInfo.vsAdjArray[currentRound * 5 + i].calc_unique_id != "NONE")
			{
				lastAdjVSIndex = i;
			}
		}
	}

	/// <summary>
	/// Loads each enemy slot with a uid, using type 16 for FindNearMob. When all five slots are
	/// empty, no enemy callback will fire, so it starts the intro and applies the player's buffs
	/// here.
	/// </summary>
	private void GenOtherAdjutant()
	{
		int num = 0;
		for (int i = 0; i < 5; i++)
		{
			if (!string.IsNullOrEmpty(DataManager.myAdjutantPVPInfo.vsAdjArray[currentRound * 5 + i].uid) && DataManager.myAdjutantPVPInfo.vsAdjArray[currentRound * 5 + i].uid != "null")
			{
				m_GamePlayScene.InitAdjutant(null, DataManager.myAdjutantPVPInfo.vsAdjArray[currentRound * 5 + i], i, LoadVSAdjCallback, 16);
			}
			else
			{
				num++;
			}
		}
		if (num != 5)
		{
			return;
		}
		MyAdjutantsCamera();
		for (int j = 0; j < myAdjutants.Length; j++)
		{
			if (myAdjutants[j] != null)
			{
				myAdjutants[j].InitPassiveSkillLinkAdjutant(null);
			}
		}
		SetDeck(myDeck, myAdjutants);
	}

	/// <summary>
	/// Returns the closest valid opponent measured in the ground plane, or null when there is none.
	/// Control types 14 and 15 search the enemy list; 16 and 17 search the player's list. Targets
	/// that are wounded, dying, at 0 HP, inactive or of the searcher's clan are skipped. With
	/// candidates 5 and 3 units away, the 3-unit one wins.
	/// </summary>
	public Human FindNearMob(Human _human)
	{
		int num = -1;
		float num2 = float.MaxValue;
		Vector3 zero = Vector3.zero;
		Human[] array = null;
		if (_human.nHumanControlType == 14 || _human.nHumanControlType == 15)
		{
			array = GetTargetList();
		}
		else if (_human.nHumanControlType == 16 || _human.nHumanControlType == 17)
		{
			array = GetMyList();
		}
		for (int i = 0; i < array.Length; i++)
		{
			if (!(array[i] == null))
			{
				if (array[i].GetAniState() == Attacker.STATE_NAME_WOUND)
				{
					continue;
				}
				if (array[i].GetAniState() == Attacker.STATE_NAME_DEATH)
				{
					continue;
				}
				if (array[i].GetHP() == 0)
				{
					continue;
				}
				if (!((Component)array[i]).gameObject.activeSelf)
				{
					continue;
				}
				if (array[i].GetClan() == _human.GetClan())
				{
					continue;
				}
				zero = ((Component)_human).transform.position - ((Component)array[i]).transform.position;
				zero.y = 0f;
				if (zero.magnitude < num2)
				{
					num = i;
					num2 = zero.magnitude;
				}
			}
		}
		if (num >= 0 && num < array.Length)
		{
			return array[num];
		}
		return null;
	}

	public Human[] GetMyAdjutants()
	{
		Human[] array = new Human[myAdjutants.Length];
		for (int i = 0; i < myAdjutants.Length; i++)
		{
			array[i] = myAdjutants[i];
		}
		return array;
	}

	/// <summary>
	/// Builds a combined list with adjutants in slots 0–4 and mobs in slots 5–24. Null slots are
	/// kept, so callers must skip them.
	/// </summary>
	public Human[] GetMyList()
	{
		Human[] array = new Human[myAdjutants.Length + myMobs.Length];
		for (int i = 0; i < myAdjutants.Length; i++)
		{
			array[i] = myAdjutants[i];
		}
		for (int j = 0; j < myMobs.Length; j++)
		{
			array[myAdjutants.Length + j] = myMobs[j];
		}
		return array;
	}

	public Human[] GetOtherAdjutants()
	{
		Human[] array = new Human[vsAdjutants.Length];
		for (int i = 0; i < vsAdjutants.Length; i++)
		{
			array[i] = vsAdjutants[i];
		}
		return array;
	}

	/// <summary>
	/// Builds the enemy side's combined list with the same layout as GetMyList.
	/// </summary>
	public Human[] GetTargetList()
	{
		Human[] array = new Human[vsAdjutants.Length + vsMobs.Length];
		for (int i = 0; i < vsAdjutants.Length; i++)
		{
			array[i] = vsAdjutants[i];
		}
		for (int j = 0; j < vsMobs.Length; j++)
		{
			array[vsAdjutants.Length + j] = vsMobs[j];
		}
		return array;
	}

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
	/// Turns _mobObj into a player-side summon in the first free slot, or does nothing when all 20
	/// are taken. The mob copies its master's facing and clan, and type 15 makes it target enemies.
	/// A _nLifeTime of 0 leaves the lifetime unset. HP scales from the master: a 2000 max HP master
	/// with percentHp 30 gives 600.
	/// </summary>
	public void SummonMyMob(GameObject _mobObj, stMobData _mobData, Human hMaster, int _nLifeTime)
	{
		int emptyMyMob = GetEmptyMyMob();
		if (emptyMyMob < 0)
		{
			return;
		}
		myMobs[emptyMyMob] = _mobObj.AddComponent<Enemy>();
		myMobs[emptyMyMob].InitMesh();
		myMobs[emptyMyMob].SetMobID(emptyMyMob);
		myMobs[emptyMyMob].nAcCount = -1;
		((Component)((Human)myMobs[emptyMyMob]).anim[0]).transform.rotation = ((Component)hMaster).transform.rotation;
		((Component)myMobs[emptyMyMob]).transform.parent = m_GamePlayScene.transform;
		myMobs[emptyMyMob].SetMobData(_mobData);
		myMobs[emptyMyMob].nResetAITime = -1;
		myMobs[emptyMyMob].humanMaster = hMaster;
		myMobs[emptyMyMob].nHumanControlType = 15;
		myMobs[emptyMyMob].SetClan(hMaster.GetClan());
		if (_nLifeTime != 0)
		{
			myMobs[emptyMyMob].SetLifeTime(_nLifeTime);
		}
		stSummonTargetAbility ability;
		if (DataManager.GetSummonAbility(_mobData.nTargetSkillAbility, out ability))
		{
			myMobs[emptyMyMob].nMaxHP = (int)(hMaster.nMaxHP * ability.percentHp / 100f);
			myMobs[emptyMyMob].SetHP(myMobs[emptyMyMob].nMaxHP);
			myMobs[emptyMyMob].UpdateATT();
			myMobs[emptyMyMob].UpdateDEF();
		}
	}

	protected int GetEmptyOtherMob()
	{
		for (int i = 0; i < vsMobs.Length; i++)
		{
			if (vsMobs[i] == null)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Calls DoDie on every summon of both sides. NextRound uses it before the arrays are replaced.
	/// </summary>
	protected void RemoveAllSummonMob()
	{
		for (int i = 0; i < myMobs.Length; i++)
		{
			if (!(myMobs[i] == null))
			{
				myMobs[i].DoDie();
			}
		}
		for (int j = 0; j < vsMobs.Length; j++)
		{
			if (!(vsMobs[j] == null))
			{
				vsMobs[j].DoDie();
			}
		}
	}

	/// <summary>
	/// Kills only the summons whose humanMaster is _humanMaster, on both sides. It does nothing
	/// when the controller has no GamePlayScene.
	/// </summary>
	public void RemoveSummonMob(Human _humanMaster)
	{
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}
		for (int i = 0; i < myMobs.Length; i++)
		{
			if (!(myMobs[i] == null) && myMobs[i].humanMaster == _humanMaster)
			{
				myMobs[i].DoDie();
			}
		}
		for (int j = 0; j < vsMobs.Length; j++)
		{
			if (!(vsMobs[j] == null) && vsMobs[j].humanMaster == _humanMaster)
			{
				vsMobs[j].DoDie();
			}
		}
	}

	/// <summary>
	/// Mirror of SummonMyMob for the opponent's side, with control type 17.
	/// </summary>
	public void SummonOtherMob(GameObject _mobObj, stMobData _mobData, Human hMaster, int _nLifeTime)
	{
		int emptyOtherMob = GetEmptyOtherMob();
		if (emptyOtherMob < 0)
		{
			return;
		}
		vsMobs[emptyOtherMob] = _mobObj.AddComponent<Enemy>();
		vsMobs[emptyOtherMob].InitMesh();
		vsMobs[emptyOtherMob].SetMobID(emptyOtherMob);
		vsMobs[emptyOtherMob].nAcCount = -1;
		((Component)((Human)vsMobs[emptyOtherMob]).anim[0]).transform.rotation = ((Component)hMaster).transform.rotation;
		((Component)vsMobs[emptyOtherMob]).transform.parent = m_GamePlayScene.transform;
		vsMobs[emptyOtherMob].SetMobData(_mobData);
		vsMobs[emptyOtherMob].nResetAITime = -1;
		vsMobs[emptyOtherMob].humanMaster = hMaster;
		vsMobs[emptyOtherMob].nHumanControlType = 17;
		vsMobs[emptyOtherMob].SetClan(hMaster.GetClan());
		if (_nLifeTime != 0)
		{
			vsMobs[emptyOtherMob].SetLifeTime(_nLifeTime);
		}
		stSummonTargetAbility ability;
		if (DataManager.GetSummonAbility(_mobData.nTargetSkillAbility, out ability))
		{
			vsMobs[emptyOtherMob].nMaxHP = (int)(hMaster.nMaxHP * ability.percentHp / 100f);
			vsMobs[emptyOtherMob].SetHP(vsMobs[emptyOtherMob].nMaxHP);
			vsMobs[emptyOtherMob].UpdateATT();
			vsMobs[emptyOtherMob].UpdateDEF();
		}
	}

	/// <summary>
	/// Enforces the 180 s round limit, counted from checkHPStart. It returns while no round is
	/// timed or a result is pending. Clearing checkHPStart stops further timeouts and also halts
	/// UpdateBattleCam.
	/// </summary>
	private void UpdateTime()
	{
		if (checkHPStart == 0f)
		{
			return;
		}
		if (resultEffectStart != 0f)
		{
			return;
		}
		remainTime = MainController.curTime - checkHPStart;
		if (remainTime > 180f)
		{
			checkHPStart = 0f;
			// In the round mode, if the match is still undecided, the round goes to whoever had
			// more HP at the last check. The match then either ends or moves on via
			// nextRoundStart. If the match was already decided, it is simply finalized.
			if (ms_roundMode == 1)
			{
				if (CheckResult() == -1)
				{
					currentRound++;
					if (battleResult)
					{
						myRONCount++;
						m_GamePlayScene.OnAdjutantPVPWinFx();
					}
					else
					{
						vsRONCount++;
						m_GamePlayScene.OnAdjutantPVPLose();
					}
					m_GamePlayScene.isChangeCloth = true;
					ResultTime += remainTime;
					if (CheckResult() == 1)
					{
						resultEffectStart = MainController.curTime;
						checkResult = CheckResult();
					}
					else if (CheckResult() == 0)
					{
						resultEffectStart = MainController.curTime;
						checkResult = CheckResult();
					}
					else
					{
						bBattleAniWeight = false;
						nextRoundStart = MainController.curTime;
					}
				}
				else
				{
					resultEffectStart = MainController.curTime;
					bCheckHP = false;
					checkResult = CheckResult();
				}
			}
			else
			{
				ResultTime = remainTime;
				resultEffectStart = MainController.curTime;
				bCheckHP = false;
				checkResult = (battleResult ? 1 : 0);
			}
		}
		if (battleUI != null && battleUI.remainTimeLabel != null)
		{
			// At 42.7 s elapsed, (int) truncation gives 42 and the label shows 138.
			battleUI.remainTimeLabel.text = (180 - (int)remainTime).ToString();
		}
	}

	/// <summary>
	/// Runs every frame of an active round. It refreshes each adjutant's HP bars and the two total
	/// bars while summing current and maximum HP per side, then ends the round or match when a
	/// side's sum reaches 0.
	/// </summary>
	private void UpdateCheckHP()
	{
		if (!bCheckHP)
		{
			return;
		}
		if (resultEffectStart != 0f)
		{
			return;
		}
		if (saveGameStart != 0f)
		{
			return;
		}
		if (!bBattleAniWeight)
		{
			return;
		}
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		battleUI.CreatFastBotton();
		for (int i = 0; i < myAdjutants.Length; i++)
		{
			if (battleUI != null && myAdjutants[i] != null)
			{
				if (battleUI.myAdjutantHPBar[i] != null)
				{
					battleUI.myAdjutantHPBar[i].SetValue((float)myAdjutants[i].GetHP() / (float)myAdjutants[i].nMaxHP);
					battleUI.leftAdjutants[i].SetEnabled(myAdjutants[i].GetHP() <= 0);
				}
				if (battleUI.myIngameHPBar[i] != null)
				{
					NGUITools.SetActive(((Component)battleUI.myIngameHPBar[i]).gameObject, myAdjutants[i].GetHP() > 0);
					battleUI.myIngameHPBar[i].SetValue((float)myAdjutants[i].GetHP() / (float)myAdjutants[i].nMaxHP);
					Transform transform = myAdjutants[i].FindBone("Bip01 Head");
					battleUI.SetHpBarPos(true, i, transform.position);
				}
			}
			if (myAdjutants[i] != null)
			{
				int num5 = myAdjutants[i].GetHP();
				// An adjutant at 0 HP with a revive left counts as 1 HP, so its side is not
				// treated as wiped out while it can still return.
				if (num5 == 0 && myAdjutants[i].RemainRevive())
				{
					num5 = 1;
				}
				num += num5;
				num3 += myAdjutants[i].nMaxHP;
			}
		}
		for (int j = 0; j < vsAdjutants.Length; j++)
		{
			if (battleUI != null && vsAdjutants[j] != null)
			{
				if (battleUI.otherAdjutantHPBar[j] != null)
				{
					battleUI.otherAdjutantHPBar[j].SetValue((float)vsAdjutants[j].GetHP() / (float)vsAdjutants[j].nMaxHP);
					battleUI.rightAdjutants[j].SetEnabled(vsAdjutants[j].GetHP() <= 0);
				}
				if (battleUI.otherIngameHPBar[j] != null)
				{
					NGUITools.SetActive(((Component)battleUI.otherIngameHPBar[j]).gameObject, vsAdjutants[j].GetHP() > 0);
					battleUI.otherIngameHPBar[j].SetValue((float)vsAdjutants[j].GetHP() / (float)vsAdjutants[j].nMaxHP);
					Transform transform2 = vsAdjutants[j].FindBone("Bip01 Head");
					battleUI.SetHpBarPos(false, j, transform2.position);
				}
			}
			if (vsAdjutants[j] != null)
			{
				int num6 = vsAdjutants[j].GetHP();
				if (num6 == 0 && vsAdjutants[j].RemainRevive())
				{
					num6 = 1;
				}
				num2 += num6;
				num4 += vsAdjutants[j].nMaxHP;
			}
		}
		if (battleUI != null)
		{
			if (battleUI.leftTotalProgress != null)
			{
				battleUI.leftTotalProgress.value = (float)num / (float)num3;
				battleUI.leftTotalHPLabel.text = $"{num} / {num3}";
				battleUI.leftTotalHPLabel.AssumeNaturalSize();
			}
			if (battleUI.rightTotalProgress != null)
			{
				battleUI.rightTotalProgress.value = (float)num2 / (float)num4;
				battleUI.rightTotalHPLabel.text = $"{num2} / {num4}";
				battleUI.rightTotalHPLabel.AssumeNaturalSize();
			}
		}
		// The player's total is checked first, so if both sides reach 0 in the same frame the
		// round counts as a loss.
		if (num == 0)
		{
			if (ms_roundMode == 1)
			{
				// A lost round in the round mode. If that was the opponent's second win, the match
				// ends after the slow-motion result effect. Otherwise the lose camera plays and
				// the next round is scheduled.
				ResultTime += remainTime;
				vsRONCount++;
				currentRound++;
				if (CheckResult() == 0)
				{
					resultEffectStart = MainController.curTime;
					checkResult = 0;
					m_GamePlayScene.SetSlowMotion(2f);
				}
				else
				{
					bBattleAniWeight = false;
					SetLoseCamera();
					nextRoundStart = MainController.curTime;
				}
			}
			else
			{
				ResultTime = remainTime;
				resultEffectStart = MainController.curTime;
				checkResult = 0;
				m_GamePlayScene.SetSlowMotion(2f);
			}
		}
		else if (num2 == 0)
		{
			if (ms_roundMode == 1)
			{
				ResultTime += remainTime;
				myRONCount++;
				currentRound++;
				if (CheckResult() == 1)
				{
					resultEffectStart = MainController.curTime;
					checkResult = 1;
					m_GamePlayScene.SetSlowMotion(2f);
				}
				else
				{
					bBattleAniWeight = false;
					SetWinCamera();
					nextRoundStart = MainController.curTime;
				}
			}
			else
			{
				ResultTime = remainTime;
				resultEffectStart = MainController.curTime;
				checkResult = 1;
				m_GamePlayScene.SetSlowMotion(2f);
			}
		}
		// Stored for UpdateTime, which awards a timed-out round to the side with more HP.
		battleResult = num > num2;
		UpdateWinCheck();
	}

	/// <summary>
	/// Runs once, 3 s after the result was decided. It dims and stops every adjutant, plays the win
	/// or lose camera according to checkResult, and arms the 5 s wait before UpdateSaveGame sends
	/// the result.
	/// </summary>
	private void UpdateEndGame()
	{
		if (bEndGame)
		{
			return;
		}
		if (resultEffectStart == 0f)
		{
			return;
		}
		if (saveGameStart != 0f)
		{
			return;
		}
		if (MainController.curTime < resultEffectStart + 3f)
		{
			return;
		}
		resultEffectStart = 0f;
		bBattleAniWeight = false;
		bEndGame = true;
		for (int i = 0; i < myAdjutants.Length; i++)
		{
			if (myAdjutants[i] != null)
			{
				((Human)myAdjutants[i]).colRim = SceneState.ColRim * 0.85f;
				((Human)myAdjutants[i]).SetRimPower(10f);
				myAdjutants[i].SetTargetSpeed(0f);
			}
		}
		for (int j = 0; j < vsAdjutants.Length; j++)
		{
			if (vsAdjutants[j] != null)
			{
				((Human)vsAdjutants[j]).colRim = SceneState.ColRim * 0.85f;
				((Human)vsAdjutants[j]).SetRimPower(10f);
				vsAdjutants[j].SetTargetSpeed(0f);
			}
		}
		if (checkResult == 1)
		{
			SetWinCamera();
		}
		else if (checkResult == 0)
		{
			SetLoseCamera();
		}
		if (!bUIForceOut)
		{
			saveGameStart = MainController.curTime;
		}
		battleUI.RemoveFastBtn();
	}

	/// <summary>
	/// Replaces the dialog camera with a new one at _human's model that tracks its neck bone. Mode
	/// 0 arms the two-step intro timer; any other value arms only the closing step.
	/// </summary>
	public void SetDialogCam(Human _human, int _n_DetailCam = 0)
	{
		m_GamePlayScene.myCam.enabled = false;
		m_GamePlayScene.battleCam.enabled = false;
		if (dialogCamera != null)
		{
			UnityEngine.Object.Destroy(dialogCamera);
			dialogCamera = null;
		}
		dialogCamera = UnityEngine.Object.Instantiate(m_GamePlayScene.pvpDialogCam, ((Component)((Human)_human).anim[0]).transform.position, ((Component)((Human)_human).anim[0]).transform.rotation) as GameObject;
		SmoothLookAtCam componentInChildren = dialogCamera.GetComponentInChildren<SmoothLookAtCam>();
		Transform transform = _human.FindBone("Bip01 Neck");
		componentInChildren.target = transform;
		if (_n_DetailCam == 0)
		{
			pvpDialogCamStart = MainController.curTime;
		}
		else
		{
			pvpDialogWaitStart = MainController.curTime;
		}
	}

	/// <summary>
	/// First intro step. After 1.5 s it shows the opponent's squad and hands over to the second
	/// timer.
	/// </summary>
	protected void UpdatePVPDialog1()
	{
		if (pvpDialogCamStart == 0f)
		{
			return;
		}
		if (!(MainController.curTime < pvpDialogCamStart + 1.5f))
		{
			OtherAdjutantsCamera();
			pvpDialogCamStart = 0f;
			pvpDialogWaitStart = MainController.curTime;
		}
	}

	/// <summary>
	/// Second intro step. After 1.5 s it closes the dialog and restores the game cameras. The
	/// single mode starts the fight at once; the round mode first shows the round banner, and
	/// UpdateRoundEffect starts the fight when it ends.
	/// </summary>
	protected void UpdatePVPDialog2()
	{
		if (pvpDialogWaitStart == 0f)
		{
			return;
		}
		if (MainController.curTime < pvpDialogWaitStart + 1.5f)
		{
			return;
		}
		if (pvpDialog != null)
		{
			UnityEngine.Object.Destroy(pvpDialog);
			pvpDialog = null;
		}
		Camera componentInChildren = battleCamObj.GetComponentInChildren<Camera>();
		componentInChildren.enabled = false;
		((Component)m_GamePlayScene.SceneUI.SceneDialog).gameObject.SetActive(false);
		m_GamePlayScene.battleCam.enabled = true;
		m_GamePlayScene.myCam.enabled = true;
		pvpDialogWaitStart = 0f;
		if (ms_roundMode == 0)
		{
			bBattleAniWeight = true;
			bCheckHP = true;
			checkHPStart = MainController.curTime;
		}
		else if (ms_roundMode == 1)
		{
			roundEffectStart = MainController.curTime;
			SetRoundFX();
		}
	}

	/// <summary>
	/// Moves the game camera during a fight. For the first second it does nothing; from 1 to 2 s it
	/// eases toward the overview offset (0, 10, -15). After that it follows the focused or first
	/// living player adjutant at that offset. Each Lerp moves deltaTime * 8 of the remaining
	/// distance, about 13 percent per frame at 60 fps.
	/// </summary>
	protected void UpdateBattleCam()
	{
		if (checkHPStart == 0f)
		{
			return;
		}
		if (MainController.curTime < checkHPStart + 1f)
		{
			return;
		}
		Vector3 vector = new Vector3(0f, 10f, -15f);
		if (MainController.curTime >= checkHPStart + 1f && MainController.curTime <= checkHPStart + 2f)
		{
			m_GamePlayScene.myCam.transform.position = Vector3.Lerp(m_GamePlayScene.myCam.transform.position, vector, MainController.deltaTime * 8f * 1f);
			m_GamePlayScene.battleCam.fXAdd = vector.x;
			m_GamePlayScene.battleCam.fYAdd = vector.y;
			m_GamePlayScene.battleCam.fZAdd = vector.z;
			m_GamePlayScene.battleCam.dampingRotate = 1f;
			m_GamePlayScene.battleCam.dampingPosition = 1f;
			cameraPosition = m_GamePlayScene.myCam.transform.position;
		}
		else if (MainController.curTime > checkHPStart + 2f)
		{
			if (focusAdjutantIndex < 0)
			{
				for (int i = 0; i < myAdjutants.Length; i++)
				{
					if (!(myAdjutants[i] == null) && myAdjutants[i].GetHP() > 0 && !(lastDamageHuman == myAdjutants[i]))
					{
						Vector3 position = ((Component)myAdjutants[i]).transform.position;
						position += vector;
						cameraPosition = position;
						cameraRotation = new Vector3(30f, 0f, 0f);
						m_GamePlayScene.myCam.transform.position = position;
						break;
					}
				}
			}
			else if (myAdjutants[focusAdjutantIndex] != null)
			{
				if (myAdjutants[focusAdjutantIndex].nHP > 0 && lastDamageHuman != myAdjutants[focusAdjutantIndex])
				{
					Vector3 position2 = ((Component)myAdjutants[focusAdjutantIndex]).transform.position;
					position2 += vector;
					cameraPosition = position2;
					cameraRotation = new Vector3(30f, 0f, 0f);
					m_GamePlayScene.myCam.transform.position = position2;
				}
				else
				{
					focusAdjutantIndex = -1;
				}
			}
			else
			{
				focusAdjutantIndex = -1;
			}
			Vector3 eulerAngles = Vector3.Lerp(m_GamePlayScene.myCam.transform.rotation.eulerAngles, cameraRotation, MainController.deltaTime * 8f * 1f);
			m_GamePlayScene.myCam.transform.rotation = Quaternion.Euler(eulerAngles);
			m_GamePlayScene.myCam.transform.position = Vector3.Lerp(m_GamePlayScene.myCam.transform.position, cameraPosition, MainController.deltaTime * 8f * 1f);
		}
	}

	protected void UpdatePVPDialog()
	{
		UpdatePVPDialog1();
		UpdatePVPDialog2();
	}

	/// <summary>
	/// Starts the HP check and the round timer once the 1.5 s round banner has played.
	/// </summary>
	protected void UpdateRoundEffect()
	{
		if (roundEffectStart == 0f)
		{
			return;
		}
		if (MainController.curTime < roundEffectStart + 1.5f)
		{
			return;
		}
		roundEffectStart = 0f;
		bCheckHP = true;
		bBattleAniWeight = true;
		checkHPStart = MainController.curTime;
	}

	/// <summary>
	/// Shows the round number, converted from the zero-based currentRound so index 0 reads 1, above
	/// an animated backdrop. Render queue 5000 keeps the number over the effect at 4000. Both
	/// objects destroy themselves, after 3.5 s and 1.5 s.
	/// </summary>
	private void SetRoundFX()
	{
		GameObject gameObject = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_PVPRound");
		GameObject gameObject2 = MainController.dataMgr.LoadFXObj("ui_fx_AdjutantBattleRound");
		if (gameObject == null || gameObject2 == null)
		{
			return;
		}
		GameObject gameObject3 = NGUITools.AddChild(((Component)m_GamePlayScene.SceneUI.uiPVPWidgetPlace).gameObject, gameObject);
		if (gameObject3 != null)
		{
			NGUIPVPRound component = gameObject3.GetComponent<NGUIPVPRound>();
			component.durationDelay = 3.5f;
			component.SetRoundInfo(currentRound + 1);
			FireRenderQueue renderQueue = gameObject3.AddComponent<FireRenderQueue>();
			if (renderQueue != null)
			{
				renderQueue.nQueue = 5000;
			}
			UnityEngine.Object.Destroy(gameObject3, 3.5f);
		}
		GameObject gameObject4 = NGUITools.AddChild(((Component)m_GamePlayScene.SceneUI.uiPVPWidgetPlace).gameObject, gameObject2);
		if (gameObject4 != null)
		{
			FireRenderQueue renderQueue2 = gameObject4.AddComponent<FireRenderQueue>();
			if (renderQueue2 != null)
			{
				renderQueue2.nQueue = 4000;
			}
			UnityEngine.Object.Destroy(gameObject4, 1.5f);
		}
	}

	/// <summary>
	/// After the 2 s pause that follows a round's camera, it hides the effect panel and rebuilds
	/// the field for the next round.
	/// </summary>
	protected void UpdateNextRound()
	{
		if (nextRoundStart == 0f)
		{
			return;
		}
		if (MainController.curTime < nextRoundStart + 2f)
		{
			return;
		}
		nextRoundStart = 0f;
		NGUITools.SetActive(((Component)m_GamePlayScene.SceneUI.EffectPanel).gameObject, false);
		NextRound();
	}

	/// <summary>
	/// Feeds OnEndBattleCallback a hand-built successful-looking response with result "1" and all
	/// fields zero, so the tutorial skips the server call. It then advances the tutorial.
	/// </summary>
	private void TutorialEndBattle()
	{
		string content = "{result:\"1\",myResultInfo:{\"score\":0,\"winCount\":0,\"loseCount\":0,\"winningStreak\":0,\"flag\":0,\"preScore\":0,\"addScore\":0,\"rewardGold\":0,\"nowRank\":0,\"preRank\":0,\"upScore\":0,\"nowScore\":0,\"getHonor\":0}}";
		WWWProxy wWWProxy = new WWWProxy(null);
		wWWProxy.error = null;
		wWWProxy.isDone = true;
		wWWProxy.text = content;
		OnEndBattleCallback(wWWProxy);
		Singleton<TutorialUIManager>.instance.TutorialEvent17_09();
	}

	/// <summary>
	/// Five seconds after the ending started, it marks the result as sent, shows the wait screen
	/// and sends checkResult with both roster totals. The request depends on the mode: the single
	/// mode or tutorial, the ranked 15 vs 15 mode, or the friend match. Any other mode value sends
	/// nothing.
	/// </summary>
	protected void UpdateSaveGame()
	{
		if (saveGameStart == 0f)
		{
			return;
		}
		if (MainController.curTime < saveGameStart + 5f)
		{
			return;
		}
		NGUITools.SetActive(((Component)m_GamePlayScene.SceneUI.EffectPanel).gameObject, false);
		saveGameStart = 0f;
		bUIForceOut = true;
		NGUIWaitScreen.Begin(true);
		int myTotal = DataManager.myAdjutantPVPInfo.GetMyTotal();
		int otherTotal = DataManager.myAdjutantPVPInfo.GetOtherTotal();
		switch (ms_roundMode)
		{
		case 0:
			if (Singleton<TutorialUIManager>.instance.IsTutorial(17, 8))
			{
				TutorialEndBattle();
			}
			else
			{
				MainController.dataMgr.SCV_AdjutantPVPEnd(DataManager.myAdjutantPVPInfo.battleKey, checkResult, myTotal, otherTotal, OnEndBattleCallback);
			}
			break;
		case 1:
			switch (ms_style)
			{
			case 0:
				MainController.dataMgr.SCV_AdjutantPVP15End(DataManager.myAdjutantPVPInfo.battleKey, checkResult, myTotal, otherTotal, OnEndBattleCallback);
				break;
			case 1:
				MainController.dataMgr.SCV_EndFriendAdjutantWar(DataManager.myAdjutantPVPInfo.battleKey, checkResult, OnEndBattleCallback);
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Round mode only. It hides all three win marks per side, then shows as many as each side has
	/// won; a 2–1 score lights two player marks and one opponent mark.
	/// </summary>
	protected void UpdateWinCheck()
	{
		if (ms_roundMode != 1)
		{
			return;
		}
		for (int i = 0; i < 3; i++)
		{
			((Component)battleUI.myWinCheckIcon[i]).gameObject.SetActive(false);
			((Component)battleUI.otherWinCheckIcon[i]).gameObject.SetActive(false);
		}
		for (int j = 0; j < myRONCount; j++)
		{
			((Component)battleUI.myWinCheckIcon[j]).gameObject.SetActive(true);
		}
		for (int k = 0; k < vsRONCount; k++)
		{
			((Component)battleUI.otherWinCheckIcon[k]).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Handles the end-request reply. A network error opens a retry box that resends the same
	/// request. A successful result builds the result screen, using the ranked layout for ms_style
	/// 0 and the friend layout for 1. Any other result code shows an error box that ends the
	/// battle.
	/// </summary>
	private void OnEndBattleCallback(WWWProxy _www)
	{
		NGUIWaitScreen.End();
		if (_www.error != null)
		{
			DataManager.DebugLog("<color=red>OnEndBattleCallback : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(delegate
			{
				NGUIWaitScreen.Begin(true);
				int myTotal = DataManager.myAdjutantPVPInfo.GetMyTotal();
				int otherTotal2 = DataManager.myAdjutantPVPInfo.GetOtherTotal();
				switch (ms_roundMode)
				{
				case 0:
					MainController.dataMgr.SCV_AdjutantPVPEnd(DataManager.myAdjutantPVPInfo.battleKey, checkResult, myTotal, otherTotal2, OnEndBattleCallback);
					break;
				case 1:
					switch (ms_style)
					{
					case 0:
						MainController.dataMgr.SCV_AdjutantPVP15End(DataManager.myAdjutantPVPInfo.battleKey, checkResult, myTotal, otherTotal2, OnEndBattleCallback);
						break;
					case 1:
						MainController.dataMgr.SCV_EndFriendAdjutantWar(DataManager.myAdjutantPVPInfo.battleKey, checkResult, OnEndBattleCallback);
						break;
					}
					break;
				}
			}));
		}
		else
		{
			if (!_www.isDone)
			{
				return;
			}
			DataManager.DebugLog($"OnEndBattleCallback : {_www.text}");
			JSONNode jSONNode = JSON.Parse(_www.text);
			int num = int.Parse(jSONNode["result"]);
			DataManager.DebugLog($"nValue : {num}");
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				switch (ms_style)
				{
				case 0:
				{
					JSONNode jSONNode2 = jSONNode["myResultInfo"];
					if (jSONNode2 != null)
					{
						NGUITools.SetActive(((Component)m_GamePlayScene.SceneUI.EffectPanel).gameObject, false);
						if (jSONNode2["upScore"] != null)
						{
							int num2 = jSONNode2["upScore"].AsInt;
							DataManager.DebugLog($"battle result : {num2}");
							NGUIAdjutantPVPResult.stAdjutantPVPResultData stAdjutantPVPResultData = default(NGUIAdjutantPVPResult.stAdjutantPVPResultData);
							// The server's score change decides the ranked result screen: an
							// upScore of -12 shows a loss even if checkResult was 1.
							stAdjutantPVPResultData.win = num2 > 0;
							stAdjutantPVPResultData.playTime = (int)ResultTime;
							if (jSONNode2["nowRank"] != null)
							{
								stAdjutantPVPResultData.currentRank = jSONNode2["nowRank"].AsInt;
							}
							if (jSONNode2["preRank"] != null)
							{
								stAdjutantPVPResultData.preRank = jSONNode2["preRank"].AsInt;
							}
							if (jSONNode2["nowScore"] != null)
							{
								stAdjutantPVPResultData.battlePoint = jSONNode2["nowScore"].AsInt;
							}
							if (jSONNode2["preScore"] != null)
							{
								stAdjutantPVPResultData.beforeBP = jSONNode2["preScore"].AsInt;
							}
							if (jSONNode2["rewardGold"] != null)
							{
								stAdjutantPVPResultData.gainGold = jSONNode2["rewardGold"].AsInt;
							}
							if (jSONNode2["winningStreak"] != null)
							{
								stAdjutantPVPResultData.winningStreak = jSONNode2["winningStreak"].AsInt;
							}
							if (jSONNode2["preRank"] != null)
							{
								stAdjutantPVPResultData.preRank = jSONNode2["preRank"].AsInt;
							}
							if (jSONNode2["getHonor"] != null)
							{
								stAdjutantPVPResultData.expPoint = jSONNode2["getHonor"].AsInt;
							}
							NGUIAdjutantPVPResult nGUIAdjutantPVPResult = battleUI.LoadResult(stAdjutantPVPResultData, NGUIAdjutantPVPResult.ResultUIType.TYPE_COMMON);
							nGUIAdjutantPVPResult.onConfirm = m_GamePlayScene.AdjutantBattleEnd;
						}
					}
					break;
				}
				case 1:
				{
					JSONNode jSONNode3 = jSONNode["data"];
					if (jSONNode3 != null)
					{
						NGUITools.SetActive(((Component)m_GamePlayScene.SceneUI.EffectPanel).gameObject, false);
						NGUIAdjutantPVPResult.stAdjutantPVPResultData stAdjutantPVPResultData2 = default(NGUIAdjutantPVPResult.stAdjutantPVPResultData);
						stAdjutantPVPResultData2.win = CheckResult() == 1;
						stAdjutantPVPResultData2.playTime = (int)ResultTime;
						if (jSONNode3["myFriendPoint"] != null)
						{
							// Shows the friend points gained as the server's new total minus the
							// locally cached one.
							stAdjutantPVPResultData2.friendPointAdd = jSONNode3["myFriendPoint"].AsInt - DataManager.myGameInfo.friendPoint;
						}
						NGUIAdjutantPVPResult nGUIAdjutantPVPResult2 = battleUI.LoadResult(stAdjutantPVPResultData2, NGUIAdjutantPVPResult.ResultUIType.TYPE_FRIENDADJUTANTPVP);
						nGUIAdjutantPVPResult2.onConfirm = m_GamePlayScene.FriendAdjutantBattleEnd;
					}
					break;
				}
				}
			}
			else
			{
				NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, new EventDelegate(m_GamePlayScene.AdjutantBattleEnd));
				nGUIMessageBox.EnableCloseButton(false);
			}
		}
	}

	/// <summary>
	/// A confirm box with no close button and a 60 000 ms (60 s) wait. It registers the retry
	/// delegate plus one that leaves through AdjutantBattleEnd.
	/// </summary>
	public void RetryConnectMessageBox(EventDelegate eventConfirm)
	{
		string title = DataManager.TEXT("Error");
		string desc = DataManager.TEXT("Disconnect server. retry connect.");
		NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(title, desc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		nGUIMessageBox.EnableCloseButton(false);
		nGUIMessageBox.waitTimeByMilliseconds = 60000;
		nGUIMessageBox.registerEvent(null, null, eventConfirm, new EventDelegate(m_GamePlayScene.AdjutantBattleEnd));
	}

	/// <summary>
	/// Per-frame driver. The order matters: UpdateCheckHP runs before UpdateTime, so a round
	/// decided by HP sets resultEffectStart and the timeout check skips that frame instead of
	/// counting the round twice. UpdateEndGame arms the save before UpdateSaveGame reads it.
	/// </summary>
	public void Update()
	{
		UpdatePVPDialog();
		UpdateRoundEffect();
		UpdateCheckHP();
		UpdateBattleCam();
		UpdateEndGame();
		UpdateTime();
		UpdateNextRound();
		UpdateSaveGame();
		UpdateMyLeadership();
		UpdateOtherLeadership();
		if (bBattleAniWeight)
		{
			m_GamePlayScene.ShowControlUI();
			if (battleUI != null)
			{
				battleUI.SetProfile();
			}
		}
		else
		{
			m_GamePlayScene.HideControlUI();
		}
	}
}
