// Stands in for the UI toolkit's TweenColor: moves the colour of the object's widget from `from`
// to `to`.
using UnityEngine;

public class TweenColor : UITweener
{
    internal Color from = Color.white;
    internal Color to = Color.white;

    UIWidget mWidget;

    internal Color value
    {
        get
        {
            if (mWidget == null) mWidget = GetComponent<UIWidget>();
            return mWidget != null ? mWidget.color : to;
        }
        set
        {
            if (mWidget == null) mWidget = GetComponent<UIWidget>();
            if (mWidget != null) mWidget.color = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = NGUILerp.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        comp.SetInstantly();
        return comp;
    }
}
