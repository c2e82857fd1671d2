// Stands in for the UI toolkit's TweenAlpha: moves the alpha of the object's widget or panel
// from `from` to `to`.
using UnityEngine;

public class TweenAlpha : UITweener
{
    internal float from = 1f;
    internal float to = 1f;

    UIRect mRect;

    internal float value
    {
        get
        {
            if (mRect == null) mRect = GetComponent<UIRect>();
            return mRect != null ? mRect.alpha : to;
        }
        set
        {
            if (mRect == null) mRect = GetComponent<UIRect>();
            if (mRect != null) mRect.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = NGUILerp.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        comp.SetInstantly();
        return comp;
    }
}
