// Stands in for the UI toolkit's UIButton: a button whose onClick delegates run when it is clicked
// (the OnClick message, as a touch or a caller sends it) while it is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    // The button whose onClick delegates are running.
    static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    // Enabled: the component is on and its collider, if any, takes touches.
    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            else enabled = value;
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}
