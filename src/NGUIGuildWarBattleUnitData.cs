using UnityEngine;

/// <summary>
/// Per-unit battle state. The list item is updated only while it still shows this same unit;
/// m_pListItem is filled in when a list item binds this data.
/// </summary>
public class NGUIGuildWarBattleUnitData
{
	public delegate void OnClickUnitCallback(NGUIGuildWarBattleUnitData sender);
	
	public OnClickUnitCallback	mOnClickUnitCallback;	// 버튼 눌림 처리.

    public NGUIGuildWarBattleUnitListItem m_pListItem;	// 부대 데이터를 가지고 있는 아이템.
    public stGuildWarAdjutant	m_pSoldierInfo;		// 이 유닛의 정보
	public bool 				m_bIsDied	= false;	// 유닛 생존 여부.
	public bool					m_bIsFighting = false;	// 전투 중 여부.
	public float				m_HpRate	= 1f;		// 전투에서 시전자의 체력정보 이 체력데이터가 체력 게이지에 보이도록 설정됨

	/// <summary>
	/// Death is final here: HP is forced to zero and later HP updates stay at zero.
	/// </summary>
	public void SetDieState()
	{
		m_bIsDied	= true;
		m_bIsFighting	= false;
		m_HpRate	= 0f;
		
		if (m_pListItem != null)
		{
			if (this == m_pListItem.GetUnitData())
			{
				m_pListItem.SetUnitDie();
			}
		}
	}
	
	/// <summary>
	/// The rate is kept within 0 to 1; a dead unit always stores 0.
	/// </summary>
	public void SetUnitHpRate(float rate)
	{
		rate	= Mathf.Min(1f, rate);
		rate	= Mathf.Max(0f, rate);
		
		if (m_bIsDied == true)
		{
			rate	= 0f;
		}
		
		m_HpRate	= rate;
		
		if (m_pListItem != null)
		{
			if (this == m_pListItem.GetUnitData())
			{
				m_pListItem.SetUnitHpRate(m_HpRate, false);
			}
		}
	}
	
	public void StartFight()
	{
		m_bIsFighting	= true;
	}
	
	public void EndFight()
	{
		m_bIsFighting	= false;
	}
}
