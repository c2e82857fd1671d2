// Stands in for the UI toolkit's TweenShake: shakes the object about a rest position, `shakes`
// swings across the duration, each up to `amount` off and dying away by `damping`; it ends at rest.
using System;
using UnityEngine;

public class TweenShake : UITweener
{
    Vector3 position;
    public Vector3 amount;
    float damping;
    float shakes = 1f;
    bool worldSpace;
    // Whether the object goes back to the rest position when the shake is done.
    bool restoreOnFinish;

    void Apply(Vector3 p)
    {
        if (worldSpace) transform.position = p;
        else transform.localPosition = p;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (isFinished && restoreOnFinish)
        {
            Apply(position);
            return;
        }
        float t = NGUILerp.Clamp01(factor);
        float fade = MathF.Pow(1f - t, damping > 0f ? damping : 1f);
        float swing = MathF.Sin(t * shakes * 2f * MathF.PI);
        Apply(position + amount * (swing * fade));
    }

    public static TweenShake Begin(GameObject go, float duration, Vector3 position, Vector3 amount, float damping, float shakes, bool worldSpace, bool restoreOnFinish = false)
    {
        TweenShake comp = Begin<TweenShake>(go, duration);
        comp.position = position;
        comp.amount = amount;
        comp.damping = damping;
        comp.shakes = shakes;
        comp.worldSpace = worldSpace;
        comp.restoreOnFinish = restoreOnFinish;
        comp.SetInstantly();
        return comp;
    }
}
