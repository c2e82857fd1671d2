/*
 * Keeps one static touch-blocking overlay. Begin instantiates the NGUI_PRF_DontTouch prefab under
 * the NGUI root and returns it. End destroys it and clears the reference, so the next Begin
 * creates a new one.
 */
using UnityEngine;

/// <summary>
/// 모든 촛치를 막는다.
/// </summary>
public class NGUIDontTouch : MonoBehaviour
{
    private static NGUIDontTouch _inst = null;

    static NGUIDontTouch()
    {
    }

    public static NGUIDontTouch Begin()
    {
        // A repeated Begin returns the existing overlay instead of adding a second one.
        if (_inst != null)
        {
            return _inst;
        }

        // The root is looked up by two names, "UIRoot" first and then "UI Root"; if neither is
        // found, Begin returns null and nothing is created.
        GameObject uiRoot = GameObject.Find("UIRoot");
        if (uiRoot == null)
        {
            uiRoot = GameObject.Find("UI Root");
        }

        if (uiRoot == null)
        {
            DataManager.DebugLogError("UIRoot not found. Please check the NGUI Scene.");
            return null;
        }

        GameObject obj = NGUITools.AddChild(uiRoot,
            MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_DontTouch"));
        
        if (obj == null)
        {
            return null;
        }

        _inst = obj.transform.GetComponent<NGUIDontTouch>();
        
        if (_inst == null)
        {
            return null;
        }

        _inst.gameObject.SetActive(true);

        return _inst;
    }

    /// <summary>
    /// Does nothing when no overlay exists, so it can be called more than once.
    /// </summary>
    public static void End()
    {
        if (_inst != null)
        {
            NGUITools.Destroy(_inst.gameObject);
            _inst = null;
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
