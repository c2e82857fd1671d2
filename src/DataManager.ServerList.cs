/*
 * Loads the asset bundles for BGM, triggers and cutscenes, hands out objects from them, reads the
 * game's text tables into lists and dictionaries, and tracks which game, chat and PvP servers are
 * in use. ReadTablesFromBundleOrLocal runs the table readers in a fixed order. Each reader takes
 * its text either from the table bundle or from a local resource path. ReadServerList sorts the
 * server rows by name into chat, PvP and real-game lists, builds the game server URL, and picks a
 * default chat server and PvP server. UpdateCCU then writes reported loads into those lists, and
 * the Switch methods use the loads to choose a server and record its address through
 * SetChattingServer or SetPVPServer. Most readers clear their target first, skip lines that start
 * with '/', and split rows on tabs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class DataManager : MonoBehaviour
{
	// Game server address, built from the "GameServer" row of the server list table (or set by the
	// title screen): every request is posted here.
	public string strServerURL = string.Empty;

	// Rows of the server list table: all by name, and by kind (filled by the server list reader below).
	public Dictionary<string, stServerList> m_serverList = new Dictionary<string, stServerList>();
	public List<stServerList> m_chatServerList = new List<stServerList>();
	/// <summary>
	/// Static shortcut that reads the chat list of the singleton instance, so it only works once
	/// that instance exists.
	/// </summary>
	public static List<stServerList> iChatIP { get { return instance.m_chatServerList; } }
	public List<stServerList> m_pvpGeneralValueList = new List<stServerList>();
	public List<stServerList> m_pvpValueList = new List<stServerList>();
	public List<stServerList> m_pvpGeneralFriendList = new List<stServerList>();
	/// <summary>
	/// One entry per row whose name contains "RealGameServer"; only the IP and port of the row are
	/// kept.
	/// </summary>
	public List<stRealGameServer> m_aryRGServer = new List<stRealGameServer>();
	public static List<stRealGameServer> realGameServerList { get { return instance.m_aryRGServer; } }

	// The chat server in use (null until the list is read: CHAT_URL() waits on it) and the base
	// of its room numbers.
	public string m_chatServerName = string.Empty;
	public string m_chatServerIP;
	public int m_chatServerPort;
	/// <summary>
	/// For chat rows the fourth table column (stored as nPvPType) is read as the room base, not as
	/// a PvP type.
	/// </summary>
	public int m_chatRoomBase;

	// Names of the current PvP servers, and the address of the one picked by SetPVPServer (null
	// until then: PVP_URL() waits on it).
	public string m_pvpGeneralServerName = string.Empty;
	public string m_pvpGeneralFriendServerName = string.Empty;
	/// <summary>
	/// Name of the PvP server chosen from the type 0 rows. SetPVPServer also writes here for any
	/// type other than 1 or 2.
	/// </summary>
	public string m_curGeneralPVPServerName = string.Empty;
	public string m_PVPServerIP;
	public int m_PVPServerPort;

	// Tables read by this piece. The stage buff and guardian reward tables are the ones the
	// static lookups (GetStageBuffData, GetGuardianRankingReward, ...) search.
	public Dictionary<int, StageBuff> m_stageBuffTable { get { return dicStageBuffData; } }
	public List<GuardRankingReward> m_guardRankingReward { get { return m_listGuardianRankingReward; } }
	public List<stGuardianRewardPerDamage> m_guardRewardPerDamage { get { return m_listGuardianRewardPerDamage; } }
	/// <summary>
	/// Static, so every DataManager instance and every static lookup shares the same lists. The
	/// instance properties above return these same list objects.
	/// </summary>
	public static List<GuardRankingReward> m_listGuardianRankingReward = new List<GuardRankingReward>();
	public static List<stGuardianRewardPerDamage> m_listGuardianRewardPerDamage = new List<stGuardianRewardPerDamage>();
	// Banned words, searched by the static slang filters.
	public static List<string> listSlangWord = new List<string>();
	public List<string> m_slangList { get { return listSlangWord; } }
	// The loading tips and the UI text that TEXT() reads.
	public Dictionary<string, string> m_loadingStringTable { get { return dicLoadingString; } }
	public Dictionary<string, string> m_multiLanStringTable { get { return dicUITextData; } }
	/// <summary>
	/// Filled by ReadHerosGate in file order, alongside the human gate list.
	/// </summary>
	public List<stHerosGate> m_aryHerosGate = new List<stHerosGate>();

	/// <summary>
	/// Polls the async load at the end of each frame until its progress reaches 1, then forces a
	/// garbage collection. The loaded bundle is not stored anywhere.
	/// </summary>
	private IEnumerator LoadingSoundBundle(string strPath)
	{
		AssetBundleCreateRequest www = AssetBundle.LoadFromFileAsync(strPath);
		while (www.progress < 1f)
		{
			yield return new WaitForEndOfFrame();
		}
		GC.Collect();
		yield break;
	}

	/// <summary>
	/// Synchronous loader: it looks for the platform-specific "BGM" bundle under the data path plus
	/// the bundle path. It returns false, leaving isLoadBGMBundle untouched, when the file is
	/// missing.
	/// </summary>
	private bool LoadBGMBundle()
	{
		DebugLog("LoadBGMBundle()");
		string text = "BGM";
		text = this.AddPlatformBundleName(text);
		DebugLog("strBundleName : " + text);
		if (!File.Exists(this.GetDataPath() + this.GetBundlePath() + text))
		{
			DebugLog("LoadBGMBundle : Can't find " + text);
			return false;
		}
		string path = this.GetDataPath() + this.GetBundlePath() + text;
		this.bundleBGM = AssetBundle.CreateFromFile(path);
		// Runs after the bundle is opened, so assets no longer referenced are released and
		// collected before the game continues.
		Resources.UnloadUnusedAssets();
		GC.Collect();
		this.isLoadBGMBundle = true;
		return true;
	}

	private IEnumerator LoadingBGMBundle(string strPath)
	{
		AssetBundleCreateRequest www = AssetBundle.LoadFromFileAsync(strPath);
		while (www.progress < 1f)
		{
			yield return new WaitForEndOfFrame();
		}
		GC.Collect();
		yield break;
	}

	/// <summary>
	/// Same pattern as LoadBGMBundle, for the "Triggers" bundle. LoadTrigger, LoadUsableItem and
	/// LoadMobGateTrigger read from the bundleTrigger set here.
	/// </summary>
	private bool LoadTriggerBundle()
	{
		DebugLog("LoadTriggerBundle()");
		string text = "Triggers";
		text = this.AddPlatformBundleName(text);
		DebugLog("strBundleName : " + text);
		if (!File.Exists(this.GetDataPath() + this.GetBundlePath() + text))
		{
			DebugLog("LoadTriggerBundle : Can't find " + text);
			return false;
		}
		string path = this.GetDataPath() + this.GetBundlePath() + text;
		this.bundleTrigger = AssetBundle.CreateFromFile(path);
		Resources.UnloadUnusedAssets();
		GC.Collect();
		this.isLoadTriggerBundle = true;
		return true;
	}

	private IEnumerator LoadingTriggerBundle(string strPath)
	{
		AssetBundleCreateRequest www = AssetBundle.LoadFromFileAsync(strPath);
		while (www.progress < 1f)
		{
			yield return new WaitForEndOfFrame();
		}
		GC.Collect();
		yield break;
	}

	/// <summary>
	/// Only the last '/' segment of the path is used as the asset name. For example,
	/// "Triggers/Gate/Door01" loads "Door01" from the trigger bundle as a GameObject.
	/// </summary>
	public GameObject LoadTrigger(string strPath)
	{
		string[] array = strPath.Split(new char[]
		{
			'/'
		});
		string name = array[array.Length - 1];
		// The `as` cast yields null when the asset is found but is not a GameObject.
		return this.bundleTrigger.Load(name, typeof(GameObject)) as GameObject;
	}

	/// <summary>
	/// Same last-segment lookup as LoadTrigger, but asks the trigger bundle for a UsableItem.
	/// </summary>
	public UsableItem LoadUsableItem(string strPath)
	{
		string[] array = strPath.Split(new char[]
		{
			'/'
		});
		string name = array[array.Length - 1];
		return this.bundleTrigger.Load(name, typeof(UsableItem)) as UsableItem;
	}

	/// <summary>
	/// Same last-segment lookup, asking the trigger bundle for a MobGateTrigger.
	/// </summary>
	public MobGateTrigger LoadMobGateTrigger(string strPath)
	{
		string[] array = strPath.Split(new char[]
		{
			'/'
		});
		string name = array[array.Length - 1];
		return this.bundleTrigger.Load(name, typeof(MobGateTrigger)) as MobGateTrigger;
	}

	/// <summary>
	/// Takes the last path segment like the trigger loaders, but searches bundleFX rather than the
	/// trigger bundle.
	/// </summary>
	public GameObject LoadCorpsSoldierObj(string strPath)
	{
		string[] array = strPath.Split(new char[]
		{
			'/'
		});
		string name = array[array.Length - 1];
		return this.bundleFX.Load(name, typeof(GameObject)) as GameObject;
	}

	/// <summary>
	/// Same pattern as the other synchronous loaders, for the "Cutscene" bundle. The cutscene
	/// getters below return null until this has succeeded.
	/// </summary>
	private bool LoadCutsceneBundle()
	{
		DebugLog("LoadCutsceneBundle()");
		string text = "Cutscene";
		text = this.AddPlatformBundleName(text);
		DebugLog("strBundleName : " + text);
		if (!File.Exists(this.GetDataPath() + this.GetBundlePath() + text))
		{
			DebugLog("LoadCutsceneBundle : Can't find " + text);
			return false;
		}
		string path = this.GetDataPath() + this.GetBundlePath() + text;
		this.bundleCutscene = AssetBundle.CreateFromFile(path);
		Resources.UnloadUnusedAssets();
		GC.Collect();
		this.isLoadCutsceneBundle = true;
		return true;
	}

	private IEnumerator LoadingCutsceneBundle(string strPath)
	{
		AssetBundleCreateRequest www = AssetBundle.LoadFromFileAsync(strPath);
		while (www.progress < 1f)
		{
			yield return new WaitForEndOfFrame();
		}
		GC.Collect();
		yield break;
	}

	/// <summary>
	/// Unlike the trigger loaders, the cutscene getters pass the whole path to the bundle as the
	/// asset name, and they return null when no cutscene bundle is loaded.
	/// </summary>
	public GameObject LoadCutscenePrefab(string strPath)
	{
		if (this.bundleCutscene == null)
		{
			return null;
		}
		return this.bundleCutscene.Load(strPath, typeof(GameObject)) as GameObject;
	}

	public RuntimeAnimatorController LoadCutsceneController(string strPath)
	{
		if (this.bundleCutscene == null)
		{
			return null;
		}
		return this.bundleCutscene.Load(strPath, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
	}

	public Avatar LoadCutsceneAvatar(string strPath)
	{
		if (this.bundleCutscene == null)
		{
			return null;
		}
		return this.bundleCutscene.Load(strPath, typeof(Avatar)) as Avatar;
	}

	public TextAsset LoadCutsceneTable(string strPath)
	{
		if (this.bundleCutscene == null)
		{
			return null;
		}
		return this.bundleCutscene.Load(strPath, typeof(TextAsset)) as TextAsset;
	}

	public FXScript LoadCutsceneEffect(string strPath)
	{
		if (this.bundleCutscene == null)
		{
			return null;
		}
		return this.bundleCutscene.Load(strPath, typeof(FXScript)) as FXScript;
	}

	/// <summary>
	/// isBundle selects the source for every reader that accepts it: true reads from bundleTable,
	/// false reads through ResourcesLoadTableAtPath.
	/// </summary>
	public void ReadTablesFromBundleOrLocal(bool isBundle = false)
	{
		// The string tables are read first, and the string defines before any table that resolves
		// a string key through GetStringDefine, such as the stage buff table.
		this.ReadStringTable(isBundle);
		this.ReadStringDefineTable(isBundle);
		this.ReadServerList(isBundle);
		this.ReadItemListTable(isBundle);
		this.ReadSkillDataTable(isBundle);
		this.ReadCharacterBasicTable(isBundle);
		this.ReadCharacterFactor(isBundle);
		this.ReadCharacterLvBonus(isBundle);
		this.ReadStageList(isBundle);
		this.ReadBoxTable(isBundle);
		this.ReadMobWaveRaidInfo(isBundle);
		this.ReadMobRaidTable(isBundle);
		this.ReadMobWaveTable(isBundle);
		this.ReadDialog(isBundle);
		this.ReadExpTable(isBundle);
		this.ReadAdjutantExpTable(isBundle);
		this.ReadUpgradeTable(isBundle);
		this.ReadMobDataTable(isBundle);
		this.ReadMountDataTable(isBundle);
		this.ReadAdjutantDataTable(isBundle);
		this.ReadFaceAlphaTable(isBundle);
		this.ReadShopTable(isBundle);
		this.ReadDominionDataTable(isBundle);
		this.ReadDominionLandDataTable(isBundle);
		this.ReadDominionStateTable(isBundle);
		this.ReadQuestDataTable(isBundle);
		this.ReadScoutDataTable(isBundle);
		this.ReadDominionEventTable(isBundle);
		this.ReadDominionBoxTable(isBundle);
		this.ReadOptionList(isBundle);
		this.ReadTutorialDialog(isBundle);
		this.ReadTutorialReward(isBundle);
		this.ReadETCTable(isBundle);
		this.ReadAccountExpTable(isBundle);
		this.ReadDonkeyRewardTable(isBundle);
		this.ReadInvasionEventTable(isBundle);
		// This reader and ReadLoadingStringTable take no flag, so they read the same way whatever
		// isBundle is.
		this.ReadPromotionTable();
		this.ReadAccountBuffTable(isBundle);
		this.ReadAchivePackageTable(isBundle);
		this.ReadAchievementTable2(isBundle);
		// Reads one attend reward table for each of the enum values 0 to 3.
		for (int i = 0; i < 4; i++)
		{
			this.ReadAttendRewardTable((stAttendRewardBasic.EAttendType)i, isBundle);
		}
		this.ReadAdjutantBookReward(isBundle);
		this.ReadHerosGate(isBundle);
		this.ReadHerosMapGate(isBundle);
		this.ReadHerosGate2(isBundle);
		this.ReadHerosMapGate2(isBundle);
		this.ReadRankingAdjutantBattleReward5(isBundle);
		this.ReadRankingAdjutantBattleReward15(isBundle);
		this.ReadRankingGeneralBattleReward(isBundle);
		this.ReadRankingGuildReward(isBundle);
		this.ReadGuardianFriendReward(isBundle);
		this.ReadStageBuffTable(isBundle);
		this.ReadSlangWordTable(isBundle);
		this.ReadLoadingStringTable();
		this.ReadTeamBuffTable(isBundle);
		this.ReadAdjutantItemList(isBundle);
		this.ReadSummonTargetAbility(isBundle);
		this.ReadEventPopupTableKakao(isBundle);
		this.ReadGuildMarkListTable(isBundle);
		this.ReadGuardianBuffTable(isBundle);
		this.ReadAdjutantWaveTable(isBundle);
		this.ReadGuardianRankingReward(isBundle);
		this.ReadAttendEventRewardTable(isBundle);
		this.ReadAttendEventAccumulationRewardTable(isBundle);
		this.ReadAdjutantChoiceTable(isBundle);
		this.ReadBattleModeInfoTable(isBundle);
		this.ReadCorpsWarCharacterLevleTable(isBundle);
		this.ReadCorpsWarBattleFieldTable(isBundle);
		this.ReadTroopItemListTable(isBundle);
		this.ReadCorpsBuffTable(isBundle);
		this.ReadCorpsLandBuffTable(isBundle);
		this.ReadCutsceneTable(isBundle);
		this.ReadKakaoInvateTable(isBundle);
		this.ReadGuildAttendRewardTable(isBundle);
		this.ReadReviewTable(isBundle);
		// Set once every reader has returned. The shown readers log and return when their asset is
		// missing, so the flag does not mean every table was found.
		isDownloadGameResouceTable = true;
	}

	/// <summary>
	/// Rebuilds the server lists from a tab-separated table with the columns name, IP, port and
	/// type. Lines starting with '/' and empty lines are skipped, and a row with
	/// fewer than four columns or a non-numeric port or type throws.
	/// </summary>
	public void ReadServerList(bool isBundle)
	{
		string assetName = string.Empty;
		// Chooses between two server tables according to bRootDir. The same flag later decides
		// whether the game server address is used as written or resolved first.
		if (TKClientConfig.bRootDir)
		{
			assetName = "ServerAddressIDC";
		}
		else
		{
			assetName = "ServerAddressTAIWAN";
		}
		DebugLog("ReadServerList()");
		// The Kakao test flag overrides the choice above.
		if (TKClientConfig.bKakao_Test)
		{
			assetName = "ServerAddressKakaoTest";
		}
		try
		{
			// When a key file exists in the data path and the SHA-256 hash of its text equals the
			// fixed value, the test server table is used instead. A read error is only logged, and
			// the earlier choice is kept.
			string path = this.GetDataPath() + "QAServerConnect.Key";
			if (File.Exists(path))
			{
				string text = NGUIGameUtils.SHA256Hash(File.ReadAllText(path));
				if (text == "FB2F67CF54C63A895F5E908BD8D8D79B11FB9272456339DF8F1334D61D9D7566")
				{
					assetName = "ServerAddressKakaoTest";
				}
			}
		}
		catch
		{
			DebugLogError("FileError");
		}
		TextAsset textAsset = null;
		if (isBundle)
		{
			textAsset = (TextAsset)this.bundleTable.Load(assetName, typeof(TextAsset));
		}
		else
		{
			textAsset = (ResourcesLoadTableAtPath(assetName, typeof(TextAsset)) as TextAsset);
		}
		// When the table is missing, the method returns before anything is cleared, so the
		// previous server lists stay as they were.
		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + assetName + "</color>");
			return;
		}
		// m_aryRGServer is not in this clear list, so a second read adds its real-game entries
		// after the existing ones.
		this.m_serverList.Clear();
		this.m_chatServerList.Clear();
		this.m_pvpGeneralValueList.Clear();
		this.m_pvpValueList.Clear();
		this.m_pvpGeneralFriendList.Clear();
		StringReader stringReader = new StringReader(textAsset.text);
		string text2;
		while ((text2 = stringReader.ReadLine()) != null)
		{
			if (text2.Length > 0 && text2[0] != '/')
			{
				text2.Trim(new char[]
				{
					'"'
				});
				// Needs at least four columns. int.Parse on the port or the type throws for text
				// that is not a number, and that aborts the rest of the table.
				string[] array = text2.Split(new char[]
				{
					'\t'
				});
				stServerList stServerList = new stServerList();
				stServerList.m_ServerName = array[0];
				stServerList.m_ServerIP = array[1];
				stServerList.nPort = int.Parse(array[2]);
				stServerList.nPvPType = int.Parse(array[3]);
				// Every row starts with a load of 0, so until UpdateCCU reports loads the
				// least-loaded searches pick the first entry of each list.
				stServerList.m_CurrentLoad = 0;
				// The name is matched exactly here, while the branches below match by substring. A
				// row named "RealGameServer2" therefore reaches only the real-game branch.
				if (stServerList.m_ServerName == "GameServer")
				{
					if (TKClientConfig.bRootDir)
					{
						if (this.bHTTPS)
						{
							this.strServerURL = "https://" + stServerList.m_ServerIP + ":" + stServerList.nPort.ToString() + "/index";
						}
						else
						{
							this.strServerURL = "http://" + stServerList.m_ServerIP + ":" + stServerList.nPort.ToString() + "/index";
						}
					}
					else if (this.bHTTPS)
					{
						this.strServerURL = "https://" + ClientSocket.getHostByName(stServerList.m_ServerIP) + ":" + stServerList.nPort.ToString() + "/index";
					}
					else
					{
						this.strServerURL = "http://" + ClientSocket.getHostByName(stServerList.m_ServerIP) + ":" + stServerList.nPort.ToString() + "/index";
					}
					DebugLog("<color=lime>strServerURL = " + this.strServerURL + "</color>");
				}
				else if (stServerList.m_ServerName.Contains("RealGameServer"))
				{
					stRealGameServer item = default(stRealGameServer);
					item.strServerIP = stServerList.m_ServerIP;
					item.nPort = stServerList.nPort;
					this.m_aryRGServer.Add(item);
				}
				else if (stServerList.m_ServerName.Contains("ChattingServer"))
				{
					this.m_chatServerList.Add(stServerList);
					if (stServerList.m_ServerName == "ChattingServer1")
					{
						this.m_chatServerName = stServerList.m_ServerName;
						this.m_chatServerIP = stServerList.m_ServerIP;
						this.m_chatServerPort = stServerList.nPort;
						this.m_chatRoomBase = stServerList.nPvPType;
					}
				}
				else if (stServerList.m_ServerName.Contains("PVPServer"))
				{
					// The fourth column picks the PvP list: 1 for dominion, 0 for general, 2 for
					// friend. Rows with any other type are kept only in m_serverList. Each list's
					// "current" name ends up as its last row in file order, until PVPServer1 below
					// overrides it.
					if (stServerList.nPvPType == 1)
					{
						this.m_pvpGeneralValueList.Add(stServerList);
						this.m_pvpGeneralServerName = stServerList.m_ServerName;
					}
					else if (stServerList.nPvPType == 0)
					{
						this.m_pvpValueList.Add(stServerList);
						this.m_curGeneralPVPServerName = stServerList.m_ServerName;
					}
					else if (stServerList.nPvPType == 2)
					{
						this.m_pvpGeneralFriendList.Add(stServerList);
						this.m_pvpGeneralFriendServerName = stServerList.m_ServerName;
					}
				}
				// On a duplicate name the first row stays in the dictionary, but the later row has
				// already been added to its kind list above.
				if (!this.m_serverList.ContainsKey(stServerList.m_ServerName))
				{
					this.m_serverList.Add(stServerList.m_ServerName, stServerList);
				}
				else
				{
					DebugLogError("[ReadServerList] Same Key : " + stServerList.m_ServerName);
				}
				// after the row is in m_serverList, where SetPVPServer looks it up
				if (stServerList.m_ServerName == "PVPServer1")
				{
					this.SetPVPServer(stServerList.m_ServerName);
				}
			}
		}
		stringReader.Close();
	}

	/// <summary>
	/// Returns the position of the current chat server in the chat list, or -1 when its name is not
	/// in the list.
	/// </summary>
	protected int GetChatServerIndex()
	{
		for (int i = 0; i < this.m_chatServerList.Count; i++)
		{
			stServerList stServerList = (stServerList)this.m_chatServerList[i];
			if (this.m_chatServerName == stServerList.m_ServerName)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Least-loaded search: rows with a negative load are ignored, and ties go to the earliest
	/// index because the comparison is strict. It returns -1 when the list is empty or every load
	/// is negative.
	/// </summary>
	protected int GetMinChatServerIndex()
	{
		int result = -1;
		int num = 2147483647;
		for (int i = 0; i < this.m_chatServerList.Count; i++)
		{
			stServerList stServerList = (stServerList)this.m_chatServerList[i];
			if (stServerList.m_CurrentLoad < num && stServerList.m_CurrentLoad >= 0)
			{
				result = i;
				num = stServerList.m_CurrentLoad;
			}
		}
		return result;
	}

	/// <summary>
	/// Starts from the server after the current one and walks the list cyclically, so the current
	/// server is tried last. It takes the first server whose load is under 3000. If none qualifies,
	/// it falls back to the least-loaded server.
	/// </summary>
	public void SwitchChatServer()
	{
		int i = this.GetChatServerIndex();
		stServerList stServerList;
		stServerList = default(stServerList);
		bool flag = false;
		int num = 0;
		while (num < this.m_chatServerList.Count)
		{
			// When the current name is not found, i starts at -1, so the first candidate tried is
			// index 0.
			i++;
			i %= this.m_chatServerList.Count;
			stServerList = (stServerList)this.m_chatServerList[i];
			if (stServerList.m_CurrentLoad < 3000)
			{
				flag = true;
				break;
			}
			num++;
		}
		if (!flag)
		{
			i = this.GetMinChatServerIndex();
			stServerList = (stServerList)this.m_chatServerList[i];
		}
		// The ETC value is the number of chat rooms per server.
		int eTC = GetETC("Chat", "ServerChattingRoom");
		this.SetChattingServer(stServerList.m_ServerName);
		// Strips the 14-character prefix "ChattingServer", so "ChattingServer3" gives 3. A server
		// name without a numeric suffix makes int.Parse throw.
		string text = stServerList.m_ServerName.Substring(14);
		int nNum = int.Parse(text);
		// With 100 rooms per server, server 3 gives nMin 200 and nMax 299. The room is then drawn
		// from Random.Range(200, 299), whose int form excludes the upper bound.
		int nMin = (nNum - 1) * eTC;
		int nMax = nMin + (eTC - 1);
		MainController.Instance.m_chatRoom = UnityEngine.Random.Range(nMin, nMax);
	}

	/// <summary>
	/// Does nothing except log when the name is not in m_serverList. Otherwise it copies the
	/// address, the port and the room base (the row's fourth column) into the current chat fields.
	/// </summary>
	public void SetChattingServer(string strServerName)
	{
		stServerList stServerList;
		if (!this.m_serverList.TryGetValue(strServerName, out stServerList))
		{
			DebugLog("Can't Set Chatting Server : " + strServerName);
			return;
		}
		this.m_chatServerName = strServerName;
		this.m_chatServerIP = stServerList.m_ServerIP;
		this.m_chatServerPort = stServerList.nPort;
		this.m_chatRoomBase = stServerList.nPvPType;
	}

	/// <summary>
	/// Finds the current dominion PvP server in the type 1 list; returns -1 when it is absent.
	/// </summary>
	protected int GetDominionPVPServerIndex()
	{
		for (int i = 0; i < this.m_pvpGeneralValueList.Count; i++)
		{
			stServerList stServerList = (stServerList)this.m_pvpGeneralValueList[i];
			if (this.m_pvpGeneralServerName == stServerList.m_ServerName)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same least-loaded rule as the chat search, over the type 1 list.
	/// </summary>
	public int GetMinDominionPVPServerIndex()
	{
		int result = -1;
		int num = 2147483647;
		for (int i = 0; i < this.m_pvpGeneralValueList.Count; i++)
		{
			stServerList stServerList = (stServerList)this.m_pvpGeneralValueList[i];
			if (stServerList.m_CurrentLoad < num && stServerList.m_CurrentLoad >= 0)
			{
				result = i;
				num = stServerList.m_CurrentLoad;
			}
		}
		return result;
	}

	/// <summary>
	/// Always moves to the least-loaded dominion server. The returned index is used without a
	/// check, so this needs at least one type 1 row with a non-negative load.
	/// </summary>
	public void SwitchDominionPVPServer()
	{
		int minDominionPVPServerIndex = this.GetMinDominionPVPServerIndex();
		stServerList stServerList = (stServerList)this.m_pvpGeneralValueList[minDominionPVPServerIndex];
		this.SetPVPServer(stServerList.m_ServerName);
	}

	protected int GetMinGeneralPVPServerIndex()
	{
		int result = -1;
		int num = 2147483647;
		for (int i = 0; i < this.m_pvpValueList.Count; i++)
		{
			stServerList stServerList = (stServerList)this.m_pvpValueList[i];
			if (stServerList.m_CurrentLoad < num && stServerList.m_CurrentLoad >= 0)
			{
				result = i;
				num = stServerList.m_CurrentLoad;
			}
		}
		return result;
	}

	protected int GetGeneralPVPServerIndex()
	{
		for (int i = 0; i < this.m_pvpValueList.Count; i++)
		{
			stServerList stServerList = (stServerList)this.m_pvpValueList[i];
			if (this.m_curGeneralPVPServerName == stServerList.m_ServerName)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns 0 when no type 0 server is usable. Otherwise it switches to the least-loaded one and
	/// returns -1 when that server still has a load above 500, or 1 when it has 500 or less. A load
	/// of exactly 500 returns 1.
	/// </summary>
	public int SwitchGeneralPVPServer()
	{
		int minGeneralPVPServerIndex = this.GetMinGeneralPVPServerIndex();
		if (minGeneralPVPServerIndex < 0)
		{
			return 0;
		}
		stServerList stServerList = (stServerList)this.m_pvpValueList[minGeneralPVPServerIndex];
		this.SetPVPServer(stServerList.m_ServerName);
		if (stServerList.m_CurrentLoad > 500)
		{
			return -1;
		}
		return 1;
	}

	protected int GetMinFriendGeneralPVPServerIndex()
	{
		int result = -1;
		int num = 2147483647;
		for (int i = 0; i < this.m_pvpGeneralFriendList.Count; i++)
		{
			stServerList stServerList = (stServerList)this.m_pvpGeneralFriendList[i];
			if (stServerList.m_CurrentLoad < num && stServerList.m_CurrentLoad >= 0)
			{
				result = i;
				num = stServerList.m_CurrentLoad;
			}
		}
		return result;
	}

	/// <summary>
	/// Same three-way result as SwitchGeneralPVPServer, over the type 2 friend list.
	/// </summary>
	public int SwitchFriendGeneralPVPServer()
	{
		int minFriendGeneralPVPServerIndex = this.GetMinFriendGeneralPVPServerIndex();
		if (minFriendGeneralPVPServerIndex < 0)
		{
			return 0;
		}
		stServerList stServerList = (stServerList)this.m_pvpGeneralFriendList[minFriendGeneralPVPServerIndex];
		this.SetPVPServer(stServerList.m_ServerName);
		if (stServerList.m_CurrentLoad > 500)
		{
			return -1;
		}
		return 1;
	}

	public string strCurFriendGeneralPVPServerName
	{
		get
		{
			return this.m_pvpGeneralFriendServerName;
		}
	}

	/// <summary>
	/// Unknown names are only logged. A known name gets its load written back into the dictionary
	/// and into the first entry with that name in each kind list, so later least-loaded searches
	/// see the new value.
	/// </summary>
	public void UpdateCCU(string strServerName, int nCCU)
	{
		stServerList stServerList;
		if (!this.m_serverList.TryGetValue(strServerName, out stServerList))
		{
			DebugLog("Can't Find Server : " + strServerName);
			return;
		}
		stServerList.m_CurrentLoad = nCCU;
		this.m_serverList[strServerName] = stServerList;
		for (int i = 0; i < this.m_chatServerList.Count; i++)
		{
			stServerList = (stServerList)this.m_chatServerList[i];
			if (stServerList.m_ServerName == strServerName)
			{
				stServerList.m_CurrentLoad = nCCU;
				this.m_chatServerList[i] = stServerList;
				break;
			}
		}
		for (int j = 0; j < this.m_pvpGeneralValueList.Count; j++)
		{
			stServerList = (stServerList)this.m_pvpGeneralValueList[j];
			if (stServerList.m_ServerName == strServerName)
			{
				stServerList.m_CurrentLoad = nCCU;
				this.m_pvpGeneralValueList[j] = stServerList;
				break;
			}
		}
		for (int k = 0; k < this.m_pvpValueList.Count; k++)
		{
			stServerList = (stServerList)this.m_pvpValueList[k];
			if (stServerList.m_ServerName == strServerName)
			{
				stServerList.m_CurrentLoad = nCCU;
				this.m_pvpValueList[k] = stServerList;
				break;
			}
		}
		for (int l = 0; l < this.m_pvpGeneralFriendList.Count; l++)
		{
			stServerList = (stServerList)this.m_pvpGeneralFriendList[l];
			if (stServerList.m_ServerName == strServerName)
			{
				stServerList.m_CurrentLoad = nCCU;
				this.m_pvpGeneralFriendList[l] = stServerList;
				break;
			}
		}
	}

	/// <summary>
	/// Works only for names present in m_serverList. The row's PvP type chooses which "current"
	/// name is updated: 1 sets the dominion name, 2 the friend name, and any other type the general
	/// name. The shared PvP IP and port are replaced in every case.
	/// </summary>
	public void SetPVPServer(string strServerName)
	{
		DebugLog("<color=white>SetPVPServer : " + strServerName + "</color>");
		stServerList stServerList;
		if (!this.m_serverList.TryGetValue(strServerName, out stServerList))
		{
			DebugLog("Can't Set PVP Server : " + strServerName);
			return;
		}
		if (stServerList.nPvPType == 1)
		{
			this.m_pvpGeneralServerName = strServerName;
		}
		else if (stServerList.nPvPType == 2)
		{
			this.m_pvpGeneralFriendServerName = strServerName;
		}
		else
		{
			this.m_curGeneralPVPServerName = strServerName;
		}
		this.m_PVPServerIP = stServerList.m_ServerIP;
		this.m_PVPServerPort = stServerList.nPort;
	}

	public void ReadStageBuffTable(bool isBundle)
	{
		string assetName = "StageBuff";
		DebugLog("ReadStageBuffTable()");
		// Clears through the property, so the static lookups see an empty table if the asset is
		// missing.
		this.m_stageBuffTable.Clear();
		TextAsset textAsset = null;
		if (isBundle)
		{
			textAsset = (TextAsset)this.bundleTable.Load(assetName, typeof(TextAsset));
		}
		else
		{
			textAsset = (ResourcesLoadTableAtPath(assetName, typeof(TextAsset)) as TextAsset);
		}
		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + assetName + "</color>");
			return;
		}
		// Two header lines are skipped. A file with fewer lines leaves the table empty.
		StringReader stringReader = new StringReader(textAsset.text);
		if (stringReader.ReadLine() == null)
		{
			return;
		}
		if (stringReader.ReadLine() == null)
		{
			return;
		}
		string text;
		while ((text = stringReader.ReadLine()) != null)
		{
			if (text.Length > 0 && text[0] != '/')
			{
				string[] array = text.Split(new char[]
				{
					'\t'
				});
				// Rows whose first column is empty are skipped. Any other row needs nine columns.
				if (array[0].Length != 0)
				{
					StageBuff stageBuff = new StageBuff();
					stageBuff.nID = int.Parse(array[0].Trim(new char[]
					{
						'"'
					}));
					stageBuff.nContinentsID = array[1];
					stageBuff.nStageTerrain = array[2];
					stageBuff.strValueType = array[3];
					stageBuff.nStringIndex = GetStringDefine(array[4].Trim(new char[]
					{
						'"'
					}));
					// The invariant culture makes "1.5" parse as one and a half whatever the
					// device locale is.
					stageBuff.fValue = float.Parse(array[5], System.Globalization.CultureInfo.InvariantCulture);
					stageBuff.nRCode = int.Parse(array[6]);
					stageBuff.strIconName = array[7];
					stageBuff.strIconColor = array[8];
					// Dictionary.Add throws on a repeated ID, which stops the rest of the file
					// from being read.
					this.m_stageBuffTable.Add(stageBuff.nID, stageBuff);
				}
			}
		}
		stringReader.Close();
	}

	public void ReadSlangWordTable(bool isBundle)
	{
		string assetName = "SlangWordTable";
		DebugLog("ReadSlangWordTable()");
		this.m_slangList.Clear();
		TextAsset textAsset = null;
		if (isBundle)
		{
			textAsset = (TextAsset)this.bundleTable.Load(assetName, typeof(TextAsset));
		}
		else
		{
			textAsset = (ResourcesLoadTableAtPath(assetName, typeof(TextAsset)) as TextAsset);
		}
		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + assetName + "</color>");
			return;
		}
		// One header line is skipped. Each row needs at least two columns, and the word is taken
		// from the second one.
		StringReader stringReader = new StringReader(textAsset.text);
		string text;
		if ((text = stringReader.ReadLine()) == null)
		{
			return;
		}
		while ((text = stringReader.ReadLine()) != null)
		{
			if (text.Length > 0 && text[0] != '/')
			{
				text.Trim(new char[]
				{
					'"'
				});
				string[] array = text.Split(new char[]
				{
					'\t'
				});
				// A literal backslash-n pair in the table becomes a real newline before the
				// duplicate check.
				string text2 = array[1].Replace("\\n", "\n");
				if (this.m_slangList.Contains(text2))
				{
					DebugLogError("Already exists slang word = " + text2);
				}
				else
				{
					this.m_slangList.Add(text2);
				}
			}
		}
		stringReader.Close();
	}

	/// <summary>
	/// Always reads through Resources.Load, so the loading tips come from the local resources
	/// regardless of isBundle.
	/// </summary>
	public void ReadLoadingStringTable()
	{
		string path = "LoadingString";
		DebugLog("ReadLoadingStringTable()");
		this.m_loadingStringTable.Clear();
		TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + path + "</color>");
			return;
		}
		StringReader stringReader = new StringReader(textAsset.text);
		string text;
		if ((text = stringReader.ReadLine()) == null)
		{
			return;
		}
		while ((text = stringReader.ReadLine()) != null)
		{
			if (text.Length > 0 && text[0] != '/')
			{
				text.Trim(new char[]
				{
					'"'
				});
				string[] array = text.Split(new char[]
				{
					'\t'
				});
				// currentLanguage is used directly as the column index, so every row needs at
				// least currentLanguage + 1 columns.
				string value = array[(int)this.currentLanguage].Replace("\\n", "\n");
				if (this.m_loadingStringTable.ContainsKey(array[0]))
				{
					DebugLogError("Already exists string key = " + array[0]);
				}
				else
				{
					this.m_loadingStringTable.Add(array[0].Trim(new char[]
					{
						'"'
					}), value.Trim(new char[]
					{
						'"'
					}));
				}
			}
		}
		stringReader.Close();
	}

	/// <summary>
	/// Fills the UI text table that TEXT() reads. One header line is skipped.
	/// </summary>
	public void ReadStringTable(bool isBundle)
	{
		string assetName = "StringTable";
		DebugLog("ReadStringTable()");
		this.m_multiLanStringTable.Clear();
		TextAsset textAsset = null;
		if (isBundle)
		{
			textAsset = (TextAsset)this.bundleTable.Load(assetName, typeof(TextAsset));
		}
		else
		{
			textAsset = (ResourcesLoadTableAtPath(assetName, typeof(TextAsset)) as TextAsset);
		}
		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + assetName + "</color>");
			return;
		}
		StringReader stringReader = new StringReader(textAsset.text);
		string text;
		if ((text = stringReader.ReadLine()) == null)
		{
			return;
		}
		while ((text = stringReader.ReadLine()) != null)
		{
			if (text.Length > 0 && text[0] != '/')
			{
				text.Trim(new char[]
				{
					'"'
				});
				string[] array = text.Split(new char[]
				{
					'\t'
				});
				string value = string.Empty;
				// A row that has no column for the current language is still added, with an empty
				// value. For example, with language index 3, a row of 3 columns stores "" for its
				// key.
				if ((int)this.currentLanguage < array.Length)
				{
					value = array[(int)this.currentLanguage].Replace("\\n", "\n");
				}
				else
				{
					DebugLogError(string.Concat(new string[]
					{
						"'",
						array[0],
						"' - ",
						this.currentLanguage.ToString(),
						" is empty."
					}));
				}
				// On a duplicate key the first row wins. The check and the stored key both have
				// their quotes trimmed.
				if (this.m_multiLanStringTable.ContainsKey(array[0].Trim(new char[]
				{
					'"'
				})))
				{
					DebugLogError("Already exists string key = " + array[0]);
				}
				else
				{
					this.m_multiLanStringTable.Add(array[0].Trim(new char[]
					{
						'"'
					}), value.Trim(new char[]
					{
						'"'
					}));
				}
			}
		}
		stringReader.Close();
	}

	public void ReadGuardianRankingReward(bool isBundle)
	{
		string assetName = "GuardianReward_Damage";
		DebugLog("ReadGuardianRankingReward()");
		// Appends ranks in file order. Two header lines are skipped, rows with an empty first
		// column are ignored, and any other row needs fourteen columns.
		this.m_guardRankingReward.Clear();
		TextAsset textAsset = null;
		if (isBundle)
		{
			textAsset = (TextAsset)this.bundleTable.Load(assetName, typeof(TextAsset));
		}
		else
		{
			textAsset = (ResourcesLoadTableAtPath(assetName, typeof(TextAsset)) as TextAsset);
		}
		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + assetName + "</color>");
			return;
		}
		StringReader stringReader = new StringReader(textAsset.text);
		if (stringReader.ReadLine() == null)
		{
			return;
		}
		if (stringReader.ReadLine() == null)
		{
			return;
		}
		string text;
		while ((text = stringReader.ReadLine()) != null)
		{
			if (text.Length > 0 && text[0] != '/')
			{
				string[] array = text.Split(new char[]
				{
					'\t'
				});
				if (array[0].Length != 0)
				{
					GuardRankingReward guardRankingReward = new GuardRankingReward();
					guardRankingReward.nRank = int.Parse(array[0].Trim(new char[]
					{
						'"'
					}));
					guardRankingReward.strTitle = array[1];
					guardRankingReward.nGuardID = int.Parse(array[2]);
					guardRankingReward.nDamageMaxLowerLimit = int.Parse(array[3]);
					guardRankingReward.nDamageMaxUpperLimit = int.Parse(array[4]);
					guardRankingReward.nRewardType1 = int.Parse(array[5]);
					guardRankingReward.strRewardIcon1 = array[6];
					guardRankingReward.nRewardValue1 = int.Parse(array[7]);
					guardRankingReward.nItemIdx1 = int.Parse(array[8]);
					guardRankingReward.strPopupText1 = array[9];
					guardRankingReward.nRewardType2 = int.Parse(array[10]);
					guardRankingReward.nRewardValue2 = int.Parse(array[11]);
					guardRankingReward.strRewardIcon2 = array[12];
					guardRankingReward.nRewardType3 = int.Parse(array[13]);
					this.m_guardRankingReward.Add(guardRankingReward);
				}
			}
		}
		stringReader.Close();
	}

	public void ReadGuardianRewardPerDamage(bool isBundle)
	{
		string assetName = "GuardianReward_PerDamage";
		DebugLog("ReadGuardianRewardPerDamage()");
		// Two header lines are skipped, and each kept row needs sixteen columns, with the maximum
		// damage in the last one.
		this.m_guardRewardPerDamage.Clear();
		TextAsset textAsset = null;
		if (isBundle)
		{
			textAsset = (TextAsset)this.bundleTable.Load(assetName, typeof(TextAsset));
		}
		else
		{
			textAsset = (ResourcesLoadTableAtPath(assetName, typeof(TextAsset)) as TextAsset);
		}
		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + assetName + "</color>");
			return;
		}
		StringReader stringReader = new StringReader(textAsset.text);
		if (stringReader.ReadLine() == null)
		{
			return;
		}
		if (stringReader.ReadLine() == null)
		{
			return;
		}
		string text;
		while ((text = stringReader.ReadLine()) != null)
		{
			if (text.Length > 0 && text[0] != '/')
			{
				string[] array = text.Split(new char[]
				{
					'\t'
				});
				if (array[0].Length != 0)
				{
					stGuardianRewardPerDamage stGuardianRewardPerDamage = new stGuardianRewardPerDamage();
					stGuardianRewardPerDamage.nUnitID = int.Parse(array[0].Trim(new char[]
					{
						'"'
					}));
					stGuardianRewardPerDamage.strTitle = array[1];
					stGuardianRewardPerDamage.nDamgeMin = int.Parse(array[2]);
					stGuardianRewardPerDamage.nRewardType1 = int.Parse(array[3]);
					stGuardianRewardPerDamage.nRewardValue1 = int.Parse(array[4]);
					stGuardianRewardPerDamage.strRewardIcon1 = array[5];
					stGuardianRewardPerDamage.nRewardType2 = int.Parse(array[6]);
					stGuardianRewardPerDamage.nRewardValue2 = int.Parse(array[7]);
					stGuardianRewardPerDamage.strRewardIcon2 = array[8];
					stGuardianRewardPerDamage.nRewardType3 = int.Parse(array[9]);
					stGuardianRewardPerDamage.nRewardValue3 = int.Parse(array[10]);
					stGuardianRewardPerDamage.strRewardIcon3 = array[11];
					stGuardianRewardPerDamage.nRewardType4 = int.Parse(array[12]);
					stGuardianRewardPerDamage.nRewardValue4 = int.Parse(array[13]);
					stGuardianRewardPerDamage.strRewardIcon4 = array[14];
					stGuardianRewardPerDamage.nDamageMax = int.Parse(array[15]);
					this.m_guardRewardPerDamage.Add(stGuardianRewardPerDamage);
				}
			}
		}
		stringReader.Close();
	}

	/// <summary>
	/// Keyed by rank in briefingRewardInfoDic, where a repeated rank makes Add throw. Each row
	/// needs fourteen columns.
	/// </summary>
	public void ReadAdjutantBookReward(bool isBundle)
	{
		string assetName = "AdjutantBookReward";
		DebugLog("ReadAdjutantBookReward()");
		this.briefingRewardInfoDic.Clear();
		TextAsset textAsset = null;
		if (isBundle)
		{
			textAsset = (TextAsset)this.bundleTable.Load(assetName, typeof(TextAsset));
		}
		else
		{
			textAsset = (ResourcesLoadTableAtPath(assetName, typeof(TextAsset)) as TextAsset);
		}
		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + assetName + "</color>");
			return;
		}
		StringReader stringReader = new StringReader(textAsset.text);
		if (stringReader.ReadLine() == null)
		{
			return;
		}
		if (stringReader.ReadLine() == null)
		{
			return;
		}
		string text;
		while ((text = stringReader.ReadLine()) != null)
		{
			if (text.Length > 0 && text[0] != '/')
			{
				string[] array = text.Split(new char[]
				{
					'\t'
				});
				if (array[0].Length != 0)
				{
					AdjutantBookReward adjutantBookReward = new AdjutantBookReward();
					adjutantBookReward.nRank = int.Parse(array[0].Trim(new char[]
					{
						'"'
					}));
					adjutantBookReward.strTitle = array[1];
					adjutantBookReward.nRewardType1 = int.Parse(array[2]);
					adjutantBookReward.nRewardValue1 = int.Parse(array[3]);
					adjutantBookReward.strRewardIcon1 = array[4];
					adjutantBookReward.nRewardType2 = int.Parse(array[5]);
					adjutantBookReward.strRewardIcon2 = array[6];
					adjutantBookReward.nRewardValue2 = int.Parse(array[7]);
					adjutantBookReward.strRewardIcon3 = array[8];
					adjutantBookReward.nItemIdx1 = int.Parse(array[9]);
					adjutantBookReward.strRewardIcon4 = array[10];
					adjutantBookReward.strPopupText1 = array[11];
					adjutantBookReward.strPopupText2 = array[12];
					adjutantBookReward.strPopupText3 = array[13];
					this.briefingRewardInfoDic.Add(adjutantBookReward.nRank, adjutantBookReward);
				}
			}
		}
		stringReader.Close();
	}

	/// <summary>
	/// Two header lines are skipped. Rows are appended in file order, and each one needs twenty
	/// columns; each row is also a gate of the human list that GetHerosGate searches.
	/// </summary>
	public void ReadHerosGate(bool isBundle)
	{
		string assetName = "HerosGate";
		DebugLog("ReadHerosGate()");
		// Both gate lists are cleared before the asset is loaded, so a missing asset leaves them
		// empty.
		this.m_aryHerosGate.Clear();
		listHumanHerosGate.Clear();
		TextAsset textAsset = null;
		if (isBundle)
		{
			textAsset = (TextAsset)this.bundleTable.Load(assetName, typeof(TextAsset));
		}
		else
		{
			textAsset = (ResourcesLoadTableAtPath(assetName, typeof(TextAsset)) as TextAsset);
		}
		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + assetName + "</color>");
			return;
		}
		StringReader stringReader = new StringReader(textAsset.text);
		if (stringReader.ReadLine() == null)
		{
			return;
		}
		if (stringReader.ReadLine() == null)
		{
			return;
		}
		// Counts the rows that were added; the count is not read after the loop.
		int num = 0;
		string text;
		while ((text = stringReader.ReadLine()) != null)
		{
			if (text.Length > 0 && text[0] != '/')
			{
				string[] array = text.Split(new char[]
				{
					'\t'
				});
				if (array[0].Length != 0)
				{
					stHerosGate item = new stHerosGate
					{
						strType = array[0],
						nDifficult = int.Parse(array[1]),
						nDifficultName = array[2],
						nLimitCount = int.Parse(array[3]),
						nDayCount = int.Parse(array[4]),
						nExcutionHP = int.Parse(array[5]),
						strStageEvent = array[6],
						strDropItemText = array[7],
						nRewardID = int.Parse(array[8]),
						strTitleString = array[9],
						strFXRes = array[10],
						adjutantKey = array[11],
						needSoul = float.Parse(array[12], System.Globalization.CultureInfo.InvariantCulture),
						strHerosGateID = array[13],
						nLobbyTopic = int.Parse(array[14]),
						strBgPath = array[15],
						strPlacePosition = array[16],
						xStart = float.Parse(array[17], System.Globalization.CultureInfo.InvariantCulture),
						yStart = float.Parse(array[18], System.Globalization.CultureInfo.InvariantCulture),
						zStart = float.Parse(array[19], System.Globalization.CultureInfo.InvariantCulture)
					};
					this.m_aryHerosGate.Add(item);
					listHumanHerosGate.Add(item);
					num++;
				}
			}
		}
		stringReader.Close();
	}
}
