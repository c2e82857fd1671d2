// Stands in for the UI toolkit's TweenPosition: moves the object's position from `from` to `to`
// (local, or in the world with worldSpace).
using UnityEngine;

public class TweenPosition : UITweener
{
    internal Vector3 from;
    internal Vector3 to;
    bool worldSpace;

    internal Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set
        {
            if (worldSpace) transform.position = value;
            else transform.localPosition = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = NGUILerp.Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin(go, duration, pos, false); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.worldSpace = worldSpace;
        comp.from = comp.value;
        comp.to = pos;
        comp.SetInstantly();
        return comp;
    }
}
