/*
 * Drives an achievement window with four tabs, each holding a scrolling list of achievement rows.
 * Awake requests the player's progress from the server, and the reply fills the DataManager page
 * list. SetAchievementInfo2 then joins that list with the static achievement table to build one
 * list per tab, plus a top item for three of the tabs. Claiming a reward sends a request whose
 * callback updates currencies, adjutants and items, advances the achievement level and rebuilds
 * the lists. For "Get All", OnClickGetAll and the reward callback call each other so that one
 * claimable achievement is claimed per round trip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NGUIAchievement : MonoBehaviour
{
	/// <summary>
	/// Toggle group number for the tab toggles; OnTabChange passes the same value, 8, as a literal.
	/// </summary>
	private const int TAB_TOGGLE_GROUP = 8;

	private const int TAB_COUNT = 4;

	/// <summary>
	/// Index 0 of the per-tab arrays is the daily tab.
	/// </summary>
	private int tabIndex;

	private int tabWeeklyIndex = 1;

	private int tabMonthlyIndex = 2;

	/// <summary>
	/// Continuous tab index. Awake overwrites it with 3, so afterwards it equals tabMissionIndex
	/// and CONTINUE and DOMINION entries share list 3.
	/// </summary>
	private int tab = 2;

	private int tabMissionIndex = 3;

	/// <summary>
	/// One toggle per tab; Start wires each one to OnTabChange.
	/// </summary>
	public UIToggle[] tabAchievement = new UIToggle[4];

	public UIButton getAllButton;

	/// <summary>
	/// One scroll list per tab, filled from lisAchievementData at the same index.
	/// </summary>
	public AdvenceListContent[] scrollViewContent = new AdvenceListContent[4];

	/// <summary>
	/// Per-tab marker, shown by CheckExclam when that tab has a reward ready to claim.
	/// </summary>
	public UITexture[] exclams = new UITexture[4];

	/// <summary>
	/// Highlighted rows for the daily, weekly and monthly tabs, filled from table entries whose
	/// strMainAchieve is "TRUE".
	/// </summary>
	public NGUIAchievementItem[] topItems = new NGUIAchievementItem[3];

	/// <summary>
	/// Per-tab row data (NGUIAchievementItemData boxed as object); all four lists are replaced on
	/// every SetAchievementInfo2 call.
	/// </summary>
	private List<object>[] lisAchievementData = new List<object>[4];

	public GameObject gotchaPrefab;

	protected NGUIGotcha m_nguiGotcha;

	public GameObject gotchaAdjutantResultPrefab;

	protected NGUIGotchaAdjutantResult m_nguiGotchaAdjutantResult;

	public UILabel[] tabNames;

	public UILabel[] tabNames2;

	protected UIToggle currentTabToggle;

	/// <summary>
	/// Id of the achievement whose reward request is in flight; OnCompletedRewardCallback reads it
	/// to know what was claimed.
	/// </summary>
	protected int currentAchievement = -1;

	/// <summary>
	/// True while a Get All chain is running; each successful reward callback then calls
	/// GetAllReward again instead of closing the wait screen.
	/// </summary>
	protected bool rewardAll;

	/// <summary>
	/// Counters for one Get All run, reset in OnClickGetAll and used by GetAllReward to pick its
	/// closing message.
	/// </summary>
	protected int completedCount;

	protected int randomCount;

	protected int adjutantCount;

	private void Awake()
	{
		// Localizes child labels first; the tab labels are set explicitly right after.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		// Hides every tab marker until CheckExclam has real data to judge by.
		for (int i = 0; i < lisAchievementData.Length; i++)
		{
			NGUITools.SetActive(exclams[i].gameObject, false);
		}
		this.tab = 3;
		this.tabNames[this.tabIndex].text = DataManager.TEXT("Daily Achieve");
		this.tabNames[this.tabWeeklyIndex].text = DataManager.TEXT("Weekly Achievement");
		this.tabNames[this.tabMonthlyIndex].text = DataManager.TEXT("Month Achievement");
		this.tabNames[this.tab].text = DataManager.TEXT("Continuous Achievement");
		// The second label set copies the text just assigned to the first, so the order of these
		// blocks matters.
		this.tabNames2[this.tabIndex].text = this.tabNames[this.tabIndex].text;
		this.tabNames2[this.tabWeeklyIndex].text = this.tabNames[this.tabWeeklyIndex].text;
		this.tabNames2[this.tabMonthlyIndex].text = this.tabNames[this.tabMonthlyIndex].text;
		this.tabNames2[this.tabMissionIndex].text = this.tabNames[this.tabMissionIndex].text;
		// The wait screen stays up until RequestMyAchievementListCallback ends it.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GetMyAchievementList(new DataManager.HttpCallback(this.RequestMyAchievementListCallback));
	}

	private void Start()
	{
		for (int i = 0; i < 4; i++)
		{
			// Any tab change calls OnTabChange, which records the active toggle that GetAllReward
			// later reads.
			EventDelegate.Add(this.tabAchievement[i].onChange, new EventDelegate(this, "OnTabChange"));
		}
	}

	private void RequestMyAchievementListCallback(WWWProxy www)
	{
		// Ends the wait screen first so every path out of this callback, including errors,
		// releases it.
		NGUIWaitScreen.End();
		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>RequestMyAchievementListCallback : Cannot Connect to Server</color>");
		}
		else if (www.isDone)
		{
			DataManager.DebugLog("RequestMyAchievementListCallback : " + www.text);
			SimpleJSON.JSONNode jSONNode = SimpleJSON.JSON.Parse(www.text);
			// The result code is parsed as an int and cast to E_ERROR_TYPE; only SUCCESS reaches
			// the data branch, other codes show the network error box.
			int num = int.Parse((string)jSONNode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE eRROR_TYPE = (E_ERROR_TYPE)num;
			if (eRROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode jSONNode2 = jSONNode["data"];
				if (jSONNode2 != null)
				{
					SimpleJSON.JSONArray jSONArray = (SimpleJSON.JSONArray)jSONNode2["mission"];
					// The page list is cleared only when a data node exists, so a reply without
					// data leaves the previous progress in place.
					DataManager.GetInstance().AchievementPageList.Clear();
					for (int i = 0; i < jSONArray.Count; i++)
					{
						SimpleJSON.JSONNode jSONNode3 = jSONArray[i];
						if (jSONNode3 != null)
						{
							// Entries whose value is the text "null" are skipped and leave no
							// page-list entry.
							if (!(jSONNode3.Value == "null"))
							{
								stAchievementData stAchievementData = new stAchievementData();
								stAchievementData.nIndex = jSONNode3["index"].AsInt;
								stAchievementData.nCount = jSONNode3["count"].AsInt;
								stAchievementData.nMissionLevel = jSONNode3["missionLv"].AsInt;
								stAchievementData.bReward = ((jSONNode3["reward"].AsInt != 0) ? true : false);
								// Keyed by the achievement index, so a duplicate index in the
								// reply overwrites the earlier entry.
								DataManager.GetInstance().AchievementPageList[stAchievementData.nIndex] = stAchievementData;
							}
						}
					}
				}
				// Rebuilds the tab lists from the new progress, then lets the lobby refresh its
				// own achievement indicator.
				this.SetAchievementInfo();
				LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
				if (lobbyScene != null)
				{
					lobbyScene.CheckAchievement();
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eRROR_TYPE, null, null, null);
			}
		}
	}

	public void SetAchievementInfo()
	{
		this.SetAchievementInfo2();
	}

	/// <summary>
	/// For each entry of the static table it merges the player's saved progress into an
	/// stAchievementListData. Entries with a non-zero nPageIndex are grouped and collapsed to one
	/// row per group. The rest go straight into the tab named by strPage. Each tab is then sorted,
	/// pushed to its scroll view, and CheckExclam runs.
	/// </summary>
	public void SetAchievementInfo2()
	{
		for (int i = 0; i < this.lisAchievementData.Length; i++)
		{
			this.lisAchievementData[i] = new List<object>();
		}
		// Groups entries by nPageIndex; each group later becomes a single row that shows its
		// current step.
		Dictionary<int, ArrayList> dictionary = new Dictionary<int, ArrayList>();
		foreach (KeyValuePair<int, stAchievementBasic> keyValuePair in DataManager.stAchivementTable)
		{
			int num = 0;
			stAchievementData stAchievementData;
			// Entries with saved progress use their mission level minus one as a zero-based level;
			// entries without it stay at level 0.
			if (DataManager.GetInstance().AchievementPageList.TryGetValue(keyValuePair.Value.m_Id, out stAchievementData))
			{
				num = stAchievementData.nMissionLevel - 1;
			}
			NGUIAchievement.stAchievementListData stAchievementListData = default(NGUIAchievement.stAchievementListData);
			stAchievementListData.nID = keyValuePair.Value.m_Id;
			stAchievementListData.nPageIndex = keyValuePair.Value.nPageIndex;
			// The goal grows by nMissionCountAddValue per level. Example: m_Goal 10, add value 5,
			// server missionLv 3 gives num 2 and a goal of 10 + 5 * 2 = 20.
			stAchievementListData.nMissionCount = keyValuePair.Value.m_Goal + keyValuePair.Value.nMissionCountAddValue * num;
			stAchievementListData.nMyCount = stAchievementData.nCount;
			stAchievementListData.nRewardStringDefine = keyValuePair.Value.nRewardStringDefine;
			stAchievementListData.strRewardType = keyValuePair.Value.m_RewardType;
			stAchievementListData.strRewardIndex = keyValuePair.Value.strReward;
			stAchievementListData._reward_amount = keyValuePair.Value.m_RewardCount;
			stAchievementListData.bIsComplete = stAchievementData.bReward;
			stAchievementListData.nMissionLevel = num;
			// Clamps progress to the goal so a count of 25 against a goal of 20 shows as 20 and
			// the completion ratio never exceeds 1.
			if (stAchievementListData.nMyCount > stAchievementListData.nMissionCount)
			{
				stAchievementListData.nMyCount = stAchievementListData.nMissionCount;
			}
			if (!(keyValuePair.Value.m_Title == "Mission_Capture"))
			{
				// "_Grade" mission titles are formatted with the one-based level and the goal plus
				// one.
				if (keyValuePair.Value.m_Title.Contains("Mission_") && keyValuePair.Value.m_Title.Contains("_Grade"))
				{
					stAchievementListData.strTitle = string.Format(DataManager.TEXT(keyValuePair.Value.m_Title), stAchievementListData.nMissionLevel + 1, stAchievementListData.nMissionCount + 1);
				}
				else if (keyValuePair.Value.m_Title == "Mission_AccountGrade")
				{
					// Account grade missions search the promotion table for the entry whose
					// m_Level equals the goal and show that grade's name; the row then becomes a
					// one-step check with goal 1 and progress capped at 1.
					foreach (KeyValuePair<int, stPromotionData> keyValuePair2 in DataManager.PromotionTable)
					{
						if (keyValuePair2.Value.m_Level == stAchievementListData.nMissionCount)
						{
							stAchievementListData.strTitle = string.Format(DataManager.TEXT(keyValuePair.Value.m_Title), stAchievementListData.nMissionLevel + 1, DataManager.TEXT(keyValuePair2.Value.m_Name));
							stAchievementListData.nMissionCount = 1;
							if (stAchievementListData.nMyCount >= stAchievementListData.nMissionCount)
							{
								stAchievementListData.nMyCount = 1;
							}
							break;
						}
					}
					// When the goal value is 40, the title is replaced with the "Grade13" text and
					// progress is taken from the promotion list count plus one.
					if (stAchievementListData.nMissionCount == 40)
					{
						stAchievementListData.strTitle = DataManager.TEXT("Grade13");
						stAchievementListData.nMyCount = DataManager.GetInstance().PromotionList.Count + 1;
					}
				}
				else
				{
					stAchievementListData.strTitle = string.Format(DataManager.TEXT(keyValuePair.Value.m_Title), stAchievementListData.nMissionLevel + 1, stAchievementListData.nMissionCount);
				}
			}
			else
			{
				// For capture missions the goal value is a key into the dominion table and names
				// the state in the title; the goal then becomes 1 and progress is capped at 1, so
				// the row reads done or not done.
				int key = stAchievementListData.nMissionCount;
				stDominionState stDominionState;
				if (DataManager.DicDominionInfo.TryGetValue(key, out stDominionState))
				{
					stAchievementListData.strTitle = string.Format(DataManager.TEXT(keyValuePair.Value.m_Title), DataManager.TEXT(stDominionState.strStateName));
				}
				stAchievementListData.nMissionCount = 1;
				if (stAchievementListData.nMyCount >= stAchievementListData.nMissionCount)
				{
					stAchievementListData.nMyCount = 1;
				}
			}
			// Entries with a non-zero page index are only collected here; which tab they land on
			// is decided after the loop from the row CheckMission chooses.
			if (stAchievementListData.nPageIndex != 0)
			{
				ArrayList arrayList;
				if (dictionary.TryGetValue(stAchievementListData.nPageIndex, out arrayList))
				{
					arrayList.Add(stAchievementListData);
				}
				else
				{
					arrayList = new ArrayList();
					arrayList.Add(stAchievementListData);
					dictionary.Add(stAchievementListData.nPageIndex, arrayList);
				}
			}
			else
			{
				NGUIAchievementItemData ngUIAchievementItemData = new NGUIAchievementItemData();
				ngUIAchievementItemData.achievementData = stAchievementListData;
				ngUIAchievementItemData.OnAchievementButton = new NGUIAchievementItemData.OnClickAchievementButton(this.OnClickAchievementButton);
				// Page index 0 entries are placed by strPage. On DAY, WEEK and MONTH a main entry
				// fills the tab's top item instead of a list row. Entries with any other strPage
				// value are not shown.
				if (keyValuePair.Value.strPage == "DAY")
				{
					if (keyValuePair.Value.strMainAchieve == "TRUE")
					{
						this.topItems[this.tabIndex].SetInfo(ngUIAchievementItemData);
					}
					else
					{
						this.lisAchievementData[this.tabIndex].Add(ngUIAchievementItemData);
					}
				}
				else if (keyValuePair.Value.strPage == "WEEK")
				{
					if (keyValuePair.Value.strMainAchieve == "TRUE")
					{
						this.topItems[this.tabWeeklyIndex].SetInfo(ngUIAchievementItemData);
					}
					else
					{
						this.lisAchievementData[this.tabWeeklyIndex].Add(ngUIAchievementItemData);
					}
				}
				else if (keyValuePair.Value.strPage == "MONTH")
				{
					if (keyValuePair.Value.strMainAchieve == "TRUE")
					{
						this.topItems[this.tabMonthlyIndex].SetInfo(ngUIAchievementItemData);
					}
					else
					{
						this.lisAchievementData[this.tabMonthlyIndex].Add(ngUIAchievementItemData);
					}
				}
				else if (keyValuePair.Value.strPage == "CONTINUE")
				{
					this.lisAchievementData[this.tab].Add(ngUIAchievementItemData);
				}
				else if (keyValuePair.Value.strPage == "DOMINION")
				{
					this.lisAchievementData[this.tabMissionIndex].Add(ngUIAchievementItemData);
				}
			}
		}
		foreach (KeyValuePair<int, ArrayList> keyValuePair3 in dictionary)
		{
			// The dictionary never holds key 0, since such entries went straight to the tabs
			// above.
			if (keyValuePair3.Key != 0)
			{
				// Sorts the group by ID, then CheckMission picks the row to show; the tab comes
				// from that chosen entry's table row.
				ArrayList arrayList2 = this.CalcGroupMission(keyValuePair3.Value);
				NGUIAchievementItemData ngUIAchievementItemData2 = new NGUIAchievementItemData();
				ngUIAchievementItemData2.achievementData = this.CheckMission(arrayList2);
				ngUIAchievementItemData2.OnAchievementButton = new NGUIAchievementItemData.OnClickAchievementButton(this.OnClickAchievementButton);
				stAchievementBasic stAchievementBasic;
				if (DataManager.stAchivementTable.TryGetValue(ngUIAchievementItemData2.achievementData.nID, out stAchievementBasic))
				{
					if (stAchievementBasic.strPage == "DAY")
					{
						this.lisAchievementData[this.tabIndex].Add(ngUIAchievementItemData2);
					}
					else if (stAchievementBasic.strPage == "WEEK")
					{
						this.lisAchievementData[this.tabWeeklyIndex].Add(ngUIAchievementItemData2);
					}
					else if (stAchievementBasic.strPage == "MONTH")
					{
						this.lisAchievementData[this.tabMonthlyIndex].Add(ngUIAchievementItemData2);
					}
					else if (stAchievementBasic.strPage == "CONTINUE")
					{
						this.lisAchievementData[this.tab].Add(ngUIAchievementItemData2);
					}
					else if (stAchievementBasic.strPage == "DOMINION")
					{
						this.lisAchievementData[this.tabMissionIndex].Add(ngUIAchievementItemData2);
					}
				}
			}
		}
		for (int i = 0; i < this.lisAchievementData.Length; i++)
		{
			List<object> list = this.lisAchievementData[i];
			// Completed rows sort after unfinished ones, because false compares below true. Two
			// rows with zero progress compare equal. Otherwise the higher ratio comes first: 8/10
			// (0.8) is placed before 3/10 (0.3).
			list.Sort(delegate(object x, object y)
			{
				NGUIAchievementItemData itemX = (NGUIAchievementItemData)x;
				NGUIAchievementItemData itemY = (NGUIAchievementItemData)y;
				float rateX = (float)itemX.achievementData.nMyCount / (float)itemX.achievementData.nMissionCount;
				float rateY = (float)itemY.achievementData.nMyCount / (float)itemY.achievementData.nMissionCount;
				if (itemX.achievementData.bIsComplete || itemY.achievementData.bIsComplete)
				{
					return itemX.achievementData.bIsComplete.CompareTo(itemY.achievementData.bIsComplete);
				}
				if (itemX.achievementData.nMyCount == 0 && itemY.achievementData.nMyCount == 0)
				{
					return 0;
				}
				return rateY.CompareTo(rateX);
			});
		}
		for (int j = 0; j < 4; j++)
		{
			// Hands each rebuilt list to its scroll view; the two flags are passed unchanged from
			// here.
			this.scrollViewContent[j].setData(this.lisAchievementData[j], false, true);
		}
		this.CheckExclam();
	}

	/// <summary>
	/// Sorts the group in place by ascending nID using mySort and returns that same list.
	/// </summary>
	private ArrayList CalcGroupMission(ArrayList arlData)
	{
		IComparer comparer = new NGUIAchievement.mySort();
		arlData.Sort(comparer);
		return arlData;
	}

	/// <summary>
	/// Walks the ID-sorted group and returns the first entry that is unclaimed and not past its
	/// goal. If none qualifies, the loop ends on the last entry, so a finished chain shows its
	/// final step. The group is never empty, because each group is created with one entry.
	/// </summary>
	private NGUIAchievement.stAchievementListData CheckMission(ArrayList arlData)
	{
		NGUIAchievement.stAchievementListData stAchievementListData = (NGUIAchievement.stAchievementListData)arlData[0];
		foreach (NGUIAchievement.stAchievementListData stAchievementListData2 in arlData)
		{
			stAchievementListData = stAchievementListData2;
			if (stAchievementListData2.nMyCount <= stAchievementListData2.nMissionCount && !stAchievementListData2.bIsComplete)
			{
				break;
			}
		}
		return stAchievementListData;
	}

	private void CheckExclam()
	{
		// A tab's marker is on when any row in its list has reached its goal and is not yet
		// claimed. Top items are not checked.
		for (int i = 0; i < this.lisAchievementData.Length; i++)
		{
			NGUITools.SetActive(this.exclams[i].gameObject, false);
			foreach (object obj in this.lisAchievementData[i])
			{
				NGUIAchievementItemData ngUIAchievementItemData = (NGUIAchievementItemData)obj;
				if (ngUIAchievementItemData.achievementData.nMyCount >= ngUIAchievementItemData.achievementData.nMissionCount && !ngUIAchievementItemData.achievementData.bIsComplete)
				{
					NGUITools.SetActive(this.exclams[i].gameObject, true);
					break;
				}
			}
		}
	}

	private void OnTabChange()
	{
		// GetActiveToggle returns null while no toggle in group 8 is active, so currentTabToggle
		// can be null until a tab is chosen.
		this.currentTabToggle = UIToggle.GetActiveToggle(8);
		if (this.currentTabToggle != null)
		{
			DataManager.DebugLog("current tab name : " + this.currentTabToggle.name);
		}
	}

	/// <summary>
	/// Entry point for a row's claim button, and for GetAllReward. Reward types that create
	/// adjutants are stopped with a yes/no box, which offers the inventory, when storage is full;
	/// any other claim sends the reward request for this id.
	/// </summary>
	public void OnClickAchievementButton(NGUIAchievementItemData a_data)
	{
		DataManager.DebugLog("OnClickAchievementButton =" + a_data.achievementData.nID);
		this.currentAchievement = a_data.achievementData.nID;
		if (a_data.achievementData.strRewardType == EAchievementRewardType.RANDOM.ToString())
		{
			// A random reward can give either an adjutant or an adjutant item, so both the
			// adjutant slots and the equipment slots must have room.
			if (DataManager.GetInstance().AdjutantList.Count >= DataManager.GetInstance().RowAdjucatntSlotCount)
			{
				string title = DataManager.TEXT("Notice_title");
				string message = DataManager.TEXT("AdjutantSlot_Gacha");
				NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
				nguimessageBox.registerEvent(new EventDelegate(delegate()
				{
					this.GotoInventory(InventoryScene.EStartState.ADJUTANT_TAB);
				}), null, null, null);
				return;
			}
			if (DataManager.GetInstance().AdjutantEquipItemSlotCount <= DataManager.GetInstance().AdjutantEquipItemList.Count)
			{
				string title2 = DataManager.TEXT("Notice_title");
				string message2 = DataManager.TEXT("AdjutantItemSlot_GameStart");
				NGUIMessageBox nguimessageBox2 = NGUIMessageBox.CreateMessageBox(title2, message2, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
				nguimessageBox2.registerEvent(new EventDelegate(delegate()
				{
					this.GotoInventory(InventoryScene.EStartState.ADJUTANTITEM_TAB);
				}), null, null, null);
				return;
			}
		}
		else if (a_data.achievementData.strRewardType == EAchievementRewardType.ADJUTANT.ToString() && DataManager.GetInstance().AdjutantList.Count >= DataManager.GetInstance().RowAdjucatntSlotCount)
		{
			NGUIMessageBox nguimessageBox3 = NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Notice_title"), DataManager.TEXT("Max Adjutant slot - Mission"), NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			nguimessageBox3.registerEvent(new EventDelegate(delegate()
			{
				this.GotoInventory(InventoryScene.EStartState.ADJUTANT_TAB);
			}), null, null, null);
			return;
		}
		// The wait screen is ended by OnCompletedRewardCallback, or by GetAllReward at the end of
		// a Get All chain.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_RequestAchievementReward(this.currentAchievement, new DataManager.HttpCallback(this.OnCompletedRewardCallback));
	}

	/// <summary>
	/// Does nothing without a lobby scene. Otherwise it closes this window through its parent
	/// before moving to the inventory at the requested tab.
	/// </summary>
	private void GotoInventory(InventoryScene.EStartState a_startState = InventoryScene.EStartState.NONE)
	{
		LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
		if (lobbyScene != null)
		{
			this.OnClickClose(null);
			lobbyScene.InvenSceneMove(a_startState);
		}
	}

	/// <summary>
	/// Handles a claim reply. It applies the new balances and any adjutant or item granted,
	/// advances the local progress for currentAchievement and rebuilds the tabs. It then either
	/// continues a Get All chain or ends the wait screen. Any failure ends the wait screen and
	/// stops the chain.
	/// </summary>
	private void OnCompletedRewardCallback(WWWProxy www)
	{
		if (www.error != null)
		{
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>RequestMyAchievementListCallback : Cannot Connect to Server</color>");
			this.rewardAll = false;
		}
		else if (www.isDone)
		{
			DataManager.DebugLog("OnCompletedRewardCallback : " + www.text);
			SimpleJSON.JSONNode jSONNode = SimpleJSON.JSON.Parse(www.text);
			int num = int.Parse((string)jSONNode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE eRROR_TYPE = (E_ERROR_TYPE)num;
			if (eRROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode jSONNode2 = jSONNode["data"];
				if (jSONNode2 != null)
				{
					int num2 = jSONNode2["friendPoint"].AsInt;
					// Ticket counts start at zero rather than at the current values, so each is
					// written as zero unless the reply contains it.
					int num3 = 0;
					int num4 = 0;
					int num5 = 0;
					SimpleJSON.JSONNode jSONNode3 = jSONNode2["ticket"];
					if (jSONNode3 != null)
					{
						if (jSONNode3["ticket_0_count"] != null)
						{
							num3 = jSONNode3["ticket_0_count"].AsInt;
						}
						if (jSONNode3["ticket_1_count"] != null)
						{
							num4 = jSONNode3["ticket_1_count"].AsInt;
						}
						if (jSONNode3["ticket_2_count"] != null)
						{
							num5 = jSONNode3["ticket_2_count"].AsInt;
						}
					}
					// Currencies start from the current values and are replaced by any absolute
					// value in the reply.
					int num6 = DataManager.GetInstance().Gold;
					int num7 = DataManager.GetInstance().Ruby;
					int num8 = DataManager.GetInstance().RealRuby;
					int num9 = DataManager.GetInstance().BonusRuby;
					int num10 = DataManager.GetInstance().CurCrystalCount;
					if (jSONNode2["gold"] != null)
					{
						num6 = jSONNode2["gold"].AsInt;
					}
					if (jSONNode2["ruby"] != null)
					{
						num7 = jSONNode2["ruby"].AsInt;
					}
					if (jSONNode2["realRuby"] != null)
					{
						num8 = jSONNode2["realRuby"].AsInt;
					}
					if (jSONNode2["bonusRuby"] != null)
					{
						num9 = jSONNode2["bonusRuby"].AsInt;
					}
					if (jSONNode2["crystal"] != null)
					{
						num10 = jSONNode2["crystal"].AsInt;
					}
					// "item" and "value" describe a single grant; it is added on top of the
					// balances read above. Example: gold 100 in the reply plus item "gold" with
					// value 50 stores 150.
					if (jSONNode2["item"] != null)
					{
						string a = (string)jSONNode2["item"];
						if (a == "gold")
						{
							num6 += jSONNode2["value"].AsInt;
						}
						if (a == "ruby")
						{
							num7 += jSONNode2["value"].AsInt;
						}
						if (a == "realRuby")
						{
							num8 += jSONNode2["value"].AsInt;
						}
						if (a == "bonusRuby")
						{
							num9 += jSONNode2["value"].AsInt;
						}
						if (a == "crystal")
						{
							num10 += jSONNode2["value"].AsInt;
						}
						if (a == "adjutant")
						{
							SimpleJSON.JSONArray jSONArray = jSONNode2["value"].AsArray;
							if (jSONArray != null)
							{
								if (jSONArray.Count > 0)
								{
									stAdjutant stAdjutant = new stAdjutant();
									// Only the first adjutant in the array is read. It is added
									// and shown only if its key exists in the adjutant data table.
									stAdjutant.ParseSCV(jSONArray[0]);
									stAdjutantData stAdjutantData;
									if (DataManager.GetAdjutantData(stAdjutant.strDefaultKey, out stAdjutantData))
									{
										DataManager.GetInstance().AdjutantList.Add(stAdjutant);
										this.OnAdjutantResult(stAdjutant);
										// Grades of SS and above are announced in chat as
										// GAIN-nickname/adjutant key/server id.
										if (stAdjutantData.grade >= GRADE_TYPE.SS)
										{
											int nGameServerID = 6;
											string text = string.Concat(new string[]
											{
												"GAIN-",
												DataManager.GetInstance().NickName,
												"/",
												stAdjutant.strDefaultKey,
												"/",
												nGameServerID.ToString()
											});
											MainController.dataMgr.CHAT_BroadCast(text);
										}
									}
								}
							}
						}
					}
					DataManager.GetInstance().Gold = num6;
					DataManager.GetInstance().Ruby = num7;
					DataManager.GetInstance().RealRuby = num8;
					DataManager.GetInstance().BonusRuby = num9;
					DataManager.GetInstance().FriendshipSCV = num2;
					DataManager.GetInstance().CurCrystalCount = num10;
					DataManager.GetInstance().ExchangeTicket[0] = num3;
					DataManager.GetInstance().ExchangeTicket[1] = num4;
					DataManager.GetInstance().ExchangeTicket[2] = num5;
					if (jSONNode2["adjutant"] != null)
					{
						stAdjutant stAdjutant2 = new stAdjutant();
						SimpleJSON.JSONArray jSONArray2 = jSONNode2["adjutant"].AsArray;
						if (jSONArray2 != null)
						{
							if (jSONArray2.Count > 0)
							{
								stAdjutant2.ParseSCV(jSONArray2[0]);
								stAdjutantData stAdjutantData2;
								if (DataManager.GetAdjutantData(stAdjutant2.strDefaultKey, out stAdjutantData2))
								{
									DataManager.GetInstance().AdjutantList.Add(stAdjutant2);
									stAchievementBasic a_basic;
									// GetAchievementBasic's return value is compared with the
									// requested id to check that the table row was found before
									// strReward is used as a shop id.
									int achievementBasic = DataManager.GetAchievementBasic(this.currentAchievement, out a_basic);
									if (achievementBasic == this.currentAchievement)
									{
										stShopData stShopData;
										if (!DataManager.GetShopData(int.Parse(a_basic.strReward), out stShopData))
										{
											return;
										}
										// The minimum starts at int.MaxValue and the maximum at 0.
										// Each item code containing ADJUTANT_STAR has that text
										// removed and the remaining number parsed: codes ending 3
										// and 5 give a range of 3 to 5. Codes that fail to parse
										// are skipped.
										int num11 = 2147483647;
										int num12 = 0;
										for (int i = 0; i < stShopData.nProductNum.Length; i++)
										{
											if (stShopData.ItemCode[i].Contains("ADJUTANT_STAR"))
											{
												string s = stShopData.ItemCode[i].Replace("ADJUTANT_STAR", string.Empty);
												int num13 = 0;
												if (int.TryParse(s, out num13))
												{
													num11 = Mathf.Min(num11, num13);
													num12 = Mathf.Max(num12, num13);
												}
											}
										}
										this.OnGotchaWithAdjutant(stShopData, stAdjutant2, num11, num12);
									}
								}
							}
						}
					}
					if (jSONNode2["adjutantItem"] != null)
					{
						stAdjutantEquipItem stAdjutantEquipItem = new stAdjutantEquipItem();
						SimpleJSON.JSONArray jSONArray3 = jSONNode2["adjutantItem"].AsArray;
						if (jSONArray3 != null)
						{
							if (jSONArray3.Count > 0)
							{
								stAdjutantEquipItem.ParseSCV(jSONArray3[0]);
								stAdjutantItem stAdjutantItem;
								if (DataManager.GetAdjutantItem(stAdjutantEquipItem.id, out stAdjutantItem))
								{
									DataManager.GetInstance().AdjutantEquipItemList.Add(stAdjutantEquipItem);
									stAchievementBasic a_basic2;
									int achievementBasic2 = DataManager.GetAchievementBasic(this.currentAchievement, out a_basic2);
									if (achievementBasic2 == this.currentAchievement)
									{
										stShopData stShopData2;
										if (!DataManager.GetShopData(int.Parse(a_basic2.strReward), out stShopData2))
										{
											return;
										}
										int num14 = 2147483647;
										int num15 = -2147483648;
										string text2 = string.Empty;
										string text3 = string.Empty;
										// The first item code picks the prefix to strip and the
										// sort key passed on to the gotcha popup; an unmatched
										// code leaves both empty.
										if (stShopData2.ItemCode != null && stShopData2.ItemCode.Length > 0)
										{
											if (stShopData2.ItemCode[0].Contains("ADJUTANT_EQUIP_"))
											{
												text2 = string.Empty;
												text3 = "ADJUTANT_EQUIP_";
											}
											else if (stShopData2.ItemCode[0].Contains("REDBIRD_PACKAGE_"))
											{
												text2 = "REDBIRD";
												text3 = "REDBIRD_PACKAGE_";
											}
											else if (stShopData2.ItemCode[0].Contains("WHITETIGER_PACKAGE_"))
											{
												text2 = "WHITETIGER";
												text3 = "WHITETIGER_PACKAGE_";
											}
											else if (stShopData2.ItemCode[0].Contains("BLACKTURTLE_PACKAGE_"))
											{
												text2 = "BLACKTURTLE";
												text3 = "BLACKTURTLE_PACKAGE_";
											}
											else if (stShopData2.ItemCode[0].Contains("BLUEDRAGON_PACKAGE_"))
											{
												text2 = "BLUEDRAGON";
												text3 = "BLUEDRAGON_PACKAGE_";
											}
										}
										// Each matching code is turned into a rarity key,
										// "GUARDIAN" or "RT_" plus the code's suffix, and its
										// string-define value widens the min/max range shown by
										// the popup.
										for (int j = 0; j < stShopData2.nProductNum.Length; j++)
										{
											if (stShopData2.ItemCode[j].Contains(text3))
											{
												string text4 = string.Empty;
												if (stShopData2.ItemCode[j].Contains("_PACKAGE_GUARDIAN"))
												{
													text4 = "GUARDIAN";
												}
												else
												{
													text4 = "RT_" + stShopData2.ItemCode[j].Replace(text3, string.Empty);
												}
												int stringDefine = DataManager.GetStringDefine(text4);
												num14 = Mathf.Min(num14, stringDefine);
												num15 = Mathf.Max(num15, stringDefine);
											}
										}
										this.OnGotchaWithAdjutantItem(stShopData2, stAdjutantEquipItem, num14, num15, text2);
									}
								}
							}
						}
					}
					if (NGUITopContainer.ms_cInstance != null)
					{
						NGUITopContainer.ms_cInstance.Refresh();
					}
					stAchievementData stAchievementData;
					stAchievementBasic stAchievementBasic;
					// Advances the local progress so the list shows the new state without a new
					// server request: the level rises while below nLevelCount, and otherwise the
					// achievement is marked claimed with its count set to the base goal.
					if (DataManager.GetInstance().AchievementPageList.TryGetValue(this.currentAchievement, out stAchievementData))
					{
						int num16 = DataManager.GetAchievementBasic(stAchievementData.nIndex, out stAchievementBasic);
						if (num16 == this.currentAchievement)
						{
							int nLevelCount = stAchievementBasic.nLevelCount;
							if (stAchievementData.nMissionLevel < nLevelCount)
							{
								stAchievementData.nMissionLevel++;
							}
							else
							{
								stAchievementData.bReward = true;
								stAchievementData.nCount = stAchievementBasic.m_Goal;
							}
							DataManager.GetInstance().AchievementPageList[this.currentAchievement] = stAchievementData;
						}
					}
					// Rebuilds the tabs from the updated progress; a chained GetAllReward relies
					// on this so an achievement it just claimed is not picked again.
					this.SetAchievementInfo();
					base.SendMessageUpwards("RefreshNotice");
					if (NGUITopContainer.ms_cInstance != null)
					{
						NGUITopContainer.ms_cInstance.Refresh();
					}
					// During Get All, the wait screen stays up and the next claim starts from
					// here.
					if (this.rewardAll)
					{
						this.GetAllReward();
					}
					else
					{
						NGUIWaitScreen.End();
					}
					this.CheckExclam();
				}
				// Runs on every successful reply, even when the data node is missing.
				MainController.dataMgr.RefreshUserMoney();
			}
			else
			{
				NGUIWaitScreen.End();
				this.rewardAll = false;
				NGUIMessageBox.CreateMessageBoxForNetworkError(eRROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// Starts a Get All chain: counters reset, the wait screen shows, and GetAllReward claims the
	/// first eligible row.
	/// </summary>
	public void OnClickGetAll(GameObject go)
	{
		this.rewardAll = true;
		NGUIWaitScreen.Begin(true);
		this.completedCount = 0;
		this.randomCount = 0;
		this.adjutantCount = 0;
		this.GetAllReward();
	}

	/// <summary>
	/// Claims at most one achievement per call on the current tab, top item first and then the
	/// list. Claims of the random and adjutant types are only counted, never sent. When nothing
	/// more can be claimed it ends the chain and shows a summary. It needs currentTabToggle to have
	/// been set by OnTabChange.
	/// </summary>
	private void GetAllReward()
	{
		int num = -1;
		// Maps the active toggle's object name to a tab index; an unknown name leaves -1 and goes
		// straight to the summary.
		if (this.currentTabToggle.name == "TabDaily")
		{
			num = 0;
		}
		else if (this.currentTabToggle.name == "TabWeekly")
		{
			num = 1;
		}
		else if (this.currentTabToggle.name == "TabContinuous")
		{
			num = 2;
		}
		else if (this.currentTabToggle.name == "TabDominion")
		{
			num = 3;
		}
		if (num != -1)
		{
			if (this.topItems.Length > num && this.topItems[num] != null)
			{
				NGUIAchievementItemData data = this.topItems[num].GetData();
				if (data != null && data.achievementData.nMyCount >= data.achievementData.nMissionCount && !data.achievementData.bIsComplete)
				{
					if (data.achievementData.strRewardType == EAchievementRewardType.RANDOM.ToString())
					{
						this.randomCount++;
					}
					else if (data.achievementData.strRewardType == EAchievementRewardType.ADJUTANT.ToString())
					{
						this.adjutantCount++;
					}
					else
					{
						// Returns right after sending the request; the reward callback calls back
						// into this method, which continues the chain.
						this.OnClickAchievementButton(data);
						this.completedCount++;
						return;
					}
				}
			}
			foreach (object obj in this.lisAchievementData[num])
			{
				NGUIAchievementItemData ngUIAchievementItemData = (NGUIAchievementItemData)obj;
				if (ngUIAchievementItemData.achievementData.nMyCount >= ngUIAchievementItemData.achievementData.nMissionCount && !ngUIAchievementItemData.achievementData.bIsComplete)
				{
					if (ngUIAchievementItemData.achievementData.strRewardType == EAchievementRewardType.RANDOM.ToString())
					{
						this.randomCount++;
					}
					else if (ngUIAchievementItemData.achievementData.strRewardType == EAchievementRewardType.ADJUTANT.ToString())
					{
						this.adjutantCount++;
					}
					else
					{
						this.OnClickAchievementButton(ngUIAchievementItemData);
						this.completedCount++;
						return;
					}
				}
			}
		}
		NGUIWaitScreen.End();
		this.rewardAll = false;
		// Any successful claim shows the all-rewards message. If only random or adjutant rewards
		// were found, a different notice is shown instead.
		if (this.completedCount > 0)
		{
			string title = DataManager.TEXT("Achievement Get Reward");
			string message = DataManager.TEXT("All Reward Get");
			NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else if (this.completedCount == 0 && (this.randomCount > 0 || this.adjutantCount > 0))
		{
			string title2 = DataManager.TEXT("Mail");
			string message2 = DataManager.TEXT("Mail Request Error (Gotcha)");
			NGUIMessageBox.CreateMessageBox(title2, message2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
	}

	public void OnClickClose(GameObject go)
	{
		// The parent that receives OnClickAchievementClose decides how the window closes.
		base.SendMessageUpwards("OnClickAchievementClose");
	}

	/// <summary>
	/// Keeps at most one gotcha popup: any previous one is destroyed before a new one is created at
	/// depth 100.
	/// </summary>
	private void OnGotchaWithAdjutant(stShopData a_shopData, stAdjutant a_adj, int a_star_min, int a_star_max)
	{
		if (this.m_nguiGotcha != null)
		{
			NGUITools.Destroy(this.m_nguiGotcha.gameObject);
			this.m_nguiGotcha = null;
		}
		this.m_nguiGotcha = NGUITools.AddChild(base.gameObject, this.gotchaPrefab).GetComponent<NGUIGotcha>();
		this.m_nguiGotcha.SetDepth(100);
		this.m_nguiGotcha.SetInfoAdjutantFree(a_shopData, a_adj.strDefaultKey, a_star_min, a_star_max, "ORIGINAL");
	}

	private void OnGotchaWithAdjutantItem(stShopData a_shopData, stAdjutantEquipItem a_item, int a_star_min, int a_star_max, string a_sortKey)
	{
		if (this.m_nguiGotcha != null)
		{
			NGUITools.Destroy(this.m_nguiGotcha.gameObject);
			this.m_nguiGotcha = null;
		}
		this.m_nguiGotcha = NGUITools.AddChild(base.gameObject, this.gotchaPrefab).GetComponent<NGUIGotcha>();
		this.m_nguiGotcha.SetDepth(100);
		this.m_nguiGotcha.SetInfoAdjutantEquipItem(a_shopData, a_item, a_star_min, a_star_max, a_sortKey, false);
	}

	/// <summary>
	/// Creates the result popup without removing any earlier one. Its three panels are placed 5, 6
	/// and 7 above this panel's depth, so a panel at depth 20 gives 25, 26 and 27.
	/// </summary>
	private void OnAdjutantResult(stAdjutant a_adj)
	{
		GameObject gameObject = NGUITools.AddChild(base.gameObject, this.gotchaAdjutantResultPrefab);
		this.m_nguiGotchaAdjutantResult = gameObject.GetComponent<NGUIGotchaAdjutantResult>();
		if (this.m_nguiGotchaAdjutantResult != null)
		{
			this.m_nguiGotchaAdjutantResult.SetResult(a_adj, new NGUIGotchaAdjutantResult.OnClickCloseAdjutantResult(this.OnClickCloseAdjutantResult));
			UIPanel component = base.GetComponent<UIPanel>();
			if (component != null)
			{
				this.m_nguiGotchaAdjutantResult.uiRootPanel.depth = component.depth + 5;
				this.m_nguiGotchaAdjutantResult.uiFXPanel.depth = component.depth + 6;
				this.m_nguiGotchaAdjutantResult.uiFrontPanel.depth = component.depth + 7;
			}
		}
	}

	/// <summary>
	/// Destroys the gotcha popup and clears the reference, so a later OnGotcha call creates a fresh
	/// one.
	/// </summary>
	public void OnClickGotchaClose()
	{
		if (this.m_nguiGotcha != null)
		{
			NGUITools.Destroy(this.m_nguiGotcha.gameObject);
			this.m_nguiGotcha = null;
		}
	}

	public void OnClickCloseAdjutantResult()
	{
		if (this.m_nguiGotchaAdjutantResult != null)
		{
			NGUITools.Destroy(this.m_nguiGotchaAdjutantResult.gameObject);
			this.m_nguiGotchaAdjutantResult = null;
		}
	}

	/// <summary>
	/// One achievement row as built by SetAchievementInfo2. The underscore properties are second
	/// names for existing fields, so reading or writing through either name uses the same storage.
	/// </summary>
	public struct stAchievementListData
	{
		public int nID;

		public string strTitle;

		public int nMissionLevel;

		public int nPageIndex;

		/// <summary>
		/// Progress, clamped to nMissionCount when built; capture and account grade rows use 0 or
		/// 1.
		/// </summary>
		public int nMyCount;

		/// <summary>
		/// Goal for the current level; capture and account grade rows set it to 1.
		/// </summary>
		public int nMissionCount;

		/// <summary>
		/// Copied from the server's reward flag; true once the achievement has been claimed at its
		/// last level.
		/// </summary>
		public bool bIsComplete;

		public string strRewardType;

		public string strRewardIndex;

		public int nRewardStringDefine;

		// How many of the reward the mission gives (the table's reward count).
		public int _reward_amount;

		public string _reward_type { get { return strRewardType; } set { strRewardType = value; } }
		public string _reward_value { get { return strRewardIndex; } set { strRewardIndex = value; } }
		public string _locTitle { get { return strTitle; } set { strTitle = value; } }
		public int _clear_count { get { return nMyCount; } set { nMyCount = value; } }
		public int _clear_rule_value { get { return nMissionCount; } set { nMissionCount = value; } }
	}

	/// <summary>
	/// Orders boxed stAchievementListData values by ascending nID; anything else passed in fails
	/// the cast.
	/// </summary>
	public class mySort : IComparer
	{
		public int Compare(object x, object y)
		{
			NGUIAchievement.stAchievementListData stAchievementListData = (NGUIAchievement.stAchievementListData)x;
			NGUIAchievement.stAchievementListData stAchievementListData2 = (NGUIAchievement.stAchievementListData)y;
			return stAchievementListData.nID.CompareTo(stAchievementListData2.nID);
		}
	}
}
