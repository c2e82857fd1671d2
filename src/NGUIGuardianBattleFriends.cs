/*
 * Drives a screen that loads a player's guardian battles from the server and sorts them into three
 * tabbed lists (participating, invited, results), alongside four stone-count buttons for creating
 * new guardians. Start sets page 0 and calls OnProcessIntro, whose callback parses the JSON,
 * rebuilds the lists and stone counts, then runs UISetting to fill the list widgets, update the
 * empty-state label and maybe start a tutorial. Creating a guardian, or returning from an overlay,
 * calls ReFresh, which repeats the same intro request. Entering or inviting opens an overlay
 * controller as a child, hides UIROOTOBJ, and records the clicked item in a field that
 * RunOverlapScene reads.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;


public class NGUIGuardianBattleFriends : UIController {
    public UIRoot UIROOTOBJ;

    public AdvenceListContent participateListObj;
    public AdvenceListContent inviteListObj;
    public AdvenceListContent resultListObj;
    public GameObject guardianBattle_ObjectStarter;
    public GameObject guardianBattle_InviteStarter;

    /// <summary>
    /// The arrays are paired by index: slot i of guardianStones, customItemIDs, GuardianCreateText
    /// and createGuardianBtn all describe one guardian type, so StoneSetting indexes all of them
    /// with one loop over guardianStones.Length (4).
    /// </summary>
    public UIWidget[] CreateGroup = new UIWidget[3];
    public UIButton[] createGuardianBtn = new UIButton[4];
    public UILabel emptyText;
    List<NGUIGuardianFriendsItemData> GuardianParticipateList = new List<NGUIGuardianFriendsItemData>();
    List<NGUIGuardianFriendsItemData> GuardianInviteList = new List<NGUIGuardianFriendsItemData>();
    List<NGUIGuardianFriendsItemData> GuardianResultList = new List<NGUIGuardianFriendsItemData>();
    int[] guardianStones = new int[4];
    string[] customItemIDs = { "UI_Guardian_BlueDragon_Stone", "UI_Guardian_Backho_Stone", "UI_Guardian_BlackTurtle_Stone", "UI_Guardian_RedBird_Stone" };               
    string[] GuardianCreateText = { "Guardian_BlueDragon", "Guardian_WhiteTiger", "Guardian_BlackTurtle", "Guardian_RedBird" };      
    /// <summary>
    /// Index of the visible tab: 0 is participate, 1 is invite, 2 is results, as PageCheck reads
    /// it. -1 until Start sets it to 0.
    /// </summary>
    int curPage = -1;                             
    /// <summary>
    /// Holds the GuardianCreateText key picked in OnClickGuardianCreate. The message box calls
    /// GenerateGuardian by name with no arguments, so the key has to wait in this field.
    /// </summary>
    private string cachTextString = string.Empty;

    public UIPanel tutorialPanel;

    private NGUIGuardianFriendsItem GuardianRefItem;
    private NGUIGuardianFriendsItem selectGuardianItem;

    /// <summary>
    /// Stays false until CheckTutorial runs after the first list load, so Escape in Update does
    /// nothing before the screen has data.
    /// </summary>
    private bool enableOperation = false;

    public override void Awake() {
        // DontRequireReceiver lets children without an OnLocalize handler be skipped without an
        // error.
        base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
        emptyText.text = DataManager.TEXT("GuardianFriend_ListEmpty");
        NGUITools.SetActive(emptyText.gameObject, false);
    }

    /// <summary>
    /// Registers this screen with the tutorial manager while it is enabled. OnDisable clears the
    /// reference again, so the manager never keeps a disabled screen.
    /// </summary>
    void OnEnable() {
        if (Singleton<TutorialUIManager>.instance != null)
            Singleton<TutorialUIManager>.instance.guardianBattleFriends = this;
    }

    void OnDisable() {
        if (Singleton<TutorialUIManager>.instance != null)
            Singleton<TutorialUIManager>.instance.guardianBattleFriends = null;
    }

    void Start() {
        if (NGUITopContainer.ms_cInstance != null) NGUITopContainer.ms_cInstance.SetMode(NGUITopContainer.EMode.TICKET);
        // Set before the request so that PageCheck, run from the callback, tests the participate
        // list by default.
        curPage = 0;

        OnProcessIntro();
    }

    void OnProcessIntro() {
        // The wait screen stays up until the callback ends it. While it shows, Update ignores
        // Escape.
        NGUIWaitScreen.Begin();

        MainController.dataMgr.SCV_GuardianFriendIntroInfo(GuardianFriendIntroInfoCallback);
    }

    /// <summary>
    /// Parses the intro response into the three item lists and the stone counts. UISetting at the
    /// end runs whether the request succeeded, failed or returned an error code. After a connection
    /// error the lists keep their old contents.
    /// </summary>
    void GuardianFriendIntroInfoCallback(WWWProxy proxy) {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>GuardianIntroInfoCallback : Cannot Connect to Server</color>");

            // The retry button sends the same intro request again, with this method as its
            // callback.
            RetryConnectMessageBox(new EventDelegate(() => {
                MainController.dataMgr.SCV_GuardianFriendIntroInfo(GuardianFriendIntroInfoCallback);
            }));
        }
        else
        {
            if (proxy.isDone)
            {
                DataManager.DebugLog("GetItemForgeCallback : " + proxy.www.text);

                // The lists are cleared before parsing, so each refresh rebuilds them rather than
                // adding duplicates.
                GuardianParticipateList.Clear();
                GuardianInviteList.Clear();
                GuardianResultList.Clear();

                JSONNode node = JSON.Parse(proxy.www.text);
                int nValue = int.Parse(node["result"]);

                DataManager.DebugLog("nValue : " + nValue);
                E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
                if (error == E_ERROR_TYPE.SUCCESS)
                {
                    JSONNode guardianInfo = node["guardianInfo"];

                    if (guardianInfo != null)
                    {
                        // Counts are zeroed first, so a stone type missing from the response shows
                        // 0 and its button is disabled.
                        for (int i = 0; i < guardianStones.Length; i++)
                            guardianStones[i] = 0;

                        if (guardianInfo["guardianStone"] != null)
                        {
                            JSONArray array = (JSONArray)guardianInfo["guardianStone"];
                            for (int i = 0; i < array.Count; i++) {
                                JSONNode infoJson = array[i];

                                int nIndex = (int)infoJson["index"];
                                // Turns the server index into a 0-based slot. For example, index
                                // 40003 gives 40003 % 40000 = 3, and 3 - 1 = 2, so it fills slot
                                // 2.
                                int nConvertedIndex = nIndex % 40000 - 1;

                                guardianStones[nConvertedIndex] = (int)infoJson["count"];
                            }
                        }

                        StoneSetting();

                        JSONArray GuardianListJson = (JSONArray)guardianInfo["guardianList"];
                        for (int i = 0; i < GuardianListJson.Count; i++) {
                            JSONNode GuardianInfoJson = GuardianListJson[i];

                            if (GuardianInfoJson != null) {
                                // The condition code picks the target list in the switch below: 0
                                // and 2 go to results, 10 to participate, 11 to invite. Any other
                                // value is built but added to no list.
                                int nCondition = GuardianInfoJson["guardianCondition"];

                                NGUIGuardianFriendsItemData GuardianItemData = new NGUIGuardianFriendsItemData();
                                GuardianItemData.rGuardianData = new GuardianInfo();
                                
                                GuardianItemData.rGuardianData.UID              = (string)GuardianInfoJson["guardianUID"];
                                if(GuardianInfoJson["guardianLevel"]            !=null)
                                    GuardianItemData.rGuardianData.Lv           = (int)GuardianInfoJson["guardianLevel"];
                                if(GuardianInfoJson["guardianID"]               != null)
                                    GuardianItemData.rGuardianData.ID           =(string)GuardianInfoJson["guardianID"];
                                if(GuardianInfoJson["guardianHP"]               != null)
                                    GuardianItemData.rGuardianData.nHP        = (int)GuardianInfoJson["guardianHP"];
                                if(GuardianInfoJson["summonerNickname"]         != null)
                                    GuardianItemData._strSummonID           = (string)GuardianInfoJson["summonerNickname"];
                                if(GuardianInfoJson["summonerID"]               != null)
                                    GuardianItemData._strTID              = (string)GuardianInfoJson["summonerID"];
                                if(GuardianInfoJson["killedDate"]               != null)
                                    GuardianItemData.ulDefeatedTime             = (ulong)GuardianInfoJson["killedDate"];
                                if(GuardianInfoJson["deleteTime"]               != null)
                                    GuardianItemData.ulEndTime                  = (ulong)GuardianInfoJson["deleteTime"];
                                // Each inviteInfo entry is a bare string used as a friend's
                                // userid. When the array is absent, m_listFriend is left empty.
                                JSONArray inviteMembers      =(JSONArray)GuardianInfoJson["inviteInfo"];
                                GuardianItemData.m_listFriend.Clear();

                                if (inviteMembers != null)
                                {
                                    for (int j = 0; j < inviteMembers.Count; j++)
                                    {
                                        JSONNode mebersJson = inviteMembers[j];

                                        stFriendData fdata = new stFriendData();
                                        fdata.userid = (string)mebersJson;

                                        GuardianItemData.m_listFriend.Add(fdata);
                                    }
                                }
                                if(GuardianInfoJson["endDate"]                  != null)
                                    GuardianItemData.ulRemainingTime            = (ulong)GuardianInfoJson["endDate"];

                                // Defaults to 0. It is overwritten only when a raid entry with an
                                // strID is found and its mob data loads.
                                GuardianItemData.rGuardianData.SummonerLv=0;

                                GuardianItemData.nGuardianCondition = nCondition;

                                // Lookup key built from the guardian ID and level. An ID "A" at
                                // level 3 gives "A_Lv3".
                                string strMonster = GuardianItemData.rGuardianData.ID.ToString() + "_Lv" + GuardianItemData.rGuardianData.Lv.ToString();
                                stMonsterRaid monsterRaidData;

                                if (DataManager.GetMobRaidInfo(strMonster, GuardianItemData.rGuardianData.Lv, out monsterRaidData))
                                {
                                    GuardianItemData.rGuardianData.rMobRaidInfo = monsterRaidData;
                                }

                                if (GuardianItemData.rGuardianData.rMobRaidInfo.strID != null)
                                {
                                    // If the mob data lookup fails, the whole callback returns
                                    // here. The remaining entries, UISetting and the raidMode tab
                                    // switch are not reached.
                                    if (!DataManager.GetMobData(GuardianItemData.rGuardianData.rMobRaidInfo.strID, out GuardianItemData.rGuardianData.mobData))
                                        return;

                                    GuardianItemData.rGuardianData.SummonerLv = GuardianItemData.rGuardianData.mobData.bySummonerLv;
                                }
                                // Both item buttons call back into this screen. Enter opens the
                                // battle overlay and invite opens the invite overlay.
                                GuardianItemData.OnClick = new NGUIGuardianFriendsItemData.OnEnterClick(OnClickEnter);
                                GuardianItemData.OnClickedInviteButton = new NGUIGuardianFriendsItemData.OnInviteClick(OnClickInvite);
                                if (GuardianInfoJson["attemptCount"] != null)
                                    GuardianItemData._nCurPlayer             = (int)GuardianInfoJson["attemptCount"];
                                // The player cap comes from the config table, not from the
                                // response.
                                GuardianItemData._nMaxPlayer = DataManager.GetETC("Guardian", "MaxMember");

                                switch (nCondition) {
                                    case 0:
                                        ResultListMake(GuardianItemData);
                                        break;
                                    case 10:
                                        ParticipateListMake(GuardianItemData);
                                        break;
                                    case 11:
                                        InviteListMake(GuardianItemData);
                                        break;
                                    case 2:
                                        ResultListMake(GuardianItemData);
                                        break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    NGUIMessageBox.CreateMessageBoxForNetworkError(error);
                }
            }
        }

        UISetting();

        // A positive raidMode opens the invite tab (index 1) once. It is then reset to 0, so later
        // refreshes keep the user's own tab.
        if (DataManager.raidInfo != null && DataManager.raidInfo.raidMode > 0)
        {
            CreateGroup[1].GetComponent<UIToggle>().value = true;
            OnClickTab(CreateGroup[1].gameObject);
            DataManager.raidInfo.raidMode = 0;
        }
    }

    /// <summary>
    /// These three helpers tag an item with the state that matches its list, then add it. Only the
    /// callback's condition switch calls them.
    /// </summary>
    void ParticipateListMake(NGUIGuardianFriendsItemData pdata) {
        pdata.eGuardian = NGUIGuardianFriendsItem.EItemState.eIS_PARTICIPATE;
        GuardianParticipateList.Add(pdata);    
    }

    void InviteListMake(NGUIGuardianFriendsItemData cdata) {
        cdata.eGuardian = NGUIGuardianFriendsItem.EItemState.eIS_INVITE;
        GuardianInviteList.Add(cdata);         
    }

    void ResultListMake(NGUIGuardianFriendsItemData idata) {
        idata.eGuardian = NGUIGuardianFriendsItem.EItemState.eIS_RESLUT;
        GuardianResultList.Add(idata);        
    }

    /// <summary>
    /// Pushes the three lists to their widgets, then updates the empty label for the current tab.
    /// CheckTutorial runs last, so the tutorial only starts once the lists are filled.
    /// </summary>
    void UISetting() {
        SetParticipateList();
        SetInviteList();                       
        SetResultList();                       

        PageCheck();                           

        CheckTutorial();
    }

    void StoneSetting() {
        // The same maximum is shown on all four buttons. Labels read as the localized guardian
        // name, a newline, then "count/max".
        int nStoneMaxCount = DataManager.GetETC("Guardian", "MaxNum_GuardianStone");

        for (int i = 0; i < guardianStones.Length; i++)
        {
            createGuardianBtn[i].gameObject.GetComponentInChildren<UILabel>().text = DataManager.TEXT(GuardianCreateText[i]) + "\n" + guardianStones[i].ToString() + "/" + nStoneMaxCount.ToString();

            UITexture stoneTexture = createGuardianBtn[i].transform.FindChild("Texture").GetComponent<UITexture>();
            stoneTexture.mainTexture = MainController.dataMgr.LoadItemImages(customItemIDs[i]);

            // A type with no stones gets its button disabled.
            if (guardianStones[i] == 0)
            {
                createGuardianBtn[i].isEnabled = false;
            }
        }
    }

    /// <summary>
    /// The three Set methods copy their typed list into a List&lt;object&gt;, because that is the
    /// form setData takes.
    /// </summary>
    public void SetParticipateList() {
        List<object> t = new List<object>();

        for (int i = 0; i < GuardianParticipateList.Count; i++) {
            t.Add(GuardianParticipateList[i]);
        }

        participateListObj.setData(t, false, true);
    }

    public void SetInviteList() {
        List<object> t = new List<object>();

        for (int i = 0; i < GuardianInviteList.Count; i++) {
            t.Add(GuardianInviteList[i]);
        }

        inviteListObj.setData(t, false, true);
    }

    public void SetResultList() {
        List<object> r = new List<object>();

        for (int i = 0; i < GuardianResultList.Count; i++) {
            r.Add(GuardianResultList[i]);
        }

        resultListObj.setData(r, false, true);
    }

    public void OnClickTab(GameObject obj) {
        // The tab index is the last character of the GameObject's name, so a tab named ending in
        // "2" selects page 2. Clicking the tab that is already open does nothing.
        int nPage = int.Parse(obj.name.Substring(obj.name.Length - 1));
        if (curPage == nPage)
        {
            return;
        }

        curPage = nPage;
        PageCheck();
    }
    /// <summary>
    /// Unlike OnClickTab, this sets the page even when it already matches, and always runs
    /// PageCheck.
    /// </summary>
    public void OnClickTabIdx(int nIndex) {
        curPage = nIndex;
        PageCheck();
    }
    public void PageCheck() {
        // Shows the empty-list text only when the list behind the current tab has no items. A
        // curPage outside 0 to 2 always hides it.
        if ((curPage == 0 && GuardianParticipateList.Count == 0) || (curPage == 1 && GuardianInviteList.Count == 0) || (curPage == 2 && GuardianResultList.Count == 0))
            NGUITools.SetActive(emptyText.gameObject, true);
        else
            NGUITools.SetActive(emptyText.gameObject, false);
    }

    public void OnClickGuardianCreate(GameObject obj) {
        // The button name's last digit indexes GuardianCreateText and picks the confirmation text
        // for one of the four guardian types.
        int pageNum = int.Parse(obj.name.Substring(obj.name.Length - 1));
        cachTextString = GuardianCreateText[pageNum];

        string strText = string.Empty;
        if (pageNum == 0)
            strText = DataManager.TEXT("Summon_Popup_BlueDragon");
        if (pageNum == 1)
            strText = DataManager.TEXT("Summon_Popup_WhiteTiger");
        if (pageNum == 2)
            strText = DataManager.TEXT("Summon_Popup_BlackTurtle");
        if (pageNum == 3)
            strText = DataManager.TEXT("Summon_Popup_RedBird");

        string strTitle = DataManager.TEXT("Notice_title");
        NGUIMessageBox mbPopUp = NGUIMessageBox.CreateMessageBox(strTitle, strText, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
        // GenerateGuardian, which reads cachTextString, runs only if the user confirms the YES/NO
        // box.
        mbPopUp.registerEvent(new EventDelegate(this, "GenerateGuardian"));
    }

    public void GenerateGuardian() {
        NGUIWaitScreen.Begin();

        // Sends the cached guardian key to the server. The reply goes to
        // GuardianFriendCreateCallback.
        MainController.dataMgr.SCV_GuardianFriendICreate(GuardianFriendCreateCallback, cachTextString);
    }

    void GuardianFriendCreateCallback(WWWProxy proxy) {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>GuardianFriendCreateCallback : Cannot Connect to Server</color>");

            // This retry sends the intro request, not a new creation request.
            RetryConnectMessageBox(new EventDelegate(() => {
                MainController.dataMgr.SCV_GuardianFriendIntroInfo(GuardianFriendIntroInfoCallback);
            }));
        }
        else
        {
            if (proxy.isDone)
            {
                DataManager.DebugLog("GuardianFriendCreateCallback : " + proxy.www.text);

                JSONNode node = JSON.Parse(proxy.www.text);
                int nValue = int.Parse(node["result"]);

                DataManager.DebugLog("nValue : " + nValue);
                E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
                if (error != E_ERROR_TYPE.SUCCESS)
                {
                    NGUIMessageBox.CreateMessageBoxForNetworkError(error);
                }
            }
        }

        // Runs after success, server error and connection error alike, so the lists and stone
        // counts are always fetched again after an attempt.
        ReFresh();
    }

    /// <summary>
    /// Stores the clicked item first, because RunOverlapScene reads its UID from
    /// selectGuardianItem.
    /// </summary>
    public void OnClickEnter(NGUIGuardianFriendsItem clickItem) {
        selectGuardianItem = clickItem;

        OnClickGuardianBattle();
    }

    public void OnClickInvite(NGUIGuardianFriendsItem clickItem) {
        GuardianRefItem = clickItem;

        RunOverlapScene(guardianBattle_InviteStarter);
    }

    void Update() {
        // Escape is checked in this order: a wait screen blocks it, then the first-load flag, then
        // an active tutorial. An open message box is closed instead of going back. Only after all
        // of that does OnClickBack run.
        if (!NGUIWaitScreen.IsWait())
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (!enableOperation)
                    return;

                if (Singleton<TutorialUIManager>.instance.IsTutorial())
                    return;

                if (NGUIMessageBox.IsShowMessageBox())
                {
                    NGUIMessageBox.CloseCurrentMessageBox();
                    return;
                }

                OnClickBack();
            }
        }
    }

    /// <summary>
    /// Back does nothing while the battle overlay is open. With the invite overlay open, it removes
    /// that overlay and shows the root again, without refreshing. With no overlay, it asks the
    /// parent to return, and goes to the lobby if there is no parent or the parent declines.
    /// </summary>
    public void OnClickBack() {
        if (activeController != null)
        {
            if (activeController.gameObject.GetComponent<NGUIGuardianBattle>() != null)
                return;

            if (activeController.gameObject.GetComponent<NGUI_PRF_GuardianFriends_invite>() != null)
            {
                NGUITools.DestroyImmediate(activeController.gameObject);
                activeController = null;
                NGUITools.SetActive(UIROOTOBJ.gameObject, true);
                return;
            }
        }

        if (parentController == null || parentController.ReturnPrevScene() == false)
            NextScene(E_SCENE.eSCENE_LOBBY);
    }

    public void OnClickGuardianBattle()
    {
        RunOverlapScene(guardianBattle_ObjectStarter);
    }

    protected void RunOverlapScene(GameObject obj)
    {
        // The overlay becomes a child of this screen and gets this as its parentController, so its own back
        // action calls ReturnPrevScene here.
        activeController = NGUITools.AddChild(this.gameObject, obj).GetComponent<UIController>();
        activeController.parentController = this;

        // Hands over data chosen by the last click. The battle overlay gets friend mode and the
        // selected guardian's UID. The invite overlay gets the item along with this screen.
        if (obj == guardianBattle_ObjectStarter)
        {
            NGUIGuardianBattle itemScript = activeController.GetComponent<NGUIGuardianBattle>();
            itemScript.SetMode(GuardianBattle_MODE.FRIENDS);
            itemScript.SetGuardianInfo(selectGuardianItem.item.rGuardianData.UID);
        }
        else if (obj == guardianBattle_InviteStarter)
        {
            NGUI_PRF_GuardianFriends_invite itemScript = activeController.GetComponent<NGUI_PRF_GuardianFriends_invite>();
            itemScript.SetFriendList(GuardianRefItem.item, this);
        }

        // The main UI is hidden while an overlay is active. ReturnPrevScene and OnClickBack show
        // it again.
        NGUITools.SetActive(UIROOTOBJ.gameObject, false);
    }

    /// <summary>
    /// Called by an overlay that is closing. It starts a refresh, shows the root and destroys the
    /// overlay. It returns true only if an overlay was open, which tells the caller the back action
    /// was handled here.
    /// </summary>
    public override bool ReturnPrevScene()
    {
        ReFresh();

        NGUITools.SetActive(UIROOTOBJ.gameObject, true);
        if (activeController != null)
        {
            NGUITools.DestroyImmediate(activeController.gameObject);
            activeController = null;
            return true;
        }

        return false;
    }

    public void OnClickHelpBtn() {
        GameObject obj = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
        NGUITextPopup itemScript = NGUITools.AddChild(UIROOTOBJ.gameObject, obj).GetComponent<NGUITextPopup>();
        itemScript.SetText(DataManager.TEXT("FriendGuardianHelp"));
    }

    public void ReFresh() {
        OnProcessIntro();
    }

    /// <summary>
    /// Builds a confirm-only error box with its close button disabled, so the registered retry
    /// event is the only way to dismiss it. Other screens can call it because it is static.
    /// </summary>
    public static void RetryConnectMessageBox(EventDelegate _event)
    {
        string strTitle = DataManager.TEXT("Error");
        string strMessageBox = DataManager.TEXT("Disconnect server. retry connect.");

        NGUIMessageBox mbPopUp = NGUIMessageBox.CreateMessageBox(strTitle, strMessageBox, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
        mbPopUp.EnableCloseButton(false);
        mbPopUp.waitTimeByMilliseconds = 60000;
        mbPopUp.registerEvent(null, null, _event);
    }

    /// <summary>
    /// Edits the invite member list of the item from the last invite click. "TOTAL" refills it with
    /// every friend in the user data. Any other value removes entries whose strUID matches it.
    /// </summary>
    public void InviteReFresh(string uid)
    {
        if (uid == "TOTAL")
        {
            GuardianRefItem.item.inviteMemberList.Clear();
            for (int i = 0; i < DataManager.g_UserData.friendList.Count; i++)
            {
                GuardianRefItem.item.inviteMemberList.Add((stFriendData)DataManager.g_UserData.friendList[i]);
            }
        }
        else
        {
            for (int i = 0; i < GuardianRefItem.item.inviteMemberList.Count; i++)
            {
                if (uid == GuardianRefItem.item.inviteMemberList[i].strUID)
                {
                    GuardianRefItem.item.inviteMemberList.RemoveAt(i);
                }
            }
        }
    }

    void CheckTutorial()
    {
        // Set here, after the first UISetting, which is what allows Escape to work in Update.
        enableOperation = true;

        // The guardian tutorial starts only when no tutorial is running and this one has not been
        // completed. NextStage moves it to its first step right away.
        if (!Singleton<TutorialUIManager>.instance.IsTutorial() && !Singleton<TutorialUIManager>.instance.IsCompletedTutorial(E_TUTORIAL_TYPE.AT_F_GUARDIAN_21))
        {
            Singleton<TutorialUIManager>.instance.BeginTutorial(E_TUTORIAL_TYPE.AT_F_GUARDIAN_21);
            Singleton<TutorialUIManager>.instance.NextStage();
        }
    }

    public void EnableTutorialView(bool bEnable)
    {
        // When the panel is shown, OnLocalize is broadcast again so its labels get localized text.
        NGUITools.SetActive(tutorialPanel.gameObject, bEnable);

        if (bEnable)
        {
            UIRoot.Broadcast("OnLocalize");
        }
    }

    /// <summary>
    /// Forwards a click on the tutorial view to the tutorial manager's step handler.
    /// </summary>
    public void OnClickTutorialView()
    {
        Singleton<TutorialUIManager>.instance.TutorialEvent21_06();
    }
}
