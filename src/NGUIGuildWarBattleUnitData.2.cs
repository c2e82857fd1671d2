using UnityEngine;

/// <summary>
/// Per-fighter state for the battle list; _item is filled in when a list item binds it.
/// </summary>
public class NGUIGuildWarBattleUnitData
{
	public stGuildWarAdjutant	_unitInfo; // 부대 정보.
	public bool 				_isDied; // 유닛 생존 여부.
	public float 				_hpRate = 1.3f; // 체력 비율(퍼센트 밸류로 처리됨)
	public NGUIGuildWarBattleUnitListItem _item; // 부대 데이터를 가지고 있는 아이템.
	public bool 			_isFighting; // 전투 중 여부.

	public delegate void OnClickItem(NGUIGuildWarBattleUnitData data);
	public OnClickItem _onClickItem; // 버튼 눌림 처리.
}
