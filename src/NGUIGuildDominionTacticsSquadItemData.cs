/*
 * Per-row data shared by squad list items, holding the member records, the row's list type,
 * placement and display flags, and the callbacks used to report back to the popup.
 */
using UnityEngine;

public class NGUIGuildDominionTacticsSquadItemData {
    /// <summary>
    /// Passed the row's own data, so the handler can tell which row was picked by comparing
    /// references.
    /// </summary>
    public delegate void OnClickAssignGeneral(NGUIGuildDominionTacticsSquadItemData squadData);
    public OnClickAssignGeneral assignGeneralDelegate = null;       // 부관 버튼 클릭 처리

    public NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType placeType = NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.NONE;	// drag-drop place 타입
    public stGuildMemberData guildMemberData = default(stGuildMemberData);           // 멤버 상세 정보
    public stSquadMember squadMemberData = default(stSquadMember);               // Squad 장수 정보
    /// <summary>
    /// stMember and stSquadMemberData read and write the same squadMemberData field.
    /// </summary>
    public stSquadMember stMember { get { return squadMemberData; } set { squadMemberData = value; } }
    public stSquadMember stSquadMemberData { get { return squadMemberData; } set { squadMemberData = value; } }

    /// <summary>
    /// -1 means the member is not placed on any battlefield; otherwise this is the zero-based
    /// battlefield index.
    /// </summary>
    public int battleFieldIndex = -1;                          // 배치 전장 index
    public bool isShowAssignButton = false;                    // assgin general 버튼 표시
	public bool isHideItem = false;                            // 멤버 배치되어 있으면 표시 안함            
    public bool generalType = false;                           // 장전 / 일반 장수 타입 판별
    /// <summary>
    /// Alias for generalType.
    /// </summary>
    public bool bIsCaptain { get { return generalType; } set { generalType = value; } }

    public NGUIGuildDominionTacticsSquad squadCaller = null;    	// squad data 에 대한 Report 받기위한 Caller

	/// <summary>
	/// Sets the same values as the field initializers; guildMemberData, squadMemberData and
	/// generalType keep their defaults.
	/// </summary>
	public NGUIGuildDominionTacticsSquadItemData() {
		assignGeneralDelegate = null;
		squadCaller = null;
		placeType = NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.NONE;
		battleFieldIndex = -1;
		isShowAssignButton = false;
		isHideItem = false;
	}

    /// <summary>
    /// Copies every field except generalType, which stays false in the new object; the member
    /// records are structs and are copied by value.
    /// </summary>
    public NGUIGuildDominionTacticsSquadItemData(NGUIGuildDominionTacticsSquadItemData data) {
        assignGeneralDelegate = data.assignGeneralDelegate;
        squadCaller = data.squadCaller;
        placeType = data.placeType;
        guildMemberData = data.guildMemberData;
        squadMemberData = data.squadMemberData;
        battleFieldIndex = data.battleFieldIndex;
        isShowAssignButton = data.isShowAssignButton;
        isHideItem = data.isHideItem;
    }
}
