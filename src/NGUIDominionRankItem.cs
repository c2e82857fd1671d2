/*
 * Shows one player's row in the dominion ranking list: a medal image for ranks 1 to 3 or a rank
 * label otherwise, plus the name, score and win rate, and a visit button that is hidden on the
 * local account's own row. The list calls OnSetItemData, which stores the entry in _data and
 * passes it to SetRankInfo. Pressing visit shows the wait screen and requests the other user's
 * data. On success, the callback rebuilds the shared DataManager.VISIT_INFO_DATA from the JSON
 * reply (account fields, selected players, characters and adjutants) and then calls the entry's
 * m_visitClicked delegate. SizeChagne resizes the row's widget, background texture and collider to
 * fixed values.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class NGUIDominionRankItem : BaseListItem
{
    /// <summary>
    /// Medal texture for the top three ranks; it takes the place of Label_Count, and only one of
    /// the two is active at a time.
    /// </summary>
    public UITexture Texture_first;
    public UITexture FriendRankTexture;
    public UILabel Label_Count;
    public UITexture Texture_Profile;
    public UILabel Label_Name;
    public UILabel Label_Score;
    public UILabel Label_WinRate;
    public UIButton VisitButton;
    public GameObject _ranklin;


    /// <summary>
    /// The row's current entry; the visit request reads m_userUid from it and the callback reads
    /// m_visitClicked, so it must be set before the button can be pressed.
    /// </summary>
    public stDominionRankData _data;
    /// <summary>
    /// Used as the row height for the widget, the background texture and the collider, so all three
    /// stay the same height.
    /// </summary>
    private int overTabHeight = 200;
    /// <summary>
    /// Width given to FriendRankTexture by SizeChagne.
    /// </summary>
    private int under_top = 670;

    private void Awake()
    {
        // Children are told to localize themselves as soon as the row is created.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);       
    }

    public void SetRankInfo(stDominionRankData data)
    {

        // The button is hidden by comparing the row's uid with the logged-in account id, so a
        // player never gets a visit button on their own entry.
        NGUITools.SetActive(VisitButton.gameObject, data.m_userUid != DataManager.ACCOUNT_DATA.strAccountID);

        _data = data;

        // For example, rank 2 shows the UI_Rank_2nd texture with the label hidden, while rank 7
        // hides the texture and shows the label text for "rank {0}" with 7 filled in.
        if (_data.m_rank < 4)
        {
            Texture_first.gameObject.SetActive(true);
            Label_Count.gameObject.SetActive(false);

            string texturePath = string.Empty;

            if (_data.m_rank == 1)
            {
                texturePath = "Images/UI/New/UI_Rank_1st";
            }
            else if (_data.m_rank == 2)
            {
                texturePath = "Images/UI/New/UI_Rank_2nd";
            }
            else if (_data.m_rank == 3)
            {
                texturePath = "Images/UI/New/UI_Rank_3rd";
            }
            Texture_first.mainTexture = Resources.Load<Texture2D>(texturePath);
        }
        else
        {
            Texture_first.gameObject.SetActive(false);
            Label_Count.gameObject.SetActive(true);
            // The text returned by DataManager.TEXT is used as the format string, and the rank
            // fills {0}.
            Label_Count.text = string.Format(DataManager.TEXT("rank {0}"), _data.m_rank);
        }
        Label_Name.text = _data.m_userName;
        Label_Score.text = _data.m_influencePoint.ToString();
        Label_WinRate.text = _data._winrate + "[FFFFFF]%";
    }

    public override void OnSetItemData(int index, object o)
    {
        // The base class is updated first, then o is cast, so o must be an stDominionRankData.
        base.OnSetItemData(index, o);
        _data = (stDominionRankData)o;
        SetRankInfo(_data);
    }

    /// <summary>
    /// Only the collider's height is replaced, while its x and z are kept, so the touch area
    /// follows the new widget height.
    /// </summary>
    public void SizeChagne()
    {
        // 배경 높이 변경
        this.gameObject.GetComponent<UIWidget>().height = overTabHeight;

        // 백그라운드 크기 변경
        Vector3 sizes = this.gameObject.GetComponent<BoxCollider>().size;
        FriendRankTexture.height = overTabHeight;
        FriendRankTexture.width = under_top;
        this.gameObject.GetComponent<BoxCollider>().size = new Vector3(sizes.x, overTabHeight, sizes.z);
    }

    //[sample]사용자 방문.
    public void OnClickVisitButton()
    {
        // 대기 스크린.
        NGUIWaitScreen.Begin(true);
        // 타 유저의 정보를 요청한다.
        MainController.dataMgr.SCV_VisitUser(_data.m_userUid, OnCompletedVisitCallback);
    }

    // scv방문시도 했을 때 발생하는 이벤트.
    private void OnCompletedVisitCallback(WWWProxy proxy)
    {
        // The wait screen is closed before any branch, so it comes down on an error, on failure
        // and on success alike.
        NGUIWaitScreen.End();
        if (proxy.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>OnCompletedVisitCallback : Cannot Connect to Server</color>");

        }
        else if (proxy.isDone == true)
        {
            // 넘어온 객체를 json으로 파싱한다.
            DataManager.DebugLog("OnCompletedVisitCallback : " + proxy.text);
            // The reply's "result" field is read with AsInt and cast to E_ERROR_TYPE; only SUCCESS
            // leads to parsing the visit data.
            JSONNode jsonParam = JSON.Parse(proxy.text);
            int nValue = jsonParam["result"].AsInt;
            DataManager.DebugLog("nValue : " + nValue);
            E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;

            if (eError == E_ERROR_TYPE.SUCCESS)
            {
                // 넘겨 받은 데이터로 파싱한다.
                DataManager.VISIT_INFO_DATA = null;

                // 방문 데이터를는 매번 생성해서 사용한다. (왜냐하면 방문 유저 정보가 계속해서 바뀌기 때문이다.)
                DataManager.VISIT_INFO_DATA = new VisitUserData();

                // 우훗. 완료. 이제 방문한 유저에 대한 정보이다. 
                JSONNode jsonAccount = jsonParam["accountData"];
                // The account block is optional; if it is missing, the fresh VisitUserData keeps
                // its default nickname, level and profile URL.
                if (jsonAccount != null)
                {                
                    DataManager.VISIT_INFO_DATA.nickname = (string)jsonAccount["nickname"];
                    DataManager.VISIT_INFO_DATA.accountLevel = jsonAccount["accountLevel"].AsInt;

                    // 프로필이미지가 NULL일 경우엔 노 드랍. 그대로 사용.
                    if (jsonAccount["profileImgURL"] != null)
                    {
                        string tempProfile = (string)jsonAccount["profileImgURL"];
                        // A profile URL is stored only when it is non-empty and is not the "NONE"
                        // marker; otherwise the default from VisitUserData stays.
                        if (!string.IsNullOrEmpty(tempProfile) && (tempProfile != "NONE"))
                        {
                            DataManager.VISIT_INFO_DATA.profileImgURL = tempProfile;
                        }
                    }

                    // 선택캐릭터 고유번호
                    JSONArray jsonSelectedArray = (JSONArray)jsonAccount["selectedPlayer"];
                    if (jsonSelectedArray != null)
                    {
                        // Ids are copied by index, so arrPlayerId must already have at least as
                        // many slots as the JSON array has entries.
                        for (int startOct = 0; startOct < jsonSelectedArray.Count; ++startOct)
                        {
                            DataManager.VISIT_INFO_DATA.arrPlayerId[startOct] = (string)jsonSelectedArray[startOct];
                        }
                    }

                }

                // characterData must exist and have a non-null Value before it is cast to an
                // array.
                if (jsonParam["characterData"] != null)
                {
                    if (jsonParam["characterData"] != null && (jsonParam["characterData"]).Value != null)
                    {
                        JSONArray jsonCharArray = (JSONArray)jsonParam["characterData"];

                        DataManager.DebugLog("BEFORE jsonCharArray.Count : " + jsonCharArray.Count);

                        for (int startOct = 0; startOct < jsonCharArray.Count; ++startOct)
                        {
                            JSONNode jsonDataChar = jsonCharArray[startOct];

                            // 빈 데이터가 종종 넘어오고 있다.
                            if (jsonDataChar == null || jsonDataChar.Value == "null")
                            {
                                continue;
                            }

                            stCharacter charTemp = new stCharacter();

                            charTemp.ParseSCV(jsonDataChar);

                            DataManager.VISIT_INFO_DATA.myCharArray.Add(charTemp);

                        }
                        DataManager.DebugLog("AFTER jsonCharArray.Count : " + jsonCharArray.Count);

                        // Adjutants are read only inside the character branch, so a reply without
                        // characterData leaves myAdjutantArray empty even if adjutantData is
                        // present.
                        if (jsonParam["adjutantData"] != null && (jsonParam["adjutantData"]).Value != null)
                        {
                            JSONArray jsonAdjutantArray = (JSONArray)jsonParam["adjutantData"];

                            DataManager.DebugLog("BEFORE jsonAdjutantArray.Count : " + jsonAdjutantArray.Count);

                            for (int startOct = 0; startOct < jsonAdjutantArray.Count; ++startOct)
                            {
                                JSONNode jsonChildAdju = jsonAdjutantArray[startOct];

                                // 빈 데이터가 종종 넘어오고 있다.
                                if (jsonChildAdju == null || jsonChildAdju.Value == "null" || jsonChildAdju.Value == "undefined")
                                {
                                    continue;
                                }

                                stAdjutant adjuTemp = new stAdjutant();

                                adjuTemp.ParseSCV(jsonChildAdju);

                                DataManager.VISIT_INFO_DATA.myAdjutantArray.Add(adjuTemp);
                            }
                            DataManager.DebugLog("AFTER jsonAdjutantArray.Count : " + jsonAdjutantArray.Count);
                        }
                    }
                }

                //sample 방문 성공.
                if (_data.m_visitClicked != null)
                {
                    // The delegate runs only after VISIT_INFO_DATA is fully filled, so its
                    // receiver can rely on the visit data being present.
                    _data.m_visitClicked(_data);
                }
            }
            else
            {
                // Any result other than SUCCESS shows the network error box for that code, and
                // VISIT_INFO_DATA is left untouched.
                NGUIMessageBox.CreateMessageBoxForNetworkError(eError, null, null, null);
            }
        }
    }

}
