/*
 * Runs a guardian raid fought in rounds. Each round fields the selected character with up to five
 * companions, taken from one five-entry block of the global companion list, against one boss
 * loaded at the world origin. StartRaid requests the boss and the companions. Each companion's
 * load callback places it, and the callback for the last filled slot applies team buffs and boss
 * targeting. Update, called each frame, drives timers where 0 means off: the intro and the boss
 * motion are armed by StartIntro, and the round-result delay by OnDieRaid. After that delay the
 * total damage goes to the server and, on success, NextRound rebuilds the player and companions.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;

public class MobRaid
{
	public	const	int				RAID_BOSSINDEX = -3;
	public	const	int				RAID_ADJUTANT_NUM = 5;

	/// <summary>
	/// InitBossMob sets this to the boss mob's MaxHP each time it runs. The loaded boss's HP is set
	/// from g_nBossStartHP instead, and only when that is above 0.
	/// </summary>
	public	static	int				g_nTotalBossHP = 0;
	public	static	int				g_nBossStartHP = 0;
	public	static	int				iGuardianMaxHp { get { return g_nBossStartHP; } set { g_nBossStartHP = value; } }		// the guardian's HP left (the server's), set when its battle is entered: the boss starts at it

	protected const	float			ROTATE_SPEED = 200.0f;

	/// <summary>
	/// Offsets of the follow camera from its target: x uses INTRO_FXADD, y uses INTRO_FYADD and z
	/// uses -INTRO_FXADD. UpdateCameraAngle also scales INTRO_FXADD by the player's direction from
	/// the boss.
	/// </summary>
	public	const	float			INTRO_FXADD = 11.29587f;
	public	const	float			INTRO_FYADD = 9.61385f;

	protected const	float			MESSAGE_DURATION = 1.5f;

	public	const	float			ADJUTANT_Z_DISTANCE	= 3.0f;
	public	const	float			ESOCRE_CAM_YADD = 4.0f;
	public	const	float			ROUND_START_DELAY_TIME = 2.0f;

	//////////////////////////////////////////////////////////////////////////
	//	Member Variable

	protected	ArrayList			m_arTeamBuffList = new	ArrayList();

	protected	GamePlayScene		m_MainScene;

	public		Adjutant[]			m_arrayMyAdjutants;
	public		Adjutant[]			adjutants { get { return m_arrayMyAdjutants; } set { m_arrayMyAdjutants = value; } }
	/// <summary>How many companions the raid fields: the slots of m_arrayMyAdjutants.</summary>
	public		int					nAdjutantCount { get { return (m_arrayMyAdjutants != null) ? m_arrayMyAdjutants.Length : RAID_ADJUTANT_NUM; } }

	/// <summary>
	/// Highest slot (0 to 4) of the current block that has a usable name. Its load callback
	/// triggers the team-wide setup. It stays 0 when no slot qualifies.
	/// </summary>
	private		int					m_nLastAdjutantIndex;

	protected	Vector2[]			m_vAdjutantPosition;

	/// <summary>
	/// Sent to the server after each lost round, and reset to 0 only when the server reports
	/// success; m_nCurrentRoundDamage is only ever added to here.
	/// </summary>
	public		int					m_nTotalDamage;
	public		int					m_nCurrentRoundDamage;
	/// <summary>1 when the player gave the guardian battle up (sent as GiveUp with the result).</summary>
	public		int					nGiveUp;
	public		int					m_nRaidScore;

	public		int					m_nSlotCount;
	protected	float				m_fMessageTime;

	/// <summary>
	/// Intro timer shared by all instances. It holds the time StartIntro armed it, or 0 once
	/// UpdateIntro has ended the intro.
	/// </summary>
	public static float				m_fSoundChangeTime;
	// While the intro / round interlude runs (its timer is set), mobs neither move nor attack and
	// hits apply nothing.
	public static float				RaidFixTime { get { return m_fSoundChangeTime; } }
	public static float				bossStartTime { get { return m_fSoundChangeTime; } }
	public static float				initMobTime { get { return m_fSoundChangeTime; } }
	public static float				timerInvasionTime { get { return m_fSoundChangeTime; } }
	/// <summary>The most guardian damage one battle reports: the HP the guardian had left.</summary>
	public static int				D_SPECIAL_LIMIT_DAMAGE { get { return iGuardianMaxHp; } }

	/// <summary>
	/// Time when OnDieRaid started the 3-second round-result delay; 0 while off.
	/// </summary>
	public	float					m_fRoundResultTime;
	/// <summary>
	/// Armed by StartIntro. UpdateBossMotion fires 2 seconds later and resets it to 0.
	/// </summary>
	public	float					m_fBossMotionTime;

	/// <summary>
	/// Current round. It picks both the block of five entries read from arrayTotemAdjutantInfo and
	/// the selected character used by NextRound.
	/// </summary>
	public		int					m_nRaidIndex;

	GameObject	m_introCamObject;

	Camera		m_introCam;



	public struct	stRaidResultData
	{
		public int		m_nTotalDamage;
		public int		nRaidIndex;
		public int		m_nSlotCount;
		public int		m_nElysiumGetExp;		//	엘시움에게 주어진 경험치
		public int		m_nDropGold;			//	전투로 획득한 Gold
		public int		m_nTotalRaidPoint;		//	총 전투 포인트
		public int		m_nEquipPoint;			//	장비 보상 포인트
		public int		nTeamPoint;				//	팀 보상 포인트
		public int		m_nMyCharDamagePoint;	//	자신의 캐릭터 딜량 보상 포인트
		public int		m_nMyCharDamage;		//	자신의 캐릭터 딜량
		public int		m_nTotalScoreRanking;	//	전투 점수에 대한 전체 랭킹
	}

	/// <summary>
	/// Runs only in totem spirit mode. It requests the enemy model of every named companion across
	/// the whole list, not just the current block, with an empty callback, then warms up all
	/// shaders. In other modes the early return also skips the shader warm-up.
	/// </summary>
	protected void PreloadMobPrefab()
	{
		if (PVPRealTime.nPVPMode != (int)GAME_MODE.GM_TOTEMSPIRIT)
		{
			return;
		}

		//	몹 파일 미리 읽기
		for (int i = 0; i < DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo.Length; i++)
		{
			if (string.IsNullOrEmpty(DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo[i].szAdjutantName))
			{
				continue;
			}

			stAdjutantData	adjutantData;

			if (DataManager.GetAdjutantData(DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo[i].szAdjutantName, out adjutantData) == false)
			{
				continue;
			}

			string	strMobFilename = "Mob/Enemy/" + adjutantData.skin;

			MainController.dataMgr.LoadMob(strMobFilename, strMobFilename, string.Empty, null, 0, PreloadMobCallback);
		}

		Shader.WarmupAllShaders();
	}

	public void PreloadMobCallback(GameObject obj, string strMobKey, string strImageKey, GameObject goTeamFX, int nIndex)
	{
	}

	/// <summary>
	/// Must run before StartRaid, since it sets the scene and the slot positions that the load
	/// callbacks read. m_nRaidIndex is read here as it stands.
	/// </summary>
	public void Init(GamePlayScene	mainScene)
	{
		m_MainScene = mainScene;

		// Slot positions on the ground plane: Vector2.x is world x and Vector2.y is world z (see
		// LoadMyAdjCallback). Slots 0 to 3 sit at the corners x ±20, z ±11.5, and slot 4 sits at z
		// 23.
		m_vAdjutantPosition = new Vector2[RAID_ADJUTANT_NUM];
		m_vAdjutantPosition[0] = new Vector2(20.0f, -11.5f);
		m_vAdjutantPosition[1] = new Vector2(-20.0f, -11.5f);
		m_vAdjutantPosition[2] = new Vector2(20.0f, 11.5f);
		m_vAdjutantPosition[3] = new Vector2(-20.0f, 11.5f);
		m_vAdjutantPosition[4] = new Vector2(0, 23.0f);

		GetLastAdjutantIndex();

		PreloadMobPrefab();

		m_MainScene.m_CameraController.enabled = false;

		m_introCamObject = GameObject.Find("Sinsu_IntroCam");
		if (m_introCamObject != null)
		{
			m_introCamObject.SetActive(false);
		}
	}

	/// <summary>
	/// Runs at the end of each GenMyAdjutant, so once per round. It arms the intro timer and the
	/// boss-motion timer at the same moment. For an intro started at t = 10, the boss motion plays
	/// from t = 12 and the intro ends after t = 14.
	/// </summary>
	private void StartIntro()
	{
		if (m_introCamObject == null)
		{
			m_introCamObject = GameObject.Find("Sinsu_IntroCam");
		}

		m_fSoundChangeTime = MainController.curTime;

		m_fBossMotionTime = MainController.curTime;

		m_introCamObject.SetActive(true);

		m_MainScene.m_CameraController.enabled = false;

		m_introCam = m_introCamObject.GetComponentInChildren<Camera>();
		m_introCam.enabled = true;

		// The boss is put back at the origin and turned toward the player. If the boss has not
		// finished loading, this step is skipped.
		if (m_MainScene.m_Boss[0] != null)
		{
			m_MainScene.m_Boss[0].Warp(Vector3.zero);
			m_MainScene.m_Boss[0].SetTargetObject(m_MainScene.m_CharPlayer.gameObject);
			m_MainScene.m_Boss[0].LookTarget();
		}

		m_fMessageTime = MainController.curTime;

		SetRoundFX();
	}

	/// <summary>
	/// Creates a fresh five-slot array, then requests the companions. LoadMyAdjCallback fills the
	/// array as each load completes.
	/// </summary>
	private void InitAdjutants()
	{
		m_arrayMyAdjutants	= new Adjutant[RAID_ADJUTANT_NUM];

		GenMyAdjutant();
	}

	/// <summary>
	/// A slot counts when its name is neither empty nor the text "null". Example: block names A,
	/// empty, B, "null", empty give m_nLastAdjutantIndex = 2.
	/// </summary>
	private void GetLastAdjutantIndex()
	{
		m_nLastAdjutantIndex = 0;

		for (int i = 0; i < RAID_ADJUTANT_NUM; i++)
		{
			// The list holds five entries per round, so round 2 reads entries 10 to 14.
			int	index = m_nRaidIndex * 5 + i;

			if (!string.IsNullOrEmpty(DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo[index].szAdjutantName))
			{
				if (DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo[index].szAdjutantName != "null")
				{
					m_nLastAdjutantIndex = i;
				}
			}
		}
	}

	/// <summary>
	/// The team buff list is emptied before the new team's buffs are gathered, so buffs from an
	/// earlier round don't carry over. Each usable slot's load is requested with its slot number.
	/// The callback uses that number both as the array index and as the position slot.
	/// </summary>
	private void GenMyAdjutant()
	{
		m_nSlotCount = 0;
		m_arTeamBuffList.Clear();

		GetLastAdjutantIndex();

		for (int i = 0; i < RAID_ADJUTANT_NUM; i++)
		{
			int	index = m_nRaidIndex * 5 + i;
			//	칸 갯수만큼
			if (!string.IsNullOrEmpty(DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo[index].szAdjutantName))
			{
				if (DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo[index].szAdjutantName != "null")
					m_MainScene.InitAdjutant(m_MainScene.m_CharPlayer, DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo[index], i, LoadMyAdjCallback, 18);
			}
		}

		// AdjutantFace and StartIntro run right after the requests, without waiting for the load
		// callbacks.
		AdjutantFace();

		StartIntro();
	}

	/// <summary>
	/// Sets each slot's face portrait on a copy of the slot's material, so the material it was
	/// copied from is left as it was, then shows the slot; a slot with an empty name is hidden. A
	/// slot named "null" falls into neither branch and keeps its current state. Missing adjutant
	/// data ends the whole method, which skips the later slots and the grid reposition.
	/// </summary>
	public void AdjutantFace()
	{
		for (int i = 0; i < RAID_ADJUTANT_NUM; i++)
		{
			int index = m_nRaidIndex * 5 + i;

			//	팀원이 있느지 확인
			if (!string.IsNullOrEmpty(DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo[index].szAdjutantName))
			{
				if (DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo[index].szAdjutantName != "null")
				{
					stFaceAlpha facialData;
					stAdjutantData data;

					stAdjutant adjutant = DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo[index];

					if (DataManager.GetAdjutantData(adjutant.strDefaultKey, out data) == false)
					{
						return;
					}

					if (DataManager.GetFaceAlphaData(data.illustration, out facialData) == false)
					{
						DataManager.DebugLogError("Adjutant face alpha not found. = " + DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo[index].szAdjutantName);
					}
					else
					{
						Material material = new Material(m_MainScene.m_uiManager.arrayMyAdjutantSlot[i].m_AdjutantFaceMaterial);

						material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(facialData.m_strFaceImage));
						material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(facialData.m_strAlphaImage));
						material.SetFloat("_AlphaIndex", (float)facialData.m_nAlphaIndex);

						m_MainScene.m_uiManager.arrayMyAdjutantSlot[i].m_AdjutantFaceMaterial = material;

						m_MainScene.m_uiManager.AdjutantContainer[i].gameObject.SetActive(true);

						m_MainScene.OnAdjutantHP(m_arrayMyAdjutants[i].GetHP(), m_arrayMyAdjutants[i].nMaxHP, i);
					}
				}
			}
			else
			{
				m_MainScene.m_uiManager.AdjutantContainer[i].gameObject.SetActive(false);
			}
		}

		// Lays out the grid again after containers were shown or hidden.
		m_MainScene.m_uiManager.AdjutantGrid.Reposition();
	}

	/// <summary>
	/// Places the loaded companion at its slot: x and z come from m_vAdjutantPosition, the height
	/// from the ground at that point, and it faces yaw 90. Slots 0 and 1 are also published as the
	/// scene's m_Adjutant[0] and [1], and slot 0 also gets the player's passive-skill link.
	/// </summary>
	public void LoadMyAdjCallback(int nIndex, Adjutant obj)
	{
		m_arrayMyAdjutants[nIndex] = obj;
		m_arrayMyAdjutants[nIndex].name	= "adjutantMine" + nIndex.ToString();

		Vector3	vAdjutantPosition = m_arrayMyAdjutants[nIndex].transform.position;
		vAdjutantPosition.x = m_vAdjutantPosition[nIndex].x;
		vAdjutantPosition.z = m_vAdjutantPosition[nIndex].y;
		vAdjutantPosition.y = m_MainScene.GetHeight(vAdjutantPosition);

		m_arrayMyAdjutants[nIndex].m_fRotateSpeed = ROTATE_SPEED;
		m_arrayMyAdjutants[nIndex].transform.position = vAdjutantPosition;
		m_arrayMyAdjutants[nIndex].transform.rotation = Quaternion.Euler(0, 90.0f, 0);

		m_arrayMyAdjutants[nIndex].SetClan(E_CALN.eCL_PLAYER);

		if (nIndex == 0)
		{
			m_MainScene.m_Adjutant[0] = m_arrayMyAdjutants[nIndex];
			m_MainScene.m_CharPlayer.InitPassiveSkillLinkPlayer(m_MainScene.m_Adjutant[0]);
		}

		if (nIndex == 1)
		{
			m_MainScene.m_Adjutant[1]	= m_arrayMyAdjutants[nIndex];
		}

		// The team-wide setup runs once, when the last usable slot arrives. Any companion still
		// null at that moment is skipped by the null checks and gets no buff, stat update or
		// target here.
		if (m_nLastAdjutantIndex == nIndex)
		{

			for (int j = 0; j < m_arrayMyAdjutants.Length; j++)
			{
				if (m_arrayMyAdjutants[j] != null)
				{
					m_arrayMyAdjutants[j].InitPassiveSkillLinkAdjutant(m_MainScene.m_CharPlayer);
				}
			}

			// Team buffs are matched against all five list entries of the current block, empty
			// ones included.
			stAdjutant[] myAdjutantArray = new stAdjutant[5];
			for (int i = 0; i < myAdjutantArray.Length; i++)
			{
				myAdjutantArray[i].EquipItem = new stAdjutantEquipItem[2];
			}

			for (int i = 0; i < 5; i++)
			{
				int index = m_nRaidIndex * 5 + i;

				myAdjutantArray[i] = DataManager.g_GlobalServiceData.arrayTotemAdjutantInfo[index];
			}

			// Gathers the buffs whose member names are all in the team, then applies each one to
			// every loaded companion before UpdateATT and UpdateDEF recompute their stats.
			GetDeck(m_arTeamBuffList, myAdjutantArray);
			SetDeck(m_arTeamBuffList, m_arrayMyAdjutants);

			for (int i = 0; i < m_arrayMyAdjutants.Length; i++)
			{
				if (m_arrayMyAdjutants[i] != null)
				{
					m_arrayMyAdjutants[i].UpdateATT();
					m_arrayMyAdjutants[i].UpdateDEF();

					if (m_MainScene.m_Boss[0] != null)
					{
						m_arrayMyAdjutants[i].SetTargetObject(m_MainScene.m_Boss[0].gameObject);
					}
				}
			}
		}
	}


	/// <summary>
	/// 리더쉽 스킬 추가
	/// </summary>
	/// <param name="skillData"> 팀버프 스킬 타입 </param>
	/// <param name="data"> 아주땅드 </param>


	public void SetMyLeadership(stSkillData skillData, Adjutant data)
	{
		// Adds the skill effect to the player, then recomputes attack and defence only for
		// companions whose HP is not 0, so fallen companions are left as they are.
		m_MainScene.m_CharPlayer.AddSkillEffect(skillData, null);

		for (int i = 0; i < m_arrayMyAdjutants.Length; i++)
		{
			if (m_arrayMyAdjutants[i] != null)
			{
                if (m_arrayMyAdjutants[i].nHP != 0)
                {
                    m_arrayMyAdjutants[i].UpdateATT();
                    m_arrayMyAdjutants[i].UpdateDEF();
                }
			}
		}
	}

	/// <summary>My side: the adjutants, then the player.</summary>
	public Human[] GetMyList()
	{
		// The length is the companion count plus one. Companion entries may be null for empty or
		// unloaded slots, and the player is always last.
		Human[] arrayObj = new Human[m_arrayMyAdjutants.Length + 1];

		for (int i = 0; i < m_arrayMyAdjutants.Length; i++)
		{
			arrayObj[i] = m_arrayMyAdjutants[i];
		}
		arrayObj[m_arrayMyAdjutants.Length] = m_MainScene.m_CharPlayer;

		return arrayObj;
	}

	/// <summary>The other side: the raid boss.</summary>
	public Human[] GetTargetList()
	{
		// A new array on each call, so callers can change it without touching m_Boss. Entries may
		// be null before the boss loads.
		Human[] arrayObj = new Human[m_MainScene.m_Boss.Length];

		for (int i = 0; i < m_MainScene.m_Boss.Length; i++)
		{
			arrayObj[i] = m_MainScene.m_Boss[i];
		}

		return arrayObj;
	}

	public Human[] GetMyAdjutants()
	{
		Human[] arrayObj = new Human[m_arrayMyAdjutants.Length];

		for (int i = 0; i < m_arrayMyAdjutants.Length; i++)
		{
			arrayObj[i] = m_arrayMyAdjutants[i];
		}

		return arrayObj;
	}

	/// <summary>
	/// Returns true when every real member name of the buff matches the data name of some team
	/// entry. nNum counts names that are not empty, null or "NONE". Example: members A, B, NONE
	/// against team A, B, C give nNum 2 and 2 matches, so true; against team A, C there is 1 match,
	/// so false.
	/// </summary>
	private bool IncludedAdjutant(stTeamBuff buff, stAdjutant[]_arr)
	{
		int nNum = 0;

		for (int i = 0; i < buff.m_MemberName.Length; i++)
		{
			if (buff.m_MemberName[i] == string.Empty || buff.m_MemberName[i] == "NONE" || buff.m_MemberName[i]== null)
			{
				continue;
			}

			nNum++;
		}

		int nMatchCount	= 0;

		stAdjutantData	adjutantData;

		for (int i = 0; i < buff.m_MemberName.Length; i++)
		{
			for (int j = 0; j < _arr.Length; j++)
			{
				// Entries whose key has no adjutant data take no part in matching.
				if (DataManager.GetAdjutantData(_arr[j].strDefaultKey, out adjutantData) == false)
				{
					continue;
				}

				if (buff.m_MemberName[i] == adjutantData.name)
				{
					// Each requirement counts once when any team member has that name, so
					// repeated members cannot stand in for a missing one.
					nMatchCount++;
					break;
				}
			}
		}

		if (nMatchCount == nNum)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Appends without clearing; GenMyAdjutant empties the list first.
	/// </summary>
	protected void GetDeck(ArrayList deckData, stAdjutant[] _arr)
	{
		foreach (stTeamBuff buff in DataManager.m_TeamBuffTable.Values)
		{
			if (IncludedAdjutant(buff, _arr) == true)
			{
				deckData.Add(buff);
			}
		}
	}

	/// <summary>
	/// In table order, each buff is set and then updated on each non-null companion.
	/// </summary>
	protected void SetDeck(ArrayList deckData, Adjutant[] adjutants)
	{
		for (int i = 0; i < adjutants.Length; i++)
		{
			for (int j = 0; j < deckData.Count; j++)
			{
				stTeamBuff buff = (stTeamBuff)deckData[j];

				if (adjutants[i] != null)
				{
					adjutants[i].SetDeckEffect(buff);
					adjutants[i].UpdateDeckEffect(buff);
				}
			}
		}
	}

	/// <summary>
	/// Creates the boss as m_Boss[0] at the origin, on the ground and under the scene, with mob id
	/// and index 0; its first animator is turned to yaw 180. The mob data is looked up again by the
	/// raid's boss name, the same lookup InitBossMob made.
	/// </summary>
	public void LoadBossMobCallback(GameObject obj, string strMobKey, string strImageKey, GameObject goTeamFX, int nIndex)
	{
		stMobData mob = new stMobData();

		string strMobName =DataManager.stMobRaidInfo.szBossMobName;


		DataManager.GetMobData(strMobName, out mob);

		Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
		pos.y = m_MainScene.GetHeight(pos);

		GameObject mobObj				= (GameObject)GameObject.Instantiate(obj, pos, Quaternion.identity);
		m_MainScene.m_Boss[0]			= mobObj.AddComponent<Enemy>() as Enemy;
		m_MainScene.m_Boss[0].InitMesh();
		m_MainScene.m_Boss[0].SetMobID(0);
		m_MainScene.m_Boss[0].m_nMobIndex = 0;
		m_MainScene.m_Boss[0].anim[0].transform.rotation = Quaternion.Euler(0, 180.0f, 0);
		m_MainScene.m_Boss[0].transform.parent = m_MainScene.transform;

		m_MainScene.m_Boss[0].SetMobData(mob);

		// With a start HP of 0 or less the boss keeps the HP that SetMobData gave it; otherwise it
		// starts at g_nBossStartHP.
		if (g_nBossStartHP > 0)
		{
			m_MainScene.m_Boss[0].SetHP(g_nBossStartHP);
		}

		// Only mobs flagged as mini-bosses get bBoss and the attack range indicator.
		if (mob.bIsMiniBoss)
		{
			m_MainScene.m_Boss[0].bBoss = true;
			m_MainScene.m_Boss[0].EnableAttackRangeIndicator(true);
		}

		// Companions already loaded take the boss as their target here. Those that load later get
		// it in LoadMyAdjCallback.
		if (m_arrayMyAdjutants != null)
		{
			for (int i = 0; i < m_arrayMyAdjutants.Length; i++)
			{
				if (m_arrayMyAdjutants[i] != null)
				{
					m_arrayMyAdjutants[i].SetTargetObject(m_MainScene.m_Boss[0].gameObject);
				}
			}
		}

	}

	/// <summary>
	/// Records the boss's MaxHP in g_nTotalBossHP before the model load returns, then loads the
	/// mesh named in the boss's mob data.
	/// </summary>
	private void InitBossMob()
	{
		stMobData mob = new stMobData();

		string strMobName = DataManager.stMobRaidInfo.szBossMobName;

		DataManager.GetMobData(strMobName, out mob);

		string strFile = "Mob/Enemy/" + mob.strMeshName;

		g_nTotalBossHP = mob.MaxHP;

		MainController.dataMgr.LoadMob(strFile, string.Empty, string.Empty, null, 0, LoadBossMobCallback);
	}

	/// <summary>
	/// The boss load is requested before the team is created, and the team adjutants target
	/// m_Boss[0]: whichever of the two load callbacks runs last sets that target.
	/// </summary>
	public void StartRaid()
	{
		InitBossMob();

		InitAdjutants();

		NGUITools.SetActive(m_MainScene.m_uiManager.MessagePanel.gameObject, true);
		NGUITools.SetActive(m_MainScene.m_uiManager.MessageKillText.gameObject, true);

		// The message text is cleared while both panels stay visible.
		m_MainScene.m_uiManager.MessagePanelText.text = string.Empty;

	}

	//	인트로 끝나고 카메라 연출
	public void SetCamera()
	{
		// Puts the camera at the raid position shifted +INTRO_FXADD in x, +INTRO_FYADD in y and
		// -INTRO_FXADD in z, and stores the same offsets in the controller.
		m_MainScene.m_CameraController.transform.position = new Vector3(DataManager.stMobRaidInfo.xPos + INTRO_FXADD, DataManager.stMobRaidInfo.yPos + INTRO_FYADD , DataManager.stMobRaidInfo.zPos - INTRO_FXADD);
		m_MainScene.m_CameraController.fXAdd	= INTRO_FXADD;
		m_MainScene.m_CameraController.fYAdd	= INTRO_FYADD;
		m_MainScene.m_CameraController.fZAdd	= -INTRO_FXADD;
	}

	public void SumDamage(int nDamage)
	{

		m_nTotalDamage	+=	nDamage;
		m_nCurrentRoundDamage +=	nDamage;
	}

	/// <summary>
	/// Ends a round: every companion dies and the round index moves on. When the new index reaches
	/// the number of selected characters, the raid ends; otherwise the player stops and the
	/// 3-second result delay starts. Example: with 3 characters, the deaths in rounds 0 and 1 lead
	/// to rounds 1 and 2, and the death in round 2 ends the raid.
	/// </summary>
	public void OnDieRaid()
	{
		for (int i = 0; i < m_arrayMyAdjutants.Length; i++)
		{
			if (m_arrayMyAdjutants[i] != null)
			{
				m_arrayMyAdjutants[i].DoDie();
			}
		}

		m_nRaidIndex++;

		int totalCount	= DataManager.GetSelectedPlayerCount();

		if (m_nRaidIndex >= totalCount)
		{
			m_MainScene.OnEndRaid();
		}
		else
		{
			m_fRoundResultTime = MainController.curTime;

			m_MainScene.m_CharPlayer.SetTargetSpeed(0);
		}
	}

	//	인트로, 보스 조각남, 다음 라운드 이동탑승 인트로까지
	public void Update()
	{
		// Each timed step returns at once while its timer is 0. The camera angle, dodge cooldown
		// and companion HP steps run every frame.
		UpdateIntro();
		UpdateNextSlot();
		UpdateRoundEffect();
		UpdateBossMotion();
		UpdateCameraAngle();

		UpdateDodgeCoolTime();

		UpdateAdjutantHP();
	}

	/// <summary>
	/// Pushes each loaded companion's HP to the UI every frame, by slot index.
	/// </summary>
	public void UpdateAdjutantHP()
	{
		for (int i = 0; i < m_arrayMyAdjutants.Length; i++)
		{
			if (m_arrayMyAdjutants[i] != null)
			{
				m_MainScene.OnAdjutantHP(m_arrayMyAdjutants[i].GetHP(), m_arrayMyAdjutants[i].nMaxHP, i);
			}
		}
	}

	//	보스 전투하고 보스 죽기 바로 직전까지 돌아오고 있다가 반응하는 모션
	protected void UpdateBossMotion()
	{
		// A value of 0 means the timer is off. StartIntro arms it, and the boss's motion (its roar,
		// as a boss's appearance plays it) plays 2 seconds later.
		if (m_fBossMotionTime == 0)
		{
			return;
		}

		if (MainController.curTime < m_fBossMotionTime + 2.0f)
		{
			return;
		}

		// The timer is reset first, so the motion and the sound play once per arming.
		m_fBossMotionTime = 0;
		m_MainScene.m_Boss[0].anim[0].Play(Attacker.STATE_NAME_BOSSMOTION);
		m_MainScene.m_Boss[0].SetTargetSpeed(0);
		MainController.soundMgr.PlaySoundInResource("FX/Skill_FX/Skill_Shout_02", 1.0f);
	}

	
	/// <summary>
	/// Destroys every RangeAttacker under the scene, so none from the lost round carries into the
	/// next.
	/// </summary>
	protected void RemoveRangeAttacker()
	{
		RangeAttacker[] arrayRange = m_MainScene.GetComponentsInChildren<RangeAttacker>();

		for (int i = 0; i < arrayRange.Length; i++)
		{
			Object.Destroy(arrayRange[i].gameObject);
			arrayRange[i] = null;
		}
	}

	/// <summary>
	/// Saves the damage once, three seconds after OnDieRaid. The timer is cleared before the
	/// request, so a slow reply doesn't send it again.
	/// </summary>
	protected void UpdateNextSlot()
	{
		if (m_fRoundResultTime == 0)
		{
			return;
		}

		if (MainController.curTime < m_fRoundResultTime + 3.0f)
		{
			return;
		}

		m_fRoundResultTime	= 0;

		RoundDamageSave();
	}

	private void RoundDamageSave()
	{
		// m_nRaidIndex is already the next round here, since OnDieRaid raised it.
		MainController.dataMgr.SCV_GuardianjAccountDamage(m_nRaidIndex, m_nTotalDamage, SCV_GuardianDamageSave);
	}

	/// <summary>
	/// On a connection error, a retry box sends the same round and damage again, with this method
	/// as the callback. On success the total is reset and the next round starts. Any other result
	/// code only shows an error box, and NextRound is not called.
	/// </summary>
	public void SCV_GuardianDamageSave(WWWProxy proxy)
	{
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>SCV_GuardianDamageSave : Cannot Connect to Server</color>");

			RetryConnectMessageBox(new	EventDelegate(delegate() {
				MainController.dataMgr.SCV_GuardianjAccountDamage(m_nRaidIndex, m_nTotalDamage, SCV_GuardianDamageSave); }) 
			);

			return;
		}

		if (proxy.isDone)
		{
			DataManager.DebugLog("FinishGeneralPVPResutCallback : " + proxy.text);
			var N = SimpleJSON.JSON.Parse(proxy.text);

			int nValue = N["result"].AsInt;
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE ePostResult = (E_ERROR_TYPE)nValue;

			if (ePostResult == E_ERROR_TYPE.SUCCESS)
			{
				m_nTotalDamage = 0;

				NextRound();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(ePostResult);
			}
		}
	}

	/// <summary>
	/// Rebuilds the player's side for the new round. It destroys the player, the companions and the
	/// range attackers, and ends a running death blow. It then creates the selected character for
	/// m_nRaidIndex with dominion bonuses and full HP, points the camera at it, resets skill
	/// cooldowns, and requests new companions; GenMyAdjutant also restarts the intro.
	/// </summary>
	private void NextRound()
	{
		m_fSoundChangeTime = MainController.curTime + 10.0f;

		Object.Destroy(m_MainScene.m_CharPlayer.gameObject);

		for (int i = 0; i < m_arrayMyAdjutants.Length; i++)
		{
			if (m_arrayMyAdjutants[i] != null)
			{
				Object.Destroy(m_arrayMyAdjutants[i].gameObject);

				// The entries are nulled rather than the array being replaced, so GenMyAdjutant
				// fills the same array.
				m_arrayMyAdjutants[i] = null;
			}
		}

		RemoveRangeAttacker();

		if (m_MainScene.m_DeathBlowEffect != null)
		{
			m_MainScene.EndDeathBlow();
		}


		stCharacter selectedChar =  DataManager.GetSelectedChar(m_nRaidIndex);

		m_MainScene.InitPlayer(selectedChar, out m_MainScene.player, 0);

		int nATT = DataManager.GetAddDominionATT();
		int nDEF = DataManager.GetAddDominionDEF();
		int nSKILL = DataManager.GetAddDominionSkill();
		int nHP = DataManager.GetAddDominionHP();

		if (m_MainScene.m_CharPlayer != null)
			m_MainScene.m_CharPlayer.SetAddDominionEffect(nATT, nDEF, nSKILL, nHP);

		if (m_MainScene.m_CharPlayer != null)
			m_MainScene.m_CharPlayer.UpdateAddDominionEffect();

		m_MainScene.m_CameraController.target = m_MainScene.m_CharPlayer.transform;

		m_MainScene.m_CharPlayer.SetHP(m_MainScene.m_CharPlayer.nMaxHP);
		m_MainScene.OnHP(m_MainScene.m_CharPlayer.GetHP(), m_MainScene.m_CharPlayer.nMaxHP);

		m_MainScene.InitSkillCool();
		m_MainScene.UpdateSkillUI(selectedChar);

		m_MainScene.SetFaceTexture(m_MainScene.m_CharPlayer.strCharKey);

		GenMyAdjutant();

		m_MainScene.InitDeathBlowHitCount();
	}

	/// <summary>
	/// While the intro timer is set, the control UI is hidden each frame. Once more than 4 seconds
	/// have passed, the intro camera turns off, the follow camera returns with a field of view of
	/// 52, the controls come back and the boss starts moving at speed 1.
	/// </summary>
	private void UpdateIntro()
	{
		if (m_fSoundChangeTime == 0)
		{
			return;
		}

		m_MainScene.HideControlUI();

		if (MainController.curTime > m_fSoundChangeTime + 4.0f)
		{
			m_fSoundChangeTime	= 0;

			m_introCamObject.SetActive(false);

			m_MainScene.m_CameraController.enabled = true;

			m_MainScene.m_CameraController.fOrigianlFOV = 52;
			m_MainScene.m_fixedCam.fieldOfView = 52;

			m_MainScene.ShowControlUI();

			if (m_MainScene.m_Boss[0] != null)
			{
				m_MainScene.m_Boss[0].SetTargetSpeed(1.0f);
			}
		}
	}
	/// <summary>
	/// Places the follow camera on the line from the boss through the player, INTRO_FXADD out on
	/// the ground plane; the height offset is left unchanged. Example: the player at (10, 0, 0)
	/// with the boss at the origin gives the direction (1, 0, 0), so fXAdd is 11.29587 and fZAdd is
	/// 0.
	/// </summary>
	private void UpdateCameraAngle()
	{
		if (m_MainScene.m_Boss[0] == null)
		{
			return;
		}

		Vector3 vDirection = m_MainScene.m_CharPlayer.transform.position - m_MainScene.m_Boss[0].transform.position;
		vDirection.Normalize();
		m_MainScene.m_CameraController.fXAdd = vDirection.x * INTRO_FXADD;
		m_MainScene.m_CameraController.fZAdd = vDirection.z * INTRO_FXADD;
	}

	/// <summary>
	/// Only clears the message timer, 1.5 seconds after StartIntro set it.
	/// </summary>
	protected void UpdateRoundEffect()
	{
		if (m_fMessageTime == 0)
		{
			return;
		}

		if (MainController.curTime < m_fMessageTime + MESSAGE_DURATION)
		{
			return;
		}

		m_fMessageTime = 0;
	}

	/// <summary>
	/// Shows the round banner with the 1-based round number (round index 0 shows 1) for 3.5
	/// seconds, and a flame effect for 1.5 seconds. If either prefab fails to load, neither is
	/// shown. The banner gets render queue 5000 and the flames 4000.
	/// </summary>
	private void SetRoundFX()
	{
		//	사용할 오브젝트를 출력하는 역활
		GameObject pvpFXObject = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_PVPRound");

		GameObject fires = MainController.dataMgr.LoadFXObj("ui_fx_AdjutantBattleRound");

		if (pvpFXObject == null || fires == null)
		{
			return;
		}

		GameObject obj = NGUITools.AddChild(m_MainScene.m_uiManager.uiPVPWidgetPlace.gameObject, pvpFXObject);
		if (obj != null)
		{
			NGUIPVPRound nguiPVPRound = obj.GetComponent<NGUIPVPRound>();
			nguiPVPRound.durationDelay	= 3.5f;
			nguiPVPRound.SetRoundInfo(m_nRaidIndex + 1);

			FireRenderQueue fireQueue = obj.AddComponent<FireRenderQueue>();
			if (fireQueue != null) {

				fireQueue.nQueue = 5000;
			}
			Object.Destroy(obj, 3.5f);
		}

		GameObject flameObj = NGUITools.AddChild(m_MainScene.m_uiManager.uiPVPWidgetPlace.gameObject, fires);
		if (flameObj != null)
		{
			FireRenderQueue fireQueue = flameObj.AddComponent<FireRenderQueue>();
			if (fireQueue != null) {

				fireQueue.nQueue = 4000;
			}

			Object.Destroy(flameObj, 1.5f);
		}
	}

	private void UpdateDodgeCoolTime()
	{
		m_MainScene.UpdatePVPDodgeCool();
	}

	/// <summary>
	/// Shows a confirm box with no close button and a wait time of 60000 ms, and registers
	/// retryEvent as its third event.
	/// </summary>
	public static void RetryConnectMessageBox(EventDelegate retryEvent)
	{
		string strTitle = DataManager.TEXT("Error");
		string strContext = DataManager.TEXT("Disconnect server. retry connect.");

		NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(strTitle, strContext, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
		msgBox.EnableCloseButton(false);
		msgBox.waitTimeByMilliseconds	= 60000;
		msgBox.registerEvent(null, null, retryEvent);

	}
}
