/*
 * Runs an adjutant-wave battle inside a GamePlayScene: a team of up to five adjutants, taken from
 * one five-entry group of DataManager.Inst.myDeck, fights mob groups spawned from generator data
 * one round at a time. Update drives a fixed chain of timer steps, where each timer field holds
 * MainController.curTime when started and zero means idle. SetWaveStage loads the generators and
 * starts the dialog timer, which opens group selection. HideGroupSelect builds the team through
 * InitWave and starts spawning. OnKillMob detects a win; a team wipe offers another group or ends
 * in a loss. UpdateClear then writes HP back to the deck, reports to the server and leads to the
 * result screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class AdjutantWave : GameContentsBasic
{
	/// <summary>
	/// Slots per team, and also the stride between groups in myDeck: entry firstSlot*NUM_ADJUTANT +
	/// j is slot j of the chosen group.
	/// </summary>
	public const int NUM_ADJUTANT = 5;
	
	/// <summary>
	/// Used only as the targetMaxDistance given to every adjutant and every generated mob.
	/// </summary>
	protected const float DEFAULT_CAMERA_MOVE_SPEED = 2000.0f;
	protected const float DEFAULT_CAMERA_CHASE_SPEED = 2000.0f;

	/// <summary>
	/// Serves two roles: slots below 3 go in the front row of the layout, and UpdateNextWave starts
	/// no new generator while 3 are active.
	/// </summary>
	protected const int MAX_NUM_ENEMY = 3;

	protected const int ADJUTANT_GROUP_FRIED = 0;
	protected const int ADJUTANT_GROUP_ENIMY = 1;

	protected const float WAIT_START_SCENARIO = 2.0f;
	/// <summary>
	/// Used both as the delay before UpdateRoundEffect spawns and as the lifetime of the round
	/// effect object in SetRoundFX.
	/// </summary>
	protected const float TIME_AUTO_GENERATOR = 1.5f;
	protected const float TIME_START_ADJUTANT_DIALOG = 2.0f;
	protected const float TIME_ADJUTANT_HP = 1.0f;
	protected const float TIME_CLEAR_WAVE = 2.0f;
	protected const float TIME_GO_RESULT_SCENE = 5.0f;

	public Adjutant[] myAdjutants;
	/// <summary>The team, as the scene's mode checks read it.</summary>
	public Adjutant[] adjutants { get { return myAdjutants; } }
	/// <summary>
	/// Up to 20 units summoned for the player's side; reallocated empty by each InitWave, and
	/// SummonMyMob ignores a summon once all 20 are taken.
	/// </summary>
	public Enemy[] summonMyMobs;

	/// <summary>
	/// These time fields act as one-shot timers: a step stores curTime to arm one, and the Update
	/// step that consumes it resets it to zero.
	/// </summary>
	protected float timeAdjutantDialog;
	protected float timeStartRound;
	protected float timeNextWave;
	protected float timeAutoGenerator;
	/// <summary>
	/// Set when the wave is won or lost; while nonzero it stops HP updates, and UpdateClear
	/// finishes the wave one second later.
	/// </summary>
	protected float timeHpDie = 0.0f;
	/// <summary>
	/// Set when the current team is wiped or when the opening dialog ends; UpdateNextSlot consumes
	/// it to open group selection or to lose.
	/// </summary>
	protected float waitHp = 0.0f;
	/// <summary>
	/// True from group selection until the last adjutant of a new team has loaded, so
	/// UpdateAdjutantHP does not read a half-built team.
	/// </summary>
	protected bool bEndAdjutantWave;
	/// <summary>
	/// Set when a GenerateMob call fails or the wave is finished; it stops UpdateAutoGen from
	/// scheduling more rounds.
	/// </summary>
	protected bool bMobGenEnd;

	/// <summary>
	/// -1 while undecided; otherwise holds an E_WAVE_RESULT value, which stops the round and
	/// next-wave steps.
	/// </summary>
	protected int waveWinOrLose = -1;

	/// <summary>
	/// Index of the deck group currently fielded; SetGroupSlot changes it before HideGroupSelect
	/// rebuilds the team.
	/// </summary>
	protected int firstSlot = 0;
	protected int numLiveEnemy = 0;
	/// <summary>
	/// Number of generators read for the stage; nRound is the index of the next generator to spawn,
	/// and reaching nNumGenerator means all have spawned.
	/// </summary>
	protected int nNumGenerator = 0;
	protected int nRound = 0;
	
	public int StageNumber = 0;
	/// <summary>
	/// Highest slot of the current group that holds an adjutant; its load callback runs the
	/// team-wide setup.
	/// </summary>
	protected int emptyAdjutantIndex = 0;
	/// <summary>
	/// Base index in mobList for the next group's mobs, advanced by each group's full size.
	/// </summary>
	protected int emptySlotIndex = 0;
	protected int killCount = 0;
	protected int numKillMob = 0;
	/// <summary>
	/// Groups spawned by UpdateNextWave and not yet reported cleared through OnClearMobGroupWave.
	/// </summary>
	protected int numActiveGenerator = 0;

	/// <summary>
	/// Formation points for the five slots, set once in Init; GetDefaultPosition hands out the
	/// matching GameObject.
	/// </summary>
	protected Vector3[] defaultPosition = new Vector3[NUM_ADJUTANT];
	protected GameObject[] defaultPositionObject = new GameObject[NUM_ADJUTANT];

	protected NGUIWaveResult scriptNGUIWaveResult;
	protected NGUIWaveResult.stWaveResultData m_stWaveResult;
	protected NGUIAdjutantWaveTeamSelect scriptNGUIAdjutantWaveTeamSelect;

	/// <summary>
	/// Makes UpdateClear run its finishing work only once per wave.
	/// </summary>
	protected bool bTutorialSkip = false;
	protected const float TIME_RESULT_SCENE = 2.0f;
	/// <summary>
	/// Armed when the result effect starts; UpdateResultFX opens the result UI two seconds later.
	/// </summary>
	protected float timeResult;

	/// <summary>
	/// Alias for the inherited m_kGamePlayScene field, which Init sets.
	/// </summary>
	protected GamePlayScene _gamePlayScene { get { return m_kGamePlayScene; } set { m_kGamePlayScene = value; } }

	/// <summary>
	/// Must run before any wave: it builds the five formation points in scene space, turns on the
	/// message labels, hides all adjutant HP containers and lets the scene prepare its mob storage.
	/// </summary>
	public override void Init(GamePlayScene script)
	{
		_gamePlayScene = script;

		for(int i=0;i<defaultPosition.Length;i++)
		{
			Vector3 pos = new Vector3();
			// Slots 0 to 2 form a front row at x = 27, 32, 37 (z 27.8), and slots 3 and 4 a back
			// row at x = 29, 36 (z 23.5).
			if(i < MAX_NUM_ENEMY)
			{	pos.x = 32 + (i-1)*5;
				pos.z = 27.8f;
			}
			else
			{	pos.x = 29 + (i-MAX_NUM_ENEMY)*7;
				pos.z = 23.5f;
			}

			// The height is sampled from the scene so each point sits on the terrain.
			pos.y = _gamePlayScene.GetHeight(pos);
			defaultPosition[i] = pos;
			
			GameObject posObj = new GameObject();
			posObj.name = "defaultPosition" + i;
			posObj.transform.position = pos;
			posObj.transform.parent = _gamePlayScene.transform;
			
			defaultPositionObject[i] = posObj;
		}

		NGUITools.SetActive(_gamePlayScene.myUI.MessagePanel.gameObject, true);
		NGUITools.SetActive(_gamePlayScene.myUI.MessagePanelText.gameObject, true);
		NGUITools.SetActive(_gamePlayScene.myUI.AdjutantWaveStageNameLabel.gameObject, true);
		NGUITools.SetActive(_gamePlayScene.myUI.MessageKillText.gameObject, true);

		for (int i = 0; i < NUM_ADJUTANT; ++i) 
		{			
			NGUITools.SetActive(_gamePlayScene.myUI.AdjutantContainer[i].gameObject, false);
		}

		_gamePlayScene.InitMob();
	}

	/// <summary>
	/// Rebuilds the team for the current firstSlot: destroys any adjutants and summons from the
	/// last team, resets both arrays and clears the scene before spawning again.
	/// </summary>
	public void InitWave()
	{
		if(myAdjutants != null)
		{
			for(int i=0;i<myAdjutants.Length;i++)
			{
				if(myAdjutants[i] != null)
				{
					GameObject.Destroy(myAdjutants[i].gameObject);
				}
			}
		}
		
		if(summonMyMobs != null)
		{
			for(int i=0;i<summonMyMobs.Length;i++)
			{
				if(summonMyMobs[i] != null)
				{
					GameObject.Destroy(summonMyMobs[i].gameObject);
				}
			}
		}

		myAdjutants = new Adjutant[NUM_ADJUTANT];
		summonMyMobs = new Enemy[20];

		_gamePlayScene.Clear();

		// Has to run before GenMyAdjutant, because each load callback compares its slot with
		// emptyAdjutantIndex.
		GetLastAdjutantIndex();

		GenMyAdjutant();
	}

	/// <summary>
	/// Scans the group in order, so the last slot whose default key is neither empty nor "null"
	/// wins; if none qualifies, the value from before is kept.
	/// </summary>
	private void GetLastAdjutantIndex()
	{
		for(int j=0;j<NUM_ADJUTANT;j++)
		{
			int index = firstSlot*NUM_ADJUTANT + j;
			
			stAdjutant myAdjutant = DataManager.Inst.myDeck[index];
			if(string.IsNullOrEmpty(myAdjutant.strDefaultKey) == false && myAdjutant.strDefaultKey != "null")
			{
				emptyAdjutantIndex = j;
			}
		}
	}

	/// <summary>
	/// Asks the scene to spawn an adjutant for each filled slot of the group, using
	/// LoadMyAdjCallback as the completion callback.
	/// </summary>
	private void GenMyAdjutant()
	{
		for(int j=0;j<NUM_ADJUTANT;j++)
		{
			int index = firstSlot*NUM_ADJUTANT + j;
	
			stAdjutant myAdjutant = DataManager.Inst.myDeck[index];
			if(string.IsNullOrEmpty(myAdjutant.strDefaultKey) == false && myAdjutant.strDefaultKey != "null")
			{
				stAdjutant adjutantInfo;
				// A slot whose ID has no adjutant data is skipped and gets no adjutant.
				if(!DataManager.GetAdjutant(myAdjutant.strID,out adjutantInfo))
				{
					continue;
				}
				_gamePlayScene.InitAdjutant(null, adjutantInfo, j, LoadMyAdjCallback, 20);
			}
		}

		_gamePlayScene.AdjutantWaveFastButton();
	}

	/// <summary>
	/// Places one spawned adjutant and gives it the deck's ATT, DEF and HP. When this is the last
	/// filled slot, it also runs the team-wide setup.
	/// </summary>
	public void LoadMyAdjCallback(int nIndex, Adjutant a)
	{
		myAdjutants[nIndex] = a;

		myAdjutants[nIndex].name = "adjutantMine" + nIndex;
		Vector3 pos = myAdjutants[nIndex].transform.position;

		// Same x layout as the formation points, but 10 units lower on z (17.8 and 13.5).
		if(nIndex < MAX_NUM_ENEMY)
		{	pos.x = 32 + (nIndex-1)*5;
			pos.z = 17.8f;
		}
		else
		{	pos.x = 29 + (nIndex-MAX_NUM_ENEMY)*7;
			pos.z = 13.5f;
		}
		
		pos.y = _gamePlayScene.GetHeight(pos);

		myAdjutants[nIndex].targetMaxDistance = DEFAULT_CAMERA_MOVE_SPEED;
		myAdjutants[nIndex].transform.position = pos;
		myAdjutants[nIndex].transform.rotation = Quaternion.Euler(0,0,0);

		myAdjutants[nIndex].SetClan(E_CALN.eCL_PLAYER);
		myAdjutants[nIndex].colRim = Color.cyan;

		myAdjutants[nIndex].SetATT((int)DataManager.Inst.myDeck[firstSlot*NUM_ADJUTANT + nIndex].Att_);
		myAdjutants[nIndex].SetDEF((int)DataManager.Inst.myDeck[firstSlot*NUM_ADJUTANT + nIndex].Def_);
		myAdjutants[nIndex].SetHP((int)DataManager.Inst.myDeck[firstSlot*NUM_ADJUTANT + nIndex].Hp_);

		// This team-wide work happens only for the emptyAdjutantIndex slot; any slot not yet
		// stored in myAdjutants at that moment is skipped by the null checks.
		if(emptyAdjutantIndex == nIndex)
		{
			stAdjutant[] deck = new stAdjutant[NUM_ADJUTANT];
			for(int j=0;j<deck.Length;j++)
			{
				deck[j].EquipItem = new stAdjutantEquipItem[2];
			}

			for(int j=0;j<NUM_ADJUTANT;j++)
			{
				int index = firstSlot*NUM_ADJUTANT + j;
				
				deck[j] = DataManager.Inst.myDeck[index];
			}

			// The group's deck entries go through the inherited GetDeck/SetDeck with
			// m_kActiveAdjutantDeck before ATT and DEF are recomputed.
			GetDeck(m_kActiveAdjutantDeck, deck);
			SetDeck(m_kActiveAdjutantDeck, myAdjutants);

			SetDeckBuffString(deck);

			for(int j=0;j<myAdjutants.Length;j++)
			{
				if(myAdjutants[j] != null)
				{
					myAdjutants[j].UpdateATT();
					myAdjutants[j].UpdateDEF();

					// HP is reloaded from the deck after the update, so an adjutant whose stored
					// HP is 0 enters the round dead.
					myAdjutants[j].SetHP((int)DataManager.Inst.myDeck[firstSlot*NUM_ADJUTANT + j].Hp_);
					if(myAdjutants[j].GetHP() == 0)
					{
						myAdjutants[j].DoDie();
					}
				}
			}

			SetAdjutantFace();

			// Lets UpdateAdjutantHP run again now that the team is complete.
			bEndAdjutantWave = false;

		}
	}

	/// <summary>
	/// Prepares a stage: loads its generator group into DataManager.dicMobGenerator, resets the
	/// round counter and group, preloads mob prefabs, and arms the dialog timer that leads to group
	/// selection.
	/// </summary>
	public void SetWaveStage(int stage)
	{
		StageNumber = stage;

		DataManager.DebugLog("<color=white>SetWaveStage : " + stage + "</color>");

		// A negative stage is still stored in StageNumber but prepares nothing.
		if(stage < 0)
		{
			return;
		}

		stAdjutantMobWaveData adjutantMobWaveData;
		if(DataManager.dicAdjutantMobWaveData.TryGetValue(stage, out adjutantMobWaveData))
		{
			string generatorGroupId = adjutantMobWaveData.generatorGroupId;

			bool isAdjutantMob = false;
			isAdjutantMob = true;

			DataManager.DebugLog("strMobGenerator : " + generatorGroupId);

			MainController.dataMgr.ReadMobPosition(isAdjutantMob, generatorGroupId);

			// The generator count comes from the dictionary after ReadMobPosition has filled it
			// for this group.
			nNumGenerator = DataManager.dicMobGenerator.Count;
			nRound = 0;

			this.firstSlot = 0;

			_gamePlayScene.PreloadMobPrefab();

			// Arming this timer starts the chain: UpdateDialog two seconds later arms waitHp,
			// which opens group selection.
			timeAdjutantDialog = MainController.curTime;
			
			_gamePlayScene.myUI.AdjutantWaveStageNameLabel.text = DataManager.TEXT("Stage") + " " + stage.ToString();

			if(null != _gamePlayScene.myUI.scenarioStartFxContainer)
			{
				NGUITools.SetActive(_gamePlayScene.myUI.scenarioStartFxContainer.gameObject, true);

				NGUIScenarioStartEffect effect = _gamePlayScene.myUI.scenarioStartFxContainer.GetComponent<NGUIScenarioStartEffect>();
				effect.Init(adjutantMobWaveData, WAIT_START_SCENARIO);
			}

		}
		else
		{
			DataManager.DebugLogError("Can't find Adjutant Wave Data : " + stage);
		}
	}

	/// <summary>
	/// Puts the camera at a fixed position and angle for this mode.
	/// </summary>
	public void SetCamera()
	{
		_gamePlayScene.goCamera.transform.position = new Vector3(53.9f, 20.8f, 16f);
		_gamePlayScene.goCamera.transform.rotation = Quaternion.Euler(new Vector3(39.5f, -63.84f, 1.3f));
	}

	/// <summary>
	/// Arms the round timer; UpdateRoundEffect spawns generator nRound 1.5 seconds later.
	/// </summary>
	public void StartWave()
	{
		timeStartRound = MainController.curTime;
	}

	/// <summary>
	/// For each filled slot, builds a face material from the slot's illustration, shows its HP
	/// container and pushes its current HP; empty slots hide their container.
	/// </summary>
	public void SetAdjutantFace()
	{
		for (int j = 0; j < NUM_ADJUTANT; j++)
		{
			int k = firstSlot * NUM_ADJUTANT + j;
			stAdjutant myAdj = DataManager.Inst.myDeck[k];

			stFaceAlpha stFaceAlpha;
			if (!string.IsNullOrEmpty(myAdj.strDefaultKey) && myAdj.strDefaultKey != "null")
			{
 				stAdjutant myAdjutant = DataManager.Inst.myDeck[k];
				stAdjutantData stAdjdata;
				if (!DataManager.GetAdjutantData(myAdjutant.strDefaultKey, out stAdjdata))
				{
					// A missing adjutant data entry leaves the whole loop, so later slots and the
					// grid reposition are skipped.
					return;
				}

				if (!DataManager.GetFaceAlphaData(stAdjdata.illustration, out stFaceAlpha))
				{
					DataManager.DebugLogError("Adjutant face alpha not found. = " + DataManager.Inst.myDeck[k].ID_);
				} 
				else 
				{
					Material m_newFaceMaterial = new Material(_gamePlayScene.myUI.uiPVPResult[j].lbFaceMarterial);
					m_newFaceMaterial.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(stFaceAlpha.m_strFaceImage));
					m_newFaceMaterial.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(stFaceAlpha.m_strAlphaImage));
					m_newFaceMaterial.SetFloat("_AlphaIndex", stFaceAlpha.m_nAlphaIndex);
					_gamePlayScene.myUI.uiPVPResult[j].lbFaceMarterial = m_newFaceMaterial;

					_gamePlayScene.myUI.AdjutantContainer[j].gameObject.SetActive(true);

					// Reads myAdjutants[j], so this needs the adjutant for slot j to be already
					// stored.
					_gamePlayScene.OnAdjutantHP((int)myAdjutants[j].GetHP(), myAdjutants[j].nMaxHP, j);
				}
			} 
			else
			{
				_gamePlayScene.myUI.AdjutantContainer[j].gameObject.SetActive(false);
			}
		}

		_gamePlayScene.myUI.AdjutantGrid.Reposition();
	}

	/// <summary>
	/// Counts entries in deck group nSlotIndex whose iTotalHP is above zero; UpdateClear and
	/// UpdateAdjutantHP write that value.
	/// </summary>
	protected int GetLiveCount(int nSlotIndex)
	{
		int liveCount = 0;

		for(int j=0;j<NUM_ADJUTANT;j++)
		{
			int index = nSlotIndex*NUM_ADJUTANT + j;
			
			stAdjutant myAdjutant = DataManager.Inst.myDeck[index];
			if((int)myAdjutant.iTotalHP > 0)
			{
				liveCount++;
			}
		}

		return liveCount;
	}

	/// <summary>
	/// Spawns every non-summon mob of generator nIndex and marks the group used. Returns false when
	/// the group is missing or already used, and callers store that in bMobGenEnd.
	/// </summary>
	public bool GenerateMob(int nIndex)
	{
		DataManager.DebugLog("<color=red>GenerateMob : " + nIndex.ToString() + "</color>");

		stMobGroup mobGroup;
		if(DataManager.GetMobGroup(nIndex, out mobGroup) == false)
		{
			DataManager.DebugLog("<color=magenta>Can't find mobgroup : " + nIndex + "</color>");
			return false;
		}

		string strMobType = string.Empty;
		stMobData expandedMob = new stMobData();
		if(mobGroup.isClear)
		{
			return false;
		}
		numLiveEnemy = mobGroup.mList.Count;

		for(int i=0;i<mobGroup.mList.Count;i++)
		{
			stMobPosition pos = (stMobPosition)mobGroup.mList[i];
			if(pos.isSummon == 0)
			{
				// Mob data is looked up only when the name differs from the previous position, so
				// runs of the same mob share one lookup.
				if(pos.m_Name != strMobType)
				{
					strMobType = pos.m_Name;
					if(DataManager.GetMobData(pos.m_Name, out expandedMob) == false)
					{
						DataManager.DebugLogError("Can Get Mob : " + strMobType);
						continue;
					}
				}

				GenMob(pos, expandedMob, nIndex, i);
			}
		}

		// Each group reserves a block of mobList the size of its full list. A first group of 4
		// takes indexes 0 to 3 and leaves 4 as the base; summon positions also take up a place.
		emptySlotIndex += mobGroup.mList.Count;
		
		// The group is stored back under nIndex with isClear set, so a second call for the same
		// index returns false.
		mobGroup.isClear = true;

		DataManager.dicMobGenerator[nIndex] = mobGroup;

		return true;
	}

	/// <summary>
	/// Snaps the spawn point to the terrain, then builds the mob from a cached prefab at once or
	/// loads it with LoadGenMobCallback as the callback.
	/// </summary>
	protected void GenMob(stMobPosition _info, stMobData moTableData, int generatorIndex, int mobIndex)
	{
		string strPrefabName = "Mob/Enemy/" + moTableData.strMeshName;
		DataManager.DebugLog("GenMob : " + strPrefabName);
		_info.m_Pos.y = _gamePlayScene.GetHeight(_info.m_Pos);

		GameObject pObject = null;
		// Both paths end in LoadGenMobCallback with the slot emptySlotIndex + mobIndex.
		if(_gamePlayScene.GetMobPrefab().TryGetValue(strPrefabName, out pObject) == false)
		{
			MainController.dataMgr.LoadMob(strPrefabName, moTableData, _info, generatorIndex, (emptySlotIndex+mobIndex), LoadGenMobCallback);
		} 
		else 
		{
			LoadGenMobCallback(pObject, moTableData, _info, generatorIndex, (emptySlotIndex+mobIndex));
		}
	}

	/// <summary>
	/// Instantiates the mob prefab at its spawn point, makes it an Enemy at mobList[_mobIndex],
	/// gives it AI, data and scale, and picks a target from the team.
	/// </summary>
	public void LoadGenMobCallback(GameObject LoadingObj, stMobData _expMobData, stMobPosition info,int _index,int _mobIndex)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(LoadingObj, info.m_Pos, Quaternion.identity);
		_gamePlayScene.mobList[_mobIndex] = obj.AddComponent<Enemy>();

		_gamePlayScene.mobList[_mobIndex].InitMesh();
		_gamePlayScene.mobList[_mobIndex].SetMobID(_mobIndex);
		
		// The generator index is stored on the mob here.
		_gamePlayScene.mobList[_mobIndex].targetRotationIndex = _index;

		_gamePlayScene.mobList[_mobIndex].transform.rotation = Quaternion.Euler(info.m_Rotation);

		_gamePlayScene.mobList[_mobIndex].transform.parent = _gamePlayScene.transform;
		_gamePlayScene.mobList[_mobIndex].nHumanControlType = (int)HUMAN_CONTROL_TYPE.COMPUTER_ADJUTANT_WAVE;
		
		_gamePlayScene.mobList[_mobIndex].SetMobData(_expMobData);
		
		_gamePlayScene.mobList[_mobIndex].targetMaxDistance = DEFAULT_CAMERA_MOVE_SPEED;
		
		// The position's scale is stored as targetMinDistance.
		_gamePlayScene.mobList[_mobIndex].targetMinDistance = info.scale;
		
		if(info.isGrow == 1)
		{
			_gamePlayScene.mobList[_mobIndex].bIsGrow =  true;
		}
		else
		{
			_gamePlayScene.mobList[_mobIndex].bIsGrow = false;
		}

		// The target is chosen at random among adjutants that are present, active, alive, not
		// rolling and above 0 HP; with none, the mob is left without one.
		if(null == _gamePlayScene.mobList[_mobIndex].targetHuman)
		{
			Human[] myObjects = GetMyAdjutants();
			List<Human> randomAdjutant = new List<Human> ();

			for(int i=0;i<myObjects.Length;i++)
			{
				if(myObjects[i] == null)
				{
					continue;
				}
				
				if(myObjects[i].GetAniState() == Attacker.STATE_NAME_DEATH)
				{
					continue;
				}
				
				if(myObjects[i].GetAniState() == Attacker.STATE_NAME_ROLLING)
				{
					continue;
				}

				if(myObjects[i].GetHP() == 0)
				{
					continue;
				}
				
				if(!myObjects[i].gameObject.activeSelf)
				{
					continue;
				}

				randomAdjutant.Add(myObjects[i]);
			}
			
			if(randomAdjutant.Count > 0)
			{
				// Random.Range with ints excludes the upper bound, so the index stays within the
				// list.
				_gamePlayScene.mobList[_mobIndex].SetTargetObject(randomAdjutant[UnityEngine.Random.Range(0,randomAdjutant.Count)].gameObject);
			}
		}

		// Boss mobs show their attack range, play the invasion sound and show a toast with $NAME
		// replaced by the boss name.
		if(_expMobData.bIsBoss)
		{
			_gamePlayScene.mobList[_mobIndex].bBoss = true;
			_gamePlayScene.mobList[_mobIndex].EnableAttackRangeIndicator(true);

			PlayDingDingDing();
			
			string strMessage = NGUIGameUtils.HangulUtil.Replace(DataManager.TEXT("Boss Sorite Toast"), "$NAME", DataManager.TEXT(_expMobData.nameCode));


			NGUIToast.MakeText(strMessage, 1.0f); 
			NGUIToast.Show();
		}

	}

	void PlayDingDingDing()
	{	
		string strSpawnFX = "FX/UI/UI_Invade_01";
		
		MainController.soundMgr.PlaySoundInResource(strSpawnFX, 1);
	}

	/// <summary>
	/// Called on each mob kill: updates the kill label and pulses it on each 10th kill. It declares
	/// the win once every generator has spawned and no live enemy remains.
	/// </summary>
	public void OnKillMob()
	{
		killCount++;
		
		numKillMob++;

		if(_gamePlayScene.mobList.Length == 0)
		{
			DataManager.DebugLog("Next Wave");
		}

		_gamePlayScene.myUI.MessageKillText.text = killCount.ToString()+" Kill";

		if(killCount % 10 == 0)
		{
			UITweener tweenScale = TweenScale.Begin(_gamePlayScene.myUI.MessageKillText.gameObject, 0.2f, new Vector3(1.15f, 1.15f, 1f));
			tweenScale.style = UITweener.Style.OncePingPoing;
		}
		
		// With 3 generators, nRound reaches 3 only after the third spawn, so earlier rounds cannot
		// trigger the win.
		if(nRound >= nNumGenerator)
		{
			int nEnemy = GetAliveEnemyCount();
			if(nEnemy == 0)
			{
				OnEndWaveWin();
			}
		}
	}

	/// <summary>
	/// Returns the formation point of the slot holding me, or null when me is not on the team.
	/// </summary>
	public GameObject GetDefaultPosition(Human me)
	{
		GameObject result = null;

		for(int i=0;i<myAdjutants.Length;i++)
		{
			if(myAdjutants[i] == null)
			{
				continue;
			}

			if(myAdjutants[i] == me)
			{
				result = defaultPositionObject[i];
			}
		}

		return result;
	}

	/// <summary>
	/// Returns the closest living, active, non-rolling opponent of another clan, measured on the
	/// ground plane, or null when none qualifies.
	/// </summary>
	public Human FindNearMob(Human difender)
	{
		int index = -1;
		float minLength = float.MaxValue;

		Vector3 dist = Vector3.zero;

		Human[] mobList = null;
		// Player-side adjutants and summons search the wave's mobs; any other unit searches the
		// player's adjutants and summons.
		if(difender.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_ADJUTANT_WAVE || difender.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_DOMINATE_ADJUTANT_WAVE)
		{
			mobList = GetTargetList();
		} 
		else 
		{
			mobList = GetMyList();
		}

		for(int i=0;i<mobList.Length;i++)
		{
			if(mobList[i] == null)
			{
				continue;
			}

			if(mobList[i].GetAniState() == Attacker.STATE_NAME_DEATH)
			{
				continue;
			}

			if(mobList[i].GetAniState() == Attacker.STATE_NAME_ROLLING)
			{
				continue;
			}

			if(mobList[i].GetHP() == 0)
			{
				continue;
			}
			
			if(!mobList[i].gameObject.activeSelf)
			{
				continue;
			}

			if(mobList[i].GetClan() == difender.GetClan())
			{
				continue;
			}

			// For player-side units, mobs standing where IsBlockMask reports true are ignored.
			if(_gamePlayScene.IsBlockMask(mobList[i].transform.position, false) && (difender.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_ADJUTANT_WAVE || difender.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_DOMINATE_ADJUTANT_WAVE))
			{
				continue;
			}

			// Zeroing y makes height differences irrelevant to the distance.
			dist = difender.transform.position - mobList[i].transform.position;
			dist.y = 0;
			if(dist.magnitude < minLength)
			{
				index = i;
				minLength = dist.magnitude;
			}
		}


		if(index >= 0 && index < mobList.Length)
		{
			return mobList[index];
		}
		
		return null;
	}

	/// <summary>
	/// Returns a fresh array with the scene's mobList as Human, including null entries.
	/// </summary>
	public Human[] GetTargetList()
	{
		Human[] humanList = new Human[_gamePlayScene.mobList.Length];
		for(int i=0;i<_gamePlayScene.mobList.Length;i++)
		{
			humanList[i] = _gamePlayScene.mobList[i];
		}

		return humanList;
	}

	// The other side's units: in the adjutant wave these are the wave's mobs.
	public Human[] GetOtherAdjutants()
	{
		return GetTargetList();
	}

	/// <summary>
	/// Returns a copy of the team array with its null slots kept.
	/// </summary>
	public Human[] GetMyAdjutants()
	{
		Human[] my = new Human[myAdjutants.Length];
		for(int i=0;i<myAdjutants.Length;i++)
		{
			my[i] = myAdjutants[i];
		}
		
		return my;
	}

	/// <summary>
	/// Adjutants first, then the 20 summon slots: 25 entries, null slots included.
	/// </summary>
	public Human[] GetMyList()
	{
		Human[] my = new Human[myAdjutants.Length + summonMyMobs.Length];
		for(int i=0;i<myAdjutants.Length;i++)
		{
			my[i] = myAdjutants[i];
		}

		for(int i=0;i<summonMyMobs.Length;i++)
		{
			my[myAdjutants.Length + i] = summonMyMobs[i];
		}

		return my;
	}

	/// <summary>
	/// The order matters: a step can arm a timer that a later step reads in the same frame. For
	/// example, UpdateAdjutantHP arms waitHp and UpdateNextSlot consumes it right after.
	/// </summary>
	public override void Update()
	{
		UpdateDialog();

		UpdateRoundEffect();

		UpdateNextWave();
		
		UpdateAutoGen();
		
		UpdateAdjutantHP();

		UpdateNextSlot();

		UpdateClear();

		UpdateResultFX();
	}

	/// <summary>
	/// Pushes each adjutant's HP to the UI. When all five slots are empty or dead, it zeroes the
	/// group's HP in the deck and arms waitHp.
	/// </summary>
	protected void UpdateAdjutantHP()
	{
		if(myAdjutants == null)
		{
			return;
		}

		if(timeHpDie != 0.0f)
		{
			return;
		}
		
		if(waitHp != 0.0f)
		{
			return;
		}
		
		if(bEndAdjutantWave)
		{
			return;
		}

		for(int i=0;i<myAdjutants.Length;i++)
		{
			if(myAdjutants[i] != null)
			{
				_gamePlayScene.OnAdjutantHP((int)myAdjutants[i].GetHP(), myAdjutants[i].nMaxHP, i);
			}
		}

		// Empty slots count as dead, so a group of three adjutants is wiped once those three are
		// in the death state (3 + 2 empty = 5).
		int nCountDie = 0;
		for (int j = 0; j < myAdjutants.Length; ++j)
		{
			if (myAdjutants[j] == null) 
			{
				nCountDie++;
				continue;
			}

			if (myAdjutants[j].GetAniState() == Attacker.STATE_NAME_DEATH) 
			{
				nCountDie++;
				continue;
			}
		}

		if (nCountDie == myAdjutants.Length)
		{
			for (int j = 0; j < myAdjutants.Length; j++) 
			{
				stAdjutant myAdjutant = DataManager.Inst.myDeck[firstSlot * NUM_ADJUTANT + j];

				if (string.IsNullOrEmpty (myAdjutant.strDefaultKey))
				{
					continue;
				}

				// The zero is written back to myDeck so GetLiveCount sees this group as spent.
				myAdjutant.iTotalHP = (ObscuredInt)0;
			
				DataManager.Inst.myDeck[firstSlot * NUM_ADJUTANT + j] = myAdjutant;
			}

			waitHp = MainController.curTime;
		}
	}

	/// <summary>
	/// Two seconds after SetWaveStage armed the dialog timer, arms waitHp so the first group
	/// selection opens.
	/// </summary>
	public void UpdateDialog()
	{
		if(timeAdjutantDialog == 0.0)
		{
			return;
		}

		if(MainController.curTime < timeAdjutantDialog + TIME_START_ADJUTANT_DIALOG)
		{
			return;
		}

		timeAdjutantDialog = 0.0f;
	
		waitHp = MainController.curTime;
	}

	/// <summary>
	/// Spawns the next generator once the next-wave timer is two seconds old, unless the wave is
	/// decided or three generators are active.
	/// </summary>
	public void UpdateNextWave()
	{
		if(waveWinOrLose != -1)
		{
			return;
		}

		if(timeNextWave == 0.0)
		{
			return;
		}

		// While the summon form is showing, the timer is pushed forward each frame, which pauses
		// the countdown.
		if(_gamePlayScene.timeSummonForm != 0.0f)
		{
			timeNextWave = MainController.curTime;
			return;
		}

		// At the cap the timer stays armed, so spawning resumes when OnClearMobGroupWave lowers
		// the count.
		if(numActiveGenerator >= MAX_NUM_ENEMY)
		{
			return;
		}
		
		if(MainController.curTime < timeNextWave + 2.0f)
		{
			return;
		}
		
		timeNextWave = 0.0f;
	
		numActiveGenerator++;

		// After the spawn, nRound advances and the auto-generator timer arms the next round.
		bMobGenEnd = !GenerateMob(nRound);

		nRound++;

		timeAutoGenerator = MainController.curTime;
	}

	/// <summary>
	/// Turns an armed waitHp into group selection when any group still has a living adjutant, or
	/// into a loss otherwise.
	/// </summary>
	public void UpdateNextSlot()
	{
		if(waitHp == 0.0f)
		{
			return;
		}
		
		// The step runs only while curTime is within two seconds of waitHp, which normally means
		// the same frame it was armed.
		if(MainController.curTime > waitHp + 2.0f)
		{
			return;
		}

		waitHp = 0.0f;
		// Blocks HP checks until the new team finishes loading.
		bEndAdjutantWave = true;

		int nLeftSlot = 0;
		// Counts the five deck groups that have at least one entry above 0 HP.
		for(int i=0;i<5;i++)
		{
			if(GetLiveCount(i) > 0)
			{
				nLeftSlot++;
			}
		}

		
		if(nLeftSlot > 0)
		{
			ShowGroupSelect();
		} 
		else 
		{
			OnEndWaveLose();
		}

		
	}

	/// <summary>
	/// Chooses which deck group the next InitWave fields.
	/// </summary>
	public void SetGroupSlot(int _nGroupIndex)
	{

		this.firstSlot = _nGroupIndex;
	}

	/// <summary>
	/// Opens the team selection UI, creating it on first use, hides the play controls and clears
	/// every mob's target.
	/// </summary>
	void ShowGroupSelect()
	{
		if(scriptNGUIAdjutantWaveTeamSelect == null)
		{
			GameObject AdjutantWaveTeamSelect = MainController.dataMgr.LoadNGUIPrefab("NGUI_AdjutantWaveTeamSelect");
			if(AdjutantWaveTeamSelect != null)
			{
				GameObject uiNGUIAdjutantWaveTeamSelect = NGUITools.AddChild(_gamePlayScene.gameObject, AdjutantWaveTeamSelect);
				scriptNGUIAdjutantWaveTeamSelect = uiNGUIAdjutantWaveTeamSelect.GetComponent<NGUIAdjutantWaveTeamSelect>();
			}
		}
		scriptNGUIAdjutantWaveTeamSelect.Init(_gamePlayScene);		

		NGUITools.SetActive(_gamePlayScene.myUI.scenarioStartFxContainer.gameObject, false);
		_gamePlayScene.HideControlUI();

		for(int i=0;i<(int)_gamePlayScene.mobList.Length;i++)
		{
			if(_gamePlayScene.mobList[i] != null)
			{
				_gamePlayScene.mobList[i].SetTargetObject(null);
			}
		}
	}

	/// <summary>
	/// Closes selection and rebuilds the team from firstSlot, then arms the next-wave timer so
	/// spawning resumes.
	/// </summary>
	public void HideGroupSelect()
	{
		if(scriptNGUIAdjutantWaveTeamSelect != null)
		{
			GameObject.Destroy(scriptNGUIAdjutantWaveTeamSelect.gameObject);
		}

		_gamePlayScene.ShowControlUI();

		InitWave();

		timeNextWave = MainController.curTime;
	}

	/// <summary>
	/// Five seconds after a spawn, arms the next-wave timer, so rounds follow about every seven
	/// seconds unless a cleared group arms it sooner.
	/// </summary>
	protected void UpdateAutoGen()
	{
		if(bMobGenEnd)
		{
			return;
		}
		
		if(timeAutoGenerator == 0.0)
		{
			return;
		}
		
		if(_gamePlayScene.timeSummonForm != 0.0f)
		{
			timeAutoGenerator = MainController.curTime;
			return;
		}

		// Pauses the same way as UpdateNextWave while the summon form is shown.
		if(MainController.curTime < timeAutoGenerator + 5.0f)
		{
			return;
		}
		
		timeAutoGenerator = 0.0f;
		
		timeNextWave = MainController.curTime;
	}
	
	/// <summary>
	/// Spawns generator nRound once the round timer from StartWave is 1.5 seconds old.
	/// </summary>
	protected void UpdateRoundEffect()
	{
		if(waveWinOrLose != -1)
		{
			return;
		}
		
		if(timeStartRound == 0.0)
		{
			return;
		}

		if(MainController.curTime < timeStartRound + TIME_AUTO_GENERATOR)
		{
			return;
		}
		
		timeStartRound = 0.0f;

		// Unlike UpdateNextWave, this neither advances nRound nor counts an active generator.
		bMobGenEnd = !GenerateMob(nRound);
	}

	/// <summary>
	/// Shows a round banner numbered nRound + 1 and a round effect; both are drawn at high render
	/// queues and removed after 3.5 and 1.5 seconds.
	/// </summary>
	void SetRoundFX()
	{
		GameObject roundFX = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_PVPRound");
		GameObject roundEffect = MainController.dataMgr.LoadFXObj("ui_fx_AdjutantBattleRound");
		
		if(roundFX == null || roundEffect == null)
		{
			return;
		}
		
		GameObject fx = NGUITools.AddChild(_gamePlayScene.myUI.uiPVPWidgetPlace.gameObject, roundFX);
		GameObject ef = NGUITools.AddChild(_gamePlayScene.myUI.uiPVPWidgetPlace.gameObject, roundEffect);
		
		if(fx != null)
		{
			NGUIPVPRound script = fx.GetComponent<NGUIPVPRound>();
			
			script.durationDelay = 3.5f;
			script.SetRoundInfo(nRound+1);

			FireRenderQueue fire = fx.AddComponent<FireRenderQueue>();
			if(fire != null)
			{
				fire.nQueue = 5000;
			}
			
			GameObject.Destroy(fx, 3.5f);
		}
		
		if(ef != null)
		{			
			FireRenderQueue fire2 = ef.AddComponent<FireRenderQueue>();
			if(fire2 != null)
			{
				fire2.nQueue = 4000;
			}
			
			GameObject.Destroy(ef, TIME_AUTO_GENERATOR);
		}
	}

	/// <summary>
	/// Opens the result UI two seconds after timeResult is armed.
	/// </summary>
	protected void UpdateResultFX()
	{
		if(timeResult == 0.0f)
		{
			return;
		}

		if(MainController.curTime < timeResult + TIME_RESULT_SCENE)
		{
			return;
		}

		timeResult = 0.0f;

		OnResultScene();
	}

	/// <summary>
	/// Hides the effects and controls, replaces any earlier result UI, and fills the new one from
	/// m_stWaveResult with the confirm and next callbacks.
	/// </summary>
	void OnResultScene()
	{
		NGUITools.SetActive(_gamePlayScene.myUI.EffectPanel.gameObject, false);
		_gamePlayScene.HideControlUI();

		if(scriptNGUIWaveResult != null)
		{
			GameObject.Destroy(scriptNGUIWaveResult.gameObject);
		}
		GameObject waveResult = MainController.dataMgr.LoadNGUIPrefab("NGUI_WaveResult");
		if(waveResult != null)
		{
			GameObject uiWaveResult = NGUITools.AddChild(_gamePlayScene.gameObject, waveResult);
			if(uiWaveResult != null)
			{
				scriptNGUIWaveResult = uiWaveResult.GetComponent<NGUIWaveResult>();
				scriptNGUIWaveResult.Init(m_stWaveResult);
				scriptNGUIWaveResult.RegisterCallback(OnReslutCofirm, OnReslutNext);
			}
		}
	}

	/// <summary>
	/// Counts mobs that are present, active, above 0 HP and neither dead nor rolling.
	/// </summary>
	public int GetAliveEnemyCount()
	{
		int nResult = 0;
		for(int i=0;i<_gamePlayScene.mobList.Length;i++)
		{
			if(_gamePlayScene.mobList[i] != null)
			{
				if(_gamePlayScene.mobList[i].GetAniState() != Attacker.STATE_NAME_DEATH &&
				   _gamePlayScene.mobList[i].GetAniState() != Attacker.STATE_NAME_ROLLING &&
					_gamePlayScene.mobList[i].gameObject.activeSelf &&
				   _gamePlayScene.mobList[i].GetHP() > 0)
				{
					nResult++;
				}
			}
		}
		
		return nResult;
	}

	/// <summary>
	/// Returns the first free summon slot, or -1 when all 20 are taken.
	/// </summary>
	protected int GetEmptyMyMob()
	{
		for(int i=0;i<summonMyMobs.Length;i++)
		{
			if(summonMyMobs[i] == null)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Makes summonObject a player-side unit in a free slot, facing and allied with master.
	/// </summary>
	public void SummonMyMob(GameObject summonObject, stMobData expData, Human master, int nSummonTime)
	{
		int freeSummonMyMobs = GetEmptyMyMob();
		// With no free slot the object is left untouched.
		if(freeSummonMyMobs < 0)
		{
			return;
		}

		summonMyMobs[freeSummonMyMobs] = summonObject.AddComponent<Enemy>();
		summonMyMobs[freeSummonMyMobs].InitMesh();
		
		summonMyMobs[freeSummonMyMobs].SetMobID(freeSummonMyMobs);
		summonMyMobs[freeSummonMyMobs].targetRotationIndex = -1;
		
		summonMyMobs[freeSummonMyMobs].anim[0].transform.rotation = master.transform.rotation;
		
		summonMyMobs[freeSummonMyMobs].transform.parent = _gamePlayScene.transform;
		summonMyMobs[freeSummonMyMobs].SetMobData(expData);

		summonMyMobs[freeSummonMyMobs].targetMinDistance = -1;
		summonMyMobs[freeSummonMyMobs].humanMaster = master;

		// This control type makes FindNearMob treat the summon as a player-side searcher.
		summonMyMobs[freeSummonMyMobs].nHumanControlType = (int)HUMAN_CONTROL_TYPE.MYSELF_DOMINATE_ADJUTANT_WAVE;

		summonMyMobs[freeSummonMyMobs].SetClan(master.GetClan());

		if(nSummonTime != 0)
		{
			summonMyMobs[freeSummonMyMobs].SetLifeTime(nSummonTime);
		}
		
		stSummonTargetAbility summonStatus;
		if(DataManager.GetSummonAbility(expData.nTargetSkillAbility, out summonStatus))
		{
			// Max HP is a percentage of the master's: a master with 1200 and a ratio of 25 gives
			// 1200 * 25 / 100 = 300.
			summonMyMobs[freeSummonMyMobs].nMaxHP = (int)(master.nMaxHP * (float)summonStatus.ratio_/100.0f);
			summonMyMobs[freeSummonMyMobs].SetHP(summonMyMobs[freeSummonMyMobs].nMaxHP);
			summonMyMobs[freeSummonMyMobs].UpdateATT();
			summonMyMobs[freeSummonMyMobs].UpdateDEF();
		}
	}

	void OnReslutCofirm()
	{
		_gamePlayScene.OnAdjutantWaveEnd();
	}

	/// <summary>
	/// Asks the server to start stage StageNumber + 1; OnCompletedNext handles the reply.
	/// </summary>
	void OnReslutNext()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AdjutantWaveStart(StageNumber + 1, OnCompletedNext);
	}

	/// <summary>
	/// One second after the wave is decided, stops spawning, kills remaining mobs on a win, and
	/// saves each adjutant's HP into the deck. It then reports the result.
	/// </summary>
	public void UpdateClear()
	{
		if(bTutorialSkip)
		{
			return;
		}
		
		if(timeHpDie == 0.0f)
		{
			return;
		}
		
		if(MainController.curTime < timeHpDie + 1.0f)
		{
			return;
		}
		
		timeHpDie = 0.0f;
		
		bMobGenEnd = true;

		bTutorialSkip = true;
		// On a win every mob not yet in the death state is killed so none acts after the clear.
		if(waveWinOrLose == (int)E_WAVE_RESULT.WIN)
		{
			for(int i=0;i<_gamePlayScene.mobList.Length;i++)
			{
				if(_gamePlayScene.mobList[i] != null)
				{
					if(_gamePlayScene.mobList[i].GetAniState() != Attacker.STATE_NAME_DEATH)
					{
						_gamePlayScene.mobList[i].DoDie();
					}
				}
			}
		}

		// The saved HP is what GetLiveCount and the next team's SetHP read.
		for(int i=0;i<myAdjutants.Length;i++)
		{
			stAdjutant myAdjutant = DataManager.Inst.myDeck[firstSlot*NUM_ADJUTANT + i];

			if(string.IsNullOrEmpty(myAdjutant.strDefaultKey) == true)
			{
				continue;
			}

			if(myAdjutants[i] == null)
			{
				continue;
			}

			myAdjutant.iTotalHP = (ObscuredInt)myAdjutants[i].GetHP();
			
			DataManager.Inst.myDeck[firstSlot*NUM_ADJUTANT + i] = myAdjutant;
		}
		

		// In this tutorial step the result is built locally without a server call, and the win
		// effect and victory music play for both results.
		if(Singleton<TutorialUIManager>.Instance.IsTutorial(20,19))
		{ 


			if(waveWinOrLose == (int)E_WAVE_RESULT.WIN || waveWinOrLose == (int)E_WAVE_RESULT.LOSE)
			{
				m_stWaveResult = default(NGUIWaveResult.stWaveResultData);

				m_stWaveResult.m_nStageNum = StageNumber;
				m_stWaveResult.m_nStageKillCount = killCount;
				m_stWaveResult.m_nWin = waveWinOrLose;

				DataManager.Inst.myStatus.AdjutantPVPPlayCount_++;

				_gamePlayScene.OnAdjutantPVPWinFx();
				MainController.soundMgr.PlayBGMInResource("ResultVictory", false);
				timeResult = MainController.curTime;

				return;
			}

		}


		// The server call sends 1 for a win and 0 for a loss, each with its own reply handler.
		switch(waveWinOrLose)
		{
		case (int)E_WAVE_RESULT.WIN:
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_AdjutantWaveEnd(StageNumber, 1, OnCompletedWaveEnd);
			break;
		case (int)E_WAVE_RESULT.LOSE:
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_AdjutantWaveEnd(StageNumber, 0, OnFailedWaveEnd);
			break;
		}
	}

	/// <summary>
	/// Called when a spawned group is cleared: frees one active-generator place and, if generators
	/// remain, arms the next-wave timer.
	/// </summary>
	public void OnClearMobGroupWave(int _nGeneratorIndex)
	{
		numActiveGenerator--;
		
		if(nRound < nNumGenerator )
		{
			timeNextWave = MainController.curTime;
			
			DataManager.DebugLog("<color=pink>AdjutantWave nRound : " + nRound + " nNumGenerator : " + nNumGenerator + "</color>");
		}
	}

	/// <summary>
	/// Halts the team, records the win and arms the one-second clear timer.
	/// </summary>
	public void OnEndWaveWin()
	{
		DataManager.DebugLog("<color=magenta> WIN </color>");

		for(int i=0;i<myAdjutants.Length;i++)
		{
			if(myAdjutants[i] != null)
			{
				myAdjutants[i].SetTargetSpeed(0.0f);
			}
		}

		waveWinOrLose = (int)E_WAVE_RESULT.WIN;
		
		timeHpDie = MainController.curTime;
	}

	/// <summary>
	/// Clears every mob's target, records the loss and arms the same clear timer.
	/// </summary>
	public void OnEndWaveLose()
	{
		DataManager.DebugLog("Wave Failed");

		for(int i=0;i<_gamePlayScene.mobList.Length;i++)
		{
			if(_gamePlayScene.mobList[i] != null)
			{
				_gamePlayScene.mobList[i].SetTargetObject(null);
			}
		}

		waveWinOrLose = (int)E_WAVE_RESULT.LOSE;

		timeHpDie = MainController.curTime;
	}
	
	/// <summary>
	/// Handles the server reply for a win. On a connection error it offers a retry that resends by
	/// waveWinOrLose; on success it builds the result data and rewards and starts the result
	/// effect.
	/// </summary>
	protected void OnCompletedWaveEnd(WWWProxy _param) 
	{
		NGUIWaitScreen.End();
		if(_param.www.error != null)
		{
			DataManager.DebugLog ("<color=red>OnCompletedWaveEnd : Cannot Connect to Server</color>");
			RetryConnectMessageBox (new EventDelegate (delegate() 
			                                           {
				switch(waveWinOrLose)
				{
				case (int)E_WAVE_RESULT.WIN:
					NGUIWaitScreen.Begin(true);
					MainController.dataMgr.SCV_AdjutantWaveEnd(StageNumber, 1, OnCompletedWaveEnd);
					break;
				case (int)E_WAVE_RESULT.LOSE:
					NGUIWaitScreen.Begin(true);
					MainController.dataMgr.SCV_AdjutantWaveEnd(StageNumber, 0, OnFailedWaveEnd);
					break;
				}
			}));
		}
		else if(_param.isDone)
		{
			DataManager.DebugLog("OnCompletedWaveEnd : " + _param.text);
			JSONNode node = JSON.Parse (_param.text);
			// The reply's result field is parsed as an int and read as an E_ERROR_TYPE.
			int nValue = int.Parse((string)node["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;

			if(errorType == E_ERROR_TYPE.SUCCESS)
			{
				m_stWaveResult = default(NGUIWaveResult.stWaveResultData);
				
				m_stWaveResult.m_nStageNum = StageNumber;
				m_stWaveResult.m_nStageKillCount = killCount;
				m_stWaveResult.m_nWin = waveWinOrLose;

				JSONNode data = node["data"];
				if(data != null)
				{
					if(data["playState"] != null)
					{
						// The server's playState is stored in accessToken_.
						DataManager.Inst.myStatus.accessToken_ = (ObscuredInt)data["playState"].AsInt;
					}

					if(data["rewardData"] != null)
					{
						List<object> reward = new List<object>();

						JSONArray jsonReward = (JSONArray)data["rewardData"];
						for(int i=0;i<jsonReward.Count;i++)
						{
							JSONNode rewardNode = jsonReward[i];
							if(rewardNode == null)
							{
								continue;
							}
							
							NGUIGameResultDropItemData dropItem = new NGUIGameResultDropItemData();

							// GOLD is checked by its own if, then the else-if chain handles the
							// other types; an entry of any other type is still added without those
							// fields set.
							string strRewardType = rewardNode["rewardType"].Value;
							if(strRewardType == "GOLD")
							{
								dropItem.eRewardType = NGUIRewardItem.ERewardType.MONEY;
								
								dropItem.money = rewardNode["rewardValue"].AsInt;
							}

							if(strRewardType == "RICE")
							{
								dropItem.eRewardType = NGUIRewardItem.ERewardType.RICE;
								
								dropItem.rice = rewardNode["rewardValue"].AsInt;
							}
							else if(strRewardType == "CRYSTAL")
							{
								dropItem.eRewardType = NGUIRewardItem.ERewardType.CRYSTAL;
								
								dropItem.crystal = rewardNode["rewardValue"].AsInt;
							}
							else if(strRewardType == "SHOP")
							{
								dropItem.eRewardType = NGUIRewardItem.ERewardType.SHOPITEM;

								stShopData shopData = new stShopData();
								shopData.nID = rewardNode["rewardIndex"].AsInt;
								
								
								dropItem.shopItemAmount = rewardNode["rewardValue"].AsInt;
								dropItem.shopData = shopData;

							}
							else if(strRewardType == "HONOR")
							{
								dropItem.eRewardType = NGUIRewardItem.ERewardType.HONOR;
							
								dropItem.honor = rewardNode["rewardValue"].AsInt;

								// Honor is also copied into the result summary.
								m_stWaveResult.m_nHonor = dropItem.honor;
							}
							else if(strRewardType == "JEWEL")
							{
								dropItem.eRewardType = NGUIRewardItem.ERewardType.JEWEL;
								
								dropItem.jewel = rewardNode["rewardValue"].AsInt;
							}

							reward.Add(dropItem);
						}
						m_stWaveResult.m_listDropReward = reward;
					}
				}

				// Arming timeResult leads UpdateResultFX to show the result UI two seconds later.
				DataManager.Inst.myStatus.AdjutantPVPPlayCount_++;

				_gamePlayScene.OnAdjutantPVPWinFx();
				MainController.soundMgr.PlayBGMInResource("ResultVictory", false);
				timeResult = MainController.curTime;
			} 
			else 
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError (errorType, null, null, null);
			}
		}
	}

	/// <summary>
	/// Handles the server reply for a loss the same way, but stores no rewards and plays the lose
	/// effect and music.
	/// </summary>
	protected void OnFailedWaveEnd(WWWProxy _param) 
	{
		NGUIWaitScreen.End();
		if(_param.www.error != null)
		{
			DataManager.DebugLog ("<color=red>OnFailedWaveEnd : Cannot Connect to Server</color>");
			RetryConnectMessageBox (new EventDelegate (delegate() 
			                                           {
				switch(waveWinOrLose)
				{
				case (int)E_WAVE_RESULT.WIN:
					NGUIWaitScreen.Begin(true);
					MainController.dataMgr.SCV_AdjutantWaveEnd(StageNumber, 1, OnCompletedWaveEnd);
					break;
				case (int)E_WAVE_RESULT.LOSE:
					NGUIWaitScreen.Begin(true);
					MainController.dataMgr.SCV_AdjutantWaveEnd(StageNumber, 0, OnFailedWaveEnd);
					break;
				}
			}));
		}
		else if(_param.isDone)
		{
			DataManager.DebugLog("OnFailedWaveEnd : " + _param.text);
			JSONNode node = JSON.Parse (_param.text);
			int nValue = int.Parse((string)node["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;
			
			if(errorType == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode data = node["data"];
				if(data != null && data["playState"] != null)
				{
					DataManager.Inst.myStatus.accessToken_ = (ObscuredInt)data["playState"].AsInt;
				}
				m_stWaveResult = default(NGUIWaveResult.stWaveResultData);
				
				m_stWaveResult.m_nStageNum = StageNumber;
				m_stWaveResult.m_nStageKillCount = killCount;
				m_stWaveResult.m_nWin = waveWinOrLose;

				_gamePlayScene.OnAdjutantPVPLose();
				MainController.soundMgr.PlayBGMInResource("ResultLose", false);
				timeResult = MainController.curTime;
			} 
			else 
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError (errorType, null, null, null);
			}
		}
	}

	/// <summary>
	/// Handles the reply to the next-stage request; a connection error retries the same request
	/// through OnReslutNext.
	/// </summary>
	protected void OnCompletedNext(WWWProxy _param) 
	{
		NGUIWaitScreen.End();
		if(_param.www.error != null)
		{
			DataManager.DebugLog ("<color=red>OnCompletedNext : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(OnReslutNext));
		}
		else if(_param.isDone)
		{
			DataManager.DebugLog("OnCompletedNext : " + _param.text);
			JSONNode node = JSON.Parse (_param.text);
			int nValue = int.Parse((string)node["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;
			
			if(errorType == E_ERROR_TYPE.SUCCESS)
			{
				DataManager.DebugLog("Next Scene");

				// Sets the scene to return to before changing scene. The dialog scene (play type
				// 10, as the wave list's start set it) reloads this mode at StageNumber + 1.
				GamePlayScene.instance.BackState(GamePlayScene.eNextContentScene);

				MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, 
				                              (int)E_SCENE.eSCENE_DIALOG, 
				                              StageNumber+1);
			} 
			else 
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError (errorType, null, null, null);
			}
		}
	}
	
	/// <summary>
	/// Shows a confirm box with no close button, whose confirm runs callback.
	/// </summary>
	public void RetryConnectMessageBox(EventDelegate callback)
	{
		string title = DataManager.TEXT("Error");
		string message = DataManager.TEXT("Disconnect server. retry connect.");
		NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);

		msgBox.EnableCloseButton(false);
		// 60 * 1000 milliseconds gives one minute.
		msgBox.waitTimeByMilliseconds = 60*1000;

		msgBox.registerEvent(null, null, callback, null);
	}

	/// <summary>
	/// Joins the group's deck buff names with ", ", so ["A", "B"] gives "A, B". It shows them on
	/// the message label with an effect and hides them again after a two-second delay; with no
	/// buffs the label is just hidden.
	/// </summary>
	public void SetDeckBuffString(stAdjutant[] deck)
	{

		string effect = string.Empty;

		List<string> listEffect = DataManager.GetDeckBuffName(deck);
		for(int i=0;i<listEffect.Count;i++)
		{
			string beat = string.Empty;
			if(i == 0)
			{
				beat = listEffect[i];
			}
			else
			{
				beat = ", " + listEffect[i];
			}
			effect += beat;
		}
		
		if(string.IsNullOrEmpty(effect))
		{
			NGUITools.SetActive(_gamePlayScene.myUI.MessagePanelText.gameObject, false);

			return;
		}
		
		_gamePlayScene.myUI.MessagePanelText.text = effect;
		_gamePlayScene.myUI.MessagePanelText.fontSize = 35;

		_gamePlayScene.myUI.MessagePanelText.AssumeNaturalSize();

		NGUITools.SetActive(_gamePlayScene.myUI.MessagePanelText.gameObject, true);

		SetEffect();

		// The delay tween sits on the kill label only as a timer; its finish callback hides the
		// buff text.
		TweenDelay tweenScript = TweenDelay.Begin(_gamePlayScene.myUI.MessageKillText.gameObject, 2f);
		tweenScript.SetOnFinished(new EventDelegate(new EventDelegate.Callback(delegate() 
		{

			NGUITools.SetActive(_gamePlayScene.myUI.MessagePanelText.gameObject, false);
		})));
	}

	/// <summary>
	/// Adds the buff effect under the message label at render queue 5000 and removes it after one
	/// second.
	/// </summary>
	protected void SetEffect()
	{	
		GameObject effect = MainController.dataMgr.LoadFXObj("ui_fx_AdjutantBattleBuff");
		GameObject fxEffect = NGUITools.AddChild(_gamePlayScene.myUI.MessagePanelText.gameObject, effect);

		FireRenderQueue fire = fxEffect.AddComponent<FireRenderQueue>();
		if(fire != null)
		{
			fire.nQueue = 5000;
		}

		GameObject.Destroy(fxEffect, 1.0f);
	}
}
