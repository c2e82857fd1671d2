// Stands in for the UI toolkit's UICenterOnChild: Recenter picks the child nearest the middle of
// the scroll view, springs the view to it and reports it (targetObject, and the wrap content's
// onCenter on the same object).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;

    GameObject mCenteredObject;

    public GameObject targetObject { get { return mCenteredObject; } }

    public void Recenter()
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        Transform viewT = sv != null ? sv.transform : transform.parent;
        // The view's middle in this object's space: the clip centre shifted by the clip offset.
        Vector3 centre = new Vector3(0f, 0f, 0f);
        UIPanel p = sv != null ? sv.panel : null;
        if (p != null) centre = new Vector3(p.clipOffset.x, p.clipOffset.y, 0f);
        if (viewT != null && viewT != transform)
            centre = transform.InverseTransformPoint(viewT.TransformPoint(centre));

        Transform best = null;
        int bestIndex = -1;
        float bestDist = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform c = transform.GetChild(i);
            if (!c.gameObject.activeInHierarchy) continue;
            Vector3 d = c.localPosition;
            float dist = (d.x - centre.x) * (d.x - centre.x) + (d.y - centre.y) * (d.y - centre.y);
            if (dist < bestDist) { bestDist = dist; best = c; bestIndex = i; }
        }
        if (best == null) return;

        mCenteredObject = best.gameObject;
        if (sv != null)
        {
            Vector3 offset = best.localPosition;
            Vector3 target = new Vector3(sv.transform.localPosition.x - (offset.x - centre.x),
                sv.transform.localPosition.y - (offset.y - centre.y), sv.transform.localPosition.z);
            SpringPanel.Begin(sv.gameObject, target, springStrength);
        }
        UIWrapContent wrap = GetComponent<UIWrapContent>();
        if (wrap != null && wrap.onCenter != null) wrap.onCenter(mCenteredObject, bestIndex, bestIndex);
    }
}
