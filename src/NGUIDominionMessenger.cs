/*
 * Shows a dominion message in a typewriter style, then offers a confirm button. The message text
 * is set by either SetDialogInfo or SetInfo. Update reveals it one step at a time. A click on the
 * screen shows the full text at once. Once the whole text is shown, the confirm button appears,
 * unless the message is dialog-only. For a final message, confirm first reports to the server and
 * updates the stored land. Otherwise it tells the parent right away.
 */
using UnityEngine;

public class NGUIDominionMessenger : MonoBehaviour
{
    public UILabel textLabel;
    public UIButton confirmButton;

    /// <summary>
    /// Time gathered since the last reveal step.
    /// </summary>
    protected float m_fTime;
    protected stDominionLand   m_stLand;
    protected stDominionLandData m_stLandData;
    protected bool m_bFinalMessage;
    /// <summary>
    /// Set only by SetDialogInfo; it keeps the confirm button hidden after the text is fully shown.
    /// </summary>
    protected bool m_bOnlyMessage;
    protected string m_strMessage = string.Empty;
    protected string m_strShowMessage = string.Empty;

    #region [b][Flow Control Unity/C#][/b]
    void Awake() 
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    public void SetDialogInfo( string a_strMessage )
    {
        // m_stLand stays unset on this path, so confirm is never offered for it.
        this.m_bOnlyMessage = true;
        this.m_strMessage = a_strMessage;

        NGUITools.SetActive(confirmButton.gameObject, false);
    }

    public void SetInfo( stDominionLand a_stLand, bool a_bFinalMessage )
    {
        NGUITools.SetActive(confirmButton.gameObject, false);
        m_stLand = a_stLand;
        m_bFinalMessage = a_bFinalMessage;

        // A final message builds its text key from the land type plus "Reverse". Otherwise the
        // land data is loaded and the message is chosen by the land's newEventIndex.
        if( a_bFinalMessage ) {
            this.m_strMessage = DataManager.TEXT("Dominion" + m_stLand.m_stLandData.m_nLandType + "Reverse");
        }
        else {
            DataManager.GetDominionLandData(a_stLand.nLandIndex, out m_stLandData);
            this.m_strMessage = DataManager.TEXT("Dominion" + m_stLandData.messages[m_stLand.newEventIndex]);
        }
    }

    void Update()
    {
        // Unscaled time keeps the reveal running while the game's time scale is 0.
        m_fTime += Time.unscaledDeltaTime;
        // Reveals at most one step each 1/60 s.
        if( m_strMessage != m_strShowMessage && m_fTime > 0.0166666675f)
        {
            m_fTime = 0.0f;
            int nShow = m_strShowMessage.Length + 1;
            // A bracketed tag is revealed whole. With "Hi [b]x" and "Hi " shown, index 3 is '[',
            // the ']' is found at 5, and "Hi [b]" becomes visible.
            if( m_strMessage[nShow-1] == '[' )
            {
                int nEndBracketIndex = m_strMessage.IndexOf(']', nShow-1);
                if( nEndBracketIndex > 0 )
                {
                    nShow = nEndBracketIndex + 1;
                }
            }

            m_strShowMessage = m_strMessage.Substring(0, nShow);
            textLabel.text = m_strShowMessage;

            CheckDialogCompleted();
        }
    }

    void CheckDialogCompleted()
    {
        if( m_strMessage == m_strShowMessage )
        {
            if( this.m_bOnlyMessage ) {
                NGUITools.SetActive(confirmButton.gameObject, false);
            }
            else {
                NGUITools.SetActive(confirmButton.gameObject, true);
            }
        }
    }

    public void OnClickEventScreen( GameObject goClicked )
    {
        // A click during the reveal shows the full text at once.
        if( m_strMessage != m_strShowMessage ) {
            m_strShowMessage = m_strMessage;
            textLabel.text = m_strMessage;
        }

        CheckDialogCompleted();
    }

    public void OnClickConfirm( GameObject goClicked )
    {
        // A final message sends the land event type to the server and waits for the reply; any
        // other message notifies the parent at once.
        if( m_bFinalMessage ) {

            NGUIWaitScreen.Begin( true );
            MainController.dataMgr.SCV_ConfirmNoLandEvent( this.m_stLand.m_nEventType, ConfirmNoLandEventCallback );

        } else {
            SendMessageUpwards( "OnClickDominionMessengerConfirm");
        }
    }

    void ConfirmNoLandEventCallback( WWWProxy wwwProc )
    {
        NGUIWaitScreen.End();
        if(wwwProc.error != null)
        {
            Debug.Log("<color=red>ConfirmNoLandEventCallback : Cannot Connect to Server</color>");
        }
        else if(wwwProc.isDone)
        {
            Debug.Log("ConfirmNoLandEventCallback : " + wwwProc.www.text);

            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(wwwProc.www.text);

            int nResult = int.Parse(root["result"]);

            Debug.Log( "nValue : " + nResult);

            E_ERROR_TYPE eErrorType = (E_ERROR_TYPE)nResult;

            if (eErrorType == E_ERROR_TYPE.SUCCESS)
            {
                SimpleJSON.JSONNode data = root["data"];
                // The stored land is replaced only when the reply carries data, but the parent is
                // notified on every success.
                if( data != null )
                {
                    stDominionLand stLand;
                    stLand = new stDominionLand();
                    stLand.ParseSCV(data);

                    DataManager.SetDominionLand(stLand);
                }

                SendMessageUpwards( "OnClickDominionMessengerConfirm");
            }
            else {
                NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorType);
            }
        }
    }

}
