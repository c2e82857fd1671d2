using UnityEngine;

public class NGUIGuildDominionTacticsSquadItem : BaseListItem {

    #region [Inspector]

	public UITexture iconTexture;                                   // icon
	public UILabel memberNameLabel;											                // 멤버이름
	public UILabel battlePowerLabel;												                // 전투력
    public UIWidget assignGeneralButton;                      // general 로 배치하기 버튼
    public UIWidget blackHideButton;                                                   // assign 등록시 멤버 스크롤에서 검정색 아웃라인
    public UILabel battleFieldIndexLabel;                                              // 배치 장수로 등록되어 itemType 이 scroll 인경우에만 표시
    public UITexture generalIconTexture;                                               // 대장수 아이콘
    #endregion

    #region [member attribute]

    private NGUIGuildDominionTacticsSquadItemData m_squadData = null;  // 아이템에 할당된 squad 데이터

    #endregion

    #region [Unity MonoBehaviour delegates]

    private void Awake() {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver); //현재 언어로 Fonts와 Strings를 업데이트하도록 합니다.
    }

	void Start () {
	
	}

    #endregion

    #region [method]

    /// <summary>
    /// 멤버 기본 정보 표시
    /// </summary>
    public void SetMemberInfo(NGUIGuildDominionTacticsSquadItemData squadData) {
        m_squadData = squadData;

		if (memberNameLabel != null) {
			memberNameLabel.text =	m_squadData.guildMemberData.nickname;
		}

		// Battle power = str + floor(def*1.3) + floor(dex/40). For example str 100, def 50, dex 85
		// gives 100+65+2 = 167.
		int memberPower = m_squadData.squadMemberData.str + Mathf.FloorToInt(m_squadData.squadMemberData.def * 1.3f) + Mathf.FloorToInt(m_squadData.squadMemberData.dex /40f);
		if (battlePowerLabel != null) {
			battlePowerLabel.text =	string.Format(DataManager.TEXT("GuildDominionTactics_BattlePowerValue"), memberPower);
		}
        
        if(assignGeneralButton != null) {
            NGUITools.SetActive(assignGeneralButton.gameObject, true);    // 기본으로 general 배치 버튼은 visible
        }

        // The button must be set before the general icon, because the icon stays hidden while the
        // assign button is shown.
        SetVisibleAssignGeneralButton(m_squadData.isShowAssignButton);
        SetVisibleGeneralIcon(m_squadData.generalType);
        SetHideItem(m_squadData.isHideItem);
        SetBattleFieldIndex(m_squadData.battleFieldIndex);
        
    }

    /// <summary>
    /// 아이템 SET
    /// </summary>
    /// <param name="rownum"></param>
    /// <param name="data"></param>
    public override void OnSetItemData(int rownum, object data) {
        base.OnSetItemData(rownum, data);
        SetMemberInfo((NGUIGuildDominionTacticsSquadItemData)data);
    }

    public override void OnStopedList() {
        base.OnStopedList();
    }

    /// <summary>
    /// 아이템 클릭 처리
    /// </summary>
    /// <param name="giver"></param>
    public void OnClickItem(GameObject giver) {
    }

    /// <summary>
    /// 데이터 얻어오기
    /// </summary>
    /// <returns></returns>
    public NGUIGuildDominionTacticsSquadItemData GetSquadData() {
        return m_squadData;
    }

    /// <summary>
    /// 아이템 이동
    /// </summary>
    /// <param name="type"></param>
    public void MoveItem(NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType type) {
        if (m_squadData == null || type == NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.NONE) {
            return;
        }

        if(m_squadData.squadCaller != null) {
            m_squadData.squadCaller.MoveItem(type, this);
        }
    }

    /// <summary>
    /// 부관 버튼 보여주기
    /// </summary>
    public void SetVisibleAssignGeneralButton(bool value) {
        if (assignGeneralButton == null) {
            return;
        }

        NGUITools.SetActive(assignGeneralButton.gameObject, value);
        if (m_squadData != null) {
            m_squadData.isShowAssignButton = value;
        }
    }

    /// <summary>
    /// 대장 아이콘 표시 여부
    /// </summary>
    public void SetVisibleGeneralIcon(bool value) {
        if (generalIconTexture == null) {
            return;
        }

        // m_squadData is dereferenced here before the null check below, so the data has to be set
        // first.
        NGUITools.SetActive(generalIconTexture.gameObject, !m_squadData.isShowAssignButton && value);
        if (m_squadData != null) {
            m_squadData.generalType = value;
        }
    }

    /// <summary>
    /// item Hide
    /// </summary>
    public void SetHideItem(bool value) {
        if(blackHideButton == null) {
            return;
        }

        NGUITools.SetActive(blackHideButton.gameObject, value);
        if (m_squadData != null) {
            m_squadData.isHideItem = value;
        }
    }

    /// <summary>
    /// BattleField 표시
    /// </summary>
    public void SetBattleFieldIndex(int value) {
        if (battleFieldIndexLabel == null) {
            return;
        }

        if (battleFieldIndexLabel != null) {
            // A negative index, such as -1 for not placed, clears the label; otherwise the label
            // shows the index plus one.
            battleFieldIndexLabel.text = (value >= 0) ? string.Format(DataManager.TEXT("GuildDominionTactics_MemberBattleFieldValue"), value + 1) : string.Empty;
        }

        if (m_squadData != null) {
            m_squadData.battleFieldIndex = value;
        }
    }

    /// <summary>
    /// 부관 버튼 클릭 
    /// </summary>
    public void OnClickAssignGeneral() {
        if (m_squadData == null) {
            return;
        }

        if (m_squadData.assignGeneralDelegate != null) {
            m_squadData.assignGeneralDelegate(m_squadData);
        }
    }

    #endregion
}
