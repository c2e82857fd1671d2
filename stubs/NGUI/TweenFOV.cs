// Stands in for the UI toolkit's TweenFOV: moves the field of view of the object's camera from
// `from` to `to`.
using UnityEngine;

public class TweenFOV : UITweener
{
    internal float from = 60f;
    internal float to = 60f;

    Camera mCam;

    internal float value
    {
        get
        {
            if (mCam == null) mCam = GetComponent<Camera>();
            return mCam != null ? mCam.fieldOfView : to;
        }
        set
        {
            if (mCam == null) mCam = GetComponent<Camera>();
            if (mCam != null) mCam.fieldOfView = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = NGUILerp.Lerp(from, to, factor); }

    public static TweenFOV Begin(GameObject go, float duration, float fov)
    {
        TweenFOV comp = Begin<TweenFOV>(go, duration);
        comp.from = comp.value;
        comp.to = fov;
        comp.SetInstantly();
        return comp;
    }
}
