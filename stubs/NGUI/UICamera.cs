// Stands in for the UI toolkit's UICamera: the camera that turns touches into UI events. Nothing
// is drawn and nothing is hit by a ray here: the touch screen (the start program) names the object a
// finger comes down on, and this hands the touch on as the toolkit does (the OnPress, OnSelect and
// OnClick messages to the object's scripts; a finger moved past the drag threshold drags the object
// it came down on: OnDragStart, OnDrag with the move, OnDragEnd as it lifts, and no click), holding
// the event state the screens read meanwhile (the current touch and camera, the hovered object, the
// last hit); it keeps the list of UI cameras.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // One touch (or the mouse): where it is and what it presses.
    public class MouseOrTouch
    {
        // the object under the touch, and the one it came down on
        public GameObject current;
        public GameObject pressed;
        public Vector2 pos;
        // the last move, and all of the moves since the finger came down
        internal Vector2 delta;
        internal Vector2 totalDelta;
        // moved past the drag threshold: the pressed object is dragged, and not clicked
        internal bool dragStarted;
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

    // The touch that is down, if any.
    static MouseOrTouch mTouch;
    static GameObject mSelected;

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

    // The object the last press selected (a field being typed into): OnSelect tells the one left
    // (false) and the one taken (true).
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            if (old != null) Notify(old, "OnSelect", false);
            if (value != null) Notify(value, "OnSelect", true);
        }
    }

    // Sends a UI event to the scripts of an active object, and a copy to the generic handler.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (!NGUITools.GetActive(go)) return;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        if (genericEventHandler != null && genericEventHandler != go)
            genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    // A finger comes down on go at pos (screen pixels): go is pressed and selected, and hovered
    // until the finger lifts.
    public static void TouchDown(GameObject go, Vector2 pos)
    {
        mTouch = new MouseOrTouch { current = go, pressed = go, pos = pos };
        hoveredObject = go;
        lastEventPosition = pos;
        lastHit = new RaycastHit { collider = go.GetComponent<Collider>(), point = go.transform.position };
        Handle(mTouch, () =>
        {
            Notify(go, "OnPress", true);
            selectedObject = go;
        });
    }

    // The finger moves by move (screen pixels): once it has gone further than the drag threshold
    // from where it came down, the pressed object is dragged (OnDragStart, then OnDrag with the whole
    // move so far, then with each move).
    public static void TouchMove(Vector2 move)
    {
        MouseOrTouch touch = mTouch;
        if (touch == null) return;
        touch.delta = move;
        touch.totalDelta += move;
        touch.pos += move;
        lastEventPosition = touch.pos;
        Handle(touch, () =>
        {
            if (!touch.dragStarted)
            {
                float threshold = current != null ? current.touchDragThreshold : 40f;
                if (touch.totalDelta.x * touch.totalDelta.x + touch.totalDelta.y * touch.totalDelta.y <= threshold * threshold) return;
                touch.dragStarted = true;
                touch.delta = touch.totalDelta;
                Notify(touch.pressed, "OnDragStart", null);
            }
            Notify(touch.pressed, "OnDrag", touch.delta);
        });
    }

    // The finger lifts: a dragged object's drag ends; the pressed object is released, and clicked
    // while the touch is still over it and was not dragged.
    public static void TouchUp()
    {
        MouseOrTouch touch = mTouch;
        if (touch == null) return;
        Handle(touch, () =>
        {
            if (touch.dragStarted) Notify(touch.pressed, "OnDragEnd", null);
            Notify(touch.pressed, "OnPress", false);
            if (touch.current == touch.pressed && !touch.dragStarted) Notify(touch.pressed, "OnClick", null);
        });
        mTouch = null;
        hoveredObject = null;
    }

    // the touch and its camera (the UI camera that sees the object's layer) are current while handled
    static void Handle(MouseOrTouch touch, System.Action events)
    {
        Camera cam = touch.pressed != null ? NGUITools.FindCameraForLayer(touch.pressed.layer) : null;
        UICamera uiCam = cam != null ? cam.GetComponent<UICamera>() : null;
        current = uiCam != null ? uiCam : first;
        currentTouch = touch;
        try { events(); }
        finally
        {
            current = null;
            currentTouch = null;
        }
    }

    protected virtual void Awake() { if (!list.Contains(this)) list.Add(this); }

    protected virtual void OnDestroy() { list.Remove(this); }
}
