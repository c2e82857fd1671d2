/*
 * Runs the friend screen. It loads four lists into four scroll views: friends, pending requests,
 * recommended players and Kakao-invitable friends. Each list item's buttons call back into
 * handlers here, which edit those lists and redraw the count labels. Every server call has the
 * same shape: begin the wait screen, call a dataMgr method with a callback, then in the callback
 * end the wait screen, parse the JSON and act only when "result" maps to E_ERROR_TYPE.SUCCESS. The
 * screen also runs a friend hero-battle handshake over the PVP socket, as inviter through
 * CheckCCUCallback or as invitee through SetInfo with DELETE_PANEL. OnPVPReceive drives that
 * handshake step by step from text packets, using state shared in DataManager.GameMultiPlay,
 * PVPScene.MyRankData and this class's fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FriendScene : UIController{
	/// <summary>
	/// Exposes the base class's childController under this name; RunOverlapPvpWaitScene stores the
	/// spawned wait-screen controller through it.
	/// </summary>
	private UIController pvpWaitScene { get { return childController; } set { childController = value; } }
	/// <summary>
	/// When SetInfo receives this value, the screen opens to accept a hero-battle invitation: it
	/// joins the inviter's room over the PVP socket, and Start skips loading the friend list.
	/// </summary>
	public const int DELETE_PANEL					= -100;	
	public const string KAKAO_INVITE_TEMPLATE_ID	= "225";
	
	//==================================================
	
	const int TOGGLE_GROUP     = 1;
	const int TAB_FRIEND       = 0;
	const int TAB_INVITE       = 1;	
	const int TAB_RECOMMEND    = 2;
	const int TAB_KAKAO        = 3;
	
	/// <summary>
	/// Page size for Kakao invitable friends: OnLoadKakaoInviteList asks for this many entries
	/// starting at page times this value, and OnInvitableFriendsSuccess scans this many slots.
	/// </summary>
	protected const int MAX_INVITE_LIST_COUNT = 2000;
	
	//===============================================
	
	public static int MAX_FRIEND				= 50;		//friend count
	/// <summary>
	/// Friendship point cap: AllSendFriendPoint refuses to send once ProfileData.friendPoint
	/// reaches it, and it is the denominator of the total friendship label.
	/// </summary>
	public static int MAX_FRIEND_LOVE           = 999;		
	public static int MAX_FRIEND_COUNT { get { return MAX_FRIEND; } }
	public static int MAX_FRIENDSHIP_POINT { get { return MAX_FRIEND_LOVE; } }
	
	//===============================================	
	[System.Serializable]
	public class NGUIWidget
	{
		public UIRoot uiRoot;
	
		public UITexture friendBG;
		
		public UIToggle TabFriend;
		public UIToggle TabInvite;	
		
		/// <summary>
		/// Indexed by tab: 0 friends, 1 pending requests, 2 recommended players or search results,
		/// 3 Kakao invitable friends; each item's current field is set to the index of the view it
		/// goes into.
		/// </summary>
		public AdvenceListContent[] scrollViewContent;
		
		public UILabel friendCountLabel;
		public UILabel totalFriendship;
		public UILabel recommendCountLabel;
		public UIInput searchInput;
		public GameObject adjutantPvpSelectPrefab;
		public GameObject pvpWaitPrefab;
		public UIButton refreshButton;
		public UIGrid buttonGrid;
		public UILabel pageLabel;		
	}	
	public NGUIWidget NGUI;
	
	/// <summary>
	/// Tab last recorded as active; Refresh compares against it so the count label is rewritten
	/// only on a tab change, and OnClickRefresh uses it to choose which lists to reload.
	/// </summary>
	UIToggle tabToggle = null;
	
	[System.Serializable]
	public class KakaoUI
	{
		public UIToggle kakaoTab;
		public UILabel inviteLabel;
		public GameObject kakaoContents;
		/// <summary>
		/// Reward tier widgets; RefreshKakaoInvite hands each one the current invite count.
		/// </summary>
		public NGUIKakaoRewardItem[] kakaoRewardItems = new NGUIKakaoRewardItem[4];
	}
	
	public KakaoUI kakaoUI;
	
	/// <summary>
	/// nowPage is the Kakao page on screen and nextPage the page requested; nextPage is copied into
	/// nowPage only when a load succeeds, so a failed request keeps the old page.
	/// </summary>
	protected int nowPage = 0;
	protected int nextPage = 0;
	/// <summary>
	/// acceptedList and recommendList stay null until the invite tab is first opened; OnChangeTab
	/// treats both being null as the signal to do the first load.
	/// </summary>
	private List<object> acceptedList;
	private List<object> recommendList;
	/// <summary>
	/// Holds the spawned adjutant battle selection popup, so a repeat click in OnClickAdjutantWar
	/// replaces it.
	/// </summary>
	protected NGUIAdjutantPVPSelect adjutantPVPSelect;
	/// <summary>
	/// Invitation countdown box, shown while waiting for the friend to join; UpdatePVPWaitTime
	/// rewrites its text every frame while both it and the deadline are set.
	/// </summary>
	private NGUIMessageBox messageBox;	
	/// <summary>
	/// Value last given to SetInfo; DELETE_PANEL selects the invitee flow, which Start also checks.
	/// </summary>
	private int prePanel = 0;
	/// <summary>
	/// Set when the "TIME : " packet arrives and cleared by DisconnectPVPServer; OnDisconnected
	/// only reacts while it is true.
	/// </summary>
	private bool isPVPWait = false;
	
	/// <summary>
	/// Total number of invitable Kakao friends, replaced by TotalCount on each successful load;
	/// NextPage divides it by MAX_INVITE_LIST_COUNT to get the last page index.
	/// </summary>
	protected int maxInviteCount = 20;
	/// <summary>
	/// Opponent's rank data, filled by FriendGeneralWarRankInfoCallback; its id becomes the
	/// matching user, and its name and record go into the invite texts and the chat invite.
	/// </summary>
	protected stRankData otherUserInfo = new stRankData();
	/// <summary>
	/// Deadline of the current invitation; DateTime.MinValue means no countdown is running.
	/// </summary>
	DateTime m_PVPWaitSec = DateTime.MinValue;
	
	/// <summary>
	/// Kakao uids invited while this instance lives, mapped to the server time of each invite; only
	/// OnCompletedInvite adds to it, its count picks the reward tier, and a uid found in it marks
	/// that friend's isReward false.
	/// </summary>
	Dictionary<string, DateTime> dicInvite = new Dictionary<string, DateTime>();
	/// <summary>
	/// Profile picture cache handed to list items; nothing in this class adds to it.
	/// </summary>
	public Dictionary<string, Texture2D> dicKakaoFriendTexture = new Dictionary<string, Texture2D>();	
	// Other names the list items use for this profile picture cache, keyed by picture URL.
	public Dictionary<string, Texture2D> dicMobProfileImage { get { return dicKakaoFriendTexture; } }
	public Dictionary<string, Texture2D> profiles { get { return dicKakaoFriendTexture; } }
	
	//============================================================
	
	public override void Awake()
	{
		// Hides the Kakao tab and its contents; nothing in this class shows them again.
		DataManager.DebugLog( "FriendScene Awake" );
		
		m_eSceneType = E_SCENE.eSCENE_FRIEND;
		
		if(kakaoUI.kakaoTab != null)
			kakaoUI.kakaoTab.gameObject.SetActive(false);
		
		if(kakaoUI.kakaoContents != null)
			kakaoUI.kakaoContents.SetActive(false);
		
		InitLocalize();
	}
		
	private void OnEnable()
	{		
	}
	
	private void OnDisable()
	{
	}
	
	public override void SetInfo( int val )
	{
		// Start reads prePanel, so the value only changes Start's behavior when SetInfo runs
		// before Start.
		prePanel = val;		
		
		if( prePanel == DELETE_PANEL)
		{
			// Invitee path: IsMatching false makes OnPVPReceive enter the given room on "TIME : "
			// instead of making a new one.
			DataManager.GameMultiPlay.IsMatching = false;
			// the invitation's sender and room, which the "TIME : " packet enters
			DataManager.GameMultiPlay.MatchingUser = DataManager.myInviteInfo.strSenderAccount;
			DataManager.GameMultiPlay.MatchingRoomIdx = DataManager.myInviteInfo.nSelectedDeck;
			
			// Subscribing and connecting happen only when no PVP socket exists yet; if one already
			// exists, this screen does not add its handler.
			if(MainController.Instance.IsPVPSockCreated() == false )
			{
				MainController.Instance.onPVPReceive += OnPVPReceive;
				MainController.Instance.ConnectPVPServer();
			}
		}
	}
		
	
	
	void Start()
	{		
		// Labels are first filled from cached values, with waiting-accepted showing 0, before any
		// server reply arrives.
		Refresh();
		
		NGUI.totalFriendship.text = string.Format("{0}/{1}", DataManager.ProfileData.friendPoint, MAX_FRIEND_LOVE);		
		NGUI.recommendCountLabel.text = string.Format(DataManager.TEXT("Waiting accepted{0}/{1}"), 0, MAX_FRIEND);
		
		if( NGUI.TabFriend != null )
			NGUI.TabFriend.onChange.Add (new EventDelegate(this, "OnChangeTab"));
		if( NGUI.TabInvite != null )
			NGUI.TabInvite.onChange.Add (new EventDelegate(this, "OnChangeTab"));
		
		if( NGUITopContainer.ms_cInstance != null )
		{
			NGUITopContainer.ms_cInstance.Refresh();
		}
		
		if( NGUI.refreshButton != null )
		{
			// The refresh button stays hidden until OnChangeTab shows it for the friend tab.
			NGUITools.SetActive(NGUI.refreshButton.gameObject, false);
		}
		
		if( NGUI.buttonGrid != null )
		{
			NGUI.buttonGrid.Reposition();
		}

		// In invitee mode the friend background is hidden and no friend list request is sent.
		if( prePanel == DELETE_PANEL) {
			if(NGUI.friendBG != null)
			{
				NGUITools.SetActive(NGUI.friendBG.gameObject, false);
			}
		} else {
			LoadFriendList();
		}

		AdjutantBattle.adjutantBattleEnterType = 1;
	}
	
	
	void LoadFriendList()
	{		
		// This Begin is matched by the End at the top of OnLoadCompletedFriendList, whatever the
		// reply.
		NGUIWaitScreen.Begin(true);
		
		MainController.dataMgr.SCV_GameFriendList(OnLoadCompletedFriendList);
	}
		
	/// <summary>
	/// On success with a data array, rebuilds ProfileData.friendList and hands it to view 0; after
	/// a transport error or a non-success result, the old list and view stay as they were.
	/// </summary>
	void OnLoadCompletedFriendList(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		if(proxy.error != null)
		{
			DataManager.DebugLog("<color=red>OnLoadCompletedFriendList : Cannot Connect to Server</color>");
		}
		else
		{
			if( proxy.isDone == true )
			{
				DataManager.DebugLog("OnLoadCompletedFriendList : " + proxy.text);
				
				var ndoc 		= SimpleJSON.JSON.Parse(proxy.text);
				// "result" must be an integer string; int.Parse throws on anything else, and the
				// same holds for every server callback in this class.
				int nValue 		= int.Parse(ndoc["result"]);
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
		
				if(error == E_ERROR_TYPE.SUCCESS)	
				{
					var data = ndoc["data"];
					
					if(data != null)
					{
						SimpleJSON.JSONArray ndocPicks = (SimpleJSON.JSONArray)data;			
						
						//fill list						
						DataManager.ProfileData.friendList.Clear();
						List<object> friendList = new List<object>();
							
						for(int i=0;i<ndocPicks.Count;++i)
						{
							SimpleJSON.JSONNode node = ndocPicks[i];
							
							stFriendData stuc = new stFriendData();
							stuc.userid 			= (string)node["id"];
							// A missing, empty or "NONE" profile URL leaves profileURL as
							// string.Empty.
							stuc.profileURL 		= string.Empty;
						
							if( node["profileImgURL"] != null )
							{
								string profileURL 	= ((string)node["profileImgURL"]);
								if( string.IsNullOrEmpty(profileURL) == false && 
									profileURL != "NONE" )
								{
									stuc.profileURL = profileURL;
								}
							}
							
							if( node["mainCharacter"] != null)
							{
								stuc.mainCharacter		= (string)node["mainCharacter"];
							}
							
							stuc.m_Name 			= (string)node["nickname"];							
							stuc.lastLogin			= node["lastLogin"].AsULong;							
							stuc.previousReceivedDate	= node["sendPointDate"].AsULong;
														
							stuc.loginState			= node["loginState"].AsInt;
							stuc.adjutantWar		= node["adjutantWar"].AsInt;	
							stuc.generalWar			= node["generalWar"].AsInt;
							if(node["mainCharacter"] != null)
							{
								stuc.mainCharacter		= (string)node["mainCharacter"];
							}
							
							// 0 matches the friend view; these items get the delete, visit, send,
							// adjutant war and general war callbacks.
							stuc.current			= 0;						
							
							//call back
							stuc.onDelete			= new stFriendData.OnClickDelete(OnClickDelete);
							stuc.onVisit 			= new stFriendData.OnClickVisit(OnClickVisit);
							stuc.onSend				= new stFriendData.OnClickSend(OnClickSend);
							stuc.onAdjutantWar		= new stFriendData.OnClickAdjutantWar(OnClickAdjutantWar);
							stuc.onGeneralWar		= new stFriendData.OnClickGeneralWar(OnClickGeneralWar);
							
							friendList.Add(stuc);
						}
					
						DataManager.ProfileData.friendList = friendList;
						
						NGUI.friendCountLabel.text = string.Format(DataManager.TEXT("Friends{0}/{1}"), DataManager.ProfileData.friendList.Count, MAX_FRIEND);
						
						// Reference comparison: setData runs when the view does not hold this
						// exact list object; otherwise the view only redraws.
						if( NGUI.scrollViewContent[(int)0].GetDataList() != (System.Object)friendList )
						{
							NGUI.scrollViewContent[(int)0].setData(friendList, false, true);							
						}
						else
						{
							NGUI.scrollViewContent[(int)0].Refresh();
						}
					}
				}
			}
		}
	}
	
	void OnRefreshFriendList()
	{
		NGUI.scrollViewContent[0].Refresh();
	}
	
	
	void LoadAcceptedList()
	{		
		// Paired with the End at the top of OnLoadCompletedAcceptedList.
		NGUIWaitScreen.Begin(true);
		
		MainController.dataMgr.SCV_RequestFriendList(OnLoadCompletedAcceptedList);
	}
		
	/// <summary>
	/// Fills acceptedList in place, clearing it rather than replacing it, so the list must already
	/// exist. At the end it always chains LoadRecommendList, even after an error.
	/// </summary>
	void OnLoadCompletedAcceptedList(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		if(proxy.error != null)
		{
			DataManager.DebugLog("<color=red>OnLoadCompletedAcceptedList : Cannot Connect to Server</color>");
		}
		else
		{
			if( proxy.isDone == true )
			{
				DataManager.DebugLog("OnLoadCompletedAcceptedList : " + proxy.text);
				
				var ndoc 		= SimpleJSON.JSON.Parse(proxy.text);
				int nValue 		= int.Parse(ndoc["result"]);
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
		
				if(error == E_ERROR_TYPE.SUCCESS)	
				{
					var data = ndoc["data"];
					
					if(data != null)
					{
						SimpleJSON.JSONArray ndocPicks = (SimpleJSON.JSONArray)data;			
						
						//fill list						
						acceptedList.Clear();
						
						for(int i=0;i<ndocPicks.Count;++i)
						{
							SimpleJSON.JSONNode node = ndocPicks[i];
							
							stFriendData stuc = new stFriendData();
							stuc.userid 			= (string)node["id"];
							stuc.profileURL 		= string.Empty;
							
							if( node["profileImgURL"] != null )
							{
								string profileURL 	= ((string)node["profileImgURL"]);
								if( string.IsNullOrEmpty(profileURL) == false && 
									profileURL != "NONE" )
								{
									stuc.profileURL = profileURL;
								}
							}
							
							if( node["mainCharacter"] != null)
							{
								stuc.mainCharacter	= (string)node["mainCharacter"];
							}
							
							stuc.m_Name 			= (string)node["nickname"];							
							stuc.lastLogin			= node["lastLogin"].AsULong;							
							// 1 matches the pending request view; these items get refusal,
							// acceptance, removal, visit and general war callbacks.
							stuc.current			= 1;							
							
							//call back
							stuc.onRefusal 			= new stFriendData.OnClickRefusal(OnClickRefusal);
							stuc.onVisit 			= new stFriendData.OnClickVisit(OnClickVisit);	
							stuc.onDelete			= new stFriendData.OnClickDelete(OnClickRecommendDelete);
							stuc.onAcceptance		= new stFriendData.OnClickAcceptance(OnClickAcceptance);
							stuc.onGeneralWar		= new stFriendData.OnClickGeneralWar(OnClickGeneralWar);
							acceptedList.Add(stuc);
						}
					
						NGUI.scrollViewContent[(int)1].setData(acceptedList, false, true);
						NGUI.recommendCountLabel.text = string.Format(DataManager.TEXT("Waiting accepted{0}/{1}"), acceptedList.Count, MAX_FRIEND);
					}
				}
			}
		}
			
		LoadRecommendList();
	}
	
	void LoadRecommendList()
	{		
		NGUIWaitScreen.Begin(true);
		
		MainController.dataMgr.SCV_RecommendFriendList(OnLoadCompletedRecommendList);
	}
		
	/// <summary>
	/// Builds a new recommended list without the player's own id and keeps it in recommendList, so
	/// OnClickApplication removes entries from the list the view shows. Whenever a reply arrived
	/// without a transport error, even a failed one, the count label and views 1 and 2 are redrawn.
	/// </summary>
	void OnLoadCompletedRecommendList(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		if(proxy.error != null)
		{
			DataManager.DebugLog("<color=red>OnLoadCompletedRecommendList : Cannot Connect to Server</color>");
		}
		else
		{
			if( proxy.isDone == true )
			{
				DataManager.DebugLog("OnLoadCompletedRecommendList : " + proxy.text);
				
				var ndoc 		= SimpleJSON.JSON.Parse(proxy.text);
				int nValue 		= int.Parse(ndoc["result"]);
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
		
				if(error == E_ERROR_TYPE.SUCCESS)	
				{
					var data = ndoc["data"];
					
					if(data != null)
					{
						
						SimpleJSON.JSONArray ndocPicks = (SimpleJSON.JSONArray)data;			
						
						//fill list						
						List<object> recommendList = new List<object>();
													
						for(int i=0;i<ndocPicks.Count;++i)
						{
							SimpleJSON.JSONNode node = ndocPicks[i];
							
							stFriendData stuc = new stFriendData();
							stuc.userid 			= (string)node["id"];
							stuc.profileURL 		= string.Empty;
							
							if( node["profileImgURL"] != null )
							{
								string profileURL 	= ((string)node["profileImgURL"]);
								if( string.IsNullOrEmpty(profileURL) == false && 
									profileURL != "NONE" )
								{
									stuc.profileURL = profileURL;
								}
							}
							
							if( node["mainCharacter"] != null)
							{
								stuc.mainCharacter	= (string)node["mainCharacter"];
							}
							
							stuc.m_Name 			= (string)node["nickname"];			
							stuc.lastLogin			= node["lastLogin"].AsULong;							
							stuc.current			= 2;
							
							//call back 
							stuc.onVisit 			= new stFriendData.OnClickVisit(OnClickVisit);
							stuc.onApplication 		= new stFriendData.OnClickApplication(OnClickApplication);
							
							// Drops the player's own account, compared against ProfileData.myUdid.
							if(stuc.userid != DataManager.ProfileData.myUdid)
							{
								recommendList.Add(stuc);
							}
						}
						
						NGUI.scrollViewContent[(int)2].setData(recommendList, false, true);
						
						// The field now points to the same list object that view 2 was given.
						this.recommendList = recommendList;
					}
				}
			}
			
			NGUI.recommendCountLabel.text = string.Format(DataManager.TEXT("Waiting accepted{0}/{1}"), acceptedList.Count, MAX_FRIEND);
			NGUI.scrollViewContent[(int)1].Refresh();
			NGUI.scrollViewContent[(int)2].Refresh();
		}
	}
	
	/// <summary>
	/// Public entry that reloads only the recommended list, without the pending requests.
	/// </summary>
	public void RefreshRecommendList()
	{
		LoadRecommendList();
	}
	
	void Update()
	{
		// Escape counts as back only while no wait screen is up, so the key does nothing during a
		// server request.
		if( NGUIWaitScreen.IsWait() == false &&
			Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickBackButton(null);
		}
	}
	
	void LateUpdate()
	{
		// Runs the invitation countdown every frame, after Update.
		UpdatePVPWaitTime();	
	}

	/// <summary>
	/// Rewrites the active tab's count label only when bRefresh is true or the active tab has
	/// changed since the last call; the friendship total and the top bar are refreshed on every
	/// call.
	/// </summary>
	void Refresh(bool bRefresh = false)
	{		
		// Group 1 holds the tab toggles.
		UIToggle curActivate = UIToggle.GetActiveToggle(1);
		if( bRefresh == true ||
			curActivate != tabToggle)
		{
			tabToggle = curActivate;
			if( tabToggle == NGUI.TabFriend )
			{
				NGUI.friendCountLabel.text = string.Format(DataManager.TEXT("Friends{0}/{1}"),
					DataManager.ProfileData.friendList.Count,
					MAX_FRIEND);
			}
			else if( tabToggle == NGUI.TabInvite )
			{
				NGUI.recommendCountLabel.text = 
					string.Format(DataManager.TEXT("Waiting accepted{0}/{1}"), 
						acceptedList.Count, 
						MAX_FRIEND);
			}
		}
	
		
		NGUI.totalFriendship.text = string.Format("{0}/{1}", DataManager.ProfileData.friendPoint, MAX_FRIEND_LOVE);
		if( NGUITopContainer.ms_cInstance != null )
		{
			NGUITopContainer.ms_cInstance.Refresh();
		}
	}

	/// <summary>
	/// Registered on both tabs in Start, so it fires for the toggle turning off as well as the one
	/// turning on; only the toggle whose value is true acts.
	/// </summary>
	public void OnChangeTab()
	{
		if (UIToggle.current != null)
		{
			if (UIToggle.current == NGUI.TabFriend)
			{
				if( UIToggle.current.value == true )
				{
					if( UIToggle.current == NGUI.TabFriend )
					{
						NGUI.friendCountLabel.text = string.Format(DataManager.TEXT("Friends{0}/{1}"), 
							DataManager.ProfileData.friendList.Count, 
							MAX_FRIEND);
					}
					NGUI.scrollViewContent[(int)0].Refresh();
					
					if( NGUI.refreshButton != null )
					{
						NGUITools.SetActive(NGUI.refreshButton.gameObject, true);
					}
				}			
			}
			else if(UIToggle.current == NGUI.TabInvite)
			{
				if( UIToggle.current.value == true )
				{
					// First opening of the invite tab: empty lists are created and
					// LoadAcceptedList starts, which then chains the recommended list. Later
					// openings only redraw.
					if(recommendList == null && acceptedList == null)
					{
						recommendList = new List<object>();
						acceptedList = new List<object>();
						LoadAcceptedList();
					}
					else
					{
						NGUI.recommendCountLabel.text = string.Format(DataManager.TEXT("Waiting accepted{0}/{1}"), acceptedList.Count, MAX_FRIEND);				
						NGUI.scrollViewContent[1].Refresh();
						NGUI.scrollViewContent[2].Refresh();
					}
					
					if( NGUI.refreshButton != null )
					{
						// The refresh button is shown only on the friend tab.
						NGUITools.SetActive(NGUI.refreshButton.gameObject, false);
					}
				}			
			}
			
			if( NGUI.buttonGrid != null )
			{
				NGUI.buttonGrid.Reposition();
			}
		}
		
		// Records the active tab, so a later Refresh without force sees no change.
		tabToggle = UIToggle.GetActiveToggle(1);
	}
	
	public void OnClickBackButton(GameObject obj)
	{
		// While the shop overlay is open, back only closes the overlay.
		if( NGUITopContainer.ms_cInstance != null &&
			NGUITopContainer.ms_cInstance.IsShopSceneEnable() == true )
		{
			NGUITopContainer.ms_cInstance.OnCloseShopScene();
			return;
		}

		// With no previous controller, or when ReturnPrevScene returns false, the screen falls
		// back to the lobby.
		if( prevSceneController == null ||
			prevSceneController.ReturnPrevScene() == false )
		{
			NextScene( E_SCENE.eSCENE_LOBBY, 0 );		
		}
	}
	
	public void AllSendFriendPoint()
	{
		// For example, with friendPoint at 999 the full-points message shows and no request is
		// sent.
		if(DataManager.ProfileData.friendPoint >= MAX_FRIEND_LOVE)
		{
			string szTitle   = DataManager.TEXT("Full friendshippoint1");
			string szContent = DataManager.TEXT("Full friendshippoint2");
			
			NGUIMessageBox.CreateMessageBox(szTitle, szContent, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AllSendFriendShip(this.AllSendFriendShipCallBack);
	}

	/// <summary>
	/// On success it updates friendPoint and shows succCount, each only when present. It then
	/// reloads the friend list so each friend's send date comes from the server, and Refresh(true)
	/// redraws the labels with the new total.
	/// </summary>
	void AllSendFriendShipCallBack(WWWProxy proxy)
	{
		NGUIWaitScreen.End();

		if(proxy.error != null)
		{
			DataManager.DebugLog("<color=red>AllSendFriendShipCallBack : Cannot Connect to Server</color>");
		}
		else
		{
			if( proxy.isDone == true )
			{
				DataManager.DebugLog("AllSendFriendShipCallBack : " + proxy.text);

				var ndoc 		= SimpleJSON.JSON.Parse(proxy.text);
				int nValue 		= int.Parse(ndoc["result"]);

				DataManager.DebugLog("nValue : " + nValue);

				E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;

				if(error == E_ERROR_TYPE.SUCCESS)	
				{
					//cur friend point 
					if(ndoc["friendPoint"] != null)
					{
						DataManager.ProfileData.friendPoint = ndoc["friendPoint"].AsInt;
					}
					
					//success list
					if(ndoc["succCount"] != null)
					{
						string szTitle   = DataManager.TEXT("all friendshippoint send1");
						string szContent = string.Format(DataManager.TEXT("all friendshippoint send2"), ndoc["succCount"].AsInt);
						NGUIMessageBox.CreateMessageBox(szTitle, szContent, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					}


					LoadFriendList();
					Refresh(true);
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null, null);
				}
			}
		}
	}
	
	public void SearchUser()
	{
		// Reads the nickname from the input's label text; empty text sends nothing.
		string szNickname = NGUI.searchInput.label.text;
		if( string.IsNullOrEmpty(szNickname) == true )
		{
			return;
		}

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_SearchFriend(szNickname, OnCompletedSearch);
	}
	
	/// <summary>
	/// A successful search replaces view 2 and recommendList with a one-item list, so the
	/// recommendation view shows only the found user until the recommended list is reloaded.
	/// </summary>
	void OnCompletedSearch(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		if(proxy.error != null)
		{
			DataManager.DebugLog("<color=red>OnCompletedSearch : Cannot Connect to Server</color>");
		}
		else
		{
			if( proxy.isDone == true )
			{
				DataManager.DebugLog("OnCompletedSearch : " + proxy.text);
				
				var ndoc 		= SimpleJSON.JSON.Parse(proxy.text);
				int nValue 		= int.Parse(ndoc["result"]);
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
		
				if(error == E_ERROR_TYPE.SUCCESS)	
				{
					SimpleJSON.JSONNode node = ndoc["data"];
						
					if(node != null)
					{
						List<object> searchList = new List<object>();
						
						stFriendData stuc = new stFriendData();
						stuc.userid 			= (string)node["id"];
						stuc.profileURL 		= string.Empty;
						
						if( node["profileImgURL"] != null )
						{
							string profileURL 	= ((string)node["profileImgURL"]);
							if( string.IsNullOrEmpty(profileURL) == false && 
								profileURL != "NONE" )
							{
								stuc.profileURL = profileURL;
							}
						}
						
						if( node["mainCharacter"] != null)
						{
							stuc.mainCharacter	= (string)node["mainCharacter"];
						}
						
						stuc.m_Name 			= (string)node["nickname"];			
						stuc.lastLogin			= node["lastLogin"].AsULong;							
						// Search results share the recommendation view's index and its visit and
						// application callbacks.
						stuc.current			= 2;
						
						//call back 
						stuc.onVisit 			= new stFriendData.OnClickVisit(OnClickVisit);
						stuc.onApplication 		= new stFriendData.OnClickApplication(OnClickApplication);

						searchList.Add(stuc);
						
						NGUI.scrollViewContent[(int)2].setData(searchList, false, true);
						
						recommendList = searchList;
					}
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null, null);
				}
			}
		}
	}
		
	/// <summary>
	/// Removes the first pending request with the same userid from acceptedList and redraws; no
	/// request is sent from here.
	/// </summary>
	void OnClickRefusal(stFriendData data)
	{
		for( int i = 0; i < acceptedList.Count; i++ )
		{
			stFriendData data2 = (stFriendData)acceptedList[i];
			if( String.Compare( data2.userid, data.userid ) == 0 )
			{
				acceptedList.Remove(data2);
				break;
			}
		}
		NGUI.scrollViewContent[(int)1].Refresh();
		Refresh(true);
	}
	
	/// <summary>
	/// Removes the matching entry from acceptedList, exactly as OnClickRefusal does; it is wired as
	/// the pending items' onDelete.
	/// </summary>
	void OnClickRecommendDelete(stFriendData data)
	{
		for( int i = 0; i < acceptedList.Count; i++ )
		{
			stFriendData data2 = (stFriendData)acceptedList[i];
			if( String.Compare( data2.userid, data.userid ) == 0 )
			{
				acceptedList.Remove(data2);
				break;
			}
		}
		NGUI.scrollViewContent[(int)1].Refresh();
		Refresh(true);
	}
	
	/// <summary>
	/// Removes the first friend with a matching userid from ProfileData.friendList, then redraws
	/// view 0 and the count label.
	/// </summary>
	void OnClickDelete(stFriendData data)
	{
		for( int i = 0; i < (int)DataManager.ProfileData.friendList.Count; i++ )
		{
			stFriendData data2 = (stFriendData)DataManager.ProfileData.friendList[i];
			if( String.Compare( data2.userid, data.userid ) == 0 )
			{
				DataManager.ProfileData.friendList.Remove(data2);
				break;
			}
		}
		
		OnRefreshFriendList();
		Refresh(true);
	}
	
	void OnClickVisit(stFriendData ofriend)
	{		
		// Returns without opening the visit scene while DataManager.m_dicItemList is null.
		if(DataManager.m_dicItemList == null)
		{
			return;
		}
				
		PushScene(E_SCENE.eSCENE_VISIT, 26);
	}
	
	/// <summary>
	/// Writes the updated entry over the first friend with the same userid in
	/// ProfileData.friendList, then over every match in view 0's data list, so both show the new
	/// state after the redraw.
	/// </summary>
	void OnClickSend(stFriendData data)
	{
		for( int i = 0; i < (int)DataManager.ProfileData.friendList.Count; i++ )
		{
			stFriendData data2 = (stFriendData)DataManager.ProfileData.friendList[i];
			if( String.Compare( data2.userid, data.userid ) == 0 )
			{
				DataManager.ProfileData.friendList[i] = data;
				break;
			}
		}
		
		List<object> dataList = NGUI.scrollViewContent[0].GetDataList();
		for( int i = 0; i < dataList.Count; i++ )
		{
			stFriendData friend = (stFriendData)dataList[i];
			if(friend.userid == data.userid)
			{
				dataList[i] = data;
			}
		}
		
		OnRefreshFriendList();
		Refresh(true);
	}
	
	/// <summary>
	/// Takes the applied-to player out of recommendList, which is the list view 2 shows, whether it
	/// came from a recommendation or a search.
	/// </summary>
	void OnClickApplication(stFriendData ofriend)
	{
		for( int i = 0; i < recommendList.Count; i++ )
		{
			stFriendData data2 = (stFriendData)recommendList[i];
			if( String.Compare( data2.userid, ofriend.userid ) == 0 )
			{
				recommendList.Remove(data2);
				break;
			}
		}
		NGUI.scrollViewContent[(int)2].Refresh();
		Refresh(true);
	}
	
	/// <summary>
	/// Turns a pending request into a local friend entry with current 0 and the friend-view
	/// callbacks, leaving profileURL empty, then takes the request out of acceptedList.
	/// </summary>
	void OnClickAcceptance(stFriendData data)
	{
		stFriendData data2 = new stFriendData();
		data2.userid = data.userid;
		data2.m_Name = data.m_Name;
		data2.profileURL = string.Empty;
		data2.lastLogin = data.lastLogin;
		
		// 받기 가능으로 한다.(24시간 전으로 설정)
		data2.previousReceivedDate = (ulong)(DataManager.ServerNow.AddHours(-24) - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		data2.current = 0;
		data2.onDelete = new stFriendData.OnClickDelete(OnClickDelete);
		data2.onVisit = new stFriendData.OnClickVisit(OnClickVisit);
		data2.onSend = new stFriendData.OnClickSend(OnClickSend);
		
		// If the friend view has no list yet, the entry goes into ProfileData.friendList and that
		// list is given to the view; otherwise it is added to the list the view already holds.
		if(NGUI.scrollViewContent[0].GetDataList() == null)
		{
			DataManager.ProfileData.friendList.Add(data2);
			NGUI.scrollViewContent[(int)0].setData(DataManager.ProfileData.friendList, false, true);
		}
		else
		{
			NGUI.scrollViewContent[(int)0].GetDataList().Add(data2);
		}

		
		for( int i = 0; i < acceptedList.Count; i++ )
		{
			stFriendData data3 = (stFriendData)acceptedList[i];
			if( String.Compare( data3.userid, data.userid ) == 0 )
			{
				acceptedList.Remove(data3);
				break;
			}
		}

		OnRefreshFriendList();
		NGUI.scrollViewContent[(int)1].Refresh();
		Refresh(true);
	}
	
	void DeleteAcceptanceItem(stFriendData data)
	{
		// Removes the entry from acceptedList and redraws view 1 only, without the label update
		// that Refresh(true) does in the other handlers.
		for( int i = 0; i < acceptedList.Count; i++ )
		{
			stFriendData data2 = (stFriendData)acceptedList[i];
			if( String.Compare( data2.userid, data.userid ) == 0 )
			{
				acceptedList.Remove(data2);
				break;
			}
		}
		NGUI.scrollViewContent[(int)1].Refresh();
	}
	
	void OnClickAdjutantWar(stFriendData data)
	{
		// Any earlier popup is destroyed before a new one is spawned under the UI root, with the
		// chosen friend as rival.
		if( adjutantPVPSelect != null )
		{
			GameObject.Destroy(adjutantPVPSelect);
			adjutantPVPSelect = null;
		}
		
		GameObject obj =  NGUITools.AddChild( this.NGUI.uiRoot.gameObject, NGUI.adjutantPvpSelectPrefab);
		
		adjutantPVPSelect = obj.GetComponent<NGUIAdjutantPVPSelect>();
		adjutantPVPSelect.m_RivalFriend = data;
		adjutantPVPSelect.SetInfo(4);
	}
	
	void StartAdjutantBattle()
	{
		//3. panel 정보 지정		
		GamePlayScene.IsAdjutantBattleInner = 8;

		//5. panel 이동 
		NextScene(E_SCENE.eSCENE_DIALOG, -DataManager.MAP_ID_ADJUTANT_BATTLE);			
	}
	
	void OnClickGeneralWar(stFriendData fdata)
	{		
		// Asks the server for both players' general-war records; the reply leads to the
		// confirmation box in FriendGeneralWarRankInfoCallback.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_FriendGeneralWarRankInfo(fdata.userid, FriendGeneralWarRankInfoCallback);
	}
	
	/// <summary>
	/// Each field of myInfo and targetInfo is written only when present, so a missing field keeps
	/// the value from an earlier call. PVPScene.MyRankData is a static of PVPScene, and
	/// otherUserInfo lives in this instance.
	/// </summary>
	void FriendGeneralWarRankInfoCallback(WWWProxy proxy)
	{
		if(proxy.error != null)
		{
			DataManager.DebugLog("<color=red>FriendGeneralWarRankInfoCallback : Cannot Connect to Server</color>");
			NGUIWaitScreen.End();
		}
		else
		{

			if( proxy.isDone == true )
			{
				DataManager.DebugLog("FriendGeneralWarRankInfoCallback : " + proxy.text);
				
				var ndoc 		= SimpleJSON.JSON.Parse(proxy.text);
				int nValue 		= int.Parse(ndoc["result"]);
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
				
				
				if(error == E_ERROR_TYPE.SUCCESS)	
				{
					NGUIWaitScreen.End();
					
					if(ndoc["data"] != null)
					{
						var data = ndoc["data"];
						
						if(data["myInfo"] != null)
						{
							var myInfo = data["myInfo"];
							
							if(myInfo["id"] != null)
							{	
								PVPScene.MyRankData.id = (string)myInfo["id"];
							}
							
							if(myInfo["nickname"] != null)
							{	
								PVPScene.MyRankData.m_Name = (string)myInfo["nickname"];
							}
							
							if(myInfo["accountLevel"] != null)
							{
								PVPScene.MyRankData.nLevel = myInfo["accountLevel"].AsInt;	
							}
							
							if(myInfo["winningStreak"] != null)
							{	
								PVPScene.MyRankData.nWinningStreak = myInfo["winningStreak"].AsInt;								
							}
							
							if(myInfo["generalWin"] != null)
							{
								PVPScene.MyRankData.WinCount = myInfo["generalWin"].AsInt;								
							}
							
							if(myInfo["generalLose"] != null)
							{
								PVPScene.MyRankData.LoseCount = myInfo["generalLose"].AsInt;
							}
						}
						
						if(data["targetInfo"] != null)
						{
							var targetInfo = data["targetInfo"];
							
							if(targetInfo["id"] != null)
							{	
								otherUserInfo.id = (string)targetInfo["id"];
							}
							
							if(targetInfo["nickname"] != null)
							{	
								otherUserInfo.m_Name = (string)targetInfo["nickname"];
							}
							
							if(targetInfo["accountLevel"] != null)
							{
								otherUserInfo.nLevel = targetInfo["accountLevel"].AsInt;	
							}
							
							if(targetInfo["winningStreak"] != null)
							{	
								otherUserInfo.nWinningStreak = targetInfo["winningStreak"].AsInt;								
							}
							
							if(targetInfo["generalWin"] != null)
							{
								otherUserInfo.WinCount = targetInfo["generalWin"].AsInt;								
							}
							
							if(targetInfo["generalLose"] != null)
							{
								otherUserInfo.LoseCount = targetInfo["generalLose"].AsInt;
							}
							if(targetInfo["profileImgURL"]!=null)
							{
								otherUserInfo.strProfile= (string)targetInfo["profileImgURL"];	
							}
							
						}
						
						string title 	= DataManager.TEXT("Notice_title");				
						// The request text shows the player's own wins and losses and the
						// opponent's nickname; choosing yes starts the invite through
						// OnClickInviteGeneralWar.
						string content = string.Format( DataManager.TEXT("FriendHeroBattle_Request" ),  
						                               	PVPScene.MyRankData.WinCount,
						                               	PVPScene.MyRankData.LoseCount,
						                               	otherUserInfo.m_Name);  
					
						NGUIMessageBox mbox = 
							NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
						//yes clicked
						mbox.registerEvent( new EventDelegate(new EventDelegate.Callback( ()=>{ OnClickInviteGeneralWar();	} )),
							null, null, null);
					}
				}
				else
				{
					NGUIWaitScreen.End();
					NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null, null);
				}
			}
		}

	}
	
	void OnClickInviteGeneralWar()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_CheckCCU(CheckCCUCallback);
	}
	
	/// <summary>
	/// Updates the concurrent-user count of every listed PVP server, then lets
	/// SwitchFriendGeneralPVPServer pick one. A result of 0 or -1 shows a server state message and
	/// stops; any other value starts the invite as room maker.
	/// </summary>
	void CheckCCUCallback(WWWProxy proxy)
	{	
		NGUIWaitScreen.End();
		
		if(proxy.error != null)
		{			
			DataManager.DebugLog("<color=red>CheckCCUCallback : Cannot Connect to Server</color>");
		}
		else
		{
			if( proxy.isDone == true )
			{
				DataManager.DebugLog("CheckCCUCallback : " + proxy.text);
				
				var ndoc 		= SimpleJSON.JSON.Parse(proxy.text);
				int nValue 		= int.Parse(ndoc["result"]);
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
				
				if(error == E_ERROR_TYPE.SUCCESS)	
				{
					var data = ndoc["data"];
					SimpleJSON.JSONArray pvpServerArray = (SimpleJSON.JSONArray)data;			
					
					for(int i=0; i<pvpServerArray.Count;++i)
					{
						SimpleJSON.JSONNode node = pvpServerArray[i];
						
						string name = (string)node["name"];
						int ccu = node["ccu"].AsInt;
						
						MainController.dataMgr.UpdateCCU(name, ccu);
					}
					
					string title   = DataManager.TEXT("PC PVP");
					string content = string.Empty;
					
					int nServerState = MainController.dataMgr.SwitchFriendGeneralPVPServer();
					
					if(nServerState == 0)
					{
						content = DataManager.TEXT("PC PVP Server state1");
						NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					}
					else if(nServerState == -1)
					{
						content = DataManager.TEXT("PC PVP Server state2");
						NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					}
					else
					{
						DataManager.GameMultiPlay.IsMatching = true;
						DataManager.GameMultiPlay.MatchingUser = this.otherUserInfo.id;
						DataManager.GameMultiPlay.MatchingServerName = MainController.dataMgr.strCurFriendGeneralPVPServerName;
						// Stays -1 until the MAKE_ROOM_FRIEND_GENERAL reply supplies the real room
						// index.
						DataManager.GameMultiPlay.MatchingRoomIdx = -1; 
						
						if(MainController.Instance.IsPVPSockCreated() == false )
						{
							MainController.Instance.onPVPReceive += OnPVPReceive;
							MainController.Instance.ConnectPVPServer();
						}
					}
				}
			}
		}
	}
		
	
	protected void RunOverlapPvpWaitScene()
	{
		// Called once START_GAME arrives: this screen stops handling PVP packets, spawns the wait
		// prefab as a child, becomes that child's previous scene and hides its own UI root.
		MainController.Instance.onPVPReceive -= OnPVPReceive;
		
		pvpWaitScene = NGUITools.AddChild(gameObject, NGUI.pvpWaitPrefab).GetComponent<UIController>();
		pvpWaitScene.prevSceneController = this;
		
		NGUITools.SetActive(NGUI.uiRoot.gameObject, false);
		
		NGUIPvPWaitLoading loading = pvpWaitScene.GetComponent<NGUIPvPWaitLoading>();
		
		if(loading != null)
		{
			loading.EnableWaitMessage(true);
			// The wait screen is initialized with the player's own rank data and the friend battle
			// type.
			loading.Init(PVPScene.MyRankData, NGUIPvPWaitLoading.PVPType.TYPE_FRIEND);
		}
	}
	
	/// <summary>
	/// Clears all invitation state in one place: the socket and the handler, the countdown box and
	/// its deadline, and the wait flag that OnDisconnected checks.
	/// </summary>
	void DisconnectPVPServer()
	{
		isPVPWait = false;
		
		MainController.Instance.onPVPReceive -= OnPVPReceive;
		MainController.Instance.DisconnectPVP();
		
		if(messageBox != null)
		{
			messageBox.Close();
			messageBox = null;
		}
		
		m_PVPWaitSec = DateTime.MinValue;
	}
	
	void UpdatePVPWaitTime()
	{	
		if(messageBox == null || m_PVPWaitSec == DateTime.MinValue )
		{
			return;
		}
		
		// For example, 90 seconds left gives "01 : 30"; only the Minutes and Seconds parts of the
		// span are shown, so whole hours are not.
		TimeSpan remain = m_PVPWaitSec.Subtract(DataManager.ServerNow);
		
		string szMessage = string.Format(DataManager.TEXT("FriendHeroBattle_RequestSuccess"), otherUserInfo.m_Name, string.Format("{0:D2} : {1:D2}", remain.Minutes, remain.Seconds));
		messageBox.SetText(szMessage);
	}
	
	
	
	/**
	 * refresh  
	 */
	public void OnClickRefresh()
	{
		UIToggle toggle = UIToggle.GetActiveToggle(1);
    	// The lists to reload are chosen from tabToggle, the tab last recorded by OnChangeTab or
    	// Refresh, not from the toggle read just above.
    	if( tabToggle == NGUI.TabFriend )
		{			
			LoadFriendList();
		}
		else if( tabToggle == NGUI.TabInvite )
		{
			LoadAcceptedList();
			LoadRecommendList();
		}
		
		Refresh(true);
  	}
	
	
	public void OnReceiveFriendPacket(string strJSON)
	{
		// Dispatches a text packet by the first marker it contains, checked in this order; a
		// packet with none of the markers is ignored.
		if (strJSON.Contains("ResultIsLogin"))
		{
			OnReceiveLoginState(strJSON);
		}
		else if (strJSON.Contains("REFUSE_FRIEND_GENERAL"))
		{
			OnReceiveRefuseFriendGeneral(strJSON);
		}
		else if (strJSON.Contains("IMPOSSIBLE_FRIEND_GENERAL"))
		{
			OnReceiveImpossibleFriendGeneral(strJSON);
		}
		
		return;
	}
	
	/// <summary>
	/// Expects three tab-separated fields, the friend id second and the state third; for example
	/// "ResultIsLogin\t&lt;id&gt;\t1" sets that friend's loginState to 1. Any other field count is
	/// ignored, and a non-numeric state makes int.Parse throw.
	/// </summary>
	public void OnReceiveLoginState(string strJSON)
	{
		if( strJSON.Contains("ResultIsLogin") == false )
		{
			return;
		}
		
		string [] loginInfo	= strJSON.Split('\t');
		if( loginInfo == null ||
			loginInfo.Length != 3)
		{
			return;
		}
		
		// Trim strips carriage returns and line feeds from both ends of each field, such as a line
		// ending left on the last field.
		string userUDID	= loginInfo[1].Trim(new char[]{'\r', '\n'});
		string state	= loginInfo[2].Trim(new char[]{'\r', '\n'});
		
		for( int i = 0; i < (int)DataManager.ProfileData.friendList.Count; i++ )
		{
			stFriendData data = (stFriendData)DataManager.ProfileData.friendList[i];
			if( String.Compare( data.userid, userUDID ) == 0 )
			{
				data.loginState = int.Parse(state);
				// The changed entry is written back into its slot in the list.
				DataManager.ProfileData.friendList[i] = data;
				break;
			}
		}
		OnRefreshFriendList();
		DataManager.DebugLog("--- ResultIsLogin rev Data : "+ strJSON);
	}
	
	public void OnReceiveRefuseFriendGeneral(string strJSON)
	{
		if (strJSON.Contains("REFUSE_FRIEND_GENERAL") == false)
		{
			return;
		}

		// A refusal ends the attempt: the socket is dropped and the matching data cleared before
		// the player is told.
		DisconnectPVPServer();
		DataManager.GameMultiPlay.Clear();
		
		string title   = DataManager.TEXT("Notice_title");
		string content = DataManager.TEXT("FriendHeroBattle_Reject");
		NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
	}
	
	public void OnReceiveImpossibleFriendGeneral(string strJSON)
	{
		if( strJSON.Contains("IMPOSSIBLE_FRIEND_GENERAL") == false )
		{
			return;
		}
		
		// Same teardown as a refusal, with a different message.
		DisconnectPVPServer();
		DataManager.GameMultiPlay.Clear();
				
		string title   = DataManager.TEXT("Notice_title");
		string content = DataManager.TEXT("FriendHeroBattle_Impossible");
		NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
	}
	
	/// <summary>
	/// Handles the friend battle handshake, matched by substring. TIME means the socket is
	/// connected, MAKE_ROOM returns the inviter's room index, NO_MATCH_ROOM_INDEX and
	/// INVITE_TIME_OVER end the attempt, and START_GAME carries the opponent's characters.
	/// </summary>
	public void OnPVPReceive( string packet )
	{	
		DataManager.DebugLog("<color=lime>---- OnPVPReceive log : " + packet + "</color>");
		
		if( packet.Contains("TIME : ") )
		{
			isPVPWait = true;
			
			// The inviter, with IsMatching true, asks for a new room; the invitee enters the room
			// index set in SetInfo.
			if (DataManager.GameMultiPlay.IsMatching == true)
			{
				MainController.dataMgr.PVP_MakeRoomFriendGeneralWar(DataManager.GameMultiPlay.MatchingUser);
			}
			else
			{
				MainController.dataMgr.PVP_EnterRoomFriendGeneralWar(DataManager.GameMultiPlay.MatchingUser, DataManager.GameMultiPlay.MatchingRoomIdx);
			}
		}
		else if( packet.Contains("MAKE_ROOM_FRIEND_GENERAL : ") )
		{
			string sruid = packet.Substring("MAKE_ROOM_FRIEND_GENERAL : ".Length);
			// Spaces and double quotes are trimmed before parsing, so a reply ending in ' "12"'
			// gives room index 12.
			DataManager.GameMultiPlay.MatchingRoomIdx = int.Parse(sruid.Trim(new char[]{' ','"'}));
			
			
			// The invite goes over chat with this player's id and name, the opponent's win and
			// loss counts, the server name and the room index.
			MainController.dataMgr.CHAT_SendInviteFriendGeneralWar(DataManager.GameMultiPlay.MatchingUser, 
				(string)PVPScene.MyRankData.id, (string)PVPScene.MyRankData.m_Name, 
				otherUserInfo.WinCount, otherUserInfo.LoseCount, 
				DataManager.GameMultiPlay.MatchingServerName, DataManager.GameMultiPlay.MatchingRoomIdx);
			
			string title = DataManager.TEXT("Notice_title");
			string content = string.Format(DataManager.TEXT("FriendHeroBattle_RequestSuccess"), otherUserInfo.m_Name, DataManager.GetETC("Battle", "FriendHeroBattle_InviteTime"));
				
			// With no buttons and the close button disabled, the box stays until
			// DisconnectPVPServer or START_GAME closes it.
			messageBox = NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_NONE, false, null);
			messageBox.EnableCloseButton(false);
			
			// Setting the deadline after the box exists lets UpdatePVPWaitTime replace the static
			// text with a live countdown from the next frame.
			m_PVPWaitSec = DataManager.ServerNow.AddSeconds(DataManager.GetETC("Battle","FriendHeroBattle_InviteTime"));
		}
		else if( packet.Contains("NO_MATCH_ROOM_INDEX :") )
		{
			DisconnectPVPServer();
			
			string title = DataManager.TEXT("Notice_title");
			string content	= DataManager.TEXT("Disconnected Otherplayer");
			NGUIMessageBox mbox = NGUIMessageBox.CreateMessageBox(title , content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			
			// The box's third and fourth event slots both lead back through OnClickBackButton.
			mbox.registerEvent( null, null, new EventDelegate(new EventDelegate.Callback( ()=> { OnClickBackButton(null); })), new EventDelegate(new EventDelegate.Callback( ()=> { OnClickBackButton(null); })));
		}
		else if( packet.Contains("INVITE_TIME_OVER") )
		{
			DisconnectPVPServer();
			
			string title   = DataManager.TEXT("Notice_title");
			string content = DataManager.TEXT("FriendHeroBattle_TimeOver");
			NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else if( packet.Contains("START_GAME : ") )
		{
			// The countdown is stopped and its box closed before the game data is parsed.
			if( messageBox != null )
			{
				m_PVPWaitSec = DateTime.MinValue;
				messageBox.Close();
				messageBox = null;
			}
			
			// 13 is the length of "START_GAME : ", so the JSON must follow that prefix directly at
			// the start of the packet.
			string strJSON = packet.Substring(13);
			DataManager.DebugLog("strJSON : " + strJSON);
			
			PVPRealTime.ndoc = SimpleJSON.JSON.Parse(strJSON);
			SimpleJSON.JSONArray nodeArray = (SimpleJSON.JSONArray)PVPRealTime.ndoc["char"];
			
			if(nodeArray != null)
			{	
				// Replaces the enemy roster with one sized to the "char" array.
				PVPScene.PvPInfo.enemyCharacters = new stCharacter[nodeArray.Count];
				for(int i=0;i<nodeArray.Count;++i)
				{	
					SimpleJSON.JSONNode node = nodeArray[i];					
					stCharacter scharacter = new stCharacter();
					
					scharacter.key						= node["key"].Value;
					scharacter.nLevel					= (ObscuredInt)node["level"].AsInt;
					scharacter.nGrade					= (ObscuredInt)node["grade"].AsInt;
					scharacter.nHP						= (ObscuredInt)node["hp"].AsInt;
					scharacter.nAttack						= (ObscuredInt)node["att"].AsInt;
					scharacter.nDefence						= (ObscuredInt)node["def"].AsInt;
					scharacter.fMoveSpeed				= node["moveSpeed"].AsFloat;
					
					// Slot 0 takes the weapon and its rf value, and slots 1 to 3 take the
					// necklace, bracelet and ring ids, so curEquip on a new stCharacter must
					// already hold at least four entries.
					scharacter.curEquip[0].equip_id		= node["weapon"].AsInt;
					int itemRF					= node["rf"].AsInt;
					scharacter.curEquip[0].rf				= itemRF;
					scharacter.curEquip[1].equip_id = node["necklace"].AsInt;
					scharacter.curEquip[2].equip_id = node["bracelet"].AsInt;
					scharacter.curEquip[3].equip_id = node["ring"].AsInt;
					
					//PVP용
					scharacter.nAttack						= (ObscuredInt)node["att"].AsInt;
					scharacter.nDefence						= (ObscuredInt)node["def"].AsInt;
					scharacter.fMoveSpeed				= node["moveSpeed"].AsFloat;
					
					PVPScene.PvPInfo.enemyCharacters[i] = scharacter;
				}
			}
			
			RunOverlapPvpWaitScene();
		}
	}
	
	public void OnDisconnected()
	{
		// Only reacts between the TIME packet and teardown; at any other time a disconnect is
		// ignored here.
		if(isPVPWait)
		{
			DisconnectPVPServer();
			
			string title   = DataManager.TEXT("Notice_title");
			string content = DataManager.TEXT("Disconnected Otherplayer");
			NGUIMessageBox mbox = NGUIMessageBox.CreateMessageBox(title , content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			
			mbox.registerEvent( null, null, new EventDelegate(new EventDelegate.Callback( ()=> { OnClickBackButton(null); })), new EventDelegate(new EventDelegate.Callback( ()=> { OnClickBackButton(null); })));
		}
	}
	
	
	protected void OnLoadKakaoInviteList()
	{		
		// For example, nextPage 1 asks for 2000 entries starting at offset 2000.
		Singleton<KakaoHelper>.Instance.RequestInvitableFriends(nextPage * MAX_INVITE_LIST_COUNT, MAX_INVITE_LIST_COUNT);
	}
	
	/// <summary>
	/// Uid of the last friend picked in the Kakao invite box; OnSendMessageSuccess reports this
	/// uid, so starting a second invite before the first send finishes changes which uid is
	/// reported.
	/// </summary>
	string m_kakao_sendUid = string.Empty;
	
	public void OnClickKakaoInvite(stFriendData fdata)
	{
		stFriendData friend = fdata;
		
		string title   = DataManager.TEXT("Notice_title");
		string content = string.Empty;
		
		m_kakao_sendUid = friend.userid;
		
		content = string.Format(DataManager.TEXT("Invitation message will be sent to Kakao Talk"), friend.m_Name);
		
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		//yes clicked
		messageBox.registerEvent( new EventDelegate(new EventDelegate.Callback( ()=>{
			// The message is addressed by the friend's slot index in the helper's current result,
			// not by uid.
			Singleton<KakaoHelper>.Instance.RequestSendMessageByIndex( friend.friendIndex, DataManager.ProfileData.kakaoUUID, KAKAO_INVITE_TEMPLATE_ID );
			}
		)), null, null, null);
	}
	
	private void RefreshKakaoInvite()
	{
		for(int i=0; i<kakaoUI.kakaoRewardItems.Length; ++i)
		{
			// Each reward widget gets the count of distinct uids invited so far.
			kakaoUI.kakaoRewardItems[i].CheckInvite(dicInvite.Count);
		}
		
		if(kakaoUI.inviteLabel != null)
		{
			kakaoUI.inviteLabel.text = string.Format(DataManager.TEXT("kakao invite count {0}"), dicInvite.Count);
		}
	}
	
	public void NextPage()
	{		
		nextPage = nowPage;
		nextPage++;
		
		// With the default maxInviteCount of 20, 20/2000 is 0, so no next page is requested until
		// TotalCount arrives. With a TotalCount of 4500 the last page is 2, and at page 2 the
		// request is skipped.
		if(nextPage >= maxInviteCount/MAX_INVITE_LIST_COUNT)
		{
			nextPage = maxInviteCount/MAX_INVITE_LIST_COUNT;
		}
		
		if(nextPage == nowPage)
			return;
		
		OnLoadKakaoInviteList();
	}
	
	public void PrevPage()
	{
		nextPage = nowPage;
		nextPage--;

		// Stops at page 0; at page 0 it returns without a request.
		if(nextPage <= 0)
		{
			nextPage = 0;
		}
		
		if(nextPage == nowPage)
			return;
		
		OnLoadKakaoInviteList();
	}
	
	protected void OnInvitableFriendsDidStart(string pszMessage)
	{
		// The Kakao helper's start and end callbacks bracket the wait screen, and the message send
		// callbacks reuse this pair.
		NGUIWaitScreen.Begin(true);
	}
	
	protected void OnInvitableFriendsDidEnd(string pszMessage)
	{
		NGUIWaitScreen.End();
	}
	
	// 카카오 초대 친구 목록 관련 콜백
	protected void OnInvitableFriendsSuccess(string pszMessage)
	{
		DataManager.DebugLog("OnInvitableFriendsSuccess : " + pszMessage);
		
		var friend = SimpleJSON.JSON.Parse(pszMessage);
		// TotalCount is read before the slots, so the page bounds in NextPage follow the latest
		// reply.
		maxInviteCount = friend["TotalCount"].AsInt;
		
		List<object> invitationList = new List<object>();
		
		// Scans all MAX_INVITE_LIST_COUNT slots of the helper's current result and skips slots
		// without a UUID, so friendIndex keeps the slot number even when earlier slots are empty.
		for ( int i = 0; i < MAX_INVITE_LIST_COUNT; i++ )
		{
			string strUUID = Singleton<KakaoHelper>.Instance.GetFriendInfo_UUID(i);

			if (string.IsNullOrEmpty(strUUID))
				continue;

			
			stFriendData stuc = new stFriendData();
			
			stuc.friendIndex = i;
			stuc.userid = strUUID;
			stuc.profileURL = Singleton<KakaoHelper>.Instance.GetFriendInfo_ProfileThumbImage(i);
			stuc.m_Name = Singleton<KakaoHelper>.Instance.GetFriendInfo_Nickname(i);
			
			string talkOs = Singleton<KakaoHelper>.Instance.GetFriendInfo_TalkOS(i);
			
			// Only the exact string "android" gives 0; any other value, including null, gives 1.
			if(talkOs == "android")
				stuc.talkOsType = 0;
			else
				stuc.talkOsType = 1;
			
			stuc.current = 3;
			
			//call back
			stuc.onInvite	= new stFriendData.OnClickInvite(OnClickKakaoInvite);
			
			DataManager.DebugLog("kakao uuid : " + stuc.userid);
			
			DateTime dt;
			// A friend already invited while this instance lives is marked isReward false.
			if(dicInvite.TryGetValue(stuc.userid, out dt) == true)
			{
				stuc.isReward = false;
			}
			else
			{
				stuc.isReward = true;
			}
			
			invitationList.Add(stuc);
		}

		
		if(NGUI.scrollViewContent[(int)3].GetDataList() != (System.Object)invitationList )
		{
			NGUI.scrollViewContent[(int)3].setData(invitationList, false, true);
		}
		else
		{
			NGUI.scrollViewContent[(int)3].Refresh();
		}
		
		// The page is committed only here, on success; the label is one-based, so page 0 shows
		// "1".
		nowPage = nextPage;
		
		if(NGUI.pageLabel != null)
		{
			NGUI.pageLabel.text = (nowPage+1).ToString();
		}
	}
	
	protected void OnInvitableFriendsFailure(string pszMessage)
	{	
		// Looks up a table text for the error code under "KAKAO_ERROR_" plus the message, falling
		// back to the generic failure text when the message is empty or has no entry.
		if(string.IsNullOrEmpty(pszMessage) == false)
		{
			string strErrorMsg = "KAKAO_ERROR_" + pszMessage;

			string title   = DataManager.TEXT("Notice_title");
			string content = DataManager.TEXT(strErrorMsg);
			
			// This is the text the check treats as a missing table entry; when it comes back, the
			// generic failure text is used instead.
			if(content == "NO Text String\nCHECK StringTable")
			{
				content = DataManager.TEXT("kakao inviteable friend fail");
			}		
				
			NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else
		{
			string title   = DataManager.TEXT("Notice_title");
			string content = DataManager.TEXT("kakao inviteable friend fail");
			
			NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);				
		}
	}
	
	protected void OnInvitableFriendsNotSignedUp(string pszMessage)
	{
		// Shows the same not-signed-up notice that OnSendMessageNotSignedUp shows.
		string title   = DataManager.TEXT("Notice_title");
		string content = DataManager.TEXT("kakao error not signedup");
				
		NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
	}
	
	protected void OnInvitableFriendsSessionClosed(string pszMessage )
	{
		string title   = DataManager.TEXT("Notice_title");
		string content = DataManager.TEXT("kakao session closed");
		
		// The close button is disabled, so the only way out is OK, which goes to the title scene.
		NGUIMessageBox mbox = NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		
		mbox.EnableCloseButton(false);
		//ok clicked
		mbox.registerEvent( null, null, new EventDelegate(new EventDelegate.Callback( ()=>{ 
			
			NextScene(E_SCENE.eSCENE_TITLE, 0);
		})), null);
	}	
	
	
	//send Message 콜백
	protected void OnSendMessageError(string pszMessage)
	{
		// Uses the same error-code lookup as OnInvitableFriendsFailure, with "kakao message send
		// error" as the fallback.
		if(string.IsNullOrEmpty( pszMessage ) == false )
		{
			string strErrorMsg = "KAKAO_ERROR_" + pszMessage;

			string title   = DataManager.TEXT("Notice_title");
			string content = DataManager.TEXT(strErrorMsg);
			
			if(content == "NO Text String\nCHECK StringTable")
			{
				content = DataManager.TEXT("kakao message send error");
			}
			
			NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else
		{
			string title   = DataManager.TEXT("Notice_title");
			string content = DataManager.TEXT("kakao message send error");
			
			NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);			
		}		
	}
	
	protected void OnSendMessageNotKakaoTalkUser(string pszMessage) 
	{
		// Same lookup and fallback text as OnSendMessageError.
		if(string.IsNullOrEmpty( pszMessage ) == false )
		{
			string strErrorMsg = "KAKAO_ERROR_" + pszMessage;
			
			string title   = DataManager.TEXT("Notice_title");
			string content = DataManager.TEXT(strErrorMsg);
			
			if(content == "NO Text String\nCHECK StringTable")
			{
				content = DataManager.TEXT("kakao message send error");
			}
			
			NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else
		{
			string title   = DataManager.TEXT("Notice_title");
			string content = DataManager.TEXT("kakao message send error");
			
			NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);			
		}		
	}
	
	protected void OnSendMessageFailure(string pszMessage)
	{
		// Same lookup, with "kakao message send fail" as the fallback.
		if(string.IsNullOrEmpty( pszMessage ) == false )
		{
			string strErrorMsg = "KAKAO_ERROR_" + pszMessage;

			string title   = DataManager.TEXT("Notice_title");
			string content = DataManager.TEXT(strErrorMsg);
			
			if(content == "NO Text String\nCHECK StringTable")
			{
				content = DataManager.TEXT("kakao message send fail");
			}
			
			NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else
		{
			string title   = DataManager.TEXT("Notice_title");
			string content = DataManager.TEXT("kakao message send fail");
			
			NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);						
		}		
	}
	
	protected void OnSendMessageSessionClosed(string pszMessage )
	{
		// A closed session during a send leads to the same title-scene box as during list loading.
		OnInvitableFriendsSessionClosed(pszMessage);
	}
	
	protected void OnSendMessageNotSignedUp(string pszMessage)
	{
		string title   = DataManager.TEXT("Notice_title");
		string content = DataManager.TEXT("kakao error not signedup");
				
		NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);	
	}
	
	protected void OnSendMessageDidStart(string pszMessage)
	{
		OnInvitableFriendsDidStart(pszMessage);
	}
	
	protected void OnSendMessageDidEnd(string pszMessage)
	{
		OnInvitableFriendsDidEnd(pszMessage);
	}

	
	protected void OnSendMessageSuccess(string pszMessage) 
	{
		// After Kakao reports the message as sent, the server is told which uid was invited; the
		// reply is handled in OnCompletedInvite.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_InviteKakaoFriend(m_kakao_sendUid, OnCompletedInvite);
	}
	
	/// <summary>
	/// On success, finds the invited friend in view 3 by m_kakao_sendUid and removes it. It records
	/// the invite and shows a reward message when the new count has a tier, otherwise a plain
	/// success message.
	/// </summary>
	void OnCompletedInvite(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		if(proxy.error != null)
		{
			DataManager.DebugLog("<color=red>OnCompletedInvite : Cannot Connect to Server</color>");
		}
		else
		{
			if( proxy.isDone == true )
			{
				DataManager.DebugLog("OnCompletedInvite : " + proxy.text);
				
				var ndoc 		= SimpleJSON.JSON.Parse(proxy.text);
				int nValue 		= int.Parse(ndoc["result"]);
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
		
				if(error == E_ERROR_TYPE.SUCCESS)	
				{
					// Unless a match replaces it, data keeps the userid of a new stFriendData; the
					// IsNullOrEmpty check below relies on that being empty, so an unmatched uid
					// shows nothing.
					stFriendData data = new stFriendData();
					
					List<object> dataList = NGUI.scrollViewContent[3].GetDataList();
					
					for(int i=0;i<dataList.Count;++i)
					{
						stFriendData sData = (stFriendData)dataList[i];
						if(sData.userid == m_kakao_sendUid)
						{
							data = sData;
							break;
						}
					}
					
					if(string.IsNullOrEmpty(data.userid) == false)
					{
						NGUI.scrollViewContent[3].RemoveDataImmediate(data);
						NGUI.scrollViewContent[3].Refresh();
						
						// The invite count after adding picks the reward tier, e.g. the third
						// invite looks up key 3 in dicKakaoReward. A uid that is already a key
						// only has its time updated.
						dicInvite[m_kakao_sendUid] = DataManager.ServerNow;
						RefreshKakaoInvite();
												

						stKakaoRewardData reward;
						if(DataManager.dicKakaoReward.TryGetValue(dicInvite.Count, out reward))
						{
							string title = DataManager.TEXT("Notice_title");				
							
							string strReward = string.Empty;
							
							// A "SHOP" reward is named by its shop item's name text, and stays
							// empty if that shop entry is missing; any other type is shown as
							// rubies with reward.value as the count.
							if(reward.type == "SHOP")
							{
								stShopData shopData;
								if(DataManager.GetShopData(reward.shopIDX, out shopData))
								{
									strReward = DataManager.TEXT(shopData.strNameKey);
								}
							}
							else
							{
								strReward = DataManager.TEXT("Ruby") + string.Format(DataManager.TEXT("Count{0}"), reward.value.ToString());
							}
							
							string content = NGUIGameUtils.HangulUtil.Replace(DataManager.TEXT("invite reward message"), "$NAME", strReward);
							
							NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
						}
						else
						{
							// Shown when the new invite count has no reward tier.
							string title   = DataManager.TEXT("Notice_title");
							string content = DataManager.TEXT("kakao invite message send success");
							
							NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
						}
					}
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null, null);
				}
			}
		}
	}
}
