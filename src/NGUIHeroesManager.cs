/*
 * Runs the hero management screen: a sortable list of every owned hero, three numbered team slots,
 * and popup panels for hero info and upgrades. Awake copies the user's selected hero keys into
 * participationHeroes, builds the list and fills the slots. Drag-and-drop components send
 * RefreshParticipationHeroes (list item dropped on a slot) or SwapParticipationHeroes (slot
 * dragged elsewhere) upward by message. Each of these edits the array, moves heroes forward to
 * close gaps, then redraws the slots and the list items. The edited team is stored on the user
 * only after OnClose's server request succeeds, or directly by OnTutorialClose.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using SimpleJSON;

public class NGUIHeroesManager : MonoBehaviour
{
	private const int PARTICIPATION_COUNT = 3;
	private const int TOGGLE_GROUP = 2;
	private const int TAB_ATT = 0;
	private const int TAB_DEF = 1;
	private const int TAB_HP = 2;
	private const int TAB_LEVEL = 3;
	private const int TAB_COUNT = 4;

	/// <summary>
	/// Scene references set in the inspector: panel prefabs, the scroll list, the four sort tabs
	/// and the team slot drop targets.
	/// </summary>
	[System.Serializable]
	public class NGUIWidget
	{
		public GameObject heroesInfoPrefab;
		public GameObject heroesUpgradePrefab;				

		public AdvenceListContent scrollViewContents;
		public UIToggle[] tabSubs;
		public UIWidget heroesInfoPlace;
		public NGUIHeroesSlotDragDropPlace[] heroesSlotDragDropPlace;
		public UIButton confirmBtn;
	}
	public NGUIWidget nguiWidget;
	public delegate void OnCloseManager();
	
	protected bool m_bChangedChar = false;
	
	protected UIToggle m_toggleSub;
	protected RenderTexture m_playerRenderTexture;		
	protected UIPanel m_BG;
	
	protected NGUIHeroesInfo m_nguiHeroesInfo;
	protected NGUIHeroesUpgrade m_nguiHeroesUpgrade;	
	
	public NGUIHeroesUpgrade nguiHeroesUpgrade{ get { return m_nguiHeroesUpgrade; } }

	public  OnCloseManager onCloseManager;
	public Vector3[] playerPos = new Vector3[PARTICIPATION_COUNT];
	protected Player[] players = new Player[PARTICIPATION_COUNT];
	protected int playerLayer = 256;
	/// <summary>
	/// Working copy of the team's hero keys, in slot order; a null or empty entry is a vacant slot.
	/// DataManager.ActiveMainUser is written from it only when the server accepts the selection, or
	/// by OnTutorialClose.
	/// </summary>
	string[] participationHeroes = new string[3];

	// Use this for initialization
	void Awake()
	{
		DataManager.DebugLog("Heroes Manager Awake");

		m_BG = GetComponent<UIPanel>();
		
		// 현재언어로 초기화 한다.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
				
		// Toggle Events registration
		for(int i=0; i<4; ++i)
		{
			// OnChangeSubTab is registered on each of the four tabs, so a single tab switch can
			// call it more than once.
			nguiWidget.tabSubs[i].onChange.Add(new EventDelegate(this, "OnChangeSubTab"));
		}				
		
		// InitHeroesList must run first, because it fills participationHeroes, which
		// RefreshHeroesDragDropPlace then reads.
		InitHeroesList();
		RefreshHeroesDragDropPlace();
		
		DataManager.DebugLog(string.Format("<color=lime>Player Level = {0}, EXP = {1}</color>", DataManager.CurrentCharacter.nLevel, DataManager.CurrentCharacter.nExp));
		
		// The confirm button stays hidden unless InitPvPHeroManager is called afterwards.
		NGUITools.SetActive(nguiWidget.confirmBtn.gameObject, false);
	}
	// Use this for initialization
	void Start()
	{	
	}
	
	
	/// <summary>
	/// Rebuilds the scroll list from every owned character, in the order set by the selected tab,
	/// and also reloads participationHeroes from the user's saved selection.
	/// </summary>
	void InitHeroesList()
	{		
		for(int i = 0; i < DataManager.ActiveMainUser.SelectedPlayerCharIds.Length; ++i)
		{
			participationHeroes[i] =DataManager.ActiveMainUser.SelectedPlayerCharIds[i];
		}		
		
		List<object> array = new List<object>();
				
		foreach(stCharacter myCharacter in DataManager.ActiveMainUser.arrChar)
		{
			NGUIHeroesItemData data = new NGUIHeroesItemData(myCharacter.key);
			data.onClickHeroItem = new NGUIHeroesItemData.OnClickHeroItem(OnClickHeroItem);
			array.Add(data);
		}
				
		// When no tab has been recorded yet, the list keeps arrChar order.
		if(m_toggleSub == nguiWidget.tabSubs[0])
		{
		array.Sort(SortByATT);
		}
		else if(m_toggleSub == nguiWidget.tabSubs[1])
		{
		array.Sort(SortByDEF);
		}
		else if(m_toggleSub == nguiWidget.tabSubs[2])
		{
		array.Sort(SortByHP);
		}
		else if(m_toggleSub == nguiWidget.tabSubs[3])
		{
		array.Sort(SortByLevel);
		}
		
		nguiWidget.scrollViewContents.setData(array, false, true);
	}

	/// <summary>
	/// For each team slot, finds the owned character whose key matches; a key that matches none
	/// gives null, and the slot then shows as empty.
	/// </summary>
	void RefreshHeroesDragDropPlace()
	{
		for(int i = 0; i < participationHeroes.Length; i++)
		{
			stCharacter data = null;
	 		for(int k = 0; k < DataManager.ActiveMainUser.arrChar.Count; ++k)
			{
				stCharacter myCharacter = (stCharacter)DataManager.ActiveMainUser.arrChar[k];
				if(participationHeroes[i] == myCharacter.key)
				{					
					data = myCharacter;
					break;
				}
			}
			
			// Guards against the inspector holding fewer drop places than there are team entries.
			if(i < nguiWidget.heroesSlotDragDropPlace.Length)
				nguiWidget.heroesSlotDragDropPlace[i].SetInfo(data, true);
		}
	}

	// Update is called once per frame
	void Update()
	{
	}
	
	/// <summary>
	/// Opens the info popup under the UI root, replacing any popup already open so that only one
	/// exists at a time.
	/// </summary>
	void CreateHeroesInfoPanel(stCharacter character)
	{
		if(m_nguiHeroesInfo != null)
		{
			NGUITools.DestroyImmediate(m_nguiHeroesInfo.gameObject);
			m_nguiHeroesInfo = null;
		}
		
		GameObject heroesInfo = NGUITools.AddChild(NGUITools.GetUIRoot(), nguiWidget.heroesInfoPrefab);
		m_nguiHeroesInfo = heroesInfo.GetComponent("NGUIHeroesInfo") as NGUIHeroesInfo;
		m_nguiHeroesInfo.onClickClose = OnClickHeroesInfoClose;
		
		// The popup is placed 10 above whichever is higher, this panel or the top container; for
		// example depths 5 and 20 give the popup depth 30.
		int panelOffsetDepth = 0;
		if(m_BG != null)
		{
			panelOffsetDepth = m_BG.depth;
		}
		if(NGUITopContainer.ms_cInstance != null)
		{
			panelOffsetDepth = Mathf.Max(panelOffsetDepth, NGUITopContainer.ms_cInstance.depth);
		}
		m_nguiHeroesInfo.SetDepth(panelOffsetDepth + 10);

		stCharacterBasic basic;
		// The popup is filled only when static base data exists for the key; otherwise it opens
		// unfilled.
		if(DataManager.GetBasicCharacter(character.key, out basic))
		{
			m_nguiHeroesInfo.SetInfo(character, basic);
		}
	}
	
	/// <summary>
	/// Opens the upgrade panel inside heroesInfoPlace, replacing any earlier one, and hides the
	/// player shown in the info popup while it is open. OnClickHeroesUpgradeClose shows the player
	/// again.
	/// </summary>
	public void CreateHeroesUpgradePanel(stCharacter character)
	{
		if(m_nguiHeroesUpgrade != null)
		{
			NGUITools.DestroyImmediate(m_nguiHeroesUpgrade.gameObject);
			m_nguiHeroesUpgrade = null;
		}
		
		GameObject heroesUpgrade = NGUITools.AddChild(nguiWidget.heroesInfoPlace.gameObject, nguiWidget.heroesUpgradePrefab);
		m_nguiHeroesUpgrade = heroesUpgrade.GetComponent("NGUIHeroesUpgrade") as NGUIHeroesUpgrade;
		m_nguiHeroesUpgrade.transform.localPosition = new Vector3(0, 58, 0);
		
		stCharacterBasic basic;
		if(DataManager.GetBasicCharacter(character.key, out basic))
		{
			m_nguiHeroesUpgrade.SetInfo(character);
		}
		
		if(m_nguiHeroesInfo != null)
		{
			m_nguiHeroesInfo.EnablePlayer(false);
		}
	}
		
	void OnChangeSubTab()
	{
		// UIToggle.current is set only while a toggle event is running. Comparing the group's
		// active toggle with m_toggleSub means the list is rebuilt once per real tab change, not
		// once for each toggle event.
		if(UIToggle.current != null)
		{
			UIToggle newToggle = UIToggle.GetActiveToggle(2);
			if(newToggle != m_toggleSub)
			{
				m_toggleSub = newToggle;
				
				if(m_toggleSub == nguiWidget.tabSubs[0])
				{
					DataManager.DebugLog("TAB_ATT");
				}
				else if(m_toggleSub == nguiWidget.tabSubs[1])
				{
					DataManager.DebugLog("TAB_DEF");
				}
				else if(m_toggleSub == nguiWidget.tabSubs[2])
				{
					DataManager.DebugLog("TAB_HP");
				}
				else if(m_toggleSub == nguiWidget.tabSubs[3])
				{
					DataManager.DebugLog("TAB_LEVEL");
				}
				
				InitHeroesList();
			}
		}
	}
	
	void OnClickHeroItem(NGUIHeroesItemData data)
	{		
		CreateHeroesInfoPanel(data.myCharacter);
	}
	
	/// <summary>
	/// Handles a list item dropped on a slot. The payload is [slot index, hero key]. A hero that is
	/// already on the team trades places with the slot's occupant: team [A,B,C] with A dropped on
	/// slot 1 becomes [B,A,C].
	/// </summary>
	void RefreshParticipationHeroes(List<object> list)
	{
		int orderNumber = (int)list[0];
		string char_key = (string)list[1];
		// 원하는 위치에서 현재 찾고자 하는 것의 위치를 인식한다.
		int replaceTarget = -1;
		
		for(int i = 0; i < participationHeroes.Length; ++i)
		{
			if(participationHeroes[i] == char_key)
			{
				replaceTarget = i;
				break;
			}
		}
				
		// The hero was dropped on its own slot, so nothing changes and nothing is redrawn.
		if(replaceTarget == orderNumber)
		{
			// The Same !
			return;
		}
		
		// Swap! OR Update!
		// 중복이 있는 경우는 SWAP 한다.
		if(replaceTarget >= 0)
		{
			participationHeroes[replaceTarget] = participationHeroes[orderNumber]; // Backup
			participationHeroes[orderNumber] = char_key;
		}
		// <- 경우엔 그냥 배치하면된다.
		else
		{
			participationHeroes[orderNumber] = char_key;
		}

		// Gaps are closed before redrawing, so the slots and the list items' state markers match
		// the final team.
		FillSelectedCharacterSlot();
		
		RefreshHeroesDragDropPlace();
		nguiWidget.scrollViewContents.gameObject.BroadcastMessage("RefreshItem");
		
		m_bChangedChar = true;
	}
	
	/// <summary>
	/// Handles a team slot dropped somewhere. The payload is [from index, to index], where a to
	/// index of -1 means it was not dropped on any slot.
	/// </summary>
	void SwapParticipationHeroes(List<object> list)
	{
		int fromOrderNum = (int)list[0];
		int toOrderNum = (int)list[1];
		// 조작도중에 본인 자리에 본인을 놓는 이상행동을 무시한다
		if(fromOrderNum == toOrderNum) { return; }
		
		// 교체하는 경우
		if(toOrderNum >= 0)
		{
			// Dropped on another slot: the two entries trade places, including when the target
			// slot is empty.
			string participationHeroTemp = participationHeroes[fromOrderNum];
			participationHeroes[fromOrderNum] = participationHeroes[toOrderNum];
			participationHeroes[toOrderNum] = participationHeroTemp;
		}
		else
		{
			// Dropped outside the slots: the hero leaves the team, unless it was the last one, in
			// which case it goes back to slot 0 so the team is never left empty.
			string participationHeroTemp = participationHeroes[fromOrderNum];
			participationHeroes[fromOrderNum] = string.Empty;
			
			// 전체가 비어있는 경우, 본인이라도 첫번째 자리에 위치한다.
			if(IsAllEmptySelectedCharacterSlot())
			{
				participationHeroes[0] = participationHeroTemp;
			}
		}
		
		FillSelectedCharacterSlot();
		
		RefreshHeroesDragDropPlace();
		nguiWidget.scrollViewContents.gameObject.BroadcastMessage("RefreshItem");
		
		m_bChangedChar = true;
	}
	
	/// <summary>
	/// Moves filled entries toward the front. Trace: ["","B","C"] gives slot 0 = B, then slot 1 =
	/// C, ending as [B,C,""].
	/// </summary>
	void FillSelectedCharacterSlot()
	{
		int slotCount = participationHeroes.Length;		
		int findEmptySlot = -1;
		
		// 가운데가 비어있지 않도록 채워준다.
		for(int i = 0; i < slotCount; ++i)
		{
			if(findEmptySlot >= 0 && !string.IsNullOrEmpty(participationHeroes[i]))
			{
				participationHeroes[findEmptySlot] = participationHeroes[i];
				participationHeroes[i] = string.Empty;
				findEmptySlot = i;
			}
			else if(findEmptySlot < 0 && string.IsNullOrEmpty(participationHeroes[i]))
			{
				findEmptySlot = i;
			}
		}
	}
	
	/// <summary>
	/// Treats null and empty strings alike, so a freshly created array counts as all empty.
	/// </summary>
	bool IsAllEmptySelectedCharacterSlot()
	{
		bool empty = true;
		for(int i = 0; i < participationHeroes.Length; ++i)
		{
			empty &= string.IsNullOrEmpty(participationHeroes[i]);
		}
		return empty;
	}
	
	void OnClickHeroesInfoClose()
	{
		if(m_nguiHeroesInfo != null)
		{
			NGUITools.DestroyImmediate(m_nguiHeroesInfo.gameObject);
			m_nguiHeroesInfo = null;
		}
	}
	
	void OnClickHeroesUpgradeClose()
	{
		if(m_nguiHeroesUpgrade != null)
		{
			NGUITools.DestroyImmediate(m_nguiHeroesUpgrade.gameObject);
			m_nguiHeroesUpgrade = null;
		}
		
		if(m_nguiHeroesInfo != null)
		{
			m_nguiHeroesInfo.EnablePlayer(true);
		}
	}
		
	/// <summary>
	/// Comparison for List.Sort: higher attack first. Equal attack falls back to ascending
	/// character key, so ties always sort the same way.
	/// </summary>
	static public int SortByATT(object a, object b)
    {
		NGUIHeroesItemData left_hero = (NGUIHeroesItemData)a;
		NGUIHeroesItemData right_hero = (NGUIHeroesItemData)b;
		
        int iResult = (-1) * left_hero.myCharacter.GetATT().CompareTo(right_hero.myCharacter.GetATT());
		
		if(iResult == 0)
		{
        	iResult = SortLastStuff(left_hero, right_hero);
		}
		
        return iResult;
    }
	
	static public int SortByDEF(object a, object b)
    {
		NGUIHeroesItemData left_hero = (NGUIHeroesItemData)a;
		NGUIHeroesItemData right_hero = (NGUIHeroesItemData)b;
		
        int iResult = (-1) * left_hero.myCharacter.GetDEF().CompareTo(right_hero.myCharacter.GetDEF());

		if(iResult == 0)
		{
        	iResult = SortLastStuff(left_hero, right_hero);
		}
		
        return iResult;
    }
	
	static public int SortByHP(object a, object b)
    {
		NGUIHeroesItemData left_hero = (NGUIHeroesItemData)a;
		NGUIHeroesItemData right_hero = (NGUIHeroesItemData)b;
		
        int iResult = (-1) * left_hero.myCharacter.GetMaxHP().CompareTo(right_hero.myCharacter.GetMaxHP());
		
		if(iResult == 0)
		{
        	iResult = SortLastStuff(left_hero, right_hero);
		}
		
        return iResult;
    }

	static public int SortByLevel(object a, object b)
    {
		NGUIHeroesItemData left_hero = (NGUIHeroesItemData)a;
		NGUIHeroesItemData right_hero = (NGUIHeroesItemData)b;
		
        // Higher level first; equal levels are ordered by higher exp, then by key.
        int iResult = (-1) * ((int)left_hero.myCharacter.level).CompareTo((int)right_hero.myCharacter.level);
		
		if(iResult == 0)
		{
        	iResult = (-1) * ((int)left_hero.myCharacter.exp).CompareTo((int)right_hero.myCharacter.exp);
		}
		
		if(iResult == 0)
		{
        	iResult = SortLastStuff(left_hero, right_hero);
		}

        return iResult;
    }	
	
    private static int SortLastStuff(NGUIHeroesItemData lhs, NGUIHeroesItemData rhs)
    {
        int iResult = lhs.myCharacterKey.CompareTo(rhs.myCharacterKey);

        return iResult;
    }
	
	public void InitPvPHeroManager()
	{		
		NGUITools.SetActive(nguiWidget.confirmBtn.gameObject, true);
	}
	
	public void OnClose()
	{		
		// The wait screen is closed in SelectCharCallback, whether the request fails or succeeds.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_SelectCharacter(SelectCharCallback, participationHeroes[0], participationHeroes[1], participationHeroes[2]);	
	}
		
	void SelectCharCallback( WWWProxy netObj )
	{   
		NGUIWaitScreen.End();

		if( netObj.error != null )
		{
			DataManager.DebugLog("<color=red>CompletedSelectCharCallback : Cannot Get Info from Server</color>");			
		}
		else
		{							
			if( netObj.isDone == true )
			{   
				JSONNode jsonResult = JSON.Parse(netObj.text);

				// The "result" field is read as an E_ERROR_TYPE code; only SUCCESS stores the
				// team.
				int nValue = int.Parse(jsonResult["result"]);
				DataManager.DebugLog("nValue : " + nValue);

				E_ERROR_TYPE errorValue = (E_ERROR_TYPE)nValue;	

				// Success
				if( E_ERROR_TYPE.SUCCESS == errorValue ) {
					// The local choice is stored first, then overwritten entry by entry by the
					// server's "selectedPlayer" array whenever the response includes one.
					DataManager.ActiveMainUser.SelectedPlayerCharIds [0] = participationHeroes [0];
					DataManager.ActiveMainUser.SelectedPlayerCharIds [1] = participationHeroes [1];
					DataManager.ActiveMainUser.SelectedPlayerCharIds [2] = participationHeroes [2];
					JSONNode rankNode = jsonResult ["data"];
					if( rankNode != null ) {
						JSONArray nodeList = rankNode ["selectedPlayer"].AsArray;
						if( nodeList != null ) {
							for( int i = 0; i < nodeList.Count; ++i ) {						
								DataManager.ActiveMainUser.SelectedPlayerCharIds [i] = nodeList [i];
							}
						}
					}

					if( onCloseManager != null ) {
						onCloseManager.Invoke ();	
					}

					// The active character becomes the hero in slot 0, found by its index in
					// arrChar, and then this screen destroys itself.
					int nowCharacterIndex = DataManager.GetCharSlot(participationHeroes [0]);
					DataManager.CurrentCharacter = (stCharacter)DataManager.ActiveMainUser.arrChar[nowCharacterIndex];
					DestroyImmediate( gameObject );
				}
				else {
					NGUIMessageBox.CreateMessageBoxForNetworkError( errorValue );
				}
			}
			else
			{
				DataManager.DebugLog("<color=red>CompletedSelectCharCallback : received invalid data</color>");
			}
		}
	}
	
	/// <summary>
	/// Same ending as a successful OnClose, but stores nothing on the user and sends no server
	/// request.
	/// </summary>
	public void OnTutorialClose()
	{
		if(onCloseManager != null)
		onCloseManager();
		
		int nowCharacterIndex = DataManager.GetCharSlot(participationHeroes[0]);
		DataManager.CurrentCharacter = (stCharacter)DataManager.ActiveMainUser.arrChar[nowCharacterIndex];
		DestroyImmediate(gameObject);
	}
}
