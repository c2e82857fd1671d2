// Stands in for the UI toolkit's UIWidget: a rectangle of the screen with a colour, alpha, size,
// pivot and depth (nothing is drawn; the values read back what was set).
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    Color mColor = Color.white;
    Pivot mPivot = Pivot.Center;
    int mWidth = 100;
    int mHeight = 100;
    int mDepth;

    // Which side follows the other when the size changes, keeping width / height at mAspect.
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    float mAspect = 1f;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set
        {
            mWidth = value < 2 ? 2 : value;
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / mAspect);
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            mHeight = value < 2 ? 2 : value;
            if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * mAspect);
        }
    }

    // Other names the screens use for keepAspectRatio.
    public AspectRatioSource aspectRatioSource { get { return keepAspectRatio; } set { keepAspectRatio = value; } }
    public AspectRatioSource aspectRatio { get { return keepAspectRatio; } set { keepAspectRatio = value; } }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    // The widget's centre in the world: its pivot point moved to the middle of the rectangle.
    public Vector3 worldCenter
    {
        get
        {
            Vector2 p = PivotOffset(mPivot);
            Vector3 c = new Vector3((0.5f - p.x) * mWidth, (0.5f - p.y) * mHeight, 0f);
            return transform.TransformPoint(c);
        }
    }

    // Nothing is drawn, so no widget has a draw call.
    public UIDrawCall drawCall { get { return null; } }

    public virtual Material material { get; set; }

    public virtual Texture mainTexture
    {
        get { return material != null ? material.mainTexture : null; }
        set { }
    }

    public void SetDimensions(int w, int h)
    {
        mWidth = w < 2 ? 2 : w;
        mHeight = h < 2 ? 2 : h;
        mAspect = (float)mWidth / mHeight;
    }

    // Sizes the widget to its content (a texture's pixels, a label's text).
    public virtual void MakePixelPerfect() { }

    // 0..1 place of the pivot in the rectangle, x from the left and y from the bottom.
    internal static Vector2 PivotOffset(Pivot pv)
    {
        float x = pv == Pivot.TopLeft || pv == Pivot.Left || pv == Pivot.BottomLeft ? 0f
            : pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight ? 1f : 0.5f;
        float y = pv == Pivot.BottomLeft || pv == Pivot.Bottom || pv == Pivot.BottomRight ? 0f
            : pv == Pivot.TopLeft || pv == Pivot.Top || pv == Pivot.TopRight ? 1f : 0.5f;
        return new Vector2(x, y);
    }
}
