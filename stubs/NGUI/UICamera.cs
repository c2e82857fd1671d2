// Stands in for the UI toolkit's UICamera: the camera that turns touches into UI events. Nothing
// is drawn or touched here; it holds the event state the screens read (the current touch, the
// hovered object, the last hit) and keeps the list of UI cameras.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // One touch (or the mouse): where it is and what it presses.
    public class MouseOrTouch
    {
        public GameObject current;
        internal Vector2 delta;
    }

    public delegate void OnScreenResize();

    internal static List<UICamera> list = new List<UICamera>();

    public static UICamera current;
    public static MouseOrTouch currentTouch;
    public static GameObject hoveredObject;
    public static RaycastHit lastHit;
    public static Vector2 lastEventPosition;
    public static GameObject genericEventHandler;
    public static OnScreenResize onScreenResize;

    // Pixels a touch moves before it counts as a drag.
    public float touchDragThreshold = 40f;

    // The camera of the UI camera handling the event, else of the first one.
    public static Camera cachedCamera
    {
        get
        {
            UICamera c = current != null ? current : first;
            return c != null ? c.GetComponent<Camera>() : null;
        }
    }

    // The first UI camera.
    public static UICamera first { get { return list.Count > 0 ? list[0] : null; } }

    // The first UI camera's camera.
    public static Camera mainCamera
    {
        get
        {
            UICamera c = first;
            return c != null ? c.GetComponent<Camera>() : null;
        }
    }

    protected virtual void Awake() { if (!list.Contains(this)) list.Add(this); }

    protected virtual void OnDestroy() { list.Remove(this); }
}
