// Stands in for the UI toolkit's TweenRotation: turns the object's local rotation from the Euler
// angles `from` to `to` (BeginBy: by a turn on top of where it stands).
using UnityEngine;

public class TweenRotation : UITweener
{
    internal Vector3 from;
    internal Vector3 to;

    internal Quaternion value
    {
        get { return transform.localRotation; }
        set { transform.localRotation = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Quaternion.Euler(NGUILerp.Lerp(from, to, factor));
    }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = comp.value.eulerAngles;
        comp.to = rot.eulerAngles;
        comp.SetInstantly();
        return comp;
    }

    public static TweenRotation BeginBy(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = comp.value.eulerAngles;
        comp.to = comp.from + rot.eulerAngles;
        comp.SetInstantly();
        return comp;
    }
}
