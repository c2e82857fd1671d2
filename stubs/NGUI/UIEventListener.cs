// Stands in for the UI toolkit's UIEventListener: the one listener of a GameObject, whose delegates
// are called on the UI messages the object receives (click, press, drag...).
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VoidDelegate onDragStart;
    public VoidDelegate onDragEnd;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool pressed) { if (onPress != null) onPress(gameObject, pressed); }
    void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
    void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }

    // The listener of go, added if it has none.
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
