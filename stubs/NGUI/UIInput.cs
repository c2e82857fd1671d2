// Stands in for the UI toolkit's UIInput: a text field. Its value shows in its label (the default
// text while empty); setting it runs onChange; one field at a time is selected for typing.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    // The field being typed into.
    public static UIInput selection;

    public UILabel label;
    public List<EventDelegate> onChange = new List<EventDelegate>();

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

    void ShowValue()
    {
        if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }

    protected virtual void OnDisable() { if (selection == this) selection = null; }
}
