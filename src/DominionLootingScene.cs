/*
 * Drives the dominion looting screen through a chain of server requests; each request opens a
 * blocking wait screen that a callback closes. When the scene starts or is returned to, it fetches
 * conquest rankings and fills the static sMyInfo and the rank panel. The match button fetches
 * lootable dominions into a list popup. That popup's enter callback checks war tickets, stores the
 * choice in sTarget and requests attack info. The attack-info callback fills DataManager's target
 * fields and chains the start-attack request, whose callback sets the character, episode and
 * tickets and then pushes the dialog scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
///  <para>DominionLootingScene.cs</para>
///  <para>점령지 약탈 화면</para>
/// </summary>
public class DominionLootingScene : UIController {
	/// <summary>
	/// Alias properties share fields: _id and dominionKey both map to uidDominion, account and
	/// userKey to playerAccount, and nickname, nickName and ownerName to playerNickName. Writing
	/// through any alias changes all the others.
	/// </summary>
	public struct stDominionInfo {
		public string uidDominion;			// 상대 점령지의 UID
		public int nTotalDef;				// 방어 병력
		public string strState;				// 주
		public string playerAccount;		// 플레이어 아이디
		public string playerNickName;		// 플레이어 닉네임
		public int nTaxSum;					// 주둔치안금
		public int nDominionIndex;			// 점령지 인덱스
		public int nLevel;					// 점령지 레벨
		public string strVillageName;		// 마을 이름
		public int accountLevel;			// the player's account level
		public string profileImgURL;		// the player's profile image; "NONE" for none

		public string _id { get { return uidDominion; } set { uidDominion = value; } }
		public int dominionIndex { get { return nDominionIndex; } set { nDominionIndex = value; } }
		public string account { get { return playerAccount; } set { playerAccount = value; } }
		public string userKey { get { return playerAccount; } set { playerAccount = value; } }
		public string nickname { get { return playerNickName; } set { playerNickName = value; } }
		public int nDefenceCount { get { return nTotalDef; } set { nTotalDef = value; } }
		public string stageName { get { return strState; } set { strState = value; } }
		public string ownerName { get { return playerNickName; } set { playerNickName = value; } }
		public string nickName { get { return playerNickName; } set { playerNickName = value; } }
		public int lootGold { get { return nTaxSum; } set { nTaxSum = value; } }
		public string dominionKey { get { return uidDominion; } set { uidDominion = value; } }
	} // stDominionInfo

	/// <summary>
	/// Shared looting target, set by OnEnterDominion after the ticket check and before the
	/// attack-info request.
	/// </summary>
	public static stDominionInfo sTarget = new stDominionInfo();
	/// <summary>
	/// Returns a reference, so writes through targetInfo or lootingDominionInfo change sTarget
	/// itself rather than a copy.
	/// </summary>
	public static ref stDominionInfo targetInfo { get { return ref sTarget; } }
	public static ref stDominionInfo lootingDominionInfo { get { return ref sTarget; } }

	/*************************************************/
		
	public struct stRankData {
		public string savedAccount;
		public string nickName;
		public int score;
		public int conquestCount;
		public int money;
		public int rank;
	} // stRankData

	/// <summary>
	/// Static, so it outlives this scene instance. A field whose key is absent from a rank response
	/// keeps its previous value.
	/// </summary>
	public static stRankData sMyInfo = new stRankData();

	/// <summary>
	/// The player's nickname and group sent with the chat login (DataManager.CHAT_MakeLogin); nothing fills it yet.
	/// </summary>
	public struct stWorldData {
		public string _strNickName;
		public int _iTopGroup;
	} // stWorldData
	public static stWorldData _World_Data = new stWorldData();

	/// <summary>
	/// The reward key of the current looting mission; cleared when the tutorial ends the battle. Nothing fills it yet.
	/// </summary>
	public struct stMissionReward {
		public string strRewardKey;
	} // stMissionReward
	public static stMissionReward missionReward = new stMissionReward();
	/*************************************************/

    [Serializable]
    public class NGUIWidget
    {
		/// <summary>
		/// Inspector-assigned root and prefabs from which Awake and CreateDominionList create the
		/// rank panel and the list popup.
		/// </summary>
		public UIRoot uiRoot;
		public GameObject rankPrefab;
		public GameObject dominionListPrefab;
    }

    /*******************************************/
	public NGUIWidget ru;
    protected NGUIRank m_Rank;
	protected NGUIDominionLootingList m_DominionList;

	/// <summary>
	/// Holds boxed stRankData entries in server order; each rank response clears and refills it
	/// before it is handed to the rank panel.
	/// </summary>
	protected ArrayList m_RankList = new ArrayList();
    /*******************************************/

	// Use this for initialization
	public override void Awake () {
		// The rank panel is created under the UI root, then shifted 24 units down from its prefab
		// position.
		m_eSceneType = E_SCENE.eSCENE_DOMINION_LOOTING;
		
        m_Rank = NGUITools.AddChild(ru.uiRoot.gameObject, ru.rankPrefab).GetComponent<NGUIRank>();

        m_Rank.transform.localPosition = new Vector3(m_Rank.transform.localPosition.x, m_Rank.transform.localPosition.y - 24f, m_Rank.transform.localPosition.z);

        m_Rank.SetMode(EBattleMode.DOMINION);
		InitLocalize();
	}

	// Update is called once per frame
	void Update () {
		// The back key is ignored while a wait screen is up, so it cannot leave the scene during a
		// request.
		if (NGUIWaitScreen.IsWait() == false)
		{
			// back key
			if (Input.GetKeyDown(KeyCode.Escape))
				OnClickBackButton(null);
		}
	}

	/// <summary>
	/// 브릿지에서 팝하면서 호출..
	/// </summary>
	void OnPopSceneComplete()
	{
		// 점령지 리스트 팝업 창 삭제.
		OnClickDominionListClose();

		// Rankings are requested again on return, so they reflect any battle played in the pushed
		// scene.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqDominionConquerRankInfo(new DataManager.HttpCallback(SetDominionAdjutantCallback));
	}

	/// <summary>
	/// 뒤로가기 버튼
	/// </summary>
	public void OnClickBackButton(GameObject go)
	{
		// ReturnPrevScene runs only when a parent exists; the lobby loads when there is no parent
		// or the parent declines.
		if (parentController == null || parentController.ReturnPrevScene() == false)
			NextScene(E_SCENE.eSCENE_LOBBY, 0);
	}

	//--------------------------------------------------------------
	private void CreateDominionList()
	{
		// Reuses an existing popup, so repeated matches refill the same instance.
		if (m_DominionList == null)
			m_DominionList = NGUITools.AddChild(ru.uiRoot.gameObject, ru.dominionListPrefab).GetComponent<NGUIDominionLootingList>();
	}

	//--------------------------------------------------------------
	public void OnClickDominionListClose()
	{
		if (m_DominionList != null)
		{
			// The reference is cleared so the next CreateDominionList builds a new popup.
			NGUITools.DestroyImmediate(m_DominionList.gameObject);
			m_DominionList = null;
		}
	}

	//--------------------------------------------------------------
	void Start() 
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqDominionConquerRankInfo(new DataManager.HttpCallback(SetDominionAdjutantCallback));
	}
		
	//--------------------------------------------------------------
	/// <summary>
	/// 정보 요청 콜백
	/// </summary>
	public void SetDominionAdjutantCallback(WWWProxy rwwwData)
	{
		// The wait screen closes first, so it ends on every path, including network errors, which
		// are only logged.
		NGUIWaitScreen.End();

		if (rwwwData.error != null)
		{
			DataManager.DebugLog("<color=red>SetDominionAdjutantCallback : Cannot Connect to Server</color>");
		}
		else if (rwwwData.isDone == true)
		{
			DataManager.DebugLog("SetDominionAdjutantCallback : " + rwwwData.text);

			SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(rwwwData.text);
			// The result code is converted to E_ERROR_TYPE; any value other than SUCCESS produces
			// a network-error box instead.
			int resultValue = int.Parse( node["result"]);
			DataManager.DebugLog("nValue : " + resultValue);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultValue;
			
			if (errorType == E_ERROR_TYPE.SUCCESS) 
			{
				var mydata = node["mydata"];
				sMyInfo.savedAccount = (string)mydata["uniqId"];
				sMyInfo.nickName = (string)mydata["nickname"];
				
				// Player stats arrive as strings and are parsed only when their keys are present.
				if (mydata["dominionAttackScore"] != null) {
					sMyInfo.score = int.Parse((string)mydata["dominionAttackScore"]);
				}

				if (mydata["dominionConquerCount"] != null) {
					sMyInfo.conquestCount = int.Parse((string)mydata["dominionConquerCount"]);
				}
				
				if (mydata["dominionGetMoney"] != null) {
					sMyInfo.money = int.Parse((string)mydata["dominionGetMoney"]);
				}
				
				// drMaxMoney takes the first data row, not the row with the most money. With an
				// empty data array it keeps zero money.
				var drMaxMoney = new stRankData();

				/**************************************/
				m_RankList.Clear();
				var jsonArray = node["data"];
				for (int i=0; i<jsonArray.Count; i++) {
					var rd = jsonArray[i];
					var toRank = new stRankData();
					toRank.savedAccount = (string)rd["uniqId"];
					toRank.nickName = (string)rd["nickname"];
					toRank.score = rd["dominionAttackScore"].AsInt;
					toRank.conquestCount = rd["dominionConquerCount"].AsInt;
					toRank.money = rd["dominionGetMoney"].AsInt;
					// Rank is the position in the response, counted from 1.
					toRank.rank = i+1;

					if (i == 0) {
						drMaxMoney = toRank;
					}

					m_RankList.Add(toRank);
				}
				/**************************************/

				if (drMaxMoney.money <= 0) {
					// With no positive top amount, the player is placed at 100.
					sMyInfo.rank = 100;
				} else {
					// Percentage relative to the first row: money 2500 against a top of 10000
					// gives (1 - 0.25) * 100 = 75, which rounds up to 75. Matching or exceeding
					// the top gives 0 or less, which is raised to 1 below; money 0 gives 100.
					var tempRanking = (1.0f - (float)sMyInfo.money / (float)drMaxMoney.money) * 100.0f;

					sMyInfo.rank = Mathf.CeilToInt(tempRanking);
					if (sMyInfo.rank < 1) {
						sMyInfo.rank = 1;
					}
				}
					
				m_Rank.SetDominionInfo(sMyInfo.score, sMyInfo.conquestCount, sMyInfo.rank, 10, 10, 10000);
				m_Rank.SetRankList(m_RankList);
			}
			else 
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// 약탈 가능한 점령지 목록을 확인
	/// </summary>
	public void OnClickMatch(GameObject go)
	{
		NGUIWaitScreen.Begin(true);
		// The request is keyed by the land chosen in SelectDominionScene3D; OnRefreshDominionList
		// sends the same request.
		MainController.dataMgr.SCV_MatchDominionListByLand(SelectDominionScene3D.dominionLandSelectedID, new DataManager.HttpCallback(MatchDominionListCallback));
	}
	
	//--------------------------------------------------------------
	/// <summary>
	/// 약탈 목록 정보 요청
	/// </summary>
	public void MatchDominionListCallback(WWWProxy rwwwData)
	{
		NGUIWaitScreen.End();

		if (rwwwData.error != null)
		{
			DataManager.DebugLog("<color=red>MatchDominionListCallback : Cannot Connect to Server</color>");
		}
		else if (rwwwData.isDone == true)
		{
			DataManager.DebugLog("MatchDominionListCallback : " + rwwwData.text);
			
			SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(rwwwData.text);
			int resultValue = int.Parse( node["result"]);
			DataManager.DebugLog("nValue : " + resultValue);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultValue;
			
			if (errorType == E_ERROR_TYPE.SUCCESS) 
			{
				var lootingList = new List<stDominionInfo>();

				var jsonArray = (SimpleJSON.JSONArray)node["data"];
				for (int i=0; i<jsonArray.Count; i++) {
					var jsonNode = jsonArray[i];

					// Each field keeps its default when its key is missing from the entry.
					var toTarget = new stDominionInfo();

					 if (jsonNode["_id"] != null) {
						 toTarget.uidDominion = (string)jsonNode["_id"];
					}

					if (jsonNode["dominionIndex"] != null) {
						toTarget.nDominionIndex = jsonNode["dominionIndex"].AsInt;
					}

					if (jsonNode["account"] != null) {
						toTarget.playerAccount = (string)jsonNode["account"];
					}

					if (jsonNode["nickname"] != null) {
						toTarget.playerNickName = (string)jsonNode["nickname"];
					}

					if (jsonNode["nTaxSum"] != null) {
						toTarget.nTaxSum = jsonNode["nTaxSum"].AsInt;
					}

					if (jsonNode["nDefenceCount"] != null) {
						toTarget.nTotalDef = jsonNode["nDefenceCount"].AsInt;
					}

					if (jsonNode["accountLevel"] != null) {
						toTarget.accountLevel = jsonNode["accountLevel"].AsInt;
					}

					if (jsonNode["profileImgURL"] != null) {
						toTarget.profileImgURL = (string)jsonNode["profileImgURL"];
					}

					stDominionData dominionData;
					// strState is filled only when static dominion data exists for the index; the
					// stage name is looked up using the current character's nation.
					if (DataManager.GetDominionData(toTarget.nDominionIndex, out dominionData))
					{
						toTarget.strState = DataManager.GetStageName(DataManager.CurrentCharacterData.strNation, 0, dominionData.episode, dominionData.stageNum);
					}

					lootingList.Add(toTarget);
				}

				// An empty result opens no popup and shows no message.
				if (lootingList.Count > 0) { 
					// 리스트 팝업창 생성.
					CreateDominionList();
					// The popup receives OnEnterDominion for choosing a target and
					// OnRefreshDominionList for fetching the list again.
					m_DominionList.SetLootingListInfo(gameObject, lootingList, OnEnterDominion, OnRefreshDominionList, NGUIDominionLootingList.EDominionListType.LOOTING);
				}
			}
			else 
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}
		
	//--------------------------------------------------------------
	/// <summary>
	/// 약탈을 시도
	/// </summary>
	public void OnEnterDominion(stDominionInfo target)
	{
		// 전쟁 티켓이 충분한지 확인
		if (DataManager.WarTicket[1] <= 0)
		{
			// failed
			var strTitle = DataManager.TEXT("Dominion Looting");
			var strReason = DataManager.TEXT("Not enough warticket.");
			NGUIMessageBox.CreateMessageBox(strTitle, strReason, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}

		// Index 1 of WarTicket is the slot that StartAttackDominionCallback refreshes from the
		// server. With no tickets left, the attack is refused before any request, and sTarget is
		// written only after this check passes.
		sTarget = target;
		
		// This wait screen stays up across both chained requests. It is closed in
		// StartAttackDominionCallback, or in AttackDominionInfoCallback on failure.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AttackDominionInfo(target.uidDominion, SelectDominionScene3D.dominionLandSelectedID, new DataManager.HttpCallback(AttackDominionInfoCallback));
	}

	//--------------------------------------------------------------
	private void AttackDominionInfoCallback(WWWProxy rwwwData)
	{
		if (rwwwData.error != null)
		{
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>SelectDominionInfoCallback : Cannot Connect to Server</color>");
		}
		else if (rwwwData.isDone == true)
		{
			DataManager.DebugLog("SelectDominionInfoCallback : " + rwwwData.text);

			SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(rwwwData.text);
			int resultValue = int.Parse( node["result"]);
			DataManager.DebugLog("nValue : " + resultValue);

			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultValue;

			if (errorType == E_ERROR_TYPE.SUCCESS) 
			{
				/*** 정보셋팅 ***/
				var jsonArray = (SimpleJSON.JSONArray)node["data"];
				// Only the first entry of data is read.
				var jsonNode = jsonArray[0];

				/********/
				GamePlayScene.missionType = 3;
				/********/

				DataManager.DominionTarget._id = (string)jsonNode["_id"];
				DataManager.DominionTarget.nLandIndex = int.Parse((string)jsonNode["dominionIndex"]);

				// Six barrack levels are always allocated. Levels beyond the response's array stay
				// 0, and extra response entries are ignored.
				DataManager.DominionTarget.barrackLevel = new int[6];
				DataManager.DominionTargetOccupied = jsonNode["occupied"].AsInt;

				DataManager.DominionTargetLand = jsonNode["targetLand"].AsInt;

				var jsonArray2 = (SimpleJSON.JSONArray)jsonNode["nBarrackLevel"];
				for (int i=0; i<DataManager.DominionTarget.barrackLevel.Length; i++) {
					if (i < jsonArray2.Count)
						DataManager.DominionTarget.barrackLevel[i] = int.Parse((string)jsonArray2[i]);
				}

				var jsonArray3 = (SimpleJSON.JSONArray)jsonNode["strAdjutantUID"];
				// One adjutant slot per response entry; null entries are skipped and keep the
				// default element.
				DataManager.DominionTargetAdjutants = new stAdjutant[jsonArray3.Count];
				for (int i=0; i<jsonArray3.Count; i++) {
					if (jsonArray3[i] == null)
						continue;
					
					var jsonNode2 = jsonArray3[i];
					DataManager.DominionTargetAdjutants[i] = new stAdjutant();
					if (jsonNode2["adjutantIndex"] != null) {
						DataManager.DominionTargetAdjutants[i].strDefaultKey = jsonNode2["adjutantIndex"].Value;
					}

					if (jsonNode2["level"] != null) {						
						DataManager.DominionTargetAdjutants[i].iLv = (ObscuredInt)(int.Parse((string)jsonNode2["level"]));
					}
				}

				// On success, control passes straight to the start-attack request without closing
				// the wait screen.
				MainController.dataMgr.SCV_StartAttackDominion(DataManager.DominionTarget._id, DataManager.SelectedBasicCharacter.uiBasicCharIndex, new DataManager.HttpCallback(StartAttackDominionCallback));
			}
			else 
			{
				NGUIWaitScreen.End();
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}
	
	//--------------------------------------------------------------
	public void StartAttackDominionCallback(WWWProxy rwwwData)
	{
		NGUIWaitScreen.End();

		if (rwwwData.error != null)
		{
			DataManager.DebugLog("<color=red>StartAttackDominionCallback : Cannot Connect to Server</color>");
		}
		else if (rwwwData.isDone == true)
		{
			DataManager.DebugLog("StartAttackDominionCallback : " + rwwwData.text);
			
			SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(rwwwData.text);
			int resultValue = int.Parse( node["result"]);
			DataManager.DebugLog("nValue : " + resultValue);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultValue;
			
			if (errorType == E_ERROR_TYPE.SUCCESS) 
			{
				stDominionData stDomnData;
				if (DataManager.GetDominionData(DataManager.DominionTarget.nLandIndex, out stDomnData) == false)
				{
					// Missing dominion data logs an error and stops; the wait screen is already
					// closed and no scene is pushed.
					DataManager.DebugLogError("Can't find Dominion : " + DataManager.DominionTarget.nLandIndex);
					return;
				}

				/*** 점령지 규칙 ***/
				DataManager.SelectedBasicCharacter = DataManager.GetSelectedChar(0);

				// Switches to the first selected character and reloads its data, then sets the
				// episode from the dominion's static data before the dialog scene opens.
				DataManager.GetBasicCharacter(DataManager.SelectedBasicCharacter.uiBasicCharIndex, out DataManager.CurrentCharacterData);
				DataManager.SetEpisode(DataManager.CurrentCharacterData.strNation, 0, stDomnData.episode);

				var jsonArray = (SimpleJSON.JSONNode)node["data"];
				int nTicket = 0;
				// Ticket count and refresh time are updated only when both keys are present.
				if (jsonArray["ticketPlay"] != null && jsonArray["ticketTime"] != null) {
					nTicket = int.Parse((string)jsonArray["ticketPlay"]);
					DateTime updateTime = DateTime.Parse((string)jsonArray["ticketTime"]);

					DataManager.WarTicket[1] = nTicket;
					DataManager.WarTicketUpdate[1] = updateTime;
				}
				/*****************/

				PushScene(E_SCENE.eSCENE_DIALOG, stDomnData.stageNum);
			}
			else 
			{
				// EventDelegate names OnRefreshDominionList as a string, so renaming that method
				// breaks the list refresh after this error box.
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType, new EventDelegate(this, "OnRefreshDominionList"));
			}
		}
	}

	/// <summary>
	/// 약탈 목록을 다시 요청..
	/// </summary>
	public void OnRefreshDominionList() {
		// Same request as OnClickMatch; MatchDominionListCallback refills the existing popup when
		// the response has entries.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_MatchDominionListByLand(SelectDominionScene3D.dominionLandSelectedID, new DataManager.HttpCallback(MatchDominionListCallback));
	}
}
