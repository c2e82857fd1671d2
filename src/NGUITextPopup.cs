/*
 * Popup that localises its children in Awake, shows a caller's string in labelText when assigned,
 * and destroys itself immediately on Close.
 */
using UnityEngine;

public class NGUITextPopup : MonoBehaviour
{
    public UILabel labelText;

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    public void SetText( string str )
    {
        if( labelText != null )
        {
            labelText.text = str;
        }
    }

    public void Close()
    {
        GameObject.DestroyImmediate( gameObject );
    }
}
