/*
 * Displays one hero list row by placing a slot prefab under m_slotPlace and filling it from the
 * row's NGUIHeroesItemData. The list calls OnSetItemData with an index and data object. SetInfo
 * creates the slot once per row, reuses it on later calls and applies troop-war styling when
 * corpType is set. OnClickItem passes the data to that data object's own click delegate.
 */
using UnityEngine;

public class NGUIHeroesItem : BaseListItem 
{
	[SerializeField]
	protected NGUIHeroesItemData m_itemData;
	
	[SerializeField]
	protected NGUIHeroesSlot m_UIHeroesSlot;
	
	public GameObject m_goSlotPrfab;
	public UIWidget m_slotPlace;
	
	public void SetInfo(NGUIHeroesItemData _itemData)
	{
		m_itemData = _itemData;
		
		if( _itemData.itemName != null )
			this.name = _itemData.itemName;

		if( m_UIHeroesSlot == null )
		{
			m_UIHeroesSlot = NGUITools.AddChild(m_slotPlace.gameObject, m_goSlotPrfab.gameObject).GetComponent<NGUIHeroesSlot>();
		}
		
		m_UIHeroesSlot.SetInfo(m_itemData.Character, false);
		
		if( _itemData.corpType )
		{
			m_UIHeroesSlot.TroopWarStyle();
		}
	}
	
	public override void OnSetItemData(int listIndex_, object data_)
	{
		index = listIndex_;
		SetInfo((NGUIHeroesItemData)data_);
	}
	
	public override void OnStopedList()
	{
		base.OnStopedList();
	}
	
	public void OnClickItem(GameObject target)
	{
		if(m_itemData.onClickHeroItem != null)
		{
			m_itemData.onClickHeroItem(m_itemData);
		}
	}
	
	public NGUIHeroesItemData GetData()
	{
		return m_itemData;
	}
	
	public void SetDragMode()
	{
		if( m_UIHeroesSlot != null )
		{
			m_UIHeroesSlot.SetDragMode();
			
			if(m_itemData != null )
			{
				m_itemData.Setup();
			}
		}
	}
	
	void RefreshItem()
	{
		m_UIHeroesSlot.SetInfo(m_itemData.Character, true);
		
		if( m_itemData.corpType )
		{
			m_UIHeroesSlot.TroopWarStyle();
		}
	}
}
