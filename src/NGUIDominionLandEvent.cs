/*
 * Plays a queue of dominion land events one at a time. Entry-message events appear through a
 * spawned messenger, and every other event appears as an animated popup image that is then
 * confirmed with the server. SetInfo prunes old played-records, stores the callbacks and the list,
 * and calls NextEvent. NextEvent pops the first entry and sets a target name, and Update calls
 * ShowEventScene once that name differs from the current one. ShowEventScene either skips the
 * entry by calling NextEvent again or displays it. A click or a 3-second delay leads through
 * OnClickEvent and OnClickEventOK to ConfirmDominionEventCallback, which fires onEventEnd and
 * advances the queue.
 */
using System.Collections.Generic;
using SimpleJSON;

using UnityEngine;

/// <summary>
/// 지배권 토지의 이벤트를 보여주는 UI 컴포넌트 
/// </summary>
public class NGUIDominionLandEvent : MonoBehaviour
{
	public delegate void OnEventStart(stDominionLand _info);
	public delegate void OnEventEnd(stDominionLand _info);
	public delegate void OnEventAllEnd();

	/// <summary>
	/// enter message  event key
	/// </summary>
	public const int g_nEnterEventKey = -2;

	/// <summary>
	/// 이벤트 시작시 실행됨. 
	/// </summary>
	public OnEventStart onEventStart;
	/// <summary>
	///   이벤트 종료시 실행됨.  각 응답처리 이후 OnEventEnd가 실행됨.
	/// </summary>
	public OnEventEnd onEventEnd;
	/// <summary>
	/// 모든 이벤트 종료시 실행됨.
	/// </summary>
	public OnEventAllEnd onEventAllEnd;
	
	/// <summary>
	/// 이벤트를 보여줄 때 함께 표시되는 배경 텍스쳐.
	/// </summary>
	public UITexture bgTexture;
	/// <summary>
	/// 이벤트를 보여줄 텍스쳐.
	/// </summary>
	public UITexture eventTexture;

    public GameObject dominionMessengerPrefab;
    public UIWidget dominionMessengerPlace;

   
    //표시할 내용들
    protected List<stDominionLand> mEventList;

	#region 페이즈 처리
	/// <summary>
	/// True only while a click may advance the event: set at once for messenger events, but for
	/// popups only after the scale-up tween finishes.
	/// </summary>
	protected bool mWaitPushUI = false;

	//현재 이벤트
	protected stDominionLand mStrDominionLandEvent = new stDominionLand();
	/// <summary>
	/// Update compares these two names; while they differ it keeps calling ShowEventScene for
	/// mStrDominionLandEvent.
	/// </summary>
	protected string m_sCurrentEventName = string.Empty;
	protected string m_sTargetEventName = string.Empty;
	#endregion
    protected NGUIDominionMessenger cdominionMessenger;

    /// <summary>
    /// Kept so that a click arriving before the 3-second delay ends can detach the automatic
    /// OnClickEvent call.
    /// </summary>
    private UITweener mWaitDelayTween;
    private EventDelegate mWaitDelayEvent;

    #region MonoBehaviour 메서드
	private void Awake()
	{
		// The popup background stays hidden until ShowEventScene shows a popup event.
		NGUITools.SetActive(bgTexture.gameObject, false);
	}

	#endregion

	public void SetInfo(List<stDominionLand> _list, OnEventStart startCallback, OnEventEnd endCallback, OnEventAllEnd allEndCallback)
	{
		// Runs before the list is stored, dropping played-records whose saved time is at or before
		// DataManager.dtNow.
		RefreshEventDate();

		onEventStart = startCallback;
		onEventEnd = endCallback;
		onEventAllEnd = allEndCallback;

		// The list is kept by reference, and NextEvent removes from it, so the caller's list
		// empties as events play.
		mEventList = _list;

		// NextEvent only sets the target name; the event is displayed on the following Update.
		NextEvent();
	}

	/// <summary>
	/// 이벤트 플레이가 필요한 지배권 토지가 있는지.
	/// </summary>
	/// <returns></returns>
	public bool IsExistPlayEvent()
	{
		// Returns true at the first entry with a key that has no played-record; it does not check
		// the "Invasion" key or a missing image, which ShowEventScene also skips.
		bool _ret = false;
		foreach (var oneLand in mEventList)
		{
			if (string.IsNullOrEmpty(oneLand.Event.strKey))
			{
				continue;
			}

			if (IsExistEventData(oneLand))
			{
				continue;
			}

			_ret = true;

			break;
		}

		return _ret;
	}

	private void Update()
	{
		//이벤트 변경 시
		if (!m_sCurrentEventName.Equals(m_sTargetEventName))
		{
			ShowEventScene(mStrDominionLandEvent);
			return;
		}
	}

	public void NextEvent()
	{
		// A null or empty list ends the whole run.
		if (mEventList == null || mEventList.Count <= 0)
		{
			EndEventAll();
			return;
		}

		// Clicks are ignored until the new event has been displayed.
		mWaitPushUI = false;

		//첫번째 이벤트 명
		mStrDominionLandEvent = mEventList[0];
		m_sTargetEventName = MakeEventName(mStrDominionLandEvent);

		//이벤트 제거
		mEventList.RemoveAt(0);
	}

    private void ShowEventScene(stDominionLand p_data)
    {
        // Each skip below calls NextEvent, so the following entry is tried on the next Update.
        if (string.IsNullOrEmpty(p_data.Event.strKey))
        {
            NextEvent();
            return;
        }

        //플레이한 이벤트는 출력 않함
        if (IsExistEventData(p_data))
        {
            NextEvent();
            return;
        }

		// "Invasion" events are skipped without saving a played-record.
		if (p_data.Event.strKey == "Invasion")
		{
			NextEvent();
			return;
		}

		//입장 메시지 이벤트는 메신저로 표시
	    if (p_data.newEventIndex == g_nEnterEventKey)
	    {
			// Messenger events accept a click immediately and are not saved as played here.
			mWaitPushUI = true;


            GameObject dominionMessengerObj = NGUITools.AddChild(dominionMessengerPlace.gameObject, dominionMessengerPrefab.gameObject);
            cdominionMessenger = dominionMessengerObj.GetComponent<NGUIDominionMessenger>();
            cdominionMessenger.SetInfo(p_data, true);


			MainController.soundMgr.PlaySoundInResource("FX/UI/Positive_Event", 1.0f);
	    }
		//기존 이벤머 팝업 
 	    else
		{
            //이벤트 텍스쳐 변경
            var eventImgText = string.Format("UI_Dominion_Event_{0}", p_data.Event.strKey);
            // For example, key "Fire" loads the image "UI_Dominion_Event_Fire".
            eventTexture.mainTexture = MainController.dataMgr.LoadEventImages(eventImgText);

            //이미지 에러
            if (eventTexture.mainTexture == null)
            {
                NextEvent();
                return;
            }

            //용수철 처럼 튕겨저 나오는 연출.
            NGUITools.SetActive(bgTexture.gameObject, true);

            float time = 1f;

            // Each duration-0 Begin snaps the value first, so the fade runs 0 to 1 and the scale
            // grows from (0,0,1) to (1,1,1) over one second.
            TweenAlpha.Begin(eventTexture.gameObject, 0.0f, 0.0f);
            TweenAlpha.Begin(eventTexture.gameObject, time, 1.0f);
    
            TweenScale.Begin(eventTexture.gameObject, 0.0f, new Vector3(0, 0, 1.0f));
            TweenScale tween = TweenScale.Begin(eventTexture.gameObject, time, new Vector3(1.0f, 1.0f, 1.0f));
            tween.method = UITweener.Method.easeInExpo;
            tween.AddOnFinished(OnFinishedScaleUp);

            // The played-record is written when the popup appears, before the server confirms it,
            // so a later IsExistEventData check skips this event even if the confirmation fails.
            SaveEventData(p_data);

            mWaitPushUI = false;

            stDominionEvent eventInfo;
            // The sound is chosen by whether the event type contains "POSITIVE"; if the lookup
            // fails, no sound plays.
            if (DataManager.GetDominionEvent(p_data.Event.strKey, out eventInfo))
            {
                if (eventInfo.strEventType.Contains("POSITIVE"))
                {
                    MainController.soundMgr.PlaySoundInResource("FX/UI/Positive_Event", 1.0f);
                }
                else
                {
                    MainController.soundMgr.PlaySoundInResource("FX/UI/Negative_Event", 1.0f);
                }
            }
	    }
        // Matching the target name stops Update from showing the same event again.
        m_sCurrentEventName = MakeEventName(p_data);

        //Start 처리
        if (onEventStart != null)
        {
            onEventStart(p_data);
        }
    }

    /// <summary>
    /// Opens the click window and schedules OnClickEvent by name after a 3-second delay on the
    /// event texture.
    /// </summary>
    private void OnFinishedScaleUp()
    {
        mWaitPushUI = true;

        //3초 기다림.
        mWaitDelayTween = TweenDelay.Begin(eventTexture.gameObject, 3.0f);
        mWaitDelayEvent = new EventDelegate(this, "OnClickEvent");
        mWaitDelayTween.AddOnFinished(mWaitDelayEvent);
    }

    public void OnClickEvent()
	{
		// Early clicks, before the popup finishes growing, do nothing.
		if (!mWaitPushUI)
		{
			return;
		}

        // Detaches the pending delayed call, so a manual click does not lead to OnClickEvent
        // running a second time.
        if (mWaitDelayTween != null)
        {
            mWaitDelayTween.RemoveOnFinished(mWaitDelayEvent);
            mWaitDelayTween = null;
            mWaitDelayEvent = null;
        }

		NGUITools.SetActive(bgTexture.gameObject, false);

	    // Entry-message events skip the result box.
	    if (mStrDominionLandEvent.newEventIndex == g_nEnterEventKey)
	    {
			OnClickEventOK();
			return;
	    }

		// For example, key "Fire" gives the text key "DominionFire_Result".
		string sEventKey = "Dominion" + mStrDominionLandEvent.Event.strKey + "_Result";

		string sTitle = DataManager.TEXT("Dominion Event");
		string sContents = DataManager.TEXT(sEventKey);

		NGUIMessageBox eventMessageBox = NGUIMessageBox.CreateMessageBox(sTitle, sContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		EventDelegate onOkEvent = new EventDelegate(new EventDelegate.Callback(OnClickEventOK));
		// The same delegate is passed in two of the registration slots, so either of those paths
		// leads to OnClickEventOK.
		eventMessageBox.registerEvent(null, null, onOkEvent, onOkEvent);
	}

	private void OnClickEventOK()
	{
        // Entry-message events end locally with no server call.
        if (mStrDominionLandEvent.newEventIndex == g_nEnterEventKey)
        {
            if (onEventEnd != null)
            {
                onEventEnd(mStrDominionLandEvent);
            }

            NextEvent();
        }
        else
        {
            // The wait screen stays up until ConfirmDominionEventCallback ends it.
            NGUIWaitScreen.Begin(true);
            MainController.dataMgr.SCV_ConfirmDominionEvent(mStrDominionLandEvent.nLandIndex, mStrDominionLandEvent.Event.strKey, ConfirmDominionEventCallback);
        }
    }


    private void ConfirmDominionEventCallback(WWWProxy _res)
	{
		NGUIWaitScreen.End();

		// On an error or an unfinished response, it returns without firing onEventEnd or
		// advancing, so the queue stays on this event.
		if (_res.error != null)
		{
			DataManager.DebugLog("<color=red>ConfirmDominionEventCallback : Server Error</color>");
			return;
		}

		if (!_res.isDone)
		{
			return;
		}

		DataManager.DebugLog(string.Concat("ConfirmDominionEventCallback : ", _res.text));

        JSONNode node = JSON.Parse(_res.text);

		int nValue = int.Parse(node["result"]);
		DataManager.DebugLog(string.Concat("nValue : ", nValue));

		E_ERROR_TYPE eResultCode = (E_ERROR_TYPE)nValue;

		//에러처리
		if (eResultCode != E_ERROR_TYPE.SUCCESS)
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(eResultCode);

			return;
		}
		
		// This path is followed only when the result code is SUCCESS.
		if (onEventEnd != null)
		{
			onEventEnd(mStrDominionLandEvent);
		}
       
        // The queue advances before the follow-up requests below; their callbacks do not touch the
        // queue.
        NextEvent();


        // 버프 업데이트 필요한 이벤트일 경우 
        if (node["eventKey"].ToString() == "\"Conscription\"")
        {
            NGUIWaitScreen.Begin(true);
            MainController.dataMgr.SCV_UpdateGuardianBuff(UpdateGuardianBuffCallback);   
        }
        else if (node["eventKey"].ToString() == "\"Fire\"")
        {
            NGUIWaitScreen.Begin(true);
            MainController.dataMgr.SCV_UpdateGuardianBuff(UpdateGuardianBuffCallback);   
        }
        else if (node["eventKey"].ToString() == "\"Instruction\"")
        {
            NGUIWaitScreen.Begin(true);
            MainController.dataMgr.SCV_ReqDominionList(DominionListCallback);
        }
        else if (node["eventKey"].ToString() == "\"Invention\"")
        {
            NGUIWaitScreen.Begin(true);
            MainController.dataMgr.SCV_ReqDominionList(DominionListCallback);
        }
	}

	private void EndEventAll()
	{
		// Clearing both names keeps Update idle until SetInfo runs again.
		m_sCurrentEventName = string.Empty;
		m_sTargetEventName = string.Empty;

		mStrDominionLandEvent = new stDominionLand();

		if (onEventAllEnd != null)
		{
			onEventAllEnd();
		}
	}

	public static string MakeEventName(stDominionLand _info)
	{
		// For example, _id 7 with key "Fire" gives "DominionLandEvent_7_Fire_" followed by the
		// nextEventTime text; the prefix is what RefreshEventDate searches for.
		return "DominionLandEvent_" + _info._id + "_" + _info.Event.strKey + "_" + _info.Event.nextEventTime;
	}


	/// <summary>
	/// 이벤트 플레이하였는지 체크
	/// </summary>
	/// <param name="_info"></param>
	/// <returns></returns>
	public static bool IsExistEventData(stDominionLand _info)
	{
		// An event counts as played only when a stored value exists under its name and parses as a
		// date.
		if (string.IsNullOrEmpty(_info.Event.strKey))
		{
			return false;
		}
		var sEventKey = MakeEventName(_info);
		
		var sValue = DataManager._PreferenceDominion.GetString(sEventKey);

		if (string.Equals(sValue, string.Empty))
		{
			return false;
		}

		System.DateTime oldDate;
		if (!System.DateTime.TryParse(sValue, out oldDate))
		{
			return false;
		}

		return true;
	}

	public static void SaveEventData(stDominionLand _info)
	{
		if (string.IsNullOrEmpty(_info.Event.strKey))
		{
			return;
		}
		var sEventKey = MakeEventName(_info);
		var sGentTime = _info.Event.nextEventTime;

		// Stores the event's next time as local-time text, which RefreshEventDate later compares
		// against the current time.
		DataManager._PreferenceDominion.SetString(sEventKey, sGentTime.ToLocalTime().ToString());

		DataManager.DebugLog(DataManager._PreferenceDominion.Log());
	}

	private void RefreshEventDate()
	{
		var remove_keys = new List<string>();
		// Entries whose value does not parse as a date are left in place.
		var all_keys = DataManager._PreferenceDominion.GetContainsKeyList("DominionLandEvent_");

		foreach (var oneKey in all_keys)
		{
			System.DateTime oldDate;
            if (!System.DateTime.TryParse(oneKey.Value.Value, out oldDate))
			{
				continue;
			}

			//이벤트 시간보다 시청한 시간이 더 크거나 같은 경우
			if (oldDate.ToLocalTime() <= DataManager.dtNow.ToLocalTime())
			{
				remove_keys.Add(oneKey.Key);
			}
		}

		foreach (var oneKey in remove_keys)
		{
			DataManager._PreferenceDominion.RemoveKey(oneKey);
		}

		DataManager.DebugLog(DataManager._PreferenceDominion.Log());
	}

    /// <summary>
    /// Destroys the messenger before continuing; for entry-message events OnClickEvent then goes
    /// straight to OnClickEventOK.
    /// </summary>
    private void OnClickDominionMessengerConfirm()
    {
        if (cdominionMessenger != null)
        {
            NGUITools.DestroyImmediate(cdominionMessenger.gameObject);
            cdominionMessenger = null;
        }
        OnClickEvent();
    }
    private void UpdateGuardianBuffCallback(WWWProxy _res)
    {
        NGUIWaitScreen.End();

        if (_res.error != null)
        {
            DataManager.DebugLog("<color=red>UpdateGuardianBuffCallback : Cannot Connect to Server</color>");
            return;
        }

        if (!_res.isDone)
        {
            return;
        }

        DataManager.DebugLog(string.Concat("UpdateGuardianBuffCallback : ", _res.text));

        JSONNode node = JSON.Parse(_res.text);

        int nValue = int.Parse(node["result"]);
        DataManager.DebugLog(string.Concat("nValue : ", nValue));

        E_ERROR_TYPE eResultCode = (E_ERROR_TYPE)nValue;

        //에러처리
        if (eResultCode != E_ERROR_TYPE.SUCCESS)
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError(eResultCode);

            return;
        }

        // Rebuilds the account buff list from the response only when "accountBuff" is present.
        if (node["accountBuff"] != null)
        {
            var jsonBuffArray = (JSONArray)node["accountBuff"];

            Dictionary< string,stAccountBuff > Buffs = new Dictionary<string,stAccountBuff>();

            DataManager.DebugLog(string.Concat("BEFORE jsonBuffArray.Count : ", jsonBuffArray.Count));

            for (int i = 0; i < jsonBuffArray.Count; i++)
            {
                JSONNode oneNode = jsonBuffArray[i];

                if (oneNode == null || oneNode.Value == "null")
                {
                    continue;
                }

                stAccountBuff oneBuff = new stAccountBuff();

                // nIndex is the position in the array, so entries skipped as null still count
                // toward later indices.
                oneBuff.nIndex = i;
                
                oneBuff.EffectValue     = oneNode["efValue"];
                oneBuff.ExpireTime     = oneNode["expireTime"].AsDateTime;
                oneBuff.OverlapType     = oneNode["overlapType"];
                oneBuff.OverlapRank            = oneNode["overlapRank"];
                oneBuff.strBuffType    = oneNode["efType"];

                // A negative result means the buff has not expired yet; only such buffs are kept.
                int dtCompareResult = System.DateTime.Compare(DataManager.dtNow, oneBuff.ExpireTime);

                // Only the first unexpired buff of each type is kept, so a second "attack" entry
                // would be dropped.
                if( dtCompareResult < 0 && !Buffs.ContainsKey(oneBuff.strBuffType) )
                {
                    Buffs.Add(oneBuff.strBuffType, oneBuff);
                } 
            }

            // The user's buff list is replaced wholesale by the filtered buffs.
            DataManager._UserInfo.userBuffList.Clear();
            foreach (var one in Buffs.Values)
            {
                DataManager._UserInfo.userBuffList.Add(one);
            }

        }

    }

    private void DominionListCallback( WWWProxy _res)
    {
        NGUIWaitScreen.End();

        if (_res.error != null)
        {
            DataManager.DebugLog("<color=red>DominionListCallback : Cannot Connect to Server</color>");
            return;
        }

        if (!_res.isDone)
        {
            return;
        }

        DataManager.DebugLog(string.Concat("DominionListCallback : ", _res.text));

        JSONNode node = JSON.Parse(_res.text);

        int nValue = int.Parse(node["result"]);
        DataManager.DebugLog(string.Concat("nValue : ", nValue));

        E_ERROR_TYPE eResultCode = (E_ERROR_TYPE)nValue;

        //에러처리
        if (eResultCode != E_ERROR_TYPE.SUCCESS)
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError(eResultCode);

            return;
        }

        // Passes the capital node and the lands array to the data manager on success.
        MainController.dataMgr.AddDominionList(node["capital"], (JSONArray)node["lands"]);

    }
}
