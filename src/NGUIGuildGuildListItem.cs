/*
 * List row showing one guild's ranking entry, filled from detail data the list passes in and sized
 * each frame to the grandparent list's cell size. The Detail and Info buttons forward the row's
 * data to the callbacks stored in that data.
 */
using UnityEngine;

public class NGUIGuildGuildListItem : BaseListItem {

    #region [member attribute]

    /// <summary>
    /// Set by SetGuildInfo; until then the button handlers return without doing anything.
    /// </summary>
    private NGUIGuildDetailInfoData m_detailInfo = null;	                // 데이터 정보

    public UITexture iconTexture = null;																										// icon 표시
    public UITexture rankTexture = null;
    public UITexture guildFlagTexture = null;
    public UITexture selectedFrameTexture = null;
    public UILabel rankLabel = null;																				    // 랭킹 표시
    public UILabel guildNameLabel = null;                                                                           // 길드이름 표시
    public UILabel guildMemberCountLabel = null;                                                                    // 길드맴버
    public UILabel guildPointLabel = null;                                                                          // 길드 점수
    #endregion


     #region [Unity MonoBehaviour delegates]

    private void Awake() {
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver); //현재 언어로 Fonts와 Strings를 업데이트하도록 합니다.
	}

	/// <summary>
	/// 업데이트
	/// </summary>
	void Update () {
		// Looks two levels up for the list component and resizes to its cell each frame, for
		// example a 100 by 80 cell gives a 96 by 76 icon and a 106 by 86 selection frame.
		if (iconTexture != null && transform.parent.transform.parent != null) {
			AdvenceListContent advenceListContent = transform.parent.transform.parent.GetComponent<AdvenceListContent>();
			if(advenceListContent != null) {
                if (iconTexture != null) {
                    iconTexture.width  = (int)advenceListContent.cellWidth - 4;
                    iconTexture.height = (int)advenceListContent.cellHeight - 4;
                }

                if (selectedFrameTexture != null) {
                    selectedFrameTexture.width  = (int)advenceListContent.cellWidth + 6;
                    selectedFrameTexture.height = (int)advenceListContent.cellHeight + 6;
                }
            }
        }
	}

    #endregion

	#region [methid]

	/// <summary>
	/// 길드 상세 정보 세팅
	/// </summary>
	void SetGuildInfo(NGUIGuildDetailInfoData info) {
        // Does nothing only when the very same data object is shown again; new data for the
        // same guild is always displayed.
        if(m_detailInfo != null && object.ReferenceEquals(m_detailInfo, info)) {
            return;
        }

        m_detailInfo = info;

		string iconKey = string.Empty;

        if (rankTexture != null) {
            iconKey = string.Empty;
			// Only guildNo values 1 to 3 get a rank image; any other value clears the texture, and
			// those ranks appear in rankLabel instead.
			if (m_detailInfo.basicInfo.guildNo == 1) iconKey = "Images/UI/New/UI_Rank_1st";
			else if (m_detailInfo.basicInfo.guildNo == 2)iconKey = "Images/UI/New/UI_Rank_2nd";
			else if (m_detailInfo.basicInfo.guildNo == 3)iconKey = "Images/UI/New/UI_Rank_3rd";
			
            if (iconKey.Length > 0) rankTexture.mainTexture = Resources.Load<Texture2D>(iconKey);
            else rankTexture.mainTexture = null;
        }

        if (guildFlagTexture != null) {
            // Cleared first so a row reused for a guild whose flag key is not in the flag list
            // shows no flag rather than the previous guild's flag.
            guildFlagTexture.mainTexture = null;
            if (DataManager.m_GuildFlagList.ContainsKey(m_detailInfo.basicInfo.flag)) {
                guildFlagTexture.mainTexture = MainController.dataMgr.LoadGuildImages(DataManager.m_GuildFlagList[m_detailInfo.basicInfo.flag].icon);
            }
        }

		if (selectedFrameTexture != null) {
            // The frame is shown only when the player is in a guild and its guildID equals this
            // row's guildIndex.
            if (DataManager.g_serverData.isJoinGuild && DataManager.g_serverData.guildID != null && DataManager.g_serverData.guildID.Equals(m_detailInfo.basicInfo.guildIndex)) {
                selectedFrameTexture.gameObject.SetActive(true);
            } else {
                selectedFrameTexture.gameObject.SetActive(false);
            }
        }

        if (rankLabel != null) {
            // Ranks above 3 are shown as text, because ranks 1 to 3 use the rank image set above.
            if (m_detailInfo.basicInfo.guildNo > 3) {
                rankLabel.text =  m_detailInfo.basicInfo.guildNo.ToString();
            } else {
                rankLabel.text = string.Empty;
            }
        }

	    if (guildNameLabel != null) {
			guildNameLabel.text = m_detailInfo.basicInfo.name;
		}
		
		if (guildMemberCountLabel != null) {
            // Shown as "current/max", for example 12 members of 30 gives "12/30".
            guildMemberCountLabel.text = string.Format("{0}/{1}", m_detailInfo.basicInfo.recentUserCount.ToString(), m_detailInfo.basicInfo.maxUserCount.ToString());
		}

		if (guildPointLabel != null) {
            guildPointLabel.text = m_detailInfo.basicInfo.scorePoint.ToString();
		}

	}

	/// <summary>
	/// 아이템 SET
	/// </summary>
	/// <param name="rownum"></param>
	/// <param name="data"></param>
	public override void OnSetItemData(int rownum, object data) {
		base.OnSetItemData (rownum, data);
		// The list's data objects must be of this detail type; the cast throws for any other type.
		SetGuildInfo((NGUIGuildDetailInfoData)data);
	}

	public override void OnStopedList() {
        base.OnStopedList();
	}

    public void OnClickDetailButton(GameObject giver) {
        if (m_detailInfo == null) {
            return;
        }

        // Both click handlers pass this row's own data to the callback, so one shared handler can
        // tell which guild was clicked.
        if (m_detailInfo.OnClickDetailCallback != null) {
            m_detailInfo.OnClickDetailCallback(m_detailInfo);
        }
    }

    public void OnClickInfoButton(GameObject giver) {
        if (m_detailInfo == null) {
            return;
        }

        if (m_detailInfo.OnClickInfoCallback != null) {
            m_detailInfo.OnClickInfoCallback(m_detailInfo);
        }
    }

    #endregion
}
