/*
 * Fills the guild detail popup from one stGuildData: the name, the master, the member count, the
 * flag found by emblem in tkGuildFlagDB, the sub-master, and a scroll list of the members
 * currently online.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NGUIGuildDetailInfo : TKPopup
{
    [System.Serializable]
    public class NGUIWidget
    {
        public AdvenceListContent memberScrollView;
        public UITexture flagTexture;
        public UILabel guildNameLabel;
        public UILabel PersonCountLabel;
        public UILabel MasterNameLabel;
        public UILabel SubMasterNameLabel;
    }

    public NGUIWidget uiWidget;


    #region MonoBehaviour functions...

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    #endregion

    #region functions...

    public void SetDetailInfo(stGuildData guildInfo)
    {
        List<System.Object> list = new List<System.Object>();

        // Cleared first, so an emblem missing from the DB doesn't leave an earlier guild's flag
        // showing.
        uiWidget.flagTexture.mainTexture = null;

        uiWidget.guildNameLabel.text = guildInfo.guildName;
        uiWidget.MasterNameLabel.text = string.Format(DataManager.TEXT("Guild_Boss_Name_Value"), guildInfo.masterName);
        uiWidget.PersonCountLabel.text = string.Format(DataManager.TEXT("Guild_Now_Person"), guildInfo.memberCount, guildInfo.maxMemberCount);

        stGuildFlag flag;

        if (DataManager.tkGuildFlagDB.TryGetValue(guildInfo.emblem, out flag))
        {
            uiWidget.flagTexture.mainTexture = MainController.dataMgr.LoadGuildImages( flag.field_list );
        }
        
        string subMasterName = string.Empty;
        // Only members with isOnline equal to 1 are listed. The sub-master is the member with
        // grade 3; with several, the last one enumerated wins, and with none the name is empty.
        foreach (KeyValuePair<string, stGuildMemberData> data in guildInfo.members)
        {
            if (data.Value.isOnline == 1)
            {
                list.Add(data.Value);
            }
            
            if (data.Value.grade == 3)
            {
                subMasterName = data.Value.nickname;
            }
        }

        uiWidget.SubMasterNameLabel.text = string.Format(DataManager.TEXT("Guild_Master1_Name"), subMasterName);

        uiWidget.memberScrollView.setData(list);
    }
    #endregion
}
