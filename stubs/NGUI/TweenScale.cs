// Stands in for the UI toolkit's TweenScale: moves the object's local scale from `from` to `to`.
using UnityEngine;

public class TweenScale : UITweener
{
    internal Vector3 from = new Vector3(1f, 1f, 1f);
    internal Vector3 to = new Vector3(1f, 1f, 1f);

    internal Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = NGUILerp.Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        comp.SetInstantly();
        return comp;
    }
}
