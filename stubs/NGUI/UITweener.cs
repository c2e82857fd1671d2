// Stands in for the UI toolkit's UITweener: the base of the tweens. Each frame (its Update, sent by
// the engine loop) it moves a factor from 0 to 1 over `duration` after `delay`, eases it by `method`,
// hands it to the tween (OnUpdate), and when done runs its finished delegates.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        clerp,
        easeInQuad,
        easeOutQuad,
        easeInOutCubic,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo,
        easeOutCirc,
        easeInOutCirc,
        easeOutBounce,
        easeOutBack,
        easeOutElastic,
        punch,
    }

    // Once: 0 to 1 and stop; Loop: 0 to 1 again and again; PingPong: 0 to 1 to 0 and on;
    // OncePingPoing: 0 to 1 and back to 0 once, then stop.
    public enum Style { Once, Loop, PingPong, OncePingPoing }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    internal float duration = 1f;
    protected bool ignoreTimeScale = true;
    // Above 0: the eased curve is bent further towards a smooth step (1 = fully).
    public float steeperCurves;

    // Older form of a finished callback: the named method is sent to this object.
    public GameObject eventReceiver;
    public string callWhenFinished;

    internal List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mDirection = 1f;
    bool mStarted;
    float mDelayLeft;
    bool mBackwards; // OncePingPoing: on the way back

    // Begin's common part: the tween of type T on go (added if missing), restarted forward.
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.mBackwards = false;
        comp.duration = duration;
        comp.enabled = true;
        return comp;
    }

    // After a tween's Begin has set its target: one with no duration takes its end value at once
    // (its finished delegates still run on the next frame).
    protected void SetInstantly()
    {
        if (duration <= 0f) Sample(1f, true);
    }

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }
    public void RemoveOnFinished(EventDelegate del) { EventDelegate.Remove(onFinished, del); }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    // Back to the start of the current direction, with the value set there.
    public void ResetToBeginning()
    {
        mStarted = false;
        mBackwards = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    protected virtual void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= dt;
            if (mDelayLeft > 0f) return;
            dt = -mDelayLeft;
            mDelayLeft = 0f;
        }

        float step = duration > 0f ? dt / duration : 1f;
        mFactor += step * mDirection;
        bool finished = false;

        switch (style)
        {
            case Style.Loop:
                if (mFactor > 1f) mFactor -= MathF.Floor(mFactor);
                else if (mFactor < 0f) mFactor += MathF.Ceiling(-mFactor);
                break;
            case Style.PingPong:
                if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
                else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
                mFactor = NGUILerp.Clamp01(mFactor);
                break;
            case Style.OncePingPoing:
                if (!mBackwards && (mFactor >= 1f || mFactor <= 0f))
                {
                    mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
                    mFactor = NGUILerp.Clamp01(mFactor);
                    mDirection = -mDirection;
                    mBackwards = true;
                }
                else if (mBackwards && (mFactor >= 1f || mFactor <= 0f))
                {
                    mFactor = NGUILerp.Clamp01(mFactor);
                    mDirection = -mDirection;
                    finished = true;
                }
                break;
            default:
                if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
                {
                    mFactor = NGUILerp.Clamp01(mFactor);
                    finished = true;
                }
                break;
        }

        Sample(mFactor, finished);
        if (!finished) return;

        enabled = false;
        mStarted = false;
        mBackwards = false;
        EventDelegate.Execute(onFinished);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
    }

    protected void Sample(float factor, bool isFinished)
    {
        float val = Ease(method, NGUILerp.Clamp01(factor));
        if (steeperCurves > 0f && method != Method.punch)
            val = NGUILerp.Lerp(val, val * val * (3f - 2f * val), NGUILerp.Clamp01(steeperCurves));
        OnUpdate(val, isFinished);
    }

    // The eased factor for t in 0..1 (0 at 0 and 1 at 1, save punch, which comes back to 0).
    static float Ease(Method m, float t)
    {
        const float PI = MathF.PI;
        switch (m)
        {
            case Method.EaseIn: return 1f - MathF.Sin(0.5f * PI * (1f - t));
            case Method.EaseOut: return MathF.Sin(0.5f * PI * t);
            case Method.easeInQuad: return t * t;
            case Method.easeOutQuad: return t * (2f - t);
            case Method.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - MathF.Pow(-2f * t + 2f, 3f) / 2f;
            case Method.easeInSine: return 1f - MathF.Cos(t * PI / 2f);
            case Method.easeOutSine: return MathF.Sin(t * PI / 2f);
            case Method.easeInOutSine: return -(MathF.Cos(PI * t) - 1f) / 2f;
            case Method.easeInExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * t - 10f);
            case Method.easeOutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
            case Method.easeInOutExpo:
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, -20f * t + 10f)) / 2f;
            case Method.easeOutCirc: return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
            case Method.easeInOutCirc:
                return t < 0.5f
                    ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f
                    : (MathF.Sqrt(1f - (-2f * t + 2f) * (-2f * t + 2f)) + 1f) / 2f;
            case Method.easeOutBounce: return Bounce(t);
            case Method.easeOutBack:
            {
                const float c1 = 1.70158f, c3 = c1 + 1f;
                return 1f + c3 * MathF.Pow(t - 1f, 3f) + c1 * MathF.Pow(t - 1f, 2f);
            }
            case Method.easeOutElastic:
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return MathF.Pow(2f, -10f * t) * MathF.Sin((t * 10f - 0.75f) * (2f * PI / 3f)) + 1f;
            case Method.punch:
                // out to the target and back, swinging less each time, resting at 0
                if (t <= 0f || t >= 1f) return 0f;
                return MathF.Sin(t * PI * 3f) * (1f - t) / (1f - 1f / 6f);
            default: // Linear, clerp
                return t;
        }
    }

    static float Bounce(float t)
    {
        const float n1 = 7.5625f, d1 = 2.75f;
        if (t < 1f / d1) return n1 * t * t;
        if (t < 2f / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
        if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
        t -= 2.625f / d1;
        return n1 * t * t + 0.984375f;
    }

    // Sets the tweened value for the eased factor.
    protected abstract void OnUpdate(float factor, bool isFinished);
}
