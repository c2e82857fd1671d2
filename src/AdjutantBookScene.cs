/*
 * Shows an adjutant collection book. It asks the server which adjutants the player has collected,
 * sorts every catalogue entry from DataManager.GetAllData into ten episode tabs and a set of
 * special books, and shows them ten cards per page. Start calls OnAdjutantList, and unless
 * isNotice is set its callback runs InitAdjutantData (which fills the episode lists through
 * DataMake) and then PageOpen. Tab clicks, star filter toggles, name search results and special
 * book clicks each rebuild _currentEpisodeAdjutant and end in ListChange, which recreates the card
 * objects and refreshes the page labels and buttons. TabFillterNum, isSpecialTap, isFillterStatus
 * and CurPage are shared by all these paths and decide which list and which counts are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class AdjutantBookScene : UIController
{
	/// <summary>
	/// Aliases parentController; OnClickBackButton uses it to decide which scene to return to.
	/// </summary>
	private UIController scenePrev { get { return parentController; } set { parentController = value; } }
	[Serializable]
	public class NGUIWidget
	{
		public UITexture BG;

		/// <summary>
		/// Ten anchors, one per episode tab. Awake puts a tab under each one and names it by its
		/// index.
		/// </summary>
		public UIWidget[] uiEquipPlace = new UIWidget[10];

		/// <summary>
		/// Ten card slots, one per card on a page; the count matches AdjutantCardMax.
		/// </summary>
		public UIWidget[] CardContainer = new UIWidget[10];

		public UILabel fillterLabel;

		public UILabel RewardLabel;

		public UILabel AdjutantCountLabel;

		public UILabel PageCountLabel;

		public UILabel CloseLabel;

		public UIWidget searchUnActiveBG;

		public UILabel searchUnActiveLabel;

		public UITexture nextBtnTexture;

		public UITexture preBtnTexture;

		public UIButton fillterButton;

		public UIButton rewardButton;

		public UITexture SpecialTexture;

		public UITexture SpecialNoticeTexture;

		public UITexture SpecialLabel;

		public UITexture SpecialNextBtn;

		public UITexture SpecialPreBtn;
	}

	public delegate void DelegateAction(int nValue);

	public const int nMaxAdjutantCard = 0x2710;

	/// <summary>
	/// Number of episode tabs, and also the number of star levels (1 to 10) used to fill the star
	/// filter lists.
	/// </summary>
	private const int AdjutantEpisodeTab = 10;

	/// <summary>
	/// Cards per page; PageReset, PageCheck and the CardContainer size all depend on it.
	/// </summary>
	private const int AdjutantCardMax = 10;

	/// <summary>
	/// Receives NoncollectedAdjutantCount instead of the book being built when isNotice is set.
	/// </summary>
	private DelegateAction mNoticeAlarmCheck;

	private int TotalPage;

	private int CurPage;

	private int TotalSpecialPage;

	private int CurSpecialPage;

	/// <summary>
	/// Selected episode tab: 0 is the all tab, 1 to 9 are episodes, and 10000 while the special
	/// view is open.
	/// </summary>
	private int TabFillterNum = 0;

	/// <summary>
	/// Owned count shown before the slash in AdjutantCountLabel; the total after the slash is the
	/// size of _currentEpisodeAdjutant.
	/// </summary>
	private int totalCards = 0;

	/// <summary>
	/// Entries whose Confirm is 0. It is reset only in the list callback; the special callback adds
	/// to it.
	/// </summary>
	private int NoncollectedAdjutantCount = 0;

	/// <summary>
	/// While true, OnClickEpisodeTab ignores clicks; star clicks clear it through
	/// SearchNameUnActive.
	/// </summary>
	public bool bSerchingName = false;

	private bool isNotice = false;

	private bool isSpecialTap;

	/// <summary>
	/// True while the filter panel is open. Only then does _starTabFillterList limit which cards
	/// EpisodeListChange keeps.
	/// </summary>
	private bool isFillterStatus = false;

	/// <summary>
	/// Number of the selected special book; indexes epsodeSpecialList, and 10000 plus it is the
	/// reward key.
	/// </summary>
	private int specialIndex = 0;

	/// <summary>
	/// When true, SetFilterMoveUp keeps the star list and BtnCheck keeps the reward button lit on
	/// the all tab. OnClickEpisodeTab clears it.
	/// </summary>
	private bool isSendServerTab = false;

	/// <summary>
	/// Counts server entries skipped as duplicate adjutantIndex values; EpisodeListChange subtracts
	/// it from the all tab's owned total.
	/// </summary>
	private int specialDataChage = 0;

	private int specialBookIndex = 0;

	/// <summary>
	/// starListMin and starListMax form the half-open range of _currentEpisodeAdjutant shown on the
	/// current page; PageReset sets both.
	/// </summary>
	private int starListMin;

	private int starListMax;

	/// <summary>
	/// Called when a book request fails, before the retry box appears.
	/// </summary>
	private EventDelegate.Callback DataMakeEventFucntion;

	public NGUIWidget nguiWidget;

	public GameObject mAdjutantPref;

	public GameObject mAdjutantTabPref;

	public GameObject mAdjutantFilterPref;

	public GameObject mAdjutantRewardPref;

	public GameObject BookBG;

	public GameObject mAdjutantDeletePosNotiPref;

	public GameObject SearchNameUnActivePref;

	public GameObject specialInfo;

	private AdjutantEpisodeTabUI[] mAdjutantEpiTab = new AdjutantEpisodeTabUI[10];

	private AdjutantBookFilterUI mAdjutantFilter;

	private AdjutantBookRewardPopUp mAdjutantReward;

	private NGUIAdjutantCardNew mNGUIAdjutantCard = null;

	public bool Debug_Mode = false;

	/// <summary>
	/// One entry per adjutant reported by the server, holding the key, Confirm and GetReward.
	/// </summary>
	private List<UIUserAdjutant> _currentStageAdjutant = new List<UIUserAdjutant>();

	/// <summary>
	/// Indexed by episode number, so index 0 is the all tab and matches TabFillterNum.
	/// </summary>
	private List<EpisodeAbjutant> epsodeList = new List<EpisodeAbjutant>();

	/// <summary>
	/// Indexed by special book number, which is the reward key minus 10000.
	/// </summary>
	private List<EpisodeAbjutant> epsodeSpecialList = new List<EpisodeAbjutant>();

	/// <summary>
	/// Cards of the current view, sorted by star; paging reads ranges of this list.
	/// </summary>
	private List<UICard> _currentEpisodeAdjutant = new List<UICard>();

	/// <summary>
	/// Star levels allowed while filtering. Holding all of 1 to 10 means no star limit.
	/// </summary>
	private List<int> _starTabFillterList = new List<int>();

	private List<int> starTabFillterListTempList = new List<int>();

	/// <summary>
	/// Reward state per episode, appended in server order so index matches TabFillterNum; 0 means
	/// not yet taken.
	/// </summary>
	private List<int> rewardList = new List<int>();

	/// <summary>
	/// Maps each special reward key (10000 and up) to its taken state; 0 means not taken.
	/// </summary>
	private Dictionary<int, int> SpecialrewardList = new Dictionary<int, int>();

	/// <summary>
	/// Only y changes: 40 when the filter panel slides in, 150 when it slides out.
	/// </summary>
	private UnityEngine.Vector3 _selectFilterPos = default(UnityEngine.Vector3);

	private UnityEngine.Vector3 _selectSpecialPos = default(UnityEngine.Vector3);

	/// <summary>
	/// The three special book objects on the current special page; each is destroyed before it is
	/// replaced.
	/// </summary>
	private GameObject[] SpecialCardContainer = new GameObject[3];

	public override void Awake()
	{
		DataManager.DebugLog("AdjutantBookScene Awake");
		m_eScene = E_SCENE.eSCENE_ADJUTENT_BOOK;
		InitLocalize();
		// Each tab's name is its index, which OnClickEpisodeTab parses to select the episode.
		for (int i = 0; i < AdjutantEpisodeTab; i++)
		{
			mAdjutantEpiTab[i] = NGUITools.AddChild(nguiWidget.uiEquipPlace[i].gameObject, mAdjutantTabPref).GetComponent<AdjutantEpisodeTabUI>();
			mAdjutantEpiTab[i].name = i.ToString();
			mAdjutantEpiTab[i].onClickEpisodeTab = OnClickEpisodeTab;
			mAdjutantEpiTab[i].SetEpisodeNotify(false);
		}
		// The filter panel starts hidden and shows on OnClickFillterButton; its star clicks and
		// close come back through the two delegates.
		mAdjutantFilter = NGUITools.AddChild(nguiWidget.BG.gameObject, mAdjutantFilterPref).GetComponent<AdjutantBookFilterUI>();
		mAdjutantFilter.gameObject.SetActive(false);
		mAdjutantFilter.onClickStarTap = OnClickStarTap;
		mAdjutantFilter.onFilterClose = OnFilterClose;
		mAdjutantFilter.gameObject.transform.localPosition = new Vector3(0f, 60f, 0f);
		mAdjutantFilter.SetParent(this);
		nguiWidget.SpecialLabel.gameObject.SetActive(false);
		mAdjutantReward = NGUITools.AddChild(nguiWidget.BG.gameObject, mAdjutantRewardPref).GetComponent<AdjutantBookRewardPopUp>();
		mAdjutantReward.gameObject.SetActive(false);
		mAdjutantReward.SetParents(this);
		// Hides the "no search result" label and shows the normal background.
		SerchResultNullActive(false);
		starTabFillterListTempList = new List<int>();
	}

	private void Start()
	{
		// While the wait screen is up, Update ignores Escape. RequestAdjutantEpisodeCallback ends
		// it after PageOpen's confirm request returns.
		NGUIWaitScreen.Begin(true);
		isNotice = false;
		OnAdjutantList();
	}

	private void Update()
	{
		// Escape does nothing while waiting or while a child controller is open. It closes at most
		// one open card info panel per press, and goes back only when no panel was open.
		if (!NGUIWaitScreen.IsWait() && childController == null && Input.GetKeyDown(KeyCode.Escape))
		{
			for (int i = 0; i < nguiWidget.CardContainer.Length; i++)
			{
				if (nguiWidget.CardContainer[i].GetComponentInChildren<NGUIAdjutantCardNew>() != null)
				{
					mNGUIAdjutantCard = nguiWidget.CardContainer[i].GetComponentInChildren<NGUIAdjutantCardNew>();
					if (mNGUIAdjutantCard.GetActiveAdjutantInfo())
					{
						mNGUIAdjutantCard.OnClickStageAdjutantInfoClose();
						return;
					}
				}
			}
			OnClickBackButton(null);
		}
	}

	/// <summary>
	/// Reuses the book request only to count unconfirmed adjutants. The fields are set after the
	/// request is sent and are read when its callback runs.
	/// </summary>
	public void NoticeAlarmCheck(DelegateAction mFuntion, bool noticecheck, EventDelegate.Callback NoticeFunction)
	{
		OnAdjutantList();
		mNoticeAlarmCheck = mFuntion;
		isNotice = noticecheck;
		DataMakeEventFucntion = NoticeFunction;
	}

	public void OnAdjutantList()
	{
		MainController.dataMgr.SCV_RequestAdjutantBookList(RequestAdjutantListCallback_Internal);
	}

	public void RequestAdjutantListCallback_Internal(WWWProxy response)
	{
		// Clearing first keeps a retried request from adding the same entries twice.
		_currentStageAdjutant.Clear();
		// On a network error DataMakeEventFucntion is called, then a retry box resends the same
		// request to this callback.
		if (response.error != null)
		{
			if (DataMakeEventFucntion != null)
			{
				DataMakeEventFucntion();
			}
			DataManager.DebugLog("<color=red>SCV_RequestAdjutantBookList : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(delegate
			{
				MainController.dataMgr.SCV_RequestAdjutantBookList(RequestAdjutantListCallback_Internal);
			}));
		}
		else
		{
			// An unfinished response is dropped without any further action.
			if (!response.isDone)
			{
				return;
			}
			JSONNode jSONNode = JSONNode.Parse(response.text);
			int num = int.Parse(jSONNode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE eRROR_TYPE = (E_ERROR_TYPE)num;
			if (eRROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode jSONNode2 = jSONNode["myInfo"];
				if (jSONNode2 != null)
				{
					// One reward state per episode, appended in the order received.
					JSONArray jSONArray = (JSONArray)jSONNode2["rewardState"];
					for (int i = 0; i < jSONArray.Count; i++)
					{
						rewardList.Add(int.Parse(jSONArray[i]));
					}
					NoncollectedAdjutantCount = 0;
					// bookInfo is an array of arrays; empty inner arrays are skipped.
					JSONArray jSONArray2 = (JSONArray)jSONNode2["bookInfo"];
					if (jSONArray2 != null)
					{
						for (int j = 0; j < jSONArray2.Count; j++)
						{
							if (jSONArray2[j].Count != 0)
							{
								JSONArray jSONArray3 = (JSONArray)jSONArray2[j];
								for (int k = 0; k < jSONArray3.Count; k++)
								{
									JSONNode jSONNode3 = jSONArray3[k];
									stAdjutant stAdjutant = new stAdjutant();
									stAdjutant.EquipItem = new stAdjutantEquipItem[2];
									UIUserAdjutant uIUserAdjutant = new UIUserAdjutant();
									if (jSONNode3["adjutantIndex"] != null)
									{
										stAdjutant.strDefaultKey = (string)jSONNode3["adjutantIndex"];
									}
									uIUserAdjutant.mStageAdjutant = stAdjutant;
									if (jSONNode3["confirm"] != null)
									{
										uIUserAdjutant.Confirm = jSONNode3["confirm"].AsInt;
									}
									// Linear scan by adjutantIndex: a repeated entry is not added
									// again but is counted in specialDataChage.
									bool flag = false;
									foreach (UIUserAdjutant item in _currentStageAdjutant)
									{
										if (item.mStageAdjutant.adjutantIndex == uIUserAdjutant.mStageAdjutant.adjutantIndex)
										{
											flag = true;
										}
									}
									if (!flag)
									{
										_currentStageAdjutant.Add(uIUserAdjutant);
									}
									else
									{
										specialDataChage++;
									}
									// Counted even when the entry was a duplicate.
									if (uIUserAdjutant.Confirm == 0)
									{
										NoncollectedAdjutantCount++;
									}
								}
							}
						}
					}
				}
				// The special book button is greyed with a grayscale shader and disabled. A new
				// material is made only if none is set or its shader differs.
				if (nguiWidget.SpecialTexture.material == null || nguiWidget.SpecialTexture.material.shader.name != "TK/UnlitGrayscale")
				{
					nguiWidget.SpecialTexture.material = new Material(Shader.Find("TK/UnlitGrayscale"));
				}
				nguiWidget.SpecialTexture.gameObject.GetComponent<UIButton>().defaultColor = new Color(0.5f, 0.5f, 0.5f);
				nguiWidget.SpecialTexture.gameObject.GetComponent<UIButton>().enabled = false;
				// Notice callers get just the count; otherwise the episode lists are built and the
				// first page opens.
				if (isNotice)
				{
					mNoticeAlarmCheck(NoncollectedAdjutantCount);
				}
				else
				{
					InitAdjutantData();
					PageOpen();
				}
			}
			else
			{
				// On a server error code, notice callers still get whatever count the field holds
				// at that point.
				NGUIMessageBox.CreateMessageBoxForNetworkError(eRROR_TYPE);
				if (isNotice)
				{
					mNoticeAlarmCheck(NoncollectedAdjutantCount);
				}
			}
		}
	}

	public void RequestAdjutantSpecialListCallback_Internal(WWWProxy response)
	{
		// Rebuilds SpecialrewardList with every reward whose episode is 10000 or more, each
		// starting at 0 before server states are applied.
		SpecialrewardList.Clear();
		Dictionary<int, AdjutantBookReward> dicAdjutantReward = DataManager.GetDicAdjutantReward();
		foreach (KeyValuePair<int, AdjutantBookReward> item in dicAdjutantReward)
		{
			if (item.Value.mEpisode >= 10000)
			{
				SpecialrewardList.Add(item.Value.mEpisode, 0);
			}
		}
		if (response.error != null)
		{
			if (DataMakeEventFucntion != null)
			{
				DataMakeEventFucntion();
			}
			DataManager.DebugLog("<color=red>RequestAdjutantSpecialListCallback_Internal : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(delegate
			{
				MainController.dataMgr.SCV_RequestAdjutantSpecialBookList(RequestAdjutantSpecialListCallback_Internal);
			}));
		}
		else if (response.isDone)
		{
			JSONNode jSONNode = JSONNode.Parse(response.text);
			int num = int.Parse(jSONNode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE eRROR_TYPE = (E_ERROR_TYPE)num;
			if (eRROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode jSONNode2 = jSONNode["specialInfo"];
				if (jSONNode2 != null)
				{
					// A server state changes only a key already in the list; unknown indexes are
					// ignored.
					if (jSONNode2["rewardState"] != null)
					{
						JSONArray jSONArray = (JSONArray)jSONNode2["rewardState"];
						for (int i = 0; i < jSONArray.Count; i++)
						{
							if (jSONArray[i] != null)
							{
								JSONNode jSONNode3 = jSONArray[i];
								int num3 = 0;
								int value = 0;
								if (jSONNode3["index"] != null && jSONNode3["confirm"] != null)
								{
									num3 = jSONNode3["index"].AsInt;
									value = jSONNode3["confirm"].AsInt;
									if (SpecialrewardList.ContainsKey(num3))
									{
										SpecialrewardList[num3] = value;
									}
								}
							}
						}
					}
					// Entries are appended to _currentStageAdjutant with no duplicate check.
					// NoncollectedAdjutantCount is not reset here, so it adds to the earlier
					// count.
					JSONArray jSONArray2 = (JSONArray)jSONNode2["specialInfo"];
					if (jSONArray2 != null)
					{
						for (int j = 0; j < jSONArray2.Count; j++)
						{
							if (jSONArray2[j].Count != 0)
							{
								JSONArray jSONArray3 = (JSONArray)jSONArray2[j];
								for (int k = 0; k < jSONArray3.Count; k++)
								{
									JSONNode jSONNode4 = jSONArray3[k];
									stAdjutant aCurrStageAdjutant = new stAdjutant();
									aCurrStageAdjutant.EquipItem = new stAdjutantEquipItem[2];
									UIUserAdjutant uIUserAdjutant = new UIUserAdjutant();
									if (jSONNode4["adjutantIndex"] != null)
									{
										aCurrStageAdjutant.strDefaultKey = (string)jSONNode4["adjutantIndex"];
									}
									uIUserAdjutant.mStageAdjutant = aCurrStageAdjutant;
									if (jSONNode4["confirm"] != null)
									{
										uIUserAdjutant.Confirm = jSONNode4["confirm"].AsInt;
									}
									// getReward is read without a null check, unlike adjutantIndex
									// and confirm.
									uIUserAdjutant.GetReward = jSONNode4["getReward"].AsInt;
									_currentStageAdjutant.Add(uIUserAdjutant);
									if (uIUserAdjutant.Confirm == 0)
									{
										NoncollectedAdjutantCount++;
									}
								}
							}
						}
					}
				}
				if (isNotice)
				{
					mNoticeAlarmCheck(NoncollectedAdjutantCount);
				}
				else
				{
					InitAdjutantData();
					PageOpen();
				}
			}
		}
	}

	public static void RetryConnectMessageBox(EventDelegate okEvent)
	{
		string title = DataManager.TEXT("Error");
		string msg = DataManager.TEXT("Disconnect server. retry connect.");
		// The box has no close button, so OK, which runs okEvent, is the only way out.
		// waitTimeByMilliseconds is 60000, which is 60 seconds.
		NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
		nGUIMessageBox.EnableCloseButton(false);
		nGUIMessageBox.waitTimeByMilliseconds = 60000;
		nGUIMessageBox.registerEvent(null, null, okEvent);
	}

	public void InitAdjutantData()
	{
		for (int i = 0; i < AdjutantEpisodeTab; i++)
		{
			// Episode 0 is the all tab. Special books use the EpisodeIndex values from 10000, one for
			// each special reward and at least three.
			EpisodeAbjutant episodeAbjutant = new EpisodeAbjutant();
			episodeAbjutant.EpisodeIndex = i;
			episodeAbjutant.SetTabUI(mAdjutantEpiTab[i].gameObject);
			epsodeList.Add(episodeAbjutant);
		}
		// At least three special entries exist even with fewer rewards. For example, 5 special
		// rewards give indexes 10000 to 10004, and 2 give 10000 to 10002.
		for (int j = 0; j < Math.Max(3, SpecialrewardList.Count); j++)
		{
			EpisodeAbjutant episodeAbjutant2 = new EpisodeAbjutant();
			episodeAbjutant2.EpisodeIndex = 10000 + j;
			epsodeSpecialList.Add(episodeAbjutant2);
		}
		DataMake();
		string text = string.Empty;
		// Tabs with no cards are hidden. Tab 0 gets the total label, and tab k gets the text for
		// key AdjutantBook_Episode{k}_Name, so tab 3 uses AdjutantBook_Episode3_Name.
		for (int k = 0; k < epsodeList.Count; k++)
		{
			if (epsodeList[k].EpisodeList.Count == 0)
			{
				mAdjutantEpiTab[k].gameObject.SetActive(false);
				continue;
			}
			if (k == 0)
			{
				text = DataManager.TEXT("AdjutantBook_EpisodeTap_Total");
				epsodeList[k].SetNameLabel(text);
				continue;
			}
			text = "AdjutantBook_Episode" + k + "_Name";
			text = DataManager.TEXT(text);
			epsodeList[k].SetNameLabel(text);
		}
		// The filter panel gets the episode lists, and its name search reports back through
		// SetEpisodeAdjutantList.
		mAdjutantFilter.SetUserAdjutantList(epsodeList);
	}

	/// <summary>
	/// Places each catalogue entry in the episodes listed in its comma-separated EpisodeNum. It
	/// sets owned state, level and unconfirmed markers from _currentStageAdjutant.
	/// </summary>
	private void DataMake()
	{
		int num = 0;
		int num2 = 0;
		ArrayList listIndex = DataManager.m_AdjutantStorageItemList;
		foreach (KeyValuePair<string, stAdjutantData> allDatum in DataManager.GetAllData())
		{
			num = 0;
			// The same UICard object is added to every episode the entry lists. That is why the
			// all tab removes repeats with DeleteDuplicate.
			UICard uICard = new UICard();
			uICard.AdjutantData = allDatum.Value;
			string[] array = allDatum.Value.EpisodeNum.Split(',');
			// An entry whose first episode value is -1 is left out of the book.
			if (int.Parse(array[0]) == -1)
			{
				continue;
			}
			bool flag = false;
			int num3 = 0;
			for (int i = 0; i < array.Length; i++)
			{
				int num4 = int.Parse(array[i]);
				// A value above 10 names a special book: 10002 % 10000 gives book 2. Once set,
				// flag stays true for the rest of this entry's values.
				if (num4 > 10)
				{
					num3 = num4 % 10000;
					flag = true;
				}
				if (num4 <= -1)
				{
					continue;
				}
				foreach (UIUserAdjutant item in _currentStageAdjutant)
				{
					// Matching is by adjutantIndex. An unconfirmed match marks its episode or
					// special book as new and gives the card Confirm 0.
					if (item.mStageAdjutant.adjutantIndex.Equals(allDatum.Value.adjutantIndex))
					{
						if (!flag)
						{
							if (item.Confirm == 0)
							{
								epsodeList[num4].SetiNotifyNewCheck(0);
								uICard.Confirm = 0;
							}
						}
						else if (item.Confirm == 0)
						{
							epsodeSpecialList[num3].SpecialNotiStatus = 0;
							uICard.Confirm = 0;
						}
						num2 = -1;
						// Every branch assigns iLv, so num2 ends as the level of the last matching
						// storage item. If none matches it stays -1, and the card shows level 1.
						foreach (stAdjutant item2 in listIndex)
						{
							if (item2.strDefaultKey.Equals(item.mStageAdjutant.adjutantIndex))
							{
								if (num2 > 0)
								{
									if ((int)item2.iLv > num2)
									{
										num2 = item2.iLv;
									}
									else
									{
										num2 = item2.iLv;
									}
								}
								else
								{
									num2 = item2.iLv;
								}
							}
						}
						if (num2 == -1)
						{
							uICard.Data = 1;
						}
						else
						{
							uICard.Data = num2;
						}
						num = 1;
						// Counts owned special entries whose reward was not collected;
						// OnClickRewardButton offers the special reward only when this is 0.
						if (item.GetReward == 0 && flag)
						{
							epsodeSpecialList[num3].specialNotiAvailable++;
						}
					}
				}
				// num is reset only per catalogue entry, so once owned it stays 1 for the entry's
				// later episode values.
				if (num == 0)
				{
					uICard.Data = 1;
				}
				if (num == 1)
				{
					if (flag)
					{
						epsodeSpecialList[num3].OwnAdjutantCount++;
					}
					else
					{
						epsodeList[num4].OwnAdjutantCount++;
					}
				}
				uICard.Owned = num;
				if (flag)
				{
					epsodeSpecialList[num3].EpisodeList.Add(uICard);
				}
				else
				{
					epsodeList[num4].EpisodeList.Add(uICard);
				}
			}
		}
		// Updates the special book badge from the SpecialNotiStatus values set above.
		SpecialBookNotify();
	}

	private void PageOpen()
	{
		// Marks the all tab as seen and sends its confirm request. That response ends the wait
		// screen from Start.
		epsodeList[0].SetiNotifyNewCheck(1);
		MainController.dataMgr.SCV_RequestAdjutantBookEpisodeConfirm(RequestAdjutantEpisodeCallback, 0);
		// Set to 1 so the click on tab 0 below gets past OnClickEpisodeTab's same-tab guard.
		TabFillterNum = 1;
		for (int i = 0; i < AdjutantEpisodeTab; i++)
		{
			_starTabFillterList.Add(i + 1);
		}
		OnClickEpisodeTab(mAdjutantEpiTab[0].gameObject);
	}

	/// <summary>
	/// Rebuilds _currentEpisodeAdjutant for the selected tab and sets totalCards, then redraws the
	/// page.
	/// </summary>
	public void EpisodeListChange()
	{
		_currentEpisodeAdjutant.Clear();
		if (TabFillterNum == 0)
		{
			if (isFillterStatus)
			{
				// Looping stars first collects cards grouped by star; the sort afterwards orders
				// them by star anyway.
				for (int i = 0; i < _starTabFillterList.Count; i++)
				{
					for (int j = 0; j < epsodeList.Count; j++)
					{
						for (int k = 0; k < epsodeList[j].EpisodeList.Count; k++)
						{
							if ((int)epsodeList[j].EpisodeList[k].AdjutantData.adjutantStar == _starTabFillterList[i] && DeleteDuplicate(epsodeList[j].EpisodeList[k].AdjutantData.adjutantIndex))
							{
								_currentEpisodeAdjutant.Add(epsodeList[j].EpisodeList[k]);
							}
						}
					}
				}
			}
			else
			{
				for (int l = 0; l < epsodeList.Count; l++)
				{
					for (int m = 0; m < epsodeList[l].EpisodeList.Count; m++)
					{
						if (DeleteDuplicate(epsodeList[l].EpisodeList[m].AdjutantData.adjutantIndex))
						{
							_currentEpisodeAdjutant.Add(epsodeList[l].EpisodeList[m]);
						}
					}
				}
			}
			// List.Sort is not stable, so cards with equal stars can come out in any order.
			_currentEpisodeAdjutant.Sort(CopareStar);
			if (isSpecialTap)
			{
				// In the special view the owned count comes from the selected special book, not
				// from the tabs.
				totalCards = epsodeSpecialList[specialIndex].OwnAdjutantCount;
			}
			else
			{
				int num = 0;
				for (int n = 0; n < epsodeList.Count; n++)
				{
					num += epsodeList[n].OwnAdjutantCount;
				}
				// Sum of owned counts across episodes, minus skipped duplicates. For example, 4
				// and 6 owned with specialDataChage 2 gives 8.
				totalCards = num - specialDataChage;
			}
		}
		else
		{
			if (isFillterStatus)
			{
				for (int num2 = 0; num2 < _starTabFillterList.Count; num2++)
				{
					for (int num3 = 0; num3 < epsodeList[TabFillterNum].EpisodeList.Count; num3++)
					{
						if ((int)epsodeList[TabFillterNum].EpisodeList[num3].AdjutantData.adjutantStar == _starTabFillterList[num2])
						{
							_currentEpisodeAdjutant.Add(epsodeList[TabFillterNum].EpisodeList[num3]);
						}
					}
				}
			}
			else
			{
				for (int num4 = 0; num4 < epsodeList[TabFillterNum].EpisodeList.Count; num4++)
				{
					_currentEpisodeAdjutant.Add(epsodeList[TabFillterNum].EpisodeList[num4]);
				}
			}
			_currentEpisodeAdjutant.Sort(CopareStar);
			if (isSpecialTap)
			{
				totalCards = epsodeSpecialList[specialIndex].OwnAdjutantCount;
			}
			else
			{
				totalCards = epsodeList[TabFillterNum].OwnAdjutantCount;
			}
		}
		ListChange();
	}

	/// <summary>
	/// Returns true when no card with this adjutantIndex is in _currentEpisodeAdjutant yet. It
	/// scans the list linearly.
	/// </summary>
	private bool DeleteDuplicate(string DataIndex)
	{
		foreach (UICard item in _currentEpisodeAdjutant)
		{
			if (DataIndex == item.AdjutantData.adjutantIndex)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Orders by star, lowest first.
	/// </summary>
	private static int CopareStar(UICard a, UICard b)
	{
		return ((int)a.AdjutantData.adjutantStar).CompareTo((int)b.AdjutantData.adjutantStar);
	}

	private void ListChange()
	{
		// The old cards are removed and the page range recomputed before new cards are placed.
		CardRemove();
		PageReset();
		int num = 0;
		// Slot num runs from 0 alongside i, so slot = i - starListMin and never passes 9.
		for (int i = starListMin; i < starListMax; i++)
		{
			mNGUIAdjutantCard = NGUITools.AddChild(nguiWidget.CardContainer[num].gameObject, mAdjutantPref.gameObject).GetComponent<NGUIAdjutantCardNew>();
			mNGUIAdjutantCard.SetInfo(SetAdjutant(_currentEpisodeAdjutant[i].AdjutantData), true, false);
			if (_currentEpisodeAdjutant[i].Owned == 0)
			{
				// An unowned card gets the BookBG overlay tinted black; the texture's alpha is
				// kept.
				UIPanel uIPanel = NGUITools.AddChild(mNGUIAdjutantCard.gameObject, BookBG.gameObject).GetComponent<UIPanel>();
				UITexture componentInChildren = uIPanel.GetComponentInChildren<UITexture>();
				Color color = componentInChildren.color;
				color.r = 0f;
				color.g = 0f;
				color.b = 0f;
				uIPanel.GetComponentInChildren<UITexture>().color = color;
			}
			else
			{
				if (_currentEpisodeAdjutant[i].Confirm == 0)
				{
					// An owned but unconfirmed card gets a notice badge at (-120, 200).
					UIPanel uIPanel2 = NGUITools.AddChild(mNGUIAdjutantCard.gameObject, mAdjutantDeletePosNotiPref.gameObject).GetComponent<UIPanel>();
					uIPanel2.gameObject.transform.localPosition = new Vector3(-120f, 200f, 0f);
				}
				mNGUIAdjutantCard.nguiWidget.lvLabel.text = "Lv " + _currentEpisodeAdjutant[i].Data;
			}
			mNGUIAdjutantCard.SetDepth(5);
			num++;
		}
		UICheck();
	}

	/// <summary>
	/// Turns CurPage into a range. Page 3 starts at 20; if the list has 20 or fewer cards the view
	/// falls back to page 1. With 23 cards, page 3 covers 20 to 23.
	/// </summary>
	private void PageReset()
	{
		starListMin = CurPage * AdjutantCardMax - AdjutantCardMax;
		if (_currentEpisodeAdjutant.Count <= starListMin)
		{
			CurPage = 1;
			starListMin = 0;
		}
		starListMax = starListMin + AdjutantCardMax;
		if (_currentEpisodeAdjutant.Count <= starListMax)
		{
			starListMax = _currentEpisodeAdjutant.Count;
		}
	}

	private void UICheck()
	{
		PageCheck();
		BtnCheck();
		EpisodeTabCheck();
	}

	private void PageCheck()
	{
		// Ceiling division: 23 cards give 3 pages, 20 give 2, an empty list gives 0.
		if (_currentEpisodeAdjutant.Count % AdjutantCardMax == 0)
		{
			TotalPage = _currentEpisodeAdjutant.Count / AdjutantCardMax;
		}
		else
		{
			TotalPage = _currentEpisodeAdjutant.Count / AdjutantCardMax + 1;
		}
		// The [00FFFF] and [-] tags are NGUI color markup around the owned count.
		nguiWidget.AdjutantCountLabel.text = DataManager.TEXT("AdjutantBook_adutantUserCount") + " [00FFFF]" + totalCards + "[-]/" + _currentEpisodeAdjutant.Count;
		nguiWidget.PageCountLabel.text = CurPage + "/" + TotalPage;
	}

	private void BtnCheck()
	{
		if (CurPage == TotalPage)
		{
			PageBtnUnActive(nguiWidget.nextBtnTexture);
		}
		else
		{
			PageBtnActive(nguiWidget.nextBtnTexture);
		}
		if (CurPage == 1)
		{
			PageBtnUnActive(nguiWidget.preBtnTexture);
		}
		else
		{
			PageBtnActive(nguiWidget.preBtnTexture);
		}
		UITexture componentInChildren = nguiWidget.RewardLabel.transform.parent.gameObject.GetComponentInChildren<UITexture>();
		// The reward button is dimmed (0.5 grey, 0.7 alpha) on the all tab outside the special
		// view, matching the early return in OnClickRewardButton.
		if (TabFillterNum == 0 && !isSendServerTab && !isSpecialTap)
		{
			PageBtnUnActive(componentInChildren, 0.5f, 0.7f);
		}
		else
		{
			PageBtnActive(componentInChildren);
		}
		if (isSpecialTap)
		{
			nguiWidget.fillterButton.enabled = false;
		}
		else
		{
			nguiWidget.fillterButton.enabled = true;
		}
	}

	/// <summary>
	/// Tab 0's badge shows when any episode, tab 0 included, still has notify state 0.
	/// </summary>
	private void EpisodeTabCheck()
	{
		bool active = false;
		for (int i = 0; i < epsodeList.Count; i++)
		{
			if (epsodeList[i].GetNotifyCheck() == 0)
			{
				active = true;
			}
		}
		mAdjutantEpiTab[0].gameObject.GetComponent<AdjutantEpisodeTabUI>().EpisodeTabNotify.gameObject.SetActive(active);
	}

	/// <summary>
	/// DestroyImmediate removes the cards at once. A plain Destroy waits until the end of the
	/// frame, so the new cards' GetComponentInChildren lookups would still find the old ones.
	/// </summary>
	public void CardRemove()
	{
		for (int i = 0; i < nguiWidget.CardContainer.Length; i++)
		{
			mNGUIAdjutantCard = nguiWidget.CardContainer[i].GetComponentInChildren<NGUIAdjutantCardNew>();
			if (mNGUIAdjutantCard != null)
			{
				UnityEngine.Object.DestroyImmediate(mNGUIAdjutantCard.gameObject);
			}
			mNGUIAdjutantCard = null;
		}
	}

	public void OnClickFillterButton()
	{
		// Opening the panel resets the stars to all 1 to 10 and turns the "all" toggle on, then
		// slides the panel to y 40 over 0.5 seconds.
		isFillterStatus = true;
		_starTabFillterList.Clear();
		for (int i = 0; i < AdjutantEpisodeTab; i++)
		{
			_starTabFillterList.Add(i + 1);
		}
		mAdjutantFilter.gameObject.SetActive(true);
		mAdjutantFilter.StarTotalUnActive();
		mAdjutantFilter.StarActive(0, state: true);
		mAdjutantFilter.SetInputText(DataManager.TEXT("AdjutantBook_SearchName"));
		mAdjutantFilter.uiLabel.text = string.Empty;
		_selectFilterPos.y = 40f;
		TweenPosition tweenPosition = TweenPosition.Begin(mAdjutantFilter.gameObject, 0.5f, _selectFilterPos);
		tweenPosition.method = UITweener.Method.EaseOut;
	}

	public void SearchNameUnActive()
	{
		SerchResultNullActive(false);
		bSerchingName = false;
		mAdjutantFilter.SetInputText(DataManager.TEXT("AdjutantBook_SearchName"));
	}

	/// <summary>
	/// Toggles one star level in the filter and rebuilds the list.
	/// </summary>
	private void StarTap(int nIndex)
	{
		int item = nIndex;
		int num = -1;
		// While every star is selected and "all" is on, the first star click clears the list, so
		// clicking star 3 leaves only star 3.
		if (_starTabFillterList.Count == AdjutantEpisodeTab && mAdjutantFilter.GetStatState(0))
		{
			_starTabFillterList.Clear();
			mAdjutantFilter.StarActive(0, state: false);
		}
		for (int i = 0; i < _starTabFillterList.Count; i++)
		{
			if (item == _starTabFillterList[i])
			{
				num = i;
			}
		}
		if (num == -1)
		{
			_starTabFillterList.Add(item);
		}
		else
		{
			// Removing the only remaining star is refused: the list stays as it is and no rebuild
			// happens.
			if (_starTabFillterList.Count == 1)
			{
				mAdjutantFilter.StarActive(nIndex, state: false);
				return;
			}
			_starTabFillterList.Remove(_starTabFillterList[num]);
		}
		EpisodeListChange();
	}

	public void TotalStarTap()
	{
		// While all stars are selected and "all" is on, the earlier picks are restored and their
		// toggles lit again.
		if (_starTabFillterList.Count == AdjutantEpisodeTab && mAdjutantFilter.GetStatState(0))
		{
			_starTabFillterList.Clear();
			if (starTabFillterListTempList.Count == 0)
			{
				_starTabFillterList.Add(1);
			}
			else
			{
				_starTabFillterList.Clear();
				for (int i = 0; i < starTabFillterListTempList.Count; i++)
				{
					_starTabFillterList.Add(starTabFillterListTempList[i]);
				}
				starTabFillterListTempList.Clear();
			}
			for (int j = 0; j < _starTabFillterList.Count; j++)
			{
				mAdjutantFilter.StarActive(_starTabFillterList[j], state: true);
			}
		}
		else
		{
			// Turning "all" on saves the current picks in starTabFillterListTempList. Turning it
			// off again restores them, or selects star 1 when nothing was saved.
			starTabFillterListTempList.Clear();
			for (int k = 0; k < _starTabFillterList.Count; k++)
			{
				starTabFillterListTempList.Add(_starTabFillterList[k]);
			}
			_starTabFillterList.Clear();
			for (int l = 0; l < AdjutantEpisodeTab; l++)
			{
				_starTabFillterList.Add(l + 1);
			}
			mAdjutantFilter.StarTotalUnActive();
		}
		EpisodeListChange();
	}

	public void OnFilterClose()
	{
		isFillterStatus = false;
		_selectFilterPos.y = 150f;
		TweenPosition tweenPosition = TweenPosition.Begin(mAdjutantFilter.gameObject, 0.5f, _selectFilterPos);
		tweenPosition.method = UITweener.Method.EaseOut;
		// When the tween finishes, NGUI calls SetFilterMoveUp on this object by name, so the
		// string must match the method name.
		tweenPosition.eventReceiver = base.gameObject;
		tweenPosition.callWhenFinished = "SetFilterMoveUp";
		SerchResultNullActive(state: false);
	}

	/// <summary>
	/// Runs after the close tween. It hides the panel, and unless isSendServerTab is set, resets
	/// the stars to all and rebuilds the normal view.
	/// </summary>
	public void SetFilterMoveUp()
	{
		mAdjutantFilter.gameObject.SetActive(false);
		mAdjutantFilter.uiLabel.text = string.Empty;
		if (isSendServerTab)
		{
			return;
		}
		_starTabFillterList.Clear();
		for (int i = 0; i < AdjutantEpisodeTab; i++)
		{
			_starTabFillterList.Add(i + 1);
		}
		if (!isSpecialTap)
		{
			EpisodeListChange();
		}
	}

	public void SerchResultNullActive(bool state)
	{
		// true shows the "no search result" message, forces the page display to 1/1 and dims both
		// page buttons; false restores the background.
		if (state)
		{
			nguiWidget.searchUnActiveBG.gameObject.SetActive(value: false);
			nguiWidget.searchUnActiveLabel.gameObject.SetActive(value: true);
			nguiWidget.searchUnActiveLabel.text = DataManager.TEXT("AdjutantBook_SearchName_null");
			nguiWidget.PageCountLabel.text = " 1 / 1";
			CurPage = 1;
			TotalPage = 1;
			PageBtnUnActive(nguiWidget.nextBtnTexture);
			PageBtnUnActive(nguiWidget.preBtnTexture);
		}
		else
		{
			nguiWidget.searchUnActiveBG.gameObject.SetActive(value: true);
			nguiWidget.searchUnActiveLabel.gameObject.SetActive(value: false);
			bSerchingName = false;
		}
	}

	/// <summary>
	/// Shows name search results on the all tab. TabFillterNum is set to 0 directly, so a later
	/// click on tab 0 meets the same-tab guard.
	/// </summary>
	public void SetEpisodeAdjutantList(List<UICard> mSearchName)
	{
		TabFillterNum = 0;
		epsodeList[0].AdjutantTabUI.GetComponent<UIToggle>().value = true;
		nguiWidget.searchUnActiveBG.gameObject.SetActive(value: true);
		_currentEpisodeAdjutant.Clear();
		totalCards = 0;
		for (int i = 0; i < mSearchName.Count; i++)
		{
			// Owned is 0 or 1, so this counts owned results, repeats included.
			totalCards += mSearchName[i].Owned;
			if (DeleteDuplicate(mSearchName[i].AdjutantData.adjutantIndex))
			{
				_currentEpisodeAdjutant.Add(mSearchName[i]);
			}
		}
		_currentEpisodeAdjutant.Sort(CopareStar);
		ListChange();
		bSerchingName = false;
	}

	public void OnClickRewardButton()
	{
		if (TabFillterNum == 0 && !isSpecialTap)
		{
			return;
		}
		// num is the state passed to the popup: 0 when the owned count differs from the shown card
		// count, 1 when they match and the reward is not taken, 2 when they match and it is taken.
		int num = 0;
		int episodeIndex = 0;
		string empty = string.Empty;
		num = 0;
		if (isSpecialTap)
		{
			// Special books use the reward key 10000 + book number, so book 2 gives 10002.
			specialBookIndex = specialIndex + 10000;
			// A special book also needs specialNotiAvailable to be 0 before its reward counts as
			// reachable.
			if (totalCards == _currentEpisodeAdjutant.Count && epsodeSpecialList[specialIndex].specialNotiAvailable == 0)
			{
				if (SpecialrewardList[specialBookIndex] == 0)
				{
					num = 1;
				}
				else
				{
					num = 2;
				}
			}
			else
			{
				num = 0;
			}
		}
		else
		{
			specialBookIndex = TabFillterNum;
			if (totalCards == _currentEpisodeAdjutant.Count)
			{
				if (rewardList[TabFillterNum] == 0)
				{
					num = 1;
				}
				else
				{
					num = 2;
				}
			}
			else
			{
				num = 0;
			}
		}
		AdjutantBookReward parameter;
		DataManager.GetAdjutantRewardData(specialBookIndex, out parameter);
		mAdjutantReward.gameObject.SetActive(true);
		mAdjutantReward.SetEpisodeReWardInfo(specialBookIndex, parameter, num, episodeIndex, empty);
	}

	/// <summary>
	/// Marks the current episode or special reward as taken, so the next OnClickRewardButton
	/// reports state 2.
	/// </summary>
	public void RewardComplete()
	{
		if (!isSpecialTap)
		{
			rewardList[TabFillterNum] = 1;
		}
		else
		{
			SpecialrewardList[specialIndex + 10000] = 1;
		}
	}

	public void OnClickEpisodeTab(GameObject mEvent)
	{
		// Clicks during a name search and clicks on the tab already shown are ignored.
		if (bSerchingName || TabFillterNum == int.Parse(mEvent.name))
		{
			return;
		}
		if (isSendServerTab)
		{
			isSendServerTab = false;
		}
		// Leaving the special view destroys its book slots, slides the special button back to y
		// -660 and restores the normal controls.
		if (isSpecialTap)
		{
			isSpecialTap = false;
			for (int i = 0; i < SpecialCardContainer.Length; i++)
			{
				if (SpecialCardContainer[i] != null)
				{
					UnityEngine.Object.DestroyImmediate(SpecialCardContainer[i].gameObject);
				}
			}
			_selectSpecialPos.x = -469f;
			_selectSpecialPos.y = -660f;
			TweenPosition tweenPosition = TweenPosition.Begin(nguiWidget.SpecialTexture.gameObject, 0.5f, _selectSpecialPos);
			tweenPosition.method = UITweener.Method.EaseOut;
			SpecialBookUISetting(true);
			SpecialBookNotify();
		}
		CurPage = 1;
		nguiWidget.searchUnActiveLabel.gameObject.SetActive(value: false);
		if (bSerchingName)
		{
			SearchNameUnActive();
		}
		TabFillterNum = int.Parse(mEvent.name);
		// The first visit to an episode with notify state 0 sends its confirm request and shows
		// the wait screen, which RequestAdjutantEpisodeCallback ends.
		if (TabFillterNum != 0 && epsodeList[TabFillterNum].iNotifyShotCheck == 0)
		{
			epsodeList[TabFillterNum].SetiNotifyNewCheck(1);
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_RequestAdjutantBookEpisodeConfirm(RequestAdjutantEpisodeCallback, TabFillterNum);
		}
		EpisodeListChange();
	}

	public void RequestAdjutantEpisodeCallback(WWWProxy response)
	{
		// The wait screen ends first, so it also ends on errors; on success only updateCount is
		// logged.
		NGUIWaitScreen.End();
		if (response.error != null)
		{
			DataManager.DebugLog("<color=red>RequestAdjutantEpisodeCallback_Internal : Cannot Connect to Server</color>");
		}
		else if (response.isDone)
		{
			DataManager.DebugLog("SCV_RequestAdjutantEpisodeCallback_Internal : " + response.text);
			JSONNode jSONNode = JSONNode.Parse(response.text);
			int num = int.Parse(jSONNode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE eRROR_TYPE = (E_ERROR_TYPE)num;
			if (eRROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				Debug.Log(int.Parse(jSONNode["updateCount"]).ToString());
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eRROR_TYPE);
			}
		}
	}

	public void OnClickStarTap(GameObject mEvent)
	{
		if (bSerchingName)
		{
			SearchNameUnActive();
		}
		CurPage = 1;
		string name = mEvent.GetComponent<UIToggle>().name;
		// The character at index 12 of the toggle's name is the star level, and 0 means the "all"
		// toggle.
		int num = int.Parse(name.Substring(12, 1));
		if (num == 0)
		{
			TotalStarTap();
		}
		else
		{
			StarTap(num);
		}
	}

	public void OnClickNextPageButton(GameObject mEvent)
	{
		// Stops at the last page. ListChange then recomputes both page buttons through BtnCheck.
		if (CurPage == TotalPage)
		{
			return;
		}
		if (++CurPage == TotalPage)
		{
			PageBtnUnActive(nguiWidget.nextBtnTexture);
		}
		ListChange();
	}

	public void OnClickPrePageButton(GameObject mEvent)
	{
		if (CurPage == 1)
		{
			return;
		}
		if (--CurPage == 1)
		{
			PageBtnUnActive(nguiWidget.preBtnTexture);
		}
		ListChange();
	}

	public void OnClickBackButton(GameObject mEvent)
	{
		if (scenePrev != null)
		{
			// With the lobby as parent, the lobby's adjutant notice is refreshed and its top bar
			// shown, and the lobby gets the back press first; a true return ends here.
			if (scenePrev.m_eScene == E_SCENE.eSCENE_LOBBY)
			{
				LobbyScene lobbyScene = (LobbyScene)scenePrev;
				lobbyScene.AdjutantNoticeAlarmCheck();
				lobbyScene.nguiWidget.topContainer.gameObject.SetActive(true);
				if (lobbyScene.OnClickBackButton())
				{
					return;
				}
			}
		}
		bool flag = false;
		if (scenePrev != null)
		{
			// If the parent cannot return to its own previous scene, this branch casts
			// parentController to LobbyScene and goes to the lobby.
			flag = scenePrev.ReturnPrevScene();
			if (!flag)
			{
				((LobbyScene)parentController).nguiWidget.topContainer.gameObject.SetActive(true);
				((LobbyScene)parentController).AdjutantNoticeAlarmCheck();
				NextScene(E_SCENE.eSCENE_LOBBY);
			}
		}
	}

	/// <summary>
	/// The parameter named Color sets the grey level of all three channels; the default is 0.5
	/// grey, fully opaque.
	/// </summary>
	private void PageBtnUnActive(UITexture PreObject, float Color = 0.5f, float Alpha = 1f)
	{
		Color color = PreObject.color;
		color.r = Color;
		color.g = Color;
		color.b = Color;
		color.a = Alpha;
		PreObject.color = color;
	}

	private void PageBtnActive(UITexture PreObject)
	{
		Color color = PreObject.color;
		color.r = 1f;
		color.g = 1f;
		color.b = 1f;
		color.a = 1f;
		PreObject.color = color;
	}

	/// <summary>
	/// Builds a display-only adjutant at level 1 from catalogue data; ListChange overwrites the
	/// level label for owned cards.
	/// </summary>
	public stAdjutant SetAdjutant(stAdjutantData mData)
	{
		return new stAdjutant
		{
			strDefaultKey = mData.adjutantIndex,
			iLv = 1,
			_currLevelExp = mData.AdjutantLevelUpExp,
			deleteState = true,
			isShelter = true,
			isAdjutantPieceHaving = false,
			EquipItem = new stAdjutantEquipItem[2]
		};
	}

	public void OnClickSpecialBook()
	{
		if (isFillterStatus)
		{
			OnFilterClose();
		}
		if (!isSpecialTap)
		{
			isSpecialTap = true;
			// Setting 10000 means any episode tab click passes OnClickEpisodeTab's same-tab guard
			// and leaves the special view.
			TabFillterNum = 10000;
			CurSpecialPage = 0;
			_selectSpecialPos.x = -469f;
			_selectSpecialPos.y = -602f;
			TweenPosition tweenPosition = TweenPosition.Begin(nguiWidget.SpecialTexture.gameObject, 0.5f, _selectSpecialPos);
			tweenPosition.method = UITweener.Method.EaseOut;
			SpecialBookUISetting(false);
			nguiWidget.SpecialLabel.GetComponentInChildren<UILabel>().text = DataManager.TEXT("Special AdjutnatCollect Tip");
			CardRemove();
			// TotalSpecialPage is the zero-based last page: 6 rewards give 1 (pages 0 and 1), 7
			// give 2.
			if (SpecialrewardList.Count % 3 == 0)
			{
				TotalSpecialPage = SpecialrewardList.Count / 3 - 1;
			}
			else
			{
				TotalSpecialPage = SpecialrewardList.Count / 3;
			}
			SpeicalBookList();
		}
	}

	/// <summary>
	/// Fills up to three special book slots for CurSpecialPage and updates the special page
	/// buttons.
	/// </summary>
	private void SpeicalBookList()
	{
		for (int i = 0; i < SpecialCardContainer.Length; i++)
		{
			if (SpecialCardContainer[i] != null)
			{
				UnityEngine.Object.DestroyImmediate(SpecialCardContainer[i].gameObject);
			}
		}
		AdjutantBookReward parameter;
		float[] array = new float[3]
		{
			-215f,
			85f,
			385f
		};
		for (int j = 0; j < 3; j++)
		{
			// Key is 10000 + slot + page * 3, so page 1, slot 2 gives 10005. A key with no reward
			// data leaves its slot empty.
			int num = j + 10000 + CurSpecialPage * 3;
			if (!DataManager.GetAdjutantRewardData(num, out parameter))
			{
				continue;
			}
			GameObject gameObject = NGUITools.AddChild(nguiWidget.BG.gameObject, specialInfo.gameObject);
			UITexture component = gameObject.transform.Find("Notice").GetComponent<UITexture>();
			UILabel component2 = gameObject.transform.Find("LabelText").GetComponent<UILabel>();
			UILabel component3 = gameObject.transform.Find("LabelTitle").GetComponent<UILabel>();
			// Only quest type 1 books are clickable. Their click passes the slot object to
			// OnSpecialCardClkBook, and a badge shows while the book is unconfirmed.
			if (parameter.mQuestType == 1)
			{
				gameObject.transform.FindChild("Disable").gameObject.SetActive(value: false);
				UIButton componentInChildren = gameObject.gameObject.transform.GetComponentInChildren<UIButton>();
				EventDelegate item = new EventDelegate(this, "OnSpecialCardClkBook");
				item.parameters[0].obj = gameObject.gameObject;
				EventDelegate.Add(componentInChildren.onClick, item);
				if (epsodeSpecialList[num - 10000].SpecialNotiStatus == 0)
				{
					component.gameObject.SetActive(value: true);
				}
				else
				{
					component.gameObject.SetActive(value: false);
				}
			}
			else
			{
				gameObject.transform.FindChild("Disable").gameObject.SetActive(value: true);
				component.gameObject.SetActive(value: false);
			}
			component2.text = DataManager.TEXT(parameter.mAdjutantRewardOpenLabel);
			component3.text = DataManager.TEXT(parameter.mDesc);
			// j is below 3, so the modulo always picks the slot's own x position from the array.
			gameObject.transform.localPosition = new Vector3(array[j % AdjutantEpisodeTab], 78f, 0f);
			gameObject.name = (num - 10000).ToString();
			SpecialCardContainer[j] = gameObject;
		}
		// The label shows pages counted from 1, so page 0 of 0 reads 1/1.
		nguiWidget.PageCountLabel.text = CurSpecialPage + 1 + "/" + (TotalSpecialPage + 1);
		PageBtnActive(nguiWidget.SpecialNextBtn);
		PageBtnActive(nguiWidget.SpecialPreBtn);
		nguiWidget.SpecialNextBtn.gameObject.GetComponent<UIButton>().enabled = true;
		nguiWidget.SpecialPreBtn.gameObject.GetComponent<UIButton>().enabled = true;
		// Dimming changes only the colour; the click handlers' own checks stop paging past either
		// end.
		if (CurSpecialPage == TotalSpecialPage)
		{
			PageBtnUnActive(nguiWidget.SpecialNextBtn);
		}
		if (CurSpecialPage == 0)
		{
			PageBtnUnActive(nguiWidget.SpecialPreBtn);
		}
	}

	/// <summary>
	/// Special slot objects are named by their book number, the slot plus three per page. That
	/// number indexes epsodeSpecialList and forms the key 10000 + number.
	/// </summary>
	public void OnSpecialCardClkBook(GameObject eventClk)
	{
		specialIndex = int.Parse(eventClk.name);
		// Restores the normal controls so the book's cards display like an episode page.
		SpecialBookUISetting(true);
		_currentEpisodeAdjutant.Clear();
		SpecialBookNotify();
		totalCards = epsodeSpecialList[specialIndex].OwnAdjutantCount;
		for (int i = 0; i < epsodeSpecialList[specialIndex].EpisodeList.Count; i++)
		{
			_currentEpisodeAdjutant.Add(epsodeSpecialList[specialIndex].EpisodeList[i]);
		}
		_currentEpisodeAdjutant.Sort(CopareStar);
		ListChange();
		// The book slots are destroyed only after the cards are placed.
		for (int j = 0; j < SpecialCardContainer.Length; j++)
		{
			if (SpecialCardContainer[j] != null)
			{
				UnityEngine.Object.DestroyImmediate(SpecialCardContainer[j].gameObject);
			}
		}
		// The first open of an unconfirmed book sends a confirm request with key 10000 + book
		// number.
		if (epsodeSpecialList[specialIndex].SpecialNotiStatus == 0)
		{
			epsodeSpecialList[specialIndex].SpecialNotiStatus = 1;
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_RequestAdjutantBookEpisodeConfirm(RequestAdjutantEpisodeCallback, specialIndex + 10000);
		}
	}

	/// <summary>
	/// Shows the special book badge as soon as any special book still has SpecialNotiStatus 0.
	/// </summary>
	private void SpecialBookNotify()
	{
		for (int i = 0; i < epsodeSpecialList.Count; i++)
		{
			if (epsodeSpecialList[i].SpecialNotiStatus == 0)
			{
				nguiWidget.SpecialNoticeTexture.gameObject.SetActive(value: true);
				return;
			}
		}
		nguiWidget.SpecialNoticeTexture.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// true restores the normal book controls; false switches to the special view's controls.
	/// </summary>
	private void SpecialBookUISetting(bool st)
	{
		nguiWidget.fillterButton.gameObject.SetActive(st);
		nguiWidget.rewardButton.gameObject.SetActive(st);
		nguiWidget.searchUnActiveBG.gameObject.SetActive(st);
		nguiWidget.AdjutantCountLabel.transform.parent.gameObject.SetActive(st);
		nguiWidget.SpecialLabel.gameObject.SetActive(!st);
		nguiWidget.nextBtnTexture.gameObject.GetComponent<UIButton>().enabled = st;
		nguiWidget.preBtnTexture.gameObject.GetComponent<UIButton>().enabled = st;
		if (st)
		{
			PageBtnActive(nguiWidget.nextBtnTexture);
			PageBtnActive(nguiWidget.preBtnTexture);
			for (int i = 0; i < mAdjutantEpiTab.Length; i++)
			{
				UIToggle component = mAdjutantEpiTab[i].gameObject.GetComponent<UIToggle>();
				// Group 1 makes the episode tabs a radio group again.
				component.group = 1;
			}
			return;
		}
		PageBtnUnActive(nguiWidget.nextBtnTexture);
		PageBtnUnActive(nguiWidget.preBtnTexture);
		for (int j = 0; j < mAdjutantEpiTab.Length; j++)
		{
			UIToggle component2 = mAdjutantEpiTab[j].gameObject.GetComponent<UIToggle>();
			// Group 0 takes the tabs out of their radio group so all can be switched off together;
			// none stays highlighted in the special view.
			component2.group = 0;
			component2.value = false;
		}
	}

	public void OnClickSpecialNextPageButton(GameObject mEvent)
	{
		// Stops at the last special page, then rebuilds the three slots for the new page.
		if (CurSpecialPage == TotalSpecialPage)
		{
			return;
		}
		if (++CurSpecialPage == TotalSpecialPage)
		{
			PageBtnUnActive(nguiWidget.SpecialNextBtn);
		}
		SpeicalBookList();
	}

	public void OnClickSpecialPrePageButton(GameObject mEvent)
	{
		// Stops at special page 0, then rebuilds the slots for the previous page.
		if (CurSpecialPage == 0)
		{
			return;
		}
		if (--CurSpecialPage == 0)
		{
			PageBtnUnActive(nguiWidget.SpecialPreBtn);
		}
		SpeicalBookList();
	}
}
