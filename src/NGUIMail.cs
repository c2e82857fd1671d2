/*
 * Drives the mailbox screen. It asks the server for the mail list, sorts each mail into one of
 * five tabs by its type and reward codes, and shows each tab in its own scroll view. Clicking a
 * mail sends a receive request; for some shop-item mail a tier or nickname popup opens first. The
 * reply adds rewards to the DataManager totals, shows result popups and removes the mail from the
 * view. Receive-all works on one tab and skips adjutant and shop-etc mail. The static
 * _MailInfoList holds parsed mail, _MailDataLists holds per-tab view data, and CheckExclam keeps
 * the tab badges and MailCount in step with those lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using SimpleJSON;

/// <summary>
/// Mailbox screen controller; its public click handlers are wired from the scene, and it reports to
/// parent objects through SendMessageUpwards.
/// </summary>
public class NGUIMail : MonoBehaviour
{
	/// <summary>
	/// Grid of tab toggles, repositioned in Start once the auction tab is hidden so no gap remains.
	/// </summary>
	public UIGrid tapGrid;
	/// <summary>
	/// Grid that holds the get-all button; repositioned whenever that button is shown or hidden.
	/// </summary>
	public UIGrid buttonGrid;
	public UIButton getAllButton;
	/// <summary>
	/// Prefab shown when a shop-item reply grants an adjutant; ShopItemListParse creates it under
	/// gotchaAdjutantResultPlace.
	/// </summary>
	public GameObject gotchaAdjutantResultPrefab;
	/// <summary>
	/// Parent for every popup this screen creates: the adjutant result and the tier-select and
	/// nickname popups.
	/// </summary>
	public UIWidget gotchaAdjutantResultPlace;
	/// <summary>
	/// Tab index of a mail. Each value indexes tabMail, scrollViewContent, textureExclam and
	/// _MailDataLists, and MAX (5) is the number of tabs.
	/// </summary>
	public enum EMailKind
	{
		MAIL,
		RATION,
		FRIENDSHIP,
		GOTCHA,
		AUCTION,
		MAX
	}

	/// <summary>
	/// Mirrors the server's rewardType code, which is cast straight into this enum. Values run 0 to
	/// 13, then 15 to 17, then 100; codes 20 and 22, used when sorting mail into tabs, have no name
	/// here.
	/// </summary>
	public enum EMailRewardType
	{
		NONE = 0,
		REWARD_TICKET_0,
		REWARD_TICKET_1,
		REWARD_TICKET_2,
		REWARD_GOLD,
		REWARD_RUBY,
		REWARD_ADJUTANT,
		REWARD_FRIENDSHIP,
		REWARD_ITEM,
		REWARD_SHOP_ITEM,
		REWARD_ACCOUNT_BUFF,
		BOUGHT_ADJUTANT,
		REWARD_CRYSTAL,
		BOOK_ADJUTANT,

		REWARD_ADJUTANT_ITEM = 15,
		REWARD_HONOR_POINT,
		REWARD_NICKNAME_ITEM,

		EVENT_BUFF = 100,



		MAX
	}

	/// <summary>
	/// Mirrors the server's mail type code, cast directly. With the explicit jumps, SHOP_ETC_ITEM
	/// is 23, the friend PvP rewards are 90 and 91, and the auction types are 101 to 103, which are
	/// the raw numbers the list parser tests.
	/// </summary>
	public enum EMailType
	{
		NONE = 0,
		EVENT_REWARD,
		PUSH_REWARD,
		DOMINION_REWARD,
		TITLE_REWARD_ONCE,
		TITLE_REWARD_EVERYDAY,
		ATTENDANCE_REWARD,
		ACHIEVE_REWARD,
		RANKING_REWARD,
		FRIENDSHIP_REWARD,
		FLATRATE_REWARD,
		TUTORIAL_REWARD,
		CREATE_ACCOUNT,
		SHOP_PACKAGE_ITEM,
		ADJUTANT_BOOK_REWARD,
		COUPON_REWARD,
		INVITE_REWARD,

		DOMINION_EVENT = 18,
		QUEST_REWARD,
		GUARDIAN_REWARD,
		DOMINION_RANK_REWARD,
		ADJUTANTWAVE_REWARD,
		SHOP_ETC_ITEM,

		CORPS_WAR_WIN_REWARD,
		CORPS_WAR_JOIN_REWARD,
		CORPS_WAR_DEFENCE_REWARD,
		CORPS_ATTENDANCE_REWARD,

		COUPON_EVENT_REWARD = 30,
		REVIEW_EVENT_REWARD = 40,

		FRIEND_PVP_WIN_REWARD = 90,
		FRIEND_PVP_LOSE_REWARD,

		ADJUTANT_AUCTION = 101,
		PROFIT_AUCTION,
		CANCLED_ADJUTANT_AUCTION,

		MAX
	}

	/// <summary>
	/// One parsed mail. It is a struct, so each list entry and each item's mailInfo is its own
	/// copy. adjutantId is set only for reward code 11, and adjutantIndex only for adjutant reward
	/// codes.
	/// </summary>
	public struct stMailInfo
	{
		public string _id;
		public string pid;
		public NGUIMail.EMailKind eEMailKind;
		public NGUIMail.EMailType eEMailType;
		public NGUIMail.EMailRewardType eEMailRewardType;
		public int itemIndex;
		public int rewardValue;
		public string adjutantId;
		public string adjutantIndex;
		public string senderName;
		public int confirm;
		
		public DateTime expireDate;
	};
	/// <summary>
	/// Static, so it is shared by every NGUIMail instance and outlives the screen. It is rebuilt on
	/// each successful list reply and sorted by expiry, soonest first.
	/// </summary>
	protected static List<stMailInfo> _MailInfoList = new List<stMailInfo>();

	//	Mail
	public UIToggle[] tabMail = new UIToggle[5];
	/// <summary>
	/// Toggle group number passed to UIToggle.GetActiveToggle to find the selected tab.
	/// </summary>
	private const int SearchTab = 7;
	/// <summary>
	/// Adjutant result popup currently on screen; at most one is kept, and an older one is
	/// destroyed before a new one is made.
	/// </summary>
	protected NGUIGotchaAdjutantResult _GotchaAdjutantResult;
	/// <summary>
	/// Last tab seen by OnTabChange; null until the first tab change event.
	/// </summary>
	protected UIToggle _CurrentTab;
	/// <summary>
	/// Mail whose receive request is in flight. Callbacks use it to find the row to remove and the
	/// gacha kind for chat broadcasts.
	/// </summary>
	protected NGUIMailItemData _SelectedMailItem;
	/// <summary>
	/// Tab active when get-all was pressed; null for single receives. The receive-all callback
	/// reads it to choose which kind of mail to remove.
	/// </summary>
	protected UIToggle _ImmediateTabToggle;
	protected int _ReceiveAllCount;
	/// <summary>
	/// One list view per mail kind, indexed by EMailKind.
	/// </summary>
	public AdvenceListContent[] scrollViewContent = new AdvenceListContent[5];
	/// <summary>
	/// Per-tab badge, shown by CheckExclam while that tab has mail.
	/// </summary>
	public UITexture[] textureExclam = new UITexture[5];
	/// <summary>
	/// Tier-select or nickname popup, whichever is open. IsClose destroys it, so closing the
	/// mailbox first closes the popup.
	/// </summary>
	protected GameObject _AdjutantTierSelectPopup;

	/// <summary>
	/// Per-kind view data. The array starts with null entries, so CheckExclam and the receive paths
	/// need SetMailInfoList to have run first.
	/// </summary>
	private List<object>[] _MailDataLists = new List<object>[(int)EMailKind.MAX];

	// Use this for initialization
	void Awake() 
	{
		// Localization All Children
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		// Badges stay hidden until the first mail list reply fills the tabs.
		for (int i = 0; i < textureExclam.Length; ++i)
		{
			NGUITools.SetActive(textureExclam[i].gameObject, false);
		}		
	}

	// Use this for initialization
	void Start () 
	{
		// Subscribes all five tabs to the same handler, which then reads the active toggle of the
		// group.
		for (int i = 0; i < (int)EMailKind.MAX; ++i)
		{
			EventDelegate.Add(tabMail[i].onChange, new EventDelegate(this, "OnTabChange"));
		}
		// The last tab is the auction tab; it is hidden, though auction mail is still parsed into
		// its list.
		tabMail[tabMail.Length - 1].gameObject.SetActive(false);
		if (tapGrid != null)
		{
			tapGrid.Reposition();
		}
		// Starts the server request; the tabs are filled when RequestMailListCallback_Internal
		// runs.
		OnMailList();
	}

	//	Message 수신 모음, 필요없는것도 있음
	#region MESSAGE

	/// <summary>
	/// SetMailInfoList.
	/// 요청 들어온 메일 듬을 SC View에 보여짐
	/// </summary>
	public void SetMailInfoList()
	{
		// Fresh lists each call, so a reload replaces rows instead of adding to them.
		for (int i = 0; i < (int)EMailKind.MAX; ++i)
		{
			_MailDataLists[i] = new List<object>();
		}
		// Wraps each parsed mail in view data whose click callback comes back to
		// OnClickMailButton.
		foreach (stMailInfo oInfo in _MailInfoList)
		{
			NGUIMailItemData itemData = new NGUIMailItemData();
			itemData.mailInfo = oInfo;
			itemData.clickFunc = new NGUIMailItemData.OnClickMailButton(OnClickMailButton);
			// The mail's kind picks the tab list; a kind outside 0 to 4 would index past the
			// array.
			_MailDataLists[(int)oInfo.eEMailKind].Add(itemData);
		}
		for (int i = 0; i < (int)EMailKind.MAX; ++i)
		{
			// Every tab's scroll view is reset with its new list, including the hidden auction
			// tab.
			scrollViewContent[i].setData(_MailDataLists[i],false,true);
		}
		CheckExclam();
	}

	//	탭 바뀜 이벤트
	void OnTabChange()
	{
		// NGUI fires onChange for each toggle whose state changes, so one tab switch can arrive
		// more than once; comparing with the cached tab makes only the first call act.
		if (UIToggle.GetActiveToggle(SearchTab) != _CurrentTab)
		{
			_CurrentTab = UIToggle.GetActiveToggle(SearchTab);

			// Gotcha and auction mail can only be received one at a time, so get-all is hidden on
			// those tabs; OnClickGetAll checks the same two tabs again.
			if (_CurrentTab == tabMail[(int)EMailKind.GOTCHA] || _CurrentTab == tabMail[(int)EMailKind.AUCTION])
			{
				NGUITools.SetActive(getAllButton.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(getAllButton.gameObject, true);
			}
			buttonGrid.Reposition();
		}		
	}

	//	확인 버튼 눌렀을 경우 발생, 개별 우편을 눌렀을 때를 말함.
	public void OnClickMailButton(NGUIMailItemData a_MailItem)
	{
		// Clears the row's notice mark as soon as it is clicked, before any server reply.
		if (a_MailItem.refListItem != null)
		{
			a_MailItem.refListItem.isNotice = false;
		}

		// Shop-item mail may need a choice from the player first, decided by the shop entry's
		// first item code.
		if(a_MailItem.mailInfo.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_SHOP_ITEM)
		{
			_SelectedMailItem = a_MailItem;
			_ImmediateTabToggle = null;

			stShopData shopData;

			// If the shop entry is missing, or its code matches none of the three below, the mail
			// is received directly at the end of this branch.
			if (DataManager.GetShopData(_SelectedMailItem.mailInfo.itemIndex, out shopData))
			{
				if (shopData.ItemCode[0] == "CHOICEADJUTANT")
				{	//	선택형 가챠
					NGUIWaitScreen.End();
					int tier = 0;
					string tierText = shopData.ItemCode[0].Substring(shopData.ItemCode[0].Length - 1, 1);
					tier = int.Parse(tierText);

					DataManager.DebugLog("tier : " + tierText);
					GameObject oPopup = MainController.dataMgr.LoadNGUIPrefab("NGUI_AdjutantTierSelect");
					if (oPopup != null)
					{
						// The popup is kept in _AdjutantTierSelectPopup so that closing the
						// mailbox removes it first.
						_AdjutantTierSelectPopup = NGUITools.AddChild(gotchaAdjutantResultPlace.gameObject, oPopup);
						NGUIAdjutantTierSelect oCont = _AdjutantTierSelectPopup.GetComponent<NGUIAdjutantTierSelect>();
						// The popup later calls OnProcessReceiveRewardMail2 with this mail id and
						// the chosen index, which sends the receive request.
						oCont.Init(DataManager.TEXT(shopData.strNameKey), _SelectedMailItem.mailInfo._id, tier, OnProcessReceiveRewardMail2);
					}
					return;
				}
				else if (shopData.ItemCode[0] == "CHOICEEQUIP")
				{	//	선택형 가챠
					NGUIWaitScreen.End();
					int equipTier = 0;
					// The equipment tier comes from a string define keyed by "RT_" plus the code's
					// last character, so a define entry must exist for that key.
					string equipTierKey = "RT_" + shopData.ItemCode[0].Substring(shopData.ItemCode[0].Length - 1, 1);
					equipTier = DataManager.GetStringDefine(equipTierKey);

					DataManager.DebugLog("tier : " + equipTierKey);
					GameObject oPopup = MainController.dataMgr.LoadNGUIPrefab("NGUI_AdjutantEquipTierSelect");
					if (oPopup != null)
					{
						_AdjutantTierSelectPopup = NGUITools.AddChild(gotchaAdjutantResultPlace.gameObject, oPopup);
						NGUIAdjutantEquipTierSelect oCont = _AdjutantTierSelectPopup.GetComponent<NGUIAdjutantEquipTierSelect>();
						// Equipment choices go through the separate equip receive request, but the
						// reply is handled by the same callback.
						oCont.Init(DataManager.TEXT(shopData.strNameKey), _SelectedMailItem.mailInfo._id, equipTier, OnProcessReceiveRewardMail_Equip);
					}
					return;
				}
				else if (shopData.ItemCode[0] == "NICK")
				{
					NGUIWaitScreen.End();
					// The nickname popup is loaded straight from Resources. It gets OnRemoveMail,
					// so the mail is only dropped from the view here, and no receive request is
					// sent from this class.
					GameObject oPopup = Resources.Load("NGUIPrefabs/NGUI_PRF_NickNamePopup") as GameObject;
					if (oPopup != null)
					{
						_AdjutantTierSelectPopup = NGUITools.AddChild(gotchaAdjutantResultPlace.gameObject, oPopup);
						NGUINickNamePopup oCont = _AdjutantTierSelectPopup.GetComponent<NGUINickNamePopup>();
						oCont.Init(_SelectedMailItem.mailInfo._id, OnRemoveMail);
					}
					return;
				}
			}
			// Shop-item mail that needs no choice is received like any other mail.
			OnProcessReceiveRewardMail();
		}
		else
		{
			// Every non-shop reward type goes straight to a single receive request.
			_SelectedMailItem = a_MailItem;
			_ImmediateTabToggle = null;
			OnProcessReceiveRewardMail();
		}
	}

	private void OnRemoveMail()
	{
		// Removes the row from both the scroll view and the backing list; it relies on
		// _SelectedMailItem still being set from the click.
		scrollViewContent[(int)_SelectedMailItem.mailInfo.eEMailKind].RemoveData(_SelectedMailItem);
		_MailDataLists[(int)_SelectedMailItem.mailInfo.eEMailKind].Remove(_SelectedMailItem);
		_SelectedMailItem = null;
	}

	//	전체 받기 확인 버튼 눌렀을 경우 발생
	public void OnClickGetAll(GameObject a)
	{
		// Same tab rule as in OnTabChange, in case the handler is called while the button is
		// hidden.
		if (_CurrentTab == tabMail[(int)EMailKind.GOTCHA] || _CurrentTab == tabMail[(int)EMailKind.AUCTION])
		{	//	가챠 메일에서 모두 받기 없음.
			return;
		}

		// This tests all mail in the static list, not just the current tab; the per-tab check
		// happens in OnProcessReveiveAllRewardMail.
		if (_MailInfoList.Count > 0)
		{
			_SelectedMailItem = null;
			// Takes a snapshot of the tab so the reply removes the right kind even if the player
			// switches tabs meanwhile.
			_ImmediateTabToggle = _CurrentTab;

			// Stops a friendship get-all near the cap. If the cap were 100, totals of 99 or 100
			// show the full-points message, and 98 goes ahead.
			if (_CurrentTab == tabMail[(int)EMailKind.FRIENDSHIP] && 
				DataManager.Instance.FriendshipPoint > FriendScene.MAX_FRIENDSHIP_POINT - 2)
			{
				string strMsg1 = DataManager.TEXT("Full friendshippoint1");
				string strMsg2 = DataManager.TEXT("Full friendshippoint2");

				NGUIMessageBox.CreateMessageBox(strMsg1, strMsg2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			}
			else
			{
				OnProcessReveiveAllRewardMail();
			}
		}
		else
		{
			string strTitle = DataManager.TEXT("Mail");
			string strMsg = DataManager.TEXT("Mail Box is Empty");
			NGUIMessageBox.CreateMessageBox(strTitle, strMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
	}

	//	우편함 닫기
	public void OnClickClose(GameObject obj)
	{
		// The first close press only closes an open popup; a second press closes the mailbox.
		if (!IsClose())
		{
			return;
		}

		// Currency is refreshed from the server before the parent is told to close the mailbox.
		MainController.dataMgr.RefreshUserMoney();
		this.SendMessageUpwards("OnClickMailClose");
	}

	public bool IsClose()
	{
		// DestroyImmediate removes the popup at once, so the next close press finds it gone.
		if (_AdjutantTierSelectPopup != null)
		{
			GameObject.DestroyImmediate(_AdjutantTierSelectPopup);
			_AdjutantTierSelectPopup = null;
			return false;
		}

		return true;
	}

	#endregion

	//	Interface 모음

	#region INTERFACE
	private bool _IsMailList = false;

	void OnMailList(bool full = false)
	{
		// The flag is read by the callback; true makes it also refresh user money after the list
		// arrives.
		_IsMailList = full;
		NGUIWaitScreen.Begin(true);
		// The wait screen stays up until RequestMailListCallback ends it.
		MainController.dataMgr.SCV_RequestMailList(RequestMailListCallback_Internal);
	}

	private void RequestMailListCallback_Internal(WWWProxy _WWW)
	{
		// Order matters: the static list is parsed first, then the tab views are rebuilt from it,
		// then the badges are set. On a failed reply the views are rebuilt from the previous list.
		RequestMailListCallback(_WWW);
		SetMailInfoList();
		CheckExclam();
		// The flag is cleared so a later plain reload does not refresh money again.
		if (_IsMailList == true)
		{
			MainController.dataMgr.RefreshUserMoney();
			_IsMailList = false;
		}
	}

	public static void RequestMailListCallback(WWWProxy _WWW)
	{
		// The wait screen is ended before anything else, so it also closes on a connection error.
		NGUIWaitScreen.End();
		if (_WWW.error != null)
		{
			DataManager.DebugLog("<color=red>RequestMailListCallback : Cannot Connect to Server</color>");
			
		}
		else if(_WWW.isDone == true)
		{
			DataManager.DebugLog("RequestMailListCallback : " + _WWW.text);
			
			SimpleJSON.JSONNode o = JSON.Parse(_WWW.text);
			// The server sends the result code as a string; it is parsed and cast to E_ERROR_TYPE.
			int val = int.Parse((string)o["result"]);
			DataManager.DebugLog("nValue : " + val);
			
			E_ERROR_TYPE eRet = (E_ERROR_TYPE)val;
			
			if (eRet == E_ERROR_TYPE.SUCCESS)
			{
				// The list is cleared only on success, so an error reply leaves the previous mail
				// in place.
				_MailInfoList.Clear();

				//	Mail List
				if (o["data"] != null)
				{
					SimpleJSON.JSONArray jsonMailArray = (SimpleJSON.JSONArray)o["data"];
					// Raw count of mails in the reply; CheckExclam later sets MailCount again by
					// summing the tab lists.
					DataManager.Instance.MailCount = jsonMailArray.Count;
					for (int i = 0; i < jsonMailArray.Count; ++i)
					{
						SimpleJSON.JSONNode _val = (SimpleJSON.JSONNode)jsonMailArray[i];
						stMailInfo mail = new stMailInfo();
						mail._id = (string)_val["_id"];
						mail.pid = (string)_val["pid"];

						int nType = _val["type"].AsInt;
						int rewardType = _val["rewardType"].AsInt;
						// The "etc" field is used as the sender name, but a "senderNickName" field
						// read below overrides it.
						if(_val["etc"] != null)
						{
							mail.senderName = (string)_val["etc"];
						}
						
						// The first matching test wins, so the order sets the tab. Reward 1 to 3
						// goes to RATION even for auction types; reward 7 or type 90/91 goes to
						// FRIENDSHIP; type 23 goes to MAIL before reward 9 is tested. For example,
						// type 23 with reward 9 lands in MAIL, not GOTCHA.
						if(rewardType == 1 || rewardType == 2 || rewardType == 3)
						{
							mail.eEMailKind = EMailKind.RATION;
						}
						else if(rewardType == 7 || nType == 90 || nType == 91)
						{
							mail.eEMailKind = EMailKind.FRIENDSHIP;
						}
						else if (nType == 23)
						{
							mail.eEMailKind = EMailKind.MAIL;
						}
						else if(rewardType == 9)
						{
							mail.eEMailKind = EMailKind.GOTCHA;
						}
						else if (nType == 101 || nType == 102 || nType == 103)
						{
							mail.eEMailKind = EMailKind.AUCTION;
						}
						else if (rewardType == 20)
						{	//	선택형 가챠 우편
							mail.eEMailKind = EMailKind.GOTCHA;
						}
						else if (rewardType == 22)
						{
							mail.eEMailKind = EMailKind.MAIL;
						}
						else
						{
							mail.eEMailKind = EMailKind.MAIL;
						}
						// Raw codes are cast without range checks, so unnamed codes such as 20 are
						// kept as plain numbers.
						mail.eEMailType = (EMailType)nType;
						mail.eEMailRewardType = (EMailRewardType)rewardType;

						// For adjutant rewards the server's itemIndex is kept as a string key in
						// adjutantIndex.
						if(mail.eEMailRewardType == EMailRewardType.REWARD_ADJUTANT ||
							mail.eEMailRewardType == EMailRewardType.BOOK_ADJUTANT)
						{
							mail.adjutantIndex = _val["itemIndex"].Value;
						}

						if (mail.eEMailType == EMailType.EVENT_REWARD || mail.eEMailType == EMailType.PUSH_REWARD)
						{
							if( mail.eEMailRewardType == EMailRewardType.REWARD_ADJUTANT &&
								mail.eEMailType == EMailType.REVIEW_EVENT_REWARD)
							{
								mail.adjutantIndex = _val["itemIndex"].Value;
							}
						}

						// Code 11 (BOUGHT_ADJUTANT) reuses itemIndex as the adjutant id and
						// rewardValue as its index, so both are stored as strings and the integer
						// fields stay 0.
						if(rewardType == 11)
						{
							mail.adjutantId = _val["itemIndex"].Value;
							mail.adjutantIndex = _val["rewardValue"].Value;
						}
						else
						{
							mail.itemIndex = _val["itemIndex"].AsInt;
							mail.rewardValue = _val["rewardValue"].AsInt;
						}

						if(_val["senderNickName"] != null)
						{
							mail.senderName = (string)_val["senderNickName"];
						}
						mail.confirm = _val["confirm"].AsInt;

						// Mail counts as expiring seven days after its registration date; a mail
						// registered three days earlier expires three days earlier.
						mail.expireDate = DateTime.Parse((string)_val["regDate"]) + TimeSpan.FromDays(7);

						_MailInfoList.Add(mail);

					}
					
					// Ascending expiry puts the soonest-expiring mail first in each tab.
					_MailInfoList.Sort((a, b) =>
						{
							return a.expireDate.CompareTo(b.expireDate);
						});
				}

				//	Account Buff
				if (o["accountBuff"] != null)
				{
					SimpleJSON.JSONArray jsonBuffArray = (SimpleJSON.JSONArray)o["accountBuff"];

					DataManager.DebugLog("BEFORE jsonBuffArray.Count : " + jsonBuffArray.Count);

					DataManager.Instance.arrAccountBuffInfo.Clear();

					// Keyed by effect type, so only the first unexpired buff of each type is kept;
					// later entries of the same type are dropped.
					Dictionary<string, stAccountBuff> records = new Dictionary<string, stAccountBuff>();

					for (int i = 0; i < jsonBuffArray.Count; ++i)
					{
						SimpleJSON.JSONNode _val = (SimpleJSON.JSONNode)jsonBuffArray[i];
						if (_val == null || _val.Value == "null")
						{
							continue;
						}

						stAccountBuff _stInfo = new stAccountBuff();
						// nIndex is the position in the JSON array, so skipped null entries leave
						// gaps in the numbering.
						_stInfo.nIndex = i;
						_stInfo.EffectValue = (int)_val["efValue"].AsInt;
						_stInfo.ExpireTime = _val["expireTime"].AsDateTime;
						_stInfo.OverlapType = (int)_val["overlapType"].AsInt;
						_stInfo.OverlapRank = (int)_val["overlapRank"].AsInt;
						_stInfo.strBuffType = (string)_val["efType"];

						// A negative compare means server time is still before the expiry, so only
						// live buffs are kept.
						int nCompare = DateTime.Compare(DataManager.ServerTime, _stInfo.ExpireTime);
						if (nCompare < 0 && !records.ContainsKey(_stInfo.strBuffType))
						{
							records.Add(_stInfo.strBuffType, _stInfo);
						}
					}

					foreach (var item in records.Values)
					{
						DataManager.Instance.arrAccountBuffInfo.Add(item);
					}

					// The lobby's buff display is redrawn only if a lobby scene exists.
					LobbyScene oLobby = MainController.Instance.GetLobbyScene();
					if (oLobby != null)
					{
						oLobby.OnDrawAccountBuffer();
					}
				}
			}
			else if (eRet == E_ERROR_TYPE.NO_MAIL_LIST)
			{
				// No mail is a normal empty result: the list is emptied without an error box.
				_MailInfoList.Clear();
			}
			else
			{
				// Any other code shows the shared network error box, and the list is left
				// unchanged.
				NGUIMessageBox.CreateMessageBoxForNetworkError(eRet, null);
			}
		}
	}

	#endregion

	//	응답
	#region RESPONSE

	private void OnProcessReceiveRewardMail()
	{
		// Each receive request raises the wait screen, which ReceiveRewardMailCallback ends.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReceiveRewardMail(_SelectedMailItem.mailInfo._id, string.Empty, ReceiveRewardMailCallback);
	}

	/// <summary>
	/// Called by the adjutant tier popup with the mail id and the chosen index.
	/// </summary>
	private void OnProcessReceiveRewardMail2(string id, string idx)
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReceiveRewardMail(id,idx, ReceiveRewardMailCallback);
	}
	/// <summary>
	/// Called by the equipment tier popup; it uses the equip request but the same reply handler.
	/// </summary>
	private void OnProcessReceiveRewardMail_Equip(string id, string idx)
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReceiveRewardMail_Equip(id, idx, ReceiveRewardMailCallback);
	}

	// 네트워크 처리 : 전체 받기 버튼 눌렀을 경우 발생
	private void OnProcessReveiveAllRewardMail()
	{
		// Maps the tab snapshot back to a kind; only MAIL, RATION and FRIENDSHIP are expected
		// here.
		EMailKind eTargetType = EMailKind.MAX;
		if (_ImmediateTabToggle == tabMail[(int)EMailKind.MAIL])
		{
			eTargetType = EMailKind.MAIL;
		}
		else if (_ImmediateTabToggle == tabMail[(int)EMailKind.RATION])
		{
			eTargetType = EMailKind.RATION;
		}
		else if (_ImmediateTabToggle == tabMail[(int)EMailKind.FRIENDSHIP])
		{
			eTargetType = EMailKind.FRIENDSHIP;
		}
		
		// An empty tab shows the empty-mailbox message instead of sending a request.
		if (_MailDataLists[(int)eTargetType].Count > 0)
		{
			NGUIWaitScreen.Begin(true);
			// The kind number tells the server which group of mail to receive.
			MainController.dataMgr.SCV_ReceiveAllRewardMail((int)eTargetType, ReceiveRewardMailAllCallback);
		}
		else
		{
			string strTitle = DataManager.TEXT("Mail");
			string strMsg = DataManager.TEXT("Mail Box is Empty");
			NGUIMessageBox.CreateMessageBox(strTitle, strMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
	}

	//	우편에서 보상 받기(개별) 응답, 가차.
	private void ReceiveRewardMailCallback(WWWProxy _WWW)
	{
		// Always ends the wait screen raised by the request, on both success and error.
		NGUIWaitScreen.End();
		
		if (_WWW.error != null)
		{
			DataManager.DebugLog("<color=red>ReceiveRewardMailCallback : Cannot Connect to Server</color>");			
		}
		else if (_WWW.isDone == true)
		{
			DataManager.DebugLog("ReceiveRewardMailCallback : " + _WWW.text);
			
			SimpleJSON.JSONNode o = JSON.Parse(_WWW.text);
			int val = int.Parse((string)o["result"]);
			DataManager.DebugLog("nValue : " + val);
			
			E_ERROR_TYPE eRet = (E_ERROR_TYPE)val;
			
			if (eRet == E_ERROR_TYPE.SUCCESS)
			{
				// Reward details sit under "data"; if it is missing, only the row removal below
				// runs.
				SimpleJSON.JSONNode jsonData = o["data"];

				#region 가챠 참여권 보상 메일 응답
				if( jsonData != null )
				{
					// An adjutantList means the reply granted an adjutant; only its first entry is
					// used.
					SimpleJSON.JSONNode adjutantList = jsonData["adjutantList"];
					if( adjutantList != null )
					{
						SimpleJSON.JSONArray jsonAdjutantList = adjutantList.AsArray;
						if( jsonAdjutantList != null )
						{
							if(jsonAdjutantList.Count > 0)
							{
								//	선택하는 우편
								stAdjutant kUserAdjutantInfo = new stAdjutant();
								// If parsing leaves no id, the id and key are read from the
								// entry's "value" array instead, with tier 1 and the slot set
								// active.
								kUserAdjutantInfo.ParseSCV(jsonAdjutantList[0]);
								if(kUserAdjutantInfo.username == null)
								{
									SimpleJSON.JSONNode _val = (SimpleJSON.JSONNode)jsonAdjutantList[0];
									SimpleJSON.JSONNode _value = (SimpleJSON.JSONNode)_val["value"];
									SimpleJSON.JSONNode valueIdx = (SimpleJSON.JSONNode)_value[0];
									kUserAdjutantInfo.username = valueIdx["_id"].Value;
									kUserAdjutantInfo.strDefaultKey = valueIdx["adjutantIndex"].Value;
									kUserAdjutantInfo.slotActived = true;
									kUserAdjutantInfo.tier = (int)1;
								}

								// The new adjutant joins the local list at once, and parents are
								// told to update the adjutant notice.
								DataManager.Instance.mListUserAdjutantInfo.Add(kUserAdjutantInfo);
								this.SendMessageUpwards("AdjutantNoticeAlarmCheck");

								stAdjutantData stAdjutantInfo;
								// The result box and sound appear only if the adjutant key exists
								// in the data tables.
								if (DataManager.GetAdjutantData(kUserAdjutantInfo.strDefaultKey, out stAdjutantInfo))
								{
									//	Draw Result
									string rt_strTitle = DataManager.TEXT("Mail");
									string rt_strMessage = DataManager.TEXT("AdjutantBook_adutantUserCount") + " : " + DataManager.TEXT(stAdjutantInfo.comment);

									NGUIAdjutantMessageBox.Create(rt_strTitle, rt_strMessage, kUserAdjutantInfo);
									string gotcha_name = "FX/UI/UI_AdjustantGachaSet_01";
									MainController.soundMgr.PlaySoundInResource(gotcha_name, 1.0f);
								}
							}
						}
					}

					//	SCV 응답이 하나라서 string(label_name?) 으로 찾아봐야 함
					//	골드 이벤트 메일로 가챠를 돌릴 때 갖은 메일의 보상이 골드.
					SimpleJSON.JSONArray arrJsonShopItemList = jsonData["shopItemList"] as SimpleJSON.JSONArray;
					// Only the first shop item in the reply is checked for equipment rewards.
					SimpleJSON.JSONNode shopItems = (arrJsonShopItemList != null && arrJsonShopItemList.Count > 0) ? arrJsonShopItemList[0] : null;

					SimpleJSON.JSONNode adjutantItem = shopItems != null ? shopItems["adjutantItem"] : null;
					if( adjutantItem != null )
					{
						for(int i = 0; i < adjutantItem.Count; ++i)
						{
							stAdjutantEquipItem oItem = new stAdjutantEquipItem();
							oItem.ParseSCV(adjutantItem[i]);

							// Each equipment item is added to the local inventory even if no table
							// entry is found for it.
							DataManager.Instance.listUserAdjutantEquipItems.Add(oItem);
							stAdjutantItem stAdjutantInfo_E;
							if (DataManager.GetAdjutantItem(oItem.id, out stAdjutantInfo_E))
							{
								//	Draw Result
								string rt_strTitle = DataManager.TEXT("Mail");
								string rt_strMessage = DataManager.TEXT(stAdjutantInfo_E.name);
								
								NGUIAdjutantMessageBox.Create(rt_strTitle, rt_strMessage, oItem);
								string gotcha_name = "FX/UI/UI_AdjustantGachaSet_01";
								MainController.soundMgr.PlaySoundInResource(gotcha_name, 1.0f);

								// High-grade equipment is announced in world chat, for example
								// "GAIN-" + nickname + "/" + item id + "/" + gacha kind.
								if( stAdjutantInfo_E.grade_default >= DataManager.MINIMUM_WORLDCHAT_TIER )
								{
									// The gacha kind is the itemIndex of the mail being received,
									// so _SelectedMailItem must still be set here.
									int nGachaKind = _SelectedMailItem.mailInfo.itemIndex;

									//	GAIN-용사이름/20000/9001
									string _str1 = "GAIN-" + DataManager.Instance.Nickname + "/" + stAdjutantInfo_E.id + "/" + nGachaKind;
									MainController.dataMgr.CHAT_BroadCast(_str1);
								}
							}
						}
					}

					// The reply carries summed amounts per currency; all are added to local totals
					// below.
					int i_AddGold = (int)jsonData["sumGold"].AsInt;
					int i_AddRuby = (int)jsonData["sumRuby"].AsInt;
					int i_AddCrystal = (int)jsonData["sumCrystal"].AsInt;
					int i_AddRice = (int)jsonData["sumRice"].AsInt;
					int i_AddTicket = (int)jsonData["sumTicket"].AsInt;
					int i_AddSword = (int)jsonData["sumTicket2"].AsInt;
					int i_AddFriendship = (int)jsonData["sumFriendship"].AsInt;

					// Local totals change right away so the UI matches before the server money
					// refresh returns.
					DataManager.Instance.Gold += i_AddGold;
					DataManager.Instance.Ruby += i_AddRuby;
					DataManager.Instance.Crystal += i_AddCrystal;
					DataManager.Instance.arrTicket[0] += i_AddRice;
					DataManager.Instance.arrTicket[1] += i_AddTicket;
					DataManager.Instance.arrTicket[2] += i_AddSword;
					DataManager.Instance.FriendshipPoint += i_AddFriendship;

        			//	outgame stage report
					if( GPGSManager.Instance != null )
					{
						GPGSManager.Instance.Send_AchievementHidden05(i_AddRuby);
					}
					
					// Only the first positive amount gets a message. With gold 0, ruby 50 and
					// crystal 10, both are added but only the ruby message appears.
					if (i_AddGold > 0)
					{
						string strTitle = DataManager.TEXT("Mail");
						string strMessage = string.Format(DataManager.TEXT("Get Gold {0:n0} from mail."), i_AddGold);
						NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);	
					}
					else if (i_AddRuby > 0)
					{
						string rb_strTitle = DataManager.TEXT("Mail");
						string rb_strMessage = string.Format(DataManager.TEXT("Get Ruby {0:n0} from mail."), i_AddRuby);
						NGUIMessageBox.CreateMessageBox(rb_strTitle, rb_strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);	
					}
					else if (i_AddCrystal > 0)
					{
						string c_strTitle = DataManager.TEXT("Mail");
						string c_strMessage = string.Format(DataManager.TEXT("Get Crystal {0:n0} from mail."), i_AddCrystal);
						NGUIMessageBox.CreateMessageBox(c_strTitle, c_strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);	
					}	
					else if (i_AddRice > 0)
					{
						string c_strTitle = DataManager.TEXT("Mail");
						string c_strMessage = string.Format(DataManager.TEXT("Get Ticket0 {0} from mail."), i_AddRice);
						NGUIMessageBox.CreateMessageBox(c_strTitle, c_strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);	
					}
					else if (i_AddTicket > 0)
					{
						string t_strTitle = DataManager.TEXT("Mail");
						string t_strMessage = string.Format(DataManager.TEXT("Get Ticket1 {0} from mail."), i_AddTicket);
						NGUIMessageBox.CreateMessageBox(t_strTitle, t_strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);	
					}
					else if (i_AddSword > 0)
					{
						string c_strTitle = DataManager.TEXT("Mail");
						string c_strMessage = string.Format(DataManager.TEXT("Get Ticket2 {0} from mail."), i_AddSword);
						NGUIMessageBox.CreateMessageBox(c_strTitle, c_strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);	
					}
					else if (i_AddFriendship > 0)
					{
						string c_strTitle = DataManager.TEXT("get friendshippoint1");
						string c_strMessage = string.Format(DataManager.TEXT("get friendshippoint2"), i_AddFriendship);
						NGUIMessageBox.CreateMessageBox(c_strTitle, c_strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					}

					#region 아이템으로 받음
					// Only the first item in itemList is shown in a message.
					if (jsonData["itemList"] != null)
					{
						SimpleJSON.JSONNode n = jsonData["itemList"];
						
						SimpleJSON.JSONArray jsonArray = n.AsArray;
						
						if (jsonArray != null)
						{
							if (jsonArray.Count > 0)
							{
								ItemListParse(jsonArray[0]);
							}
						}
					}
					#endregion
					#region 샵 아이템으로 받음
					// The same shopItemList already checked for equipment is parsed again for
					// buffs, currency and adjutants.
					if (jsonData["shopItemList"] != null)
					{
						SimpleJSON.JSONNode n = jsonData["shopItemList"];
						
						SimpleJSON.JSONArray jsonArray = n.AsArray;
						
						if (jsonArray != null)
						{
							if (jsonArray.Count > 0)
							{
								ShopItemListParse(jsonArray[0]);
							}
						}
					}
					#endregion
					#region 시프템으로 받음
					// Redraws the top bar so the new currency totals show.
					if (NGUITopContainer.ms_cInstance != null)
						NGUITopContainer.ms_cInstance.Refresh();
					#endregion
				}
				#endregion


				//	해당 우편 항목 없애기
				scrollViewContent[(int)_SelectedMailItem.mailInfo.eEMailKind].RemoveData(_SelectedMailItem);
				// The row is removed from both the view and the backing list, then badges and
				// MailCount are updated through CheckExclam.
				_MailDataLists[(int)_SelectedMailItem.mailInfo.eEMailKind].Remove(_SelectedMailItem);
				_SelectedMailItem = null;
				CheckExclam();

				// Asks the server for current money so local sums are replaced by server values.
				MainController.dataMgr.RefreshUserMoney();
			}
			else if (eRet == E_ERROR_TYPE.FAILED_ACTIVATE_ADJUTANT)
			{
				// 이미 팔린 부대일 경우.
				string rb_strTitle = DataManager.TEXT("Mail");
				// Shown when the adjutant in the mail could not be activated; the mail stays in
				// the list.
				string rb_strMessage = DataManager.TEXT("Already sell adjutant.");
				NGUIMessageBox.CreateMessageBox(rb_strTitle, rb_strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			}
			else if (eRet == E_ERROR_TYPE.EXCEEDED_MAX_NUM_ADJUTANT_SLOT)
			{
				// 부대 슬롯 오버인 경우 이동.
				string rb_strTitle = DataManager.TEXT("Notice_title");
				string rb_strMessage = DataManager.TEXT("AdjutantSlot_Gacha");
				
				// A yes/no box; the registered delegate runs on the first button and opens the
				// inventory on the adjutant tab.
				NGUIMessageBox pBox = NGUIMessageBox.CreateMessageBox(rb_strTitle, rb_strMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
				// The first event slot takes the move action; the remaining slots get null.
				pBox.registerEvent(new EventDelegate(delegate() 
				{
					InvenMove(InventoryScene.EStartState.ADJUTANT_TAB);
				}),null,null,null);
			}
			else if (eRet == E_ERROR_TYPE.EXCEEDED_MAX_NUM_ADJUTANT_ITEM_SLOT)
			{
				// 부대 장비 슬롯 오버인 경우 이동.
				string rb_strTitle = DataManager.TEXT("Notice_title");
				string rb_strMessage = DataManager.TEXT("GotoAdjutantItemSlot");
				
				NGUIMessageBox pBox = NGUIMessageBox.CreateMessageBox(rb_strTitle, rb_strMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
				pBox.registerEvent(new EventDelegate(delegate() 
				{
					// Same flow as above, but opens the equipment tab when equipment slots are
					// full.
					InvenMove(InventoryScene.EStartState.ADJUTANTITEM_TAB);
				}),null,null,null);
			}
			else
			{
				// Any other result code shows the shared network error box and leaves the mail in
				// place.
				NGUIMessageBox.CreateMessageBoxForNetworkError(eRet, null);
			}
		}
	}

	private void ItemListParse(SimpleJSON.JSONNode _val)
	{
		if (_val != null)
		{
			// The item index is looked up in the item table; an unknown index shows nothing.
			int nIndex = (int)_val["itemIndex"].AsInt;

			stItemList kInfo;
			if (DataManager.GetItemList(nIndex, out kInfo))
			{
				string strTitle = DataManager.TEXT("Shop");
				// The message shows the item's localized name, not its index.
				string strMessage = string.Format(DataManager.TEXT("Get Item {0} from mail."), DataManager.TEXT(kInfo.strItemNameKey));
				NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			}
		}
	}

	private void ShopItemListParse(SimpleJSON.JSONNode _val)
	{
		SimpleJSON.JSONNode itemData = _val;
		
		if (itemData != null)
		{
			int nGold = 0;
			int nRuby = 0;
			
			// The totals start from deducted amounts, and received gold and ruby are added on top.
			if (itemData["deductGold"] != null)
			{
				nGold = itemData["deductGold"].AsInt;
			}
			if (itemData["deductRuby"] != null)
			{
				nRuby = itemData["deductRuby"].AsInt;
			}

			if (itemData["accountBuff"] != null)
			{
				SimpleJSON.JSONArray jsonAccountBuffArray = itemData["accountBuff"].AsArray;
				
				if (jsonAccountBuffArray != null)
				{
					if (jsonAccountBuffArray.Count > 0)
					{
						// Unlike the list reply, a non-empty buff array here replaces all local
						// buffs as they stand, with no expiry check or merge by type.
						DataManager.Instance.arrAccountBuffInfo.Clear();
						
						for (int i = 0; i < jsonAccountBuffArray.Count; ++i)
						{
							SimpleJSON.JSONNode _val_ = (SimpleJSON.JSONNode)jsonAccountBuffArray[i];
							if (_val_ == null || _val_.Value == "null")
							{
								continue;
							}
							
							stAccountBuff _stInfo = new stAccountBuff();
							_stInfo.nIndex = i;
							_stInfo.EffectValue = (int)_val_["efValue"].AsInt;
							_stInfo.ExpireTime = _val_["expireTime"].AsDateTime;
							// Overlap time is stored as runtime; the list parser does not set this
							// field.
							_stInfo.runtime = (int)_val_["overlapTime"].AsInt;
							_stInfo.OverlapType = (int)_val_["overlapType"].AsInt;
							_stInfo.OverlapRank = (int)_val_["overlapRank"].AsInt;
							_stInfo.strBuffType = (string)_val_["efType"];
							DataManager.Instance.arrAccountBuffInfo.Add(_stInfo);
						}

						LobbyScene oLobby = MainController.Instance.GetLobbyScene();
						if (oLobby != null)
						{
							oLobby.OnDrawAccountBuffer();
						}
					}
				}
			}
			if (itemData["gold"] != null)
			{
				nGold += itemData["gold"].AsInt;
			}
			if (itemData["ruby"] != null)
			{
				nRuby += itemData["ruby"].AsInt;
			}

			if (itemData["item"] != null)
			{
				SimpleJSON.JSONNode n = itemData["item"];
				SimpleJSON.JSONArray jsonArray = n.AsArray;
				
				if (jsonArray != null)
				{
					if (jsonArray.Count > 0)
					{
					}
				}
			}
			#region 용사 지급
			if (itemData["adjutant"] != null)
			{
				// Only the first adjutant in the array is granted.
				stAdjutant kUserAdjutantInfo = new stAdjutant();

				SimpleJSON.JSONNode n = itemData["adjutant"];
				SimpleJSON.JSONArray jsonArray = n.AsArray;
				if (jsonArray != null)
				{
					if (jsonArray.Count > 0)
					{
						kUserAdjutantInfo.ParseSCV(jsonArray[0]);

						stAdjutantData stInfo;
						// The adjutant is added only if its key exists in the data tables;
						// otherwise it is ignored here.
						if (DataManager.GetAdjutantData(kUserAdjutantInfo.strDefaultKey, out stInfo))
						{
							DataManager.Instance.mListUserAdjutantInfo.Add(kUserAdjutantInfo);
							this.SendMessageUpwards("AdjutantNoticeAlarmCheck");

							//	Draw Result
							string gotcha_name = "FX/UI/UI_AdjustantGachaSet_01";
							MainController.soundMgr.PlaySoundInResource(gotcha_name, 1.0f);

							// Grade 5 and up is announced in chat in the same format, using the
							// adjutant key and the gacha kind.
							if ((int)stInfo.grade >= 5)
							{
								int nGachaKind = _SelectedMailItem.mailInfo.itemIndex;

								//	GAIN-용사이름/20000/9001
								string _str1 = "GAIN-" + DataManager.Instance.Nickname + "/" + kUserAdjutantInfo.strDefaultKey + "/" + nGachaKind;
								MainController.dataMgr.CHAT_BroadCast(_str1);
							}
							
							// The previous result popup is destroyed first so only one is shown.
							if(_GotchaAdjutantResult != null)
							{
								NGUITools.DestroyImmediate(_GotchaAdjutantResult.gameObject);
								_GotchaAdjutantResult = null;
							}
							_GotchaAdjutantResult = NGUITools.AddChild(gotchaAdjutantResultPlace.gameObject, gotchaAdjutantResultPrefab).GetComponent<NGUIGotchaAdjutantResult>();
							// The popup calls back to OnGotchaAdjutantResultClose, which destroys
							// it and clears the field.
							_GotchaAdjutantResult.SetResult(kUserAdjutantInfo, OnGotchaAdjutantResultClose);
						}
					}
				}
			}
			#endregion
		}
	}

	private void OnGotchaAdjutantResultClose()
	{
		if(_GotchaAdjutantResult != null)
		{
			NGUITools.DestroyImmediate(_GotchaAdjutantResult.gameObject);
			_GotchaAdjutantResult = null;
		}
	}

	//	메일 전체 받기 했을 때 응답
	private void ReceiveRewardMailAllCallback(WWWProxy _WWW)
	{
		// Ends the wait screen raised by OnProcessReveiveAllRewardMail.
		NGUIWaitScreen.End();
		
		if (_WWW.error != null)
		{
			DataManager.DebugLog("<color=red>ReceiveRewardMailCallback : Cannot Connect to Server</color>");			
		}
		else if (_WWW.isDone == true)
		{
			DataManager.DebugLog("ReceiveRewardMailCallback : " + _WWW.text);
			
			SimpleJSON.JSONNode o = JSON.Parse(_WWW.text);
			int val = int.Parse((string)o["result"]);
			DataManager.DebugLog("nValue : " + val);
			
			E_ERROR_TYPE eRet = (E_ERROR_TYPE)val;
			
			if (eRet == E_ERROR_TYPE.SUCCESS)
			{
				// The sums below are read straight from "data".
				SimpleJSON.JSONNode jsonData = o["data"];

				string strTitle = DataManager.TEXT("Mail");
				string strMessage = DataManager.TEXT("Get all mails.");
				// Collects one line per positive reward to build the summary shown after
				// receiving.
				List<string> vecMsgs = new List<string>();

				int i_AddGold = (int)jsonData["sumGold"].AsInt;
				int i_AddRuby = (int)jsonData["sumRuby"].AsInt;
				int i_AddCrystal = (int)jsonData["sumCrystal"].AsInt;
				int i_AddRice = (int)jsonData["sumRice"].AsInt;
				int i_AddTicket = (int)jsonData["sumTicket"].AsInt;
				int i_AddSword = (int)jsonData["sumTicket2"].AsInt;
				int i_AddFriendship = (int)jsonData["sumFriendship"].AsInt;
				int i_AddHonor = (int)jsonData["sumHonorPoint"].AsInt;
				// Each positive sum adds its own line, so mixed rewards are listed together.
				if (i_AddGold > 0)
					vecMsgs.Add(string.Format(DataManager.TEXT("Get {0} gold by mails."), i_AddGold));
				if (i_AddRuby > 0)
					vecMsgs.Add(string.Format(DataManager.TEXT("Get {0} ruby by mails."), i_AddRuby));
				if (i_AddCrystal > 0)
					vecMsgs.Add(string.Format(DataManager.TEXT("Get Crystal {0:n0} from mail."), i_AddCrystal));
				if (i_AddRice > 0)
					vecMsgs.Add(string.Format(DataManager.TEXT("Get {0} rice ticket by mails."), i_AddRice));
				if (i_AddTicket > 0)
					vecMsgs.Add(string.Format(DataManager.TEXT("Get {0} scroll ticket by mails."), i_AddTicket));
				if (i_AddSword > 0)
					vecMsgs.Add(string.Format(DataManager.TEXT("Get {0} sword ticket by mails."), i_AddSword));
				if (i_AddFriendship > 0)
					vecMsgs.Add(string.Format(DataManager.TEXT("Get {0} friendship by mails."), i_AddFriendship));
				if (i_AddHonor > 0)
					vecMsgs.Add(string.Format(DataManager.TEXT("Get {0} honor by mails."), i_AddHonor));

				// Joins the lines with newlines. Gold 500 and ruby 20 give two lines; with no
				// positive sums the text stays the "Get all mails." message.
				for (int i = 0; i < vecMsgs.Count; ++i)
                {
					if (i == 0)
					{
						strMessage = vecMsgs[i];
					}
					else
					{
						strMessage += "\n" + vecMsgs[i];
					}
				}
				// The kind comes from the tab snapshot taken when get-all was pressed.
				NGUIMail.EMailKind eTargetType = EMailKind.MAX;
				if (_ImmediateTabToggle == tabMail[(int)EMailKind.MAIL])
				{
					eTargetType = EMailKind.MAIL;
				}
				else if (_ImmediateTabToggle == tabMail[(int)EMailKind.RATION])
				{
					eTargetType = EMailKind.RATION;
				}
				else if (_ImmediateTabToggle == tabMail[(int)EMailKind.FRIENDSHIP])
				{
					eTargetType = EMailKind.FRIENDSHIP;
				}
				
				// With no matching tab nothing is removed and no totals are added, though the
				// server has already replied.
				if (eTargetType == EMailKind.MAX)
				{
					DataManager.DebugLogError("[NGUIMail] Invalid eMail Kind.");
					return;
				}
				
				// Stays true only if no mail of this kind was skipped.
				bool bOne = true;
				int i_RemoveCount = 0;

				// Walks backwards so RemoveAt(i) does not shift the entries still to visit; in a
				// list of four, removing index 3 leaves 0 to 2 in place.
				for (int i = _MailInfoList.Count-1; i >= 0; --i)
				{
					if (_MailInfoList[i].eEMailKind != eTargetType)
					{
						continue;
					}
					
					// Adjutant and shop-etc mail are left in the list and the view, and the
					// summary path changes.
					if (_MailInfoList[i].eEMailRewardType == EMailRewardType.REWARD_ADJUTANT ||
						_MailInfoList[i].eEMailType == EMailType.SHOP_ETC_ITEM)
					{
						bOne = false;
						continue;
					}
					else
					{
						// Finds the view row matching this mail by id and removes it from the view
						// and the backing list.
						List<object> list = scrollViewContent[(int)_MailInfoList[i].eEMailKind].GetDataList();

						for (int j = 0; j < list.Count; ++j )
						{
							stMailInfo mail = ((NGUIMailItemData)list[j]).mailInfo;
							if ( mail._id == _MailInfoList[i]._id )
							{
								object oData = list[j];
								scrollViewContent[(int)mail.eEMailKind].RemoveData(oData);
								_MailDataLists[(int)mail.eEMailKind].Remove(oData);
							}
						}
						// The parsed mail is dropped too, and the count is used for MailCount
						// below.
						_MailInfoList.RemoveAt(i);
						i_RemoveCount++;
					}					
				}
				
				// With no skipped mail the target tab's scroll view is cleared and the summary
				// shown.
				if (bOne)
				{
					for (int i = 0; i < scrollViewContent.Length; ++i)
					{
						scrollViewContent[(int)eTargetType].Clear();
					}

					NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
				}
				else
				{
					//	여러 보상이 복합된 우편 존재할 경우
					if (vecMsgs.Count > 0)
					{
						// Some mail was skipped: the summary is shown if anything was received.
						NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					}
					else
					{
						// Nothing was received and some mail was skipped, so a notice explains
						// that those need a single receive.
						NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Notice_title"), DataManager.TEXT("Mail_Adjutant_Acception"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					}
				}

				// Local totals are updated after the rows are removed; honor points are summed
				// only in the receive-all reply.
				DataManager.Instance.Gold += i_AddGold;
				DataManager.Instance.Ruby += i_AddRuby;
				DataManager.Instance.Crystal += i_AddCrystal;
				DataManager.Instance.arrTicket[0] += i_AddRice;
				DataManager.Instance.arrTicket[1] += i_AddTicket;
				DataManager.Instance.arrTicket[2] += i_AddSword;
				DataManager.Instance.HonorPoint += i_AddHonor;
				DataManager.Instance.FriendshipPoint += i_AddFriendship;
				//	outgame stage report
				if( GPGSManager.Instance != null )
				{
					// Reports the ruby amount to the achievements service when that manager
					// exists.
					GPGSManager.Instance.Send_AchievementHidden05(i_AddRuby);
				}

				if (NGUITopContainer.ms_cInstance != null)
					NGUITopContainer.ms_cInstance.Refresh();
				// MailCount drops by the removed count, and then CheckExclam recounts it from the
				// tab lists.
				DataManager.Instance.MailCount -= i_RemoveCount;
				CheckExclam();
				MainController.dataMgr.RefreshUserMoney();
			}
			else if (eRet == E_ERROR_TYPE.FULL_FRIEND_POINT)
			{
				// On a full-friendship reply the list is reloaded with a money refresh, since some
				// mail may already have been received.
				OnMailList(true);
				NGUIMessageBox.CreateMessageBoxForNetworkError(eRet, null);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eRet, null);
			}

			
		}
	}
	#endregion

	//	뭔가 이동하는 녀석들
	#region MOVE
	public void InvenMove(InventoryScene.EStartState eType = InventoryScene.EStartState.NONE)
	{
		// The enum is boxed so the parent's MailToInven handler gets the tab to open.
		this.SendMessageUpwards("MailToInven", (object)eType);
	}

	#endregion


	//	설명이 필요한 메일 보상 수령
	private void ObtainMailReward(stMailInfo mail)
	{
		// Applies one mail's reward to local totals and shows a message for it, without any server
		// request; the reward type picks the branch.
		if (mail.eEMailRewardType == EMailRewardType.REWARD_GOLD)
		{
			DataManager.Instance.Gold += mail.rewardValue;
			// Parents redraw the currency bar after each currency change.
			this.SendMessageUpwards("RefreshTopContainer");

			string strTitle = DataManager.TEXT("Mail");
			string strMessage = string.Format(DataManager.TEXT("Get Gold {0:n0} from mail."), mail.rewardValue.ToString());

			NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);			
		}
		else if (mail.eEMailRewardType == EMailRewardType.REWARD_RUBY)
		{
			DataManager.Instance.Ruby += mail.rewardValue;
			this.SendMessageUpwards("RefreshTopContainer");

			string strTitle = DataManager.TEXT("Mail");
			string strMessage = string.Format(DataManager.TEXT("Get Ruby {0:n0} from mail."), mail.rewardValue.ToString());

			NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);	
		}
		else if (mail.eEMailRewardType == EMailRewardType.REWARD_CRYSTAL)
		{
			DataManager.Instance.Crystal += mail.rewardValue;
			this.SendMessageUpwards("RefreshTopContainer");

			string strTitle = DataManager.TEXT("Mail");
			string strMessage = string.Format(DataManager.TEXT("Get Ruby {0:n0} from mail."), mail.rewardValue.ToString());
			NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else if (mail.eEMailRewardType == EMailRewardType.REWARD_ITEM)
		{
			stItemList kInfo;
			// If the item is not in the item table, nothing is added and no message is shown.
			if (!DataManager.GetItemList(mail.itemIndex, out kInfo))
			{
				return;
			}

			// The new item keeps the mail id and takes its count from rewardValue.
			stItem stItem = new stItem();
			stItem.nItemID = mail.itemIndex;
			stItem.MailIndex = mail._id;
			stItem.count = mail.rewardValue;
			DataManager.Instance.arrUserItem.Add(stItem);

			string strTitle = DataManager.TEXT("Mail");
			string strMessage = string.Format(DataManager.TEXT("Get Item {0} from mail."), DataManager.TEXT(kInfo.strItemNameKey));
			NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else if (mail.eEMailRewardType == EMailRewardType.REWARD_TICKET_0)
		{
			DataManager.Instance.arrTicket[0] += mail.rewardValue;
			this.SendMessageUpwards("RefreshTopContainer");

			string strTitle = DataManager.TEXT("Mail");
			string strMessage = string.Format(DataManager.TEXT("Get Ticket0 {0} from mail."), mail.rewardValue);
			NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);	
		}
		else if (mail.eEMailRewardType == EMailRewardType.REWARD_TICKET_1)
		{
			DataManager.Instance.arrTicket[1] += mail.rewardValue;
			this.SendMessageUpwards("RefreshTopContainer");

			string strTitle = DataManager.TEXT("Mail");
			string strMessage = string.Format(DataManager.TEXT("Get Ticket1 {0} from mail."), mail.rewardValue);
			NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);	
		}
		else if (mail.eEMailRewardType == EMailRewardType.REWARD_TICKET_2)
		{
			DataManager.Instance.arrTicket[2] += mail.rewardValue;
			this.SendMessageUpwards("RefreshTopContainer");

			string strTitle = DataManager.TEXT("Mail");
			string strMessage = string.Format(DataManager.TEXT("Get Ticket2 {0} from mail."), mail.rewardValue);
			NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);	
		}
		else if (mail.eEMailRewardType == EMailRewardType.REWARD_FRIENDSHIP)
		{
			DataManager.Instance.FriendshipPoint += mail.rewardValue;
			this.SendMessageUpwards("RefreshTopContainer");

			string strTitle = DataManager.TEXT("get friendshippoint1");
			string strMessage = string.Format(DataManager.TEXT("get friendshippoint2"), mail.rewardValue);
			NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else if (mail.eEMailRewardType == EMailRewardType.BOUGHT_ADJUTANT || mail.eEMailRewardType == EMailRewardType.BOOK_ADJUTANT)
		{
			string strTitle = DataManager.TEXT("Mail");
			string strMessage = string.Empty;

			// The message text depends on the mail type; other types leave it empty.
			if (mail.eEMailType == EMailType.ADJUTANT_AUCTION)
			{
				strMessage = string.Format(DataManager.TEXT("GET_MAIL_BY_ADJUTANT_AUCTION"));
			}
			else if (mail.eEMailType == EMailType.PROFIT_AUCTION)
			{
				strMessage = string.Format(DataManager.TEXT("GET_MAIL_BY_PROFIT_AUCTION")) + " (" + DataManager.TEXT("AuctionMailCommission") + ")";
			}
			else if (mail.eEMailType == EMailType.ADJUTANT_BOOK_REWARD)
			{
				strMessage = string.Format(DataManager.TEXT("AdjutantBook_Mail_text"));
			}

			// Builds a local adjutant from the ids parsed for codes 11 and 13, at tier 1 with its
			// slot inactive.
			stAdjutant kUserAdjutantInfo = new stAdjutant();
			kUserAdjutantInfo.username = mail.adjutantId;
			kUserAdjutantInfo.strDefaultKey = mail.adjutantIndex;
			kUserAdjutantInfo.tier = 1;
			kUserAdjutantInfo.slotActived = false;
			kUserAdjutantInfo.wasExistEquipItem = false;
			// Starts with two empty equipment slots.
			kUserAdjutantInfo.EquipItem = new stAdjutantEquipItem[2];

			DataManager.Instance.mListUserAdjutantInfo.Add(kUserAdjutantInfo);
			this.SendMessageUpwards("AdjutantNoticeAlarmCheck");

			NGUIAdjutantMessageBox.Create(strTitle, strMessage, kUserAdjutantInfo);
		}
	}

	/// <summary>
	/// Shows each tab's badge while it has rows and recomputes MailCount as the sum of all five tab
	/// lists.
	/// </summary>
	private void CheckExclam()
	{
		// Reset first so the loop's sum replaces any earlier count, such as the raw reply count.
		DataManager.Instance.MailCount = 0;
		for (int i = 0; i < _MailDataLists.Length; ++i )
		{
			NGUITools.SetActive(textureExclam[i].gameObject, _MailDataLists[i].Count > 0);
			DataManager.Instance.MailCount += _MailDataLists[i].Count;
		}

		// Parents refresh their notice marks from the new MailCount.
		this.SendMessageUpwards("RefreshNotice");
	}
}
