// Stands in for the UI toolkit's UIToggledObjects: shows the objects in `activate` while the toggle
// of its object is checked and hides them otherwise.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();

    protected virtual void Awake()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
    }

    void Toggle()
    {
        UIToggle toggle = UIToggle.current;
        if (toggle == null || toggle.gameObject != gameObject) return;
        foreach (GameObject go in activate)
            if (go != null) go.SetActive(toggle.value);
    }
}
