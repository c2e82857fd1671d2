// The start's touch screen and display (the engine's part on a phone): it reads lines from standard
// input between frames and plays them, one a frame:
//   tap PATH          a finger down on the object at PATH and up again the next frame: the engine's
//                     touches and mouse button (Input) feel it at the object's place on the screen,
//                     and the UI toolkit (UICamera) hands it on to the object, or to the nearest one
//                     above it that takes touches;
//   drag PATH DX DY   a finger down on the object at PATH (as a tap's), moved by DX, DY screen pixels
//                     (right, up) over the next frames and lifted: the touches and mouse feel it move,
//                     and the UI toolkit drags the object it came down on (a list's row hands the drag
//                     to its scroll view, whose content moves with the finger);
//   type PATH TEXT    TEXT typed into the UIInput at PATH (selected, its value set) and Enter pressed;
//   screen            prints what the screen shows: the active labels' texts, the active bars' fill
//                     (0 to 1) and the active objects a touch reaches, by path, in the hierarchy's order;
//   wait SECONDS      that much time of frames runs before the next line is read.
// PATH is an object's path from its root ("UIRoot/Title(Clone)/PressKeyContainer"), or its end where
// that names one active object (its name alone, "PressKeyContainer"); among active siblings of one
// name, the second and later are told apart as "Name#2", "Name#3"... The screen goes to the writer
// given (standard output); the lines read are echoed to the log (standard error).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

public sealed class Touchscreen
{
    readonly BlockingCollection<string> lines = new BlockingCollection<string>();
    readonly TextWriter screen;
    float waitUntil = -1f;
    // the frames a tap has left: 2 after the finger came down, 1 after it lifted
    int tapFrames;
    // a drag's moves left (one a frame, each by dragStep) before its finger lifts as a tap's does
    const int DragMoves = 5;
    int dragMoves;
    Vector2 dragStep;

    public Touchscreen(TextReader input, TextWriter screen)
    {
        this.screen = screen;
        // the lines come in while frames run
        var reader = new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();
    }

    // between two frames: false once the input has ended (and its last wait, tap and drag have run)
    public bool BeforeFrame()
    {
        if (dragMoves > 0)
        {
            if (--dragMoves == 0) tapFrames = 2;
            Move();
            return true;
        }
        if (tapFrames > 0)
        {
            if (--tapFrames == 1) Lift();
            else Input.SetTouches();
            return true;
        }
        if (waitUntil >= 0f)
        {
            if (Time.unscaledTime < waitUntil) return true;
            waitUntil = -1f;
        }
        string line;
        while (lines.TryTake(out line))
        {
            line = line.Trim();
            if (line.Length == 0 || line[0] == '#') continue;   // a blank line or a comment
            Console.Error.WriteLine("> " + line);
            Play(line);
            return true;
        }
        return !lines.IsCompleted;
    }

    void Play(string line)
    {
        int space = line.IndexOf(' ');
        string word = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (word)
        {
            case "tap":
                Tap(rest);
                return;
            case "drag":
                // the path, then the move's two numbers at the end
                string[] parts = rest.Split(' ');
                float dx = 0f, dy = 0f;
                if (parts.Length < 3 || !float.TryParse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
                    || !float.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
                    screen.WriteLine("drag: '" + rest + "' is not PATH DX DY (screen pixels)");
                else
                    Drag(string.Join(" ", parts, 0, parts.Length - 2).Trim(), new Vector2(dx, dy));
                return;
            case "type":
                int gap = rest.IndexOf(' ');
                Type(gap < 0 ? rest : rest.Substring(0, gap), gap < 0 ? "" : rest.Substring(gap + 1));
                return;
            case "screen":
                Show();
                return;
            case "wait":
                float seconds;
                if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f)
                    waitUntil = Time.unscaledTime + seconds;
                else
                    screen.WriteLine("wait: '" + rest + "' is not a number of seconds");
                return;
        }
        screen.WriteLine("unknown line '" + line + "' (the lines are: tap PATH, drag PATH DX DY, type PATH TEXT, screen, wait SECONDS)");
    }

    // ---- touches

    void Tap(string path)
    {
        Down("tap", path);
    }

    // the finger comes down on the object at path, then moves by move over DragMoves frames
    void Drag(string path, Vector2 move)
    {
        if (!Down("drag", path)) return;
        tapFrames = 0;
        dragMoves = DragMoves;
        dragStep = new Vector2(move.x / DragMoves, move.y / DragMoves);
    }

    // a finger down on the object at path (tap or drag, the word in the messages), lifted by the
    // frames to come; false when no object is there
    bool Down(string word, string path)
    {
        GameObject go = Find(word, path);
        if (go == null) return false;
        Vector2 pos = PlaceOnScreen(go);
        Input.mousePosition = new Vector3(pos.x, pos.y, 0f);
        Input.SetMouseButton(0, true);
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = pos });
        tapFrames = 2;

        GameObject target = go;
        while (target != null && !Touchable(target)) target = target.transform.parent != null ? target.transform.parent.gameObject : null;
        if (target == null) { screen.WriteLine(word + ": nothing at " + path + " takes a touch"); return true; }
        Collider collider = target.GetComponent<Collider>();
        if (collider != null && !collider.enabled) { screen.WriteLine(word + ": " + PathOf(target) + " takes no touch now (its collider is off)"); return true; }
        UIButton button = target.GetComponent<UIButton>();
        if (button != null && !button.isEnabled) screen.WriteLine(word + ": " + PathOf(target) + " is off");
        UICamera.TouchDown(target, pos);
        return true;
    }

    // a drag's finger moves on by its step
    void Move()
    {
        Vector2 pos = new Vector2(Input.mousePosition.x + dragStep.x, Input.mousePosition.y + dragStep.y);
        Input.mousePosition = new Vector3(pos.x, pos.y, 0f);
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = pos });
        UICamera.TouchMove(dragStep);
    }

    // the finger lifts where it is: where it came down, or where a drag moved it
    void Lift()
    {
        Input.SetMouseButton(0, false);
        Touch[] touches = Input.touches;
        Vector2 pos = touches.Length > 0 ? touches[0].position : new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = pos });
        UICamera.TouchUp();
    }

    // where the object shows: its widget's centre (else its position) as the camera of its layer sees it
    static Vector2 PlaceOnScreen(GameObject go)
    {
        Camera cam = NGUITools.FindCameraForLayer(go.layer);
        if (cam == null) cam = UICamera.cachedCamera;
        if (cam == null) return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        UIWidget widget = go.GetComponent<UIWidget>();
        Vector3 p = cam.WorldToScreenPoint(widget != null ? widget.worldCenter : go.transform.position);
        return new Vector2(p.x, p.y);
    }

    void Type(string path, string text)
    {
        GameObject go = Find("type", path);
        if (go == null) return;
        UIInput input = go.GetComponent<UIInput>();
        if (input == null) { screen.WriteLine("type: " + PathOf(go) + " is no text field (UIInput)"); return; }
        try
        {
            UICamera.selectedObject = go;
            input.value = text;
            input.Submit();
        }
        catch (Exception e)
        {
            Debug.LogError((e.InnerException ?? e).ToString());
        }
    }

    // objects a touch reaches: UI objects with a collider, and those with a script that takes the UI
    // toolkit's touch messages (buttons, listeners, toggles...), a text field, or a button that reads
    // the touch screen itself (the battle's)
    static bool Touchable(GameObject go)
    {
        if (go.GetComponent<Collider>() != null && InUI(go.transform)) return true;
        if (go.GetComponent<UIInput>() != null || go.GetComponent<NGUIInputImmediate>() != null) return true;
        foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
            if (mb.gameObject == go && TakesTouch(mb.GetType())) return true;
        return false;
    }

    // part of the UI: under a UI root, or a widget or panel, or in one
    static bool InUI(Transform t)
    {
        for (; t != null; t = t.parent)
            if (t.GetComponent<UIRoot>() != null || t.GetComponent<UIRect>() != null) return true;
        return false;
    }

    static readonly Dictionary<System.Type, bool> takesTouch = new Dictionary<System.Type, bool>();

    static bool TakesTouch(System.Type type)
    {
        bool takes;
        if (takesTouch.TryGetValue(type, out takes)) return takes;
        for (System.Type t = type; t != null && t != typeof(MonoBehaviour) && !takes; t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == "OnClick" || m.Name == "OnPress") takes = true;
        return takesTouch[type] = takes;
    }

    // ---- the display

    void Show()
    {
        screen.WriteLine("-- screen");
        foreach (Entry e in ActiveObjects())
        {
            string path = e.path;
            GameObject go = e.go;
            if (Touchable(go))
            {
                Collider collider = go.GetComponent<Collider>();
                UIButton button = go.GetComponent<UIButton>();
                string off = (collider != null && !collider.enabled) || (button != null && !button.isEnabled) ? " (off)" : "";
                UIInput input = go.GetComponent<UIInput>();
                UIToggle toggle = go.GetComponent<UIToggle>();
                if (input != null) screen.WriteLine("input " + path + off + ": " + input.value);
                else if (toggle != null) screen.WriteLine("toggle " + path + off + ": " + (toggle.value ? "on" : "off"));
                else screen.WriteLine("button " + path + off);
            }
            UIProgressBar bar = go.GetComponent<UIProgressBar>();
            if (bar != null && Seen(go)) screen.WriteLine("bar " + path + ": " + bar.value.ToString("0.00", CultureInfo.InvariantCulture));
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && label.enabled && Seen(go))
            {
                string text = NGUIText.StripSymbols(label.text).Replace("\r", "").Replace("\n", "\\n");
                if (text.Trim().Length > 0) screen.WriteLine("label " + path + ": " + text);
            }
        }
    }

    // not faded out: no widget or panel it sits in is at alpha 0
    static bool Seen(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            UIRect rect = t.GetComponent<UIRect>();
            if (rect != null && rect.alpha <= 0f) return false;
        }
        return true;
    }

    // ---- paths

    // an active object and its path
    struct Entry
    {
        public string path;
        public GameObject go;
    }

    // the active objects by path, in the hierarchy's order
    static List<Entry> ActiveObjects()
    {
        var found = new List<Entry>();
        var names = new Dictionary<string, int>();
        foreach (GameObject root in EngineLoop.SceneRoots())
            if (root.activeInHierarchy) Collect(root, Step(names, root.name), found);
        return found;
    }

    static void Collect(GameObject go, string path, List<Entry> found)
    {
        found.Add(new Entry { path = path, go = go });
        var names = new Dictionary<string, int>();
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject child = t.GetChild(i).gameObject;
            if (child.activeInHierarchy) Collect(child, path + "/" + Step(names, child.name), found);
        }
    }

    // a name in a path: the second and later active sibling of one name get "#2", "#3"...
    static string Step(Dictionary<string, int> names, string name)
    {
        int n;
        names.TryGetValue(name, out n);
        names[name] = ++n;
        return n == 1 ? name : name + "#" + n;
    }

    static string PathOf(GameObject go)
    {
        foreach (Entry e in ActiveObjects())
            if (e.go == go) return e.path;
        return go.name;
    }

    // the active object at a path from its root, or whose path ends in it when that is one object
    GameObject Find(string word, string path)
    {
        path = path.Trim('/');
        if (path.Length == 0) { screen.WriteLine(word + ": which object? (" + word + " PATH" + (word == "type" ? " TEXT" : word == "drag" ? " DX DY" : "") + ")"); return null; }
        var ends = new List<Entry>();
        foreach (Entry e in ActiveObjects())
        {
            if (e.path == path) return e.go;
            // a name alone is the first of its same-named siblings ("Name#2" the second)
            if (e.path.EndsWith("/" + path, StringComparison.Ordinal)) ends.Add(e);
        }
        if (ends.Count == 1) return ends[0].go;
        if (ends.Count == 0) screen.WriteLine(word + ": no active object at " + path);
        else screen.WriteLine(word + ": " + ends.Count + " active objects end in " + path + ", e.g. " + ends[0].path + " and " + ends[1].path);
        return null;
    }
}
