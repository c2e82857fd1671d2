/*
 * Runs the panel for editing one guild war troop. SetTeamInfo loads the troop's units as cards in
 * selectedAdjutantList2. The adjutant selector built in Start adds or removes cards through
 * OnAdjutantItemClick and OnClickDelete, and CheckNameKeyAndTier decides whether each pick is
 * allowed. Wounded picks can be healed through a server request, and OnAutoSettingButton refills
 * the troop from the highest-scoring eligible adjutants. ToggleCheck copies the card list into the
 * selector's check marks, and CountCheck shows its size against maxAdjutantCount. OnClickSaveCorps
 * writes the cards back into the troop and sends it upward, while IDs in oldSelectedAdjutantList
 * stay checked and locked.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIGuildWarTroopsSelect : MonoBehaviour {
    /// <summary>
    /// PlayerPrefs key for the saved sort type, also given to the selector as its registry key
    /// name; Start reads the ascending flag under this key plus "_ASC".
    /// </summary>
    private const string prefKey = "GuildWarSort";
	/// <summary>
	/// Once the card list holds this many cards, the troop content's centerIndex is moved to the
	/// end of the list.
	/// </summary>
	private const int maxTroopCount = 5;
	
	/// <summary>
	/// Serializable so the inspector can wire the scene widgets in one group.
	/// </summary>
	[System.Serializable]
	public class NGUIWidget
    {
		public GameObject     adjutantInfoPrefab;

		public UIGrid		  buttonGrid;
		public UIButton       autoBtn;
		public UIButton       saveBtn;

		public UILabel        LeaderLabel;
		public UILabel        troopLabel;
		public UILabel        MemberLabel;

		public GameObject     shopPrefab;

		public AdvenceListContent   troopsContent;

		public UIPanel		  NameChangeBG;
		public UIInput		  UIinput;
	}

	public NGUIWidget            nguiWidget;

    protected UIPanel rootPanel;
	protected NGUISelectAdjutant selectAdjutant;  
	
	protected List<object>		 selectedAdjutantList    = new List<object>();  
	/// <summary>
	/// Holds NGUIGuildWarListCardItemData objects, the cards shown in troopsContent; every reader
	/// casts its items to that type.
	/// </summary>
	protected List<object>		 selectedAdjutantList2   = new List<object>();
	/// <summary>
	/// Adjutant strIDs given to SetTeamInfo; the selector shows them checked and locked, and they
	/// cannot be unchecked or picked.
	/// </summary>
	protected List<string>		 oldSelectedAdjutantList = new List<string>();

	protected NGUIStageAdjutantInfo infoBox = null;
	protected stAdjutant			targetAdjutant;
	/// <summary>
	/// Comes from the troop in SetTeamInfo; it stays 0 until then, so any pick made earlier hits
	/// the maximum notice (0 &lt; 0 + 1).
	/// </summary>
	private int					maxAdjutantCount = 0;

	/// <summary>
	/// Set in SetTeamInfo; renaming and saving change this troop object in place.
	/// </summary>
	private troop				targetTroop;

	private GameObject			shopObj = null;

    public GameObject selectAdjutantPrefab;
    public GameObject selectAdjutantPos; 

	private string				troopName = string.Empty;
	/// <summary>
	/// Value passed to Init; 2 makes auto-fill and save show a not-application-date notice instead
	/// of acting.
	/// </summary>
	private int					userChar = 0;

    private void Awake()
	{
        
		BroadcastMessage("OnLocalize",SendMessageOptions.DontRequireReceiver);
        rootPanel = GetComponent<UIPanel>();
		
		NGUITools.SetActive(nguiWidget.NameChangeBG.gameObject,false);
	}

	public void Init(int weekNum)
	{
		userChar = weekNum;
	}

	private void Start()
	{
        // The selector is made as a child of selectAdjutantPos and configured before MakeList is
        // called.
        selectAdjutant = NGUITools.AddChild(selectAdjutantPos, selectAdjutantPrefab).GetComponent<NGUISelectAdjutant>();
        selectAdjutant.SetScrollViewoffset(-277.0f, 0.0f);
		selectAdjutant.SetScrollViewCount(5);
        selectAdjutant.SetHideEmpty(true);
        selectAdjutant.SetSortMode(NGUISelectAdjutant.ESortMode.DEFAULT);
        // Falls back to sort type 3 when no sort has been saved.
        int saveSortType = PlayerPrefs.GetInt(prefKey, 3);
        selectAdjutant.sortType = (NGUISelectAdjutant.ESortType)saveSortType ;
        selectAdjutant.m_strRegKeyName = prefKey;

        selectAdjutant.EnableSortButton(true);
        selectAdjutant.SetSortButtonPos(270.0f, 210.0f, 0.0f);
        
        selectAdjutant.RegisterCallback(OnAdjutantItemClick, null);
		selectAdjutant.SetScrollViewRect(0, 0, 700.0f, 425.0f);

        int saveSortValue = PlayerPrefs.GetInt("GuildWarSort_ASC", 0);
        // A saved value of 1 means ascending order; any other value means descending.
        selectAdjutant.SetAccending(((saveSortValue == 1) ? true : false));
        NGUISelectAdjutant.m_sortFirstType = NGUISelectAdjutant.EFirstSortType.NONE;

		selectAdjutant.MakeList(DataManager.Instance.AdjutantList, true);
        // ToggleCheck is the selector's list-finished callback, so check and lock marks from
        // selectedAdjutantList2 and oldSelectedAdjutantList are reapplied to the built list.
        selectAdjutant.onFinishedMakeList = ToggleCheck;
        selectAdjutant.isKeepCheck = true;

		var panel = selectAdjutant.GetComponent<UIPanel>();
		// Stacks the selector above the root panel: root depth 2 gives selector 12, its scroll
		// view 17, and the selectAdjutantPos panel 13.
		if( panel != null && rootPanel != null) {
			panel.depth		= rootPanel.depth + 10;
			selectAdjutant.SetScrollViewDepth(panel.depth + 5);
		}

		NGUITools.SetActive(nguiWidget.NameChangeBG.gameObject,false);
		// Clears any leftover name so the rename popup opens empty.
		nguiWidget.UIinput.value = string.Empty;

		var panel2 = selectAdjutantPos.GetComponent<UIPanel>();
		if(panel2 != null)
			panel2.depth = panel.depth + 1;

	}

	/// <summary>
	/// Removes one card by uid from selectedAdjutantList2, clears the check on the selector item
	/// with the same strID, and removes the card from troopsContent. It then refreshes both lists
	/// and the count. Cards call it through OnPosClick, and OnAdjutantItemClick calls it on
	/// deselect.
	/// </summary>
	public void OnClickDelete(NGUIGuildWarListCardItemData data)
	{
		var target  = data;

		for(int i = 0; i < selectedAdjutantList2.Count ; ++i)
		{
			if(target.adjutant.uid == ((NGUIGuildWarListCardItemData)selectedAdjutantList2[i]).adjutant.uid)
			{
				selectedAdjutantList2.Remove(selectedAdjutantList2[i]);
			}
		}

		var listData = selectAdjutant.nguiWidget.scrollViewContent.GetDataList();
		
		foreach(NGUISelectAdjutantItemData item in listData) 
		{
			if(item.Adjutant.strID == target.adjutant.uid)
			{
				item.bCheck =false;
			}
		}
		
		nguiWidget.troopsContent.RemoveDataImmediate(target);
        nguiWidget.troopsContent.Refresh();
        // Pulls the troop scroll view back into bounds, since removing a card can leave it
        // scrolled past its end.
        nguiWidget.troopsContent.ScrollViewRestrictWithinBounds(false);

		selectAdjutant.nguiWidget.scrollViewContent.Refresh();
		CountCheck();

		
	}
	
	private void CountCheck()
	{
		// With 3 cards and a troop maximum of 5, the label reads "3 / 5".
		nguiWidget.MemberLabel.text = selectedAdjutantList2.Count.ToString() + " / " + maxAdjutantCount.ToString();
	}

	/// <summary>
	/// Only sets marks and never clears them, so any unchecking must happen before this call, as in
	/// OnClickDelete and OnAutoSettingButton. Cards get bCheck, and old-troop IDs also get
	/// isLocked.
	/// </summary>
	private void ToggleCheck()
	{
		var listData = selectAdjutant.nguiWidget.scrollViewContent.GetDataList();

		for(int i = 0; i < selectedAdjutantList2.Count; ++i)
		{
			var target = (NGUIGuildWarListCardItemData)selectedAdjutantList2[i];

			foreach(NGUISelectAdjutantItemData item in listData) 
			{
                if(item.Adjutant.strID == target.adjutant.uid)
				{
					item.bCheck =true;
				}
			}
		}

		for(int i = 0; i < oldSelectedAdjutantList.Count  ; ++i)
		{
			foreach(NGUISelectAdjutantItemData item in listData) 
			{
				if(item.Adjutant.strID == oldSelectedAdjutantList[i])
				{

					item.bCheck =true;
					item.isLocked = true;

				}
			}
		}

		selectAdjutant.nguiWidget.scrollViewContent.Refresh();
		
	}

	/// <summary>
	/// Rebuilds the card list from the troop's units. A unit whose uid GetAdjutant cannot find is
	/// skipped, so there can be fewer cards than data.units.Count.
	/// </summary>
	public void SetTeamInfo(troop data, List<string> oldAdjutantData)
	{
		selectedAdjutantList2.Clear();

		for(int i = 0 ; i < data.units.Count ; ++i)
		{
			NGUIGuildWarListCardItemData itemData = new NGUIGuildWarListCardItemData();

			var Adjutantdata = data.units[i];
            stAdjutant targetData = default(stAdjutant);
            if (DataManager.GetAdjutant(Adjutantdata.uid, out targetData)) 
            {
                itemData.adjutant = targetData;
                itemData.OnPosClick = OnClickDelete;
                selectedAdjutantList2.Add(itemData);
            }
		}

		// troopsContent receives a fresh List<object> built from the cards, and each later change
		// rebuilds one the same way before calling setData.
		var list = new List<object>();

		for(int i = 0; i < selectedAdjutantList2.Count; ++i)
		{
            list.Add(selectedAdjutantList2[i]);
		}

		nguiWidget.troopsContent.setData(list, false, true);


		nguiWidget.troopLabel.text = data.name;
		maxAdjutantCount = data.maxAdjutantCount;
		targetTroop = data;

		CountCheck();

		string leaderTxt = string.Empty;
        
		var stat = DataManager.GetSelectedChar(data.leaderCharacter);
        var addStat = stat.GetEffect(DataManager.leadershipEffectType);
        // The leader bonus is the leadership effect plus stat percent 6, truncated to int; 12.5
        // and 3.0 give 15, shown as "Name: Leader[15%]".
        var addStatpercent = (int)(addStat + stat.GetStatPercent(6));

		string tempName = leaderTxt;
        leaderTxt = tempName + DataManager.TEXT("CorpscommanderName") + ": " + DataManager.TEXT(data.leaderCharacter) + "[" + addStatpercent.ToString() + "%]";
		nguiWidget.LeaderLabel.text = leaderTxt;

		// Copies the IDs so that later changes to the caller's list do not reach this panel.
		oldSelectedAdjutantList.Clear();

		for( int i = 0; i < oldAdjutantData.Count ; ++i)
		{
			oldSelectedAdjutantList.Add(oldAdjutantData[i]);
		}
	}

    private void OnAdjutantItemClick(NGUISelectAdjutantItem item)
    {
        // A checked item means the click is a deselect; an unchecked item means a pick.
        if(item.IsChecked())
        {

			// An adjutant from the old troop keeps its check; a notice is shown and nothing is
			// removed.
			for(int i = 0; i< oldSelectedAdjutantList.Count; ++i)
			{
				if(item.GetData().Adjutant.strID == oldSelectedAdjutantList[i])
				{
					string title	= DataManager.TEXT("Notice_title");
                    string message = DataManager.TEXT("CorpsSettingAdjutantNotice_team");

					NGUIMessageBox.CreateMessageBox(title , message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
					return;
				}
			}

			item.OnClearCheck();

            // Each card whose uid matches the clicked adjutant is passed to OnClickDelete, which
            // also handles the selector check and count.
            for(int i =0; i < selectedAdjutantList2.Count; ++i)
            {
                if(((NGUIGuildWarListCardItemData)selectedAdjutantList2[i]).adjutant.uid == item.GetData().Adjutant.strID)
                {
                    OnClickDelete((NGUIGuildWarListCardItemData)selectedAdjutantList2[i]);
                }
            }
        }
        else
        {
			// The new pick must fit: with a maximum of 5 and 5 cards, 5 < 6 shows the maximum
			// notice.
			if(maxAdjutantCount < selectedAdjutantList2.Count + 1)
			{
				string title	= DataManager.TEXT("Notice_title");
				string message  = DataManager.TEXT("CorpsSettingAdjutantNotice_max");

				NGUIMessageBox.CreateMessageBox(title , message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
				return; 
			}
            stAdjutant adjutant = item.GetAdjutant();

			stAdjutantData basicData;
			// If the base data lookup fails, the click adds nothing and falls through to the
			// refresh.
			if(DataManager.GetAdjutantData(adjutant.strDefaultKey ,out basicData))
			{
				// 부상 상태
				if(adjutant.IsWound())
				{
					string title = DataManager.TEXT("Wounded Adjutant");
					string message = string.Format( DataManager.TEXT("Adjutant Healling?") , DataManager.TEXT(basicData.name),
						DataManager.GetHealingPrice(adjutant) );
					// Healing is only offered here; choosing yes runs OnClickHealingOK, and the
					// adjutant is not added on this click either way.
					NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
                    msgBox.registerEvent(new EventDelegate(delegate {
                        OnClickHealingOK(adjutant);
                    }));
                    
				} 
				else
				{
					// Codes from CheckNameKeyAndTier: 1 adds the card, 0 means a duplicate name, 2
					// means training, and 4 means sold. Code 3, a member of the old troop, has no
					// branch and only reaches the refresh below.
					int message = CheckNameKeyAndTier(adjutant);
                    if(message == 1)
                    {
                        selectedAdjutantList.Add(adjutant);
                        item.ToggleCheck();
                        selectAdjutant.nguiWidget.scrollViewContent.Refresh();

                        NGUIGuildWarListCardItemData itemData = new NGUIGuildWarListCardItemData();

                        stAdjutant targetData = default(stAdjutant);
                        if (DataManager.GetAdjutant(adjutant.strID, out targetData) == false) return;

                        itemData.adjutant = targetData;
                        itemData.OnPosClick = OnClickDelete;

                        selectedAdjutantList2.Add(itemData);
                        List<object> list = new List<object>();
                        for (int i = 0; i < selectedAdjutantList2.Count; ++i)
                        {
                            list.Add(selectedAdjutantList2[i]);
                        }
                        nguiWidget.troopsContent.setData(list, true, true);

                        // With 5 or more cards, the troop view centers on the newest card, at
                        // index Count - 1.
                        if(selectedAdjutantList2.Count >= maxTroopCount) {
                            nguiWidget.troopsContent.centerIndex = nguiWidget.troopsContent.GetDataList().Count-1;
                        }
                    }
                    else if (message == 0)
                    {
                        string title = DataManager.TEXT("Duplicate");
                        string message2 = DataManager.TEXT("Duplicate Error");
                        NGUIMessageBox.CreateMessageBox(title, message2 , NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
                        return;
                    }
					else if (message == 2)
					{
						string title = DataManager.TEXT("Notice_title");
						string message2 = DataManager.TEXT("CorpsSettingAdjutantNotice_training");
						NGUIMessageBox.CreateMessageBox(title, message2 , NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
						return;
                    }
                    else if (message == 4)
                    {
                        string title = DataManager.TEXT("Notice_title");
                        string message2 = DataManager.TEXT("CorpsSettingAdjutantNotice_Sell");
                        NGUIMessageBox.CreateMessageBox(title, message2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
                        return;
                    }

                }
                
			}
        }

        // Reached by every branch that does not return, so the card view and count label stay in
        // step with selectedAdjutantList2.
        nguiWidget.troopsContent.Refresh();
        CountCheck();
    }

	/// <summary>
	/// Checks run in a fixed order and the first match wins. 0 means the candidate's strDefaultKey
	/// equals the name from the base data of a current card's dataKey. 3 means its strID is in the
	/// old troop, 2 means state is 1, and 4 means isSell is set; otherwise it returns 1. A
	/// candidate that is both in the old troop and has state 1 gets 3.
	/// </summary>
	private int CheckNameKeyAndTier(stAdjutant selectAdjutant)
	{
		for(int i = 0 ; i < selectedAdjutantList2.Count ; ++i)
		{
            string dataKey = ((NGUIGuildWarListCardItemData)selectedAdjutantList2[i]).adjutant.dataKey;
			stAdjutantData basicData;

            if(DataManager.GetAdjutantData(dataKey, out basicData))
            {
                if(selectAdjutant.strDefaultKey == basicData.name)
                {
                    return 0;
                }

            }
		}

		for(int i = 0 ; i < oldSelectedAdjutantList.Count ; ++i)
		{
            if( selectAdjutant.strID == oldSelectedAdjutantList[i])
			{
				return 3;
			}
		}

		if((int)selectAdjutant.state == 1)
		{
			return 2;
		}
        else if (selectAdjutant.isSell)
        {
            return 4;
        }

		return 1;
	}

	

	/// <summary>
	/// If gold is below the healing price, the message's $Name is replaced with the gold text, and
	/// confirming opens the shop. Otherwise the adjutant is kept in targetAdjutant for the callback
	/// and retry, a wait screen is shown, and the cure request is sent.
	/// </summary>
	public void OnClickHealingOK(stAdjutant selectAdjutant)
	{
		if( DataManager.Instance.Gold < DataManager.GetHealingPrice( selectAdjutant) )
		{
			string title = DataManager.TEXT("Adjutan Info");
			string message = DataManager.TEXT("Go to the shop");
            message = NGUIGameUtils.HangulUtil.Replace(message, "$Name", DataManager.TEXT("Gold"));
			NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            msgBox.registerEvent(new EventDelegate(delegate {
                GoToShop();
            }));
			return;
		}
        targetAdjutant = selectAdjutant;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_CureAdjutant(selectAdjutant.strID, CureAdjutantCallback);
	}


	public void CureAdjutantCallback(WWWProxy www)
	{
		// The wait screen is closed first, so it goes away on error and success alike.
		NGUIWaitScreen.End();


		if(www.error != null)
		{
			DataManager.DebugLog("<color=red>CureAdjutantCallback : Cannot Connect to Server</color>");
            // The retry box resends the cure request for targetAdjutant with this same callback,
            // so it can repeat until the request succeeds.
            RetryConnectMessageBox(new EventDelegate(delegate {
				MainController.dataMgr.SCV_CureAdjutant(targetAdjutant.strID, CureAdjutantCallback);
			}));
			return;
		}

        if (!www.isDone) return;
        {
            DataManager.DebugLog("CureAdjutantCallback : " + www.text);
            var jsonData = SimpleJSON.JSON.Parse(www.text);

            // The "result" field is parsed as an int and cast to E_ERROR_TYPE; any value other
            // than SUCCESS opens the network error box.
            int nValue = int.Parse(jsonData["result"]);
            DataManager.DebugLog("nValue : " + nValue);
            E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;

            if (result == E_ERROR_TYPE.SUCCESS)
            {
                var jsonArr = (SimpleJSON.JSONArray)jsonData["data"];

                var jsonObj = jsonArr[0];


                if (jsonObj != null)
                {
                    int UseGold = 0;
                    // Gold is only reduced, and the injury only cleared, when the first data entry
                    // carries minusMoney; the healed copy is then stored through SetAdjutant.
                    if (jsonObj["minusMoney"] != null)
                    {
                        UseGold = jsonObj["minusMoney"].AsInt;
                        DataManager.Instance.Gold -= UseGold;
                        targetAdjutant.injuryType = 0;
                        targetAdjutant.timeEnable = System.DateTime.MinValue;

                        DataManager.SetAdjutant(targetAdjutant.strID, targetAdjutant);
                    }
                }
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(result);
            }
        }
     
	}
	
	public void OnAutoSettingButton()
	{
	    // Auto-fill is blocked the same way as saving when Init was given 2.
	    if(userChar == 2)
	    {
	        string title = DataManager.TEXT("Notice_title");
	        string message = DataManager.TEXT("Can not enter troops button. Today is not application date.");
	        NGUIMessageBox.CreateMessageBox(title , message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
	        return; 
	    }

		// The earlier picks are copied before clearing, so the later loop can still uncheck them.
		List<object> prevSelectedList = new List<object>(selectedAdjutantList2);
		selectedAdjutantList2.Clear();

		List<object> selectList = new List<object>();
		// 부상중인것은 제외 하고

        List<stAdjutant> Adjutant = DataManager.Instance.myAdjutantList;
       
        for (int i = 0; i < Adjutant.Count; ++i)
        {
            if (Adjutant[i].IsWound() == false)
                selectList.Add(Adjutant[i]);
        }
 
        // Sorts candidates by score, highest first, using the three GetAddEquipStat outputs: first
        // + floor(second * 1.3) + floor(third / 40). For 1000, 500 and 8000 that is 1000 + 650 +
        // 200 = 1850.
        selectList.Sort((a, b) =>
        {
            int a1, a2, a3;
            int b1, b2, b3;

            NGUISelectAdjutant.GetAddEquipStat(((stAdjutant)a), out a1, out a2, out a3, true);
            NGUISelectAdjutant.GetAddEquipStat(((stAdjutant)b), out b1, out b2, out b3, true);

            int temp1 = a1 + Mathf.FloorToInt(a2 * 1.3f) + Mathf.FloorToInt(a3 / 40f);
            int temp2 = b1 + Mathf.FloorToInt(b2 * 1.3f) + Mathf.FloorToInt(b3 / 40f);

            return temp2.CompareTo(temp1);
        });


		List<stAdjutant>	totalList = new List<stAdjutant>();

		// Takes candidates in score order until maxAdjutantCount are chosen. Because
		// selectedAdjutantList2 was cleared, CheckNameKeyAndTier's duplicate test finds nothing
		// here. The inner loop therefore skips any candidate whose base data name matches one
		// already taken.
		for(int i = 0; i < selectList.Count ; ++i)
		{
			if(totalList.Count < maxAdjutantCount)
			{   
				stAdjutantData other;
				DataManager.GetAdjutantData( ((stAdjutant)selectList[i]).strDefaultKey, out other);

				int result = CheckNameKeyAndTier(((stAdjutant)selectList[i]));
				if(result == 1)
				{
					bool check = false;

                    for (int j = 0; j < totalList.Count; ++j)
                    {
                        stAdjutantData other2;
                        if (DataManager.GetAdjutantData(totalList[j].strDefaultKey, out other2) && other.name == other2.name)
                        {
                            check = true;
                            break;
                        }
                    }
                    if (!check)
                        totalList.Add((stAdjutant)selectList[i]);
				}

            } 
			else
			{
				break;
			}
		}

		// Clears the selector check and removes the troop card for every earlier pick in the saved
		// copy, before the new picks are added.
		var allList = selectAdjutant.nguiWidget.scrollViewContent.GetDataList();
		foreach(var item in prevSelectedList) 
		{
			foreach(NGUISelectAdjutantItemData item2 in allList) 
			{
				if(item2.Adjutant.strID == ((NGUIGuildWarListCardItemData)item).adjutant.uid)
				{
					item2.bCheck =false;
					nguiWidget.troopsContent.RemoveDataImmediate(item);
				}
			}
		}
		
		selectAdjutant.nguiWidget.scrollViewContent.Refresh();
        nguiWidget.troopsContent.Refresh();

       
		// Cleared again so the card list holds only the new picks built below.
		selectedAdjutantList2.Clear();
		for(int i = 0; i < totalList.Count ; ++i)
        {
            NGUIGuildWarListCardItemData itemData = new NGUIGuildWarListCardItemData();

            stAdjutant targetData = default(stAdjutant);
            if (DataManager.GetAdjutant(totalList[i].strID, out targetData) == false) return;

            itemData.adjutant = targetData;
            itemData.OnPosClick = OnClickDelete;

            selectedAdjutantList2.Add(itemData);

        }

        List<object> list = new List<object>();

		for(int i = 0; i < selectedAdjutantList2.Count; ++i)
		{
            list.Add(selectedAdjutantList2[i]);
		}

		nguiWidget.troopsContent.setData(list, true, true);

		if(selectedAdjutantList2.Count >= maxTroopCount) {
			// With 5 or more picks, the troop view's center index is set to the card count.
			nguiWidget.troopsContent.centerIndex = nguiWidget.troopsContent.GetDataList().Count;
		}

		// Reapplies checks for the new picks and locks for old-troop IDs, then updates the count
		// label.
		ToggleCheck();
		CountCheck();
    }

	/// <summary>
	/// Replaces the troop's units with one entry per card. Attack, defence and HP come from the
	/// GetAddEquipStat outputs, and HP fills both nHP and nMaxHP. The troop is then sent up as
	/// RefreshTroop and the panel is closed.
	/// </summary>
	public void OnClickSaveCorps()
	{
        if (userChar == 2)
        {
            string title = DataManager.TEXT("Notice_title");
            string message = DataManager.TEXT("Can not enter troops button. Today is not application date.");
            NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            return;
        }

		targetTroop.units.Clear();
		for(int i = 0; i  < selectedAdjutantList2.Count; ++i)
		{
		    stAdjutant data = ((NGUIGuildWarListCardItemData)selectedAdjutantList2[i]).adjutant;
		    stGuildWarAdjutant tData = new stGuildWarAdjutant();
		    tData.strAdjutantKey = data.strDefaultKey;
		    tData.strUid = data.strID;
			int power = (int)data.iTotalATK;
			int defence = (int)data.iTotalDEF;
			int lp = (int)data.iTotalHP;


			NGUISelectAdjutant.GetAddEquipStat( data, out power, out defence, out lp, true );
			tData.nAtt = power;
			tData.nDef = defence;
			tData.nMaxHP = tData.nHP = lp;



		    targetTroop.units.Add(tData);

		}

		// Delivered to this object and its ancestors, which receive the edited troop.
		base.SendMessageUpwards("RefreshTroop", targetTroop);

		OnClickClose();
    }

	public void OnClickChangeCorpName()
	{
		NGUITools.SetActive(nguiWidget.NameChangeBG.gameObject,true);
	}

	public void EnterDone()
	{
		// Names longer than 9 characters are refused with a notice, so 10 characters fail and 9
		// pass.
		if(nguiWidget.UIinput.value.Length > 9 ) 
		{
			NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Notice_title"), DataManager.TEXT("Coupon_NullInput"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			return;
		}

		troopName = nguiWidget.UIinput.value;
		// The new name goes into the shared troop object and its label, and it is kept when the
		// troop is saved.
		targetTroop.name = troopName;
		nguiWidget.troopLabel.text = troopName;

		OnClickCloseNameChange();
	}

	public void OnClickCloseNameChange()
	{
		nguiWidget.UIinput.value = string.Empty;
		NGUITools.SetActive(nguiWidget.NameChangeBG.gameObject,false);
	}

    public void OnClickClose()
	{
         // Destroys the whole panel right away, together with the selector and any open shop or
         // popup under it.
         DestroyImmediate(gameObject);
    }

    public void OnClickHelp()
	{
		GameObject TextPopupPrefab		= MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
		// The help popup is added as a child of this panel, so closing the panel removes it as
		// well.
		var Instance	= NGUITools.AddChild(gameObject, TextPopupPrefab).GetComponent<NGUITextPopup>();
		Instance.SetText(DataManager.TEXT("TroopsAdjutant tooltip"));
	}

    /// <summary>
    /// Builds a retry box with no close button and a 60000 ms (60 s) wait; the callback is
    /// registered in the third slot of registerEvent.
    /// </summary>
    public static void RetryConnectMessageBox(EventDelegate callback)
	{
		string title	= DataManager.TEXT("Error");
		string message = DataManager.TEXT("Disconnect server. retry connect.");
		var message_box = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
        message_box.EnableCloseButton(false);
        message_box.waitTimeByMilliseconds = 60000;
        message_box.registerEvent(null, null, callback, null);
	}

	/// <summary>
	/// Opens the shop on its gold tab under the UIRoot found among this panel's children.
	/// EventDelegate.Set replaces the back button's click handlers, so back runs ShopClose.
	/// </summary>
	public void GoToShop()
	{
		shopObj = NGUITools.AddChild(gameObject.GetComponentInChildren<UIRoot>().gameObject, nguiWidget.shopPrefab);
		ShopScene shop = shopObj.GetComponent<ShopScene>();
		shop.SetTapToggle(ShopScene.EShopKind.GOLD);
        EventDelegate.Set(shop.nguiWidget.BackBtn.GetComponent<UIButton>().onClick, ShopClose);
	}

	/// <summary>
	/// Destroys the opened shop and clears the reference, so calling it again does nothing.
	/// </summary>
	public void ShopClose()
	{
        if (shopObj != null)
        {
            DestroyImmediate(shopObj.gameObject);
            shopObj = null;
        }
	}

	/// <summary>
	/// Resends the cure request for the adjutant stored in targetAdjutant, the same call that the
	/// retry box makes.
	/// </summary>
	private void ReConnect()
	{
		MainController.dataMgr.SCV_CureAdjutant(targetAdjutant.strID, CureAdjutantCallback);
	}
}
