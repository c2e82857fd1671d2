/*
 * Shows a ranking popup with two tabs, all players and friends, plus a fixed row for the local
 * player. Start localizes the header labels, shows the wait screen and requests the ranking.
 * CompletedRankingInfo parses the reply into _myInfo, _arrList and _friendList, finds the local
 * player's rank among friends, and sends each list to its own list view. Each ranker row gets
 * OnClickVisit as its visit delegate; it closes the popup and changes scene once visit data
 * exists. TabChange switches the rank shown in the local row between the overall rank and the
 * friend rank.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class NGUIDominionRanking : TKPopup 
{
    public UIWidget _Widgets;

    public UIToggle _TabRank;
    public UIToggle _TabFriendsRank;

    public UILabel _Title;
    public UILabel _MyRank_Title;
    public UILabel _Label_Extra1;
    public UILabel _Label_Extra2;

    public UILabel _Label_rank;
    public UILabel _Label_name;
    public UILabel _Label_Dominion;
    public UILabel _Label_winrate;

    public UILabel _Rank;
    public UILabel _name;
    public UILabel _Dominion;
    public UILabel _winrate;

    /// <summary>
    /// One list view per tab: this one holds every ranker, and _advenceListContent_Tabffriend holds
    /// friends only.
    /// </summary>
    public AdvenceListContent _advenceListContent_TabALL;
    public AdvenceListContent _advenceListContent_Tabffriend;

    /// <summary>
    /// The fixed row for the local player; it is redrawn through MyUserInfo whenever _myInfo
    /// changes.
    /// </summary>
    public NGUIDominionRankItem _nguiItem;



    //private 
    private ArrayList _arrList = new ArrayList();
    private ArrayList _friendList = new ArrayList();
    /// <summary>
    /// The local player's entry, shared by the reply handler and TabChange; only its m_rank changes
    /// between tabs.
    /// </summary>
    private stDominionRankData _myInfo;
    private int _myRank;
    /// <summary>
    /// Set only when the account id appears in the friend list; otherwise it keeps its previous
    /// value, which is 0 at first.
    /// </summary>
    private int _friendRank;

    private void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }
    private void Destroy()
    {
    }
    private void Start()
    {
        // Each column header and its twin label get the same localized text.
        _Label_rank.text = _Rank.text = DataManager.TEXT("Rank");
        _Label_name.text = _name.text = DataManager.TEXT("DominionRanking_name");
        _Label_Dominion.text = _Dominion.text = DataManager.TEXT("DominionRanking_Dominioin");
        _Label_winrate.text = _winrate.text = DataManager.TEXT("WinRate");

        // 대기화면 실행.
        NGUIWaitScreen.Begin(true);
        // 통신하고.
        MainController.dataMgr.SCV_DominionRanking(CompletedRankingInfo);

        // Needs a child path RankPanel/BackBG with a UITexture; depth 0 draws it beneath widgets
        // that have a higher depth.
        UITexture tex = this.gameObject.transform.FindChild("RankPanel").gameObject.transform.FindChild("BackBG").gameObject.GetComponent<UITexture>();
        tex.depth = 0;
    }

    public void CompletedRankingInfo(WWWProxy proxy)
    {
        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>CompletedRankingInfo : Cannot Connect to Server</color>");
            // 대기화면 종료.
            NGUIWaitScreen.End();
        }
        else if (proxy.isDone == true)
        {
            // 대기화면 종료.
            NGUIWaitScreen.End();

            DataManager.DebugLog("CompletedRankingInfo : " + proxy.text);
            JSONNode json = JSON.Parse(proxy.text);

            // The result is parsed from its string form with int.Parse, so a missing or
            // non-numeric value throws instead of yielding 0.
            int tempResult = int.Parse((string)json["result"]);
            E_ERROR_TYPE result = (E_ERROR_TYPE)tempResult;
            if (result == E_ERROR_TYPE.SUCCESS)
            {
                // Both lists are cleared so that a repeated reply replaces the rows instead of
                // adding to them.
                _arrList.Clear();
                _friendList.Clear();

                JSONArray list = json["rankerList"].AsArray;

                // 내 정보.
                stDominionRankData item;
                // The local entry uses the account's own id and nickname, and is given no visit
                // delegate; its button is hidden anyway because the uid matches the account.
                item = new stDominionRankData();
                JSONNode myRankinfo = json["myRank"];
                _myRank = myRankinfo["myRank"].AsInt;
                item.m_rank = _myRank;
                item.m_userUid = DataManager.ACCOUNT_DATA.strAccountID;
                item.m_userName = DataManager.ACCOUNT_DATA._nickName;
                item.m_influencePoint = myRankinfo["dominionAttackScore"].AsInt;
                item._winrate = myRankinfo["dominionWinRate"].AsInt;
                _myInfo = item;
                MyUserInfo();

                for (int i = 0; i < list.Count; i++)
                {
                    JSONNode jn = list[i];
                    item = new stDominionRankData();
                    item.m_userUid = (string)jn["id"];
                    item.m_userName = (string)jn["nickname"];
                    item.m_influencePoint = jn["dominionAttackScore"].AsInt;
                    item._winrate = jn["dominionWinRate"].AsInt;
                    item.m_rank = jn["rank"].AsInt;
                    // Each ranker row calls back into this popup once its visit data has loaded.
                    item.m_visitClicked = this.OnClickVisit;
                    _arrList.Add(item);
                }

                JSONArray friendlist = json["friendList"].AsArray;

                for (int i = 0; i < friendlist.Count; i++)
                {
                    JSONNode jn = friendlist[i];
                    item = new stDominionRankData();
                    item.m_userUid = (string)jn["id"];
                    item.m_userName = (string)jn["nickname"];
                    item.m_influencePoint = jn["dominionAttackScore"].AsInt;
                    item._winrate = jn["dominionWinRate"].AsInt;
                    item.m_rank = jn["rank"].AsInt;
                    item.m_visitClicked = this.OnClickVisit;
                    _friendList.Add(item);
                }

                // For example, if the friend list holds the account id with rank 3, _friendRank
                // becomes 3; if the id appears more than once, the last match wins.
                foreach (stDominionRankData item1 in _friendList)
                {
                    if (item1.m_userUid.Equals(_myInfo.m_userUid))
                    {
                        _friendRank = item1.m_rank;
                    }
                }
                
                // Both lists are fully parsed before either view is filled.
                SetFriendRankList(_friendList);
                SetRankList(_arrList);
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(result, null, null, null);
            }            
        }
    }

    private void MyUserInfo()
    {
        _nguiItem.OnSetItemData(0, _myInfo);
    }

    /// <summary>
    /// The popup closes first; the scene changes only if the row callback has already built
    /// VISIT_INFO_DATA.
    /// </summary>
    public void OnClickVisit(stDominionRankData data)
    {
        Close();
        // 데이터가 비정상적일 경우에 방문하기를 차단한다.
        if (DataManager.VISIT_INFO_DATA == null)
        {
            return;
        }

        // 씬 변경
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_VISIT, (int)E_SCENE.eSCENE_LOBBY);
    }

    /// <summary>
    /// Redraws the local row directly with SetRankInfo, without going through OnSetItemData.
    /// </summary>
    public void SetMyInfo(stDominionRankData data)
    {
        _nguiItem.SetRankInfo(data);
    }

    public void SetRankList(ArrayList list)
    {
        // The ArrayList is copied into a List<object>, the form that setData takes.
        List<object> _arr = new List<object>();
        for (int i = 0; i < list.Count; i++)
        {
            _arr.Add(list[i]);
        }
        _advenceListContent_TabALL.setData(_arr, false, true); // reset 로 셋팅해준다.
    }

    public void SetFriendRankList(ArrayList arrList)
    {
        List<object> _arr = new List<object>();
        for (int i = 0; i < arrList.Count; i++)
        {
            _arr.Add(arrList[i]);
        }
        _advenceListContent_Tabffriend.setData(_arr, false, true); // reset 로 셋팅해준다.
    }

    /// <summary>
    /// Any object not named "TabFriendsRank" selects the overall rank. For example, with the friend
    /// tab active and _friendRank 3, the local row shows the third-place medal.
    /// </summary>
    public void TabChange(GameObject checkObject)
    {
        if (checkObject.gameObject.name.Equals("TabFriendsRank"))
        {
            _myInfo.m_rank = _friendRank;
        }
        else
        {
            _myInfo.m_rank = _myRank;
        }
        MyUserInfo();
    }

    /// <summary>
    /// Sends OnPopupClose to this object and its parents; the handler that closes the popup sits
    /// there.
    /// </summary>
    public void Close()
    {
        this.SendMessageUpwards("OnPopupClose");
    }

}
