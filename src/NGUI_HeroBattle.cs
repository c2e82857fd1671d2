/*
 * Runs the hero gate screen. On start it reads entry limits and the purchase cost table from
 * DataManager, highlights today's weekday, picks the season toggle from the server gate type, and
 * rebuilds one slot record per gate entry before asking the server for the gate list. The list
 * reply fills the ticket counts and each adjutant's count; ListMake then draws the slots of the
 * current difficulty, and CheckTutorial may begin tutorial 19. Starting a battle opens an
 * NGUIStageStart popup that hides m_UIRoot, and StartHerosBattle's reply loads the chosen gate and
 * changes scene. Escape closes the stage popup first, then the collection popup, and only then
 * goes back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class NGUI_HeroBattle : UIController
{
	private NGUIStageStart m_StageStart;
	public UIButton EasyBtn;
	public UIButton NormalBtn;
	public UILabel _EnterCount;
	public UILabel _EnterCountLabel;	
	public GameObject SlotPrefab;
	public GameObject CollectPrefab;
	public GameObject StagePopUpPrefab;
	public UITexture ItemTexture_B;
	public UITexture ItemTexture_C;
	public UITexture ItemTexture_R;
	public UIRoot m_UIRoot;
	/// <summary>
	/// Ticket count from the reply's "ticket" field; GetStartCheck refuses entry at zero or below.
	/// </summary>
	private int m_EnterCountValue;
	/// <summary>
	/// Base number of entries per day; with the additional count added it gives
	/// m_EnterMaxCountValue.
	/// </summary>
	private int m_EnterGetCountValue;
	private int m_EnterMaxCountValue;
	/// <summary>
	/// Holds the reply's "ticketPlay" value, which is subtracted from m_EnterBuyCount to index the
	/// purchase cost table.
	/// </summary>
	private int m_EnterItemCountValue;
	private int m_EnterBuyCount;
	private NGUIHeroBattleCollect m_Collect;
	public List<HeroBattleSlot> m_HeroBattleSlotList = new List<HeroBattleSlot>();
	/// <summary>
	/// The four seven-element arrays are indexed together; m_SelectDay and m_SelectDayOn run from
	/// Monday at 0 to Sunday at 6.
	/// </summary>
	public UITexture[] m_Slot_Table = new UITexture[7];
	public UITexture[] m_Contents_Table = new UITexture[7];
	public UITexture[] m_SelectDay = new UITexture[7];
	public UITexture[] m_SelectDayOn = new UITexture[7];
	public string m_strTextureName = string.Empty;
	/// <summary>
	/// Holds "Easy", "Intermediate" or "Hard" and is compared against each slot's m_Type in
	/// ListMake.
	/// </summary>
	private string m_strCurrentHerosGate = string.Empty;
	private int[] m_EnterBuyCountTable;
	public GameObject m_InventoryPrefab;
	
    public override void Awake()
    {
        // DontRequireReceiver keeps the broadcast from logging errors when no child handles
        // OnLocalize.
        base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }
	
	void OnEnable()
	{
		if(TutorialUIManager.Instance!=null)
		{
			// Lets the tutorial manager reach this screen only while it is enabled; OnDisable
			// clears the link.
			TutorialUIManager.Instance.heroBattle = this;
		}
	}
	
	void OnDisable()
	{
		if(TutorialUIManager.Instance!=null)
		{
			TutorialUIManager.Instance.heroBattle = null;
		}
	}

	void Start()
    {
		if (NGUITopContainer.ms_cInstance != null)
		{
			NGUITopContainer.ms_cInstance.SetMode(NGUITopContainer.EMode.HEROSGATE);
		}
		// The array must be sized before the ref overload fills it, so these two calls keep this
		// order.
		m_EnterBuyCountTable = new int[DataManager.GetETC("HerosGate", "HerosGateAdditionalOpportunity")];
		DataManager.GetETC("HerosGate", "AdditionalOpportunityCost", ref m_EnterBuyCountTable);
		m_EnterGetCountValue = DataManager.GetETC("HerosGate", "HerosGateOpportunity");
		// For example, 3 base entries plus 2 additional ones give a maximum of 5 plays.
		m_EnterMaxCountValue = m_EnterGetCountValue + DataManager.GetETC("HerosGate", "HerosGateAdditionalOpportunity");	
		int NormalDayIndex = 0;
		// DayOfWeek gives the English day name whatever the current culture, so one of these
		// names always matches.
		string a = DateTime.Now.DayOfWeek.ToString();		
		if (a == "Monday") { NormalDayIndex = 0; }
        if (a == "Tuesday") { NormalDayIndex = 1; }
        if (a == "Wednesday") { NormalDayIndex = 2; }
        if (a == "Thursday") { NormalDayIndex = 3; }
        if (a == "Friday") { NormalDayIndex = 4; }
        if (a == "Saturday") { NormalDayIndex = 5; }
        if (a == "Sunday") { NormalDayIndex = 6; }		
		// Exactly one day shows its highlighted image; the other six show the plain one.
		for(int i = 0; i < m_SelectDay.Length ; ++i)
		{
			if(i == NormalDayIndex)
			{
				NGUITools.SetActive(m_SelectDayOn[i].gameObject,true);
				NGUITools.SetActive(m_SelectDay[i].gameObject, false);
			}
			else
			{
				NGUITools.SetActive(m_SelectDayOn[i].gameObject,false);
				NGUITools.SetActive(m_SelectDay[i].gameObject, true);
			}
		}	
		// Gate type 1 selects the Normal season toggle; any other value selects Easy.
		if (DataManager.m_serverGateType == 1 )
		{
			NormalBtn.GetComponent<UIToggle>().value = true;
		}
		else
		{
			EasyBtn.GetComponent<UIToggle>().value = true;
		}
		HeroBattleList();
	}
	
	public void HeroBattleList()
	{
		// Each reload returns to the Easy tab, and the slot list is rebuilt from the season's gate
		// data before the request, so the reply can mark counts on these slots.
		m_strCurrentHerosGate = "Easy";
		m_HeroBattleSlotList.Clear();
		List<stHerosGate> HGateList;
		if (DataManager.m_serverGateType == 1)
		{
			HGateList = DataManager.m_HGateNormal;
		}
		else
		{
			HGateList = DataManager.m_HGateEasy;
		}
		for (int i = 0; i < HGateList.Count; ++i)
		{
			HeroBattleSlot slot = new HeroBattleSlot();
			slot.m_HerosGate = HGateList[i];
			m_HeroBattleSlotList.Add(slot);
		}
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqHerosBattleList(HerosBattleListCallback);
	}
	  
	public void HerosBattleListCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		// On a connection error the retry box reissues the same request with this callback, and
		// the method returns before anything is redrawn.
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>HerosBattleListCallback : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate( () => { MainController.dataMgr.SCV_ReqHerosBattleList(HerosBattleListCallback); }));
			return;
		}
		// When the reply is not done or the result is not success, ListMake and CheckTutorial
		// still run with the counts already held.
		if (proxy.isDone)
		{
			DataManager.DebugLog("HerosBattleListCallback : " + proxy.text);
			JSONNode src = JSON.Parse(proxy.text);
    
			// int.Parse throws if "result" is missing or not numeric.
			int nValue = int.Parse((string)src["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;
			if (eError == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode HerosGateInfo = src["HerosGateInfo"];
				// 히어로즈 게이트 타임의 정보를 가져온다.
				m_EnterCountValue = HerosGateInfo["ticket"].AsInt;
				m_EnterItemCountValue = HerosGateInfo["ticketPlay"].AsInt;
				m_EnterBuyCount = HerosGateInfo["playCount"].AsInt;
				
                // soulInfo is an array of arrays; every inner entry whose adjutantIndex equals a
                // slot's hero writes its count onto that slot, so a hero used in several gate
                // entries gets the count on each of them.
                JSONArray soulInfo = (JSONArray)HerosGateInfo["soulInfo"];
				for (int i = 0; i < soulInfo.Count; ++i)
                {
                    JSONArray Stage_Num = (JSONArray)soulInfo[i];
                    if (Stage_Num != null)
                    {
						for (int j = 0; j < Stage_Num.Count; ++j)
                        {
							foreach (HeroBattleSlot heroslot in m_HeroBattleSlotList)
							{
								JSONNode InfoData = Stage_Num[j];
								// Entries without adjutantIndex are skipped for every slot.
								if (InfoData["adjutantIndex"] == null)
									continue;
								
								if (heroslot.m_HerosGate.m_Hero.Equals((string)InfoData["adjutantIndex"]))
								{
									heroslot.m_AdjutantNewFlag = InfoData["count"].AsInt;
								}
							}
						}
				
					}
				}				
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eError);
			}
		}
		
		ListMake();
		CheckTutorial();
	}

	void ListMake()
	{
		// All three tab textures are dimmed to 0.7 first, so only the current tab is raised back
		// to full brightness below.
		PageBtnUnActive(ItemTexture_C, 0.7f,0.7f);
		PageBtnUnActive(ItemTexture_B, 0.7f,0.7f);
		PageBtnUnActive(ItemTexture_R, 0.7f,0.7f);
		
		int Index = 0;
		if(m_strCurrentHerosGate == "Easy")
		{
			m_strTextureName = "ItemPanel_C_Frame";
			PageBtnUnActive(ItemTexture_C, 1,1);	
		}
		if(m_strCurrentHerosGate == "Intermediate")
		{
			m_strTextureName = "ItemPanel_B_Frame";
			PageBtnUnActive(ItemTexture_B, 1,1);
		}
		if(m_strCurrentHerosGate == "Hard")
		{
			m_strTextureName = "ItemPanel_R_Frame";
			PageBtnUnActive(ItemTexture_R, 1,1);				
		}
		// Old slot objects must be gone before new ones are added to the same cells.
		SlotRemove();		
		foreach(HeroBattleSlot slot in m_HeroBattleSlotList)
		{
			if (slot.m_HerosGate.m_Type == m_strCurrentHerosGate)
			{
				GameObject sta = NGUITools.AddChild(m_Slot_Table[Index].gameObject, SlotPrefab);				
				NGUIAdjutantSlot cha = sta.GetComponent<NGUIAdjutantSlot>();
				stAdjutantData st;
				// When no adjutant data is found, the slot keeps its prefab defaults.
				if(DataManager.GetAdjutantData(slot.m_HerosGate.m_Hero, out st))
					cha.SetAdjutantData(st);				
				++Index;
			}
		}
		
		// Every content cell gets the same frame texture chosen for the tab.
		for(int i = 0; i < m_Contents_Table.Length; ++i)
		{
			m_Contents_Table[i].mainTexture = MainController.dataMgr.LoadItemImages(m_strTextureName);
		}
		
		// Shows tickets over the base entry count, not over m_EnterMaxCountValue.
		_EnterCount.text = 		DataManager.TEXT("HeroBattleEnterCount")
									+ " : " + m_EnterCountValue.ToString() 
									+ " / " 
									+ m_EnterGetCountValue.ToString();
	}
	
	void SlotRemove()
	{	
		// Removes the first NGUIAdjutantSlot under each cell; DestroyImmediate makes the removal
		// take effect before ListMake adds new children in the same frame.
		foreach(UITexture Box_tex in m_Slot_Table)
        {
			if(Box_tex.GetComponentInChildren<NGUIAdjutantSlot>() != null)
			{
				NGUIAdjutantSlot Remove = Box_tex.GetComponentInChildren<NGUIAdjutantSlot>();
				DestroyImmediate(Remove.gameObject);
			}
		}		
	}
	
	void Update()
	{
        // Escape is ignored while the wait screen or an overlap scene is up, and also during a
        // tutorial.
        if (!NGUIWaitScreen.IsWait() && m_Overlap == null && Input.GetKeyDown(KeyCode.Escape))
        {
			if (Singleton<TutorialUIManager>.Instance.IsTutorial())
				return;
            if (m_StageStart != null)
            {
				NGUITools.SetActive(m_UIRoot.gameObject, true);
                DestroyImmediate(m_StageStart.gameObject);
                m_StageStart = null;
            }
            else if (m_Collect != null)
            {
				NGUITools.SetActive(m_UIRoot.gameObject, true);
				DestroyImmediate(m_Collect.gameObject);
                m_Collect = null;
            }
            else
            {
                OnClickBackButton(null);
            }
        }
	}
	
	public void OnClickEasyBtn()
	{
		m_strCurrentHerosGate = "Easy";	
		ListMake();
	}
	
	public void OnClickNormalBtn() 
	{
		m_strCurrentHerosGate = "Intermediate";
		ListMake();		
	}
	
	public void OnClickHardBtn()
	{
		m_strCurrentHerosGate = "Hard";	
		ListMake();
	}
	
	public void OnClickBattleStartBtn()
	{
		StageStart();
	}	
	
	/// <summary>
	/// Returns true only when the play count is below the maximum and at least one ticket remains;
	/// otherwise it shows a message box and returns false.
	/// </summary>
	public bool GetStartCheck()
	{
		//가능횟수
		if(m_EnterMaxCountValue <= m_EnterBuyCount)
		{
			string caption		= DataManager.TEXT("Notice_title");
			string description	= DataManager.TEXT("HeroBattleEnterLimit");
			NGUIMessageBox.CreateMessageBox(caption, description, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
			return false;
		}
		
		//입장권
		if(m_EnterCountValue<=0)
		{
			string caption = DataManager.TEXT("Notice_title");
			int nAddMaxCount = DataManager.GetETC("HerosGate", "HerosGateAdditionalOpportunity");
			// For example, with 2 additional entries, 1 play bought and 0 ticket plays, AddCount
			// is 2 - 1 = 1 and tableindex is 1.
			int AddCount = nAddMaxCount - (m_EnterBuyCount - m_EnterItemCountValue);
			
			Debug.Log( nAddMaxCount.ToString() + m_EnterBuyCount.ToString() + m_EnterItemCountValue.ToString() );		
			// A negative or zero difference is clamped to index 0.
			int tableindex = (m_EnterBuyCount - m_EnterItemCountValue <= 0) ? 0 : m_EnterBuyCount - m_EnterItemCountValue ;			//테이블 인덱스체크
			string description = string.Format(DataManager.TEXT("HeroBattleEnterRuby"), m_EnterBuyCountTable[tableindex].ToString(), AddCount, DataManager.GetETC("HerosGate", "HerosGateAdditionalOpportunity"));
			NGUIMessageBox msgbox = NGUIMessageBox.CreateMessageBox(caption, description, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
			// Choosing Yes runs the stage popup's start check again through StageGameStart.
			msgbox.registerEvent(new EventDelegate( () => { StageGameStart(); }));
			return false;
		}
		return true;
	}
	
	//입장권이 없을시 진입 체크
	public void StageGameStart()
	{
		// Does nothing once the stage popup is closed.
		if (m_StageStart != null)
		{
			m_StageStart.GameStartCheck();
		}
	}
	
    public void StageStart()
    {
        stStage Stage = new stStage();
        // The popup gets an empty stStage, this screen as owner, and panel depth 11, and m_UIRoot
        // stays hidden until StageStartClose or Escape shows it.
        m_StageStart = NGUITools.AddChild(gameObject, StagePopUpPrefab).GetComponent<NGUIStageStart>();
		m_StageStart.SetMode(true, this);
        m_StageStart.gameObject.GetComponentInChildren<UIPanel>().depth = 11;
		m_StageStart.SetInfo(Stage);
		NGUITools.SetActive(m_UIRoot.gameObject, false);
    }
	
	public void StageStartClose()
	{
		NGUITools.SetActive(m_UIRoot.gameObject, true);
	}
	
	public void StartHerosBattle()
	{
		NGUIWaitScreen.Begin(true);
		// The gate name is stored in DataManager before the request, so it is set even if the
		// request fails.
		DataManager.m_HeroBattleGate = m_strCurrentHerosGate;
		
		MainController.dataMgr.SCV_ReqHerosBattleStart( m_strCurrentHerosGate , HerosBattleStartCallback);
		//히어로게이트 입장

	}
	
	public void HerosBattleStartCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
        if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>HerosBattleStartCallback : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate( () => { MainController.dataMgr.SCV_ReqHerosBattleStart( m_strCurrentHerosGate , HerosBattleStartCallback); }));
			return;
		}
		
		if (proxy.isDone)
		{
			DataManager.DebugLog("HerosBattleStartCallback : " + proxy.text);
			JSONNode src = JSON.Parse(proxy.text);
    
			int nValue = int.Parse((string)src["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;
			if (eError == E_ERROR_TYPE.SUCCESS)
			{
				// Each cost and ticket field is copied only when the reply carries it; mapIndex
				// stays 0 unless HerosGateInfo is present.
				if (src["costInfo"] != null)
				{
					JSONNode costInfo = src["costInfo"];
					if (costInfo["count"] != null)
						DataManager.m_LocalUserData.m_Count = costInfo["count"].AsInt;
					if (costInfo["crystal"] != null)
						DataManager.m_LocalUserData.m_Crystal = costInfo["crystal"].AsInt;
				}

				int mapIndex = 0;
				if (src["HerosGateInfo"] != null)
				{
					JSONNode sub = src["HerosGateInfo"];
					if (sub["ticket"] != null)
						DataManager.m_Ticket = sub["ticket"].AsInt;
					if (sub["ticketPlay"] != null)
						DataManager.m_TicketPlay = sub["ticketPlay"].AsInt;
					if (sub["playCount"] != null)
						DataManager.m_PlayCount = sub["playCount"].AsInt;
					if (src["mapIndex"] != null)
						mapIndex = src["mapIndex"].AsInt;
				}

				// Built from DataManager.m_Ticket, because m_EnterCountValue is not updated by
				// this reply.
				_EnterCount.text = DataManager.TEXT("HeroBattleEnterCount") + " : " + DataManager.m_Ticket.ToString() + " / " + m_EnterGetCountValue.ToString();
				if (NGUITopContainer.ms_cInstance != null)
				{
					NGUITopContainer.ms_cInstance.Refresh();
				}
				int wave = 9;
				GamePlayScene.m_Wave = wave;
				// With wave 9 the stage index passed to NextScene is -9.
				int stage_index = -GamePlayScene.m_Wave;
				stHerosGate info;
				// An unknown gate or map index stops here with no scene change; the wait screen
				// has already ended.
				if (DataManager.GetHerosGate(m_strCurrentHerosGate, mapIndex, out info) == false)
				{
					DataManager.DebugLog("Can't Find Heros Gate : " + m_strCurrentHerosGate + " idx : " + mapIndex);
					return;
				}
				HerosGate.SetHerosGate(info);
				// The first selected character and its basic data are set before the scene change.
				DataManager.m_Character = DataManager.GetSelectedChar(0);
				DataManager.GetBasicCharacter(DataManager.m_Character.strKey, out DataManager.m_CurrentBasicChar);
				NextScene(E_SCENE.eSCENE_DIALOG, stage_index);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eError);
			}
		}
	}
	
	/// <summary>
	/// Static, so any screen can show it; the box has no close button and its third event slot runs
	/// onRetry.
	/// </summary>
	public static void RetryConnectMessageBox(EventDelegate onRetry)
	{
		string caption = DataManager.TEXT("Error");
		string desc = DataManager.TEXT("Disconnect server. retry connect.");
		NGUIMessageBox msgbox = NGUIMessageBox.CreateMessageBox(caption, desc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
		msgbox.EnableCloseButton(false);
		msgbox.waitTimeByMilliseconds = 60000;
		msgbox.registerEvent(null, null, onRetry);
	}

	public void OnClickCollectStateBtn()
	{
		NGUITools.SetActive(m_UIRoot.gameObject, false);
		m_Collect = NGUITools.AddChild(gameObject, CollectPrefab).GetComponent< NGUIHeroBattleCollect >();
		m_Collect.SetSlotList(m_HeroBattleSlotList);
	}
	
	public void HeroBattleCollertClose()
	{
		// Does nothing when the collection popup is already closed.
		if(m_Collect != null)
		{
			NGUITools.SetActive(m_UIRoot.gameObject, true);
			DestroyImmediate(m_Collect.gameObject);
			m_Collect = null;
			return;
		}
	}
	
	public void OnClickBackButton(GameObject _button)
    {
        // The parent controller gets the first chance to go back; only if it declines does the
        // lobby load.
        if(parentController != null && parentController.ReturnPrevScene())
        {
            return;
        }
        NextScene(E_SCENE.eSCENE_LOBBY);
    }
	
	/// <summary>
	/// Sets r, g and b all to the same value, so 0.7 dims the texture to grey and 1 restores it; a
	/// sets alpha.
	/// </summary>
	void PageBtnUnActive(UITexture Texture, float r,float a)
	{
		Color line = Texture.color;
		line.r = r;
		line.g = r;
		line.b = r;
		line.a = a;
		Texture.color = line;
	}


    void OnClickStageStartEquipSlot(stItem _item)
    {
        // While m_Overlap is set, Update ignores Escape; OnCloseInventory shows the stage popup
        // again.
        RunOverlapScene(m_InventoryPrefab, 9999);
        if (m_StageStart != null)
        {
            NGUITools.SetActive(m_StageStart.gameObject, false);
        }
    }

    protected void RunOverlapScene(GameObject obj, int nValue)
    {
		CharacterStatsObserver.iow.SetUIRootObject();
        m_Overlap = NGUITools.AddChild(gameObject, obj).GetComponent<UIController>();
        m_Overlap.parentController = this;
        m_Overlap.SetInfo(nValue);
    }

    public override bool ReturnPrevScene()
    {
        // Reports true whenever an overlap scene is held.
        if (m_Overlap != null)
        {
            return true;
        }
        return false;
    }

    void OnCloseInventory()
    {
        if (m_StageStart != null)
        {
            NGUITools.SetActive(m_StageStart.gameObject, true);
            m_StageStart.Refresh();
		}

        // The inventory is found by its instantiated clone name and destroyed.
        GameObject inventory = GameObject.Find("NGUI_Inventory(Clone)");
        if (inventory != null)
        {
            DestroyImmediate(inventory);
        }
    }
	
	public void OnClickHelpBtn()
	{
		GameObject prefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
		NGUITextPopup popup = NGUITools.AddChild(m_UIRoot.gameObject, prefab).GetComponent<NGUITextPopup>();
		popup.SetText(DataManager.TEXT("HeroBattleHelp"));
	}
	
	void CheckTutorial()
	{
		// Runs only for gate type 1 and until tutorial 19 is completed.
		if(DataManager.m_serverGateType != 1)
			return;
		if(Singleton<TutorialUIManager>.Instance.IsCompletedTutorial(19))
			return;
		
		if(!Singleton<TutorialUIManager>.Instance.IsTutorial())
		{
			// Tutorial 19 begins only when a ticket remains and no slot has a count above zero.
			if(m_EnterCountValue <= 0)
				return;//입장권이 없다
			
			foreach(HeroBattleSlot slot in m_HeroBattleSlotList)
			{
				if(slot.m_AdjutantNewFlag > 0)
					return;//new마크가 붙어있다 = 팝업 열어봤다.
			}
			
			Singleton<TutorialUIManager>.Instance.BeginTutorial(19);
			Singleton<TutorialUIManager>.Instance.NextStage(null);			
		}
		else
		{
			// During tutorial 19 only step 5 fires an event from this screen.
			if(Singleton<TutorialUIManager>.Instance.IsTutorial(19, 5))
			{
				Singleton<TutorialUIManager>.Instance.TutorialEvent19_05_01();
			}
		}
	}
	
	public void OnClickSeason( GameObject obj)
	{
		// The season number is the last character of the clicked object's name; int.Parse throws
		// if it is not a digit, and clicking the current season reloads nothing.
		int num = int.Parse(obj.name.Substring(obj.name.Length-1));
		if(num == DataManager.m_serverGateType)
			return;
		DataManager.m_serverGateType = num;
		HeroBattleList();
	}
}
