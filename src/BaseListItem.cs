using UnityEngine;

/// <summary>
/// One row of an AdvenceListContent. The list makes a row from its item prefab, hands it a data
/// entry through OnSetItemData whenever the row shows another entry (rows are reused while the
/// list scrolls), and calls OnStopedList once the list has come to rest.
/// </summary>
public class BaseListItem : MonoBehaviour
{
	// Index, in the list's data, of the entry this row shows; -1 while the row shows nothing.
	public int index = -1;

	// The entry this row shows, as handed in by the list.
	protected object m_ItemData = null;

	// The list that made this row; null for a row placed by hand.
	protected AdvenceListContent m_ListContent = null;

	// True while the list moves; OnStopedList clears it.
	protected bool m_bListMoving = false;

	/// <summary>
	/// The entry this row shows; null while it shows nothing.
	/// </summary>
	public object GetListData()
	{
		return m_ItemData;
	}

	/// <summary>
	/// Called by the list when it makes this row.
	/// </summary>
	public void SetListContent(AdvenceListContent listContent)
	{
		m_ListContent = listContent;
	}

	/// <summary>
	/// Called by the list: records the entry, whether or not a derived row calls the base
	/// OnSetItemData, and lets the row show it.
	/// </summary>
	public void SetListData(int itemIndex, object itemData)
	{
		index = itemIndex;
		m_ItemData = itemData;
		OnSetItemData(itemIndex, itemData);
	}

	/// <summary>
	/// Binds the row to entry itemIndex of the list's data. Derived rows call this first and then
	/// show the entry.
	/// </summary>
	public virtual void OnSetItemData(int itemIndex, object itemData)
	{
		index = itemIndex;
		m_ItemData = itemData;
	}

	/// <summary>
	/// Called by the list while it scrolls.
	/// </summary>
	public virtual void OnMoveList()
	{
		m_bListMoving = true;
	}

	/// <summary>
	/// Called by the list when its scrolling has stopped.
	/// </summary>
	public virtual void OnStopedList()
	{
		m_bListMoving = false;
	}
}
