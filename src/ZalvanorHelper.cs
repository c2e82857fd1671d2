/*
 * Bridges Unity scripts to an Android Java activity: Awake fetches the activity object once, and
 * each outgoing call forwards to a Java method of the same name, doing nothing or returning an
 * empty string or -1 when that object is null. Results come back on public methods of this
 * component, which pass them to the static callbacks or, for dialogs, to callbacks stored by
 * dialog id. ShowSubmitDialog registers a callback under the id the Java side returns, and
 * OnDialogSubmit runs it once and drops it. A hack report raises a warning dialog whose button
 * quits the game.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class ZalvanorHelper : MonoBehaviour
{
    public AndroidJavaObject myActivity;

    public static System.Action<string> _onLoginSuccess = null;
    public static System.Action<string> _onDisplayChat = null;
    public static System.Action<string> _onLoginFailed = null;
    public static System.Action<string> _onLogout = null;

    static ZalvanorHelper _instance = null;
    /// <summary>
    /// Lazy singleton. It reuses a ZalvanorHelper already in the scene, otherwise it creates one.
    /// Only the created object is marked DontDestroyOnLoad, so one placed in a scene is still
    /// unloaded with that scene.
    /// </summary>
    public static ZalvanorHelper instance
    {
        get
        {
            if (!_instance)
            {
                _instance = GameObject.FindObjectOfType(typeof(ZalvanorHelper)) as ZalvanorHelper;

                if (!_instance)
                {
                    GameObject obj = new GameObject("ZalvanorHelper");
                    // AddComponent on a newly created, active object runs Awake at once, so
                    // myActivity is already fetched when the getter returns.
                    _instance = obj.AddComponent(typeof(ZalvanorHelper)) as ZalvanorHelper;

                    UnityEngine.Object.DontDestroyOnLoad(_instance);
                }
            }
            return _instance;
        }
    }

    Dictionary<string, System.Action<string>> m_submitDialogDic = new Dictionary<string, System.Action<string>>();

    void Awake()
    {
        Debug.Log("ZalvanorHelper() init start");

        using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.t3.mobile3.ZalvanorUnityPlayerActivity"))
        {
            myActivity = UnityPlayer.GetStatic<AndroidJavaObject>("myActivity");
            Debug.Log("myActivity is [" + myActivity + "]");
        }

        Debug.Log("ZalvanorHelper() init success");
    }

    public void LoginZalvanor(bool authCheckFlag, int auth_type = 1)
    {
        if (myActivity != null)
        {
            myActivity.Call("LoginZalvanor", authCheckFlag, auth_type);
        }
    }

    public void OnLoginSuccess(string jsonResult)
    {
        Debug.Log("[OnLoginSuccess] jsonResult: " + jsonResult);

        if (_onLoginSuccess != null)
        {
            _onLoginSuccess.Invoke(jsonResult);
        }
    }

    public void OnLoginFailed(string jsonResult)
    {
        Debug.Log("[OnLoginFailed] jsonResult: " + jsonResult);

        if (_onLoginFailed != null)
        {
            _onLoginFailed.Invoke(jsonResult);
        }
    }

    public string GetGCMID()
    {
        if (myActivity != null)
        {
            return myActivity.Call<string>("GetGCMID");
        }
        return string.Empty;
    }

    #region Xigncode

    public void SetXigncodeUserInfo(string nid)
    {
        if (myActivity != null)
        {
            myActivity.Call("SetXigncodeUserInfo", nid);
        }
    }

    public string GetXigncodeCookie2(string nid)
    {
        if (myActivity != null)
        {
            return myActivity.Call<string>("GetXigncodeCookie2", nid);
        }
        return string.Empty;
    }

    public void Xigncode_OnHackDetected(string result)
    {
        Debug.Log("[Xigncode_OnHackDetected] result: " + result);

        JSONNode json = JSON.Parse(result);

        // Each value keeps its default, 0 or an empty string, unless its key is present in the
        // report.
        int Xigncode_result_code = 0;

        if (json["code"] != null)
        {
            Xigncode_result_code = (int) json["code"].AsInt;
        }

        string Xigncode_result_info = string.Empty;

        if (json["info"] != null)
        {
            Xigncode_result_info = (string) json["info"];
        }

        var str = "Hacking tool detected." + "\n";
        str += "[" + Xigncode_result_info + "]";
        str += string.Format("[{0:X}]", Xigncode_result_code);

        // The code is shown in hex, so 255 appears as [FF]. With no activity object, no dialog is
        // shown and OnExitGame is never registered.
        ShowSubmitDialog("Warning", str, "Exit game", OnExitGame);
    }
    #endregion

    public int ShowSubmitDialog(string title, string msg, string btnText, System.Action<string> onCallback)
    {
        if (myActivity != null)
        {
            int dialog_id = myActivity.Call<int>("ShowSubmitDialog", title, msg, btnText);

            if (onCallback != null)
            {
                var key = dialog_id.ToString();

                // If an id is already registered, it keeps its first callback and the new one is
                // only logged. The id is still returned either way.
                if (!m_submitDialogDic.ContainsKey(key))
                {
                    m_submitDialogDic[key] = onCallback;
                }
                else
                {
                    DataManager.DebugLogError("[ShowSubmitDialog] Already exist dialog id = " + key);
                }
            }

            return dialog_id;
        }
        return -1;
    }

    public void OnDialogSubmit(string dialog_id)
    {
        if (m_submitDialogDic.ContainsKey(dialog_id))
        {
            m_submitDialogDic[dialog_id].Invoke(dialog_id);
        }
        // Removal runs even when the id is absent, where it does nothing, so each stored callback
        // fires at most once.
        m_submitDialogDic.Remove(dialog_id);
    }

    void OnExitGame(string dialog_id)
    {
        MainController.dataMgr.Quit();
    }
}
