// Stands in for the UI toolkit's UIRoot: the top of a UI tree, with the screen size its layout is
// made for; Broadcast sends a message to every root's tree.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    internal static List<UIRoot> list = new List<UIRoot>();

    public int manualWidth = 1280;
    public int manualHeight = 720;
    // UI units per screen pixel (the root scales both axes alike).
    public float pixelSizeAdjustment { get { return (float)manualHeight / Screen.height; } }

    protected virtual void Awake() { if (!list.Contains(this)) list.Add(this); }

    protected virtual void OnDestroy() { list.Remove(this); }

    public static void Broadcast(string funcName)
    {
        foreach (UIRoot r in list.ToArray())
            if (r != null) r.BroadcastMessage(funcName, null, SendMessageOptions.DontRequireReceiver);
    }
}
