// Stands in for the UI toolkit's NGUITools: helpers for building and walking the object tree of
// the screens (add a child, find a parent component or the UI root, set active or layer, destroy).
using System;
using UnityEngine;

public static class NGUITools
{
    // A copy of prefab under parent, keeping the prefab's local position, rotation and scale and
    // taking the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab != null
            ? (GameObject)UnityEngine.Object.Instantiate(prefab, parent != null ? parent.transform : null)
            : new GameObject("GameObject");
        if (parent != null)
        {
            Transform t = go.transform;
            if (t.parent != parent.transform) t.parent = parent.transform;
            if (prefab != null)
            {
                t.localPosition = prefab.transform.localPosition;
                t.localRotation = prefab.transform.localRotation;
                t.localScale = prefab.transform.localScale;
            }
            go.layer = parent.layer;
        }
        return go;
    }

    // The nearest component of type T on go or above it.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static T FindInParents<T>(Transform t) where T : Component
    {
        return t != null ? FindInParents<T>(t.gameObject) : null;
    }

    // The UI root of the scene: the active UIRoot enabled last (a UI scene that is a root of its
    // own, over the first scene's), else the object named "UIRoot".
    public static GameObject GetUIRoot()
    {
        for (int i = UIRoot.list.Count - 1; i >= 0; i--)
            if (UIRoot.list[i] != null && UIRoot.list[i].gameObject.activeInHierarchy) return UIRoot.list[i].gameObject;
        if (UIRoot.list.Count > 0 && UIRoot.list[0] != null) return UIRoot.list[0].gameObject;
        return GameObject.Find("UIRoot");
    }

    // The UI root above t, else the scene's.
    public static UIRoot GetUIRoot(Transform t)
    {
        UIRoot r = t != null ? FindInParents<UIRoot>(t.gameObject) : null;
        if (r != null) return r;
        GameObject go = GetUIRoot();
        return go != null ? go.GetComponent<UIRoot>() : null;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

    // go and everything under it on the layer.
    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null) return;
        go.layer = layer;
        SetChildLayer(go.transform, layer);
    }

    // Everything under t (not t itself) on the layer.
    public static void SetChildLayer(Transform t, int layer)
    {
        if (t == null) return;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            child.gameObject.layer = layer;
            SetChildLayer(child, layer);
        }
    }

    // The camera for the layer (cull masks are not kept here): a UI camera on that layer first,
    // else any camera on it.
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (UICamera uc in UICamera.list)
        {
            Camera c = uc != null ? uc.GetComponent<Camera>() : null;
            if (c != null && c.gameObject.layer == layer) return c;
        }
        foreach (Camera c in UnityEngine.Object.FindObjectsOfType<Camera>())
            if (c.gameObject.layer == layer) return c;
        return null;
    }

    // Detached from its parent at once (so child lists no longer hold it), destroyed at the frame's end.
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.parent = null;
        UnityEngine.Object.Destroy(obj);
    }

    public static void DestroyImmediate(UnityEngine.Object obj)
    {
        if (obj != null) UnityEngine.Object.DestroyImmediate(obj);
    }
}
