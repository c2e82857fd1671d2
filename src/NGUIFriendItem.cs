/*
 * Drives one recycled cell of a scrolling friend list. The list calls OnSetItemData with an
 * stFriendData entry, and SetInfo fills in the name, online state, profile image, battle counters
 * and a set of buttons chosen by the entry's list type. Update fits the cell to the parent list's
 * cell size and refreshes the last-login text and the friendship-send countdown every frame
 * through UpdateTime. Most button handlers send a server request behind NGUIWaitScreen, read the
 * JSON "result" code and, on success, pass the entry to the matching callback stored in
 * stFriendData. Profile pictures come from a URL, cached per URL in the FriendScene dictionary, or
 * from a face material that SetMaterial builds from a character ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class NGUIFriendItem : BaseListItem
{
    /// <summary>
    /// Indexes into the buttons array, so the enum order must match the order in which buttons are
    /// assigned; MAX sizes the array to nine slots.
    /// </summary>
    public enum EButtonKind
    {
        REFUSAL = 0,
        DELETE,
        VISIT,
        SEND,
        APPLICATION,
        ACCEPTANCE,
        ADJUTANT_WAR,
        GENERAL_WAR,
        INVITE,
        MAX
    }

	/// <summary>
	/// Records how far LoadProfile has got: STEP_IMAGE_DOWNLOAD once a download is decoded, and
	/// STEP_COLLECT_RESOURCE when the coroutine finishes by either the cache path or the download
	/// path.
	/// </summary>
	protected int nStep;
	private const int STEP_IDLE = 0 ;
	private const int STEP_IMAGE_DOWNLOAD = 1 ;
	private const int STEP_COLLECT_RESOURCE = 2 ;
	private const int STEP_DONE = 3 ;

    /// <summary>
    /// Awake and SetInfo dereference every slot, so each EButtonKind slot below MAX needs a button
    /// assigned.
    /// </summary>
    public UIButton[] buttons = new UIButton[(int)EButtonKind.MAX];

	public UIWidget itemWidget;
	public UITexture profileImageTexture;
	public UILabel nameLabel;
	public UILabel lastConnectedLabel;
	public UILabel remainSendTimeLabel;
	public GameObject riceTexture;

	public UITexture connectingTexture;
	public UITexture disconnectTexture;
	public UILabel connectingLabel;
	public UILabel adjutantPvpLabel;
	public UILabel pvpLabel;
    public UIWidget connectStateContainer;
    public UIGrid connectGrid;


    /// <summary>
    /// The entry the cell currently shows. SetInfo compares its userid to decide whether to reload
    /// the picture, and every click handler and UpdateTime read from it.
    /// </summary>
    stFriendData friendData = new stFriendData();


    /// <summary>
    /// Starts with every button hidden so that only SetInfo decides which ones show; the broadcast
    /// lets child components localize their text first.
    /// </summary>
    void Awake()
    {
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
        for (int i = 0; i < buttons.Length; ++i)
        {
            NGUITools.SetActive(buttons[i].gameObject, false);
        }
    }
    
	void Update() 
	{
		// The list content component is looked for on the grandparent transform, so
		// transform.parent must exist. The widget is kept 4 pixels smaller than the cell on each
		// axis, e.g. a 300x80 cell gives a 296x76 widget.
		if( null != transform.parent.transform.parent )
		{
			AdvenceListContent ad = transform.parent.transform.parent.GetComponent<AdvenceListContent>();
			if( null != ad  )
			{
				this.itemWidget.width  = (int) ad.cellWidth  - 4;
				this.itemWidget.height = (int) ad.cellHeight - 4;
			}
		}
        

        // Runs every frame so the elapsed-time text and the send countdown keep ticking without a
        // new SetInfo.
        UpdateTime();
	}

	/// <summary>
	/// When data has the same userid as the stored entry, only eGameLogin is copied; the other
	/// stored fields stay as they were, although the button switch below reads data.eListType
	/// directly.
	/// </summary>
	public void SetInfo(stFriendData data)
	{
		if( friendData.userid != data.userid )
		{
			// An empty profileURL or the literal "NONE" means there is no photo. An empty userid
			// then gets the default profile image from Resources; any other userid goes to
			// SetMaterial as a character ID.
			if (string.IsNullOrEmpty(data.profileURL) || data.profileURL == "NONE" )
			{
				if( string.IsNullOrEmpty(data.userid) ) {
					Texture2D base_texture = Resources.Load("Images/UI/New/UI_Common_User_Profile_Image") as Texture2D;
					if( base_texture != null && profileImageTexture != null ) {
						profileImageTexture.mainTexture = base_texture;
					}
				} else {
					SetMaterial(data.userid);
				}
			}
			else
			{
				// An unchanged URL skips the download, and any material left by SetMaterial is
				// cleared before the coroutine starts.
				if( friendData.profileURL != data.profileURL ) {
					profileImageTexture.material = null; // 사용중인 메모리는 해제.
					StartCoroutine(LoadProfile(data.profileURL));
				}
			}

			friendData = data;
		}
		// The login state is taken on every call, so a refresh for the same user still updates the
		// online marker.
		friendData.eGameLogin = data.eGameLogin;

		// 닉네임
		nameLabel.text = string.Empty;
		if( !string.IsNullOrEmpty(friendData.m_Name) ) {
			nameLabel.text = friendData.m_Name;
		}

		// 게임 접속 상태
		if( friendData.eGameLogin == eGameLoginState.LOGOUT ) 
		{
			// LOGOUT shows the disconnect icon and the off text, and LOGIN does the reverse; any
			// other state leaves the icons and text as the previous entry left them.
			if( connectingTexture != null ) 
				NGUITools.SetActive(connectingTexture.gameObject, false) ;

			if( disconnectTexture != null )
				NGUITools.SetActive(disconnectTexture.gameObject, true) ;

			if( connectingLabel != null )
				connectingLabel.text = DataManager.TEXT("FriendLogin_OFF");
		}
		else if( friendData.eGameLogin == eGameLoginState.LOGIN ) 
		{
			if( connectingTexture != null )
				NGUITools.SetActive(connectingTexture.gameObject, true) ;
			
			if( disconnectTexture != null )
				NGUITools.SetActive(disconnectTexture.gameObject, false) ;

			if( connectingLabel != null ){
				connectingLabel.text = DataManager.TEXT("FriendLogin_ON");
			}
		}




		// The connect-state container and the rice icon start hidden; only the FRIEND and
		// RECOMMAND cases turn them back on.
		if( connectStateContainer != null )
			NGUITools.SetActive(connectStateContainer.gameObject, false) ;

		if( connectGrid != null )
			connectGrid.Reposition();

		if( riceTexture != null )
			NGUITools.SetActive(riceTexture, false) ;

		// A recycled cell hides the buttons an earlier entry turned on.
		for (int i = 0; i < buttons.Length; ++i)
		{
			NGUITools.SetActive(buttons[i].gameObject, false);
		}

		// The player's own row gets no buttons: the switch runs only when the entry's userid
		// differs from szCurrUID.
		if(DataManager.UserData.szCurrUID != friendData.userid )
		{
			switch (data.eListType)
			{
				case eListType.FRIEND: // friend
				{
					NGUITools.SetActive(buttons[(int) EButtonKind.SEND].gameObject, true);
					NGUITools.SetActive(buttons[(int) EButtonKind.DELETE].gameObject, true);
					NGUITools.SetActive(buttons[(int) EButtonKind.VISIT].gameObject, true);

					if( connectStateContainer != null )
						NGUITools.SetActive(connectStateContainer.gameObject, true);

					NGUITools.SetActive(buttons[(int) EButtonKind.ADJUTANT_WAR].gameObject, true);
					NGUITools.SetActive(buttons[(int) EButtonKind.GENERAL_WAR].gameObject, true);

					// The adjutant battle needs only a remaining count above zero, while the
					// general battle also needs the friend online. For example, generalWar 2 with
					// LOGOUT leaves GENERAL_WAR visible but disabled.
					bool adjutanRemainCount  =  friendData.adjutantWar > 0 ;
					bool generalRemainCount  =  friendData.generalWar > 0 ;
					bool isConnect = friendData.eGameLogin == eGameLoginState.LOGIN ;

					buttons[(int) EButtonKind.ADJUTANT_WAR].isEnabled = (adjutanRemainCount);
					buttons[(int)EButtonKind.GENERAL_WAR].isEnabled = generalRemainCount && isConnect;

					break;
				}
				// For an outgoing request the cell offers refusal, visit and acceptance, and the
				// connect state stays hidden.
				case eListType.APPLICATION_REQUEST: // application request
				{
					NGUITools.SetActive(buttons[(int) EButtonKind.REFUSAL].gameObject, true);
					NGUITools.SetActive(buttons[(int) EButtonKind.VISIT].gameObject, true);
					NGUITools.SetActive(buttons[(int) EButtonKind.ACCEPTANCE].gameObject, true);
					
					if( connectStateContainer != null )
						NGUITools.SetActive(connectStateContainer.gameObject, false);
					break;
				}
				case eListType.RECEIVE_REQUEST: // receive request
				{
					NGUITools.SetActive(buttons[(int) EButtonKind.VISIT].gameObject, true);
					NGUITools.SetActive(buttons[(int) EButtonKind.APPLICATION].gameObject, true);
					
					if( connectStateContainer != null )
						NGUITools.SetActive(connectStateContainer.gameObject, false);
					break;
				}
				// A recommended user gets only the invite button, enabled only when bKakaoFriend
				// is set, plus the rice icon; UpdateTime blanks the last-connected label for this
				// type.
				case eListType.RECOMMAND: // recommend
				{
					if( connectStateContainer != null )
						NGUITools.SetActive(connectStateContainer.gameObject, false);

					// 카카오 친구 초대
					NGUITools.SetActive(buttons[(int) EButtonKind.INVITE].gameObject, true);
					buttons[(int)EButtonKind.INVITE].isEnabled = friendData.bKakaoFriend ;

					if( riceTexture != null )
						NGUITools.SetActive(riceTexture, true) ;

					break;
				}
			}
			
			// Lays the grid out again after the switch so that it includes the children just
			// activated.
			if( connectGrid != null )
			connectGrid.Reposition();
		}

		// Both counters pass the remaining count as argument 0 and, as argument 1, the value
		// GetETC returns for the matching Battle max-play-count key.
		if( adjutantPvpLabel != null ) 
			adjutantPvpLabel.text = string.Format(DataManager.TEXT("FriendAdjutantBattle"), friendData.adjutantWar
			                      ,DataManager.GetETC("Battle", "FriendAdjutantBattle_MaxPlayCount"));


		if( pvpLabel != null ) 
			pvpLabel.text = string.Format(DataManager.TEXT("FriendHeroBattle"), friendData.generalWar
			                      ,DataManager.GetETC("Battle", "FriendHeroBattle_MaxPlayCount"));

        // Refreshes the time labels at once rather than waiting for the next Update.
        UpdateTime();
	}

	// Profile Image Load 함수
	IEnumerator LoadProfile(string URL)
	{
		// The URL-keyed texture cache lives on FriendScene, so outside that scene the coroutine
		// ends without loading anything.
		FriendScene friendScene = MainController.Instance.GetFriendScene() as FriendScene ;
		if( friendScene == null ){
			yield break;
		}

		Texture2D texture;
		// 캐쉬된 데이터가 있는 지?
		if (friendScene.dicMobProfileImage.TryGetValue( URL, out texture)) {
			// On a cache hit the shared texture is assigned directly and no download starts.
			if( null != profileImageTexture ) {
				profileImageTexture.mainTexture = texture;
			}
		} else { // 없으면 다운로드
			WWW download = new WWW(URL);

			// Low priority keeps image decoding from competing with the game's main work.
			download.threadPriority = ThreadPriority.Low; 

			yield return download;

			// On a download error the request is disposed and the cell keeps whatever image it
			// had; the material was already cleared in SetInfo.
			if( !string.IsNullOrEmpty(download.error) ){
				download.Dispose();
				yield break;
			}

			// 이미지 다운로드 갱신
			texture = new Texture2D(profileImageTexture.width, profileImageTexture.height,TextureFormat.ARGB32,false,true);
			// LoadImageIntoTexture replaces the contents of the texture, which was created at the
			// widget's current size, with the decoded image.
			download.LoadImageIntoTexture(texture);
			
			nStep = STEP_IMAGE_DOWNLOAD;

			// 이미지 삽입 (only while the cell still shows the friend of this URL)
			if(texture != null && null != profileImageTexture && friendData.profileURL == URL) {
				profileImageTexture.mainTexture = texture;
			}
			download.Dispose();
			download = null;


			// 캐쉬에 저장.
			if( !friendScene.dicMobProfileImage.ContainsKey( URL)  ) {
				// Another cell may have cached the same URL while this one was waiting, and
				// Dictionary.Add throws on a duplicate key, hence the ContainsKey check.
				friendScene.dicMobProfileImage.Add(URL,texture);
			}
			texture = null;

		}
		nStep = STEP_COLLECT_RESOURCE;
	}

    /// <summary>
    /// Shows only the largest non-zero unit of time since the last login. For example, 1 day 5
    /// hours gives "1" plus the Days text, 0 days 0 hours 12 minutes gives "12" plus the Minutes
    /// text, and an all-zero span leaves the number empty.
    /// </summary>
    public void UpdateTime()
    {
        if( friendData.eListType == eListType.RECOMMAND ) {
			lastConnectedLabel.text = string.Empty;
            return;
		}

        // m_LastLogin goes through ToLocalTime before being subtracted from DataManager.NOW.
        // Mathf.Abs keeps a login time later than NOW from showing negative numbers.
        TimeSpan span = DataManager.NOW.Subtract(friendData.m_LastLogin.ToLocalTime());
		int nDay = Mathf.Abs( span.Days) ;
		int nHour = Mathf.Abs( span.Hours) ;
		int nMin = Mathf.Abs( span.Minutes) ;
		int nSec = Mathf.Abs( span.Seconds) ;

		string time = string.Empty ;

		if( nDay > 0 ){
			time = string.Format( "{0}{1}", nDay, DataManager.TEXT("Days")) ;
		} else if( nHour > 0 ){
			time = string.Format( "{0}{1}", nHour, DataManager.TEXT("Hours")) ;
		} else if( nMin > 0 ){
			time = string.Format( "{0}{1}", nMin, DataManager.TEXT("Minutes")) ;
		} else if( nSec > 0 ){
			time = string.Format( "{0}{1}", nSec, DataManager.TEXT("Seconds")) ;
		}
        
        lastConnectedLabel.text = string.Format(DataManager.TEXT("Last Connected Before {0}"), time);

        // A friendship send becomes possible at the midnight after the date of friendshipSendTime.
        // For example, a send at 14:30 allows the next one from 00:00 the following day; at 21:10
        // the label shows "02:50". Once NOW passes that midnight, diStart turns negative, SEND is
        // enabled and the countdown is hidden.
        if (friendData.eListType == eListType.FRIEND)
        {
            // Building the DateTime from year, month and day drops the time of day, so the
            // countdown always targets a midnight.
            DateTime sendTime = new DateTime(friendData.friendshipSendTime.Year, friendData.friendshipSendTime.Month, friendData.friendshipSendTime.Day);
            sendTime = sendTime.AddDays(1);
            TimeSpan diStart = sendTime.Subtract(DataManager.NOW);

			nHour = Mathf.Abs( diStart.Hours) ;
			nMin = Mathf.Abs( diStart.Minutes) ;

			// Pads to two digits, so 7 hours and 5 minutes shows as "07:05".
			string remainHour 	= ( nHour < 10) ? "0"+nHour.ToString() : nHour.ToString() ;
			string remainMin 	= ( nMin < 10) ? "0"+nMin.ToString() : nMin.ToString() ;
			time = string.Format( "{0}:{1}", remainHour, remainMin) ;            

            remainSendTimeLabel.text = time;
            buttons[(int)EButtonKind.SEND].isEnabled = (diStart.TotalSeconds < 0);
            NGUITools.SetActive(remainSendTimeLabel.gameObject, !(diStart.TotalSeconds < 0));
        }
    }
    
    /// <summary>
    /// The list passes the cell index and a boxed entry; the cast needs an stFriendData.
    /// </summary>
    public override void OnSetItemData(int index/*cell index*/, object item)
    {
        this.index = index;
        SetInfo((stFriendData)item);
    }
    
    public override void OnStopedList()
    {
        base.OnStopedList();
    }
    
    /// <summary>
    /// 거절
    /// </summary>
    public void OnClickRefusal()
    {
        // The wait screen stays up until OnCompletedRefusal ends it.
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_RemoveRequestFriend(friendData.userid, OnCompletedRefusal);
    }

    /// <summary>
    /// Every server callback below starts the same way: end the wait screen, log and return on a
    /// transport error, then parse the JSON "result" code.
    /// </summary>
    public void OnCompletedRefusal(WWWProxy proxy)
    {
		NGUIWaitScreen.End();
		if( proxy.error != null ) {
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>OnCompletedRefusal : Cannot Connect to Server</color>");
			return ;
		}

		if( proxy.isDone ) {
			DataManager.DebugLog("OnCompletedRefusal : " + proxy.text);
			JSONNode root = JSON.Parse(proxy.text);
			// int.Parse throws if "result" is not an integer string, while other handlers use
			// AsInt.
			int nValue = int.Parse((string) root["result"]);
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE errorCode = (E_ERROR_TYPE)nValue;
			// A failed refusal shows no message box; success passes the entry to onRefusal.
			if( errorCode == E_ERROR_TYPE.SUCCESS ) {
				if( friendData.onRefusal != null)
					friendData.onRefusal(friendData);
			}
		}
    }

    /// <summary>
    /// 삭제
    /// </summary>
    public void OnClickDelete()
    {
        // The request is not sent straight away: OnClickDeleteStart runs from the event registered
        // on the yes/no box.
        string title = DataManager.TEXT("delete friend1");
        string text = string.Format(DataManager.TEXT("delete friend2"), friendData.m_Name);
        NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox(title, text, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
        msg.registerEvent(new EventDelegate(() =>
        {
            OnClickDeleteStart();
        }));
    }

    void OnClickDeleteStart()
    {
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_RemoveFriend(friendData.userid, OnCompletedDelete);
    }

    void OnCompletedDelete(WWWProxy proxy)
    {
		NGUIWaitScreen.End();
		if( proxy.error != null ) {
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>OnCompletedDelete : Cannot Connect to Server</color>");
			return ;
		}

		if( proxy.isDone ) {
			DataManager.DebugLog("OnCompletedDelete : " + proxy.text);
			JSONNode root = JSON.Parse(proxy.text);
			int nValue = int.Parse((string) root["result"]);
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE errorCode = (E_ERROR_TYPE)nValue;
			// Success passes the entry to onDelete; any other code shows the network error box and
			// leaves the cell as it is.
			if( errorCode == E_ERROR_TYPE.SUCCESS ) {
                if (friendData.onDelete != null)
                    friendData.onDelete(friendData);
			}else{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorCode);
			}
		}
    }
    
    /// <summary>
    /// 방문
    /// </summary>
    public void OnClickVisit()
    {
        // A visit loads the other player's account, characters and adjutants into
        // DataManager.visitUserData before onVisit fires.
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_VisitUser(friendData.userid, OnCompletedVisitCallback);
    }

    void OnCompletedVisitCallback(WWWProxy proxy)
    {
		NGUIWaitScreen.End();
		if( proxy.error != null ) {
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>OnCompletedVisitCallback : Cannot Connect to Server</color>");
			return ;
		}
		
		if( proxy.isDone ) {
			DataManager.DebugLog("OnCompletedVisitCallback : " + proxy.text);
			JSONNode root = JSON.Parse(proxy.text);
			int nValue = root["result"].AsInt ;
			DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE errorCode = (E_ERROR_TYPE)nValue;
            if (errorCode == E_ERROR_TYPE.SUCCESS)
            {
                // A new VisitUserData replaces the old one on every successful visit, so nothing
                // from a previous visit carries over in the parsed fields.
                DataManager.visitUserData = null;
                DataManager.visitUserData = new VisitUserData();
                                
                var jsonNode = root["accountData"];
                if (jsonNode != null)
                {
                    DataManager.visitUserData.nickname = jsonNode["nickname"];
                    DataManager.visitUserData.accountLevel = jsonNode["accountLevel"].AsInt;
                    
                    // The photo URL is kept only when it is non-empty and not "NONE", the same
                    // no-photo marker SetInfo checks.
                    if( jsonNode["profileImgURL"] != null ) {
                        string szURL = jsonNode["profileImgURL"];
                        if( !string.IsNullOrEmpty(szURL) && szURL != "NONE" ) {
                            DataManager.visitUserData.profileImgURL = szURL;
                        }
                    }


                    // Player IDs are written by index, so arrPlayerId must be at least as long as
                    // selectedPlayer.
                    JSONArray jsonSelectedArray = jsonNode["selectedPlayer"].AsArray;
                    if (jsonSelectedArray != null)
                    {
                        for (int i = 0; i < jsonSelectedArray.Count; ++i)
                        {
                            DataManager.visitUserData.arrPlayerId[i] = jsonSelectedArray[i];
                        }
                    }
                }
                if (root["characterData"] != null && root["characterData"] != null && root["characterData"].Value != null )
                {
                    JSONArray jsonCharArray = root["characterData"].AsArray;
                    DataManager.DebugLog("BEFORE jsonCharArray.Count : " + jsonCharArray.Count);
                    for (int i = 0; i < jsonCharArray.Count; ++i)
                    {
                        var jsonChar = jsonCharArray[i];
                        // Entries that are null or the string "null" are skipped, so myCharArray
                        // may be shorter than the JSON array.
                        if (jsonChar == null || jsonChar.Value == "null")
                            continue;

                        stCharacter data = new stCharacter();
                        data.ParseSCV(jsonChar);
                        DataManager.visitUserData.myCharArray.Add(data);
                    }   
                    DataManager.DebugLog("AFTER jsonCharArray.Count : " + jsonCharArray.Count);

                    // Adjutants are read only inside the characterData branch, and entries that
                    // are "null" or "undefined" are skipped.
                    if (root["adjutantData"] != null && root["adjutantData"].Value != null)
                    {
                        JSONArray jsonAdjutantArray = root["adjutantData"].AsArray;
                        DataManager.DebugLog("BEFORE jsonAdjutantArray.Count : " + jsonAdjutantArray.Count);
                        for (int i = 0; i < jsonAdjutantArray.Count; ++i)
                        {
                            var jsonAdjutant = jsonAdjutantArray[i];
                            if (jsonAdjutant == null || jsonAdjutant.Value == "null" || jsonAdjutant.Value == "undefined")
                                continue;

                            stAdjutant data = new stAdjutant();
                            data.ParseSCV(jsonAdjutant);
                            DataManager.visitUserData.myAdjutantArray.Add(data);
                        }
                        DataManager.DebugLog("AFTER jsonAdjutantArray.Count : " + jsonAdjutantArray.Count);
                    }
                }
            
                // onVisit fires only after all three sections have been parsed.
                if (friendData.onVisit != null)
                    friendData.onVisit(friendData);
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(errorCode);
            }
		}
    }

    /// <summary>
    /// 보내기
    /// </summary>
    public void OnClickSend()
    {
        // Applies the same next-midnight rule as UpdateTime: Compare returns a negative value
        // while NOW is still before that midnight, and the click is then ignored.
        DateTime sendTime = new DateTime(friendData.friendshipSendTime.Year, friendData.friendshipSendTime.Month, friendData.friendshipSendTime.Day);
        sendTime = sendTime.AddDays(1);
        int result = DateTime.Compare(DataManager.NOW, sendTime);

        if ((result) < 0)
        {
            DataManager.DebugLog("time : " + result);
            return;
        }
        
        // At or above MAX_FRIENDSHIP_POINT the player must confirm first; otherwise the send
        // starts at once.
        if (DataManager.UserData.friendPoint >= FriendScene.MAX_FRIENDSHIP_POINT)
        {
            NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Full friendshippoint1"), DataManager.TEXT("Full friendshippoint2"), NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
            msg.registerEvent(new EventDelegate(() =>
            {
                FriendshipSendStart();
            }));
        }
        else
        {
            FriendshipSendStart();
        }
    }

    private void FriendshipSendStart()
    {
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_SendFriendShip(friendData.userid, OnCompletedSend);
    }

    void OnCompletedSend(WWWProxy proxy)
    {
		NGUIWaitScreen.End();
		if( proxy.error != null ) {
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>OnCompletedSend : Cannot Connect to Server</color>");
			return ;
		}

		if( proxy.isDone ) {
			DataManager.DebugLog("OnCompletedSend : " + proxy.text);
			JSONNode root = JSON.Parse(proxy.text);
			int nValue = root["result"].AsInt ;
			DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE errorCode = (E_ERROR_TYPE)nValue;
            if (errorCode == E_ERROR_TYPE.SUCCESS)
            {
                // The server's friendPoint replaces the local value. Setting friendshipSendTime to
                // now makes UpdateTime disable SEND and start the countdown on the next frame.
                int myFSPoint = root["friendPoint"].AsInt;
                DataManager.UserData.friendPoint = myFSPoint;
                
                friendData.friendshipSendTime = DateTime.Now;
            
                if (friendData.onSend != null)
                    friendData.onSend(friendData);

                // After a successful send, CHAT_CheckFriendLogin runs for this friend.
                MainController.dataMgr.CHAT_CheckFriendLogin(friendData.userid);
            }
		}
    }

    /// <summary>
    /// 신청
    /// </summary>
    public void OnClickApplication()
    {
        // As with delete, the application request is sent only from the event registered on the
        // yes/no box.
        string title = DataManager.TEXT("Friend");
        string text = string.Format(DataManager.TEXT("Application Friend"), friendData.m_Name);
        NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox(title, text, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
        msg.registerEvent(new EventDelegate(() =>
        {
            ReqApplicationFriend();
        }));
    }

    void ReqApplicationFriend()
    {
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_ApplicationFriend(friendData.userid, OnCompletedApplication);
    }

    void OnCompletedApplication(WWWProxy proxy)
    {
		NGUIWaitScreen.End();
		if( proxy.error != null ) {
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>OnLoadCompletedAcceptedList : Cannot Connect to Server</color>");
			return ;
		}
		
		if( proxy.isDone ) {
			DataManager.DebugLog("OnLoadCompletedAcceptedList : " + proxy.text);
			JSONNode root = JSON.Parse(proxy.text);
			int nValue = int.Parse((string) root["result"]);
			DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE errorCode = (E_ERROR_TYPE)nValue;
            if (errorCode == E_ERROR_TYPE.SUCCESS)
            {
                if (friendData.onApplication != null)
                    friendData.onApplication(friendData);
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(errorCode);
            }
		}
    }

    /// <summary>
    /// 수락
    /// </summary>
    public void OnClickAcceptance()
    {
        // Acceptance is blocked locally once listFriendData has MAX_FRIEND_COUNT entries: a
        // confirm box shows and no request is sent.
        if (DataManager.UserData.listFriendData.Count >= FriendScene.MAX_FRIEND_COUNT)
        {
            NGUIMessageBox.CreateMessageBox(DataManager.TEXT("max friendcount over"), DataManager.TEXT("max my friendcount over"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
            return;
        }

        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_AcceptFriend(friendData.userid, OnCompletedAcceptance);
    }

    void OnCompletedAcceptance(WWWProxy proxy)
    {
		NGUIWaitScreen.End();
		if( proxy.error != null ) {
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>OnLoadCompletedAcceptedList : Cannot Connect to Server</color>");
			return ;
		}
		
		if( proxy.isDone ) {
			DataManager.DebugLog("OnLoadCompletedAcceptedList : " + proxy.text);
			JSONNode root = JSON.Parse(proxy.text);
			int nValue = int.Parse((string) root["result"]);
			DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE errorCode = (E_ERROR_TYPE)nValue;
            if (errorCode == E_ERROR_TYPE.SUCCESS)
            {
                if (friendData.onAcceptance != null)
                    friendData.onAcceptance(friendData);
            }
            else
            {
                // A failed acceptance shows the error and also passes the entry to onDelete.
                NGUIMessageBox.CreateMessageBoxForNetworkError(errorCode);

                if (friendData.onDelete != null)
                    friendData.onDelete(friendData);
            }
		}
    }

    /// <summary>
    /// 준장전
    /// </summary>
    public void OnClickAdjutantWar()
    {
        // The adjutant battle takes two requests in a row: a check on the target's deck, then on
        // success the request whose reply fills adjutantPVPInfo.
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_CheckTargetDeckInfo(friendData.userid, CheckTargetDeckInfoCallback);
    }

    public void CheckTargetDeckInfoCallback(WWWProxy proxy)
    {
        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>CheckTargetDeckInfoCallback : Cannot Connect to Server</color>");
            NGUIWaitScreen.End();
            return;
        }

        if (proxy.isDone)
        {
            DataManager.DebugLog("CheckTargetDeckInfoCallback : " + proxy.text);
            JSONNode root = JSON.Parse(proxy.text);
            int nValue = int.Parse((string)root["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE errorCode = (E_ERROR_TYPE)nValue;
            if (errorCode == E_ERROR_TYPE.SUCCESS)
            {
                // The wait screen is ended before the second request, so that request runs without
                // it.
                NGUIWaitScreen.End();
                MainController.dataMgr.SCV_RequestAdjutantPVP15Info(CompletedAdjutant15Info);
            }
            else
            {
                NGUIWaitScreen.End();
                NGUIMessageBox.CreateMessageBoxForNetworkError(errorCode);
            }
        }
    }

    public void CompletedAdjutant15Info(WWWProxy proxy)
    {
        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>CompletedAdjutant15Info : Cannot Connect to Server</color>");
            NGUIWaitScreen.End();
            return;
        }

        if (proxy.isDone)
        {
            DataManager.DebugLog("CompletedAdjutant15Info : " + proxy.text);
            JSONNode root = JSON.Parse(proxy.text);
            int nValue = int.Parse((string)root["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE errorCode = (E_ERROR_TYPE)nValue;
            if (errorCode == E_ERROR_TYPE.SUCCESS)
            {
                NGUIWaitScreen.End();

                // A new AdjutantPVPInfo replaces the old one on each success, tagged with the
                // friend's userid as sukey.
                DataManager.adjutantPVPInfo = null;
                DataManager.adjutantPVPInfo = new AdjutantPVPInfo();
                
                DataManager.adjutantPVPInfo.sukey = friendData.userid;
                
                if (root["myDeckInfo"] != null)
                {
                    JSONArray playerJsonArray = root["myDeckInfo"].AsArray;
                    // myDeckInfo is an array of players, each an array of adjutant IDs, placed in
                    // slot i*5+j. For example, i=1, j=2 fills slot 7 with the placeholder name
                    // suffix 8, which assumes at most five IDs per player.
                    for (int i = 0; i < playerJsonArray.Count; ++i)
                    {
                        JSONArray adjutantJsonArray = playerJsonArray[i].AsArray;
                        for (int j = 0; j < adjutantJsonArray.Count; ++j)
                        {
                            stAdjutant basicAdjutant;
                            // An unknown ID, a bound adjutant, or one whose status is not
                            // STATUS_NORMAL becomes an empty placeholder with strDefaultKey "null"
                            // and a slot-numbered strID.
                            if (DataManager.GetAdjutant(adjutantJsonArray[j], out basicAdjutant) == false)
                            {
                                basicAdjutant = new stAdjutant();
                                basicAdjutant.strDefaultKey = "null";
                                basicAdjutant.strID = "NGUI_PRF_AdjutantSlot" + (i * 5 + j + 1).ToString();
                            }

                            if (basicAdjutant.isBind == true || basicAdjutant.adjutantStatus != stAdjutant.Status.STATUS_NORMAL)
                            {
                                basicAdjutant = new stAdjutant();
                                basicAdjutant.strDefaultKey = "null";
                                basicAdjutant.strID = "NGUI_PRF_AdjutantSlot" + (i * 5 + j + 1).ToString();
                            }

                            // MyAdjutant must have room for every i*5+j index the reply produces.
                            DataManager.adjutantPVPInfo.MyAdjutant[i * 5 + j] = basicAdjutant;
                        }
                    }
                }
                
                // onAdjutantWar fires only after every slot has been filled.
                if (friendData.onAdjutantWar != null)
                    friendData.onAdjutantWar(friendData);
            }
            else
            {
                NGUIWaitScreen.End();
                NGUIMessageBox.CreateMessageBoxForNetworkError((E_ERROR_TYPE)nValue);
            }
        }
        
    }

    /// <summary>
    /// 무장전
    /// </summary>
    public void OnClickGeneralWar()
    {
        // The general battle sends no request; the onGeneralWar callback decides what happens.
        if (friendData.onGeneralWar != null)
            friendData.onGeneralWar(friendData);
    }

    public void OnClickKakaoInvite()
    {
        // The invite goes to onInvite without any server call or check here.
        if (friendData.onInvite != null)
            friendData.onInvite(friendData);
    }

	/// <summary>
	/// Builds a face material for a character ID. It looks up the character's basic data, then the
	/// face and alpha-mask data for its icon, copies the NGUI_MAT_Face01 material and sets its main
	/// texture, mask texture and alpha index. An empty ID sets the default image but still goes on
	/// to the lookup below.
	/// </summary>
	public void SetMaterial( string charID )
	{
		if( string.IsNullOrEmpty(charID) ) {
			Texture2D base_texture = Resources.Load("Images/UI/New/UI_Common_User_Profile_Image") as Texture2D;
			if( base_texture != null && profileImageTexture != null ) {
				profileImageTexture.mainTexture = base_texture;
			}
		}

		if( profileImageTexture == null )
			return ;

		stCharacterBasic chaBasic ;
		if( !DataManager.GetBasicCharacter(charID, out chaBasic) ) 
		{
			// An unknown ID logs a warning and leaves the current image as it is.
			DataManager.DebugLogWarning("CharacterBasic not founds. = "+charID );
			return;
		}

		stFaceAlpha faceAlpha ;
		DataManager.GetFaceAlphaData( chaBasic.strIcon , out faceAlpha) ;
		
		// Each cell gets its own copy of the material, so setting its textures does not change the
		// shared asset.
		Material material = new Material( Resources.Load("NGUIPrefabs/NGUI_MAT_Face01", typeof(Material))  as Material);
		material.SetTexture("_MainTex",MainController.dataMgr.LoadFaceImages( faceAlpha.m_strFaceImage) ) ;
		material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceAlpha.m_strAlphaImage) );
		material.SetFloat("_AlphaIndex", faceAlpha.m_nAlphaIndex ) ;
		
		profileImageTexture.material = material ;
		// Clears any downloaded photo left from an earlier entry, leaving the face material to
		// draw the picture.
		profileImageTexture.mainTexture = null;
	}
}
