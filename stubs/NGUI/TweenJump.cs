// Stands in for the UI toolkit's TweenJump: moves the object's local position from where it stands
// to `to` while it hops `jumps` times, each arc `height` high.
using System;
using UnityEngine;

public class TweenJump : UITweener
{
    internal Vector3 from;
    internal Vector3 to;
    internal float height;
    internal int jumps = 1;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Vector3 p = NGUILerp.Lerp(from, to, factor);
        int n = jumps < 1 ? 1 : jumps;
        float f = NGUILerp.Clamp01(factor) * n;
        f -= MathF.Floor(f);
        if (factor >= 1f) f = 0f;
        p.y += height * 4f * f * (1f - f);
        transform.localPosition = p;
    }

    public static TweenJump Begin(GameObject go, float duration, Vector3 pos, float height, int jumps)
    {
        TweenJump comp = Begin<TweenJump>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        comp.height = height;
        comp.jumps = jumps;
        comp.SetInstantly();
        return comp;
    }
}
