/*
 * Runs a wave mode. Each wave reads its mob generator script and its weather from the wave list,
 * and the groups of mobs come one after another as the field is cleared. When the last group is
 * gone, a reward drops, and 2 seconds later the next wave starts. When the player dies, the next
 * reward character is created and put on a mount; when the mount arrives that character becomes
 * the player, and after the last character the mode ends. Update drives three timers where 0 means
 * off: mount ride, mount scene end and wave clear.
 */
using UnityEngine;
using System.Xml.XPath;
using System.Xml.Serialization;

public class MobWave
{
	public	const	int				WAVE_BOSSINDEX		= -2;
	protected const	float			WAVE_DURATION = 2.0f;
	protected const	int				RIDE_ANGE_PUM = 1000001;

	protected GamePlayScene				m_MainScene;

	/// <summary>
	/// -1 until SetWaveInfo stores a wave. It may run past the wave list, which then repeats its
	/// last entry.
	/// </summary>
	public int m_nWaveIndex = -1;

	protected float						m_fStartWaveTime;
	/// <summary>
	/// m_nNumGenerator is the number of generator groups read for the current wave; m_nWaveGenIndex
	/// is the last group generated.
	/// </summary>
	protected int						m_nNumGenerator;
	protected int						m_nWaveGenIndex;
	protected float						m_fWaveClearTime;
	/// <summary>
	/// Character slots of the reward characters, in the order they play; m_nWaveCharIndex is the
	/// one now playing.
	/// </summary>
	protected int[]						m_waveCharIndex;
	protected int						m_nWaveCharIndex;
	/// <summary>
	/// The next character and its mount while the ride is set up; OnArriveMount clears both.
	/// </summary>
	protected Player					m_pcNewbieAngePloom;
	protected Mount						m_pNewbieMount;
	protected Player					m_oldPlayer;
	protected float						m_fRideTime;
	protected float						m_fMountSceneEndTime;


	//	잡몹 처치 수
	public static int					m_nKillCount = 0;

	public void Init(GamePlayScene	mainScene)
	{
		m_MainScene = mainScene;

		SetWaveChar();
		SetWaveInfo(0);
		m_nKillCount = 0;
	}

	public void StartWave()
	{
		m_fStartWaveTime = MainController.curTime;
	}

	public void SetCamera()
	{
		DataManager.DebugLog("<color=white>Show Message Panel</color>");

		NGUITools.SetActive(m_MainScene.m_uiManager.MessagePanel.gameObject, true);


		m_MainScene.m_CameraController.transform.position = new Vector3(DataManager.g_RoundGenData[DataManager.g_nRoundIndex].xPos, DataManager.g_RoundGenData[DataManager.g_nRoundIndex].yPos + 8f, DataManager.g_RoundGenData[DataManager.g_nRoundIndex].zPos);
	}

	/// <summary>
	/// Example: with 3 waves in the list, index 5 is stored and shown as "Wave 6", but the third
	/// wave's data is read. The weather flags are only set to true here, never cleared.
	/// </summary>
	public void SetWaveInfo(int nWaveIndex)
	{
		DataManager.DebugLog("<color=white>SetWaveInfo() : " + nWaveIndex + "</color>");

		if (nWaveIndex < 0)
		{
			return;
		}
		m_nWaveIndex	= nWaveIndex;

		if (nWaveIndex >= DataManager.listMobWave.Count)
		{
			nWaveIndex = DataManager.listMobWave.Count - 1;
		}

		stMonsterWave waveInfo = (stMonsterWave)DataManager.listMobWave[nWaveIndex];

		if (waveInfo.nWeather == DataManager.GetStringDefine("W_RAINY"))
		{
			GamePlayScene.m_bRaining	= true;
		}

		if (waveInfo.nWeather == DataManager.GetStringDefine("W_SNOWY"))
		{
			GamePlayScene.m_bSnowing	= true;
		}

		string strMobAreaString = waveInfo.strMobGenScript;

		DataManager.DebugLog("strMobGenerator : " + strMobAreaString);

		// Reading the script fills g_MobGenerateInfos, whose count becomes this wave's number of
		// groups.
		MainController.dataMgr.ReadMobPosition(false, strMobAreaString);

		m_nNumGenerator = DataManager.g_MobGenerateInfos.Count;

		m_nWaveGenIndex	= 0;

		NGUITools.SetActive(m_MainScene.m_uiManager.MessagePanel.gameObject, true);
		NGUITools.SetActive(m_MainScene.m_uiManager.MessageKillText.gameObject, true);

		m_MainScene.m_uiManager.MessagePanelText.text = "Wave " + (m_nWaveIndex + 1).ToString();
	}

	public void SetWaveChar()
	{
		//	4명 전체 인덱스 받기
		m_waveCharIndex = new int[DataManager.g_NewbieStartData.rewardBattleChar.Count];

		// Only three names are read. An entry past them, or one whose name has no slot, stays 0
		// and maps to the first character.
		string[] strChar	= { DataManager.g_NewbieStartData.strRewardBattleChar[0], DataManager.g_NewbieStartData.strRewardBattleChar[1], DataManager.g_NewbieStartData.strRewardBattleChar[2] };

		for (int i = 0; i < m_waveCharIndex.Length && i < strChar.Length; i++)
		{
			int nSlot = DataManager.GetCharSlot(strChar[i]);
			if (nSlot < 0)
			{
				continue;
			}
			m_waveCharIndex[i] = nSlot;
		}
		//	첫 캐릭터 선택
		m_nWaveCharIndex = 0;
	}

	/// <summary>
	/// Plays the mount scene on a camera attached to the mount and arms the end timer.
	/// UpdateWaveRideEnd ends the scene 2 seconds later.
	/// </summary>
	public void SetMountWave(Mount mountObj)
	{
		//	클로즈업 인트로 해제
		m_MainScene.m_CameraController.enabled = false;
		m_MainScene.m_fixedCam.enabled = false;

		//	등장인트로 
		m_MainScene.m_SceneCam = (SceneCamera)Object.Instantiate(m_MainScene.m_fixedSceneCam, Vector3.zero, Quaternion.identity);
		m_MainScene.m_SceneCam.PlayAni("MountScene02");

		m_MainScene.m_SceneCam.transform.parent = mountObj.transform;
		m_MainScene.m_SceneCam.transform.localPosition = Vector3.zero;
		m_MainScene.m_SceneCam.transform.localRotation = Quaternion.identity;

		m_fMountSceneEndTime = MainController.curTime;

	}

	public void Update()
	{
		UpdateWaveRideMount();
		UpdateWaveRideEnd();
		UpdateWaveClear();
	}


	/// <summary>
	/// Two seconds after a clear, starts the next wave: loads the new wave data, resets the mobs
	/// and generates group 0.
	/// </summary>
	public void UpdateWaveClear()
	{
		if (m_fWaveClearTime == 0)
		{
			return;
		}

		if (MainController.curTime < m_fWaveClearTime + WAVE_DURATION)
		{
			return;
		}

		m_fWaveClearTime = 0;

		SetWaveInfo(m_nWaveIndex + 1);
		m_MainScene.InitMob();
		m_MainScene.GenerateMob(0);

		m_fStartWaveTime = MainController.curTime;
	}

	public void UpdateWaveRideEnd()
	{
		if (m_fMountSceneEndTime == 0)
		{
			return;
		}

		if (MainController.curTime < m_fMountSceneEndTime + WAVE_DURATION)
		{
			return;
		}

		m_fMountSceneEndTime = 0;

		m_MainScene.EndMountScene();
	}

	/// <summary>
	/// Waits until both the character and the mount exist, checking every frame. It then seats the
	/// character and sets its Speed animation value to 1.
	/// </summary>
	public void UpdateWaveRideMount()
	{
		if (m_fRideTime == 0)
		{
			return;
		}

		//	탈것에 탑승하는 다음 캐릭터를 생성해 선택한 탈것에 land시키고 후속 움직임은 손집 업 등 캐릭터에서 판단하여 동작함.
		
		if (null != m_pcNewbieAngePloom && null != m_pNewbieMount)
		{
			//	캐릭터가 내림
			m_pcNewbieAngePloom.PlayAppearVoice();
			//	탈것에 탑승
			m_pcNewbieAngePloom.SetMount(m_pNewbieMount);
			m_pcNewbieAngePloom.anim[0].SetFloat("Speed", 1f);

			m_fRideTime = 0;
		}
	}

	/// <summary>
	/// Picks the reward with a cumulative draw, then places it at the round's spawn position.
	/// </summary>
	protected void DropWaveRewardItem()
	{
		DataManager.DebugLog("DropWaveRewardItem()");

		int nWaveIndex = m_nWaveIndex;

		if (nWaveIndex >= DataManager.listMobWave.Count)
		{
			nWaveIndex = DataManager.listMobWave.Count - 1;
		}

		stMonsterWave waveInfo = (stMonsterWave)DataManager.listMobWave[nWaveIndex];

		Vector3 vAppearPos = new Vector3(DataManager.g_RoundGenData[DataManager.g_nRoundIndex].xPos, DataManager.g_RoundGenData[DataManager.g_nRoundIndex].yPos, DataManager.g_RoundGenData[DataManager.g_nRoundIndex].zPos);

		int dropItemID = 0;

		int rangeMaxValue = 0;

		// Random.Range with int bounds excludes the upper bound, so rand runs from 0 to 98.
		int rand = UnityEngine.Random.Range(0, 99);

		// Example: ratios 50, 30 and 20 pick the first item for 0 to 50, the second for 51 to 80
		// and the third for 81 to 98. If the running sum never reaches rand, the ID stays 0.
		for (int i = 0; i < waveInfo.nDropRatioAdjust.Length; i++)
		{
			rangeMaxValue += waveInfo.nDropRatioAdjust[i];

			if (rand <= rangeMaxValue)
			{
				dropItemID = waveInfo.nDropItem [i];
				break;
			}
		}

		// The ride item spawns a usable item. Any other ID spawns a gate trigger that drops that
		// single item at ratio 100. Either way the scene's array is rebuilt from its children so
		// that it includes the new object.
		if(dropItemID == RIDE_ANGE_PUM)
		{
			UsableItem usable = MainController.dataMgr.LoadUsableItem("BG/BG_Triggers/Trigger_Objects/Useable_Fire_01");
			UsableItem obj = (UsableItem)Object.Instantiate(usable, vAppearPos, Quaternion.identity);

			obj.transform.parent = m_MainScene.transform;

			m_MainScene.m_Item = m_MainScene.GetComponentsInChildren<UsableItem>();
		}
		else
		{
			MobGateTrigger gateTrigger = MainController.dataMgr.LoadMobGateTrigger("BG/BG_Triggers/Trigger_Objects/box_Pot_crash");
			MobGateTrigger mob = (MobGateTrigger)Object.Instantiate(gateTrigger, vAppearPos, Quaternion.identity);
			mob.transform.parent = m_MainScene.transform;
			mob.nDropItem = new int[1];
			mob.nDropItemRatio = new int[1];
			mob.nDropItem[0] = dropItemID;
			mob.nDropItemRatio[0] = 100;

			m_MainScene.m_GateTrigger = m_MainScene.GetComponentsInChildren<MobGateTrigger>();
		}
	}

	public void OnClearMobGroupWave(int nIndex)
	{
		// The alive count is taken before any new group is generated, so the second test doesn't
		// see the new mobs. Example with 3 groups: the third clear raises the index to 3 and calls
		// GenerateMob(3); in the same call the second test holds, so the reward drops and the
		// clear timer starts.
		int nAliveEnemyCount = m_MainScene.GetAliveEnemyCount();

		if (nAliveEnemyCount == 0 && m_nWaveGenIndex < m_nNumGenerator)
		{
			m_nWaveGenIndex++;
			m_MainScene.GenerateMob(m_nWaveGenIndex);
			DataManager.DebugLog("GenerateMob nWaveGenIndex : " + m_nWaveGenIndex + " nNumGenerator : " + m_nNumGenerator);
		}

		if (nAliveEnemyCount == 0 && m_nWaveGenIndex >= m_nNumGenerator)
		{
			DataManager.DebugLog("DropWaveRewardItem nWaveGenIndex : " + m_nWaveGenIndex + " nNumGenerator : " + m_nNumGenerator);
			DropWaveRewardItem();

			m_fWaveClearTime = MainController.curTime;
		}
	}

	/// <summary>
	/// Must follow OnDieWave, since it reads m_pcNewbieAngePloom. The new character becomes the
	/// player with full HP, its own face and its own buttons, and gets off the mount. The previous
	/// player is sent off in the ride-wait animation at speed 1.
	/// </summary>
	public void OnArriveMount()
	{
		//	플레이어 변환

		m_oldPlayer = m_MainScene.m_CharPlayer;
		m_MainScene.m_CharPlayer = m_pcNewbieAngePloom;

		m_pcNewbieAngePloom = null;
		m_pNewbieMount = null;

		m_MainScene.m_CameraController.target = m_MainScene.m_CharPlayer.transform;

		m_MainScene.m_CharPlayer.SetHP(m_MainScene.m_CharPlayer.nMaxHP);
		m_MainScene.OnHP(m_MainScene.m_CharPlayer.GetHP(), m_MainScene.m_CharPlayer.nMaxHP);
		DataManager.DebugLog("<color=yellow>player.GetHP() : " + m_MainScene.m_CharPlayer.GetHP() + " player.nMaxHP : " + m_MainScene.m_CharPlayer.nMaxHP + "</color>");

		m_MainScene.SetFaceTexture(m_MainScene.m_CharPlayer.strCharKey);

		m_MainScene.UpdateGameButtons();

		m_MainScene.m_CharPlayer.ReleaseMount();

		m_oldPlayer.anim[0].Play(Attacker.HASH_MOVE_RIDE_WAIT);

		m_oldPlayer.SetTargetSpeed(1.0f);
	}

	public void OnKillMob()
	{
		m_nKillCount += 1;
		//	킬수 카운트
		m_MainScene.m_uiManager.MessageKillText.text = m_nKillCount.ToString() + " Kill";
	}

	/// <summary>
	/// Example: with 3 reward characters, the first two deaths bring on characters 1 and 2, and the
	/// third ends the wave mode. A mount is summoned only if item list 20000 is found; otherwise
	/// the ride timer stays off.
	/// </summary>
	public void OnDieWave()
	{
		m_nWaveCharIndex++;

		if (m_nWaveCharIndex >= m_waveCharIndex.Length)
		{
			m_MainScene.OnEndWave();
			return;
		}

		//	로블로 입장 시키기
		m_MainScene.m_bIsWaveMove = true;

		//	배열의 데이터 값에따라 캐릭터 생성
		int charIndex = m_waveCharIndex[m_nWaveCharIndex];

		stCharacter stChar = (stCharacter)DataManager.g_NewbieStartData.rewardBattleChar[charIndex];
		m_MainScene.InitPlayer(stChar, out m_pcNewbieAngePloom, 0);

		stItemList newbieMount;
		//	마운트 아이템 정리
		if (DataManager.GetItemList(20000, out newbieMount))
		{
			//	탈것 생성
			m_MainScene.OnItemSummonMount(newbieMount, out m_pNewbieMount);
			m_fRideTime = MainController.curTime;
		}

	}
}
