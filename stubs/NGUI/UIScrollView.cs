// Stands in for the UI toolkit's UIScrollView: content under a clipping panel, moved by drags and
// the wheel; moving it shifts the panel's position and clip offset against each other.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public delegate void OnDragNotification();

    // The axis the content moves along (a prefab's saved setting).
    public Movement movement = Movement.Horizontal;
    // Runs whenever the content moved.
    public OnDragNotification onMomentumMove;

    bool mPressed;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    // Moves the content by a local offset.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            p.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
        }
        if (onMomentumMove != null) onMomentumMove();
    }

    // Moves the scroll view to a world position.
    public void MoveAbsolutePos(Vector3 pos)
    {
        Vector3 local = transform.parent != null ? transform.parent.InverseTransformPoint(pos) : pos;
        Vector3 cur = transform.localPosition;
        MoveRelative(new Vector3(local.x - cur.x, local.y - cur.y, local.z - cur.z));
    }

    public void Press(bool pressed) { mPressed = pressed; }

    // Follows the current touch's movement while pressed, along the allowed axis.
    public void Drag()
    {
        if (!mPressed || UICamera.currentTouch == null) return;
        Vector2 d = UICamera.currentTouch.delta;
        if (movement == Movement.Horizontal) d.y = 0f;
        else if (movement == Movement.Vertical) d.x = 0f;
        if (d.x != 0f || d.y != 0f) MoveRelative(new Vector3(d.x, d.y, 0f));
    }

    // The wheel moves the content along its axis.
    public void Scroll(float delta)
    {
        if (delta == 0f) return;
        const float step = 50f;
        if (movement == Movement.Horizontal) MoveRelative(new Vector3(delta * step, 0f, 0f));
        else MoveRelative(new Vector3(0f, -delta * step, 0f));
    }
}
