/*
 * Shows one reward entry in a scroll list. Each time the list assigns new data, the previous child
 * slot is destroyed. One new child is then built from the prefab for the entry's type and given
 * the entry's id or adjutant key. The adjutant slot prefab is loaded by name in Awake, and the
 * other two prefabs come from public fields.
 */
using UnityEngine;

/// <summary>
/// NGUIStageInfoRewardItem
/// </summary>
public class NGUIStageInfoRewardItem : BaseListItem
{
	protected GameObject			m_pfAdjutantSlot;
	public GameObject				m_pfEquipItem;
	public GameObject				m_pfAdjutantEquipItem;
	public UIWidget					m_slotPoint;

	protected NGUIInvenEquipmentItem		m_equipItem;
	protected NGUIAdjutantSlot				m_slot;
	protected NGUISelectAdjutantEquipItem	m_equipAdjutantItem;

	protected NGUIStageInfoRewardItemData		m_rewardData = null;
	
	
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		
		m_pfAdjutantSlot = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_AdjutantSlot");
	}
	
	public void SetInfo(NGUIStageInfoRewardItemData rewardData)
	{
		// This is a reference comparison, so passing the same data object again keeps the existing
		// child and skips the rebuild.
		if (m_rewardData == rewardData)
			return;
		
		m_rewardData = rewardData;
		
		if (m_equipItem != null) { Destroy(m_equipItem.gameObject); m_equipItem = null; }
		if (m_slot != null) { Destroy(m_slot.gameObject); m_slot = null; }
		if (m_equipAdjutantItem != null) { Destroy(m_equipAdjutantItem.gameObject); m_equipAdjutantItem = null; }
		
		// NONE and GUARDIANSTONE match no branch below, so such an entry leaves the slot point
		// empty.
		if (rewardData.type_ == NGUIStageInfoRewardItemData.EItemType.ITEM)
		{
			// Each type adds a new child under the slot point; the child from the earlier entry is
			// destroyed above, so reusing this item does not stack slots.
			GameObject obj = NGUITools.AddChild(m_slotPoint.gameObject, m_pfEquipItem);
			m_equipItem = obj.GetComponent<NGUIInvenEquipmentItem>();
			
			stItem itemData = new stItem();
			itemData.nItemID = m_rewardData.itemId_;
			// The reward is shown at boost level 0.
			itemData._boostLevel = 0;
			m_equipItem.SetItemData(itemData, true);
		}
		else if (rewardData.type_ == NGUIStageInfoRewardItemData.EItemType.ADJUTANT)
		{
			GameObject obj = NGUITools.AddChild(m_slotPoint.gameObject, m_pfAdjutantSlot);
			m_slot = obj.GetComponent<NGUIAdjutantSlot>();
			
			// The slot gets a new stAdjutant that carries only the reward key.
			stAdjutant accountAdjutant = new stAdjutant();
			accountAdjutant.strDefaultKey = m_rewardData.accountadjutant_;
			
			m_slot.SetAdjutant(accountAdjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
			m_slot.SetEquipStyle();
			m_slot.SetStageInfoMode();
		}
		else if (rewardData.type_ == NGUIStageInfoRewardItemData.EItemType.ADJUTANTITEM)
		{
			GameObject obj = NGUITools.AddChild(m_slotPoint.gameObject, m_pfAdjutantEquipItem);
			m_equipAdjutantItem = obj.GetComponent<NGUISelectAdjutantEquipItem>();
			
			stAdjutantEquipItem itemData = new stAdjutantEquipItem();
			itemData.id = m_rewardData.itemId_;
			
			// Init is called on each new child before its item is set.
			m_equipAdjutantItem.Init();
			m_equipAdjutantItem.SetAdjutantEquipItem(itemData, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null, null);
		}
	}
	
	/// <summary>
	/// The list's data must be NGUIStageInfoRewardItemData; any other type makes the cast throw.
	/// </summary>
	public override void OnSetItemData(int relativeIndex, object newData)
	{
		base.OnSetItemData(relativeIndex, newData);
		
		SetInfo((NGUIStageInfoRewardItemData)newData);
	}
	
	public override void OnStopedList ()
	{
		base.OnStopedList ();
	}
}
