using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The content of a scroll view that shows a list of data entries. setData hands it the entries;
/// on the next Update it makes rows from itemPrefab (only as many as the view shows, plus one
/// line), lays them out on a grid of cellWidth x cellHeight with lineCount rows to a line, and binds
/// each row to an entry through BaseListItem.OnSetItemData. While the view scrolls the rows are
/// reused for the entries that come into view.
/// </summary>
public class AdvenceListContent : MonoBehaviour
{
	public delegate void OnFirstMakeList(BaseListItem item);
	public delegate void OnFinishedMakeList();

	public GameObject itemPrefab;

	public float cellWidth = 100f;
	public float cellHeight = 100f;

	// Rows to a line: columns for a vertical list, rows for a horizontal one.
	public int lineCount = 1;

	// Lines run left to right instead of top to bottom.
	public bool horizontal = false;

	// Local position of the first row's center.
	public Vector3 offset = Vector3.zero;

	// Called with the first row once the list is made, and once the making is done.
	public OnFirstMakeList onFirstMakeList = null;
	public OnFinishedMakeList onFinishedMakeList = null;

	// Index in the data of the first entry the rows show (a multiple of lineCount).
	public int m_nOldTopIndex = 0;

	private List<object> m_DataList = null;
	private List<BaseListItem> m_ItemList = new List<BaseListItem>();

	// Entries shown; -1 shows all of the data.
	private int m_nDataCountLimit = -1;

	private bool m_bNeedMake = false;
	private bool m_bKeepPosition = false;
	private bool m_bCallFinished = false;

	// Entry to bring into view once the rows exist; -1 for none.
	private int m_nFocusIndex = -1;
	private bool m_bFocusCenter = false;

	private bool m_bMoving = false;
	private Vector3 m_vLastPanelPos = Vector3.zero;

	private UIScrollView m_ScrollView = null;
	private UIPanel m_Panel = null;

	/// <summary>
	/// Same as m_nOldTopIndex: where in the data the shown rows start.
	/// </summary>
	public int m_nCurContentStartOffset
	{
		get { return m_nOldTopIndex; }
	}

	/// <summary>
	/// Entries the list shows: all of the data unless a smaller count is set.
	/// </summary>
	public int dataCount
	{
		get
		{
			int length = GetDataLength();
			if (m_nDataCountLimit < 0 || m_nDataCountLimit > length)
				return length;
			return m_nDataCountLimit;
		}
		set
		{
			m_nDataCountLimit = value;
			Refresh();
		}
	}

	/// <summary>
	/// Setting it scrolls so that entry is in the middle of the view.
	/// </summary>
	public int centerIndex
	{
		get { return m_nFocusIndex; }
		set { FocusIndex(value, true); }
	}

	/// <summary>
	/// Setting any of these scrolls so that entry is the first one in view.
	/// </summary>
	public int focusIndex
	{
		get { return m_nFocusIndex; }
		set { FocusIndex(value, false); }
	}

	public int scrollTo_index
	{
		get { return m_nFocusIndex; }
		set { FocusIndex(value, false); }
	}

	public int Index
	{
		get { return m_nFocusIndex; }
		set { FocusIndex(value, false); }
	}

	/// <summary>
	/// Takes the list of entries (the list itself, not a copy) and makes the rows on the next
	/// Update. needRepos keeps the view where it is; otherwise it goes back to the first entry.
	/// onMakeComplete calls onFinishedMakeList once the rows are made.
	/// </summary>
	public void setData(List<object> list, bool needRepos = false, bool onMakeComplete = true)
	{
		m_DataList = (list != null) ? list : new List<object>();
		m_nDataCountLimit = -1;
		m_bKeepPosition = needRepos;
		m_bCallFinished = onMakeComplete;
		m_bNeedMake = true;
	}

	/// <summary>
	/// The entries; null until setData has been called.
	/// </summary>
	public List<object> GetDataList()
	{
		return m_DataList;
	}

	public int GetDataLength()
	{
		return (m_DataList != null) ? m_DataList.Count : 0;
	}

	/// <summary>
	/// The rows made so far, including rows that show nothing at the moment.
	/// </summary>
	public List<BaseListItem> GetItemList()
	{
		return m_ItemList;
	}

	/// <summary>
	/// Rows that show an entry now.
	/// </summary>
	public int GetContentItemCount()
	{
		int count = 0;
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			if (m_ItemList[i] != null && m_ItemList[i].index >= 0)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Drops the entries and the rows.
	/// </summary>
	public void Clear()
	{
		m_DataList = new List<object>();
		m_nDataCountLimit = -1;
		m_bNeedMake = false;
		m_nFocusIndex = -1;
		m_nOldTopIndex = 0;
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			if (m_ItemList[i] != null)
				NGUITools.Destroy(m_ItemList[i].gameObject);
		}
		m_ItemList.Clear();
	}

	/// <summary>
	/// Binds the rows again to the entries now in the data list (after entries were added, removed
	/// or changed) and keeps the view within the entries.
	/// </summary>
	public void Refresh()
	{
		if (m_DataList == null)
			return;

		if (m_bNeedMake)
			return;		// the make on the next Update binds everything anyway

		MakeItems();
		UpdateTopIndex(true);
		ScrollViewRestrictWithinBounds(true);
	}

	/// <summary>
	/// Takes the entry out of the data and shows the rest at once.
	/// </summary>
	public void RemoveData(object data)
	{
		if (m_DataList == null)
			return;

		if (m_DataList.Remove(data))
			Refresh();
	}

	/// <summary>
	/// Takes the entry out of the data; the row that showed it shows nothing until the next Refresh.
	/// </summary>
	public void RemoveDataImmediate(object data)
	{
		if (m_DataList == null)
			return;

		if (m_DataList.Remove(data) == false)
			return;

		if (m_nDataCountLimit > 0)
			m_nDataCountLimit--;

		for (int i = 0; i < m_ItemList.Count; i++)
		{
			BaseListItem item = m_ItemList[i];
			if (item != null && item.index >= 0 && object.ReferenceEquals(data, item.GetListData()))
			{
				item.index = -1;
				NGUITools.SetActive(item.gameObject, false);
			}
		}
	}

	/// <summary>
	/// Moves the view back inside the entries when it was dragged or scrolled beyond them.
	/// instant moves at once; otherwise the panel springs there.
	/// </summary>
	public void ScrollViewRestrictWithinBounds(bool instant)
	{
		if (FindScrollView() == false)
			return;

		float viewLength = ViewLength();
		float contentLength = LineTotal() * LineLength();
		float scrolled = Scrolled();

		float max = Mathf.Max(0f, contentLength - viewLength);
		float target = Mathf.Clamp(scrolled, 0f, max);
		if (Mathf.Abs(target - scrolled) > 0.001f)
			ScrollBy(target - scrolled, instant);
	}

	void Update()
	{
		if (m_bNeedMake)
		{
			m_bNeedMake = false;
			Make();
			return;
		}

		if (m_DataList == null || FindScrollView() == false)
			return;

		Vector3 panelPos = m_Panel.transform.localPosition;
		bool moved = (panelPos - m_vLastPanelPos).sqrMagnitude > 0.0001f;
		m_vLastPanelPos = panelPos;

		if (moved)
		{
			if (m_bMoving == false)
			{
				m_bMoving = true;
				for (int i = 0; i < m_ItemList.Count; i++)
				{
					if (m_ItemList[i] != null)
						m_ItemList[i].OnMoveList();
				}
			}
			UpdateTopIndex(false);
		}
		else if (m_bMoving)
		{
			m_bMoving = false;
			for (int i = 0; i < m_ItemList.Count; i++)
			{
				if (m_ItemList[i] != null)
					m_ItemList[i].OnStopedList();
			}
		}
	}

	/// <summary>
	/// Makes the rows for the data handed to setData and calls the make callbacks.
	/// </summary>
	private void Make()
	{
		FindScrollView();

		if (m_bKeepPosition == false)
		{
			float scrolled = Scrolled();
			if (scrolled != 0f)
				ScrollBy(-scrolled, true);
			m_nOldTopIndex = 0;
		}

		MakeItems();
		UpdateTopIndex(true);
		ScrollViewRestrictWithinBounds(true);

		if (m_Panel != null)
			m_vLastPanelPos = m_Panel.transform.localPosition;

		if (onFirstMakeList != null && m_ItemList.Count > 0 && m_ItemList[0].index >= 0)
			onFirstMakeList(m_ItemList[0]);

		if (m_nFocusIndex >= 0)
			FocusIndex(m_nFocusIndex, m_bFocusCenter);

		if (m_bCallFinished && onFinishedMakeList != null)
			onFinishedMakeList();
	}

	/// <summary>
	/// Makes rows until there are enough for the lines in view (every entry when the list has no
	/// clipping panel), and drops the rows beyond the entries.
	/// </summary>
	private void MakeItems()
	{
		int needed = RowsNeeded();

		while (m_ItemList.Count > needed)
		{
			BaseListItem last = m_ItemList[m_ItemList.Count - 1];
			m_ItemList.RemoveAt(m_ItemList.Count - 1);
			if (last != null)
				NGUITools.Destroy(last.gameObject);
		}

		while (m_ItemList.Count < needed && itemPrefab != null)
		{
			GameObject go = NGUITools.AddChild(gameObject, itemPrefab);
			BaseListItem item = go.GetComponent<BaseListItem>();
			if (item == null)
			{
				NGUITools.Destroy(go);
				break;
			}
			item.SetListContent(this);
			item.index = -1;
			m_ItemList.Add(item);
		}
	}

	/// <summary>
	/// Works out which entry comes first in view and binds the rows to the entries from there on.
	/// force binds every row again even when the first entry did not change.
	/// </summary>
	private void UpdateTopIndex(bool force)
	{
		int perLine = PerLine();
		int lines = LineTotal();
		int linesShown = (m_ItemList.Count + perLine - 1) / perLine;

		int topLine = 0;
		if (m_Panel != null)
			topLine = Mathf.FloorToInt(Scrolled() / LineLength());
		topLine = Mathf.Clamp(topLine, 0, Mathf.Max(0, lines - linesShown));

		int topIndex = topLine * perLine;
		if (topIndex == m_nOldTopIndex && force == false)
			return;

		m_nOldTopIndex = topIndex;
		BindItems(force);
	}

	private void BindItems(bool force)
	{
		int count = dataCount;
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			BaseListItem item = m_ItemList[i];
			if (item == null)
				continue;

			int dataIndex = m_nOldTopIndex + i;
			if (dataIndex < count)
			{
				NGUITools.SetActive(item.gameObject, true);
				item.transform.localPosition = CellPosition(dataIndex);
				if (force || item.index != dataIndex || object.ReferenceEquals(item.GetListData(), m_DataList[dataIndex]) == false)
				{
					item.SetListData(dataIndex, m_DataList[dataIndex]);
				}
			}
			else
			{
				item.index = -1;
				NGUITools.SetActive(item.gameObject, false);
			}
		}
	}

	/// <summary>
	/// Scrolls so entry dataIndex is the first in view, or in the middle of it with center.
	/// Before the rows exist it is remembered and done once they are made.
	/// </summary>
	private void FocusIndex(int dataIndex, bool center)
	{
		m_nFocusIndex = dataIndex;
		m_bFocusCenter = center;

		if (m_bNeedMake || m_DataList == null || FindScrollView() == false)
			return;

		int count = dataCount;
		if (count <= 0)
			return;

		int line = Mathf.Clamp(dataIndex, 0, count - 1) / PerLine();
		float target = line * LineLength();
		if (center)
			target -= (ViewLength() - LineLength()) * 0.5f;

		float max = Mathf.Max(0f, LineTotal() * LineLength() - ViewLength());
		target = Mathf.Clamp(target, 0f, max);

		ScrollBy(target - Scrolled(), true);
		UpdateTopIndex(true);
		m_nFocusIndex = -1;
	}

	private Vector3 CellPosition(int dataIndex)
	{
		int perLine = PerLine();
		int line = dataIndex / perLine;
		int inLine = dataIndex % perLine;

		if (horizontal)
			return new Vector3(offset.x + line * cellWidth, offset.y - inLine * cellHeight, offset.z);
		return new Vector3(offset.x + inLine * cellWidth, offset.y - line * cellHeight, offset.z);
	}

	private int PerLine()
	{
		return Mathf.Max(1, lineCount);
	}

	private int LineTotal()
	{
		int perLine = PerLine();
		return (dataCount + perLine - 1) / perLine;
	}

	private float LineLength()
	{
		float length = horizontal ? cellWidth : cellHeight;
		return (length > 0f) ? length : 1f;
	}

	/// <summary>
	/// Length of the clipped view along the scroll direction; with no panel, the whole list.
	/// </summary>
	private float ViewLength()
	{
		if (m_Panel == null)
			return LineTotal() * LineLength();
		Vector2 size = m_Panel.GetViewSize();
		return horizontal ? size.x : size.y;
	}

	/// <summary>
	/// Rows to make: the lines that fit in view plus one, or every entry with no clipping panel.
	/// </summary>
	private int RowsNeeded()
	{
		int count = dataCount;
		if (m_Panel == null || ViewLength() <= 0f)
			return count;

		int lines = Mathf.CeilToInt(ViewLength() / LineLength()) + 1;
		return Mathf.Min(count, lines * PerLine());
	}

	/// <summary>
	/// How far the view has scrolled from the first line: down for a vertical list, right for a
	/// horizontal one. 0 with the first line at the view's top (left) edge.
	/// </summary>
	private float Scrolled()
	{
		if (m_Panel == null)
			return 0f;

		Vector3 pos = PositionInPanel();
		Vector2 clip = m_Panel.clipOffset;
		Vector2 size = m_Panel.GetViewSize();

		if (horizontal)
		{
			float viewLeft = clip.x - size.x * 0.5f - pos.x;
			float firstLeft = offset.x - cellWidth * 0.5f;
			return viewLeft - firstLeft;
		}

		float viewTop = clip.y + size.y * 0.5f - pos.y;
		float firstTop = offset.y + cellHeight * 0.5f;
		return firstTop - viewTop;
	}

	/// <summary>
	/// Scrolls the view by amount along the list (positive: further down or right).
	/// </summary>
	private void ScrollBy(float amount, bool instant)
	{
		if (m_ScrollView == null || amount == 0f)
			return;

		// The panel moves the other way the view goes.
		Vector3 move = horizontal ? new Vector3(-amount, 0f, 0f) : new Vector3(0f, amount, 0f);
		if (instant)
		{
			m_ScrollView.MoveRelative(move);
		}
		else
		{
			SpringPanel.Begin(m_Panel.gameObject, m_Panel.transform.localPosition + move, 13f);
		}
	}

	/// <summary>
	/// This content's position in the panel's space (the local positions summed up to the panel).
	/// </summary>
	private Vector3 PositionInPanel()
	{
		Vector3 pos = Vector3.zero;
		Transform t = transform;
		while (t != null && t != m_Panel.transform)
		{
			pos += t.localPosition;
			t = t.parent;
		}
		return pos;
	}

	private bool FindScrollView()
	{
		if (m_ScrollView == null)
		{
			m_ScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (m_ScrollView != null)
				m_Panel = m_ScrollView.panel;
		}
		return m_ScrollView != null && m_Panel != null;
	}
}
