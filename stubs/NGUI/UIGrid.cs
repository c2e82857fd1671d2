// Stands in for the UI toolkit's UIGrid: lays its active children out in order, in cells of
// cellWidth by cellHeight, along one axis (maxPerLine starts a new line).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    internal enum Arrangement { Horizontal, Vertical }

    internal Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // Cells per line before the next line starts (0: one line).
    internal int maxPerLine;
    internal bool hideInactive = true;
    // Which point of the laid-out block sits at the grid's origin.
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    // Children glide to their cells instead of jumping there.
    public bool bAnimated;

    protected virtual void Start() { Reposition(); }

    // The children in order (active ones only when hideInactive).
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }

    // Puts t under the grid as its last child and lays the grid out again.
    public void AddChild(Transform t)
    {
        if (t == null) return;
        if (t.parent == transform) t.parent = null;
        Vector3 scale = t.localScale;
        t.parent = transform;
        t.localScale = scale;
        Reposition();
    }

    // Takes t out of the grid (it leaves the grid's children) and lays the rest out again.
    public bool RemoveChild(Transform t)
    {
        if (t == null || t.parent != transform) return false;
        t.parent = null;
        Reposition();
        return true;
    }

    // Each child goes to its cell: x right and y down from the grid's origin, the whole block
    // then shifted so its pivot point sits at the origin.
    public void Reposition()
    {
        List<Transform> list = GetChildList();
        int perLine = maxPerLine > 0 ? maxPerLine : int.MaxValue;
        int lines = list.Count == 0 ? 0 : (list.Count + perLine - 1) / perLine;
        int along = list.Count < perLine ? list.Count : perLine;
        int cols = arrangement == Arrangement.Horizontal ? along : lines;
        int rows = arrangement == Arrangement.Horizontal ? lines : along;
        Vector2 po = UIWidget.PivotOffset(pivot);
        float dx = cols > 1 ? -po.x * (cols - 1) * cellWidth : 0f;
        float dy = rows > 1 ? (1f - po.y) * (rows - 1) * cellHeight : 0f;

        for (int i = 0; i < list.Count; i++)
        {
            Transform t = list[i];
            int x = i % perLine, y = i / perLine;
            Vector3 pos = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x + dx, -cellHeight * y + dy, t.localPosition.z)
                : new Vector3(cellWidth * y + dx, -cellHeight * x + dy, t.localPosition.z);
            if (bAnimated && gameObject.activeInHierarchy) TweenPosition.Begin(t.gameObject, 0.15f, pos);
            else t.localPosition = pos;
        }
    }
}
