// Stands in for the UI toolkit's TweenTransform: moves the object from one transform's position,
// rotation and scale to another's.
using UnityEngine;

public class TweenTransform : UITweener
{
    internal Transform from;
    internal Transform to;

    Vector3 mPos;
    Quaternion mRot;
    Vector3 mScale;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null) return;
        Vector3 p0 = from != null ? from.position : mPos;
        Quaternion r0 = from != null ? from.rotation : mRot;
        Vector3 s0 = from != null ? from.localScale : mScale;
        transform.position = NGUILerp.Lerp(p0, to.position, factor);
        transform.rotation = Quaternion.Slerp(r0, to.rotation, factor);
        transform.localScale = NGUILerp.Lerp(s0, to.localScale, factor);
    }

    // From where the object stands now to `to`.
    public static TweenTransform Begin(GameObject go, float duration, Transform to) { return Begin(go, duration, null, to); }

    public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
    {
        TweenTransform comp = Begin<TweenTransform>(go, duration);
        comp.mPos = go.transform.position;
        comp.mRot = go.transform.rotation;
        comp.mScale = go.transform.localScale;
        comp.from = from;
        comp.to = to;
        comp.SetInstantly();
        return comp;
    }
}
