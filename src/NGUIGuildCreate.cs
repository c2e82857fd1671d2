/*
 * Runs the guild creation popup: a scrollable list of flags from tkGuildFlagDB, a preview of the
 * chosen flag, and a name field. Clicking a flag item calls onChangeFlag, which records that
 * flag's data_number as the selection. onCreateGuild checks the selection and the name, then sends
 * the create request. On success, the reply replaces DataManager.tkPlayerGuildInfo, the popup
 * closes, and the guild scene switches to its own-guild view.
 */
using UnityEngine;
using System;
using SimpleJSON;
using System.Collections.Generic;

public class NGUIGuildCreate : TKPopup
{
    [System.Serializable]
    public class NGUIWidget
    {
        public AdvenceListContent flagScrollView;
        public UITexture flagTexture;
        public UILabel guildNameLabel;
        public UILabel guildCreateTermLabel;
    }

    public NGUIWidget uiWidget;
    public GuildScene guildScene;
    /// <summary>
    /// Alias of guildScene.
    /// </summary>
    public GuildScene m_Scene { get { return guildScene; } set { guildScene = value; } }
    /// <summary>
    /// The selected flag's data_number; -1 means no flag has been chosen yet.
    /// </summary>
    int mSelectedFlagIdx;

    #region MonoBehaviour functions...

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        SetFlagData();

        // Set after SetFlagData, so the popup opens with no flag selected.
        mSelectedFlagIdx = -1;

        if (uiWidget.guildCreateTermLabel != null)
        {
            // Fills the notice with the creation level limit taken from the Guild ETC table.
            uiWidget.guildCreateTermLabel.text = string.Format(DataManager.TEXT("Create_Guild_Notice2"),DataManager.GetETC("Guild","Guild_Creation_LevelLimit"));
        }
    }
    
    void SetFlagData()
    {        
        List<System.Object> list = new List<System.Object>();
        foreach (stGuildFlag flag in DataManager.tkGuildFlagDB.Values)
        {
            NGUIGuildCreateData data = new NGUIGuildCreateData();
            data.data = flag;
            // Every list item carries onChangeFlag, so a click on any flag reports back to this
            // popup.
            data.OnClickFlagCallback = new NGUIGuildCreateData.OnClickFlag(onChangeFlag);
            list.Add(data);
        }
        uiWidget.flagScrollView.setData(list);
    }

    public void onChangeFlag(NGUIGuildCreateData data)
    {
        if (data == null)
        {
            return;
        }
        
        // Keeps the record's data_number, which becomes the emblem id sent with the create
        // request.
        mSelectedFlagIdx = data.data.data_number;
        if (MainController.Instance != null)
        {
            uiWidget.flagTexture.mainTexture = MainController.dataMgr.LoadGuildImages(data.data.field_list);
        }
    }

    public void onCreateGuild()
    {
        string guildName = string.Empty;

        if (uiWidget.guildNameLabel != null)
        {
            guildName = uiWidget.guildNameLabel.text;
        }

        // Checks run in this order: flag, empty name, allowed characters and slang. The first
        // failure shows its message and stops.
        if (0 > mSelectedFlagIdx)
        {
            NGUIMessageBox.CreateMessageBox( string.Empty, DataManager.TEXT("Guild_Error_PopUp3"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
            return;
        }
        
        if (guildName.Length == 0)
        {
            NGUIMessageBox.CreateMessageBox( string.Empty, DataManager.TEXT("Guild_Input_Search"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
            return;
        }
        
        // 유효성체크
        if (!IsValidNickname(guildName))
        {
            NGUIMessageBox.CreateMessageBox(string.Empty, DataManager.TEXT("Guild_Error_PopUp1"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            return;
        }
        
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_CreateGuild(guildName,mSelectedFlagIdx, RequestCreateGuildCallback);       
    }
    
    /// <summary>
    /// Rejects names that are null or empty, names with a character outside the Korean, Chinese,
    /// English and numeric checks, and names that NGUIGameUtils.IsSlangWord flags.
    /// </summary>
    bool IsValidNickname(string nickname)
    {
        if (string.IsNullOrEmpty(nickname))
        {
            return false;
        }
        
        if (IsInvalidWord(nickname))
        {
            return false;
        }
        
        if (NGUIGameUtils.IsSlangWord(nickname))
        {
            return false;
        }
        
        return true;
    }

    bool IsInvalidWord(string strBuffer)
    {
        bool bRet = false;
        
        // Returns true at the first character that none of the four checks accept; an empty string
        // returns false.
        for (int i=0; i<strBuffer.Length; ++i)
        {
            if (!DataManager.IsKorean(strBuffer[i]) && 
                !DataManager.IsChinese(strBuffer[i]) && 
                !DataManager.IsEnglish(strBuffer[i]) &&
                !DataManager.IsNumeric(strBuffer[i]))
            {
                bRet = true;
                break;
            }
        }
        
        return bRet;
    }
    
    private void RequestCreateGuildCallback(WWWProxy kProxy)
    {
        NGUIWaitScreen.End();
        
        if (kProxy.www.error != null)
        {
            DataManager.DebugLog("<color=red>RequestCreateGuildCallback : Cannot Connect to Server</color>");
        }
        else if (kProxy.isDone == true)
        {
            DataManager.DebugLog("RequestCreateGuildCallback : " + kProxy.www.text);
            
            JSONNode kRoot = JSON.Parse(kProxy.www.text);
            
            int iValue = int.Parse( kRoot["result"] );
            
            DataManager.DebugLog("nValue : " + iValue);
            
            E_ERROR_TYPE eError = (E_ERROR_TYPE)iValue;
            
            switch (eError)
            {
            case E_ERROR_TYPE.SUCCESS: 
                //정보저장...
                JSONNode json = kRoot["corps"];
                
                // The new guild sits under corps, not under data as in the attendance replies. If
                // corps is missing, nothing happens and the popup stays open.
                if (json != null)
                {
                    // The player's guild record is replaced, not merged: it is reset with Init,
                    // marked as joined, then filled from the reply.
                    DataManager.tkPlayerGuildInfo = new stGuildData();
                    DataManager.tkPlayerGuildInfo.Init();
                    DataManager.tkPlayerGuildInfo.is_guildjoin = true;
                    DataManager.tkPlayerGuildInfo.ParseSCV(json);

                    // Closes the popup before guildScene shows the new guild.
                    OnTkPopupCloseButton();

                    guildScene.ActiveMyGuild();
                }                
                break;
                
            default:
                NGUIMessageBox.CreateMessageBoxForNetworkError(eError);
                break;
            }
        }
    }

    #endregion
}
