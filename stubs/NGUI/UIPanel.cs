// Stands in for the UI toolkit's UIPanel: the holder of a set of widgets, with its own alpha,
// depth, render queue and clip rectangle (nothing is drawn).
using UnityEngine;

public class UIPanel : UIRect
{
    public enum RenderQueue { Automatic, StartAt, Explicit }

    float mAlpha = 1f;
    int mDepth;
    int mSortingOrder;
    Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    Vector2 mClipOffset;

    public RenderQueue renderQueue = RenderQueue.Automatic;
    public int startingRenderQueue = 3000;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value < 0f ? 0f : value > 1f ? 1f : value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int sortingOrder
    {
        get { return mSortingOrder; }
        set { mSortingOrder = value; }
    }

    // Shift of the clip rectangle, as a scroll view moves its content.
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    // The clip rectangle: centre x, y and size w, h.
    public void SetRect(float x, float y, float width, float height)
    {
        mClipRange = new Vector4(x, y, width, height);
    }

    public Vector2 GetViewSize() { return new Vector2(mClipRange.z, mClipRange.w); }
}
