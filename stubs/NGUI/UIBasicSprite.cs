// Stands in for the UI toolkit's UIBasicSprite: a widget showing an image, which may be mirrored
// (flip), filled only in part (fillAmount) or nine-sliced (border).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    Flip mFlip = Flip.Nothing;
    float mFillAmount = 1f;

    public Flip flip
    {
        get { return mFlip; }
        set { mFlip = value; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = value < 0f ? 0f : value > 1f ? 1f : value; }
    }

    // Nine-slice margins: left, bottom, right, top.
    public virtual Vector4 border { get; set; }
}
