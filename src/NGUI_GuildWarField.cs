/*
 * Shows the matched enemy guild's members as clickable units on a war field, pages through them,
 * and starts a guild war battle against the one picked. Start loads two prefabs and then calls
 * LoadOtherGuildMember. Its reply fills arFieldData, places the first page of units into the fixed
 * slot objects and builds one page button per page. OnPageBtnCallback rebuilds the slots for a
 * chosen page from the same arFieldData. Clicking a unit goes through OnBattleMessage to a yes/no
 * box, then OnLoadBattleScene requests the battle and OnBattleCallback stores both sides in
 * GuildWarBattle before GoBattleScene switches scene.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using SimpleJSON;

public class NGUI_GuildWarField : UIController
{
	/// <summary>
	/// Scene references grouped for the inspector; uiRoot is the parent for the progress popup and
	/// bottomGrid holds the page buttons.
	/// </summary>
	[Serializable]
	public class NGUIWidget
	{
		public GameObject uiRoot;
		
		public UILabel joinableLabel;
		public UIGrid bottomGrid;
	}
	
	
	public NGUIWidget m_NGUI;

	/// <summary>
	/// Escape closes the top popup on this stack before it ever leaves the scene.
	/// </summary>
	private Stack<TKPopup> m_popups = new Stack<TKPopup>();
	
	/// <summary>
	/// Fixed slot objects: their count is the page size, and each one is repositioned from the
	/// field table whenever a unit is placed in it.
	/// </summary>
	public GameObject[] goGuildWarFieldSlot;
	/// <summary>
	/// Unit components currently shown, indexed by slot; sized once when the match reply arrives
	/// and reused by every page change.
	/// </summary>
	private NGUIGuildWarFieldUnit[] arUnitScript;
	private ArrayList arSlotData = new ArrayList();
	/// <summary>
	/// Every enemy member from the match reply, in reply order; each page is a window of slot-count
	/// entries into this list.
	/// </summary>
	private ArrayList arFieldData = new ArrayList();
	
	private GameObject oPGuildField;
	
	/// <summary>
	/// Page buttons in page order, so a button's position in this list equals its page index.
	/// </summary>
	ArrayList arPageList = new ArrayList();

	private GameObject pGuildWarProgress;
	private int totalJoin = 0;
	private int joinCount = 0;
	// The matched guild, as the match reply names it; the progress popup shows it as the enemy.
	private stSimpleGuildInfo matchGuildInfo;

	public override void Awake()
	{
		ePopReturnScene = E_SCENE.eSCENE_GUILDWARFIELD;
		
		InitLocalize();
	}

	// Use this for initialization
	void Start ()
	{
		if(NGUITopContainer.ms_cInstance != null)
		{
			NGUITopContainer.ms_cInstance.SetMode(NGUITopContainer.EMode.GUILD_WAR_FIELD);
			NGUITopContainer.ms_cInstance.onClickHome = delegate()
			{
				
			};
		}

		if(pGuildWarProgress == null)
		{
			pGuildWarProgress = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_GuildWarProgressPopup");
		}
		// Join limit from the ETC table; the label shows it as both the remaining and the total
		// count.
		totalJoin = DataManager.GetETC("CorpsWar", "MaxPlay");
		m_NGUI.joinableLabel.text = string.Format(DataManager.TEXT("Remian Join Count {0}/{1}"), totalJoin, totalJoin);

		if(oPGuildField == null)
		{
			oPGuildField = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_GuildWarFieldUnit");
		}
		
		// The match request starts only after both prefabs are loaded, because the reply handler
		// instantiates the unit prefab.
		LoadOtherGuildMember();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Escape is ignored while the wait screen is up, so no back navigation happens during a
		// pending request.
		if(NGUIWaitScreen.IsWait() == false)
		{
			if( Input.GetKeyDown(KeyCode.Escape) )
			{
				if(m_popups.Count > 0)
				{
					OnPopupClose();
				}
				else
				{
					OnClickBackButton(null);
				}
			}
		}
	}

	private void LoadOtherGuildMember()
	{
		// The wait screen stays up until OnLoadOtherGuildMemberCompleted ends it, which that
		// handler does first on every path.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_CorpsWarBattleMatchInfo(new DataManager.HttpCallback(OnLoadOtherGuildMemberCompleted));
	}

	private void OnLoadOtherGuildMemberCompleted(WWWProxy resp)
	{
		NGUIWaitScreen.End();
		
		if(resp.error != null)
		{
			DataManager.DebugLog("<color=red>OnLoadOtherGuildMemberCompleted : Cannot Connect to Server</color>");
			return;
		}
		else if(resp.isDone == true)
		{
			DataManager.DebugLog("OnLoadOtherGuildMemberCompleted : " + resp.text);
			JSONNode node = JSON.Parse(resp.text);
	
			int result = int.Parse((string)node["result"]);
			DataManager.DebugLog("nValue : " + result);
			E_ERROR_TYPE nError = (E_ERROR_TYPE)result;
			
			// Only SUCCESS builds the field; any other result code leaves it empty and shows no
			// message.
			if( nError == E_ERROR_TYPE.SUCCESS )
			{
				JSONNode matchCorps = node["matchCorps"];
				if(matchCorps != null)
				{
					matchGuildInfo.sGuildName = (string)matchCorps["corpsName"];
					matchGuildInfo.nGuildIndex = matchCorps["seqUid"].AsInt;
					JSONArray platoons = (JSONArray)matchCorps["MySquad"];
					for (int i = 0; i < platoons.Count; i++ )
					{
						JSONNode _node = platoons[i];
						GuildWarFieldUnitData unit = new GuildWarFieldUnitData();
						
						unit._sPid = (string)_node["pid"];
						unit._sNickname =  (string)_node["Nick"];
						unit._curHp = _node["sumHP"].AsInt;
						unit._maxHp = _node["sumHP_MAX"].AsInt;

						int nAtt = _node["sumATT"].AsInt;
						int nDef = _node["sumDEF"].AsInt;
						int nHp = _node["sumHP"].AsInt;
						// Battle power = attack + floor(defence × 1.3) + floor(current HP / 40);
						// for example 100 attack, 50 defence and 1000 HP give 100 + 65 + 25 = 190.
						// Because it uses current HP, a worn-down member scores lower, and
						// OnBattleMessage refuses members at 0 or below.
						int nPower = nAtt + Mathf.FloorToInt(nDef * 1.3f) + Mathf.FloorToInt(nHp / 40f);
						unit.battlePower = nPower;

						arFieldData.Add(unit);
					}
					
					if(goGuildWarFieldSlot != null)
					{
						arUnitScript = new NGUIGuildWarFieldUnit[goGuildWarFieldSlot.Length];
					
						for(int i=0; i<goGuildWarFieldSlot.Length; ++i)
						{
							// Slots past the member count stay empty and their arUnitScript
							// entries stay null.
							if( i >= arFieldData.Count)
							{
								break;
							}
							
							GameObject newUnit = NGUITools.AddChild(goGuildWarFieldSlot[i], oPGuildField);
							NGUIGuildWarFieldUnit slot = newUnit.GetComponent<NGUIGuildWarFieldUnit>();
							
							GuildWarFieldUnitData temp =  (GuildWarFieldUnitData)arFieldData[i];
							slot.Init(temp, true);
							slot._onClick = OnBattleMessage;
							
							arUnitScript[i] = slot;
							
							GuildWarFieldData data;
							// Slot positions come from the field table keyed by member index + 1,
							// so the first page uses keys 1 up to the slot count.
							DataManager._tableTableGuildWarFieldData.TryGetValue(i+1, out data);
							goGuildWarFieldSlot[i].transform.localPosition = new Vector3(data.posX, data.posY, 0);
						
						}
					}

					// Last page index: 10 members in 5 slots gives 1, and the loop below then
					// makes 2 buttons (0..1); 4 members give 0 and no buttons.
					int totalPage = (arFieldData.Count - 1) / goGuildWarFieldSlot.Length;

					if(totalPage > 0)
					{
						// With a single page no buttons are made and the page callback is never
						// reached.
						GameObject oPageButtonPrefap = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_PageButton");
						if(oPageButtonPrefap != null)
						{
							for(int i = 0; i <= totalPage; ++i)
							{
								GameObject oPage = NGUITools.AddChild(m_NGUI.bottomGrid.gameObject, oPageButtonPrefap);
								NGUI_PageButton pageBtn = oPage.GetComponent<NGUI_PageButton>();
								pageBtn.Init(i, OnPageBtnCallback);

								// Only page 0's button starts active, matching the units placed
								// above.
								pageBtn.SetActive((i == 0) && true);
								arPageList.Add(pageBtn);
							}
						}
						m_NGUI.bottomGrid.Reposition();
					}
				}
			}
		}
	}

	/// <summary>
	/// Marks the chosen button active, removes the units now shown, then fills the slots from
	/// member slotCount × page onward.
	/// </summary>
	void OnPageBtnCallback(int page)
	{
		DataManager.DebugLog("page index : " + page.ToString());

		for(int i = 0; i < arPageList.Count; ++i)
		{
			NGUI_PageButton pageBtn = (NGUI_PageButton)arPageList[i];

			if(page == i)
			{
				pageBtn.SetActive(true);
			}
			else
			{
				pageBtn.SetActive(false);
			}
		}

		for(int i = 0; i < arUnitScript.Length; ++i)
		{
			if(arUnitScript[i] != null)
			{
				// DestroyImmediate removes the old unit at once, before AddChild puts the new one
				// under the same slot.
				DestroyImmediate(arUnitScript[i].gameObject);
			}			
		}
		
		for(int i=0; i<goGuildWarFieldSlot.Length; ++i)
		{
			// Stops when the page runs out of members: with 5 slots, 12 members and page 2, 12 −
			// 10 = 2, so slots 0 and 1 get members 10 and 11 and use table keys 11 and 12.
			if( i >= arFieldData.Count - (goGuildWarFieldSlot.Length * page))
			{
				break;
			}
			
			GameObject newUnit = NGUITools.AddChild(goGuildWarFieldSlot[i], oPGuildField);
			NGUIGuildWarFieldUnit slot = newUnit.GetComponent<NGUIGuildWarFieldUnit>();
			
			GuildWarFieldUnitData temp =  (GuildWarFieldUnitData)arFieldData[goGuildWarFieldSlot.Length * page + i];
			slot.Init(temp, true);
			slot._onClick = OnBattleMessage;
			
			arUnitScript[i] = slot;
			
			GuildWarFieldData data;
			DataManager._tableTableGuildWarFieldData.TryGetValue(goGuildWarFieldSlot.Length * page + i + 1, out data);
			goGuildWarFieldSlot[i].transform.localPosition = new Vector3(data.posX, data.posY, 0);
		}
	}

	public void OnBattleMessage(GuildWarFieldUnitData data)
	{
		string strTitle = string.Empty;
		string strText = string.Empty;
		
		// A zero or negative battle power only shows a confirm box; no battle request is made.
		if (data.battlePower <= 0)
		{
			strText = "상대가 이미 전투력을 상실했습니다.";
				
			NGUIMessageBox.CreateMessageBox(
				strTitle,
				strText,
				NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM,
				false,
				null
				);
			return;
		}

		strText = string.Format(DataManager.TEXT("Do you want to fight with {0}?"), data._sNickname);

		NGUIMessageBox mbox = NGUIMessageBox.CreateMessageBox(
			strTitle,
			strText,
			NGUIMessageBox.EMessageBoxType.eMBT_YESNO,
			false,
			null
			);
		
		// The battle request is sent only from the registered box event, with the pid captured
		// from this click.
		mbox.registerEvent(new EventDelegate(delegate()
		{
			OnLoadBattleScene(data._sPid);
		}));
	}

	public void OnLoadBattleScene(string vsPid)
	{
		DataManager.DebugLog("vsPid" + vsPid);
		NGUIWaitScreen.Begin(true);
		// The wait screen is ended at the top of OnBattleCallback.
		MainController.dataMgr.SCV_StartCorpsLandBattle(vsPid, new DataManager.HttpCallback(OnBattleCallback));
	}

	protected void OnBattleCallback(WWWProxy resp)
	{
		NGUIWaitScreen.End();
		
		if(resp.error != null)
		{
			DataManager.DebugLog("<color=red>OnBattleCallback : Cannot Connect to Server</color>");
			return;
		}
		else if(resp.isDone == true)
		{
			DataManager.DebugLog("OnBattleCallback : " + resp.text);
			JSONNode node = JSON.Parse(resp.text);
			
			int result = int.Parse((string)node["result"]);
			DataManager.DebugLog("nValue : " + result);
			E_ERROR_TYPE nError = (E_ERROR_TYPE)result;
			
			if( nError == E_ERROR_TYPE.SUCCESS )
			{
				JSONNode battle = node["battle"];
				string myPid = string.Empty;
				string vsPid = string.Empty;

				if(battle["pid"] != null)
				{
					myPid = (string)battle["pid"];
				}
				
				if(battle["vsPid"] != null)
				{
					vsPid = (string)battle["vsPid"];
				}
				
				GuildWarUserInfo mine = new GuildWarUserInfo();
				GuildWarUserInfo enemy = new GuildWarUserInfo();
				
				// The own side is parsed from myPlatoon but named with the local user's nickname;
				// the enemy takes its name from otherPlatoon's nickname field.
				if(node["myPlatoon"] != null)
				{
					JSONNode myPlatoon = node["myPlatoon"];
					if(myPlatoon != null)
					{
						mine.Parse(myPlatoon);
					}

					mine.Nick = DataManager.myUserData.m_sUserNicname;
					GuildWarBattle.UserInfo = mine;
				}				

				if(node["otherPlatoon"] != null)
				{
					JSONNode bottomPlatoon = node["otherPlatoon"];
					if(bottomPlatoon != null)
					{
						enemy.Parse(bottomPlatoon);
					}
					enemy.Nick = (string)bottomPlatoon["nickname"];
					GuildWarBattle.EnemyInfo = enemy;
				}

				// Both sides are assigned again here, so a reply missing either platoon still
				// leaves a fresh, unparsed GuildWarUserInfo for that side.
				GuildWarBattle.UserInfo = mine;
				GuildWarBattle.EnemyInfo = enemy;

				GoBattleScene();
			}
			else
			{
				// Result codes other than SUCCESS are shown to the user through the network error
				// box.
				NGUIMessageBox.CreateMessageBoxForNetworkError(nError);
			}
		}
	}

	void SetDummy()
	{
		GuildWarUserInfo mine = new GuildWarUserInfo();
		GuildWarUserInfo rival = new GuildWarUserInfo();
		
		mine.sGuildMark = DataManager.g_GuildData.emblem;
		mine.Nick = DataManager.g_GuildData.guildName;
		mine.troops = new Dictionary<int, GuildWarTroopsInfo>();

		GuildWarTroopsInfo _mine1 = new GuildWarTroopsInfo();
		_mine1.sClass = "A";
		_mine1.iTribe = 0;
		stGuildWarAdjutant[] _mineAds = new stGuildWarAdjutant[1];

		stGuildWarAdjutant f = new stGuildWarAdjutant();
		f.nNo = DataManager.Instance.myDeck[0].listIndex;
		f.nAtt = 100;
		f.nDef = 50;
		f.nHP = 1000;
		f.nMaxHP = 1000;
		f.nIndex = DataManager.Instance.myDeck[0].listIndex;
		
		_mine1.adjs = DataManager.Instance.myDeck;

		stAdjutant fff = (stAdjutant)DataManager.myUserData.adjList[0];
		stGuildWarAdjutant f2 = new stGuildWarAdjutant();
		f2.nNo = fff.iLv;
		f2.nAtt = (int)fff.iTotalATK;
		f2.nDef = (int)fff.iTotalDEF;
		f2.nHP = 10000;
		f2.nMaxHP = 10000;
		f2.nIndex = fff.listIndex;
		
		_mineAds[0] = f2;

		_mine1.arAdjs = _mineAds;
		
		mine.troops.Add(0, _mine1);


		rival = mine;
		GuildWarBattle.UserInfo = mine;
		GuildWarBattle.EnemyInfo = rival;

		
		GoBattleScene();
	}

	/// <summary>
	/// Plays the battle sound, vibrates when the vibration option is 0, and sets the guild war game
	/// mode before switching to the dialog scene.
	/// </summary>
	public void GoBattleScene()
	{
		MainController.soundMgr.PlaySoundInResource("FX/UI/Dominion_Battle");
		if( DataManager.DB_Option.nVibration == 0 ) 
		{
			Handheld.Vibrate();
		}
		GamePlayScene.nGameMode = GamePlayScene.GAMEMODE_GUILD_WAR;
		NextScene( E_SCENE.eSCENE_DIALOG, 0);
	}

	public void OnClickBackButton(GameObject obj)
	{
		// Goes to the lobby when there is no current scene object or it declines to return to a
		// previous scene.
		if( !MainController.Instance.uiCurrentScene || !MainController.Instance.uiCurrentScene.ReturnPrevScene() )
		{
			NextScene(E_SCENE.eSCENE_LOBBY, 0);
		}
	}	

	public void OnClickGuildWarProgress(GameObject obj)
	{
		DataManager.DebugLog("OnClickGuildWarProgress");

		// Own guild comes from the global guild data and the enemy from the last match reply;
		// before that reply arrives matchGuildInfo holds its default values.
		stSimpleGuildInfo myGuildInfo = new stSimpleGuildInfo();
		myGuildInfo.sGuildName = DataManager.g_GuildData.guildName;
		myGuildInfo.nGuildIndex = DataManager.g_GuildData.seqUid;

		stSimpleGuildInfo enemyGuildInfo = new stSimpleGuildInfo();
		enemyGuildInfo.sGuildName = matchGuildInfo.sGuildName;
		enemyGuildInfo.nGuildIndex = matchGuildInfo.nGuildIndex;

		// Each click instantiates a new progress popup under uiRoot.
		NGUI_GuildWarProgress ngui = NGUITools.AddChild(m_NGUI.uiRoot, pGuildWarProgress).GetComponent<NGUI_GuildWarProgress>();
		ngui.Init(myGuildInfo, enemyGuildInfo);		
	}

	private void OnPopupClose()
	{
		// Pops and destroys one popup per Escape press; a null entry is still popped.
		if(m_popups.Count > 0)
		{
			TKPopup _popup = m_popups.Pop();
			if(_popup != null )
			{
				GameObject.Destroy( _popup.gameObject );
			}
		}
	}
}
