using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;

public partial class DataManager : MonoBehaviour
{
    // The scenario stage picked on the map screen (SelectMapScene sets the difficulty before it
    // starts the stage), under the names the result and reward screens read.
    public static int m_curDifficulty;
    public static int m_curEpisode;
    public static int m_nChapter { get { return m_curEpisode; } set { m_curEpisode = value; } }
    // The elite dominion stage played from difficulty 3 up: its grade names the mob generator and
    // trigger files ("<script>_<grade>"). No table or reply in the code fills it yet.
    public class EliteDominionData
    {
        public string strGrade = string.Empty;
    }
    public static EliteDominionData m_stEliteDominionData = new EliteDominionData();
    public static int m_nSelDifficulty { get { return m_curDifficulty; } set { m_curDifficulty = value; } }
    public static int m_nEpisode { get { return m_curDifficulty; } set { m_curDifficulty = value; } }
    public static int m_nCurrentEpisode { get { return m_curEpisode; } set { m_curEpisode = value; } }
    public static int m_nCurrentChapter { get { return m_nChapter; } set { m_nChapter = value; } }
    public static int m_nSelectedEpisode { get { return m_curEpisode; } set { m_curEpisode = value; } }
    public static int nDifficulty { get { return m_curDifficulty; } set { m_curDifficulty = value; } }
    public static int m_nLastStageType { get { return m_curDifficulty; } set { m_curDifficulty = value; } }
    // The stage kind played (0 normal, 1 hard: Global.eMainStage) and its episode, as the auto play
    // check passes them to IsClearEpisodeStage; the cutscene screen reads the episode as currentStageType.
    public static int CurStageType { get { return m_curDifficulty; } set { m_curDifficulty = value; } }
    public static int CurStageTopNumber { get { return m_curEpisode; } set { m_curEpisode = value; } }
    public static int currentStageType { get { return m_curEpisode; } set { m_curEpisode = value; } }
    // The scenario mode index sent with the stage start is the difficulty picked.
    public static int nEpisodeMode { get { return m_curDifficulty; } set { m_curDifficulty = value; } }
    public static int m_nScenarioMode { get { return m_curDifficulty; } set { m_curDifficulty = value; } }
    // The scenario stage being played: its episode (the one picked on the map) and the stage that
    // SCV_StartGameScenarioMode asked the server to start.
    public class ScenarioModeInfo
    {
        public int m_nEpisodeID { get { return m_curEpisode; } set { m_curEpisode = value; } }
        public int m_nStageID;
    }
    public static ScenarioModeInfo m_kScenarioModeInfo = new ScenarioModeInfo();
    // The scenario episode and stage that the result and reward requests name.
    public static int szScenarioType { get { return m_kScenarioModeInfo.m_nEpisodeID; } }
    public static int szScenarioId { get { return m_kScenarioModeInfo.m_nStageID; } }
    // The furthest scenario episode and stage cleared, as the last stage result reported them.
    public class CampaignMode
    {
        public int m_nEpisodeMax;
        public int m_nStageMax;
    }
    public static CampaignMode m_kCampaignMode = new CampaignMode();
    // A friend's invitation to a general (adjutant) battle, as the chat message carried it:
    // sender account and nickname, the PVP server to meet on and the room the sender made there
    // (nSelectedDeck, the invitation's last field).
    public class InviteInfo
    {
        public bool bHandled;
        public string strSenderAccount = string.Empty;
        public string strSenderNickname = string.Empty;
        public string strPVPServer = string.Empty;
        public int nSelectedDeck;

        public void Clear()
        {
            bHandled = false;
            strSenderAccount = string.Empty;
            strSenderNickname = string.Empty;
            strPVPServer = string.Empty;
            nSelectedDeck = 0;
        }
    }
    public static InviteInfo myInviteInfo = new InviteInfo();
    // The three reward boxes of the scenario result (GamePlayScene.SetGambleInfo fills them from
    // box1..box3 of the reply; the reward screen opens them).
    public static stItemDrop[] gambleItem = new stItemDrop[3];
    public static stItemDrop[] m_Gamble { get { return gambleItem; } }
    public static stItemDrop[] m_bIVBoxItem { get { return gambleItem; } }
    // Which of the boxes holds the reward the server picked.
    public static int m_bIVBoxSelectIndex;

    // Auto play: the game result screen collects rewards while a replay batch runs, and ends it.
    public bool m_bAutoPlay { get { return autoReplay.bReplaying; } }
    public void Stop(bool bInitStageReward) { autoReplay.Stop(bInitStageReward); }
    public static AutoReplay m_kReplayManager { get { return autoReplay; } }
    public static AutoReplay curAutoReward { get { return autoReplay; } }
    // Number of the current run in the replay batch.
    public int nReStartCount { get { return autoReplay.nReplayCount; } set { autoReplay.nReplayCount = value; } }

    // The mob raid (guardian) row found by GetMobRaidInfo for the raid being fought.
    public static stMonsterRaid stMobRaidInfo;
    // The guardian raid being fought, as the server described it, and the adjutants sent to it.
    public static MobRaidInfo stMobRaidInfoPVP;
    public static MobRaidInfo GuardianFriendRaidInfo { get { return stMobRaidInfoPVP; } set { stMobRaidInfoPVP = value; } }
    public static MobRaidInfo raidInfo { get { return stMobRaidInfoPVP; } set { stMobRaidInfoPVP = value; } }
    public static MobRaidAdjuantInfo stMobRaidAdjuantInfo;
    public static MobRaidAdjuantInfo MobRaidAdjuantInfo { get { return stMobRaidAdjuantInfo; } set { stMobRaidAdjuantInfo = value; } }
    public static MobRaidAdjuantInfo guardianAdjutantInfo { get { return stMobRaidAdjuantInfo; } set { stMobRaidAdjuantInfo = value; } }
    // Data the server shares with every player of a service-wide mode: the raid's adjutants, the
    // deck the raid was started with, five a raid round (MobRaid reads round n from entries n*5 to n*5+4).
    public class GlobalServiceData
    {
        public stAdjutant[] arrayTotemAdjutantInfo { get { return stMobRaidAdjuantInfo.ArData; } }
    }
    public static GlobalServiceData g_GlobalServiceData = new GlobalServiceData();

    // The adjutant mob wave being played (its AI deck and state).
    public static AdjutantMobWaveInfo m_AdjutantMobWaveInfo;
    public AdjutantMobWaveInfo m_adjutantWaveDeckPlayInfo { get { return m_AdjutantMobWaveInfo; } set { m_AdjutantMobWaveInfo = value; } }
    // The player's wave deck, team by team (sent to the server as "myDeck").
    public stAdjutant[] myDeck { get { return m_AdjutantMobWaveInfo.arrAdjutant; } }
    public static AdjutantMobWaveInfo ms_adjutantWaveData { get { return m_AdjutantMobWaveInfo; } }
    public static AdjutantMobWaveInfo stResult_DungeonBattleRequest { get { return m_AdjutantMobWaveInfo; } }

    // Upgrade table: per item class type, the 11 grade rows (ReadUpgradeTable fills it).
    public static Dictionary<string, stUpgrade[]> m_dicUpgradeTable = new Dictionary<string, stUpgrade[]>();
    // Summon target abilities by id (the summon ability reader fills it).
    public static Dictionary<string, stSummonTargetAbility> m_dicSummonTargetAbility = new Dictionary<string, stSummonTargetAbility>();
    // Mob index to mob key (ReadMobDataTable fills it beside dicMobData).
    public static Dictionary<int, string> m_dicMobIndexKey = new Dictionary<int, string>();
    // Position in dicMobRaid of the raid being played (the row GetMobRaidInfo picked), under the
    // names of the raid modes that load its background.
    public static int nRaidIDx { get { return dicMobRaid.FindIndex(r => r.nIndex == stMobRaidInfo.nIndex); } }
    public static int nMobWaveRaidIdx { get { return nRaidIDx; } }
    // The mob wave's spawn rows (the raid table) and the row of the wave being played.
    public static List<stMonsterRaid> g_RoundGenData { get { return dicMobRaid; } }
    public static int g_nRoundIndex { get { return nMobWaveRaidIdx; } }
    public static int nEctypeIdx { get { return nRaidIDx; } }
    public static int nEvtDungeonRaidIdx { get { return nRaidIDx; } }

    // The guild data under the name the guild attendance screens read.
    public static ref stGuildData tkPlayerGuildInfo { get { return ref g_GuildData; } }

    /// <summary>
    /// Reads the box table into per-nation episode maps keyed by (month, raid series). Only each
    /// episode's m_arrAge list is filled here; m_arrStage is created empty and filled elsewhere.
    /// </summary>
    void ReadBoxTable( bool isRelease )
	{
        DebugLog( "ReadBoxTable()" );
		
		string path = "BoxTable";
		
		TextAsset textAsset = null;
		if ( isRelease == true )
		{
			textAsset = (TextAsset)bundleTable.Load( path, typeof( TextAsset ) );
		}
		else
		{
			textAsset = ResourcesLoadTableAtPath( path, typeof( TextAsset ) ) as TextAsset;
		}
		
		if ( textAsset == null ) { DebugLog( "<color=orange>Can't read : " + path + "</color>" ); return; }
		
		StringReader sr = new StringReader( textAsset.text );
		
		string line = null;
		
		// The first two lines are headers and are skipped. A file with fewer lines leaves the maps
		// unchanged.
		if ( ( line = sr.ReadLine() ) == null ) { return; }
		
		if ( ( line = sr.ReadLine() ) == null ) { return; }
		
        int i = 0;

		while ( ( line = sr.ReadLine() ) != null )
		{
			// A line starting with '/' is a comment row. An empty line is skipped as well.
			if ( line.Length == 0 || line[0] == '/' ) { continue; }

			string[] columns = line.Split( new char[] { '\t' } );
			
			// There are 9 fixed columns plus 3 grades × 5 slots × 3 fields (45), so 54 in total.
			// Any other count skips the row.
			if ( columns.Length != 54 )
			{
				DebugLog( "<color=magenta>Wrong table column : " + columns + "</color>" );
				continue;
			}
			
			if ( columns[0].Length == 0 )
			{
				continue;
			}

            i++;

            string nation = columns[3].Trim( '"' );
            // Only these four nation names are accepted; any other value drops the row. SetEpisode
            // and the other lookups fall back to "NONE".
            if(nation != "NONE" &&
                nation != "WI" &&
                nation != "OH" &&
                nation != "CHOCK")
            {
                DebugLogError("Wrong nation name = " + nation + ", " + line);
                continue;
            }

            Dictionary<KeyValuePair<int, int>, stEpisode> DicEpisodeOfNation;
            if( !dicEpisodeDatas.TryGetValue(nation, out DicEpisodeOfNation))
            {
                DicEpisodeOfNation = new Dictionary<KeyValuePair<int, int>, stEpisode>();
                dicEpisodeDatas.Add(nation, DicEpisodeOfNation);
            }

            int raidseriesid                = int.Parse( columns[ 0] );
            int month                       = int.Parse( columns[ 2] );
            // The key is (month, raid series) in that order. Every lookup below builds it the same
            // way.
            KeyValuePair<int,int> _key     = new KeyValuePair<int,int>(month,raidseriesid);

            stEpisode _stEpisode;
            if (!DicEpisodeOfNation.TryGetValue(_key, out _stEpisode))
            {
                _stEpisode              = new stEpisode();
                _stEpisode.m_arrStage   = new System.Collections.ArrayList();
                _stEpisode.m_arrAge     = new System.Collections.ArrayList();
                DicEpisodeOfNation.Add(_key, _stEpisode);
            }

            stStageItemDrop stageItemDrop   = new stStageItemDrop();

			stageItemDrop.m_index           = int.Parse( columns[1] );
            stageItemDrop.MobCount[0]   = int.Parse( columns[4] );
            stageItemDrop.MobCount[1]   = int.Parse( columns[5] );
            stageItemDrop.MobCount[2]   = int.Parse( columns[6] );
            stageItemDrop.MobLvCount[0] = int.Parse( columns[7] );
            stageItemDrop.MobLvCount[1] = int.Parse( columns[8] );

			// Each grade takes 15 columns and each slot takes 3. For example, grade 1, slot 2
			// starts at 9 + 6 + 15 = 30, giving item id 30, number 31 and rate 32. The last slot,
			// grade 2 slot 4, ends at column 53.
			for ( int gradeIndex = 0; gradeIndex < 3; gradeIndex++ )    // Grade index (A, B, C)
			{
                for (int slot_index = 0; slot_index < 5; slot_index++)  // 슬롯 인덱스 
                {
                    stageItemDrop.sData[gradeIndex, slot_index].itemid     = int.Parse( columns[ 9 + slot_index * 3 + gradeIndex * 3 * 5] );
                    stageItemDrop.sData[gradeIndex, slot_index].itemnumber = int.Parse( columns[10 + slot_index *  3 + gradeIndex *  3 * 5].Trim('"') );
                    stageItemDrop.sData[gradeIndex, slot_index].itemRate   = int.Parse( columns[11 + slot_index * 3 + gradeIndex * 3 * 5] );
                }
			}
            _stEpisode.m_arrAge.Add(stageItemDrop);
            DicEpisodeOfNation[_key] = _stEpisode;
		}
		
		sr.Close();
	}

	/// <summary>
	/// Fills the dialog map keyed by talkStreamIndex. A repeated key makes Add throw and stops the
	/// load.
	/// </summary>
	void ReadDialog( bool isRelease )
    {
        DebugLog("ReadDialog()");

		dicDialog.Clear();
		
		string path = "Dialog";
		
		TextAsset textAsset = null;
		if ( isRelease == true )
		{
			textAsset = (TextAsset)bundleTable.Load( path, typeof( TextAsset ) );
		}
		else
		{
			textAsset = ResourcesLoadTableAtPath( path, typeof( TextAsset ) ) as TextAsset;
		}
		
		if ( textAsset == null ) { DebugLog( "<color=orange>Can't read : " + path + "</color>" ); return; }
		
		StringReader sr = new StringReader( textAsset.text );
		
		string line = null;
		
		if ( ( line = sr.ReadLine() ) == null ) { return; }
		
		if ( ( line = sr.ReadLine() ) == null ) { return; }
		
		while ( ( line = sr.ReadLine() ) != null )
		{
			if ( line.Length == 0 || line[0] == '/' ) { continue; }

			string[] columns = line.Split( new char[] { '\t' } );

            // Three header fields are followed by (talker, text, next) triples, so the column
            // count must be a multiple of 3.
            if ( columns.Length % 3 != 0 )
			{
				DebugLog( "<color=magenta>Wrong table column : " + columns + "</color>" );
				continue;
			}
			
			if ( columns[0].Length == 0 )
			{
				continue;
			}

            // The first empty column ends the triples. Trailing empty tab cells pad rows to the
            // same width.
            int emptyIndex = columns.Length;
            for(int i=0; i<columns.Length; ++i)
            {
                if ( columns[i].Length == 0 )
                {
                    emptyIndex = i;
                    break;
                }
            }
            // With 9 filled columns, (9 - 1) / 3 = 2 items read from columns 3-8. If column 6 is
            // empty, (6 - 1) / 3 = 1 item.
            int dataCount = (emptyIndex-1) / 3;
            stDialog data = new stDialog();
            data.LeftName = columns[0].Trim('"');
            data.RightName   = columns[1].Trim('"');
            data.m_Name= columns[2].Trim('"');
            data.m_Items       = new stDialogItem[dataCount];
            for (int i=0;i<dataCount;i++)
            {
                stDialogItem item = new stDialogItem();
                item.FaceNum = item.DialogPos = int.Parse( columns[i*3+3] );	// the speaker's side (1 left, 2 right)
                item.m_Text     = columns[i*3+4].Trim('"');
                item.STRARGUMENT = columns[i*3+5].Trim('"');
                data.m_Items[i] = item;
            }
            dicDialog.Add(data.m_Name, data);
		}
		
		sr.Close();
	}

	public static bool GetDialog( string talkStreamIndex, out stDialog talker )
    {
		if ( dicDialog.TryGetValue( talkStreamIndex, out talker ) )
        {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Linear scan; both the name and the id must match. On a miss the caller gets a default struct
	/// and false.
	/// </summary>
	public static bool GetMobRaidInfo( string raidMonsterName, int raidMonsterID, out stMonsterRaid stData )
	{
		for (int i = 0; i < dicMobRaid.Count; i++)
		{
			if ( ( (stMonsterRaid)dicMobRaid[i] ).strMob == raidMonsterName )
			{
				if ( ( (stMonsterRaid)dicMobRaid[i] ).nIndex == raidMonsterID )
				{
					stData = (stMonsterRaid)dicMobRaid[i];
					return true;
				}
			}
		}
		
		stData = new stMonsterRaid();
		return false;
	}


	/// <summary>
	/// Searches only the stage list chosen by the last SetEpisode. It throws if that call left arrCurrentStage
	/// null.
	/// </summary>
	public static stStage GetStageInfo( int stage )
	{
		for(int i = 0; i < arrCurrentStage.Count; i++)
		{
			stStage stageInfo = (stStage)arrCurrentStage[i];
			if( stageInfo.nIndex == stage )
			{
				return stageInfo;
			}
		}

		//NOTE : 해당 스테이지 정보를 찾지 못했을 경우 초기화
		emptyStage.nIndex = 0;
		emptyStage.nSceneIndex = 0;
		emptyStage.nStageType = 0;
		emptyStage.raidName = string.Empty;
		emptyStage.strStageNameKey = string.Empty;
		emptyStage.strMobGenScript = string.Empty;

		DebugLog("<color=lime>Can't find stage : " + stage + "</color>");
		
		return emptyStage;
	}

    /// <summary>
    /// Selects the current series and its stage and drop lists. On any miss both lists are set to
    /// null, while currentEpisode keeps its old value.
    /// </summary>
    // Scenario modes by the nation key SetEpisode takes: the normal scenario's episodes are the
    // nation-free ones.
    public static class E_SCENARIO_MODE
    {
        public const string NORMAL = "NONE";
    }

    public static void SetEpisode(string nation, int month, int serise)
    {
        // 각국 임시 무료 AI 스테이지
        if (serise == 1 || serise == 2)
        {
            nation = "NONE";
        }

        DebugLog("!!!!!!!!!!!!! SetEpisode = " + nation);

        Dictionary<KeyValuePair<int, int>, stEpisode> DicEpisodeOfNation;
        // An unknown nation falls back to "NONE". Only if that is also missing does the lookup
        // fail.
        if (!DataManager.dicEpisodeDatas.TryGetValue(nation, out DicEpisodeOfNation))
        {
            nation= "NONE";

            if (!DataManager.dicEpisodeDatas.TryGetValue(nation, out DicEpisodeOfNation))
            {
                arrCurrentStage = null;
                arrCurrentItemDrop = null;
                return;
            }
        }

        stEpisode _stEpisode;

        KeyValuePair<int, int> _key = new KeyValuePair<int, int>(month,serise);
        if (!DicEpisodeOfNation.TryGetValue(_key, out _stEpisode))
        {
            arrCurrentStage = null;
            arrCurrentItemDrop = null;
            return;
        }
        currentEpisode = serise;
        arrCurrentStage       = _stEpisode.m_arrStage;
        arrCurrentItemDrop  = _stEpisode.m_arrAge;
    }

    /// <summary>
    /// Uses the same nation and series fallback as SetEpisode, but changes no state. On a key miss,
    /// _out is the dictionary's default.
    /// </summary>
    public static bool GetEpisode(string nation, int month, int serise, out stEpisode _out)
    {
        // 각국 임시 무료 AI 스테이지
        if (serise == 1 || serise == 2)
        {
            nation = "NONE";
        }

        Dictionary<KeyValuePair<int, int>, stEpisode> DicEpisodeOfNation;
        if (!DataManager.dicEpisodeDatas.TryGetValue(nation, out DicEpisodeOfNation))
        {
            nation = "NONE";

            if (!DataManager.dicEpisodeDatas.TryGetValue(nation, out DicEpisodeOfNation))
            {
                _out = new stEpisode();
                return false;
            }
        }

        KeyValuePair<int, int> _key = new KeyValuePair<int, int>(month, serise);
        if(!DicEpisodeOfNation.TryGetValue(_key, out _out))
        {
            return false;
        }
        return true;
    }
    public static bool GetNation(string nation, out Dictionary<KeyValuePair<int, int>, stEpisode> _out)
    {

        if (!DataManager.dicEpisodeDatas.TryGetValue(nation, out _out))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Searches only the drop list chosen by SetEpisode. It throws if arrCurrentItemDrop is null. On a miss it
    /// returns the shared emptyStageItemDrop with m_index 0.
    /// </summary>
    public static stStageItemDrop GetStageItemDrop( int stageDropIndex )
	{
		for ( int i = 0; i < arrCurrentItemDrop.Count; i++ )
		{
			stStageItemDrop stageItemDrop = (stStageItemDrop)arrCurrentItemDrop[i];
			
			if ( stageItemDrop.m_index == stageDropIndex )
			{
				return stageItemDrop;
			}
		}
		
		//NOTE : 해당 스테이지 드랍 정보를 찾지 못했을 경우 초기화
		emptyStageItemDrop.m_index = 0;
		
		return emptyStageItemDrop;
	}

    /// <summary>
    /// Returns string.Empty when the nation, episode or count check fails. It returns null when the
    /// count passes but no stage has that id.
    /// </summary>
    public static string GetStageName(string nation, int month, int episode, int stageID)
    {
        // 각국 임시 무료 AI 스테이지
        if (episode == 1 || episode == 2)
        {
            nation = "NONE";
        }
        Dictionary<KeyValuePair<int, int>, stEpisode> DicEpisodeOfNation;
        if (!DataManager.dicEpisodeDatas.TryGetValue(nation, out DicEpisodeOfNation))
        {
            nation = "NONE";
            if (!DataManager.dicEpisodeDatas.TryGetValue(nation, out DicEpisodeOfNation))
            {
                DebugLogError("[GetStageName] Nation not found = " + nation + ", " + episode + ", " + stageID);
                return string.Empty;
            }
        }
        
        stEpisode _stEpisode;
        KeyValuePair<int, int> _key = new KeyValuePair<int, int>(month, episode);
        if (!DicEpisodeOfNation.TryGetValue(_key, out _stEpisode))
        {
            DebugLogError("[GetStageName] Episode not found = " + nation + ", " + episode + ", " + stageID);
            return string.Empty;
        }
        // This check assumes stage ids run from 1 up to the list count. It does not confirm that
        // the id exists.
        if (_stEpisode.m_arrStage.Count < stageID)
        {
            DebugLogError("[GetStageName] Stage not found = " + nation + ", " + episode + ", " + stageID);
            return string.Empty;
        }
        foreach (stStage _stage in _stEpisode.m_arrStage)
        {
            if (_stage.nIndex == stageID)   return TEXT(_stage.strStageNameKey);
        }
        return null;
    }

    /// <summary>
    /// Returns the stamina (rice) cost, or -1 on any miss or when the cost is zero.
    /// </summary>
    public static int GetStageRiceCount(string nation, int month, int episode, int stageID)
    {
        // 각국 임시 무료 AI 스테이지
        if (episode == 1 || episode == 2)
        {
            nation = "NONE";
        }
        Dictionary<KeyValuePair<int, int>, stEpisode> DicEpisodeOfNation;
        if (!DataManager.dicEpisodeDatas.TryGetValue(nation, out DicEpisodeOfNation))
        {
            nation = "NONE";
            if (!DataManager.dicEpisodeDatas.TryGetValue(nation, out DicEpisodeOfNation))
            {
                DebugLogError("[GetStageName] Nation not found = " + nation + ", " + episode + ", " + stageID);
                return -1;
            }
        }

        stEpisode _stEpisode;
        KeyValuePair<int, int> _key = new KeyValuePair<int, int>(month, episode);
        if (!DicEpisodeOfNation.TryGetValue(_key, out _stEpisode))
        {
            DebugLogError("[GetStageName] Episode not found = " + nation + ", " + episode + ", " + stageID);
            return -1;
        }
        if (_stEpisode.m_arrStage.Count < stageID)
        {
            DebugLogError("[GetStageName] Stage not found = " + nation + ", " + episode + ", " + stageID);
            return -1;
        }
        int reqRice = 0;
        foreach (stStage _stage in _stEpisode.m_arrStage)
        {
            if (_stage.nIndex == stageID)
            {
                reqRice = _stage.nUseRice;
                break;
            }                
        }

        // While the buff is active the cost is halved and rounded half up. For example, 5 becomes
        // (int)3.0 = 3, 4 becomes 2 and 1 becomes 1.
        if (NGUIAccountBuff.HasBuff(NGUIAccountBuff.EBuffType.DEDUCT_RICE))
        {
            reqRice = (int)(reqRice / 2.0f + 0.5f);
        }

        // A stage with no match or a zero cost reports -1 rather than 0.
        if (reqRice > 0)
        {
            return reqRice;
        }
        return -1;
    }
    public static string GetEpisodeName(int episode)
    {
        return TEXT("Episode" + episode + "_Name");
    }
    // The series SetEpisode picked last, with its stage list and item drop list (both null when
    // the pick failed); GetStageInfo and GetStageItemDrop search them and answer a cleared entry
    // on a miss.
    public static int currentEpisode { get { return m_curEpisode; } set { m_curEpisode = value; } }
    public static ArrayList arrCurrentStage;
    public static ArrayList m_curStageList { get { return arrCurrentStage; } }
    public static ArrayList arrCurrentItemDrop;
    static stStage emptyStage = new stStage();
    static stStageItemDrop emptyStageItemDrop = new stStageItemDrop();
    // Tables read by this piece: dialogs by talk stream, monsters by code, mounts by index.
    public static Dictionary<string, stDialog> dicDialog = new Dictionary<string, stDialog>();
    public static Dictionary<string, stMobData> dicMobData = new Dictionary<string, stMobData>();
    public static Dictionary<int, stMount> dicMountData = new Dictionary<int, stMount>();

    // Level ceilings of the experience tables: every grade's own maximum (the ETC lists
    // "GradeMaxLevel" and "AdjutantMaxLevel") lies below them.
    public const int CHARACTER_MAX_LEVEL = 100;
    public const int ADJUTANT_MAX_LEVEL = 100;
    // Experience that reaches each character level, read from ExpTable.
    public static int[] DataCharacterExp = new int[CHARACTER_MAX_LEVEL + 1];
    public int[] AbilityExps { get { return DataCharacterExp; } }
    public static int[] m_Player_Level { get { return DataCharacterExp; } }
    // Experience per adjutant star (first index, 10 columns) and level, read from AdjutantExpTable.
    public static int[,] ADJUTANT_NEED_EXP = new int[10, ADJUTANT_MAX_LEVEL + 1];
    public int[,] AdjutantStartExpsPerStar { get { return ADJUTANT_NEED_EXP; } }

    /// <summary>
    /// Writes the experience value for each level into DataCharacterExp by index. Levels outside the array are
    /// skipped without a log, and levels missing from the file keep their previous values.
    /// </summary>
    void ReadExpTable(bool isRelease)
    {
        DebugLog("ReadExpTable()");

        string path = "ExpTable";

        TextAsset textAsset = null;
        if (isRelease == true)
        {
            textAsset = (TextAsset)bundleTable.Load(path, typeof(TextAsset));
        }
        else
        {
            textAsset = ResourcesLoadTableAtPath(path, typeof(TextAsset)) as TextAsset;
        }

        if (textAsset == null) { DebugLog("<color=orange>Can't read : " + path + "</color>"); return; }

        StringReader sr = new StringReader(textAsset.text);

        string line = null;

        if ((line = sr.ReadLine()) == null) { return; }

        if ((line = sr.ReadLine()) == null) { return; }

        while ((line = sr.ReadLine()) != null)
        {
            if (line.Length == 0 || line[0] == '/') { continue; }

            string[] columns = line.Split(new char[] { '\t' });

            if (columns.Length != 2)
            {
                DebugLog("<color=magenta>Wrong table column : " + columns + "</color>");
                continue;
            }

            if (columns[0].Length == 0)
            {
                continue;
            }

            int level = int.Parse(columns[0]);
            int exp = int.Parse(columns[1]);
            if (level >= 0 && level < DataCharacterExp.Length)
            {
                DataCharacterExp[level] = exp;
            }
        }

        sr.Close();
    }

    /// <summary>
    /// Each row holds a level followed by 10 values stored as ADJUTANT_NEED_EXP[i, level]. Levels at or beyond its second length
    /// are skipped without a log.
    /// </summary>
    void ReadAdjutantExpTable(bool isRelease)
    {
        DebugLog("ReadAdjutantExpTable()");

        string path = "AdjutantExpTable";

        TextAsset textAsset = null;
        if (isRelease == true)
        {
            textAsset = (TextAsset)bundleTable.Load(path, typeof(TextAsset));
        }
        else
        {
            textAsset = ResourcesLoadTableAtPath(path, typeof(TextAsset)) as TextAsset;
        }

        if (textAsset == null) { DebugLog("<color=orange>Can't read : " + path + "</color>"); return; }

        StringReader sr = new StringReader(textAsset.text);

        string line = null;

        if ((line = sr.ReadLine()) == null) { return; }

        if ((line = sr.ReadLine()) == null) { return; }

        while ((line = sr.ReadLine()) != null)
        {
            if (line.Length == 0 || line[0] == '/') { continue; }

            //NOTE : 문자열 파싱
            string[] columns = line.Split(new char[] { '\t' });

            if (columns.Length != 11)
            {
                DebugLog("<color=magenta>Wrong table column : " + columns + "</color>");
                continue;
            }	
            if (columns[0].Length == 0)
            {
                continue;
            }

            int level = int.Parse(columns[0]);
            if (level >= 0 && level < ADJUTANT_NEED_EXP.GetLength(1))
            {
                for (int i = 0; i < 10; i++)
                {
                    ADJUTANT_NEED_EXP[i, level] = int.Parse(columns[1 + i]);
                }
            }
        }

        sr.Close();
    }
    
    /// <summary>
    /// Each type gets an array of 11 grades, and the index in column 0 must be 0-10. Grades not
    /// listed stay default. Unlike other fields, the type key is not trimmed of quotes or spaces.
    /// </summary>
    void ReadUpgradeTable( bool isRelease )
	{
        DebugLog("ReadUpgradeTable()");

		string path = "UpgradeTable";
		
		TextAsset textAsset = null;
		if ( isRelease == true )
		{
			textAsset = (TextAsset)bundleTable.Load( path, typeof(TextAsset) );
		}
		else
		{
			textAsset = ResourcesLoadTableAtPath( path, typeof( TextAsset ) ) as TextAsset;
		}
		
		if ( textAsset == null ) { DebugLog( "<color=orange>Can't read : " + path + "</color>" ); return; }

		StringReader sr = new StringReader( textAsset.text );

		string line = null;

		if ( ( line = sr.ReadLine() ) == null ) { return; }

		if ( ( line = sr.ReadLine() ) == null ) { return; }

		while ( ( line = sr.ReadLine() ) != null )
		{
			if ( line.Length == 0 || line[0] == '/' ) { continue; }

			string[] columns = line.Split( new char[] { '\t' } );

            // There are 8 fixed columns plus 10 up/down condition pairs in columns 8-27, so 28 in
            // total.
            if (columns.Length != 28)
            {
                DebugLog("<color=magenta>Wrong table column : " + columns + "</color>");
                continue;
            }
			
			if ( columns[0].Length == 0 )
			{
				continue;
			}

			int idx = int.Parse( columns[0] );
			if ( idx < 0 || idx >= 11 )
			{
				DebugLog( "<color=magenta>Wrong Grade Index : " + idx + " " + columns + "</color>" );
				continue;
			}
			
			string type = columns[1];

			if ( !m_dicUpgradeTable.ContainsKey( type ) )
			{
				stUpgrade[] stUpgrade = new stUpgrade[11];
								
				m_dicUpgradeTable.Add( type, stUpgrade );
			}

			stUpgrade[] arrUpgrade;

			if ( !m_dicUpgradeTable.TryGetValue( type, out arrUpgrade ) )
			{
				continue;
			}
				
			arrUpgrade[idx].nGrade	= idx;
			arrUpgrade[idx].strBoss1	= columns[2].Trim( new char[] { ' ', '"' } );
			arrUpgrade[idx].nBoss1KillCount= int.Parse( columns[3] );

			arrUpgrade[idx].strBoss2 = columns[4].Trim( new char[] { ' ', '"' } );
			arrUpgrade[idx].nBoss2KillCount = int.Parse( columns[5] );

			arrUpgrade[idx].upgradeAdjutantBossIDList = columns[6].Trim( new char[] { ' ', '"' } );
			arrUpgrade[idx].nGold = int.Parse( columns[7] );

			//NOTE : 조건 추가
			arrUpgrade[idx].nItem = new int[10];
            arrUpgrade[idx].nItemCount = new int[10];

            for ( int i = 0; i < 10; i++ )
            {
                arrUpgrade[idx].nItem[i]   = int.Parse( columns[8 + i * 2] );
                arrUpgrade[idx].nItemCount[i] = int.Parse( columns[9 + i * 2] );
            }
		}
		
		sr.Close();
	}
    /// <summary>
    /// A grade past the end, or an unknown type, gives a default struct. A negative grade throws.
    /// </summary>
    public static stUpgrade GetUpgradeTable( string classType, int grade )
    {
		stUpgrade[] stUpgrade;
			
		if ( m_dicUpgradeTable.TryGetValue( classType, out stUpgrade ) )
		{
			if ( grade < stUpgrade.Length )
			{
				return stUpgrade[grade];
			}				
		}
		
		return new stUpgrade();
	}
	/// <summary>
	/// A repeated id makes Add throw and aborts the rest of the load. float.Parse reads a '.'
	/// decimal point, whatever the culture.
	/// </summary>
	public void ReadSummonTargetAbility( bool isRelease )
	{
		 DebugLog("ReadSummonTargetAbility()");

		m_dicSummonTargetAbility.Clear();
		
		string path = "SummonTargetAbility";
		
		TextAsset textAsset = null;
		if ( isRelease == true )
		{
			textAsset = (TextAsset)bundleTable.Load( path, typeof(TextAsset) );
		}
		else
		{
			textAsset = ResourcesLoadTableAtPath( path, typeof( TextAsset ) ) as TextAsset;
		}
		
		if ( textAsset == null ) { DebugLog( "<color=orange>Can't read : " + path + "</color>" ); return; }
		
		StringReader sr = new StringReader( textAsset.text );
		
		string line = null;
		
		if ( ( line = sr.ReadLine() ) == null ) { return; }
		
		if ( ( line = sr.ReadLine() ) == null ) { return; }
		
		while ( ( line = sr.ReadLine() ) != null )
		{
			if ( line.Length == 0 || line[0] == '/' ) { continue; }
			
			string[] columns = line.Split( new char[] { '\t' } );
			
			if ( columns.Length != 5 )
			{
				DebugLog( "<color=magenta>Wrong table column : " + columns + "</color>" );
				continue;
			}
			
			if ( columns[0].Length == 0 )
			{
				continue;
			}
			
			stSummonTargetAbility data = new stSummonTargetAbility();
			
			data.id             = columns[0].Trim( new char[] { ' ', '"' } );
			data.customTurn     = int.Parse( columns[1] );
			data.rate			= float.Parse( columns[2], System.Globalization.CultureInfo.InvariantCulture );
			data.critical		= float.Parse( columns[3], System.Globalization.CultureInfo.InvariantCulture );
			data.active_used	= float.Parse( columns[4], System.Globalization.CultureInfo.InvariantCulture );
			
			m_dicSummonTargetAbility.Add(data.id, data);
        }
				
		sr.Close();
	}
    /// <summary>
    /// Keeps two maps: key to data, and index to key. Both are cleared first, so a failed read
    /// leaves them empty.
    /// </summary>
    public void ReadMobDataTable(bool isRelease)
    {
        DebugLog("ReadMobDataTable()");

        dicMobData.Clear();
		m_dicMobIndexKey.Clear();
		
		string path = "MobTable";
		
		TextAsset textAsset = null;
		if ( isRelease == true )
		{
			textAsset = (TextAsset)bundleTable.Load( path, typeof(TextAsset) );
		}
		else
		{
			textAsset = ResourcesLoadTableAtPath( path, typeof( TextAsset ) ) as TextAsset;
		}
		
		if ( textAsset == null ) { DebugLog( "<color=orange>Can't read : " + path + "</color>" ); return; }
		
		StringReader sr = new StringReader( textAsset.text );
		
		string line = null;
		
		if ( ( line = sr.ReadLine() ) == null ) { return; }
		
		if ( ( line = sr.ReadLine() ) == null ) { return; }
		
		while ( ( line = sr.ReadLine() ) != null )
		{
			if ( line.Length == 0 || line[0] == '/' ) { continue; }
			
			string[] columns = line.Split( new char[] { '\t' } );
			
			if ( columns.Length != 47 )
			{
				DebugLog( "<color=magenta>Wrong table column : " + columns + "</color>" );
				continue;
			}
			
			if ( columns[0].Length == 0 )
			{
				continue;
			}
			
			stMobData data = new stMobData();
			
			data.code					= columns[0].Trim( new char[] { ' ', '"' } );
			data.m_index				= int.Parse( columns[1] );
			data.strMeshName				= columns[2].Trim( new char[] { ' ', '"' } );
			data.m_assetbundlename		= columns[3].Trim( new char[] { ' ', '"' } );
			data.m_country				= int.Parse( columns[4] );
			data.m_customScale			= float.Parse( columns[5], System.Globalization.CultureInfo.InvariantCulture );
			data.m_customOffsetY		= float.Parse( columns[6], System.Globalization.CultureInfo.InvariantCulture );
			data.m_shadowName			= columns[7].Trim( new char[] { ' ', '"' } );

			// Column 8 is a quoted comma-separated int list. An empty cell throws in int.Parse.
			string[] arrPosList			= columns[8].Trim( '"' ).Split( ',' );

			data.m_posList              = new int[arrPosList.Length];

			for ( int i = 0; i < data.m_posList.Length; i++ )
			{
				data.m_posList[i] = int.Parse( arrPosList[i] );
			}

			data.m_sellRes				= int.Parse( columns[9] );
			data.m_sellGoldType			= int.Parse( columns[10] );
			data.nGold					= int.Parse( columns[11] );
			data.nLevel			= int.Parse( columns[12] );
			data.m_spawnEffectType		= int.Parse( columns[13] );
			data.m_skillOption			= int.Parse( columns[14] );
			data.attack					= int.Parse( columns[15] );
			data.m_weaknessDefense		= float.Parse( columns[16], System.Globalization.CultureInfo.InvariantCulture );
			data.m_weaknessAvoid		= float.Parse( columns[17], System.Globalization.CultureInfo.InvariantCulture );
			data.m_damagableLand		= float.Parse( columns[18], System.Globalization.CultureInfo.InvariantCulture );
			data.m_damagableWater		= float.Parse( columns[19], System.Globalization.CultureInfo.InvariantCulture );
			data.m_damagableAir			= float.Parse( columns[20], System.Globalization.CultureInfo.InvariantCulture );
			data.m_rush					= ( ( int.Parse( columns[21] ) != 0) ? true : false );
			data.m_int					= GetStringDefine( columns[22].Trim('"') );
			data.m_dmgMax				= int.Parse( columns[23] );
			data.move_speed			= int.Parse( columns[24] );
			data.m_numberOfNodeOnBattle	= int.Parse( columns[25] );
			data.m_numberOfNodeOnWorld	= int.Parse( columns[26] );
			data.defense				= int.Parse( columns[27] );
			data.MaxHP					= int.Parse( columns[28] );
			data.m_rangeMin				= int.Parse( columns[29] );
			data.m_rangeMax				= int.Parse( columns[30] );
			data.m_desName				= columns[31].Trim( new char[] { ' ', '"' } );
			data.m_desValue				= columns[32].Trim( new char[] { ' ', '"' } );
			data.m_desInt				= columns[33].Trim( new char[] { ' ', '"' } );
			data.m_desLv				= columns[34].Trim( new char[] { ' ', '"' } );
			data.m_desTurn				= columns[35].Trim( new char[] { ' ', '"' } );
			data.m_type					= columns[36].Trim( new char[] { ' ', '"' } );
			data.nExp					= int.Parse( columns[37] );
			data.skill					= Array.ConvertAll( columns[38].Trim( '"' ).Split( ',' ), int.Parse );	// eight skill ids
			data.strPlayAni				= columns[39].Trim( new char[] { ' ', '"' } );
			data.bIsBoss				= data.m_type == "BOSS";	// the type column names a boss
			data.nameCode				= columns[40].Trim( new char[] { ' ', '"' } );	// the name's text key (the boss's intro)
			// the body's size, the reach, the distance it notices the hero from, the pause between attacks, the attack's play speed
			data.fRadius				= float.Parse( columns[41], System.Globalization.CultureInfo.InvariantCulture );
			data.fAttRange				= float.Parse( columns[42], System.Globalization.CultureInfo.InvariantCulture );
			data.fAggroRange			= float.Parse( columns[43], System.Globalization.CultureInfo.InvariantCulture );
			data.fAttCoolTime			= float.Parse( columns[44], System.Globalization.CultureInfo.InvariantCulture );
			data.attack_speed			= float.Parse( columns[45], System.Globalization.CultureInfo.InvariantCulture );
			data.illustration			= columns[46].Trim( new char[] { ' ', '"' } );	// the face the boss's HP bar shows


			// A repeated key throws here, before the index check. A repeated index only logs, and
			// the first key stays mapped.
			dicMobData.Add(data.code, data);

			if ( !m_dicMobIndexKey.ContainsKey( data.m_index ) )
			{
				m_dicMobIndexKey.Add( data.m_index, data.code );
			}
			else
			{
				DebugLogError( "[ReadMobDataTable] Already exist key : stMob.nMobIndex = " + data.m_index );
			}
		}
		
		sr.Close();
	}

	public static bool GetSummonAbility( string key, out stSummonTargetAbility data )
	{
		if ( !m_dicSummonTargetAbility.TryGetValue( key, out data ) )
        {
			return false;
		}
		return true;
	}

	public static bool GetMobData( string key, out stMobData data )
	{
		if ( !dicMobData.TryGetValue( key, out data ) )
		{
			return false;
		}
		
		return true;
    }
    
    /// <summary>
    /// Resolves an index to a key and then to data. If the key is missing from dicMobData, data is left as
    /// the dictionary's default.
    /// </summary>
    public static bool GetMobData(int key, out stMobData data)
    {
        string mobType;
        if ( !m_dicMobIndexKey.TryGetValue( key, out mobType ) )
        {
            data = new stMobData();
            return false;
        }
		
		if ( !dicMobData.TryGetValue( mobType, out data ) )
		{
			return false;
		}        
        return true;
    }

	/// <summary>
	/// Case-insensitive substring match that returns the first hit. Dictionary enumeration order is
	/// not defined, so overlapping names can match any entry.
	/// </summary>
	public static bool GetMobDataByMeshname( string meshName, out stMobData data )
    {
		string meshNameLower = meshName.ToLower();

		foreach ( KeyValuePair<string, stMobData> kp in dicMobData )
        {
			stMobData value = kp.Value;
			
			if ( value.strMeshName.ToLower().Contains( meshNameLower ) )
            {
				data = kp.Value;
				return true;
			}
		}

		data = new stMobData();
		
		return false;
	}
	
	/// <summary>
	/// Keyed by mount index. A repeated index makes Add throw and stops the load.
	/// </summary>
	public void ReadMountDataTable( bool isRelease )
    {
		DebugLog( "ReadMountDataTable()" );
	
		dicMountData.Clear();
		
		string path = "MountTable";
		
		TextAsset textAsset = null;
		if ( isRelease == true )
		{
			textAsset = (TextAsset)bundleTable.Load( path, typeof(TextAsset) );
		}
		else
		{
			textAsset = ResourcesLoadTableAtPath( path, typeof( TextAsset ) ) as TextAsset;
		}
		
		if ( textAsset == null ) { DebugLog( "<color=orange>Can't read : " + path + "</color>" ); return; }
		
		StringReader sr = new StringReader( textAsset.text );
		
		string line = null;
		
		if ( ( line = sr.ReadLine() ) == null ) { return; }
		
		if ( ( line = sr.ReadLine() ) == null ) { return; }
		
		while ( ( line = sr.ReadLine() ) != null )
		{
			if ( line.Length == 0 || line[0] == '/' ) { continue; }
			
			string[] columns = line.Split( new char[] { '\t' } );
			
			if ( columns.Length != 18 )
			{
				DebugLog( "<color=magenta>Wrong table column : " + columns + "</color>" );
				continue;
			}
			
			if ( columns[0].Length == 0 )
			{
				continue;
			}
			
			stMount data = new stMount();

			data.m_index                = int.Parse( columns[0] );
			data.m_name					= columns[1].Trim( new char[] { ' ', '"' } );
			data.m_resAssetBundle		= columns[2].Trim( new char[] { ' ', '"' } );
			data.m_sellGoldType			= int.Parse( columns[3] );
			data.m_sellRes				= int.Parse( columns[4] );
			data.m_costItemType			= int.Parse( columns[5] );
			data.m_costItemNum			= int.Parse( columns[6] );
			data.m_speedCost			= int.Parse( columns[7] );
			data.m_speedGrade			= int.Parse( columns[8] );
			data.m_posX					= float.Parse( columns[9], System.Globalization.CultureInfo.InvariantCulture );
			data.m_posY					= float.Parse( columns[10], System.Globalization.CultureInfo.InvariantCulture );
			data.m_posZ					= float.Parse( columns[11], System.Globalization.CultureInfo.InvariantCulture );
			data.nHP					= int.Parse( columns[12] );
			data.nATT					= int.Parse( columns[13] );
			data.nDEF					= int.Parse( columns[14] );
			data.nSmashDam				= int.Parse( columns[15] );
			data.fWeaponLen				= float.Parse( columns[16], System.Globalization.CultureInfo.InvariantCulture );
			data.fRideTerm				= float.Parse( columns[17], System.Globalization.CultureInfo.InvariantCulture );

			dicMountData.Add(data.m_index, data);
		}
				
		sr.Close();
	}
	
	public static bool GetMountData( int key, out stMount data )
	{
		if ( !dicMountData.TryGetValue( key, out data ) )
		{
			return false;
		}
		
		return true;
    }
}
