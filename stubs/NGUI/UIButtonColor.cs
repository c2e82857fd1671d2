// Stands in for the UI toolkit's UIButtonColor: tints the widget of its object by the button's
// state (normal, hover, pressed, disabled).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    Color mDefault = Color.white;
    bool mDefaultSet;
    State mState = State.Normal;

    // Colour of the widget in the normal state; the other states are shades of it.
    public Color defaultColor
    {
        get
        {
            if (!mDefaultSet)
            {
                UIWidget w = GetComponent<UIWidget>();
                if (w != null) mDefault = w.color;
                mDefaultSet = true;
            }
            return mDefault;
        }
        set
        {
            mDefault = value;
            mDefaultSet = true;
            if (mState == State.Normal) ApplyColor();
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public void SetState(State state, bool instant)
    {
        mState = state;
        ApplyColor();
    }

    void ApplyColor()
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w == null) return;
        Color c = defaultColor;
        switch (mState)
        {
            case State.Hover: c = new Color(c.r * 0.9f, c.g * 0.9f, c.b * 0.9f, c.a); break;
            case State.Pressed: c = new Color(c.r * 0.7f, c.g * 0.7f, c.b * 0.7f, c.a); break;
            case State.Disabled: c = new Color(c.r * 0.5f, c.g * 0.5f, c.b * 0.5f, c.a); break;
        }
        w.color = c;
    }
}
