// Stands in for the UI toolkit's UIRect: the base of widgets and panels (alpha, anchors, the root
// it sits under).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    // One side's anchor: its offset in pixels.
    public class AnchorPoint
    {
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();

    public abstract float alpha { get; set; }

    // The UIRoot this sits under, if any.
    public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(gameObject); } }
}
