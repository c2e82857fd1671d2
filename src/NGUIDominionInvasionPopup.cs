/*
 * Popup that offers five invading forces and starts an invasion battle. A click is matched to a
 * force by the button GameObject's name, then passes several checks in order: adjutant slot limit
 * (skipped during a tutorial), adjutant item slot limit, wounded adjutants, and an invasion
 * already running. If adjutants are wounded, the player can heal them through a chain that sends
 * one cure request at a time, and after the last cure the same confirmation box appears.
 * Confirming calls InvasionForce, which maps the choice to an area UID and requests the battle. On
 * success the callback hands the episode, land and event type to the dominion scene.
 */
using UnityEngine;

public class NGUIDominionInvasionPopup : TKPopup
{
    /// <summary>
    /// Each value is both an array index and a button name. OnClickInvasion compares the clicked
    /// object's name with ToString(), so a button must be named exactly like "ButtonInvasion_03".
    /// MAX (5) sizes the label and portrait arrays.
    /// </summary>
    public enum EInvasionButtonType
    {
        NONE = -1,
        ButtonInvasion_01 = 0,
        ButtonInvasion_02,
        ButtonInvasion_03,
        ButtonInvasion_04,
        ButtonInvasion_05,
        MAX
    }

    private const int MAX_INVASION_BUTTON = 4;


    /// <summary>
    /// Set by OnClickInvasion and read later by InvasionForce, so the chosen force survives the
    /// asynchronous confirmation box and the heal chain.
    /// </summary>
    private EInvasionButtonType m_eInvasionType = EInvasionButtonType.NONE;

    public UILabel[] m_LabelForceName = new UILabel[(int)EInvasionButtonType.MAX];
    public UITexture[] m_TextureForcePortrait = new UITexture[(int)EInvasionButtonType.MAX];

    protected stAdjutant m_curHealAdjutant;
    /// <summary>
    /// Queue of wounded (owner, adjutant) pairs. CheckProcessInvasion refills it, and
    /// OnClickHealingWhenLooting removes entries from the front, one per cure request.
    /// </summary>
    protected System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<stCharacter, stAdjutant>> m_listWoundAdjutant = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<stCharacter, stAdjutant>>();

    /// <summary>
    /// Kept in a field so the retry lambda and OnCancelDelay_HttpTimeOut_free5 can resend the
    /// request for the same area.
    /// </summary>
    private string _AreaUID = string.Empty;
    private string _szForceName = string.Empty;

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        InitButtonInit();
    }

    protected override void Start()
    {
        // Start runs after Awake, so clearing the force name here leaves the labels set in
        // InitButtonInit unchanged.
        _szForceName = string.Empty;
    }

    private void Destroy()
    {
    }

    void InitButtonInit()
    {
        for (int i = 0; i < (int)EInvasionButtonType.MAX; ++i)
        {
            // A slot is filled only when both its label and its portrait are assigned; if either
            // is missing, the whole slot is skipped.
            if (m_LabelForceName[i] == null || m_TextureForcePortrait[i] == null)
                continue;

            if (i == (int)EInvasionButtonType.ButtonInvasion_01)
            {
                m_LabelForceName[i].text = DataManager.TEXT("InvasionPopup_Invasion01ForceName");
                SetInvasionPortrait(m_TextureForcePortrait[i], "Wonso");
            }
			else if (i == (int)EInvasionButtonType.ButtonInvasion_02)
			{
				m_LabelForceName[i].text = DataManager.TEXT("InvasionPopup_Invasion02ForceName");
				SetInvasionPortrait(m_TextureForcePortrait[i], "Dongtak");
			}
			else if (i == (int)EInvasionButtonType.ButtonInvasion_03)
			{
				m_LabelForceName[i].text = DataManager.TEXT("InvasionPopup_Invasion03ForceName");
				SetInvasionPortrait(m_TextureForcePortrait[i], "Maenghoek");
			}
			else if (i == (int)EInvasionButtonType.ButtonInvasion_04)
			{
				m_LabelForceName[i].text = DataManager.TEXT("InvasionPopup_Invasion04ForceName");
				SetInvasionPortrait(m_TextureForcePortrait[i], "Gonammu");
			}
			else if (i == (int)EInvasionButtonType.ButtonInvasion_05)
			{
				m_LabelForceName[i].text = DataManager.TEXT("InvasionPopup_Invasion05ForceName");
				SetInvasionPortrait(m_TextureForcePortrait[i], "Dokbalsugineung");
			}
        }
    }

    public void OnClickInvasion(GameObject evt)
    {
        // Reset first, so a click on an object whose name matches no button returns below without
        // reusing an earlier choice.
        m_eInvasionType = EInvasionButtonType.NONE;       

		if (evt.name.Equals(EInvasionButtonType.ButtonInvasion_01.ToString()))
		{
            DataManager.DebugLog("--click ButtonInvasion01");
			_szForceName = DataManager.TEXT("InvasionPopup_Invasion01ForceName");
            m_eInvasionType = EInvasionButtonType.ButtonInvasion_01;
		}
		else if (evt.name.Equals(EInvasionButtonType.ButtonInvasion_02.ToString()))
		{
            DataManager.DebugLog("--click ButtonInvasion02");
			_szForceName = DataManager.TEXT("InvasionPopup_Invasion02ForceName");
            m_eInvasionType = EInvasionButtonType.ButtonInvasion_02;
		}
		else if (evt.name.Equals(EInvasionButtonType.ButtonInvasion_03.ToString()))
		{
            DataManager.DebugLog("--click ButtonInvasion03");
			_szForceName = DataManager.TEXT("InvasionPopup_Invasion03ForceName");
            m_eInvasionType = EInvasionButtonType.ButtonInvasion_03;
		}
		else if (evt.name.Equals(EInvasionButtonType.ButtonInvasion_04.ToString()))
		{
            DataManager.DebugLog("--click ButtonInvasion04");
			_szForceName = DataManager.TEXT("InvasionPopup_Invasion04ForceName");
            m_eInvasionType = EInvasionButtonType.ButtonInvasion_04;
		}
		else if (evt.name.Equals(EInvasionButtonType.ButtonInvasion_05.ToString()))
		{
            DataManager.DebugLog("--click ButtonInvasion05");
			_szForceName = DataManager.TEXT("InvasionPopup_Invasion05ForceName");
            m_eInvasionType = EInvasionButtonType.ButtonInvasion_05;
		}

		if (m_eInvasionType == EInvasionButtonType.NONE)
			return;

        NGUIMessageBox msgBox = null;

        // The tutorial skips only the adjutant count check; the item slot check below applies in
        // every case.
        bool bIsTutorial = TutorialUIManager.Instance.IsTutorial();
        if (!bIsTutorial && DataManager.instance.nAdjutantMaxCount <= DataManager.instance.dicAdjutant.Count)
        {
            string bodyText = DataManager.TEXT("Notice_title");
            string contentsText = DataManager.TEXT("StartInvasion_FullAdjutantSlot");
            msgBox = NGUIMessageBox.CreateMessageBox(bodyText, contentsText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            return;
        }        

        if (DataManager.instance.nAdjutantItemMaxCount <= DataManager.instance.dicAdjutantItem.Count)
        {
            string bodyText = DataManager.TEXT("Notice_title");
            string contentsText = DataManager.TEXT("StartInvasion_FullAdjutantItemSlot");
            msgBox = NGUIMessageBox.CreateMessageBox(bodyText, contentsText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            return;            
        }

        // A false result also covers the case where the healing box was shown; the confirmation
        // then comes from CureAdjutantCallback after the last cure.
        if (CheckProcessInvasion() == false)
            return;
        
        if( InvasionManager.Instance.IsInvasion())
        {            
            string bodyText = DataManager.TEXT("Notice_title");
            string contentsText = DataManager.TEXT("Already Underattacked");
            msgBox = NGUIMessageBox.CreateMessageBox(bodyText, contentsText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            return;
        }
        else
        {
            string str = string.Format(DataManager.TEXT("InvasionPopup_WarningMessage"), _szForceName);
            msgBox = NGUIMessageBox.CreateMessageBox(string.Format(DataManager.TEXT("InvasionPopup_MessageCaption")), str, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
            // Choosing Yes runs InvasionForce on this component, which is the only place the
            // battle request is first sent.
            msgBox.registerEvent(new EventDelegate(this, "InvasionForce"));
        }
    }

	public void InvasionForce() // Involved with SendMessage Function Used. do not change a method name
	{
		// With NONE, or with any value outside the five cases (the default branch), no request is
		// sent.
		if (m_eInvasionType == EInvasionButtonType.NONE)
			return;
		
        _AreaUID = string.Empty;

        switch (m_eInvasionType)
        {
        case EInvasionButtonType.ButtonInvasion_01:
            _AreaUID = "Invasion_Wonso01";
                break;
        case EInvasionButtonType.ButtonInvasion_02:
            _AreaUID = "Invasion_Dongtak01";
                break;
        case EInvasionButtonType.ButtonInvasion_03:
            _AreaUID = "Invasion_Namman01";
                break;
        case EInvasionButtonType.ButtonInvasion_04:
            _AreaUID = "Invasion_Goguryeo01";
                break;
        case EInvasionButtonType.ButtonInvasion_05:
            _AreaUID = "Invasion_Seonbi01";
                break;
        default:
            return;
        }

        // The wait screen covers the request. RequestStartInvasionBattleCallback ends it before
        // handling any response.
        NGUIWaitScreen.Begin(true);


        // The second argument is 1 on this call and on every resend in this class.
        MainController.dataMgr.SCV_StartInvasionBattle(_AreaUID, 1, RequestStartInvasionBattleCallback);
    }

    void SetInvasionPortrait(UITexture target, string faceAlpha)
    {
        if (target == null)
            return;

        stFaceAlpha FaceAlpha;
        // Takes a force key instead of a character ID and builds the portrait the same way SetInfo
        // does in the hero slot: a per-target material copy with face, mask and alpha index.
        DataManager.GetFaceAlphaData(faceAlpha, out FaceAlpha);

        Material mt = new Material(target.material);
        mt.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(FaceAlpha.m_strFaceImage));
        mt.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(FaceAlpha.m_strAlphaImage));
        mt.SetFloat("_AlphaIndex", FaceAlpha.m_nAlphaIndex);
        target.material = mt;
    }

    bool CheckProcessInvasion()
    {
        m_listWoundAdjutant.Clear();

        // Scans every character but looks only at the first two entries of Adjutant, so a non-null
        // Adjutant must have at least two entries.
        for (int i = 0; i < DataManager.instance.CharacterList.Count; i++)
        {
            stCharacter stChar = (stCharacter)DataManager.instance.CharacterList[i];

            if (stChar.Adjutant != null)
            {
                for (int j = 0; j < 2; ++j)
                {
                    stAdjutant stAdjut;
                    if (DataManager.GetAdjutant(stChar.Adjutant[j], out stAdjut))
                    {
                        if (stAdjut.IsWound())
                        {
                            m_listWoundAdjutant.Add(new System.Collections.Generic.KeyValuePair<stCharacter, stAdjutant>(stChar, stAdjut));
                        }
                    }
                }
            }
        }

        // With no wounded adjutants the invasion may go ahead.
        if (m_listWoundAdjutant.Count == 0)
            return true;

		string strTitle = DataManager.TEXT("Invasion");
        string strMessage = string.Empty;

        foreach (System.Collections.Generic.KeyValuePair<stCharacter, stAdjutant> kvc in m_listWoundAdjutant)
        {
            string characterName = DataManager.TEXT(kvc.Key.strKey);

            stAdjutantData AdjutantData;
            // An entry with no adjutant data is left out of the message but stays in the list, so
            // it is still cured.
            if (DataManager.GetAdjutantData(kvc.Value.strDefaultKey, out AdjutantData) == false)
                continue;

            string woundAdjutantName = DataManager.TEXT(AdjutantData.name);
            strMessage += string.Format(DataManager.TEXT("{0}'s Adjutant {1}"), characterName, woundAdjutantName);
            strMessage += "\n";
        }
        strMessage += "\n";

		strMessage += DataManager.TEXT("You can't do Invasion because the adjutant is in injury.");

        // Yes ("Healing") starts the cure chain. No just closes the box; the list keeps its
        // entries until the next CheckProcessInvasion clears it.
        NGUIMessageBox msgbox = NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
        msgbox._ButtonYesText = DataManager.TEXT("Healing");
        msgbox._ButtonNoText = DataManager.TEXT("Close");
        msgbox.registerEvent(new EventDelegate(OnClickHealingWhenLooting));

        return false;
    }

    /// <summary>
    /// Takes the front entry and sends a single cure request; its callback calls this method again.
    /// For example, with two wounded adjutants: cure the first, cure the second, then show the
    /// invasion confirmation.
    /// </summary>
    public void OnClickHealingWhenLooting()
    {
        if(0 < m_listWoundAdjutant.Count)
        {
            m_curHealAdjutant = m_listWoundAdjutant[0].Value;
            m_listWoundAdjutant.RemoveAt(0);

            NGUIWaitScreen.Begin(true);
            MainController.dataMgr.SCV_CureAdjutant(m_curHealAdjutant.strID, CureAdjutantCallback);
        }
        else
        {
            // With an empty list, ends the wait screen and clears the heal state.
            NGUIWaitScreen.End();

            m_listWoundAdjutant.Clear();
            m_curHealAdjutant = default(stAdjutant);
        }
    }
    
    public void CureAdjutantCallback(WWWProxy wp)
    {
        // A connection error stops the chain: the remaining entries are dropped and no retry is
        // offered.
        if (wp.error != null)
        {
            NGUIWaitScreen.End();
            m_listWoundAdjutant.Clear();
            m_curHealAdjutant = default(stAdjutant);

            DataManager.DebugLog("<color=red>CureAdjutantCallback : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("CureAdjutantCallback : " + wp.text);

            SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(wp.text);

            int nValue = int.Parse(N["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            // The numeric "result" field is cast to E_ERROR_TYPE, and only SUCCESS goes on to
            // apply the cure.
            E_ERROR_TYPE errorCode = (E_ERROR_TYPE)nValue;

            if (errorCode == E_ERROR_TYPE.SUCCESS)
            {
                SimpleJSON.JSONArray J0 = (SimpleJSON.JSONArray)(N["data"]);
                // Only the first element of "data" is read. Its optional minusMoney is subtracted
                // from the local cash, and the top bar is refreshed if it exists.
                SimpleJSON.JSONNode J1 = J0[0];
                if (J1 != null)
                {
                    int minusedMoney = 0;

                    if (J1["minusMoney"] != null)
                    {
                        minusedMoney = (int)J1["minusMoney"].AsInt;
                        DataManager.instance.nCash -= minusedMoney;

                        if(NGUITopContainer.ms_cInstance != null)
                        {
                            NGUITopContainer.ms_cInstance.Refresh();
                        }
                    }

                    // Updates the local copy of the healed adjutant (no remaining time, timeEnable
                    // at MinValue) and writes it back with SetAdjutant.
                    if (!string.IsNullOrEmpty(m_curHealAdjutant.strID))
                    {
                        m_curHealAdjutant.leftProcessTime = 0;
                        m_curHealAdjutant.timeEnable = System.DateTime.MinValue;
                        DataManager.SetAdjutant(m_curHealAdjutant.strID, m_curHealAdjutant);
                    }

                    // Continues with the next wounded adjutant; the wait screen stays up between
                    // requests.
                    if (0 < m_listWoundAdjutant.Count)
                    {
                        OnClickHealingWhenLooting();
                    }
                    else
                    {
                        NGUIWaitScreen.End();

                        // After the last cure, shows the same confirmation as OnClickInvasion,
                        // using the force name stored at click time.
                        string str = string.Format(DataManager.TEXT("InvasionPopup_WarningMessage"), _szForceName);
                        NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(string.Format(DataManager.TEXT("InvasionPopup_MessageCaption")), str, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
                        msgBox.registerEvent(new EventDelegate(this, "InvasionForce"));
                    }
                }
            }
            else
            {
                NGUIWaitScreen.End();
                m_listWoundAdjutant.Clear();
                m_curHealAdjutant = default(stAdjutant);

                NGUIMessageBox.CreateMessageBoxForNetworkError(errorCode);
            }
        }
    }        

    void RequestStartInvasionBattleCallback(WWWProxy wp)
    {        
        // Ends the wait screen on every response. The retry lambda resends without starting it
        // again.
        NGUIWaitScreen.End();

        if (wp.error != null)
        {
            DataManager.DebugLog("<color=red>RequestStartInvasionBattleCallback : Cannot Connect to Server</color>");

            RetryConnectMessageBox(new EventDelegate(() =>
            {                
                MainController.dataMgr.SCV_StartInvasionBattle(_AreaUID, 1, RequestStartInvasionBattleCallback);
            }));
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("RequestStartInvasionBattleCallback : " + wp.text);

            SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(wp.text);

            int nValue = int.Parse(N["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE errorCode = (E_ERROR_TYPE)nValue;

            if( errorCode == E_ERROR_TYPE.SUCCESS )
            {
               SimpleJSON.JSONNode J = N["data"];
               if(J!=null)
               {
                   string landUid = J["landUID"].Value;
                   int nEpisode = J["episode"].AsInt;
                   int nInvasionType = J["invasionEvent"].AsInt;

                   // The battle starts only if the current scene is a SelectDominionScene3D;
                   // otherwise a successful response changes nothing here.
                   SelectDominionScene3D dominionScene = MainController.Instance.uiCurrentScene as SelectDominionScene3D;
                   if (dominionScene != null)
                       dominionScene.StartBarbarianInvasion(nEpisode, landUid, nInvasionType);
               }               
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(errorCode);
            }
        }
    }

    /// <summary>
    /// Confirm-only box with its close button disabled, so OK, which runs evtOK, is the only way
    /// out. The wait time is set to 60000 ms, that is 60 seconds.
    /// </summary>
    void RetryConnectMessageBox(EventDelegate evtOK)
    {
        string title = DataManager.TEXT("Error");
        string body = DataManager.TEXT("Disconnect server. retry connect.");
        NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(title, body, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
        msgBox.EnableCloseButton(false);
        msgBox.waitTimeByMilliseconds = 60000;
        msgBox.registerEvent(null, null, evtOK);
    }

    /// <summary>
    /// Resends the start request for the stored _AreaUID with the same callback.
    /// </summary>
    void OnCancelDelay_HttpTimeOut_free5()
    {
        MainController.dataMgr.SCV_StartInvasionBattle(_AreaUID, 1, RequestStartInvasionBattleCallback);
    }
}
