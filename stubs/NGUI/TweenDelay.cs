// Stands in for the UI toolkit's TweenDelay: changes nothing; it only waits its duration and then
// runs its finished delegates.
using UnityEngine;

public class TweenDelay : UITweener
{
    protected override void OnUpdate(float factor, bool isFinished) { }

    public static TweenDelay Begin(GameObject go, float duration) { return Begin(go, duration, true); }

    // ignoreTimeScale false: the wait runs on scaled time.
    public static TweenDelay Begin(GameObject go, float duration, bool ignoreTimeScale)
    {
        TweenDelay comp = Begin<TweenDelay>(go, duration);
        comp.ignoreTimeScale = ignoreTimeScale;
        return comp;
    }
}
