// Stands in for the Unity engine, which these machines lack: the immediate-mode GUI. Nothing is drawn
// and no keys reach its fields, so a text field gives back the text it was given.
namespace UnityEngine
{
    // the camera part that draws the old GUI layer's texts
    public class GUILayer : Behaviour
    {
    }

    // a text shown on the screen by the old GUI layer
    public class GUIText : Behaviour
    {
    }

    // the GUI event being handled
    public sealed class Event
    {
        // the key that went down this frame, if any
        public KeyCode keyCode { get; private set; }

        public static Event current
        {
            get
            {
                Event e = new Event();
                foreach (KeyCode k in System.Enum.GetValues(typeof(KeyCode)))
                    if (k != KeyCode.None && Input.GetKeyDown(k))
                    {
                        e.keyCode = k;
                        break;
                    }
                return e;
            }
        }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static string TextField(Rect position, string text)
        {
            return text;
        }
    }
}
