// Stands in for the UI toolkit's UIInput: a text field. Its value shows in its label (the default
// text while empty); setting it runs onChange; one field at a time is selected for typing (as a
// touch selects it), and Enter submits it (onSubmit).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    // The field being typed into.
    public static UIInput selection;

    // The field whose onSubmit delegates are running.
    public static UIInput current;

    public UILabel label;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText = "";

    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            mDefaultText = value ?? "";
            ShowValue();
        }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            ShowValue();
            EventDelegate.Execute(onChange);
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value) selection = this;
            else if (selection == this) selection = null;
        }
    }

    public void RemoveFocus() { isSelected = false; }

    // What Enter does: the value is handed to the onSubmit delegates.
    public void Submit()
    {
        if (!NGUITools.GetActive(this) || current != null) return;
        current = this;
        try { EventDelegate.Execute(onSubmit); }
        finally { current = null; }
    }

    // A touch selects the field, and a touch elsewhere leaves it.
    void OnSelect(bool selected) { isSelected = selected; }

    void ShowValue()
    {
        if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }

    protected virtual void OnDisable() { if (selection == this) selection = null; }
}
